using System.Drawing;
using System.Windows.Forms;

namespace AppManager
{
    partial class FormEnabledSpeak
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEnabledSpeak));
            this.chkLong_FormMainEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.chkShort_FormMainEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnStop_001 = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnStop_004 = new System.Windows.Forms.Button();
            this.chkLong_FormBlackEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.chkShort_FormBlackEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnStop_003 = new System.Windows.Forms.Button();
            this.chkLong_ON_OFF_MusicEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.chkShort_ON_OFF_MusicEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnStop_002 = new System.Windows.Forms.Button();
            this.chkLong_ON_TimerEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.chkShort_ON_TimerEnabledSpeak = new System.Windows.Forms.CheckBox();
            this.btnResume_001 = new System.Windows.Forms.Button();
            this.btnResume_002 = new System.Windows.Forms.Button();
            this.btnResume_003 = new System.Windows.Forms.Button();
            this.btnResume_004 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkLong_FormMainEnabledSpeak
            // 
            this.chkLong_FormMainEnabledSpeak.AutoSize = true;
            this.chkLong_FormMainEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkLong_FormMainEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkLong_FormMainEnabledSpeak.Location = new System.Drawing.Point(22, 41);
            this.chkLong_FormMainEnabledSpeak.Name = "chkLong_FormMainEnabledSpeak";
            this.chkLong_FormMainEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkLong_FormMainEnabledSpeak.TabIndex = 53;
            this.chkLong_FormMainEnabledSpeak.Text = "音声ガイド（５秒以上）";
            this.chkLong_FormMainEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkLong_FormMainEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkLong_FormMainEnabledSpeak_CheckedChanged);
            // 
            // chkShort_FormMainEnabledSpeak
            // 
            this.chkShort_FormMainEnabledSpeak.AutoSize = true;
            this.chkShort_FormMainEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkShort_FormMainEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkShort_FormMainEnabledSpeak.Location = new System.Drawing.Point(22, 89);
            this.chkShort_FormMainEnabledSpeak.Name = "chkShort_FormMainEnabledSpeak";
            this.chkShort_FormMainEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkShort_FormMainEnabledSpeak.TabIndex = 54;
            this.chkShort_FormMainEnabledSpeak.Text = "音声ガイド（５秒未満）";
            this.chkShort_FormMainEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkShort_FormMainEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkShort_FormMainEnabledSpeak_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnResume_001);
            this.groupBox1.Controls.Add(this.btnStop_001);
            this.groupBox1.Controls.Add(this.chkLong_FormMainEnabledSpeak);
            this.groupBox1.Controls.Add(this.chkShort_FormMainEnabledSpeak);
            this.groupBox1.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(505, 144);
            this.groupBox1.TabIndex = 55;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "ランチャー画面";
            // 
            // btnStop_001
            // 
            this.btnStop_001.Location = new System.Drawing.Point(256, 53);
            this.btnStop_001.Name = "btnStop_001";
            this.btnStop_001.Size = new System.Drawing.Size(103, 56);
            this.btnStop_001.TabIndex = 55;
            this.btnStop_001.Text = "一時停止";
            this.btnStop_001.UseVisualStyleBackColor = true;
            this.btnStop_001.Click += new System.EventHandler(this.btnStop_001_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnResume_004);
            this.groupBox4.Controls.Add(this.btnStop_004);
            this.groupBox4.Controls.Add(this.chkLong_FormBlackEnabledSpeak);
            this.groupBox4.Controls.Add(this.chkShort_FormBlackEnabledSpeak);
            this.groupBox4.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.groupBox4.Location = new System.Drawing.Point(12, 532);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(505, 144);
            this.groupBox4.TabIndex = 56;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "液晶保護機能実行時（黒い画面）";
            // 
            // btnStop_004
            // 
            this.btnStop_004.Location = new System.Drawing.Point(256, 53);
            this.btnStop_004.Name = "btnStop_004";
            this.btnStop_004.Size = new System.Drawing.Size(103, 56);
            this.btnStop_004.TabIndex = 56;
            this.btnStop_004.Text = "一時停止";
            this.btnStop_004.UseVisualStyleBackColor = true;
            this.btnStop_004.Click += new System.EventHandler(this.btnStop_004_Click);
            // 
            // chkLong_FormBlackEnabledSpeak
            // 
            this.chkLong_FormBlackEnabledSpeak.AutoSize = true;
            this.chkLong_FormBlackEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkLong_FormBlackEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkLong_FormBlackEnabledSpeak.Location = new System.Drawing.Point(22, 41);
            this.chkLong_FormBlackEnabledSpeak.Name = "chkLong_FormBlackEnabledSpeak";
            this.chkLong_FormBlackEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkLong_FormBlackEnabledSpeak.TabIndex = 53;
            this.chkLong_FormBlackEnabledSpeak.Text = "音声ガイド（５秒以上）";
            this.chkLong_FormBlackEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkLong_FormBlackEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkLong_FormBlackEnabledSpeak_CheckedChanged);
            // 
            // chkShort_FormBlackEnabledSpeak
            // 
            this.chkShort_FormBlackEnabledSpeak.AutoSize = true;
            this.chkShort_FormBlackEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkShort_FormBlackEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkShort_FormBlackEnabledSpeak.Location = new System.Drawing.Point(22, 89);
            this.chkShort_FormBlackEnabledSpeak.Name = "chkShort_FormBlackEnabledSpeak";
            this.chkShort_FormBlackEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkShort_FormBlackEnabledSpeak.TabIndex = 54;
            this.chkShort_FormBlackEnabledSpeak.Text = "音声ガイド（５秒未満）";
            this.chkShort_FormBlackEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkShort_FormBlackEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkShort_FormBlackEnabledSpeak_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnResume_003);
            this.groupBox3.Controls.Add(this.btnStop_003);
            this.groupBox3.Controls.Add(this.chkLong_ON_OFF_MusicEnabledSpeak);
            this.groupBox3.Controls.Add(this.chkShort_ON_OFF_MusicEnabledSpeak);
            this.groupBox3.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.groupBox3.Location = new System.Drawing.Point(12, 355);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(505, 144);
            this.groupBox3.TabIndex = 57;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "ミュージック機能実行時";
            // 
            // btnStop_003
            // 
            this.btnStop_003.Location = new System.Drawing.Point(256, 54);
            this.btnStop_003.Name = "btnStop_003";
            this.btnStop_003.Size = new System.Drawing.Size(103, 56);
            this.btnStop_003.TabIndex = 56;
            this.btnStop_003.Text = "一時停止";
            this.btnStop_003.UseVisualStyleBackColor = true;
            this.btnStop_003.Click += new System.EventHandler(this.btnStop_003_Click);
            // 
            // chkLong_ON_OFF_MusicEnabledSpeak
            // 
            this.chkLong_ON_OFF_MusicEnabledSpeak.AutoSize = true;
            this.chkLong_ON_OFF_MusicEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkLong_ON_OFF_MusicEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkLong_ON_OFF_MusicEnabledSpeak.Location = new System.Drawing.Point(22, 41);
            this.chkLong_ON_OFF_MusicEnabledSpeak.Name = "chkLong_ON_OFF_MusicEnabledSpeak";
            this.chkLong_ON_OFF_MusicEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkLong_ON_OFF_MusicEnabledSpeak.TabIndex = 53;
            this.chkLong_ON_OFF_MusicEnabledSpeak.Text = "音声ガイド（５秒以上）";
            this.chkLong_ON_OFF_MusicEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkLong_ON_OFF_MusicEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkLong_ON_OFF_MusicEnabledSpeak_CheckedChanged);
            // 
            // chkShort_ON_OFF_MusicEnabledSpeak
            // 
            this.chkShort_ON_OFF_MusicEnabledSpeak.AutoSize = true;
            this.chkShort_ON_OFF_MusicEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkShort_ON_OFF_MusicEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkShort_ON_OFF_MusicEnabledSpeak.Location = new System.Drawing.Point(22, 89);
            this.chkShort_ON_OFF_MusicEnabledSpeak.Name = "chkShort_ON_OFF_MusicEnabledSpeak";
            this.chkShort_ON_OFF_MusicEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkShort_ON_OFF_MusicEnabledSpeak.TabIndex = 54;
            this.chkShort_ON_OFF_MusicEnabledSpeak.Text = "音声ガイド（５秒未満）";
            this.chkShort_ON_OFF_MusicEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkShort_ON_OFF_MusicEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkShort_ON_OFF_MusicEnabledSpeak_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnResume_002);
            this.groupBox2.Controls.Add(this.btnStop_002);
            this.groupBox2.Controls.Add(this.chkLong_ON_TimerEnabledSpeak);
            this.groupBox2.Controls.Add(this.chkShort_ON_TimerEnabledSpeak);
            this.groupBox2.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.groupBox2.Location = new System.Drawing.Point(12, 181);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(505, 144);
            this.groupBox2.TabIndex = 58;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "アラーム機能実行時";
            // 
            // btnStop_002
            // 
            this.btnStop_002.Location = new System.Drawing.Point(256, 56);
            this.btnStop_002.Name = "btnStop_002";
            this.btnStop_002.Size = new System.Drawing.Size(103, 56);
            this.btnStop_002.TabIndex = 56;
            this.btnStop_002.Text = "一時停止";
            this.btnStop_002.UseVisualStyleBackColor = true;
            this.btnStop_002.Click += new System.EventHandler(this.btnStop_002_Click);
            // 
            // chkLong_ON_TimerEnabledSpeak
            // 
            this.chkLong_ON_TimerEnabledSpeak.AutoSize = true;
            this.chkLong_ON_TimerEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkLong_ON_TimerEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkLong_ON_TimerEnabledSpeak.Location = new System.Drawing.Point(22, 41);
            this.chkLong_ON_TimerEnabledSpeak.Name = "chkLong_ON_TimerEnabledSpeak";
            this.chkLong_ON_TimerEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkLong_ON_TimerEnabledSpeak.TabIndex = 53;
            this.chkLong_ON_TimerEnabledSpeak.Text = "音声ガイド（５秒以上）";
            this.chkLong_ON_TimerEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkLong_ON_TimerEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkLong_ON_TimerEnabledSpeak_CheckedChanged);
            // 
            // chkShort_ON_TimerEnabledSpeak
            // 
            this.chkShort_ON_TimerEnabledSpeak.AutoSize = true;
            this.chkShort_ON_TimerEnabledSpeak.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkShort_ON_TimerEnabledSpeak.ForeColor = System.Drawing.Color.Black;
            this.chkShort_ON_TimerEnabledSpeak.Location = new System.Drawing.Point(22, 89);
            this.chkShort_ON_TimerEnabledSpeak.Name = "chkShort_ON_TimerEnabledSpeak";
            this.chkShort_ON_TimerEnabledSpeak.Size = new System.Drawing.Size(240, 32);
            this.chkShort_ON_TimerEnabledSpeak.TabIndex = 54;
            this.chkShort_ON_TimerEnabledSpeak.Text = "音声ガイド（５秒未満）";
            this.chkShort_ON_TimerEnabledSpeak.UseVisualStyleBackColor = true;
            this.chkShort_ON_TimerEnabledSpeak.CheckedChanged += new System.EventHandler(this.chkShort_ON_TimerEnabledSpeak_CheckedChanged);
            // 
            // btnResume_001
            // 
            this.btnResume_001.Location = new System.Drawing.Point(379, 53);
            this.btnResume_001.Name = "btnResume_001";
            this.btnResume_001.Size = new System.Drawing.Size(103, 56);
            this.btnResume_001.TabIndex = 56;
            this.btnResume_001.Text = "再開";
            this.btnResume_001.UseVisualStyleBackColor = true;
            this.btnResume_001.Click += new System.EventHandler(this.btnResume_001_Click);
            // 
            // btnResume_002
            // 
            this.btnResume_002.Location = new System.Drawing.Point(379, 56);
            this.btnResume_002.Name = "btnResume_002";
            this.btnResume_002.Size = new System.Drawing.Size(103, 56);
            this.btnResume_002.TabIndex = 56;
            this.btnResume_002.Text = "再開";
            this.btnResume_002.UseVisualStyleBackColor = true;
            this.btnResume_002.Click += new System.EventHandler(this.btnResume_002_Click);
            // 
            // btnResume_003
            // 
            this.btnResume_003.Location = new System.Drawing.Point(379, 54);
            this.btnResume_003.Name = "btnResume_003";
            this.btnResume_003.Size = new System.Drawing.Size(103, 56);
            this.btnResume_003.TabIndex = 56;
            this.btnResume_003.Text = "再開";
            this.btnResume_003.UseVisualStyleBackColor = true;
            this.btnResume_003.Click += new System.EventHandler(this.btnResume_003_Click);
            // 
            // btnResume_004
            // 
            this.btnResume_004.Location = new System.Drawing.Point(379, 53);
            this.btnResume_004.Name = "btnResume_004";
            this.btnResume_004.Size = new System.Drawing.Size(103, 56);
            this.btnResume_004.TabIndex = 56;
            this.btnResume_004.Text = "再開";
            this.btnResume_004.UseVisualStyleBackColor = true;
            this.btnResume_004.Click += new System.EventHandler(this.btnResume_004_Click);
            // 
            // FormEnabledSpeak
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 714);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormEnabledSpeak";
            this.Text = "音声ガイド：設定";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEnabledSpeak_FormClosing);
            this.Load += new System.EventHandler(this.FormEnabledSpeak_Load);
            this.SizeChanged += new System.EventHandler(this.FormEnabledSpeak_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.FormEnabledSpeak_VisibleChanged);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public CheckBox chkLong_FormMainEnabledSpeak;
        public CheckBox chkShort_FormMainEnabledSpeak;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        public CheckBox chkLong_ON_TimerEnabledSpeak;
        public CheckBox chkShort_ON_TimerEnabledSpeak;
        private GroupBox groupBox3;
        public CheckBox chkLong_ON_OFF_MusicEnabledSpeak;
        public CheckBox chkShort_ON_OFF_MusicEnabledSpeak;
        private GroupBox groupBox4;
        public CheckBox chkLong_FormBlackEnabledSpeak;
        public CheckBox chkShort_FormBlackEnabledSpeak;
        private Button btnStop_001;
        private Button btnStop_002;
        private Button btnStop_004;
        private Button btnStop_003;
        private Button btnResume_001;
        private Button btnResume_004;
        private Button btnResume_003;
        private Button btnResume_002;
    }
}
