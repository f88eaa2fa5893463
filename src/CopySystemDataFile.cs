/*
 * Lets the user copy one numbered settings file (Data\SystemData_N.xml under the root folder) over
 * another, or restore the start-up file 0 over the active setting. On load, the dialog marks the
 * active setting from GlobalObject_002 as the source, labels options 1–3 with their stored names,
 * and runs Check_ExistFile for 0 to 3 so that only sources whose files exist stay enabled. The
 * overwrite button builds both paths from the checked radio buttons. The restore button always
 * uses file 0 as the source. Both pass the paths to CopyFile and report the outcome through
 * ConfirmStatusFrame.DoFade. Every path step writes the shared GlobalObject.DataPath, and
 * Check_ExistFile also sets GlobalObject.SysFileName and reads into
 * GlobalObject.Instance.SystemData.
 */
namespace AppManager {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class CopySystemDataFile : Form {
        private IContainer components = null;

        private Button btnCancel;

        private Button btnNo;

        private Button btnYes;

        private GroupBox frameMySetting;

        private RadioButton radioButton3_Setting;

        private RadioButton radioButton2_Setting;

        private RadioButton radioButton1_Setting;

        private PictureBox pictureBox_Arrow2;

        /// <summary>
        /// Source option for the start-up file, number 0; it has no matching destination because
        /// radioButto0_Setting_CopyTo is hidden on load.
        /// </summary>
        private RadioButton radioButton0_Setting;

        private GroupBox frameMySetting_CopyTo;

        private RadioButton radioButto0_Setting_CopyTo;

        private RadioButton radioButton3_Setting_CopyTo;

        private RadioButton radioButton2_Setting_CopyTo;

        private RadioButton radioButton1_Setting_CopyTo;

        /// <summary>
        /// Starts as a centered FixedDialog; Load later switches the border to FixedSingle with no
        /// maximize or minimize box.
        /// </summary>
        public CopySystemDataFile() {
            this.InitializeComponent();

            // 初期値はWindows標準に
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Copies the checked source file over the checked destination file, for example source 2
        /// and destination 3 copies SystemData_2.xml over SystemData_3.xml.
        /// </summary>
        [Obsolete]
        private void btnYes_Click(object sender, EventArgs e) {

            // An empty string means nothing is selected on that side; the guard before the copy
            // relies on this.
            string SelectedSetting_Copy_From = "";
            string SelectedSetting_Copy_To = "";

            // Gains the source label, so with source "ユーザー設定２" the destination label becomes
            // "コピー：ユーザー設定２"; that label is set before the copy runs, whatever its result.
            string CopyInfo = "コピー：";

            // Select Copy Copy From
            if (this.radioButton0_Setting.Checked) {
                // Buttons in one GroupBox are mutually exclusive, so at most one of these branches
                // runs; if Check_ExistFile unchecked a missing file's button, none may run and the
                // number stays empty.
                SelectedSetting_Copy_From = "0";
                CopyInfo = CopyInfo + this.radioButton0_Setting.Text;
            }
            if (this.radioButton1_Setting.Checked) {
                SelectedSetting_Copy_From = "1";
                CopyInfo = CopyInfo + this.radioButton1_Setting.Text;
            }
            if (this.radioButton2_Setting.Checked) {
                SelectedSetting_Copy_From = "2";
                CopyInfo = CopyInfo + this.radioButton2_Setting.Text;
            }
            if (this.radioButton3_Setting.Checked) {
                SelectedSetting_Copy_From = "3";
                CopyInfo = CopyInfo + this.radioButton3_Setting.Text;
            }

            // Select Copy Copy To
            if (this.radioButton1_Setting_CopyTo.Checked) {
                // Only destinations 1–3 are tested, because the destination option for file 0 is
                // hidden and disabled in Load.
                SelectedSetting_Copy_To = "1";
                this.radioButton1_Setting_CopyTo.Text = CopyInfo;
            }
            if (this.radioButton2_Setting_CopyTo.Checked) {
                SelectedSetting_Copy_To = "2";
                this.radioButton2_Setting_CopyTo.Text = CopyInfo;
            }
            if (this.radioButton3_Setting_CopyTo.Checked) {
                SelectedSetting_Copy_To = "3";
                this.radioButton3_Setting_CopyTo.Text = CopyInfo;
            }

            // Copy From
            GlobalObject.DataPath = AppTool.GetRootFolder() + "\\Data";
            // The Data folder is checked before the path is built; the same steps repeat below for
            // the destination with the same result.
            FileManager.CheckExistDirectoryAndCreate(GlobalObject.DataPath);
            // For source "2" this gives <root>\Data\SystemData_2.xml.
            string SourceFilePath = GlobalObject.DataPath + "\\SystemData_" + SelectedSetting_Copy_From + ".xml";

            // Copy To
            GlobalObject.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject.DataPath);
            string DestFilePath = GlobalObject.DataPath + "\\SystemData_" + SelectedSetting_Copy_To + ".xml";


            // Copy （コピー元か上書き先が未選択なら、番号の無いファイルを書かずに失敗とする）
            if (SelectedSetting_Copy_From != "" && SelectedSetting_Copy_To != "" && CopySystemDataFile.CopyFile(SourceFilePath, DestFilePath) == 0) {
                // A new status frame is made for each message and disposed right after DoFade.
                ConfirmStatusFrame ConfirmStatusFrame = new ConfirmStatusFrame();
                ConfirmStatusFrame.DoFade("ファイルを上書きコピーしました", null);
                ConfirmStatusFrame.Dispose();
            } else {
                ConfirmStatusFrame ConfirmStatusFrame = new ConfirmStatusFrame();
                ConfirmStatusFrame.DoFade("ファイルをコピーできませんでした", null);
                ConfirmStatusFrame.Dispose();
            }
        }

