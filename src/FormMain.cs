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

            AddButton("液晶保護 開始", (s, e) => StartAllBlackForms_UserFunc());
            AddButton("液晶保護 解除", (s, e) => DismissAllBlackFormsByUser_UserFunc());
            Shown += FormMain_Shown_BlackScreen;
            FormClosing += FormMain_FormClosing_BlackScreen;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

            AddButton("マップ全表示", (s, e) => DisplayMapManager.ShowAll(this));
            AddButton("マップ閉じる", (s, e) => DisplayMapManager.CloseAll());
            AddButton("ディスプレイ識別", async (s, e) => await WindowsDisplayIdentificationHelper_UserFunc.ShowAndIdentifyAsync_UserFunc(Screen.FromControl(this), this));
            // デスクトップアイコンとタスクバー
            AddButton("アイコンを画面内に戻す", (s, e) => DesktopIconRecovery.ClampAllIconsIntoVirtualScreen());
            AddButton("アイコンの大きさを保存", btnSaveIconZoom_Click);
            AddButton("アイコンの大きさを復元", btnRestoreIconZoom_Click);
            cbTaskBarAutoHide.Text = "タスクバーを自動的に隠す";
            cbTaskBarAutoHide.AutoSize = true;
            panelButtons.Controls.Add(cbTaskBarAutoHide);
            Load += (s, e) =>
            {
                // 起動時のタスクバーの状態を記録し、終了時に戻す
                showTaskBar.GetTaskBarInfo();
                cbTaskBarAutoHide.Checked = GlobalObject_002.Instance.SerializeVar.TaskBarAutoHide;
                cbTaskBarAutoHide.CheckedChanged += cbTaskBarAutoHide_CheckedChanged;
            };
            FormClosed += (s, e) => showTaskBar.AppEnd_SetTaskBarSetting();
        }

        private readonly ShowTaskBar showTaskBar = new ShowTaskBar();
        private readonly CheckBox cbTaskBarAutoHide = new CheckBox();
        private DesktopIconZoomHelper_UserFunc.DesktopIconZoomState iconZoom;

        private void cbTaskBarAutoHide_CheckedChanged(object sender, EventArgs e)
        {
            if (cbTaskBarAutoHide.Checked) showTaskBar.TaskBar_AutoHide_ON_Setting();
            else showTaskBar.TaskBar_AutoHide_OFF_Setting();
        }

        private void btnSaveIconZoom_Click(object sender, EventArgs e)
        {
            iconZoom = DesktopIconZoomHelper_UserFunc.CaptureCurrentZoom_UserFunc();
            if (!iconZoom.IsValid) MessageBox.Show(this, "アイコンの大きさを取得できませんでした。", Text);
        }

        private void btnRestoreIconZoom_Click(object sender, EventArgs e)
        {
            if (!DesktopIconZoomHelper_UserFunc.RestoreZoom_UserFunc(iconZoom))
                MessageBox.Show(this, "アイコンの大きさを復元できませんでした。", Text);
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

        #region 液晶保護（黒画面）と操作パネル

        private MonitorPanelManager monitorPanelManager;

        private void FormMain_Shown_BlackScreen(object sender, EventArgs e)
        {
            // 保存設定の時計サイズを反映（ここで初めて FormBlackScreen に触れ、スクリーンセーバーが動き出す）
            FormBlackScreen.SyncDefaultClockSizePresetFromSettings_UserFunc();

            monitorPanelManager = new MonitorPanelManager();
            monitorPanelManager.Start();
        }

        /// <summary>
        /// 液晶保護 開始（メインディスプレイは FormBlack、外部ディスプレイは FormBlackScreen）
        /// </summary>
        public void StartAllBlackForms_UserFunc()
        {
            var black = FormBlack.GetExistingInstance_UserFunc() ?? new FormBlack();
            black.Show();
            black.BringToFront();
            FormBlackScreen.ShowAllExternalBlackScreensAndBringToFront_UserFunc();
        }

        /// <summary>
        /// 液晶保護 解除（すべてのディスプレイ）
        /// </summary>
        public void DismissAllBlackFormsByUser_UserFunc()
        {
            FormBlackScreen.DismissAllVisibleBlackScreensByUser_UserFunc(this);
            FormBlack.CloseFormBlack();
        }

        /// <summary>
        /// すべての黒画面を一時解除（5 秒間うすくする）
        /// </summary>
        public void BeginTemporaryReleaseAllBlackForms_UserFunc()
        {
            FormBlackScreen.BeginTemporaryReleaseAllVisibleBlackScreens_UserFunc(this);
            var black = FormBlack.GetExistingInstance_UserFunc();
            if (black != null && black.Visible) { black.BeginTemporaryRelease_UserFunc(); }
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                FormBlackScreen.BeginSystemPowerTransitionHideOnly_UserFunc(this);
                monitorPanelManager?.BeginPowerTransition_UserFunc();
            }
            else if (e.Mode == PowerModes.Resume)
            {
                FormBlackScreen.EndSystemPowerTransitionPause_UserFunc();
                FormBlackScreen.TimeRefresh_FLG = true;
                monitorPanelManager?.EndPowerTransition_UserFunc();
            }
        }

        private void FormMain_FormClosing_BlackScreen(object sender, FormClosingEventArgs e)
        {
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            FormBlackScreen.StopAllBlackScreensAndTimers_UserFunc(this);
            FormBlack.CloseFormBlack();
            monitorPanelManager?.Dispose();
        }

        #endregion

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
        }
    }
}
