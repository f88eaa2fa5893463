using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AppManager
{
    /// <summary>
    /// メイン画面（液晶保護アプリ）
    /// </summary>
    public class FormMain : BaseForm
    {
        public static FormMain Instance { get; private set; }

        /// <summary>
        /// Windows のシャットダウン／ログオフ中
        /// </summary>
        public static bool IsWindowsShuttingDown { get; set; }

        private readonly FlowLayoutPanel panelButtons = new FlowLayoutPanel();

        public FormMain()
        {
            Instance = this;
            Name = "FormMain";
            Text = "液晶保護アプリ";
            Icon = Properties.Resources.APL_ICON_002;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 320);
            panelButtons.Dock = DockStyle.Fill;
            panelButtons.Padding = new Padding(8);
            Controls.Add(panelButtons);

            AddButton("設定データのバックアップ＆復元", btnCopySystemDataFile_Click);

            Load += FormMain_Load;
            FormClosed += FormMain_FormClosed;
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;
        }

        /// <summary>
        /// ボタンを１つ追加する
        /// </summary>
        private Button AddButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true, MinimumSize = new Size(140, 32) };
            button.Click += click;
            panelButtons.Controls.Add(button);
            return button;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + "\\SystemData_Main.xml";
            GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);

            // 現在のスロットを読み込み、起動時の設定（スロット 0）として保存する
            ReadSystemData_UserFunc();
            GlobalObject.Instance.SystemData.Write(GlobalObject.DataPath + "\\SystemData_0.xml");
        }

        /// <summary>
        /// 現在のスロット（Select_Setting_Num）の設定データを GlobalObject.Instance.SystemData に読み込む。
        /// ファイルが無ければ空のリストで作成する。
        /// </summary>
        public void ReadSystemData_UserFunc()
        {
            GlobalObject.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject.DataPath);
            GlobalObject.SysFileName = GlobalObject.DataPath + "\\SystemData_" + GlobalObject_002.Instance.SerializeVar.Select_Setting_Num + ".xml";
            if (!File.Exists(GlobalObject.SysFileName))
            {
                GlobalObject.Instance.SystemData = new SystemData();
                GlobalObject.Instance.SystemData.Write(GlobalObject.SysFileName);
            }
            GlobalObject.Instance.SystemData.Read(GlobalObject.SysFileName);
        }

        private void btnCopySystemDataFile_Click(object sender, EventArgs e)
        {
            using (var dlg = new CopySystemDataFile())
            {
                dlg.ShowDialog(this);
            }
            // ダイアログは全スロットを読み込むので、現在のスロットを読み直す
            ReadSystemData_UserFunc();
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            IsWindowsShuttingDown = true;
            GlobalObject_002.Instance.SerializeVar.Form_Main_SystemEvents_SessionEnding_FLG = true;
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
        }
    }
}