        /// <summary>
        /// Restores file 0 over the active setting by checking the destination button that matches
        /// Select_Setting_Num, then copying; if that value is not 1, 2 or 3, whatever destination
        /// the user checked is used.
        /// </summary>
        [Obsolete]
        private void btnNo_Click(object sender, EventArgs e) {
            string SelectedSetting_Copy_From = "";
            string SelectedSetting_Copy_To = "";

            string CopyInfo = "コピー：";

            // Select Copy Copy From（起動時の設定）
            SelectedSetting_Copy_From = "0";
            // Only the label text is taken from the source button; its Checked state is ignored
            // here.
            CopyInfo = CopyInfo + this.radioButton0_Setting.Text;

            // Select Copy Copy To
            if (GlobalObject_002.Instance.SerializeVar.Select_Setting_Num == "1") {
                // Checking one destination clears the others in the same group, so the checks
                // below find just this one.
                this.radioButton1_Setting_CopyTo.Checked = true;
            }
            if (GlobalObject_002.Instance.SerializeVar.Select_Setting_Num == "2") {
                this.radioButton2_Setting_CopyTo.Checked = true;
            }
            if (GlobalObject_002.Instance.SerializeVar.Select_Setting_Num == "3") {
                this.radioButton3_Setting_CopyTo.Checked = true;
            }

            if (this.radioButton1_Setting_CopyTo.Checked) {
                SelectedSetting_Copy_To = "1";
                this.radioButton1_Setting_CopyTo.Text = CopyInfo;
            }
            if (this.radioButton2_Setting_CopyTo.Checked) {
                SelectedSetting_Copy_To = "2";
                this.radioButton2_Setting_CopyTo.Text = CopyInfo;
            }
            if (this.radioButton3_Setting_CopyTo.Checked) {
                SelectedSetting_Copy_To = "3";
                this.radioButton3_Setting_CopyTo.Text = CopyInfo;
            }

            // Copy From
            GlobalObject.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject.DataPath);
            string SourceFilePath = GlobalObject.DataPath + "\\SystemData_" + SelectedSetting_Copy_From + ".xml";

