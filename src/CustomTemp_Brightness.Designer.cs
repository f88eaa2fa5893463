namespace AppManager
{
    partial class CustomTemp_Brightness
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

        private void InitializeComponent()
        {
            this.trackBar_Brightness = new System.Windows.Forms.TrackBar();
            this.button_050 = new System.Windows.Forms.Button();
            this.button_075 = new System.Windows.Forms.Button();
            this.button_100 = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label_Perv_Brightness = new System.Windows.Forms.Label();
            this.button_025 = new System.Windows.Forms.Button();
            this.button_010 = new System.Windows.Forms.Button();
            this.button_005 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.chkLoad_CustomTemp_Brightness = new System.Windows.Forms.CheckBox();
            this.chkSetBrightness50_After5s = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Brightness)).BeginInit();
            this.SuspendLayout();
            // 
            // trackBar_Brightness
            // 
            this.trackBar_Brightness.Location = new System.Drawing.Point(349, 351);
            this.trackBar_Brightness.Name = "trackBar_Brightness";
            this.trackBar_Brightness.Size = new System.Drawing.Size(254, 45);
            this.trackBar_Brightness.TabIndex = 0;
            this.trackBar_Brightness.Scroll += new System.EventHandler(this.trackBar_Brightness_Scroll);
            // 
            // button_050
            // 
            this.button_050.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_050.Location = new System.Drawing.Point(401, 17);
            this.button_050.Name = "button_050";
            this.button_050.Size = new System.Drawing.Size(99, 102);
            this.button_050.TabIndex = 1;
            this.button_050.Text = "５０％";
            this.button_050.UseVisualStyleBackColor = true;
            this.button_050.Click += new System.EventHandler(this.button_050_Click);
            // 
            // button_075
            // 
            this.button_075.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_075.Location = new System.Drawing.Point(528, 17);
            this.button_075.Name = "button_075";
            this.button_075.Size = new System.Drawing.Size(99, 102);
            this.button_075.TabIndex = 2;
            this.button_075.Text = "７５％";
            this.button_075.UseVisualStyleBackColor = true;
            this.button_075.Click += new System.EventHandler(this.button_075_Click);
            // 
            // button_100
            // 
            this.button_100.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_100.Location = new System.Drawing.Point(653, 17);
            this.button_100.Name = "button_100";
            this.button_100.Size = new System.Drawing.Size(99, 102);
            this.button_100.TabIndex = 3;
            this.button_100.Text = "１００％";
            this.button_100.UseVisualStyleBackColor = true;
            this.button_100.Click += new System.EventHandler(this.button_100_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonCancel.Location = new System.Drawing.Point(783, 17);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(99, 102);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "元に戻す";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonOK.Location = new System.Drawing.Point(910, 17);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(99, 102);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "フォームを閉じる";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label_Perv_Brightness
            // 
            this.label_Perv_Brightness.AutoSize = true;
            this.label_Perv_Brightness.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_Perv_Brightness.Location = new System.Drawing.Point(385, 134);
            this.label_Perv_Brightness.Name = "label_Perv_Brightness";
            this.label_Perv_Brightness.Size = new System.Drawing.Size(242, 19);
            this.label_Perv_Brightness.TabIndex = 6;
            this.label_Perv_Brightness.Text = "一時的に明るさを変更します！";
            // 
            // button_025
            // 
            this.button_025.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_025.Location = new System.Drawing.Point(278, 17);
            this.button_025.Name = "button_025";
            this.button_025.Size = new System.Drawing.Size(99, 102);
            this.button_025.TabIndex = 7;
            this.button_025.Text = "２５％";
            this.button_025.UseVisualStyleBackColor = true;
            this.button_025.Click += new System.EventHandler(this.button_025_Click);
            // 
            // button_010
            // 
            this.button_010.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_010.Location = new System.Drawing.Point(149, 17);
            this.button_010.Name = "button_010";
            this.button_010.Size = new System.Drawing.Size(99, 102);
            this.button_010.TabIndex = 7;
            this.button_010.Text = "１０％";
            this.button_010.UseVisualStyleBackColor = true;
            this.button_010.Click += new System.EventHandler(this.button_010_Click);
            // 
            // button_005
            // 
            this.button_005.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_005.Location = new System.Drawing.Point(25, 17);
            this.button_005.Name = "button_005";
            this.button_005.Size = new System.Drawing.Size(99, 102);
            this.button_005.TabIndex = 7;
            this.button_005.Text = "　５％";
            this.button_005.UseVisualStyleBackColor = true;
            this.button_005.Click += new System.EventHandler(this.button_005_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(274, 320);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(469, 19);
            this.label1.TabIndex = 6;
            this.label1.Text = "【プロモード実行時は Ctrl + LL (Lを２回) でも 呼び出せます】";
            // 
            // chkLoad_CustomTemp_Brightness
            // 
            this.chkLoad_CustomTemp_Brightness.AutoSize = true;
            this.chkLoad_CustomTemp_Brightness.Font = new System.Drawing.Font("MS UI Gothic", 14.25F);
            this.chkLoad_CustomTemp_Brightness.Location = new System.Drawing.Point(277, 205);
            this.chkLoad_CustomTemp_Brightness.Name = "chkLoad_CustomTemp_Brightness";
            this.chkLoad_CustomTemp_Brightness.Size = new System.Drawing.Size(611, 23);
            this.chkLoad_CustomTemp_Brightness.TabIndex = 8;
            this.chkLoad_CustomTemp_Brightness.Text = "Ctrl + LL ( Ctrl キーを押しながら、L を素早く２回 ) で、当フォームを呼び出す";
            this.chkLoad_CustomTemp_Brightness.UseVisualStyleBackColor = true;
            this.chkLoad_CustomTemp_Brightness.Click += new System.EventHandler(this.chkLoad_CustomTemp_Brightness_Click);
            // 
            // chkSetBrightness50_After5s
            // 
            this.chkSetBrightness50_After5s.AutoSize = true;
            this.chkSetBrightness50_After5s.Font = new System.Drawing.Font("MS UI Gothic", 14.25F);
            this.chkSetBrightness50_After5s.Location = new System.Drawing.Point(277, 170);
            this.chkSetBrightness50_After5s.Name = "chkSetBrightness50_After5s";
            this.chkSetBrightness50_After5s.Size = new System.Drawing.Size(475, 23);
            this.chkSetBrightness50_After5s.TabIndex = 8;
            this.chkSetBrightness50_After5s.Text = "当フォームのロード後、５秒経過してから明るさを５０％にする";
            this.chkSetBrightness50_After5s.UseVisualStyleBackColor = true;
            this.chkSetBrightness50_After5s.Click += new System.EventHandler(this.chkSetBrightness50_After5s_Click);
            // 
            // CustomTemp_Brightness
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 236);
            this.Controls.Add(this.chkSetBrightness50_After5s);
            this.Controls.Add(this.chkLoad_CustomTemp_Brightness);
            this.Controls.Add(this.button_005);
            this.Controls.Add(this.button_010);
            this.Controls.Add(this.button_025);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label_Perv_Brightness);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.button_100);
            this.Controls.Add(this.button_075);
            this.Controls.Add(this.button_050);
            this.Controls.Add(this.trackBar_Brightness);
            this.Name = "CustomTemp_Brightness";
            this.Text = "ディスプレイの明るさ の 設定";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomTemp_Brightness_FormClosing);
            this.Load += new System.EventHandler(this.CustomTemp_Brightness_Load);
            this.VisibleChanged += new System.EventHandler(this.CustomTemp_Brightness_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CustomTemp_Brightness_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Brightness)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TrackBar trackBar_Brightness;
        private System.Windows.Forms.Button button_050;
        private System.Windows.Forms.Button button_075;
        private System.Windows.Forms.Button button_100;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label label_Perv_Brightness;
        private System.Windows.Forms.Button button_025;
        private System.Windows.Forms.Button button_010;
        private System.Windows.Forms.Button button_005;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkLoad_CustomTemp_Brightness;
        private System.Windows.Forms.CheckBox chkSetBrightness50_After5s;
    }
}
