/*
 * Keeps one operating-panel form per connected display, plus black-screen forms on non-primary
 * displays. Both are keyed by the monitor key that MonitorKeyUtil.GetKey gives for a Screen, and
 * both are reconciled with per-monitor profiles loaded from an XML settings store. Start loads
 * settings, subscribes to DisplaySettingsChanged and schedules a delayed BuildOrUpdate;
 * display-change notices are posted to the captured UI context and debounced before the same
 * rebuild runs. BeginPowerTransition_UserFunc sets two flags that make BuildOrUpdate return early;
 * EndPowerTransition_UserFunc clears them after a settle timer, then rebuilds and matches panel
 * visibility to the black screens. The panel and black-screen dictionaries carry no lock, while
 * the monitor list and the set of in-progress dismissals are locked.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AppManager
{
    /// <summary>
    /// Manages monitor panels and black screens on non-primary displays.
    /// </summary>
    public sealed class MonitorPanelManager : IDisposable
    {
        /// <summary>
        /// Shared instance. The constructor fills it only when it is still null, so the first
        /// manager built wins, but the public setter can replace it. The static CloseAll wrappers
        /// act on whatever it holds and do nothing when it is null.
        /// </summary>
        private static MonitorPanelManager _instance;
        public static MonitorPanelManager Instance
        {
            get => _instance;
            set => _instance = value;
        }

        /// <summary>
        /// Snapshot of one screen. MonitorId falls back to the screen's DeviceName when the stable
        /// id comes back blank.
        /// </summary>
        public sealed class MonitorInfo
        {
            public string MonitorKey;
            public string MonitorId;
            public Screen Screen;
        }

        /// <summary>
        /// The store reads and writes the settings file. _settings is the in-memory copy that
        /// BuildOrUpdate edits and saves. If the first load fails recoverably it stays null, and
        /// BuildOrUpdate then returns without building anything.
        /// </summary>
        private readonly MonitorsSettingsStore _store;
        private MonitorsSettings _settings;

        /// <summary>
        /// Panels and black screens share the same monitor-key space. Lookups use the dictionaries'
        /// default case-sensitive comparison, while the dismiss guard below ignores case.
        /// </summary>
        private readonly Dictionary<string, FormMonitorPanel> _panels = new Dictionary<string, FormMonitorPanel>();
        private readonly Dictionary<string, FormBlackScreen> _blacks = new Dictionary<string, FormBlackScreen>();
        /// <summary>
        /// Keys whose DismissBlack is running. A nested or concurrent DismissBlack for the same key
        /// returns at once instead of closing the form twice, for example if closing the form
        /// raises its DismissRequested again.
        /// </summary>
        private readonly HashSet<string> _dismissBlackInProgress = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Guards _monitors only. Readers always get a copy taken under this lock.
        /// </summary>
        private readonly object _monitorsLock = new object();
        private readonly List<MonitorInfo> _monitors = new List<MonitorInfo>();

        /// <summary>
        /// UI context captured in Start. While it is null (Start not yet called, or called on a
        /// thread without a context), the posting paths run their work inline on the calling
        /// thread.
        /// </summary>
        private SynchronizationContext _ui;
        private System.Windows.Forms.Timer _startupBuildTimer;
        /// <summary>
        /// Re-entrancy flag for BuildOrUpdate: a call made while a build is running returns without
        /// building. It is a plain bool and is reset in BuildOrUpdate's finally block.
        /// </summary>
        private bool _buildingPanels = false;
        private bool _disposed = false;
        /// <summary>
        /// Volatile because SuspendAutoBuild_UserFunc and BeginPowerTransition_UserFunc write it
        /// directly on the caller's thread, not through the UI context.
        /// </summary>
        private volatile bool _suspendAutoBuild = false;

        /// <summary>
        /// Suspend transition guard.
        /// Must be true while Windows/video display changes are expected.
        /// </summary>
        private volatile bool _powerTransitionInProgress = false;

        /// <summary>
        /// Set to 1 with Interlocked while ApplyPanelVisibilityByBlackState_UserFunc runs its pass,
        /// and back to 0 in its finally block.
        /// </summary>
        private int _applyPanelVisibilityBusy = 0;
        /// <summary>
        /// One-shot settle timers. Each is created lazily, reused and restarted, and is stopped
        /// inside its own Tick.
        /// </summary>
        private System.Windows.Forms.Timer _resumeSettleTimer;
        private System.Windows.Forms.Timer _displaySettingsSettleTimer;

        public MonitorPanelManager(string settingsFilePath)
        {
            // Only the first manager constructed becomes Instance; later ones leave it unchanged.
            if (Instance == null) { Instance = this; }
            _store = new MonitorsSettingsStore(settingsFilePath);
        }

        /// <summary>
        /// The default settings path sits in the Data folder under the application root, the same
        /// folder that Start creates.
        /// </summary>
        public MonitorPanelManager() : this(AppTool.GetRootFolder() + "\\Data\\MonitorsSettings.xml") { }

        private static bool CanUseExternalMonitorForms_UserFunc()
        {
            // If reading the flag throws, external panel forms are treated as allowed.
            try { return !GlobalObject_002.Instance.SerializeVar.cbDo_not_Use_the_FormMonitorPanel_Func; }
            catch { return true; }
        }

        /// <summary>
        /// Safe to call repeatedly: it does nothing when no startup build is pending.
        /// </summary>
        private void CancelStartupBuild_UserFunc()
        {
            if (_startupBuildTimer == null) { return; }
            _startupBuildTimer.Stop();
            _startupBuildTimer.Dispose();
            _startupBuildTimer = null;
        }

        /// <summary>
        /// Replaces any pending startup build with a new 300 ms one-shot WinForms timer. That timer
        /// needs a message loop on the creating thread and ticks on that thread.
        /// </summary>
        private void ScheduleStartupBuild_UserFunc()
        {
            CancelStartupBuild_UserFunc();

            _startupBuildTimer = new System.Windows.Forms.Timer();
            _startupBuildTimer.Interval = 300;
            _startupBuildTimer.Tick += (s, e) =>
            {
                // Disposes the timer from inside its own Tick so the build runs at most once per
                // schedule. BuildOrUpdate also cancels it, so an earlier rebuild drops the pending
                // startup one.
                CancelStartupBuild_UserFunc();

                /// シャットダウン中は再構築しない。
                if (FormMain.IsWindowsShuttingDown) { return; }

                BuildOrUpdate();
            };
            _startupBuildTimer.Start();
        }

        public IReadOnlyList<MonitorInfo> CurrentMonitors
        {
            get
            {
                lock (_monitorsLock)
                {
                    // Returns a copy so callers can enumerate while
                    // RebuildCurrentMonitorInfo_UserFunc swaps the list.
                    return _monitors.ToList();
                }
            }
        }

        /// <summary>
        /// Looks the screen up by DeviceName, ignoring case, in the list last built by
        /// BuildOrUpdate. If it is not there, it builds a temporary MonitorInfo the same way the
        /// rebuild does but does not add it to the list. Because of that fallback it returns true
        /// whenever the screen is non-null and false only for null.
        /// </summary>
        public bool TryGetMonitorInfoByScreen(Screen s, out MonitorInfo info)
        {
            info = null;
            if (s == null) { return false; }

            lock (_monitorsLock)
            {
                info = _monitors.FirstOrDefault(x =>
                    x.Screen != null &&
                    string.Equals(x.Screen.DeviceName, s.DeviceName, StringComparison.OrdinalIgnoreCase));
            }

            /// 最新のMonitorInfoが未登録でも、
            /// スクリーン情報から仮MonitorInfoを返す。
            if (info == null)
            {
                string id = MonitorKeyUtil.GetStableMonitorId(s);
                if (string.IsNullOrWhiteSpace(id)) { id = s.DeviceName ?? ""; }

                info = new MonitorInfo
                {
                    MonitorKey = MonitorKeyUtil.GetKey(s),
                    MonitorId = id,
                    Screen = s
                };
            }

            return info != null;
        }

        public bool TryGetPrimaryMonitorInfo(out MonitorInfo info)
        {
            // The result depends on Screen.PrimaryScreen being non-null; when it is null, this
            // returns false.
            return TryGetMonitorInfoByScreen(Screen.PrimaryScreen, out info);
        }

        /// <summary>
        /// Builds the new list outside the lock, then swaps it in under the lock, so readers see
        /// either the old list or the complete new one, never a partial one. Null screens are
        /// skipped, and a null sequence yields an empty list.
        /// </summary>
        private void RebuildCurrentMonitorInfo_UserFunc(IEnumerable<Screen> screens)
        {
            List<MonitorInfo> next = new List<MonitorInfo>();

            foreach (var s in screens ?? Enumerable.Empty<Screen>())
            {
                if (s == null) { continue; }

                string id = MonitorKeyUtil.GetStableMonitorId(s);
                if (string.IsNullOrWhiteSpace(id)) { id = s.DeviceName ?? ""; }

                next.Add(new MonitorInfo
                {
                    MonitorKey = MonitorKeyUtil.GetKey(s),
                    MonitorId = id,
                    Screen = s
                });
            }

            lock (_monitorsLock)
            {
                _monitors.Clear();
                _monitors.AddRange(next);
            }
        }

        /// <summary>
        /// Only exceptions that DisplayBoundsSafety classes as recoverable are caught. On such a
        /// failure the previous in-memory settings are kept, which is null if nothing loaded
        /// before; any other exception propagates to the caller.
        /// </summary>
        private MonitorsSettings LoadSettingsSafely_UserFunc()
        {
            try
            {
                return _store.Load();
            }
            catch (Exception ex) when (DisplayBoundsSafety.IsRecoverable(ex))
            {
                DisplayBoundsSafety.Report("操作パネル設定の読み込み", ex);
                return _settings;
            }
        }

        /// <summary>
        /// Order matters: the data folder is created and the settings loaded before the UI context
        /// is captured and the display handler registered. The startup timer is then created on the
        /// calling thread, so Start has to run on the UI thread for that timer to tick.
        /// </summary>
        public void Start()
        {
            try
            {
                GlobalObject_002.DataPath = AppTool.GetRootFolder() + "\\Data";
                FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);

                _settings = LoadSettingsSafely_UserFunc();

                _ui = SynchronizationContext.Current;

                /// 重複登録防止
                SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
                // Removing before adding keeps exactly one registration, even if Start is called
                // more than once.
                SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;

                GlobalObject_002.SysFileName = GlobalObject_002.DataPath + "\\SystemData_Main.xml";
                GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);

                /// 起動直後のパネル構築は少し遅らせて行う。
                ScheduleStartupBuild_UserFunc();
            }
            catch (Exception ex) when (DisplayBoundsSafety.IsRecoverable(ex))
            {
                DisplayBoundsSafety.Report("操作パネルの起動", ex);
            }

            return;
        }

        /// <summary>
        /// The work is always posted when a UI context exists, even from the UI thread, so it runs
        /// later rather than inline. It clears _suspendAutoBuild but not
        /// _powerTransitionInProgress, so during a power transition BuildOrUpdate still returns
        /// without rebuilding.
        /// </summary>
        public void ReloadAndRebuild(bool reloadStore = true)
        {
            Action act = () =>
            {
                /// 設定変更直後の再構築は、スリープ復帰直後の再構築とは別経路にする。

                _suspendAutoBuild = false;

                if (reloadStore) { _settings = LoadSettingsSafely_UserFunc(); }

                /// X以外で止める設定の場合は、既存パネルを閉じて生成しない。
                if (!CanUseExternalMonitorForms_UserFunc())
                {
                    // Closes panels without touching black screens, so black screens that are
                    // already shown stay up when panels are disabled.
                    foreach (string key in _panels.Keys.ToList())
                    {
                        try { ClosePanelOnly_NoDismissBlack_UserFunc(key); } catch { }
                    }

                    return;
                }

                BuildOrUpdate();
            };

            if (_ui != null) { _ui.Post(_ => act(), null); } else { act(); }
        }

        /// <summary>
        /// Without a UI context, the rebuild runs immediately on the thread that raised the event,
        /// without the debounce. Exceptions are swallowed so the event source is not disturbed.
        /// </summary>
        void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            try
            {
                /// スリープ復帰中は再構築せず、復帰完了後の再構築に任せる。
                if (_suspendAutoBuild) { return; }

                if (_ui != null) { _ui.Post(_ => ScheduleDisplaySettingsRebuild_UserFunc(), null); } else { BuildOrUpdate(); }
            }
            catch { }

            return;
        }

        /// <summary>
        /// ディスプレイ設定変更は通知が短時間に重なることがある。
        /// 再構築を小さく遅延させて集約し、最終状態に対して走るようにする。
        /// </summary>
        private void ScheduleDisplaySettingsRebuild_UserFunc()
        {
            // The timer is created on the UI context because this method is reached through the
            // posted call. Example: notices at 0, 200 and 500 ms restart the 600 ms countdown each
            // time, so one build runs at about 1100 ms.
            if (_suspendAutoBuild || _powerTransitionInProgress) { return; }

            try
            {
                if (_displaySettingsSettleTimer == null)
                {
                    _displaySettingsSettleTimer = new System.Windows.Forms.Timer();
                    _displaySettingsSettleTimer.Interval = 600;
                    _displaySettingsSettleTimer.Tick += (s, e) =>
                    {
                        // Stopping first makes each restart fire once; the timer object is kept
                        // for the next notice.
                        try { _displaySettingsSettleTimer.Stop(); } catch { }
                        try { BuildOrUpdate(); } catch { }
                    };
                }

                _displaySettingsSettleTimer.Stop();
                _displaySettingsSettleTimer.Start();
            }
            catch
            {
                // If the timer cannot be set up, the rebuild runs immediately instead of being
                // lost.
                try { BuildOrUpdate(); } catch { }
            }
        }

        void RunOnUi_UserFunc(Action action)
        {
            if (action == null) { return; }

            // On the UI thread the action runs inline, outside the try below, so its exceptions
            // reach the caller and it never runs a second time. Posted actions have their
            // exceptions swallowed.
            if (_ui != null && SynchronizationContext.Current == _ui) { action(); return; }

            try
            {
                if (_ui != null)
                {
                    _ui.Post(_ => { try { action(); } catch { } }, null);
                    return;
                }
            }
            catch { }

            // Reached when there is no UI context or Post threw; the action then runs on the
            // calling thread with its exceptions swallowed.
            try { action(); } catch { }
        }

        /// <summary>
        /// スリープ直前から復帰まで、パネルの自動再構築を止める。
        /// </summary>
        public void BeginPowerTransition_UserFunc()
        {
            _powerTransitionInProgress = true;
            _suspendAutoBuild = true;

            RunOnUi_UserFunc(() =>
            {
                try
                {
                    if (_resumeSettleTimer != null)
                    {
                        _resumeSettleTimer.Stop();
                        _resumeSettleTimer.Dispose();
                        _resumeSettleTimer = null;
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// スリープ復帰後の表示・座標反映が落ち着いてから、黒画面と操作パネルを再同期する。
        /// </summary>
        public void EndPowerTransition_UserFunc(int delayMs = 1800)
        {
            /// 待ち時間の下限は 200ms。
            if (delayMs < 200) { delayMs = 200; }

            RunOnUi_UserFunc(() =>
            {
                try
                {
                    if (_resumeSettleTimer == null)
                    {
                        _resumeSettleTimer = new System.Windows.Forms.Timer();
                        _resumeSettleTimer.Tick += (s, e) =>
                        {
                            try { _resumeSettleTimer.Stop(); } catch { }

                            /// 電源遷移の抑止を解除してから再構築する。
                            _powerTransitionInProgress = false;
                            // The flags must be cleared before BuildOrUpdate, which returns at
                            // once while either is set. Visibility is applied after the build so
                            // that newly created panels are covered too.
                            _suspendAutoBuild = false;

                            try { FormBlackScreen.ResumeAfterSleepBlockerStop_UserFunc(); } catch { }

                            try { BuildOrUpdate(); } catch { }
                            try { ApplyPanelVisibilityByBlackState_UserFunc(); } catch { }
                        };
                    }

                    _resumeSettleTimer.Stop();
                    _resumeSettleTimer.Interval = delayMs;
                    _resumeSettleTimer.Start();
                }
                catch { }
            });
        }


        /// <summary>
        /// プライマリ画面の操作パネルを、電源遷移・黒画面・X非表示の状態に合わせて
        /// 表示または非表示にする。
        /// </summary>
        public void SyncPrimaryPanelWithBlack_UserFunc()
        {
            RunOnUi_UserFunc(() =>
            {
                foreach (FormMonitorPanel p in _panels.Values.ToArray())
                {
                    if (p == null || p.IsDisposed) { continue; }
                    if (p.TargetScreen == null || !p.TargetScreen.Primary) { continue; }

                    if (_powerTransitionInProgress || _suspendAutoBuild || FormMain.IsWindowsShuttingDown)
                    {
                        p.Hide();
                        continue;
                    }

                    if (!FormMonitorPanel.IsPanelScreenEnabled_UserFunc(p.TargetScreen) ||
                        FormMonitorPanel.IsPanelBlackVisible_UserFunc(p.TargetScreen))
                    {
                        p.Hide();
                        continue;
                    }

                    if (!p.IsHiddenByX)
                    {
                        p.ForceShowByStandby();
                    }
                }
            });
        }

        /// <summary>
        /// For each panel, the first matching rule wins: panels disabled, screen disabled, power
        /// transition or a visible black screen hide it. Otherwise it is shown at normal opacity,
        /// unless IsHiddenByX is set.
        /// </summary>
        public void ApplyPanelVisibilityByBlackState_UserFunc()
        {
            RunOnUi_UserFunc(() =>
            {
                // Exchange returns the previous value. If it was 1, another pass is running,
                // including one reached from inside this loop, so this call returns without being
                // queued.
                if (Interlocked.Exchange(ref _applyPanelVisibilityBusy, 1) == 1) { return; }

                try
                {
                    // Iterates a copy so that panel events raised by Hide or Show can change
                    // _panels without breaking the loop.
                    foreach (KeyValuePair<string, FormMonitorPanel> kv in _panels.ToList())
                    {
                        FormMonitorPanel p = kv.Value;
                        if (p == null || p.IsDisposed) { continue; }

                        Screen screen = null;
                        // Falls back to the screen the form is on when no target screen is
                        // attached; panels with neither are skipped.
                        try { screen = p.TargetScreen ?? Screen.FromControl(p); } catch { screen = null; }
                        if (screen == null) { continue; }

                        /// X以外で止める設定（cbDo_not_Use_the_FormMonitorPanel_Func）時は、
                        /// 操作パネルを非表示のままにする。
                        if (!CanUseExternalMonitorForms_UserFunc())
                        {
                            try
                            {
                                if (p.Visible) { p.Hide(); }
                                continue;
                            }
                            catch { continue; }
                        }

                        /// X非表示設定の画面では操作パネルを出さない。
                        if (!FormMonitorPanel.IsPanelScreenEnabled_UserFunc(screen))
                        {
                            try
                            {
                                if (p.Visible) { p.Hide(); }
                                continue;
                            }
                            catch { continue; }
                        }

                        /// 電源遷移中は操作パネルを隠す。
                        if (_powerTransitionInProgress)
                        {
                            try
                            {
                                if (p.Visible) { p.Hide(); }
                                continue;
                            }
                            catch { continue; }
                        }

                        string deviceName = "";
                        try { deviceName = screen.DeviceName ?? ""; } catch { deviceName = ""; }

                        bool blackVisible = false;
                        // A blank device name counts as no black screen, so the panel goes on to
                        // the show branch.
                        try { blackVisible = !string.IsNullOrEmpty(deviceName) && FormMonitorPanel.IsPanelBlackVisible_UserFunc(screen); } catch { }

                        if (blackVisible)
                        {
                            try
                            {
                                if (p.Visible) { p.Hide(); }
                                continue;
                            }
                            catch { continue; }
                        }

                        /// 黒画面を外したスクリーンの操作パネルは前面へ戻す。
                        try
                        {
                            // A panel with IsHiddenByX set stays as it is even though its black
                            // screen is gone.
                            if (p.IsHiddenByX) { continue; }

                            if (!p.Visible) { p.Show(); }
                            p.ForceNormalOpacity();

                            // Only topmost panels are raised. Refresh repaints after the opacity
                            // change.
                            if (p.TopMost) { p.BringToFront(); }
                            p.Refresh();
                        }
                        catch { }
                    }
                }
                finally
                {
                    // Runs even if the pass throws, so later calls are not locked out.
                    Interlocked.Exchange(ref _applyPanelVisibilityBusy, 0);
                }
            });
        }


        /// <summary>
        /// スリープ復帰中に WM_DISPLAYCHANGE が再送される間、パネル再生成を止める。
        /// </summary>
        public void SuspendAutoBuild_UserFunc(bool suspend)
        {
            _suspendAutoBuild = suspend;
        }

        /// <summary>
        /// Reconciles forms with the current screens. It de-duplicates screens, refreshes the
        /// monitor list, adds missing profiles, then creates or updates a panel for each enabled
        /// screen and fits its size to the work area. It closes panels whose screens are gone and
        /// saves settings only if something changed. The startup build is cancelled before the flag
        /// checks, so one suppressed by a transition is dropped rather than deferred; the later
        /// rebuild comes from the resume timer.
        /// </summary>
        public void BuildOrUpdate()
        {
            if (_disposed || _buildingPanels) { return; }
            _buildingPanels = true;

            try
            {
                CancelStartupBuild_UserFunc();

                /// スリープ復帰中・電源遷移中・シャットダウン中はパネルを再生成しない。
                if (_suspendAutoBuild || _powerTransitionInProgress || FormMain.IsWindowsShuttingDown) { return; }

                if (_settings == null || _settings.Profiles == null) { return; }

                // Keeps the first screen for each DeviceName, ignoring case. With no screens, the
                // array is empty, and the disconnect step below then closes every panel and
                // dismisses its black screen.
                var screens = (Screen.AllScreens ?? new Screen[0])
                    .GroupBy(x => x.DeviceName, StringComparer.OrdinalIgnoreCase) // 重複排除
                    .Select(g => g.First())
                    .ToArray();

                /// 画面識別情報のキャッシュを最新化する。
                try
                {
                    MonitorKeyUtil.RefreshStableMonitorIdentityCache_UserFunc();
                }
                catch { }

                RebuildCurrentMonitorInfo_UserFunc(screens);

                // Task-tray forms are constrained on every rebuild, including when panels are
                // disabled.
                foreach (FormToTaskTray formToTaskTray in System.Windows.Forms.Application.OpenForms.Cast<Form>().OfType<FormToTaskTray>().ToArray())
                {
                    formToTaskTray.ConstrainToPrimaryScreen_UserFunc();
                }

                /// X以外で止める設定時は操作パネルを閉じて生成しない。
                if (!CanUseExternalMonitorForms_UserFunc())
                {
                    foreach (string k in _panels.Keys.ToList())
                    {
                        try { ClosePanelOnly_NoDismissBlack_UserFunc(k); } catch { }
                    }
                    return;
                }

                var nowKeys = screens.Select(MonitorKeyUtil.GetKey).ToList();
                bool changed = false;

                // settings にいない画面は追加
                foreach (var key in nowKeys)
                {
                    // Adds a profile for each current key that no non-null profile matches; keys
                    // are compared case-sensitively. Any addition marks the settings for saving.
                    if (_settings.Profiles.All(p => p == null || p.MonitorKey != key))
                    {
                        _settings.Profiles.Add(new MonitorProfile { MonitorKey = key });
                        changed = true;
                    }
                }

                foreach (var s in screens)
                {
                    try
                    {
                        string key = MonitorKeyUtil.GetKey(s);
                        // Cannot miss, because the loop above guarantees that a profile exists for
                        // each current key.
                        var prof = _settings.Profiles.First(p => p != null && p.MonitorKey == key);

                        bool isNonPrimary = !s.Primary;

                        // X非表示設定が確定している外部ディスプレイには操作パネルを作らない
                        if (!FormMonitorPanel.IsPanelScreenEnabled_UserFunc(s))
                        {
                            // Closes the panel but leaves any black screen on that display in
                            // place.
                            ClosePanelOnly_NoDismissBlack_UserFunc(key);
                            continue;
                        }

                        if (isNonPrimary && GlobalObject_002.Instance.SerializeVar.cbDo_not_Use_the_FormMonitorPanel_Func)
                        {
                            ClosePanel(key);
                            continue;
                        }

                        // A disabled profile closes the panel and also dismisses that display's
                        // black screen through ClosePanel.
                        if (!prof.PanelEnabled) { ClosePanel(key); continue; }

                        /// シャットダウン中は Control を作らない。
                        if (FormMain.IsWindowsShuttingDown) { continue; }

                        /// パネル生成
                        bool created = !_panels.TryGetValue(key, out var panel) || panel == null || panel.IsDisposed;
                        if (created)
                        {
                            panel = new FormMonitorPanel(key);
                            panel.Tag = MonitorKeyUtil.GetStableMonitorId(s); 
                            panel.AttachScreen(s, true);

                            panel.BlackRequested += (k) => ShowBlack(k);
                            panel.ReleaseRequested += (k) => DismissBlack(k);
                            panel.PositionCommitRequested += (p) => SavePanelLocation(p);

                            _panels[key] = panel;
                        }
                        else
                        {
                            panel.Tag = MonitorKeyUtil.GetStableMonitorId(s);
                            panel.AttachScreen(s, true);
                        }

                        Rectangle wa;
                        if (!DisplayBoundsSafety.TryGetArea(s, false, out wa))
                        {
                            // Without a usable work area the panel is kept but not sized, so a
                            // newly created one is not shown until a later rebuild.
                            continue;
                        }

                        /// 保存済みサイズを作業領域へ収めてから反映する。
                        int requestedW = (prof.PanelWidth > 0 ? prof.PanelWidth : panel.Width);
                        int requestedH = (prof.PanelHeight > 0 ? prof.PanelHeight : panel.Height);
                        Size fittedSize = DisplayBoundsSafety.FitSize(requestedW, requestedH, wa);
                        panel.EnsureAllControlsVisible(wa, fittedSize.Width, fittedSize.Height);
                        panel.ConstrainToTargetScreen_UserFunc();

                        if (prof.PanelWidth != panel.Width || prof.PanelHeight != panel.Height)
                        {
                            prof.PanelWidth = panel.Width;
                            prof.PanelHeight = panel.Height;
                            changed = true;
                        }

                        /// 保存済みの操作パネル座標を復元する。
                        panel.RestoreOperationPosition_UserFunc();

                        // Only new panels are shown here, and only when no black screen is
                        // visible; existing panels keep the visibility set by the other methods.
                        if (created)
                        {
                            if (!FormMonitorPanel.IsPanelBlackVisible_UserFunc(s)) { panel.Show(); }
                            panel.ForceNormalOpacity();
                            panel.ConstrainToTargetScreen_UserFunc();
                        }
                    }
                    catch (Exception ex) when (DisplayBoundsSafety.IsRecoverable(ex))
                    {
                        DisplayBoundsSafety.Report("ディスプレイ別パネルの配置", ex);
                        continue;
                    }
                }

                // 取れなかった（切断された）画面のパネル/黒画面を閉じる
                foreach (string key in _panels.Keys.Where(k => !nowKeys.Contains(k)).ToList())
                {
                    ClosePanel(key);
                }

                // 接続済み画面ごとに、識別表示を更新し作業領域へ収める
                DisplayIdentificationInfo[] nowIds = MonitorKeyUtil.GetCurrentDisplayIdentificationInfos();
                foreach (var panel in _panels.Values)
                {
                    // Matches identification info by DeviceName, ignoring case. A panel with no
                    // target screen gets no label update but is still constrained to its screen.
                    DisplayIdentificationInfo info = nowIds.FirstOrDefault(x =>
                        panel.TargetScreen != null && string.Equals(x.DeviceName, panel.TargetScreen.DeviceName, StringComparison.OrdinalIgnoreCase));

                    if (info != null) { panel.UpdateIdentificationLabels_UserFunc(info); }
                    panel.ConstrainToTargetScreen_UserFunc();
                }

                // Writes the file only when a profile was added or a panel size differed from its
                // profile.
                if (changed) { _store.Save(_settings); }
            }
            catch (Exception ex) when (DisplayBoundsSafety.IsRecoverable(ex))
            {
                DisplayBoundsSafety.Report("操作パネルの再構築", ex);
            }
            finally
            {
                _buildingPanels = false;
            }

            return;
        }

        private void SavePanelLocation(FormMonitorPanel panel)
        {
            // Constrains the panel before saving so that a position outside the work area is never
            // stored. If the reload fails recoverably, the previous in-memory copy is kept.
            if (panel == null || panel.IsDisposed) { return; }

            /// 保存直前にスクリーン作業領域へ収める。
            panel.ConstrainToTargetScreen_UserFunc();
            panel.SaveOperationPosition_UserFunc();
            // パネルが書いた位置を手元の設定にも取り込む（古い写しを次の保存で書き戻さない）
            _settings = LoadSettingsSafely_UserFunc();
        }

        public void ShowBlack(string monitorKey)
        {
            /// X以外で中止する設定時は、新しい外部黒画面を作らない。
            if (!CanUseExternalMonitorForms_UserFunc()) { return; }

            // Finds the target screen by comparing each screen's key with the requested one, using
            // ordinal case-sensitive equality. A key with no current screen does nothing.
            Screen s = Screen.AllScreens.FirstOrDefault(x => MonitorKeyUtil.GetKey(x) == monitorKey);
            if (s == null) { return; }

            /// プライマリだけは黒にしない
            if (s.Primary) { return; }

            /// すでにあるなら再表示
            if (_blacks.TryGetValue(monitorKey, out var fb) && fb != null && !fb.IsDisposed)
            {
                fb.ShowOnScreen(s);
                fb.BringToFront();
                return;
            }

            var form = new FormBlackScreen(monitorKey);
            // The handler is wired once, when the form is created, and routes back through
            // DismissBlack with the form's key.
            form.DismissRequested += (k) => DismissBlack(k);
            _blacks[monitorKey] = form;
            form.ShowOnScreen(s);
        }

        /// <summary>
        /// Closes and removes the key's black screen, then, if panels are allowed, shows that
        /// display's panel unless IsHiddenByX is set. The key is held in the in-progress set for
        /// the whole call, and the finally block releases it even on the early returns.
        /// </summary>
        public void DismissBlack(string monitorKey)
        {
            if (string.IsNullOrEmpty(monitorKey)) { return; }

            lock (_dismissBlackInProgress)
            {
                if (_dismissBlackInProgress.Contains(monitorKey)) { return; }
                _dismissBlackInProgress.Add(monitorKey);
            }

            try
            {
                if (_blacks.TryGetValue(monitorKey, out var fb))
                {
                    try
                    {
                        if (fb != null && !fb.IsDisposed)
                        {
                            // 先に隠す：黒画面の VisibleChanged が、表示時に閉じた操作パネルを戻す（Close だけでは来ない）
                            fb.Hide();
                            fb.Close();
                            fb.Dispose();
                        }
                    }
                    catch { }

                    // The entry is removed even if hiding or closing threw, so a broken form is
                    // not reused.
                    _blacks.Remove(monitorKey);
                }

                /// X以外で中止する設定時は、黒画面を消して素の画面を出す
                /// （操作パネルは CanUseExternalMonitorForms_UserFunc で止めているため出さない）。
                if (!CanUseExternalMonitorForms_UserFunc()) { return; }

                if (_panels.TryGetValue(monitorKey, out var p))
                {
                    try
                    {
                        if (p != null && !p.IsDisposed && !p.IsHiddenByX)
                        {
                            if (!p.Visible) { p.Show(); }

                            /// 黒を消しただけで×は押していないので、IsHiddenByXは変えない。
                            p.ForceShowByBlackDismiss();
                        }
                        return;
                    }
                    catch { return; }
                }
            }
            finally
            {
                lock (_dismissBlackInProgress) { _dismissBlackInProgress.Remove(monitorKey); }
            }
        }

        /// <summary>
        /// Closes a display's panel and then, whether or not a panel existed, its black screen. The
        /// dictionary entry is removed even if closing throws.
        /// </summary>
        private void ClosePanel(string monitorKey)
        {
            if (_panels.TryGetValue(monitorKey, out var p))
            {
                try
                {
                    if (p != null && !p.IsDisposed)
                    {
                        p.AllowCloseOnce();
                        p.Close();
                        p.Dispose();
                    }
                }
                catch { }

                _panels.Remove(monitorKey);
            }

            // 黒画面が残っている可能性がある。
            DismissBlack(monitorKey);
        }


        /// <summary>
        /// Looks among live screens first; if the display is already gone, it falls back to the
        /// panel whose target screen has that device name. It returns an empty string when neither
        /// lookup matches.
        /// </summary>
        private string GetMonitorKeyByDeviceName_UserFunc(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName)) { return ""; }

            try
            {
                Screen s = Screen.AllScreens.FirstOrDefault(x => string.Equals(x.DeviceName ?? "", deviceName, StringComparison.OrdinalIgnoreCase));
                if (s != null) { return MonitorKeyUtil.GetKey(s); }
            }
            catch { }

            try
            {
                foreach (var kv in _panels)
                {
                    FormMonitorPanel fmp = kv.Value;
                    if (fmp == null || fmp.IsDisposed) { continue; }

                    string panelDeviceName = "";
                    try { panelDeviceName = fmp.TargetScreen?.DeviceName ?? ""; } catch { panelDeviceName = ""; }

                    if (string.Equals(panelDeviceName, deviceName, StringComparison.OrdinalIgnoreCase)) { return kv.Key; }
                }
            }
            catch { }

            return "";
        }

        /// <summary>
        /// 画面切断や通常再構築で使用するパネルCloseです。
        /// 黒画面はWindowsの表示状態ではなくAppManager側の操作結果なので、ここでは閉じません。
        /// </summary>
        private void ClosePanelOnly_NoDismissBlack_UserFunc(string monitorKey)
        {
            if (string.IsNullOrEmpty(monitorKey)) { return; }

            try
            {
                if (_panels.TryGetValue(monitorKey, out var p))
                {
                    try
                    {
                        if (p != null && !p.IsDisposed)
                        {
                            p.AllowCloseOnce();
                            p.Close();
                            p.Dispose();
                        }
                    }
                    catch { }

                    _panels.Remove(monitorKey);
                }
            }
            catch { }
        }

        /// <summary>
        /// deviceName のスクリーンの操作パネルだけを閉じます。
        /// </summary>
        public void ClosePanelByDeviceName_UserFunc(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName)) { return; }

            RunOnUi_UserFunc(() =>
            {
                try
                {
                    string key = GetMonitorKeyByDeviceName_UserFunc(deviceName);
                    if (string.IsNullOrEmpty(key)) { return; }

                    /// 黒画面はディスプレイ切断時にも消しません。
                    ClosePanelOnly_NoDismissBlack_UserFunc(key);
                }
                catch { }
            });
        }


        /// <summary>
        /// パネルを再構築し、deviceName のスクリーンの操作パネルを表示へ戻します。
        /// </summary>
        public void RebuildAndForceShowPanelByDeviceName_UserFunc(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName)) { return; }

            if (!CanUseExternalMonitorForms_UserFunc()) { return; }

            RunOnUi_UserFunc(() =>
            {
                try
                {
                    _suspendAutoBuild = false;

                    // Loads settings only when none are held, so existing in-memory edits are not
                    // replaced.
                    if (_settings == null) { _settings = LoadSettingsSafely_UserFunc(); }

                    BuildOrUpdate();

                    FormMonitorPanel p = null;
                    try
                    {
                        string key = GetMonitorKeyByDeviceName_UserFunc(deviceName);
                        if (!string.IsNullOrEmpty(key)) { _panels.TryGetValue(key, out p); }
                    }
                    catch { }

                    if (p == null || p.IsDisposed)
                    {
                        try
                        {
                            // Second lookup by the panel's own target screen, for when the key
                            // lookup found no live panel.
                            p = _panels.Values.FirstOrDefault(x => x != null && !x.IsDisposed &&
                                x.TargetScreen != null && string.Equals(x.TargetScreen.DeviceName ?? "", deviceName, StringComparison.OrdinalIgnoreCase));
                        }
                        catch { }
                    }

                    if (p != null && !p.IsDisposed)
                    {
                        try { p.ForceShowByBlackDismiss(); } catch { }
                    }
                }
                catch { }
            });
        }


        /// <summary>
        /// _disposed is set first so that BuildOrUpdate calls arriving from ticks or posts return
        /// at once. Black screens are dismissed before panels are closed. ClosePanel's own
        /// DismissBlack then finds no entry and only runs its panel step. Instance is not cleared.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;

            CancelStartupBuild_UserFunc();

            try
            {
                if (_displaySettingsSettleTimer != null)
                {
                    _displaySettingsSettleTimer.Stop();
                    _displaySettingsSettleTimer.Dispose();
                    _displaySettingsSettleTimer = null;
                }
            }
            catch { }

            try
            {
                if (_resumeSettleTimer != null)
                {
                    _resumeSettleTimer.Stop();
                    _resumeSettleTimer.Dispose();
                    _resumeSettleTimer = null;
                }
            }
            catch { }

            try { SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged; } catch { }

            foreach (var key in _blacks.Keys.ToList())
            {
                DismissBlack(key);
            }

            foreach (var key in _panels.Keys.ToList())
            {
                ClosePanel(key);
            }

            _panels.Clear();
            _blacks.Clear();
        }

        /// <summary>
        /// FormMonitorPanel と黒画面を一括破棄する。
        /// </summary>
        public static void CloseAllFormMonitorPanels_UserFunc(Control uiInvoker = null)
        {
            try { Instance?.CloseAllFormMonitorPanels_UserFunc_Impl(uiInvoker); }
            catch { }
        }

        /// <summary>
        /// 全パネルを閉じる。黒画面は残す。
        /// </summary>
        public static void CloseAllPanelsOnly_UserFunc(Control uiInvoker = null)
        {
            try { Instance?.CloseAllPanelsOnly_UserFunc_Impl(uiInvoker); }
            catch { }
        }

        /// <summary>
        /// UIスレッド上で全パネルを閉じる。黒画面は残す。
        /// </summary>
        public void CloseAllPanelsOnly_UserFunc_Impl(Control uiInvoker = null)
        {
            if (uiInvoker != null)
            {
                try
                {
                    if (!uiInvoker.IsDisposed && uiInvoker.IsHandleCreated)
                    {
                        if (uiInvoker.InvokeRequired)
                        {
                            uiInvoker.BeginInvoke(new Action(ClosePanelsCore_UserFunc));
                        }
                        else
                        {
                            ClosePanelsCore_UserFunc();
                        }
                        return;
                    }
                }
                catch { }
            }

            if (_ui != null)
            {
                try
                {
                    if (SynchronizationContext.Current == _ui) { ClosePanelsCore_UserFunc(); }
                    else { _ui.Post(_ => ClosePanelsCore_UserFunc(), null); }

                    return;
                }
                catch { }
            }

            try { ClosePanelsCore_UserFunc(); } catch { }
        }

        /// <summary>
        /// UIスレッド上で全パネルと黒画面を閉じる。
        /// </summary>
        public void CloseAllFormMonitorPanels_UserFunc_Impl(Control uiInvoker = null)
        {
            if (uiInvoker != null)
            {
                try
                {
                    if (!uiInvoker.IsDisposed && uiInvoker.IsHandleCreated)
                    {
                        if (uiInvoker.InvokeRequired)
                        {
                            uiInvoker.BeginInvoke(new Action(CloseAllFormsCore_UserFunc));
                        }
                        else
                        {
                            CloseAllFormsCore_UserFunc();
                        }
                        return;
                    }
                }
                catch { }
            }

            if (_ui != null)
            {
                try
                {
                    if (SynchronizationContext.Current == _ui)
                    {
                        CloseAllFormsCore_UserFunc();
                    }
                    else
                    {
                        _ui.Post(_ => CloseAllFormsCore_UserFunc(), null);
                    }

                    return;
                }
                catch { }
            }

            try { CloseAllFormsCore_UserFunc(); } catch { }
        }

        /// <summary>
        /// 全パネルを閉じる。処理中はディスプレイ設定変更通知を外し、最後に登録し直す。
        /// </summary>
        private void ClosePanelsCore_UserFunc()
        {
            // Detaching first keeps a display change raised during the closing from starting a
            // rebuild. The finally block always leaves exactly one registration, even if Start
            // never registered one.
            try { SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged; } catch { }

            try
            {
                // Iterates a copied key list because entries are removed inside the loop.
                foreach (string key in new List<string>(_panels.Keys))
                {
                    try
                    {
                        if (_panels.TryGetValue(key, out var p) && p != null && !p.IsDisposed)
                        {
                            p.AllowCloseOnce();
                            p.Close();
                            p.Dispose();
                        }
                    }
                    catch { }

                    try { _panels.Remove(key); } catch { }
                }
            }
            catch { }
            finally
            {
                try { SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged; } catch { }
                try { SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged; } catch { }
            }
        }

        /// <summary>
        /// 全パネルと黒画面を閉じる。処理中はディスプレイ設定変更通知を外し、最後に登録し直す。
        /// </summary>
        private void CloseAllFormsCore_UserFunc()
        {
            // Closes panels first, then black screens, directly rather than through DismissBlack.
            // That way no panel is shown again and the in-progress dismiss set is not touched.
            try { SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged; } catch { }

            try
            {
                try
                {
                    foreach (string key in new List<string>(_panels.Keys))
                    {
                        try
                        {
                            if (_panels.TryGetValue(key, out var p) && p != null && !p.IsDisposed)
                            {
                                p.AllowCloseOnce();
                                p.Close();
                                p.Dispose();
                            }
                        }
                        catch { }

                        try { _panels.Remove(key); } catch { }
                    }
                }
                catch { }

                try
                {
                    foreach (string key in new List<string>(_blacks.Keys))
                    {
                        try
                        {
                            if (_blacks.TryGetValue(key, out var fb) && fb != null && !fb.IsDisposed)
                            {
                                // Each black form drops TopMost before it closes, and a failure to
                                // clear that flag does not stop the close.
                                try { fb.TopMost = false; } catch { }
                                fb.Close();
                                fb.Dispose();
                            }
                        }
                        catch { }

                        try { _blacks.Remove(key); } catch { }
                    }
                }
                catch { }
            }
            finally
            {
                try { SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged; } catch { }
                try { SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged; } catch { }
            }
        }
    }
}