            // Copy To
            GlobalObject.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject.DataPath);
            string DestFilePath = GlobalObject.DataPath + "\\SystemData_" + SelectedSetting_Copy_To + ".xml";


            // Copy 
            if (CopySystemDataFile.CopyFile(SourceFilePath, DestFilePath) == 0) {
                ConfirmStatusFrame ConfirmStatusFrame = new ConfirmStatusFrame();
                ConfirmStatusFrame.DoFade("ファイルを起動時に復元しました", null);
                ConfirmStatusFrame.Dispose();
            } else {
                ConfirmStatusFrame ConfirmStatusFrame = new ConfirmStatusFrame();
                ConfirmStatusFrame.DoFade("ファイルを復元できませんでした", null);
                ConfirmStatusFrame.Dispose();
            }
        }

        /// <summary>
        /// Closes with DialogResult.Cancel; no file is touched.
        /// </summary>
        [Obsolete]
        private void btnCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Order matters here: destinations are cleared first, then the active source is checked,
        /// then the existence checks may uncheck or disable any source whose file is missing.
        /// </summary>
        private void CopySystemDataFile_Load(object sender, EventArgs e) {
            this.Icon = Properties.Resources.APL_ICON_002;

            this.pictureBox_Arrow2.Visible = true;

            // Hides the start-up option on the destination side so file 0 cannot be chosen as the
            // overwrite target.
            this.radioButto0_Setting_CopyTo.Enabled = false;
            this.radioButto0_Setting_CopyTo.Checked = false;
            this.radioButto0_Setting_CopyTo.Visible = false;

            // The designer pre-checks destination 1; clearing it means the overwrite button fails
            // until the user picks a destination.
            this.radioButton1_Setting_CopyTo.Checked = false;
            this.radioButton2_Setting_CopyTo.Checked = false;
            this.radioButton3_Setting_CopyTo.Checked = false;

            // The designer pre-checks source 1, so source 1 stays selected unless the stored
            // number is 2 or 3.
            if (GlobalObject_002.Instance.SerializeVar.Select_Setting_Num == "1") {
                this.radioButton1_Setting.Checked = true;
            }
            if (GlobalObject_002.Instance.SerializeVar.Select_Setting_Num == "2") {
                this.radioButton2_Setting.Checked = true;
            }
            if (GlobalObject_002.Instance.SerializeVar.Select_Setting_Num == "3") {
                this.radioButton3_Setting.Checked = true;
            }

            // 初期値を設定
            this.radioButton1_Setting.Text = GlobalObject_002.Instance.SerializeVar.Setting_1_Name;
            this.radioButton2_Setting.Text = GlobalObject_002.Instance.SerializeVar.Setting_2_Name;
            this.radioButton3_Setting.Text = GlobalObject_002.Instance.SerializeVar.Setting_3_Name;

            // Destination labels start with the stored names; the copy handlers later replace the
            // chosen one with the CopyInfo text.
            this.radioButton1_Setting_CopyTo.Text = GlobalObject_002.Instance.SerializeVar.Setting_1_Name;
            this.radioButton2_Setting_CopyTo.Text = GlobalObject_002.Instance.SerializeVar.Setting_2_Name;
            this.radioButton3_Setting_CopyTo.Text = GlobalObject_002.Instance.SerializeVar.Setting_3_Name;

            // ファイルの状態を確認
            for (int i = 0; i <= 3; i++) {
                // Checks files 0, 1, 2 and 3 in that order, so file 3 is the last one set into the
                // shared globals.
                this.Check_ExistFile(i.ToString());
            }

            // 初期値はWindows標準に
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;

            // TopMost keeps the dialog above other windows while it is open.
            this.Visible = true;
            TopMost = true;

            Refresh();
        }

        /// <summary>
        /// For "0"–"3", enables the matching source button when its file exists, and disables and
        /// unchecks it otherwise; other values match no branch and only update the globals.
        /// </summary>
        public void Check_ExistFile(string FileNum) {
            GlobalObject.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject.DataPath);
            GlobalObject.SysFileName = GlobalObject.DataPath + "\\SystemData_" + FileNum + ".xml";
            // Read runs before the existence test, so it is also called for a path whose file is
            // missing.
            GlobalObject.Instance.SystemData.Read(GlobalObject.SysFileName);
            if (!File.Exists(GlobalObject.SysFileName)) {
                if (FileNum == "0") {
                    this.radioButton0_Setting.Enabled = false;
                    this.radioButton0_Setting.Checked = false;
                }
                if (FileNum == "1") {
                    this.radioButton1_Setting.Enabled = false;
                    this.radioButton1_Setting.Checked = false;
                }
                if (FileNum == "2") {
                    this.radioButton2_Setting.Enabled = false;
                    this.radioButton2_Setting.Checked = false;
                }
                if (FileNum == "3") {
                    this.radioButton3_Setting.Enabled = false;
                    this.radioButton3_Setting.Checked = false;
                }

                Refresh();
            } else {
                if (FileNum == "0") {
                    this.radioButton0_Setting.Enabled = true;
                }
                if (FileNum == "1") {
                    this.radioButton1_Setting.Enabled = true;
                }
                if (FileNum == "2") {
                    this.radioButton2_Setting.Enabled = true;
                }
                if (FileNum == "3") {
                    this.radioButton3_Setting.Enabled = true;
                }
                Refresh();
            }
        }
        /// <summary>
        /// Returns 0 when File.Copy succeeds, or -1 with a beep on any exception, such as a missing
        /// source or a locked destination; an existing destination is overwritten.
        /// </summary>
        public static int CopyFile(string src, string dst) {
            int rtnCode = 0;
            try {
                //ファイル形式で指定されていた場合、第3引数は"true"とする
                File.Copy(src, dst, true);
            } catch (Exception) {
                rtnCode = -1;
                Console.Beep();
                //コピー失敗
            }
            return (rtnCode);
        }

        /// <summary>
        /// Disposes the designer container when disposing is true, then calls the base Form
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the source group is on the left and the destination group on the right,
        /// with an arrow picture between them, above a row of restore, overwrite and close buttons.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopySystemDataFile));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.frameMySetting = new System.Windows.Forms.GroupBox();
            this.radioButton0_Setting = new System.Windows.Forms.RadioButton();
            this.radioButton3_Setting = new System.Windows.Forms.RadioButton();
            this.radioButton2_Setting = new System.Windows.Forms.RadioButton();
            this.radioButton1_Setting = new System.Windows.Forms.RadioButton();
            this.pictureBox_Arrow2 = new System.Windows.Forms.PictureBox();
            this.frameMySetting_CopyTo = new System.Windows.Forms.GroupBox();
            this.radioButto0_Setting_CopyTo = new System.Windows.Forms.RadioButton();
            this.radioButton3_Setting_CopyTo = new System.Windows.Forms.RadioButton();
            this.radioButton2_Setting_CopyTo = new System.Windows.Forms.RadioButton();
            this.radioButton1_Setting_CopyTo = new System.Windows.Forms.RadioButton();
            this.frameMySetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Arrow2)).BeginInit();
            this.frameMySetting_CopyTo.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new System.Drawing.Point(535, 390);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(204, 48);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "閉じる";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnNo
            // 
            this.btnNo.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnNo.Location = new System.Drawing.Point(39, 390);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(204, 48);
            this.btnNo.TabIndex = 4;
            this.btnNo.Text = "起動時に復元";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnYes
            // 
            this.btnYes.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnYes.Location = new System.Drawing.Point(290, 390);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(204, 48);
            this.btnYes.TabIndex = 3;
            this.btnYes.Text = "上書きコピー";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // frameMySetting
            // 
            this.frameMySetting.Controls.Add(this.radioButton0_Setting);
            this.frameMySetting.Controls.Add(this.radioButton3_Setting);
            this.frameMySetting.Controls.Add(this.radioButton2_Setting);
            this.frameMySetting.Controls.Add(this.radioButton1_Setting);
            this.frameMySetting.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.frameMySetting.Location = new System.Drawing.Point(21, 57);
            this.frameMySetting.Name = "frameMySetting";
            this.frameMySetting.Size = new System.Drawing.Size(314, 238);
            this.frameMySetting.TabIndex = 6;
            this.frameMySetting.TabStop = false;
            this.frameMySetting.Text = "コピー元";
            // 
            // radioButton0_Setting
            // 
            this.radioButton0_Setting.AutoSize = true;
            this.radioButton0_Setting.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton0_Setting.Location = new System.Drawing.Point(18, 41);
            this.radioButton0_Setting.Name = "radioButton0_Setting";
            this.radioButton0_Setting.Size = new System.Drawing.Size(99, 16);
            this.radioButton0_Setting.TabIndex = 4;
            this.radioButton0_Setting.Text = "起動時の設定";
            this.radioButton0_Setting.UseVisualStyleBackColor = true;
            // 
            // radioButton3_Setting
            // 
            this.radioButton3_Setting.AutoSize = true;
            this.radioButton3_Setting.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton3_Setting.Location = new System.Drawing.Point(18, 191);
            this.radioButton3_Setting.Name = "radioButton3_Setting";
            this.radioButton3_Setting.Size = new System.Drawing.Size(102, 16);
            this.radioButton3_Setting.TabIndex = 3;
            this.radioButton3_Setting.Text = "ユーザー設定３";
            this.radioButton3_Setting.UseVisualStyleBackColor = true;
            // 
            // radioButton2_Setting
            // 
            this.radioButton2_Setting.AutoSize = true;
            this.radioButton2_Setting.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton2_Setting.Location = new System.Drawing.Point(18, 143);
            this.radioButton2_Setting.Name = "radioButton2_Setting";
            this.radioButton2_Setting.Size = new System.Drawing.Size(102, 16);
            this.radioButton2_Setting.TabIndex = 2;
            this.radioButton2_Setting.Text = "ユーザー設定２";
            this.radioButton2_Setting.UseVisualStyleBackColor = true;
            // 
            // radioButton1_Setting
            // 
            this.radioButton1_Setting.AutoSize = true;
            this.radioButton1_Setting.Checked = true;
            this.radioButton1_Setting.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton1_Setting.Location = new System.Drawing.Point(18, 94);
            this.radioButton1_Setting.Name = "radioButton1_Setting";
            this.radioButton1_Setting.Size = new System.Drawing.Size(102, 16);
            this.radioButton1_Setting.TabIndex = 1;
            this.radioButton1_Setting.TabStop = true;
            this.radioButton1_Setting.Text = "ユーザー設定１";
            this.radioButton1_Setting.UseVisualStyleBackColor = true;
            // 
            // pictureBox_Arrow2
            // 
            this.pictureBox_Arrow2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_Arrow2.Image")));
            this.pictureBox_Arrow2.Location = new System.Drawing.Point(349, 118);
            this.pictureBox_Arrow2.Name = "pictureBox_Arrow2";
            this.pictureBox_Arrow2.Size = new System.Drawing.Size(75, 127);
            this.pictureBox_Arrow2.TabIndex = 7;
            this.pictureBox_Arrow2.TabStop = false;
            // 
            // frameMySetting_CopyTo
            // 
            this.frameMySetting_CopyTo.Controls.Add(this.radioButto0_Setting_CopyTo);
            this.frameMySetting_CopyTo.Controls.Add(this.radioButton3_Setting_CopyTo);
            this.frameMySetting_CopyTo.Controls.Add(this.radioButton2_Setting_CopyTo);
            this.frameMySetting_CopyTo.Controls.Add(this.radioButton1_Setting_CopyTo);
            this.frameMySetting_CopyTo.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.frameMySetting_CopyTo.Location = new System.Drawing.Point(440, 61);
            this.frameMySetting_CopyTo.Name = "frameMySetting_CopyTo";
            this.frameMySetting_CopyTo.Size = new System.Drawing.Size(314, 238);
            this.frameMySetting_CopyTo.TabIndex = 8;
            this.frameMySetting_CopyTo.TabStop = false;
            this.frameMySetting_CopyTo.Text = "上書き先";
            // 
            // radioButto0_Setting_CopyTo
            // 
            this.radioButto0_Setting_CopyTo.AutoSize = true;
            this.radioButto0_Setting_CopyTo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButto0_Setting_CopyTo.Location = new System.Drawing.Point(18, 41);
            this.radioButto0_Setting_CopyTo.Name = "radioButto0_Setting_CopyTo";
            this.radioButto0_Setting_CopyTo.Size = new System.Drawing.Size(99, 16);
            this.radioButto0_Setting_CopyTo.TabIndex = 4;
            this.radioButto0_Setting_CopyTo.Text = "起動時の設定";
            this.radioButto0_Setting_CopyTo.UseVisualStyleBackColor = true;
            // 
            // radioButton3_Setting_CopyTo
            // 
            this.radioButton3_Setting_CopyTo.AutoSize = true;
            this.radioButton3_Setting_CopyTo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton3_Setting_CopyTo.Location = new System.Drawing.Point(18, 191);
            this.radioButton3_Setting_CopyTo.Name = "radioButton3_Setting_CopyTo";
            this.radioButton3_Setting_CopyTo.Size = new System.Drawing.Size(102, 16);
            this.radioButton3_Setting_CopyTo.TabIndex = 3;
            this.radioButton3_Setting_CopyTo.Text = "ユーザー設定３";
            this.radioButton3_Setting_CopyTo.UseVisualStyleBackColor = true;
            // 
            // radioButton2_Setting_CopyTo
            // 
            this.radioButton2_Setting_CopyTo.AutoSize = true;
            this.radioButton2_Setting_CopyTo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton2_Setting_CopyTo.Location = new System.Drawing.Point(18, 143);
            this.radioButton2_Setting_CopyTo.Name = "radioButton2_Setting_CopyTo";
            this.radioButton2_Setting_CopyTo.Size = new System.Drawing.Size(102, 16);
            this.radioButton2_Setting_CopyTo.TabIndex = 2;
            this.radioButton2_Setting_CopyTo.Text = "ユーザー設定２";
            this.radioButton2_Setting_CopyTo.UseVisualStyleBackColor = true;
            // 
            // radioButton1_Setting_CopyTo
            // 
            this.radioButton1_Setting_CopyTo.AutoSize = true;
            this.radioButton1_Setting_CopyTo.Checked = true;
            this.radioButton1_Setting_CopyTo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton1_Setting_CopyTo.Location = new System.Drawing.Point(18, 94);
            this.radioButton1_Setting_CopyTo.Name = "radioButton1_Setting_CopyTo";
            this.radioButton1_Setting_CopyTo.Size = new System.Drawing.Size(102, 16);
            this.radioButton1_Setting_CopyTo.TabIndex = 1;
            this.radioButton1_Setting_CopyTo.TabStop = true;
            this.radioButton1_Setting_CopyTo.Text = "ユーザー設定１";
            this.radioButton1_Setting_CopyTo.UseVisualStyleBackColor = true;
            // 
            // CopySystemDataFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(783, 450);
            this.Controls.Add(this.frameMySetting_CopyTo);
            this.Controls.Add(this.pictureBox_Arrow2);
            this.Controls.Add(this.frameMySetting);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CopySystemDataFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "設定データのバックアップ ＆ 復元";
            this.Load += new System.EventHandler(this.CopySystemDataFile_Load);
            this.frameMySetting.ResumeLayout(false);
            this.frameMySetting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Arrow2)).EndInit();
            this.frameMySetting_CopyTo.ResumeLayout(false);
            this.frameMySetting_CopyTo.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
