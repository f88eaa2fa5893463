/*
 * Covers the primary display with a black borderless window that the user closes by double-click,
 * while the static Instance tracks the window currently open. Showing and closing it drive the
 * brightness setting and keep the primary monitor's control panel in step through its Load,
 * VisibleChanged and FormClosed handlers. Callers can fade it for a while with
 * BeginTemporaryRelease_UserFunc, or hide it across power transitions without closing it.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// メインディスプレイ用の黒画面（液晶保護）
    /// </summary>
    public class FormBlack : Form
    {
        /// <summary>
        /// 表示中のインスタンス（なければ null）
        /// </summary>
        public static FormBlack Instance { get; private set; }

        private const double TempReleasedOpacity = 0.30;
        private const int TempOpacityDurationMs = 5000;
        private int _tempReleaseCount = 0;

        private readonly Label StatusLabel = new Label();

        public FormBlack()
        {
            // Each new window replaces Instance; FormClosed clears it only if no newer window has
            // taken it over.
            Instance = this;
            Name = "FormBlack";
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.Black;
            Cursor = Cursors.Hand;
            TopMost = GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost;
            Bounds = Screen.PrimaryScreen.Bounds;

            StatusLabel.AutoSize = true;
            StatusLabel.ForeColor = Color.DimGray;
            StatusLabel.Font = new Font("Segoe UI", 14f, FontStyle.Regular);
            StatusLabel.Text = "ダブルクリックで液晶保護を解除できます ( Double Click to Exit )";
            Controls.Add(StatusLabel);
            // Recentres the label on every layout pass: a 1920×1080 client with a 600×25 label
            // puts it at (660, 527).
            Layout += (s, e) => StatusLabel.Location = new Point((ClientSize.Width - StatusLabel.Width) / 2, (ClientSize.Height - StatusLabel.Height) / 2);

            MouseDoubleClick += (s, e) => HandleDoubleClick_UserFunc();
            StatusLabel.MouseDoubleClick += (s, e) => HandleDoubleClick_UserFunc();
            // メインディスプレイの操作パネルは黒画面の表示に合わせて隠す／戻す
            VisibleChanged += (s, e) => MonitorPanelManager.Instance?.SyncPrimaryPanelWithBlack_UserFunc();
            FormClosed += (s, e) =>
            {
                if (Instance == this) Instance = null;
                MonitorPanelManager.Instance?.SyncPrimaryPanelWithBlack_UserFunc();
            };
            // 明るさの自動調整：液晶保護の開始時と終了時の明るさにする（タスクバー表示中で「１５％」の設定なら開始時は 15）
            Load += (s, e) => FormMain.ApplyBrightnessSetting_UserFunc(GlobalObject_002.Instance.SerializeVar.BrightnessUP_When_TaskBarShow && !GlobalObject_002.Instance.SerializeVar.TaskBarAutoHide
                ? 15 : GlobalObject_002.Instance.SerializeVar.BrightnessSet_Before);
            // Runs after the FormClosed handler above because handlers fire in subscription order;
            // neither brightness change happens unless BrightnessSetFLG is on.
            FormClosed += (s, e) => FormMain.ApplyBrightnessSetting_UserFunc(GlobalObject_002.Instance.SerializeVar.BrightnessSet_After);
        }

        public static FormBlack GetExistingInstance_UserFunc()
        {
            return (Instance != null && !Instance.IsDisposed) ? Instance : null;
        }

        public static void CloseFormBlack()
        {
            var black = GetExistingInstance_UserFunc();
            if (black == null) return;
            if (black.InvokeRequired)
            {
                // From another thread, re-runs this method on the window's UI thread and returns
                // at once without waiting for the close.
                black.BeginInvoke((Action)CloseFormBlack);
                return;
            }
            black.Close();
        }

        private void HandleDoubleClick_UserFunc()
        {
            // Ctrl+ダブルクリックはすべてのディスプレイを解除する
            if ((ModifierKeys & Keys.Control) == Keys.Control && FormMain.Instance != null && !FormMain.Instance.IsDisposed)
            {
                FormMain.Instance.DismissAllBlackFormsByUser_UserFunc();
                return;
            }
            // Without Ctrl, or with no live FormMain, only this window closes.
            Close();
        }

        /// <summary>
        /// 一時解除（5 秒間だけ不透明度 0.30）
        /// </summary>
        public async void BeginTemporaryRelease_UserFunc()
        {
            if (IsDisposed || !Visible) return;
            // Each call takes a new number, and only the call whose number is still the latest
            // restores full opacity: calls at 0 s and 3 s keep 0.30 until 8 s.
            int count = ++_tempReleaseCount;
            Opacity = TempReleasedOpacity;
            await Task.Delay(TempOpacityDurationMs);
            if (!IsDisposed && count == _tempReleaseCount) Opacity = 1.0;
        }

        /// <summary>
        /// 電源状態の移行中は閉じずに隠す（false で再表示）
        /// </summary>
        public void HideTemporarilyForMonitorPowerOff_UserFunc(bool hide)
        {
            if (IsDisposed) return;
            // Hiding does not raise FormClosed, so Instance and the closing brightness stay
            // untouched, while VisibleChanged still fires and resyncs the panel.
            if (hide) Hide();
            else Show();
        }
    }
}
