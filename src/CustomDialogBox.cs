/*
 * Shows a modal Yes/No/Cancel box with a title, a message and an icon. The icon comes from the
 * process's file through the shell, or from the application icon when no process is given.
 * ShowDialogOnce keeps one box open at a time through the static currentInstance and returns None
 * while one is showing. It can close the box after a timeout, and it forces a 5000 ms timeout
 * whenever a form named FormBlack is open.
 */
namespace AppManager {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class CustomDialogBox : Form {
        /// <summary>
        /// Its FileName supplies the icon in Load; null selects the application icon.
        /// </summary>
        private ProcessInfo _info;
        [DllImport("shell32.dll")]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Mirrors the shell's SHFILEINFO layout; the fixed string sizes must stay at 260 and 80
        /// for the marshaled size to match.
        /// </summary>
        private struct SHFILEINFO {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private const uint SHGFI_ICON = 0x000000100;     // get icon
        /// <summary>
        /// The large-icon flag is zero, so passing SHGFI_ICON alone returns the large icon.
        /// </summary>
        private const uint SHGFI_LARGEICON = 0x000000000;    // get large icon
        private const uint SHGFI_SMALLICON = 0x000000001;    // get small icon

        private string _title = "";
        private string _message = "";
        /// <summary>
        /// Non-null only while ShowDialogOnce is showing a box; it is shared by all callers and by
        /// the timer callback.
        /// </summary>
        private static CustomDialogBox currentInstance;
        private System.Timers.Timer autoCloseTimer;

        private IContainer components = null;

        private Button btnYes;

        private Button btnNo;

        private Button btnCancel;

        private PictureBox pictureBoxICON;

        private Label labelMSG;

        /// <summary>
        /// Only stores the values; Load applies them to the window title, the label and the icon.
        /// </summary>
        public CustomDialogBox(ProcessInfo info, string message, string title) {
            this.InitializeComponent();

            // 初期値はWindows標準に
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.WindowState = FormWindowState.Normal;

            this._info = info;
            this._title = title;
            this._message = message;
        }

        /// <summary>
        /// Returns a bitmap of the shell icon for the path, or null when SHGetFileInfo returns
        /// zero, for example when the path cannot be resolved.
        /// </summary>
        public static Image GetICON_ByFileName(string pFullPath) {
            SHFILEINFO shFileInfo = new SHFILEINFO();
            IntPtr result = SHGetFileInfo(pFullPath, 0, ref shFileInfo, (uint)Marshal.SizeOf(shFileInfo), SHGFI_ICON);
            if (result != IntPtr.Zero) {
                // ビットマップに写したら、シェルのアイコンハンドルは破棄する
                Image image = System.Drawing.Icon.FromHandle(shFileInfo.hIcon).ToBitmap();
                DestroyIcon(shFileInfo.hIcon);
                return image;
            }
            else return null;
        }

        /// <summary>
        /// Returns the button's result, or None without showing anything when a box is already
        /// open.
        /// </summary>
        public static DialogResult ShowDialogOnce(ProcessInfo info, string message, string title, bool autoClose = false, int autoCloseTime = 25000) {
            // For example, a caller passing autoClose false with 25000 gets auto close after 5000
            // ms while FormBlack is open.
            if (Application.OpenForms["FormBlack"] != null) {
                autoClose = true;
                autoCloseTime = 5000;
            }

            if (currentInstance != null && !currentInstance.IsDisposed) {
                // インスタンスが既に存在する場合は、何もしない（または他の処理を実行する）
                return DialogResult.None;
            }

            CustomDialogBox dialog = currentInstance = new CustomDialogBox(info, message, title);
            if (autoClose) {
                // A Forms timer ticks on the UI thread, and the modal loop keeps it running, so
                // Close is called on the dialog's own thread.
                var timer = new System.Windows.Forms.Timer();
                timer.Interval = autoCloseTime;
                timer.Tick += (s, e) => {
                    if (currentInstance != null && !currentInstance.IsDisposed) {
                        // A box closed this way without a button returns Cancel from ShowDialog.
                        currentInstance.Close();
                    }
                    timer.Stop();
                    currentInstance = null;
                };
                // 先に答えた時は、後のダイアログを閉じないようタイマーを破棄する
                dialog.FormClosed += (s, e) => timer.Dispose();
                timer.Start();
            }
            // Blocks until the box closes; the static is then cleared so the next call can show a
            // new box.
            var dialogResult = dialog.ShowDialog();
            currentInstance = null;
            dialog.Dispose();
            return dialogResult;
        }


        /// <summary>
        /// If GetICON_ByFileName returns null, the picture box stays empty.
        /// </summary>
        private void CustomDialogBox_Load(object sender, EventArgs e) {
            // メッセージを設定
            this.Icon = Properties.Resources.APL_ICON_002;
            if (_info != null) {
                pictureBoxICON.Image = GetICON_ByFileName(_info.FileName);
            } else {
                pictureBoxICON.Image = Properties.Resources.APL_ICON_002.ToBitmap();
            }
            this.Text = this._title;
            this.labelMSG.Text = this._message;

            // TopMost, BringToFront and Activate push the box in front of other windows and give
            // it focus.
            TopMost = true;
            BringToFront();
            Activate();
        }

        private void btnYes_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void btnNo_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing) {
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the icon and message are at the top, above a row of Yes, No and Cancel
        /// buttons.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomDialogBox));
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pictureBoxICON = new System.Windows.Forms.PictureBox();
            this.labelMSG = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxICON)).BeginInit();
            this.SuspendLayout();
            // 
            // btnYes
            // 
            this.btnYes.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnYes.Location = new System.Drawing.Point(12, 215);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(204, 48);
            this.btnYes.TabIndex = 0;
            this.btnYes.Text = "はい";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnNo.Location = new System.Drawing.Point(222, 215);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(204, 48);
            this.btnNo.TabIndex = 1;
            this.btnNo.Text = "いいえ";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new System.Drawing.Point(432, 215);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(204, 48);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pictureBoxICON
            // 
            this.pictureBoxICON.Location = new System.Drawing.Point(13, 12);
            this.pictureBoxICON.Name = "pictureBoxICON";
            this.pictureBoxICON.Size = new System.Drawing.Size(43, 47);
            this.pictureBoxICON.TabIndex = 9;
            this.pictureBoxICON.TabStop = false;
            // 
            // labelMSG
            // 
            this.labelMSG.AutoSize = true;
            this.labelMSG.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelMSG.Location = new System.Drawing.Point(71, 12);
            this.labelMSG.Name = "labelMSG";
            this.labelMSG.Size = new System.Drawing.Size(60, 21);
            this.labelMSG.TabIndex = 10;
            this.labelMSG.Text = "label1";
            // 
            // CustomDialogBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 280);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.pictureBoxICON);
            this.Controls.Add(this.labelMSG);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CustomDialogBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CustomDialogBox";
            this.Load += new System.EventHandler(this.CustomDialogBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxICON)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
