/*
 * Edits the alarm settings held in one ProcessInfo. Load copies its values into the controls
 * through toCtrl, and OK copies them back through toData before closing with DialogResult.OK;
 * Cancel closes without writing. Two check boxes choose between a clock time (ckTime with the time
 * picker) and a duration in minutes (ckTerm with the number box). Checking one unchecks the other,
 * and touching an input checks its own box. The icon shown is the shell icon of _info.FileName,
 * turned into a bitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace AppManager
{
    public class FormOnTimerSetting : Form
    {
        /// <summary>
        /// Only btnOK_Click, through toData, writes back into this object; Cancel closes without
        /// touching it.
        /// </summary>
        ProcessInfo _info;

        // 定数定義
        private const uint SHGFI_ICON = 0x000000100;     // アイコン
        private const uint SHGFI_LARGEICON = 0x000000000;    // 大きいアイコン
        private const uint SHGFI_SMALLICON = 0x000000001;    // 小さいアイコン

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label lblTitle;
        private Button btnCancel;
        private Button btnOK;
        private NumericUpDown numOffTimerMin;
        private DateTimePicker dateTimePickerTime;
        private Label label2;
        private CheckBox ckEnableOffTimer;
        private Button btnSetSetTime;
        private CheckBox ckTerm;
        private CheckBox ckTime;
        private Label lblSetTime;
        private Label label1;
        private PictureBox pictureBoxICON;

        #region SHFILEINFO構造体
        /// <summary>
        /// Sequential layout so the marshaller fills the fields in the shell's order; the two
        /// strings are fixed in-place buffers of 260 and 80 characters, and Marshal.SizeOf of this
        /// struct is passed as the size argument.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
        #endregion

        // ファイルのアイコン情報を取得する

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        private static extern IntPtr SHGetFileInfo(
        string pszPath,
        uint dwFileAttributes,
        ref SHFILEINFO psfi,
        uint cbSizeFileInfo,
        uint uFlags
        );

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public FormOnTimerSetting(ProcessInfo info)
        {
            InitializeComponent();
            // Runs after InitializeComponent, so this replaces the CenterParent position set
            // there.
            StartPosition = FormStartPosition.CenterScreen;
            _info = info;
        }

        private void FormOnTimerSetting_Load(object sender, EventArgs e)
        {
            // Fills the controls before the picker format below changes; ckEnableOffTimer is then
            // hidden and unchecked, so its state only matters once btnOK_Click sets it.
            toCtrl();
            ckEnableOffTimer.Checked = false;
            ckEnableOffTimer.Visible = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false; // 最大化ボタン
            this.MinimizeBox = false; // 最小化ボタン


            // Replaces the designer's HH:mm format so seconds show, although toData stores the
            // time with seconds set to 00.
            dateTimePickerTime.Format = DateTimePickerFormat.Custom;
            dateTimePickerTime.CustomFormat = "HH:mm:ss"; // 秒を表示する
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Checking the hidden box just before toData makes EnableOffTimer true on every OK.
            ckEnableOffTimer.Checked = true;
            toData();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        public static System.Drawing.Image GetICON_ByFileName(string pFullPath)
        {
            SHFILEINFO shinfo = new SHFILEINFO();

            // A nonzero return means the shell filled hIcon; on zero the method returns null and
            // the PictureBox stays empty.
            if (SHGetFileInfo(pFullPath, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), SHGFI_ICON) != IntPtr.Zero)
            {
                // ビットマップに写したら、シェルのアイコンハンドルは破棄する
                System.Drawing.Image image = System.Drawing.Icon.FromHandle(shinfo.hIcon).ToBitmap();
                DestroyIcon(shinfo.hIcon);
                return (image);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Order matters: setting the picker value raises ValueChanged when the value differs,
        /// which checks ckTime, so the check boxes are restored afterwards; checking ckTerm writes
        /// the current time into lblSetTime, so the stored start time is written last and wins.
        /// </summary>
        private void toCtrl()
        {
            pictureBoxICON.Image = GetICON_ByFileName(_info.FileName);
            
            lblTitle.Text = "アラーム設定";

            dateTimePickerTime.Value = _info.OffTime;
            numOffTimerMin.Value = _info.OffTimeMin;
            ckTime.Checked = _info.EnableOffTimerTime;
            ckTerm.Checked = _info.EnableOffTimerTerm;
            lblSetTime.Text = _info.OffTimeSetTime.ToString();
        }

        private void toData()
        {
            _info.EnableOffTimer = ckEnableOffTimer.Checked;
            var now = DateTime.Now;
            var pickerValue = dateTimePickerTime.Value;
            // Keeps today's date and only the hour and minute of the picker: a picker value of
            // 21:15:42 on any day becomes today at 21:15:00, built as a yyyy-MM-ddTHH:mm:00 string
            // and parsed back.
            _info.OffTime = DateTime.Parse(now.ToString("yyyy-MM-ddT") + pickerValue.ToString("HH:mm:00"));
            _info.OffTimeMin = (int)numOffTimerMin.Value;
            _info.EnableOffTimerTime = ckTime.Checked;
            _info.EnableOffTimerTerm = ckTerm.Checked;
            // The hidden label carries the start time as text, parsed back from what
            // DateTime.ToString wrote in toCtrl or ckTerm_CheckedChanged.
            _info.OffTimeSetTime = DateTime.Parse(lblSetTime.Text);
        }

        private void btnSetSetTime_Click(object sender, EventArgs e)
        {
            // The picker takes the current time as a value, then raises ValueChanged and checks ckTime.
            dateTimePickerTime.Value = DateTime.Now;
        }

        private void ckTerm_CheckedChanged(object sender, EventArgs e)
        {
            // 時間設定のチェックボックスがONにしたら、「現在の時間」を表示する
            if (ckTerm.Checked)
            {
                lblSetTime.Text = DateTime.Now.ToString();
            }
            // 相互排他
            // 時間設定をONにしたら、時刻設定をOFFにする
            if (ckTerm.Checked)
            {
                ckTime.Checked = false;
            }
        }

        private void dateTimePickerTime_MouseHover(object sender, EventArgs e)
        {
            // Hovering over the picker selects the clock-time mode, as changing its value does.
            ckTime.Checked = true;
        }

        private void dateTimePickerTime_ValueChanged(object sender, EventArgs e)
        {
            ckTime.Checked = true;
        }

        private void numOffTimerMin_Click(object sender, EventArgs e)
        {
            // Clicking the minutes box selects the duration mode, which unchecks ckTime through
            // ckTerm_CheckedChanged.
            ckTerm.Checked = true;
        }

        private void ckTime_CheckedChanged(object sender, EventArgs e)
        {
            // 相互排他
            // 時刻設定をONにしたら、時間設定をOFFにする
            if (ckTime.Checked)
            {
                ckTerm.Checked = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// numOffTimerMin accepts 1 to 500, so toCtrl needs a stored OffTimeMin in that range;
        /// lblSetTime and label1 are invisible and lie beyond the client width, and the form has no
        /// control box, so it closes through OK or Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.btnSetSetTime = new Button();
            this.ckTerm = new CheckBox();
            this.ckTime = new CheckBox();
            this.label2 = new Label();
            this.numOffTimerMin = new NumericUpDown();
            this.dateTimePickerTime = new DateTimePicker();
            this.ckEnableOffTimer = new CheckBox();
            this.lblTitle = new Label();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.lblSetTime = new Label();
            this.label1 = new Label();
            this.pictureBoxICON = new PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numOffTimerMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxICON)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSetSetTime);
            this.groupBox1.Controls.Add(this.ckTerm);
            this.groupBox1.Controls.Add(this.ckTime);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.numOffTimerMin);
            this.groupBox1.Controls.Add(this.dateTimePickerTime);
            this.groupBox1.Location = new Point(21, 100);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(604, 162);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // btnSetSetTime
            // 
            this.btnSetSetTime.Font = new Font("MS UI Gothic", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnSetSetTime.Location = new Point(359, 34);
            this.btnSetSetTime.Name = "btnSetSetTime";
            this.btnSetSetTime.Size = new Size(233, 46);
            this.btnSetSetTime.TabIndex = 2;
            this.btnSetSetTime.Text = "現在時刻をセット";
            this.btnSetSetTime.UseVisualStyleBackColor = true;
            this.btnSetSetTime.Click += new EventHandler(this.btnSetSetTime_Click);
            // 
            // ckTerm
            // 
            this.ckTerm.AutoSize = true;
            this.ckTerm.Font = new Font("MS UI Gothic", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.ckTerm.Location = new Point(12, 100);
            this.ckTerm.Name = "ckTerm";
            this.ckTerm.Size = new Size(148, 33);
            this.ckTerm.TabIndex = 4;
            this.ckTerm.Text = "時間設定";
            this.ckTerm.UseVisualStyleBackColor = true;
            this.ckTerm.CheckedChanged += new EventHandler(this.ckTerm_CheckedChanged);
            // 
            // ckTime
            // 
            this.ckTime.AutoSize = true;
            this.ckTime.Font = new Font("MS UI Gothic", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.ckTime.Location = new Point(12, 39);
            this.ckTime.Name = "ckTime";
            this.ckTime.Size = new Size(148, 33);
            this.ckTime.TabIndex = 4;
            this.ckTime.Text = "時刻設定";
            this.ckTime.UseVisualStyleBackColor = true;
            this.ckTime.CheckedChanged += new EventHandler(this.ckTime_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("MS UI Gothic", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new Point(292, 107);
            this.label2.Name = "label2";
            this.label2.Size = new Size(42, 29);
            this.label2.TabIndex = 3;
            this.label2.Text = "分";
            // 
            // numOffTimerMin
            // 
            this.numOffTimerMin.Font = new Font("MS UI Gothic", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.numOffTimerMin.Location = new Point(191, 105);
            this.numOffTimerMin.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.numOffTimerMin.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numOffTimerMin.Name = "numOffTimerMin";
            this.numOffTimerMin.Size = new Size(95, 36);
            this.numOffTimerMin.TabIndex = 2;
            this.numOffTimerMin.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numOffTimerMin.Click += new EventHandler(this.numOffTimerMin_Click);
            // 
            // dateTimePickerTime
            // 
            this.dateTimePickerTime.CalendarFont = new Font("MS UI Gothic", 12F);
            this.dateTimePickerTime.CustomFormat = "HH:mm";
            this.dateTimePickerTime.Font = new Font("MS UI Gothic", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.dateTimePickerTime.Format = DateTimePickerFormat.Custom;
            this.dateTimePickerTime.Location = new Point(191, 36);
            this.dateTimePickerTime.Name = "dateTimePickerTime";
            this.dateTimePickerTime.ShowUpDown = true;
            this.dateTimePickerTime.Size = new Size(143, 36);
            this.dateTimePickerTime.TabIndex = 1;
            this.dateTimePickerTime.Value = new DateTime(2022, 7, 10, 20, 0, 0, 0);
            this.dateTimePickerTime.ValueChanged += new EventHandler(this.dateTimePickerTime_ValueChanged);
            this.dateTimePickerTime.MouseHover += new EventHandler(this.dateTimePickerTime_MouseHover);
            // 
            // ckEnableOffTimer
            // 
            this.ckEnableOffTimer.AutoSize = true;
            this.ckEnableOffTimer.Font = new Font("MS UI Gothic", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.ckEnableOffTimer.Location = new Point(472, 24);
            this.ckEnableOffTimer.Name = "ckEnableOffTimer";
            this.ckEnableOffTimer.Size = new Size(71, 25);
            this.ckEnableOffTimer.TabIndex = 4;
            this.ckEnableOffTimer.Text = "実施";
            this.ckEnableOffTimer.UseVisualStyleBackColor = true;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("MS UI Gothic", 18F);
            this.lblTitle.Location = new Point(99, 22);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(133, 24);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "アラーム設定";
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new Font("MS UI Gothic", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new Point(348, 295);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(277, 43);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new Font("MS UI Gothic", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnOK.Location = new Point(21, 295);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(274, 43);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // lblSetTime
            // 
            this.lblSetTime.AutoSize = true;
            this.lblSetTime.Font = new Font("MS UI Gothic", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblSetTime.Location = new Point(823, 140);
            this.lblSetTime.Name = "lblSetTime";
            this.lblSetTime.Size = new Size(54, 21);
            this.lblSetTime.TabIndex = 6;
            this.lblSetTime.Text = "----";
            this.lblSetTime.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("MS UI Gothic", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new Point(708, 140);
            this.label1.Name = "label1";
            this.label1.Size = new Size(94, 21);
            this.label1.TabIndex = 7;
            this.label1.Text = "開始時刻";
            this.label1.Visible = false;
            // 
            // pictureBoxICON
            // 
            this.pictureBoxICON.Location = new Point(50, 22);
            this.pictureBoxICON.Name = "pictureBoxICON";
            this.pictureBoxICON.Size = new Size(43, 47);
            this.pictureBoxICON.TabIndex = 8;
            this.pictureBoxICON.TabStop = false;
            // 
            // FormOnTimerSetting
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(645, 361);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBoxICON);
            this.Controls.Add(this.lblSetTime);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ckEnableOffTimer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.groupBox1);
            this.Name = "FormOnTimerSetting";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "アラーム設定";
            this.TopMost = true;
            this.Load += new EventHandler(this.FormOnTimerSetting_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numOffTimerMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxICON)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
