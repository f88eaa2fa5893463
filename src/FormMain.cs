using System;
using System.Drawing;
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

            Load += FormMain_Load;
            FormClosed += FormMain_FormClosed;
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;

            AddButton("明るさ設定", (s, e) => CustomOption_Brightness.Instance.ShowDialog(this));
            AddButton("明るさクイック調整", (s, e) => ShowQuickBrightness_UserFunc());
            Load += FormMain_Load_Brightness;
            FormClosed += (s, e) => ApplyBrightnessSetting_UserFunc(GlobalObject_002.Instance.SerializeVar.BrightnessSet_END);
        }

        // ---- 明るさ（Ctrl + LL で明るさクイック調整）----
        private DateTime lastCtrlLTime = DateTime.MinValue;

        private void FormMain_Load_Brightness(object sender, EventArgs e)
        {
            ApplyCtrlLHotKey(GlobalObject_002.Instance.SerializeVar.chkLoad_CustomTemp_Brightness_Ctrl_LL);
            ApplyBrightnessSetting_UserFunc(GlobalObject_002.Instance.SerializeVar.BrightnessSet_END);
        }

        /// <summary>
        /// 明るさの自動調整が ON の時だけ、指定の明るさにする
        /// </summary>
        public static void ApplyBrightnessSetting_UserFunc(int percent)
        {
            if (GlobalObject_002.Instance.SerializeVar.BrightnessSetFLG)
            {
                new BrightnessController().SetBrightness(percent);
            }
        }

        private void ShowQuickBrightness_UserFunc()
        {
            CustomTemp_Brightness.Instance.Show();
            CustomTemp_Brightness.Instance.Activate();
        }

        /// <summary>
        /// Ctrl + L をメイン画面のグローバルホットキーとして登録／解除する
        /// </summary>
        public void ApplyCtrlLHotKey(bool enable)
        {
            if (enable)
            {
                CustomTemp_Brightness.RegisterHotKey(Handle, CustomTemp_Brightness.HOTKEY_ID_CTRL_L, CustomTemp_Brightness.MOD_CONTROL, (uint)Keys.L);
            }
            else
            {
                CustomTemp_Brightness.UnregisterHotKey(Handle, CustomTemp_Brightness.HOTKEY_ID_CTRL_L);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Ctrl + L が素早く２回来たら明るさクイック調整を開く
            if (m.Msg == CustomTemp_Brightness.WM_HOTKEY && m.WParam.ToInt32() == CustomTemp_Brightness.HOTKEY_ID_CTRL_L)
            {
                DateTime now = DateTime.Now;
                if ((now - lastCtrlLTime).TotalMilliseconds <= SystemInformation.DoubleClickTime)
                {
                    lastCtrlLTime = DateTime.MinValue;
                    ShowQuickBrightness_UserFunc();
                }
                else
                {
                    lastCtrlLTime = now;
                }
            }
            base.WndProc(ref m);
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
