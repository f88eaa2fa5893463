/*
 * A modal options dialog for a quick run: its check boxes choose which actions to run, and OK
 * copies their states into public bool properties. Ticking or unticking the screen-protection and
 * off-timer boxes writes the shared global gBoolOffTimer straight away. Load first saves the
 * current global value, and Cancel puts it back. Enter, Escape and Space work through KeyPreview,
 * and a flag set before the dialog is shown can move it to the bottom-right corner of the screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AppManager
{
    public class ClickOption_QuickExec : Form
    {
        private readonly IContainer components;

        /// <summary>
        /// These hold the chosen actions. Load resets them to fixed defaults, and OK overwrites
        /// them from the check boxes.
        /// </summary>
        public bool boolALL { get; set; }
        public bool boolBootUp { get; set; }
        public bool boolExecFormBlack { get; set; }
        public bool boolOffTimer { get; set; }
        public bool boolSavePref { get; set; }
        /// <summary>
        /// Set this before the form loads to move the dialog to the screen corner. Load clears it
        /// after using it.
        /// </summary>
        public bool RightClick_MenuFLG { get; set; }

        // 開いた時の gBoolOffTimer（Cancel で戻す）
        private bool gBoolOffTimer_AtLoad;

        public ClickOption_QuickExec()
        {
            InitializeComponent();
            FormBorderStyle      = FormBorderStyle.FixedDialog;
            StartPosition        = FormStartPosition.CenterScreen;
            WindowState          = FormWindowState.Normal;
        }

        private void chkBootUp_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void chkExecFormBlack_CheckedChanged(object sender, EventArgs e)
        {
            // The global flag is true only while both boxes are ticked. The off-timer handler uses
            // the same rule, so either box changing keeps the flag in step.
            if (chkExecFormBlack.Checked && chkOffTimer.Checked)
            {
                GlobalObject_002.Instance.SerializeVar.gBoolOffTimer = true;
            }
            else
            {
                GlobalObject_002.Instance.SerializeVar.gBoolOffTimer = false;
            }
        }

        private void chkOffTimer_CheckedChanged(object sender, EventArgs e)
        {
            if (chkExecFormBlack.Checked && chkOffTimer.Checked)
            {
                GlobalObject_002.Instance.SerializeVar.gBoolOffTimer = true;
            }
            else
            {
                GlobalObject_002.Instance.SerializeVar.gBoolOffTimer = false;
            }
        }

        private void chkSavePref_CheckedChanged(object sender, EventArgs e)
        {
        }

        [Obsolete]
        private void chkALL_Exec_CheckedChanged(object sender, EventArgs e)
        {
            // This box is hidden, and the Space key is the only way to tick it. The ticked branch
            // checks every option, forces the global flag on, then runs OK, which closes the
            // dialog.
            if (chkALL_Exec.Checked)
            {
                chkBootUp.Checked = true;
                chkExecFormBlack.Checked = true;
                chkOffTimer.Checked = true;
                GlobalObject_002.Instance.SerializeVar.gBoolOffTimer = true;
                chkSavePref.Checked = true;
                btnOK_Click(sender, e);
                System.Threading.Thread.Sleep(700);
            }
            else
            {
                chkBootUp.Checked = false;
                chkExecFormBlack.Checked = false;
                chkOffTimer.Checked = false;
                chkSavePref.Checked = false;
            }
        }

        [Obsolete]
        private async void btnOK_Click(object sender, EventArgs e)
        {
            boolALL = chkALL_Exec.Checked;
            boolBootUp = chkBootUp.Checked;
            boolExecFormBlack = chkExecFormBlack.Checked;
            boolOffTimer = chkOffTimer.Checked;
            boolSavePref = chkSavePref.Checked;

            // With no live main form, the off-timer check is skipped, so boolOffTimer keeps the
            // box state as it is.
            if (FormMain.Instance != null && !FormMain.Instance.IsDisposed)
            {
                // If the off-timer is ticked but EnableOffTimer_Func returns false, OK in the
                // warning drops the timer and the other chosen actions still go ahead with the
                // dialog result OK; Cancel cancels the whole run, as the Cancel button does.
                if (chkOffTimer.Checked && !FormMain.Instance.EnableOffTimer_Func())
                {
                    if (MessageBox.Show("リスト内の 「 OFFタイマー 」 に １つ以上 ✔ を入れて設定してください。\n"
                                     , "オフタイマーの未設定"
                                     , MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        btnCancel_Click(sender, e);
                        return;
                    }
                    // The using block disposes the status frame as soon as DoFade returns.
                    using (ConfirmStatusFrame f = new ConfirmStatusFrame())
                    {
                        f.DoFade("オフタイマー以外実行します", null);
                    }
                    boolOffTimer = false;
                }
                else if (!chkOffTimer.Checked)
                {
                    boolOffTimer = false;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // This undoes any gBoolOffTimer writes made by the check-box handlers while the dialog
            // was open.
            GlobalObject_002.Instance.SerializeVar.gBoolOffTimer = gBoolOffTimer_AtLoad;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ClickOption_QuickExec_Load(object sender, EventArgs e)
        {
            Icon = Properties.Resources.APL_ICON_002;
            // The value must be captured before the Checked assignments below. Those assignments
            // can fire the handlers, which overwrite the global flag.
            gBoolOffTimer_AtLoad = GlobalObject_002.Instance.SerializeVar.gBoolOffTimer;
            boolALL           = false;
            // Default choices: boot-up and black screen on, everything else off. With the
            // off-timer box unticked, the handlers leave the global flag false.
            boolBootUp        = true;
            boolExecFormBlack = true;
            boolOffTimer      = false;
            boolSavePref      = false;

            chkALL_Exec.Checked      = boolALL;
            chkBootUp.Checked        = boolBootUp;
            chkExecFormBlack.Checked = boolExecFormBlack;
            chkOffTimer.Checked      = boolOffTimer;
            chkSavePref.Checked      = boolSavePref;

            if (RightClick_MenuFLG)
            {
                var ScreenMaxHeight = Screen.PrimaryScreen.Bounds.Height;
                var ScreenMaxWidth  = Screen.PrimaryScreen.Bounds.Width;
                INIT_Position(ScreenMaxWidth, ScreenMaxHeight);
                RightClick_MenuFLG = false;
            }

            // This replaces the FixedDialog border style set in the constructor.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            // KeyPreview lets the form's KeyDown handler see keys before the focused control does.
            KeyPreview = true;
        }

        [Obsolete]
        private void ClickOption_QuickExec_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {    // エンターキー
                btnOK_Click(sender, null);
            }
            if (e.KeyCode == Keys.Escape)                        // エスケープキー
            {
                btnCancel_Click(sender, null);
            }
            if (e.KeyCode == Keys.Space)                         // 半角スペースキー
            {
                // Setting Checked to true when it is already true raises no CheckedChanged, so a
                // second Space press does nothing.
                chkALL_Exec.Checked = true;
            }
        }

        /// <summary>
        /// The arguments are the screen width and height. For example, with a 1920×1080 screen and
        /// a form 470 pixels high, Top = 1080 − 470 = 610, so the form's bottom edge sits on the
        /// screen's bottom edge.
        /// </summary>
        public void INIT_Position(int w, int h)
        {
            this.Top = h - this.Height;
            this.Left = w - this.Width;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two hidden boxes sit at y 474 and 517, below the 431-pixel client area, outside the
        /// group box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClickOption_QuickExec));
            this.frameUpdateOption = new System.Windows.Forms.GroupBox();
            this.labelCnacel = new System.Windows.Forms.Label();
            this.labelOK = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.chkOffTimer = new System.Windows.Forms.CheckBox();
            this.chkBootUp = new System.Windows.Forms.CheckBox();
            this.chkExecFormBlack = new System.Windows.Forms.CheckBox();
            this.chkSavePref = new System.Windows.Forms.CheckBox();
            this.chkALL_Exec = new System.Windows.Forms.CheckBox();
            this.labelAll_Check = new System.Windows.Forms.Label();
            this.labelSpaceKey = new System.Windows.Forms.Label();
            this.frameUpdateOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // frameUpdateOption
            // 
            this.frameUpdateOption.Controls.Add(this.labelCnacel);
            this.frameUpdateOption.Controls.Add(this.labelOK);
            this.frameUpdateOption.Controls.Add(this.btnCancel);
            this.frameUpdateOption.Controls.Add(this.btnOK);
            this.frameUpdateOption.Controls.Add(this.chkOffTimer);
            this.frameUpdateOption.Controls.Add(this.chkBootUp);
            this.frameUpdateOption.Controls.Add(this.chkExecFormBlack);
            this.frameUpdateOption.Location = new System.Drawing.Point(42, 30);
            this.frameUpdateOption.Name = "frameUpdateOption";
            this.frameUpdateOption.Size = new System.Drawing.Size(652, 341);
            this.frameUpdateOption.TabIndex = 7;
            this.frameUpdateOption.TabStop = false;
            // 
            // labelCnacel
            // 
            this.labelCnacel.AutoSize = true;
            this.labelCnacel.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelCnacel.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelCnacel.Location = new System.Drawing.Point(378, 289);
            this.labelCnacel.Name = "labelCnacel";
            this.labelCnacel.Size = new System.Drawing.Size(157, 24);
            this.labelCnacel.TabIndex = 15;
            this.labelCnacel.Text = "( Escape キー )";
            // 
            // labelOK
            // 
            this.labelOK.AutoSize = true;
            this.labelOK.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelOK.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelOK.Location = new System.Drawing.Point(103, 289);
            this.labelOK.Name = "labelOK";
            this.labelOK.Size = new System.Drawing.Size(139, 24);
            this.labelOK.TabIndex = 14;
            this.labelOK.Text = "( Enter キー )";
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new System.Drawing.Point(328, 207);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(246, 76);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnOK.Location = new System.Drawing.Point(50, 207);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(247, 76);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // chkOffTimer
            // 
            this.chkOffTimer.AutoSize = true;
            this.chkOffTimer.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkOffTimer.Location = new System.Drawing.Point(27, 137);
            this.chkOffTimer.Name = "chkOffTimer";
            this.chkOffTimer.Size = new System.Drawing.Size(279, 28);
            this.chkOffTimer.TabIndex = 3;
            this.chkOffTimer.Text = "オフタイマー 実行／リセット";
            this.chkOffTimer.UseVisualStyleBackColor = true;
            this.chkOffTimer.CheckedChanged += new System.EventHandler(this.chkOffTimer_CheckedChanged);
            // 
            // chkBootUp
            // 
            this.chkBootUp.AutoSize = true;
            this.chkBootUp.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkBootUp.Location = new System.Drawing.Point(27, 88);
            this.chkBootUp.Name = "chkBootUp";
            this.chkBootUp.Size = new System.Drawing.Size(547, 28);
            this.chkBootUp.TabIndex = 1;
            this.chkBootUp.Text = "リスト情報（マイポジ ＆ マイサイズ）で アプリ 起動・復元";
            this.chkBootUp.UseVisualStyleBackColor = true;
            this.chkBootUp.CheckedChanged += new System.EventHandler(this.chkBootUp_CheckedChanged);
            // 
            // chkExecFormBlack
            // 
            this.chkExecFormBlack.AutoSize = true;
            this.chkExecFormBlack.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkExecFormBlack.Location = new System.Drawing.Point(27, 38);
            this.chkExecFormBlack.Name = "chkExecFormBlack";
            this.chkExecFormBlack.Size = new System.Drawing.Size(313, 28);
            this.chkExecFormBlack.TabIndex = 2;
            this.chkExecFormBlack.Text = "(黒い画面で) 液晶保護 実行";
            this.chkExecFormBlack.UseVisualStyleBackColor = true;
            this.chkExecFormBlack.CheckedChanged += new System.EventHandler(this.chkExecFormBlack_CheckedChanged);
            // 
            // chkSavePref
            // 
            this.chkSavePref.AutoSize = true;
            this.chkSavePref.Enabled = false;
            this.chkSavePref.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkSavePref.Location = new System.Drawing.Point(50, 474);
            this.chkSavePref.Name = "chkSavePref";
            this.chkSavePref.Size = new System.Drawing.Size(397, 28);
            this.chkSavePref.TabIndex = 4;
            this.chkSavePref.Text = "設定を保存して、次回以降確認しない";
            this.chkSavePref.UseVisualStyleBackColor = true;
            this.chkSavePref.Visible = false;
            this.chkSavePref.CheckedChanged += new System.EventHandler(this.chkSavePref_CheckedChanged);
            // 
            // chkALL_Exec
            // 
            this.chkALL_Exec.AutoSize = true;
            this.chkALL_Exec.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkALL_Exec.Location = new System.Drawing.Point(50, 517);
            this.chkALL_Exec.Name = "chkALL_Exec";
            this.chkALL_Exec.Size = new System.Drawing.Size(378, 28);
            this.chkALL_Exec.TabIndex = 6;
            this.chkALL_Exec.Text = "これらすべてに✔を入れて即実行する";
            this.chkALL_Exec.UseVisualStyleBackColor = true;
            this.chkALL_Exec.Visible = false;
            this.chkALL_Exec.CheckedChanged += new System.EventHandler(this.chkALL_Exec_CheckedChanged);
            // 
            // labelAll_Check
            // 
            this.labelAll_Check.AutoSize = true;
            this.labelAll_Check.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelAll_Check.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelAll_Check.Location = new System.Drawing.Point(271, 386);
            this.labelAll_Check.Name = "labelAll_Check";
            this.labelAll_Check.Size = new System.Drawing.Size(330, 24);
            this.labelAll_Check.TabIndex = 12;
            this.labelAll_Check.Text = " ： すべてに✓を入れて即実行する";
            // 
            // labelSpaceKey
            // 
            this.labelSpaceKey.AutoSize = true;
            this.labelSpaceKey.Font = new System.Drawing.Font("MS UI Gothic", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelSpaceKey.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelSpaceKey.Location = new System.Drawing.Point(112, 383);
            this.labelSpaceKey.Name = "labelSpaceKey";
            this.labelSpaceKey.Size = new System.Drawing.Size(153, 29);
            this.labelSpaceKey.TabIndex = 13;
            this.labelSpaceKey.Text = "Space キー";
            // 
            // ClickOption_QuickExec
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(745, 431);
            this.Controls.Add(this.labelSpaceKey);
            this.Controls.Add(this.labelAll_Check);
            this.Controls.Add(this.chkSavePref);
            this.Controls.Add(this.frameUpdateOption);
            this.Controls.Add(this.chkALL_Exec);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ClickOption_QuickExec";
            this.Text = "クイック 実行";
            this.Load += new System.EventHandler(this.ClickOption_QuickExec_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ClickOption_QuickExec_KeyDown);
            this.frameUpdateOption.ResumeLayout(false);
            this.frameUpdateOption.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.GroupBox frameUpdateOption;
        private System.Windows.Forms.CheckBox chkBootUp;
        private System.Windows.Forms.CheckBox chkExecFormBlack;
        /// <summary>
        /// This box is invisible; it can be reached only through the Space key in KeyDown.
        /// </summary>
        private System.Windows.Forms.CheckBox chkALL_Exec;
        private System.Windows.Forms.CheckBox chkOffTimer;
        private System.Windows.Forms.CheckBox chkSavePref;
        private System.Windows.Forms.Label labelAll_Check;
        private System.Windows.Forms.Label labelCnacel;
        private System.Windows.Forms.Label labelOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label labelSpaceKey;
    }
}
