/*
 * Per-display control panel whose two buttons either cover the primary display with FormBlack
 * directly or raise BlackRequested/ReleaseRequested with the monitor key so an event subscriber
 * can act on other displays. The panel is tied to a Screen through AttachScreen, which the
 * positioning, restore and save methods all depend on; without a screen they return early.
 * Positions are stored in MonitorsSettings.xml as offsets from the screen's working area, so a
 * panel comes back to the same spot on its display even if the display moves in the desktop
 * layout. The close button hides the panel unless AllowCloseOnce was called just before.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// ディスプレイごとの操作パネル（黒画面・解除）。MonitorPanelManager が作る。
    /// </summary>
    public class FormMonitorPanel : Form
    {
        /// <summary>
        /// Never null: a null key becomes an empty string, so events and profile lookups always get
        /// a string.
        /// </summary>
        private readonly string _monitorKey;
        /// <summary>
        /// One-shot permission read by FormClosing and cleared there after every closing attempt,
        /// so it covers only the next Close.
        /// </summary>
        private bool _allowCloseOnce = false;
        private readonly Label lblStatus = new Label();
        private readonly BurnInStatusLabelMover _labelMover;

        public event Action<string> BlackRequested;
        public event Action<string> ReleaseRequested;
        public event Action<FormMonitorPanel> PositionCommitRequested;

        public Screen TargetScreen { get; private set; }

        /// <summary>
        /// ×で隠された（閉じてはいない）
        /// </summary>
        public bool IsHiddenByX { get; private set; }

        public FormMonitorPanel(string monitorKey)
        {
            _monitorKey = monitorKey ?? "";
            Text = "操作パネル";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            // When the keep-at-back setting is on, the panel is created without TopMost.
            TopMost = !GlobalObject_002.Instance.SerializeVar.cbKeepAllDisplayPanelsAtBack_Flag;
            MinimumSize = new Size(200, 100);

            var btnBlack = new Button { Text = "黒画面", Location = new Point(8, 8), Size = new Size(90, 30) };
            var btnRelease = new Button { Text = "解除", Location = new Point(104, 8), Size = new Size(90, 30) };
            btnBlack.Click += (s, e) => RequestBlack_UserFunc();
            btnRelease.Click += (s, e) => RequestRelease_UserFunc();
            lblStatus.AutoSize = true;
            lblStatus.Location = new Point(8, 46);
            lblStatus.Text = _monitorKey;
            // ラベルは全面の下敷きパネルに置き、動いてもボタンの上には来ないようにする
            var labelHost = new Panel { Dock = DockStyle.Fill };
            labelHost.Controls.Add(lblStatus);
            Controls.Add(btnBlack);
            Controls.Add(btnRelease);
            Controls.Add(labelHost);

            // ラベルを時々動かす（焼き付き対策）
            _labelMover = new BurnInStatusLabelMover(this, lblStatus);
            // The label mover starts only once the form is first shown and is disposed in
            // FormClosed.
            Shown += (s, e) => _labelMover.Start();

            // ドラッグで動かしたら位置を保存してもらう（ドラッグ中の Move と、動かし終えた ResizeEnd）
            ResizeEnd += (s, e) => PositionCommitRequested?.Invoke(this);
            // Move also fires for programmatic moves, so a save is requested only while the left
            // mouse button is held, i.e. during a user drag.
            Move += (s, e) => { if (MouseButtons == MouseButtons.Left) PositionCommitRequested?.Invoke(this); };

            FormClosing += (s, e) =>
            {
                // ×は閉じずに隠す
                if (!_allowCloseOnce && e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    IsHiddenByX = true;
                    Hide();
                }
                // Cleared even when the close goes ahead, so a later × goes back to hiding.
                _allowCloseOnce = false;
            };
            FormClosed += (s, e) => _labelMover.Dispose();
        }

        private void RequestBlack_UserFunc()
        {
            // メインディスプレイは FormBlack で覆う（外部ディスプレイは管理側が黒画面を出す）
            if (TargetScreen != null && TargetScreen.Primary)
            {
                // Reuses the existing FormBlack if there is one rather than opening a second
                // cover.
                var black = FormBlack.GetExistingInstance_UserFunc() ?? new FormBlack();
                black.Show();
                black.BringToFront();
                return;
            }
            // Reached when no screen is attached as well as for non-primary screens.
            BlackRequested?.Invoke(_monitorKey);
        }

        private void RequestRelease_UserFunc()
        {
            if (TargetScreen != null && TargetScreen.Primary)
            {
                FormBlack.CloseFormBlack();
                return;
            }
            ReleaseRequested?.Invoke(_monitorKey);
        }

        public void AttachScreen(Screen screen, bool moveIntoScreen)
        {
            TargetScreen = screen;
            // Pass false to keep the current location, e.g. before
            // RestoreOperationPosition_UserFunc places it.
            if (moveIntoScreen) { ConstrainToTargetScreen_UserFunc(); }
        }

        /// <summary>
        /// 次の Close だけは×扱いせずに閉じる
        /// </summary>
        public void AllowCloseOnce()
        {
            _allowCloseOnce = true;
        }

        public void ForceShowByStandby()
        {
            // Standby uses the same show-and-raise steps as dismissing a black screen.
            ForceShowByBlackDismiss();
        }

        /// <summary>
        /// 表示して前面へ（IsHiddenByX は変えない）
        /// </summary>
        public void ForceShowByBlackDismiss()
        {
            if (!Visible) { Show(); }
            ForceNormalOpacity();
            BringToFront();
        }

        public static void ForceShowAllExternalPanelsByStandby()
        {
            // ToArray copies the open forms first, so showing panels cannot disturb the
            // enumeration.
            foreach (var p in Application.OpenForms.OfType<FormMonitorPanel>().ToArray())
            {
                // Panels the user hid with × stay hidden; panels with no screen or on the primary
                // display are skipped as well.
                if (p.IsDisposed || p.IsHiddenByX) { continue; }
                if (p.TargetScreen == null || p.TargetScreen.Primary) { continue; }
                p.ForceShowByStandby();
            }
        }

        public void ForceNormalOpacity()
        {
            Opacity = 1.0;
        }

        public void ForceSendToBackByBlackScreen()
        {
            TopMost = false;
            SendToBack();
        }

        /// <summary>
        /// ボタンが隠れない大きさにして作業領域内に収める
        /// </summary>
        public void EnsureAllControlsVisible(Rectangle workingArea, int width, int height)
        {
            // Each requested dimension is first raised to the minimum (200×100) so the buttons
            // fit, then passed to FitSize with the working area.
            Size = DisplayBoundsSafety.FitSize(Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height), workingArea);
        }

        public void ConstrainToTargetScreen_UserFunc()
        {
            Rectangle wa;
            if (!DisplayBoundsSafety.TryGetArea(TargetScreen, false, out wa)) { return; }
            // Clamps into the working area; e.g. area 0–1920, width 200, Left 1800 gives
            // min(1800,1720)=1720. If the panel is wider than the area, Max wins and it sits at
            // the left edge.
            int x = Math.Max(wa.Left, Math.Min(Left, wa.Right - Width));
            int y = Math.Max(wa.Top, Math.Min(Top, wa.Bottom - Height));
            Location = new Point(x, y);
        }

        private static MonitorsSettingsStore GetStore_UserFunc()
        {
            return new MonitorsSettingsStore(AppTool.GetRootFolder() + "\\Data\\MonitorsSettings.xml");
        }

        /// <summary>
        /// 保存済みの位置（ディスプレイ内のオフセット）へ戻す
        /// </summary>
        public void RestoreOperationPosition_UserFunc()
        {
            Rectangle wa;
            if (!DisplayBoundsSafety.TryGetArea(TargetScreen, false, out wa)) { return; }
            // With no saved profile for this key, a new MonitorProfile supplies the offsets.
            var prof = GetStore_UserFunc().Load().Profiles.FirstOrDefault(p => p != null && p.MonitorKey == _monitorKey) ?? new MonitorProfile();
            Location = new Point(wa.Left + prof.PanelOffsetX, wa.Top + prof.PanelOffsetY);
            // Clamped afterwards because a saved offset may no longer fit, e.g. after a resolution
            // change.
            ConstrainToTargetScreen_UserFunc();
        }

        /// <summary>
        /// 現在の位置をディスプレイ内のオフセットとして保存する
        /// </summary>
        public void SaveOperationPosition_UserFunc()
        {
            Rectangle wa;
            if (!DisplayBoundsSafety.TryGetArea(TargetScreen, false, out wa)) { return; }
            var store = GetStore_UserFunc();
            var settings = store.Load();
            var prof = settings.Profiles.FirstOrDefault(p => p != null && p.MonitorKey == _monitorKey);
            if (prof == null)
            {
                // A first save also records the current size; later saves update only the offsets.
                prof = new MonitorProfile { MonitorKey = _monitorKey, PanelWidth = Width, PanelHeight = Height };
                settings.Profiles.Add(prof);
            }
            // Stored relative to the working area: area Left 1920 and panel Left 2000 saves 80.
            prof.PanelOffsetX = Left - wa.Left;
            prof.PanelOffsetY = Top - wa.Top;
            store.Save(settings);
        }

        public void UpdateIdentificationLabels_UserFunc(DisplayIdentificationInfo info)
        {
            // A positive identification number gives e.g. "ディスプレイ 2"; otherwise the label comes
            // from the device name.
            string label = info.IdentificationNumber > 0 ? "ディスプレイ " + info.IdentificationNumber : MonitorKeyUtil.GetWindowsDisplayLabel(info.DeviceName);
            // The manufacturer is appended only to the status label; the title gets the bare
            // label.
            lblStatus.Text = label + (string.IsNullOrEmpty(info.ManufacturerName) ? "" : " (" + info.ManufacturerName + ")");
            Text = label;
        }

        /// <summary>
        /// その画面に操作パネルを出すか（メインディスプレイは設定による）
        /// </summary>
        public static bool IsPanelScreenEnabled_UserFunc(Screen screen)
        {
            var sv = GlobalObject_002.Instance.SerializeVar;
            // The global disable setting turns panels off on every screen, and a null screen is
            // never enabled.
            if (screen == null || sv.cbDo_not_Use_the_FormMonitorPanel_Func) { return false; }
            return !screen.Primary || sv.cbShowExternalDisplayPanelOnMainDisplay_Flag;
        }

        /// <summary>
        /// その画面が黒画面で覆われているか
        /// </summary>
        public static bool IsPanelBlackVisible_UserFunc(Screen screen)
        {
            if (screen == null) { return false; }
            if (screen.Primary)
            {
                var black = FormBlack.GetExistingInstance_UserFunc();
                // The primary display counts as covered only when a FormBlack exists and is
                // visible.
                return black != null && black.Visible;
            }
            return FormBlackScreen.IsAnyBlackScreenVisibleOnDevice(screen.DeviceName);
        }
    }
}
