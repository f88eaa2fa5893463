using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// Each instance is bound to one screen through AttachScreen. It disables itself whenever that
    /// screen is not a non-primary display while external mode is available: it hides, stops its
    /// timers and ignores opacity input and dismissals.
    /// </summary>
    public class FormBlackScreen : System.Windows.Forms.Form
    {
        /// <summary>
        /// While false, IsSleepWaitLikeMode_UserFunc reports true, so every form drops its clock
        /// and random movement and shows the sleep-wait text.
        /// BeginSystemPowerTransitionHideOnly_UserFunc clears it, and
        /// ShowAllExternalBlackScreensAndBringToFront_UserFunc sets it again.
        /// </summary>
        public static bool TimeRefresh_FLG = true;

        private System.Threading.Timer _frontTimer;
        /// <summary>
        /// Marks a form as shown by ScreensaverEngine. Manual paths such as
        /// ShowManualBlackScreenForScreen and ShowAllExternalBlackScreensAndBringToFront_UserFunc
        /// set it to false for their forms.
        /// </summary>
        private bool _isScreensaverControlled = false;
        /// <summary>
        /// Set whenever the attached screen is not a usable external screen, and by the stop-all
        /// paths. While it is set, SizeChanged layout, opacity steps, temporary release, the clock
        /// tick, the random-move timer and RaiseDismiss all return early.
        /// </summary>
        private bool _disabledByPolicy = false;

        /// <summary>
        /// Set by the stop-all paths and by HideAllPanelsAndBlackScreensForSystem. While it is
        /// true, hiding or dismissing a form does not bring back that device's monitor panel. Like
        /// the other static mode flags it is volatile, so a read on another thread sees the latest
        /// write.
        /// </summary>
        private static volatile bool _systemEnding = false;

        /// <summary>
        /// Status line shown in normal mode, and the text the constructor starts with.
        /// </summary>
        private const string StatusText_Default =
            "ダブルクリックで液晶保護を解除できます ( Double Click to Exit )";

        /// <summary>
        /// Text written by ApplySleepWaitModeToThis, and the fallback message when
        /// EnterSleepWaitMode_UserFunc is given none.
        /// </summary>
        private const string StatusText_SleepWait =
            "ダブルクリックで液晶保護を解除できます ( Double Click to Exit )" +
            "\n\n「時計」や「ランダム文字表示」は、スリープ処理の負荷軽減のため、" +
            "現在停止しています。" +
            "\nこれらの機能を再開するには、「液晶保護」または「スリープ禁止」を" +
            "もう一度開始してください。";

        /// <summary>
        /// Set by EnterSleepWaitMode_UserFunc and cleared by ResumeAfterSleepBlockerStop_UserFunc
        /// or the show-all path. While true, the engine stops its timer and hooks but leaves forms
        /// visible, and hiding a form does not restore its panel.
        /// </summary>
        private static volatile bool _sleepWaitMode = false;
        /// <summary>
        /// Message shown by UpdateClockTextIfVisible in sleep-wait-like mode. It holds the message
        /// passed to EnterSleepWaitMode_UserFunc, or StatusText_SleepWait when that message is
        /// blank.
        /// </summary>
        private static volatile string _sleepWaitStatusText = StatusText_SleepWait;

        /// <summary>
        /// Set when a power transition starts with keepPaused. While it is set, the engine's UiTick
        /// returns at once and TryAutoStartOrStopByPolicy stops the engine, so no screensaver
        /// appears until EndSystemPowerTransitionPause_UserFunc clears it.
        /// </summary>
        private static volatile bool _displayPowerOffPause = false;
        
        /// <summary>
        /// Guards the retry timer field and its counter. StartSystemPowerHideRetry_UserFunc and
        /// StopSystemPowerHideRetryOnly_UserFunc take it.
        /// </summary>
        private static readonly object _systemPowerHideRetryLock_UserFunc = new object();
        /// <summary>
        /// A WinForms timer, so its Tick runs on the message loop of the thread that created it.
        /// Null when no retry run is active.
        /// </summary>
        private static System.Windows.Forms.Timer _systemPowerHideRetryTimer_UserFunc = null;
        private static int _systemPowerHideRetryCount_UserFunc = 0;
        /// <summary>
        /// A retry run stops when the tick count reaches this maximum. Example: ticks at about 150,
        /// 850 and 1550 ms, and the third tick stops the timer unless the transition ended first.
        /// </summary>
        private const int SystemPowerHideRetryMax_UserFunc = 3;
        private const int SystemPowerHideRetryIntervalMs_UserFunc = 700;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetWindowPos(
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int X,
            int Y,
            int cx,
            int cy,
            uint uFlags);

        private static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

        private const int SW_HIDE = 0;
        /// <summary>
        /// SWP_NOSIZE and SWP_NOMOVE make SetWindowPos ignore the zero position and size passed
        /// with them, so the calls below only change Z order and visibility.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const uint SWP_HIDEWINDOW = 0x0080;
        private const uint SWP_NOOWNERZORDER = 0x0200;
        private const uint SWP_NOSENDCHANGING = 0x0400;
        private const int SystemPowerHideRetryFirstDelayMs_UserFunc = 150;
        private const int SystemPowerHideRetryMinCount_UserFunc = 4;

        /// <summary>
        /// Raised by RaiseDismiss with this form's _monitorKey after the form has hidden itself and
        /// possibly restored its panel.
        /// </summary>
        public event Action<string> DismissRequested;

        /// <summary>
        /// Null until AttachScreen is first called. IsTargetExternalScreen treats null as not
        /// external, so a form without a screen counts as disabled in VisibleChanged and Shown.
        /// </summary>
        public Screen AttachedScreen { get; private set; }

        /// <summary>
        /// Consumed by the next VisibleChanged that sees this form hidden: that handler clears the
        /// flag and skips restoring the device's monitor panel. Callers set it just before a Hide
        /// that must leave the panel alone.
        /// </summary>
        private bool _suppressPanelRestoreOnce = false;

        /// <summary>
        /// Returns the inverse of the cbDo_not_Use_the_FormMonitorPanel_Func setting. If reading
        /// the setting throws, external forms count as allowed.
        /// </summary>
        private static bool CanUseExternalMonitorForms_UserFunc()
        {
            try
            {
                return !GlobalObject_002.Instance.SerializeVar.cbDo_not_Use_the_FormMonitorPanel_Func;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Reads FormSleepBlocker.OnSystemPowerModeChanged_Flag.
        /// BeginSystemPowerTransitionHideOnly_UserFunc sets that flag and
        /// EndSystemPowerTransitionPause_UserFunc clears it. A failed read counts as no transition.
        /// </summary>
        private static bool IsSystemPowerTransitionActive_UserFunc()
        {
            try
            {
                return FormSleepBlocker.OnSystemPowerModeChanged_Flag;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stops and disposes the retry timer and zeroes the counter without touching any flag or
        /// form. When no retry is running, it only resets the count.
        /// </summary>
        private static void StopSystemPowerHideRetryOnly_UserFunc()
        {
            lock (_systemPowerHideRetryLock_UserFunc)
            {
                try
                {
                    if (_systemPowerHideRetryTimer_UserFunc != null)
                    {
                        _systemPowerHideRetryTimer_UserFunc.Stop();
                        _systemPowerHideRetryTimer_UserFunc.Dispose();
                        _systemPowerHideRetryTimer_UserFunc = null;
                    }
                }
                catch { }
                _systemPowerHideRetryCount_UserFunc = 0;
            }
        }

        /// <summary>
        /// Undoes the start of a transition: stops retries, clears the display-off pause and the
        /// transition flag, then stamps every external device as active now without hiding
        /// anything. After that, the full idle interval must pass again before a screensaver
        /// appears. TimeRefresh_FLG is not restored here;
        /// ShowAllExternalBlackScreensAndBringToFront_UserFunc does that.
        /// </summary>
        public static void EndSystemPowerTransitionPause_UserFunc()
        {
            StopSystemPowerHideRetryOnly_UserFunc();
            try { _displayPowerOffPause = false; } catch { }
            try { FormSleepBlocker.OnSystemPowerModeChanged_Flag = false; } catch { }
            try { ScreensaverEngine.ResetIdleAllToNow(false); } catch { }
        }

        /// <summary>
        /// Hides a form by both Win32 and WinForms means. It clears TopMost, calls
        /// ShowWindow(SW_HIDE), and sends the window to the bottom of the Z order with
        /// SWP_HIDEWINDOW. Then it calls Hide and sets Visible to false, and repeats the two native
        /// calls afterwards. Each step has its own catch, so one failing call does not skip the
        /// rest.
        /// </summary>
        private static void ForceHideFormNative_UserFunc(Form f)
        {
            if (f == null || f.IsDisposed) return;

            Action hide = () =>
            {
                try { f.TopMost = false; } catch { }
                try
                {
                    if (f.IsHandleCreated)
                    {
                        try { ShowWindow(f.Handle, SW_HIDE); } catch { }
                        try
                        {
                            SetWindowPos(
                                f.Handle,
                                HWND_BOTTOM,
                                0, 0, 0, 0,
                                SWP_HIDEWINDOW | SWP_NOACTIVATE | SWP_NOSIZE | SWP_NOMOVE | SWP_NOOWNERZORDER | SWP_NOSENDCHANGING);
                        }
                        catch { }
                    }
                }
                catch { }

                try { f.Hide(); } catch { }
                try { f.Visible = false; } catch { }

                try
                {
                    if (f.IsHandleCreated)
                    {
                        try { ShowWindow(f.Handle, SW_HIDE); } catch { }
                        try
                        {
                            SetWindowPos(
                                f.Handle,
                                HWND_BOTTOM,
                                0, 0, 0, 0,
                                SWP_HIDEWINDOW | SWP_NOACTIVATE | SWP_NOSIZE | SWP_NOMOVE | SWP_NOOWNERZORDER | SWP_NOSENDCHANGING);
                        }
                        catch { }
                    }
                }
                catch { }
            };

            try
            {
                // From another thread the hide runs synchronously on the form's thread through
                // Invoke. If Invoke throws, the lambda is run directly on the calling thread as a
                // last attempt.
                if (f.IsHandleCreated && f.InvokeRequired)
                    f.Invoke(hide);
                else
                    hide();
            }
            catch
            {
                try { hide(); } catch { }
            }
        }

        /// <summary>
        /// Covers FormBlackScreen and FormBlack forms, hidden ones included, and passes each to
        /// ForceHideFormNative_UserFunc. It works on an array copy of OpenForms, so the loop does
        /// not enumerate the live collection.
        /// </summary>
        private static void ForceHideAllBlackForms_UserFunc()
        {
            Form[] all = null;
            try
            {
                all = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray();
            }
            catch { }

            if (all == null) return;

            for (int i = 0; i < all.Length; i++)
            {
                try
                {
                    var f = all[i];
                    if (f == null || f.IsDisposed) continue;

                    if (f is FormBlackScreen || f is FormBlack)
                    {
                        ForceHideFormNative_UserFunc(f);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Entry point when a power transition starts. The flags are set synchronously on the
        /// calling thread, so VisibleChanged and the timer callbacks see them at once; the idle
        /// reset and the hiding are queued to a UI thread. With keepPaused false,
        /// _displayPowerOffPause keeps its current value.
        /// </summary>
        public static void BeginSystemPowerTransitionHideOnly_UserFunc(Control uiInvoker = null, bool keepPaused = true)
        {
            try { FormSleepBlocker.OnSystemPowerModeChanged_Flag = true; } catch { }
            // Puts every form into sleep-wait-like mode, so any form that becomes visible during
            // the transition comes up without clock or random movement.
            try { TimeRefresh_FLG = false; } catch { }

            if (keepPaused)
            {
                try { _displayPowerOffPause = true; } catch { }
            }

            SafeUiInvoke_UserFunc(uiInvoker, () =>
            {
                // Idle times are set to now here and again when the pause ends, so that no
                // screensaver appears at once because of time that passed during the transition.
                try { FormBlackScreen.ScreensaverEngine.ResetIdleAllToNow(false); } catch { }
                try { TryHideBlackFormsForSystemPower_UserFunc(uiInvoker); } catch { }
                // Cancels any retry run. Forms that become visible later during the transition are
                // hidden by VisibleChanged, which checks the transition flag first.
                try { StopSystemPowerHideRetryOnly_UserFunc(); } catch { }
            });
        }

        /// <summary>
        /// Stops the screensaver engine's timer and hooks without letting the engine hide its
        /// forms. Then, on a UI thread, it hides every FormBlackScreen with panel restore
        /// suppressed, asks FormBlack to hide for monitor power-off, and clears the engine's
        /// visible-device cache.
        /// </summary>
        private static void TryHideBlackFormsForSystemPower_UserFunc(Control uiInvoker = null)
        {
            try { StopSystemPowerHideRetryOnly_UserFunc(); } catch { }

            try
            {
                FormBlackScreen.ScreensaverEngine.StopEngine_NoTouchVisibleBlacks();
            }
            catch { }

            SafeUiInvoke_UserFunc(uiInvoker, () =>
            {
                try
                {
                    foreach (Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        var bs = f as FormBlackScreen;
                        if (bs == null || bs.IsDisposed) continue;

                        // While the transition flag is set, VisibleChanged returns before it
                        // reaches this flag. The flag then stays set and applies to the form's
                        // next ordinary hide instead.
                        try { bs._suppressPanelRestoreOnce = true; } catch { }
                        try { bs.TopMost = false; } catch { }
                        try { bs.StopFrontTimer(); } catch { }
                        try { bs.StopLocalTimers(); } catch { }

                        try { bs.Hide(); } catch { }
                    }
                }
                catch { }

                try
                {
                    if (FormBlack.Instance != null && !FormBlack.Instance.IsDisposed)
                    {
                        FormBlack.Instance.HideTemporarilyForMonitorPowerOff_UserFunc(true);
                    }
                }
                catch { }

                try
                {
                    // With the cache empty, the hooks stamp activity on every device again,
                    // because they skip only devices listed as showing a screensaver.
                    FormBlackScreen.ScreensaverEngine.ClearVisibleDevicesCache_UserFunc();
                }
                catch { }
            });
        }

        /// <summary>
        /// True as soon as any visible FormBlackScreen or FormBlack is found. An error while
        /// enumerating gives false.
        /// </summary>
        private static bool IsAnyBlackFormStillVisible_UserFunc()
        {
            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;
                    if (!f.Visible) continue;

                    if (f is FormBlackScreen) return true;
                    if (f is FormBlack) return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Starts a UI-thread timer that forces all black forms hidden on each tick while the
        /// transition flag stays set. Any earlier run is stopped first, so only one retry timer
        /// exists at a time.
        /// </summary>
        private static void StartSystemPowerHideRetry_UserFunc(Control uiInvoker = null)
        {
            StopSystemPowerHideRetryOnly_UserFunc();

            lock (_systemPowerHideRetryLock_UserFunc)
            {
                _systemPowerHideRetryCount_UserFunc = 0;

                _systemPowerHideRetryTimer_UserFunc = new System.Windows.Forms.Timer();
                // Math.Max(50, 150) gives 150, so the first tick fires 150 ms after the start.
                _systemPowerHideRetryTimer_UserFunc.Interval = Math.Max(50, SystemPowerHideRetryFirstDelayMs_UserFunc);

                _systemPowerHideRetryTimer_UserFunc.Tick += (s, e) =>
                {
                    try
                    {
                        // If the transition ended before this tick, retrying stops and forms are
                        // left as they are.
                        if (!IsSystemPowerTransitionActive_UserFunc())
                        {
                            StopSystemPowerHideRetryOnly_UserFunc();
                            return;
                        }

                        _systemPowerHideRetryCount_UserFunc++;

                        try
                        {
                            // After the first tick, the interval widens to Math.Max(200, 700) =
                            // 700 ms. Ticks therefore fall at about 150, 850 and 1550 ms.
                            if (_systemPowerHideRetryTimer_UserFunc != null &&
                                _systemPowerHideRetryCount_UserFunc == 1)
                            {
                                _systemPowerHideRetryTimer_UserFunc.Interval = Math.Max(200, SystemPowerHideRetryIntervalMs_UserFunc);
                            }
                        }
                        catch { }

                        // Each tick runs the native force-hide, then the managed hide path that
                        // also stops the engine and sets the suppress flags, then the native
                        // force-hide again over the same forms.
                        try { ForceHideAllBlackForms_UserFunc(); } catch { }
                        try { TryHideBlackFormsForSystemPower_UserFunc(uiInvoker); } catch { }
                        try { ForceHideAllBlackForms_UserFunc(); } catch { }

                        bool stillVisible = false;
                        try { stillVisible = IsAnyBlackFormStillVisible_UserFunc(); } catch { }

                        // The count check runs after the forms were hidden, so the last tick still
                        // performs a full hide before the timer stops.
                        if (_systemPowerHideRetryCount_UserFunc >= SystemPowerHideRetryMax_UserFunc ||
                            (_systemPowerHideRetryCount_UserFunc >= SystemPowerHideRetryMinCount_UserFunc && !stillVisible))
                        {
                            StopSystemPowerHideRetryOnly_UserFunc();
                        }
                    }
                    catch
                    {
                        // A tick that throws stops the run, so a failing hide is not retried every
                        // 700 ms.
                        try { StopSystemPowerHideRetryOnly_UserFunc(); } catch { }
                    }
                };

                _systemPowerHideRetryTimer_UserFunc.Start();
            }
        }

        /// <summary>
        /// Uses the same per-form hide as the power-transition path, but does not touch FormBlack,
        /// the engine timer or any static flag. Panels stay as they are because each hide is marked
        /// with _suppressPanelRestoreOnce first.
        /// </summary>
        public static void HideAllVisibleBlackScreens_NoRestorePanels_UserFunc(Control uiInvoker = null)
        {
            SafeUiInvoke_UserFunc(uiInvoker, () =>
            {
                try
                {
                    foreach (Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        var bs = f as FormBlackScreen;
                        if (bs == null || bs.IsDisposed) continue;

                        try { bs._suppressPanelRestoreOnce = true; } catch { }
                        try { bs.TopMost = false; } catch { }
                        try { bs.StopFrontTimer(); } catch { }
                        try { bs.StopLocalTimers(); } catch { }
                        try { bs.Hide(); } catch { }
                    }
                }
                catch { }

                try
                {
                    FormBlackScreen.ScreensaverEngine.ClearVisibleDevicesCache_UserFunc();
                }
                catch { }
            });
        }

        /// <summary>
        /// Display-on and display-off are both handled as the start of a power transition with the
        /// pause kept; isDisplayOn is not read. The pause is lifted through
        /// EndSystemPowerTransitionPause_UserFunc.
        /// </summary>
        public static void OnDisplayPowerChanged_UserFunc(bool isDisplayOn, Control uiInvoker = null)
        {
            // SystemPowerTransition開始側を正とする。
            // form.Show を含むBroadcast処理は使わない。
            try
            {
                BeginSystemPowerTransitionHideOnly_UserFunc(uiInvoker, true);
            }
            catch { }
        }

        /// <summary>
        /// Returns the first open form that is not disposed and has a window handle; its thread is
        /// used to marshal UI work. Returns null when no form has a handle yet.
        /// </summary>
        private static Control PickUiInvokerForUserFunc()
        {
            try
            {
                for (int i = 0; i < Application.OpenForms.Count; i++)
                {
                    var f = Application.OpenForms[i];
                    if (f == null || f.IsDisposed) continue;
                    if (!f.IsHandleCreated) continue;
                    return f;
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Off the invoker's thread, the action is queued with BeginInvoke and this method returns
        /// before it runs; on that thread, it runs inline. If there is no usable invoker, or
        /// choosing one or BeginInvoke throws, the action runs on the calling thread.
        /// </summary>
        private static void SafeUiInvoke_UserFunc(Control invoker, Action action)
        {
            if (action == null) return;

            try
            {
                if (invoker == null)
                    invoker = PickUiInvokerForUserFunc();

                if (invoker != null && !invoker.IsDisposed && invoker.IsHandleCreated)
                {
                    if (invoker.InvokeRequired)
                        invoker.BeginInvoke(action);
                    else
                        action();
                    return;
                }
            }
            catch { }

            try { action(); } catch { }
        }

        /// <summary>
        /// Holds at most one pending delayed restart. A new request replaces the old timer, so
        /// calls made within the delay collapse into one restart after the last call's delay.
        /// </summary>
        private static System.Windows.Forms.Timer _restartVisibleBlackScreensTimer_UserFunc = null;

        /// <summary>
        /// Math.Max(1, delayMs) keeps the interval valid for zero or negative delays. The timer is
        /// a WinForms timer, so its Tick needs a message loop on the calling thread. Returns at
        /// once while a power transition is active.
        /// </summary>
        public static void RestartVisibleBlackScreensForSleepBlocker_UserFunc(int delayMs)
        {
            try
            {
                if (IsSystemPowerTransitionActive_UserFunc())
                    return;

                if (_restartVisibleBlackScreensTimer_UserFunc != null)
                {
                    try
                    {
                        _restartVisibleBlackScreensTimer_UserFunc.Stop();
                        _restartVisibleBlackScreensTimer_UserFunc.Dispose();
                    }
                    catch { }
                    _restartVisibleBlackScreensTimer_UserFunc = null;
                }

                _restartVisibleBlackScreensTimer_UserFunc = new System.Windows.Forms.Timer();
                _restartVisibleBlackScreensTimer_UserFunc.Interval = Math.Max(1, delayMs);

                // One-shot: the handler stops and disposes its own timer and clears the field
                // before restarting, so a later call starts from a clean state.
                _restartVisibleBlackScreensTimer_UserFunc.Tick += (s, e) =>
                {
                    try
                    {
                        _restartVisibleBlackScreensTimer_UserFunc.Stop();
                        _restartVisibleBlackScreensTimer_UserFunc.Dispose();
                    }
                    catch { }

                    _restartVisibleBlackScreensTimer_UserFunc = null;
                    RestartVisibleBlackScreensNow_UserFunc();
                };

                _restartVisibleBlackScreensTimer_UserFunc.Start();
            }
            catch { }
        }

        /// <summary>
        /// Re-stacks the visible black screens. It sends visible monitor panels to the back, hides
        /// all visible black screens, runs DoEvents once, then shows and raises each one again.
        /// Does nothing during a power transition, when no black screen is visible, or when the
        /// monitor panel feature is turned off.
        /// </summary>
        private static void RestartVisibleBlackScreensNow_UserFunc()
        {
            try
            {
                if (IsSystemPowerTransitionActive_UserFunc())
                    return;

                var visibleBlacks = System.Windows.Forms.Application.OpenForms
                    .OfType<FormBlackScreen>()
                    .Where(f => f != null && !f.IsDisposed && f.Visible)
                    .ToList();

                if (visibleBlacks.Count == 0)
                    return;

                if (!GlobalObject_002.Instance.SerializeVar.cbDo_not_Use_the_FormMonitorPanel_Func)
                {
                    try
                    {
                        var panels = System.Windows.Forms.Application.OpenForms
                            .OfType<FormMonitorPanel>()
                            .Where(f => f != null && !f.IsDisposed && f.Visible)
                            .ToList();

                        foreach (var panel in panels)
                        {
                            try
                            {
                                // ForceSendToBackByBlackScreen is tried first; only if it throws
                                // does the plain SendToBack and Refresh pair run.
                                panel.ForceSendToBackByBlackScreen();
                            }
                            catch
                            {
                                try
                                {
                                    panel.SendToBack();
                                    panel.Refresh();
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }

                    // Each Hide raises VisibleChanged with no suppress flag set, which can restore
                    // the device's panel. The Show below raises it again and closes that panel,
                    // unless the sleep-blocker deferral is active.
                    foreach (var bs in visibleBlacks)
                    {
                        try { bs.Hide(); } catch { }
                    }

                    // Processes the queued messages from the hides before the forms are shown
                    // again.
                    try { System.Windows.Forms.Application.DoEvents(); } catch { }

                    foreach (var bs in visibleBlacks)
                    {
                        try
                        {
                            // DoEvents can run other handlers, so each form is checked for
                            // disposal before it is shown.
                            if (bs.IsDisposed) continue;

                            bs.Show();
                            bs.BringToFront();
                            bs.Refresh();
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// For each given non-primary screen, finds the visible black screen on that device and
        /// raises it with a TopMost toggle, leaving it not topmost. Null, primary and unnamed
        /// screens are skipped, and nothing happens while the monitor panel feature is turned off.
        /// </summary>
        public static void BringVisibleBlackScreensToFrontByScreens_UserFunc(IEnumerable<Screen> targetScreens)
        {
            try
            {
                if (targetScreens == null)
                    return;

                if (!GlobalObject_002.Instance.SerializeVar.cbDo_not_Use_the_FormMonitorPanel_Func)
                {
                    foreach (var screen in targetScreens)
                    {
                        try
                        {
                            if (screen == null)
                                continue;

                            if (screen.Primary)
                                continue;

                            string deviceName = "";
                            try { deviceName = screen.DeviceName ?? ""; } catch { deviceName = ""; }

                            if (string.IsNullOrEmpty(deviceName))
                                continue;

                            var bs = FindAnyVisibleBlackOnDevice(deviceName);
                            if (bs == null || bs.IsDisposed)
                                continue;

                            if (!bs.Visible)
                                continue;

                            if (bs.InvokeRequired)
                            {
                                bs.BeginInvoke((Action)(() =>
                                {
                                    try
                                    {
                                        if (bs.IsDisposed) return;
                                        if (!bs.Visible) return;

                                        // Setting TopMost false and then true makes the setting
                                        // change state before Show and BringToFront. The final
                                        // false leaves the form in the normal Z order.
                                        try { bs.TopMost = false; } catch { }
                                        try { bs.TopMost = true; } catch { }

                                        try { bs.Show(); } catch { }
                                        try { bs.BringToFront(); } catch { }

                                        try { bs.TopMost = false; } catch { }
                                    }
                                    catch { }
                                }));
                            }
                            else
                            {
                                try
                                {
                                    try { bs.TopMost = false; } catch { }
                                    try { bs.TopMost = true; } catch { }

                                    try { bs.Show(); } catch { }
                                    try { bs.BringToFront(); } catch { }

                                    try { bs.TopMost = false; } catch { }
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Resets everything to normal mode, then shows a black screen on every non-primary
        /// display. It ends any power pause and clears the stop, ending and sleep-wait flags. It
        /// also turns the clock flag back on and reloads the default clock size from settings.
        /// </summary>
        public static void ShowAllExternalBlackScreensAndBringToFront_UserFunc()
        {
            try
            {
                try { EndSystemPowerTransitionPause_UserFunc(); } catch { }

                try { _suspendedBySleepBlockerStop = false; } catch { }
                try { _systemEnding = false; } catch { }
                try { _sleepWaitMode = false; } catch { }
                try { _sleepWaitStatusText = StatusText_SleepWait; } catch { }
                try { TimeRefresh_FLG = true; } catch { }

                // The preset is read once, so every form handled in this call gets the same size
                // even if the setting changes during the loop.
                ClockSizePreset savedClockPreset = GetClockSizePresetFromCurrentSettings_UserFunc();
                _defaultClockSizePreset = savedClockPreset;

                // The flags above are reset even when external mode is not available; only the
                // showing is skipped.
                if (!IsExternalModeAvailableNow())
                    return;

                var allScreens = Screen.AllScreens.Where(s => s != null && !s.Primary).ToArray();

                for (int si = 0; si < allScreens.Length; si++)
                {
                    var screen = allScreens[si];

                    try
                    {
                        string dev = SafeDeviceName(screen);
                        if (string.IsNullOrEmpty(dev))
                            continue;

                        // Looks for a visible black screen on the device first, then the manual
                        // registry, then any FormBlackScreen on the device, so a hidden existing
                        // form is reused before a new one is made.
                        var form = FindAnyBlackOnDevice_UserFunc(dev);

                        if (form == null || form.IsDisposed)
                        {
                            // Creates a manual form keyed "CtrlBringToFront|" plus the device
                            // name, then looks it up again. ShowManualBlackScreenForScreen can
                            // decline to create one, so the result may still be null and is
                            // checked below.
                            ShowManualBlackScreenForScreen(screen, "CtrlBringToFront|" + dev);
                            form = FindAnyBlackOnDevice_UserFunc(dev);
                        }

                        if (form == null || form.IsDisposed)
                            continue;

                        Action show = () =>
                        {
                            try
                            {
                                if (form.IsDisposed) return;

                                // Clears the policy and screensaver marks so the form acts as a
                                // plain manual form from here on.
                                form._disabledByPolicy = false;
                                form._isScreensaverControlled = false;

                                form.AttachScreen(screen);

                                form.SetClockSizePresetSafe(savedClockPreset);

                                // ShowOnScreen comes before RestoreNormalModeToThis, because the
                                // restore starts the clock and random timers only on a visible
                                // form.
                                form.ShowOnScreen(screen);
                                form.RestoreNormalModeToThis();

                                try { form.StopFrontTimer(); } catch { }

                                // The same false-then-true TopMost toggle as in
                                // BringVisibleBlackScreensToFrontByScreens_UserFunc, followed by
                                // Show only if the form is still hidden.
                                try { form.TopMost = false; } catch { }
                                try { form.TopMost = true; } catch { }

                                try
                                {
                                    if (!form.Visible) form.Show();
                                }
                                catch { }

                                try { form.BringToFront(); } catch { }
                                try { form.Refresh(); } catch { }
                            }
                            catch { }
                            finally
                            {
                                // However the show went, the form ends not topmost and without a
                                // front timer. The BeginInvoke repeats both from the form's
                                // message queue, after work that is already queued there.
                                try { form.TopMost = false; } catch { }
                                try { form.StopFrontTimer(); } catch { }

                                try
                                {
                                    form.BeginInvoke((Action)(() =>
                                    {
                                        try
                                        {
                                            if (form.IsDisposed) return;
                                            form.TopMost = false;
                                            form.StopFrontTimer();
                                        }
                                        catch { }
                                    }));
                                }
                                catch { }
                            }
                        };

                        // From a non-UI thread the whole sequence is queued to the form's thread,
                        // so the loop moves on to the next screen without waiting.
                        if (form.InvokeRequired)
                            form.BeginInvoke(show);
                        else
                            show();
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Hides this form, shows it again after a short delay, and postpones sending the device's
        /// monitor panel to the back by delayMs (at least 500 ms). The call is reposted to the
        /// form's thread when needed. Hidden forms and forms not on an external screen are left
        /// alone.
        /// </summary>
        public void RestartForSleepBlocker_UserFunc(int delayMs = 30000)
        {
            try
            {
                if (IsDisposed) return;

                if (InvokeRequired)
                {
                    BeginInvoke((Action)(() =>
                    {
                        RestartForSleepBlocker_UserFunc(delayMs);
                    }));
                    return;
                }

                if (!Visible)
                    return;

                if (!IsTargetExternalScreen(AttachedScreen ?? Screen.FromControl(this)))
                    return;

                // The deferral flag keeps VisibleChanged from closing the device's panel when the
                // form reappears. The suppress flag keeps the Hide below from restoring that
                // panel. Example: delayMs 30000 sends the panel back 30 s after the reshow.
                _sleepBlockerSendBackDelayMs = Math.Max(500, delayMs);
                _deferMonitorPanelSendBackForSleepBlocker = true;
                _suppressPanelRestoreOnce = true;

                try { StopFrontTimer(); } catch { }
                try { StopLocalTimers(); } catch { }

                // The timer and its handler are created once per form and reused; later calls only
                // restart the timer.
                if (_sleepBlockerRestartTimer == null)
                {
                    _sleepBlockerRestartTimer = new System.Windows.Forms.Timer();
                    _sleepBlockerRestartTimer.Tick += (s, e) =>
                    {
                        try
                        {
                            _sleepBlockerRestartTimer.Stop();

                            if (IsDisposed)
                                return;

                            // The target is checked again when the timer fires; if the screen is
                            // no longer external, the form stays hidden.
                            var target = AttachedScreen ?? Screen.FromControl(this);
                            if (!IsTargetExternalScreen(target))
                                return;

                            AttachScreen(target);
                            ShowOnScreen(target);
                            ApplyCurrentModeByFlags_UserFunc();
                            StartDelayedMonitorPanelSendBackForSleepBlocker_UserFunc(_sleepBlockerSendBackDelayMs);
                        }
                        catch { }
                    };
                }

                _sleepBlockerRestartTimer.Stop();
                // The reshow always happens after Math.Max(50, 150) = 150 ms; delayMs only sets
                // the later send-back delay.
                _sleepBlockerRestartTimer.Interval = Math.Max(50, SystemPowerHideRetryFirstDelayMs_UserFunc);

                // Hide runs before the timer starts, so the reshow always follows a completed
                // hide.
                Hide();
                _sleepBlockerRestartTimer.Start();
            }
            catch { }
        }

        private System.Windows.Forms.Timer _sleepBlockerRestartTimer;
        private System.Windows.Forms.Timer _sleepBlockerSendBackTimer;
        /// <summary>
        /// While true, VisibleChanged leaves the device's monitor panel open when this form is
        /// shown. It is cleared by the send-back timer and by RaiseDismiss.
        /// </summary>
        private bool _deferMonitorPanelSendBackForSleepBlocker = false;
        /// <summary>
        /// Delay used for the send-back after a sleep-blocker reshow. It is stored by
        /// RestartForSleepBlocker_UserFunc as at least 500 ms.
        /// </summary>
        private int _sleepBlockerSendBackDelayMs = 30000;

        /// <summary>
        /// Restarts a one-shot per-form timer, so calling again before it fires pushes the
        /// send-back out by the new delay. When it fires on a visible form, the deferral is lifted
        /// and the device's panels are sent to the back rather than closed.
        /// </summary>
        private void StartDelayedMonitorPanelSendBackForSleepBlocker_UserFunc(int delayMs)
        {
            try
            {
                if (IsDisposed)
                    return;

                if (_sleepBlockerSendBackTimer == null)
                {
                    _sleepBlockerSendBackTimer = new System.Windows.Forms.Timer();
                    _sleepBlockerSendBackTimer.Tick += (s, e) =>
                    {
                        try
                        {
                            _sleepBlockerSendBackTimer.Stop();

                            if (IsDisposed)
                                return;

                            if (!Visible)
                                return;

                            _deferMonitorPanelSendBackForSleepBlocker = false;
                            TrySendMonitorPanelToBackForThisDevice_UserFunc();
                        }
                        catch { }
                    };
                }

                _sleepBlockerSendBackTimer.Stop();
                _sleepBlockerSendBackTimer.Interval = Math.Max(500, delayMs);
                _sleepBlockerSendBackTimer.Start();
            }
            catch { }
        }

        /// <summary>
        /// Marks the system as ending and suspended. Then, on a UI thread, it disposes every
        /// screensaver form and removes the hooks, closes and disposes every manual form, and
        /// finally closes and disposes any other FormBlackScreen. _systemEnding is set before any
        /// hide, so none of these hides restores a monitor panel.
        /// </summary>
        public static void StopAllBlackScreensAndTimers_UserFunc(Control uiInvoker = null)
        {
            _systemEnding = true;
            _suspendedBySleepBlockerStop = true;

            SafeUiInvoke_UserFunc(uiInvoker, () =>
            {
                try { FormBlackScreen.ScreensaverEngine.StopEngineAndDisposeAll_NoRestorePanels_UserFunc(); } catch { }

                try
                {
                    var forms = new List<FormBlackScreen>();

                    // The forms are copied under the lock and closed outside it, so their
                    // VisibleChanged and FormClosed handlers run without the manual lock held.
                    lock (_manualLock)
                    {
                        foreach (var kv in _manualByDevice)
                        {
                            if (kv.Value != null && !kv.Value.IsDisposed)
                                forms.Add(kv.Value);
                        }
                        _manualByDevice.Clear();
                    }

                    foreach (var f in forms)
                    {
                        try
                        {
                            // Setting _disabledByPolicy first keeps any timer tick or dismissal
                            // still queued for this form from acting.
                            f._disabledByPolicy = true;
                            try { f.TopMost = false; } catch { }
                            try { f.StopFrontTimer(); } catch { }
                            try { f.StopLocalTimers(); } catch { }
                            try { if (f.Visible) f.Hide(); } catch { }
                            try { f.Close(); } catch { }
                            try { f.Dispose(); } catch { }
                        }
                        catch { }
                    }
                }
                catch { }

                try
                {
                    var localForms = new List<FormBlackScreen>();

                    // Forms are collected into a list first, because Close and Dispose remove them
                    // from OpenForms while the loop would still be walking it.
                    for (int i = 0; i < Application.OpenForms.Count; i++)
                    {
                        var f = Application.OpenForms[i] as FormBlackScreen;
                        if (f != null && !f.IsDisposed)
                            localForms.Add(f);
                    }

                    foreach (var f in localForms)
                    {
                        try
                        {
                            f._disabledByPolicy = true;
                            try { f.TopMost = false; } catch { }
                            try { f.StopFrontTimer(); } catch { }
                            try { f.StopLocalTimers(); } catch { }
                            try { if (f.Visible) f.Hide(); } catch { }
                            try { f.Close(); } catch { }
                            try { f.Dispose(); } catch { }
                        }
                        catch { }
                    }
                }
                catch { }
            });
        }

        public ClockSizePreset CurrentClockSizePreset => _clockSizePreset;

        /// <summary>
        /// True only when monitor-panel forms are allowed, at least two screens exist and one of
        /// them is non-primary. With a single display the result is false, which callers take as a
        /// reason to stop or hide.
        /// </summary>
        private static bool IsExternalModeAvailableNow()
        {
            try
            {
                if (!CanUseExternalMonitorForms_UserFunc())
                    return false;

                var screens = Screen.AllScreens;
                if (screens == null || screens.Length <= 1)
                    return false;

                foreach (var s in screens)
                {
                    if (s != null && !s.Primary)
                        return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// A screen qualifies only if external mode is available right now and the screen is
        /// non-primary. Null gives false, and so does any exception.
        /// </summary>
        private static bool IsTargetExternalScreen(Screen s)
        {
            try
            {
                if (!IsExternalModeAvailableNow())
                    return false;

                if (s == null)
                    return false;

                return !s.Primary;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Without usable external mode, everything is stopped through the engine's system stop.
        /// Otherwise the engine policy is evaluated again and every external device is stamped
        /// active now, optionally hiding screensaver forms and restoring their panels. Then all
        /// other visible black screens are hidden with their panels brought back.
        /// </summary>
        public static void Screensaver_ResetIdleFromStandbyButton(bool hideVisibleScreensavers = true)
        {
            try
            {
                if (!IsExternalModeAvailableNow())
                {
                    try { ScreensaverEngine.StopByPolicy_SingleOrInternal(); } catch { }
                    return;
                }

                ScreensaverEngine.TryAutoStartOrStopByPolicy();
                ScreensaverEngine.ResetIdleAllToNow(hideVisibleScreensavers);

                try { HideAllVisibleBlackScreensAndRestorePanels(); } catch { }
            }
            catch { }
        }

        /// <summary>
        /// Changes only the default used for forms configured later; open forms keep their size
        /// until they are given a preset. The engine policy is then evaluated again.
        /// </summary>
        public static void SetDefaultClockSizePreset(ClockSizePreset preset)
        {
            _defaultClockSizePreset = preset;

            try
            {
                ScreensaverEngine.TryAutoStartOrStopByPolicy();
            }
            catch { }
        }

        public static ClockSizePreset GetDefaultClockSizePreset()
        {
            return _defaultClockSizePreset;
        }

        #region ★保存設定から時計サイズを取る口

        /// <summary>
        /// Matches Small, Medium, Large and None without regard to case; anything else, null
        /// included, gives Small. Example: "large" gives Large and "XL" gives Small.
        /// </summary>
        private static ClockSizePreset ConvertClockPresetFromSettingString(string value)
        {
            if (string.Equals(value, "Small", StringComparison.OrdinalIgnoreCase))
                return ClockSizePreset.Small;

            if (string.Equals(value, "Medium", StringComparison.OrdinalIgnoreCase))
                return ClockSizePreset.Medium;

            if (string.Equals(value, "Large", StringComparison.OrdinalIgnoreCase))
                return ClockSizePreset.Large;

            if (string.Equals(value, "None", StringComparison.OrdinalIgnoreCase))
                return ClockSizePreset.None;

            return ClockSizePreset.Small;
        }

        /// <summary>
        /// A failure while reading settings also gives Small, while the static default before any
        /// sync is Large.
        /// </summary>
        public static ClockSizePreset GetClockSizePresetFromCurrentSettings_UserFunc()
        {
            try
            {
                return ConvertClockPresetFromSettingString(
                    GlobalObject_002.Instance.SerializeVar.SetDefaultClockSizePreset);
            }
            catch
            {
                return ClockSizePreset.Small;
            }
        }

        /// <summary>
        /// Copies the setting into the shared default and, when applyToOpenForms is true, pushes it
        /// to every open FormBlackScreen. ScreensaverEngine calls it with false before creating or
        /// showing a form.
        /// </summary>
        public static void SyncDefaultClockSizePresetFromSettings_UserFunc(bool applyToOpenForms = false)
        {
            try
            {
                ClockSizePreset preset = GetClockSizePresetFromCurrentSettings_UserFunc();
                _defaultClockSizePreset = preset;

                if (applyToOpenForms)
                {
                    ApplyClockSizePresetToAllOpenForms(preset);
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Runs once, on first use of the type. It sets every static flag to its starting state and
        /// hooks up the engine's system-event watch. InitializeGlobalWatchOnce guards itself with
        /// _initialized, so a second call would do nothing.
        /// </summary>
        static FormBlackScreen()
        {
            TimeRefresh_FLG = true;
            _systemEnding = false;
            _sleepWaitMode = false;
            _sleepWaitStatusText = StatusText_SleepWait;
            _displayPowerOffPause = false;
            _systemPowerHideRetryLock_UserFunc = new object();
            _systemPowerHideRetryTimer_UserFunc = null;
            _systemPowerHideRetryCount_UserFunc = 0;
            _suspendedBySleepBlockerStop = false;
            _defaultClockSizePreset = ClockSizePreset.Large;

            try { ScreensaverEngine.InitializeGlobalWatchOnce(); } catch { }
        }

        #region (マルチディスプレイ専用)（強制的にブラック画面を表示する　│　モニタ１限定の設定で使用）(ディスプレイのドロップや、コネクトを監視することはできない）

        /// <summary>
        /// Guards _manualByDevice; the stop-all paths copy its forms under this lock and close them
        /// after releasing it.
        /// </summary>
        private static readonly object _manualLock = new object();
        /// <summary>
        /// Manual forms keyed by device name without regard to case, at most one per device. It is
        /// kept apart from the engine's _ssForms, so one device can have both a manual and a
        /// screensaver form.
        /// </summary>
        private static readonly Dictionary<string, FormBlackScreen> _manualByDevice =
            new Dictionary<string, FormBlackScreen>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// If any black screen is already visible on the device, manual or screensaver, that form
        /// is reused: reattached, re-enabled, given the default clock size and mode, and raised.
        /// Otherwise the registered manual form for the device is reused, or created with
        /// monitorKey and registered if missing or disposed, and then shown. Does nothing during a
        /// power transition or for a non-external screen.
        /// </summary>
        public static void ShowManualBlackScreenForScreen(Screen screen, string monitorKey)
        {
            try
            {
                if (IsSystemPowerTransitionActive_UserFunc())
                    return;

                if (!IsTargetExternalScreen(screen))
                    return;

                string deviceName = SafeDeviceName(screen);
                if (string.IsNullOrEmpty(deviceName))
                    return;

                var existing = FindAnyVisibleBlackOnDevice(deviceName);
                if (existing != null)
                {
                    try { existing.AttachScreen(screen); } catch { }

                    try { existing._disabledByPolicy = false; } catch { }

                    try
                    {
                        existing.SetClockSizePresetSafe(GetDefaultClockSizePreset());
                    }
                    catch { }

                    try { existing.ApplyCurrentModeByFlags_UserFunc(); } catch { }

                    try
                    {
                        // TopMost is raised for BringToFront and always dropped again in the
                        // finally, even if Refresh throws.
                        existing.TopMost = true;
                        existing.BringToFront();
                        existing.Refresh();
                    }
                    finally
                    {
                        try { existing.TopMost = false; } catch { }
                    }

                    return;
                }

                FormBlackScreen form;
                lock (_manualLock)
                {
                    if (_manualByDevice.TryGetValue(deviceName, out form))
                    {
                        if (form == null || form.IsDisposed)
                            form = null;
                    }

                    // Creation and registration happen inside the lock, so two callers cannot
                    // register two forms for one device.
                    if (form == null)
                    {
                        form = new FormBlackScreen(monitorKey ?? "");

                        form._isScreensaverControlled = false;
                        form.AttachScreen(screen);

                        _manualByDevice[deviceName] = form;
                    }
                }

                try
                {
                    form.SetClockSizePresetSafe(GetDefaultClockSizePreset());
                }
                catch { }

                // AttachScreen runs again outside the lock, so a reused form picks up the screen's
                // current bounds.
                form.AttachScreen(screen);
                // ShowOnScreen shows the form only while the monitor panel feature is on and no
                // power transition is active; otherwise the form stays registered but hidden.
                form.ShowOnScreen(screen);

                try { form.ApplyCurrentModeByFlags_UserFunc(); } catch { }
            }
            catch { }
        }

        /// <summary>
        /// Puts one form into the reduced display: opaque black, clock and random timers stopped,
        /// clock label hidden, status text set by the current mode, and labels centred again. Ticks
        /// that notice the mode has changed use it as well as the entry into sleep-wait.
        /// </summary>
        private void ApplySleepWaitModeToThis()
        {
            if (IsDisposed) return;

            try { ResetOpacityToOpaqueBlack_UserFunc(); } catch { }

            try
            {
                StopLocalTimers();
                StopFrontTimer();

                try
                {
                    ClockLabel.Visible = false;
                }
                catch { }

                if (IsSleepWaitLikeMode_UserFunc())
                    StatusLabel.Text = StatusText_SleepWait;
                else
                    StatusLabel.Text = StatusText_Default;

                try
                {
                    // CenterLabelsGroup is queued and calls UpdateClockTextIfVisible, which in
                    // sleep-wait-like mode replaces the text set above with _sleepWaitStatusText.
                    // A custom message therefore appears once the queued centring runs.
                    CenterLabelsGroup();
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// The reduced display applies when sleep-wait mode is on or TimeRefresh_FLG is off. A
        /// power transition clears TimeRefresh_FLG, so both cases share the same display.
        /// </summary>
        private bool IsSleepWaitLikeMode_UserFunc()
        {
            return _sleepWaitMode || !TimeRefresh_FLG;
        }

        /// <summary>
        /// Chooses between the sleep-wait display and the normal display from the current flags.
        /// Opacity is reset first in either case.
        /// </summary>
        private void ApplyCurrentModeByFlags_UserFunc()
        {
            if (IsDisposed) return;

            try { ResetOpacityToOpaqueBlack_UserFunc(); } catch { }

            try
            {
                if (IsSleepWaitLikeMode_UserFunc())
                    ApplySleepWaitModeToThis();
                else
                    RestoreNormalModeToThis();
            }
            catch { }
        }

        /// <summary>
        /// Falls back to the sleep-wait display while either flag still calls for it. Timers start
        /// only when the form is visible; a hidden form gets them from VisibleChanged when it is
        /// shown.
        /// </summary>
        private void RestoreNormalModeToThis()
        {
            if (IsDisposed) return;

            try { ResetOpacityToOpaqueBlack_UserFunc(); } catch { }

            if (IsSleepWaitLikeMode_UserFunc())
            {
                ApplySleepWaitModeToThis();
                return;
            }

            try
            {
                try
                {
                    StatusLabel.Text = StatusText_Default;
                }
                catch { }

                try { ApplyClockFontSize(); } catch { }
                try { UpdateClockTextIfVisible(); } catch { }
                try { CenterLabelsGroup(); } catch { }

                if (Visible)
                {
                    try { _clockTimer.Start(); } catch { }
                    try { StartRandomDisplayTimer_UserFunc(); } catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the first open form that has a handle, or null before any form has one; callers
        /// then run their work on the calling thread.
        /// </summary>
        private static Control PickAnyUiInvoker()
        {
            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f != null && !f.IsDisposed && f.IsHandleCreated)
                        return f;
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// When called off that form's thread, the method reposts itself there. It then sets
        /// sleep-wait mode and its message, and stops the engine without hiding forms. It also
        /// makes sure every external display has a black screen and switches all visible black
        /// screens to the reduced display.
        /// </summary>
        public static void EnterSleepWaitMode_UserFunc(string message = null)
        {
            try
            {
                var invoker = PickAnyUiInvoker();
                if (invoker != null && invoker.InvokeRequired)
                {
                    invoker.BeginInvoke((Action)(() =>
                    {
                        EnterSleepWaitMode_UserFunc(message);
                    }));
                    return;
                }
            }
            catch { }

            try
            {
                _sleepWaitMode = true;

                // A null, empty or whitespace-only message falls back to StatusText_SleepWait.
                _sleepWaitStatusText = string.IsNullOrWhiteSpace(message)
                    ? StatusText_SleepWait
                    : message;

                // 液晶保護エンジン自体は止める。
                // ただし、黒画面は残す。
                try { FormBlackScreen.ScreensaverEngine.StopEngine_NoTouchVisibleBlacks(); } catch { }

                // 外部モニタ用の黒画面を確実に残す
                try
                {
                    foreach (Screen s in Screen.AllScreens)
                    {
                        if (IsTargetExternalScreen(s))
                        {
                            // The key is "SleepWait|" plus the device name. A black screen already
                            // visible on the device is reused, and
                            // ApplyCurrentModeByFlags_UserFunc then applies the sleep-wait display
                            // because the flag is already set.
                            ShowManualBlackScreenForScreen(s, "SleepWait|" + SafeDeviceName(s));
                        }
                    }
                }
                catch { }

                // すでに開いている黒画面もすべて同じ表示モードにする
                try
                {
                    // This pass also reaches screensaver forms and any visible form that the loop
                    // above did not touch.
                    foreach (Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        var bs = f as FormBlackScreen;
                        if (bs != null && !bs.IsDisposed && bs.Visible)
                        {
                            try { bs.ApplySleepWaitModeToThis(); } catch { }
                        }
                    }
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Clears the stop, ending and sleep-wait flags and resets the message. Every visible black
        /// screen gets the default clock size and the mode the flags now call for, and the engine
        /// may restart if settings allow. TimeRefresh_FLG is left as it is, so after a power
        /// transition the forms keep the reduced display until that flag is set again.
        /// </summary>
        public static void ResumeAfterSleepBlockerStop_UserFunc()
        {
            try
            {
                var invoker = PickAnyUiInvoker();
                if (invoker != null && invoker.InvokeRequired)
                {
                    invoker.BeginInvoke((Action)(ResumeAfterSleepBlockerStop_UserFunc));
                    return;
                }
            }
            catch { }

            try
            {
                _suspendedBySleepBlockerStop = false;
                _systemEnding = false;
                _sleepWaitMode = false;
                _sleepWaitStatusText = StatusText_SleepWait;

                try
                {
                    foreach (Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        var bs = f as FormBlackScreen;
                        if (bs != null && !bs.IsDisposed && bs.Visible)
                        {
                            try { bs._disabledByPolicy = false; } catch { }

                            try
                            {
                                bs.SetClockSizePresetSafe(GetDefaultClockSizePreset());
                            }
                            catch { }

                            try { bs.ApplyCurrentModeByFlags_UserFunc(); } catch { }
                        }
                    }
                }
                catch { }

                try { FormBlackScreen.ScreensaverEngine.TryAutoStartOrStopByPolicy(); } catch { }
            }
            catch { }
        }

        /// <summary>
        /// Set by the two stop-all methods; cleared by the resume and show-all paths.
        /// </summary>
        private static volatile bool _suspendedBySleepBlockerStop = false;

        /// <summary>
        /// Runs the same teardown as StopAllBlackScreensAndTimers_UserFunc, then forces all
        /// external monitor panels to show while the panel feature is on. The panels come back this
        /// way even though _systemEnding kept the individual hides from restoring them.
        /// </summary>
        public static void StopScreensaverKeepMonitorPanels_UserFunc(Control uiInvoker = null)
        {
            _systemEnding = true;
            _suspendedBySleepBlockerStop = true;

            SafeUiInvoke_UserFunc(uiInvoker, () =>
            {
                try { FormBlackScreen.ScreensaverEngine.StopEngineAndDisposeAll_NoRestorePanels_UserFunc(); } catch { }

                try
                {
                    var forms = new List<FormBlackScreen>();

                    lock (_manualLock)
                    {
                        foreach (var kv in _manualByDevice)
                        {
                            if (kv.Value != null && !kv.Value.IsDisposed)
                                forms.Add(kv.Value);
                        }
                        _manualByDevice.Clear();
                    }

                    foreach (var f in forms)
                    {
                        try
                        {
                            f._disabledByPolicy = true;
                            try { f.TopMost = false; } catch { }
                            try { f.StopFrontTimer(); } catch { }
                            try { f.StopLocalTimers(); } catch { }
                            try { if (f.Visible) f.Hide(); } catch { }
                            try { f.Close(); } catch { }
                            try { f.Dispose(); } catch { }
                        }
                        catch { }
                    }
                }
                catch { }

                try
                {
                    var localForms = new List<FormBlackScreen>();

                    for (int i = 0; i < Application.OpenForms.Count; i++)
                    {
                        var f = Application.OpenForms[i] as FormBlackScreen;
                        if (f != null && !f.IsDisposed)
                            localForms.Add(f);
                    }

                    foreach (var f in localForms)
                    {
                        try
                        {
                            f._disabledByPolicy = true;
                            try { f.TopMost = false; } catch { }
                            try { f.StopFrontTimer(); } catch { }
                            try { f.StopLocalTimers(); } catch { }
                            try { if (f.Visible) f.Hide(); } catch { }
                            try { f.Close(); } catch { }
                            try { f.Dispose(); } catch { }
                        }
                        catch { }
                    }
                }
                catch { }

                if (!GlobalObject_002.Instance.SerializeVar.cbDo_not_Use_the_FormMonitorPanel_Func)
                {
                    try
                    {
                        FormMonitorPanel.ForceShowAllExternalPanelsByStandby();
                    }
                    catch { }
                }
            });
        }
        #endregion

        /// <summary>
        /// Key given at construction, also stored in Tag and passed to DismissRequested. Callers
        /// build it as "Screensaver|", "SleepWait|" or "CtrlBringToFront|" plus the device name.
        /// </summary>
        public string _monitorKey { get; private set; } = "";
        /// <summary>
        /// Device name cached by AttachScreen. GetDeviceNameSafe prefers it over AttachedScreen and
        /// over the bounds lookup.
        /// </summary>
        private string _attachedDeviceName = "";

        /// <summary>
        /// One-second UI timer that drives OnClockTick. It is started on show and stopped by
        /// StopLocalTimers.
        /// </summary>
        private readonly System.Windows.Forms.Timer _clockTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Serialises creation and disposal of _randomDisplayTimer between the UI thread and the
        /// timer's own callback.
        /// </summary>
        private readonly object _randomDisplayTimerGate = new object();
        /// <summary>
        /// Thread-pool timer, so its callback runs off the UI thread and has to marshal the move
        /// with BeginInvoke.
        /// </summary>
        private System.Threading.Timer _randomDisplayTimer;
        /// <summary>
        /// 0 or 1, swapped with Interlocked so that a callback overlapping a running one returns at
        /// once.
        /// </summary>
        private int _randomDisplayTimerTicking = 0;

        #region Opacity操作

        /// <summary>
        /// Each wheel notch or arrow key moves opacity by 0.05 within 0.10 to 1.00. Example: from
        /// 1.00, two Down presses give 0.90.
        /// </summary>
        private const double OpacityStep = 0.05;
        private const double OpacityMinValue = 0.10;
        private const double OpacityMaxValue = 1.00;
        /// <summary>
        /// Opacity during a temporary release. It lasts TempOpacityDurationMs (5 s) before the
        /// saved value returns.
        /// </summary>
        private const double TempReleasedOpacity = 0.30;

        /// <summary>
        /// A left or middle press held this long (700 ms) counts as a long press.
        /// </summary>
        private const int OpacityLongPressMs = 700;
        private const int TempOpacityDurationMs = 5000;

        /// <summary>
        /// Saved opacity for this form only. It is reset to 1.00 whenever the form is shown, its
        /// mode is applied or ResetOpacityToOpaqueBlack_UserFunc runs.
        /// </summary>
        private double _currentOpacityValue = 1.00;

        private readonly System.Windows.Forms.Timer _holdTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Whether a left or middle button is still down; MouseUp clears it before 700 ms to cancel
        /// the long press.
        /// </summary>
        private bool _isOpacityHoldMouseDown = false;
        /// <summary>
        /// Set when the hold timer fires, so one press triggers at most one release.
        /// </summary>
        private bool _opacityLongPressHandled = false;

        private bool _isTemporaryOpacityActive = false;
        /// <summary>
        /// Source for the running temporary release. Each new release replaces it, and it is set to
        /// null when cancelled or finished.
        /// </summary>
        private CancellationTokenSource _tempOpacityCts = null;

        #endregion

        /// <summary>
        /// StatusLabel is always shown. ClockLabel is hidden when the preset is None, the client
        /// area is empty, or sleep-wait-like mode is on.
        /// </summary>
        private readonly Label StatusLabel = new Label();
        private readonly Label ClockLabel = new Label();
        private readonly Random _rng = new Random();

        /// <summary>
        /// Top-left of the clock and status group in client coordinates. The clock tick and
        /// SizeChanged lay the labels out again at this point.
        /// </summary>
        private Point _groupTopLeft = Point.Empty;
        /// <summary>
        /// Keeps the group at least 12 px from every client edge when centred, clamped or moved at
        /// random.
        /// </summary>
        private const int MoveMarginPx = 12;
        private const int ClockGapPx = 4;

        /// <summary>
        /// Per-form preset, taken from the shared default at construction.
        /// </summary>
        private ClockSizePreset _clockSizePreset = ClockSizePreset.Large;
        /// <summary>
        /// Fonts owned by this form; ApplyClockFontSize replaces _clockFont and disposes the old
        /// one, and FormClosed disposes both.
        /// </summary>
        private Font _statusFont = null;
        private Font _clockFont = null;

        /// <summary>
        /// Shared default for new forms and for the screensaver engine; volatile because it is read
        /// from several entry points.
        /// </summary>
        private static volatile ClockSizePreset _defaultClockSizePreset = ClockSizePreset.Large;

        /// <summary>
        /// Sets up a borderless, taskbar-less black form with manual placement, the two labels, the
        /// context menu, input handlers and timers. The constructor does not show the form;
        /// AttachScreen and ShowOnScreen place and show it.
        /// </summary>
        public FormBlackScreen(string monitorKey)
        {
            InitializeComponent();

            _monitorKey = monitorKey ?? "";
            this.Tag = _monitorKey;

            _clockSizePreset = _defaultClockSizePreset;

            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            KeyPreview = true;

            // Marks Up and Down as input keys, so they reach KeyDown for opacity instead of being
            // used for focus navigation.
            this.PreviewKeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    e.IsInputKey = true;
            };

            BackColor = Color.Black;
            Cursor = Cursors.Hand;

            StatusLabel.AutoSize = true;
            StatusLabel.ForeColor = Color.DimGray;
            StatusLabel.BackColor = Color.Black;
            StatusLabel.TextAlign = ContentAlignment.MiddleCenter;
            StatusLabel.Text = StatusText_Default;

            // 14 pt status font. The clock font below is derived from this font's family, and so
            // is every later clock font.
            _statusFont = new Font("Segoe UI", 14f, FontStyle.Regular);
            StatusLabel.Font = _statusFont;

            ClockLabel.AutoSize = true;
            ClockLabel.ForeColor = StatusLabel.ForeColor;
            ClockLabel.BackColor = StatusLabel.BackColor;
            ClockLabel.TextAlign = ContentAlignment.MiddleCenter;
            ClockLabel.Text = DateTime.Now.ToString("HH:mm:ss");

            // Starting clock size only; ApplyClockFontSize replaces it with a size fitted to the
            // screen when the form is shown.
            _clockFont = new Font(StatusLabel.Font.FontFamily, 48f, FontStyle.Regular);
            ClockLabel.Font = _clockFont;

            Controls.Add(ClockLabel);
            Controls.Add(StatusLabel);

            try
            {
                // The same menu is set on both labels, because a right-click over a label goes to
                // the label and not to the form.
                this.ContextMenuStrip = contextMenuStrip1;
                StatusLabel.ContextMenuStrip = contextMenuStrip1;
                ClockLabel.ContextMenuStrip = contextMenuStrip1;
            }
            catch { }

            // Mouse input over a label reaches the label and not the form, so the opacity handlers
            // are wired to all three.
            WireOpacityInputEvents(this);
            WireOpacityInputEvents(StatusLabel);
            WireOpacityInputEvents(ClockLabel);

            KeyDown += FormBlackScreen_KeyDown;

            _holdTimer.Interval = OpacityLongPressMs;
            _holdTimer.Tick += OpacityHoldTimer_Tick;

            // A double-click anywhere on the form or on either label goes to the same dismissal
            // handler.
            MouseDoubleClick += (s, e) => HandleDoubleClick_UserFunc(e);
            StatusLabel.MouseDoubleClick += (s, e) => HandleDoubleClick_UserFunc(e);
            ClockLabel.MouseDoubleClick += (s, e) => HandleDoubleClick_UserFunc(e);

            _clockTimer.Interval = 1000;
            _clockTimer.Tick += (s, e) => OnClockTick();

            // Every show or hide passes through this handler. During a power transition, any show
            // is undone at once. A form whose screen is no longer a usable external screen
            // disables itself and hides. A show hides other black screens on the device, closes
            // its monitor panel unless deferred, and starts the clock or sleep-wait display. A
            // hide stops the timers and brings the panel back unless it is suppressed, the system
            // is ending or sleep-waiting, or another black screen still covers the device.
            VisibleChanged += (s, e) =>
            {
                try
                {
                    if (IsDisposed) return;

                    if (IsSystemPowerTransitionActive_UserFunc())
                    {
                        try { StopLocalTimers(); } catch { }
                        try { StopFrontTimer(); } catch { }
                        if (Visible)
                        {
                            // The Hide below re-enters this handler and returns in this branch.
                            // The suppress flag therefore stays set and keeps the next ordinary
                            // hide from restoring the panel.
                            try { _suppressPanelRestoreOnce = true; } catch { }
                            try { Hide(); } catch { }
                        }
                        return;
                    }

                    if (!IsExternalModeAvailableNow() || !IsTargetExternalScreen(AttachedScreen))
                    {
                        _disabledByPolicy = true;

                        if (Visible)
                        {
                            try { Hide(); } catch { }
                        }

                        StopLocalTimers();
                        StopFrontTimer();
                        return;
                    }

                    _disabledByPolicy = false;

                    string dev = GetDeviceNameSafe();

                    if (Visible)
                    {
                        // Opacity is reset on every show, so a form that was dimmed before comes
                        // back fully black.
                        try { ResetOpacityToOpaqueBlack_UserFunc(); } catch { }

                        // Keeps at most one visible black screen per device. The forms it hides
                        // are marked so that their hides do not restore the panel.
                        HideOtherBlackScreensOnSameDevice(dev);

                        if (!_deferMonitorPanelSendBackForSleepBlocker)
                        {
                            TryHideMonitorPanelForDevice(dev);
                        }

                        if (IsSleepWaitLikeMode_UserFunc())
                        {
                            ApplySleepWaitModeToThis();
                        }
                        else
                        {
                            ApplyClockFontSize();
                            UpdateClockTextIfVisible();
                            CenterLabelsGroup();
                            try { _clockTimer.Start(); } catch { }
                            StartRandomDisplayTimer_UserFunc();
                        }
                    }
                    else
                    {
                        StopLocalTimers();
                        StopFrontTimer();

                        // A hide marked with the suppress flag consumes it here and leaves the
                        // device's panel alone.
                        if (_suppressPanelRestoreOnce)
                        {
                            _suppressPanelRestoreOnce = false;
                            return;
                        }

                        if (_systemEnding || _sleepWaitMode)
                            return;

                        // If another black screen still covers this device, for example a manual
                        // form hid while the screensaver form is up, the panel stays hidden.
                        if (IsAnyOtherBlackVisibleOnDevice(dev, this))
                            return;

                        TryShowMonitorPanelForDevice(dev, force: true);
                    }
                }
                catch { }
            };

            // Shown fires once, on the first show. It repeats VisibleChanged's policy check and
            // the start of the clock and random timers, without the per-device panel handling.
            Shown += (s, e) =>
            {
                try
                {
                    if (!IsExternalModeAvailableNow() || !IsTargetExternalScreen(AttachedScreen))
                    {
                        _disabledByPolicy = true;

                        try { Hide(); } catch { }

                        StopLocalTimers();
                        StopFrontTimer();
                        return;
                    }

                    _disabledByPolicy = false;

                    if (IsSleepWaitLikeMode_UserFunc())
                    {
                        ApplySleepWaitModeToThis();
                        return;
                    }

                    ApplyClockFontSize();
                    UpdateClockTextIfVisible();
                    CenterLabelsGroup();
                    try { _clockTimer.Start(); } catch { }
                    StartRandomDisplayTimer_UserFunc();
                }
                catch { }
            };

            // Fits the clock font to the new client size and keeps the group inside the margin.
            // Skipped while the form is disabled by policy.
            SizeChanged += (s, e) =>
            {
                if (IsDisposed) return;
                if (_disabledByPolicy) return;

                ApplyClockFontSize();
                ClampGroupToSafeArea();
                ApplyGroupLayout(_groupTopLeft);
            };

            // Releases what the form created: its timers, any running temporary release, the
            // random thread-pool timer, the sleep-blocker timers and both fonts.
            FormClosed += (s, e) =>
            {
                StopFrontTimer();
                StopLocalTimers();

                try { CancelTemporaryOpacityRelease(false); } catch { }

                try { _holdTimer.Stop(); } catch { }
                try { _holdTimer.Dispose(); } catch { }
                try { _clockTimer.Dispose(); } catch { }
                
                try { StopRandomDisplayTimer_UserFunc(); } catch { }

                try { _sleepBlockerRestartTimer?.Stop(); } catch { }
                try { _sleepBlockerRestartTimer?.Dispose(); } catch { }
                try { _sleepBlockerSendBackTimer?.Stop(); } catch { }
                try { _sleepBlockerSendBackTimer?.Dispose(); } catch { }

                try { _clockFont?.Dispose(); } catch { }
                _clockFont = null;

                try { _statusFont?.Dispose(); } catch { }
                _statusFont = null;
            };
        }

        /// <summary>
        /// Clamps to 0.10..1.00 and rounds to two decimals, so repeated ±0.05 steps stay on the
        /// grid. Example: 0.10 - 0.05 = 0.05 is raised to 0.10, and 1.00 + 0.05 is capped at 1.00.
        /// </summary>
        private static double ClampOpacity(double value)
        {
            if (value < OpacityMinValue) return OpacityMinValue;
            if (value > OpacityMaxValue) return OpacityMaxValue;
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        private string GetOpacityDeviceKey()
        {
            return GetDeviceNameSafe();
        }

        private double GetSavedOpacityForThisDevice()
        {
            return ClampOpacity(_currentOpacityValue);
        }

        private void SaveOpacityForThisDevice(double opacity)
        {
            _currentOpacityValue = ClampOpacity(opacity);
        }

        /// <summary>
        /// Cancels any temporary release without restoring it, clears the long-press state, and
        /// sets both the saved and the applied opacity to 1.00 on a black background.
        /// </summary>
        private void ResetOpacityToOpaqueBlack_UserFunc()
        {
            if (IsDisposed) return;

            try { CancelTemporaryOpacityRelease(false); } catch { }
            try { _isOpacityHoldMouseDown = false; } catch { }
            try { _opacityLongPressHandled = false; } catch { }
            try { _holdTimer.Stop(); } catch { }

            _currentOpacityValue = OpacityMaxValue;

            try { Opacity = OpacityMaxValue; } catch { }
            try { BackColor = Color.Black; } catch { }
        }

        /// <summary>
        /// Applies the saved value through ClampOpacity, so a value outside the range cannot reach
        /// Opacity.
        /// </summary>
        private void ApplySavedOpacityToThis(bool cancelTemporary = false)
        {
            if (IsDisposed) return;

            if (cancelTemporary)
            {
                CancelTemporaryOpacityRelease(false);
            }

            double op = ClampOpacity(_currentOpacityValue);

            try
            {
                Opacity = op;
            }
            catch { }
        }

        /// <summary>
        /// A running temporary release is cancelled first, so the step starts from the saved value
        /// and not from 0.30. A direction of zero or more steps up and a negative one steps down.
        /// Example: saved 0.50, then Down, gives 0.45.
        /// </summary>
        private void ChangeOpacityByStep(int direction)
        {
            if (IsDisposed) return;
            if (_disabledByPolicy) return;

            CancelTemporaryOpacityRelease(false);

            double next = ClampOpacity(_currentOpacityValue) + (direction >= 0 ? OpacityStep : -OpacityStep);
            next = ClampOpacity(next);

            _currentOpacityValue = next;

            try
            {
                Opacity = next;
            }
            catch { }
        }

        /// <summary>
        /// Drops opacity to 0.30 for 5 s and then restores the saved value. A new release or an
        /// opacity step cancels the old one through its token. The finally clears _tempOpacityCts
        /// only if the field still holds this release's source, so an older release finishing
        /// cannot clear a newer one.
        /// </summary>
        private async Task BeginTemporaryOpacityReleaseAsync()
        {
            if (IsDisposed) return;
            if (_disabledByPolicy) return;

            CancelTemporaryOpacityRelease(false);

            var cts = new CancellationTokenSource();
            _tempOpacityCts = cts;
            _isTemporaryOpacityActive = true;

            try
            {
                try { Opacity = TempReleasedOpacity; } catch { }

                await Task.Delay(TempOpacityDurationMs, cts.Token);

                // A cancellation that arrives after the delay completes is checked here, so a
                // cancelled release never restores opacity over a newer value.
                if (!cts.IsCancellationRequested)
                {
                    ApplySavedOpacityToThis(false);
                }
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                if (ReferenceEquals(_tempOpacityCts, cts))
                    _tempOpacityCts = null;

                _isTemporaryOpacityActive = false;

                try { cts.Dispose(); } catch { }
            }
        }

        /// <summary>
        /// The source is taken out of the field before it is cancelled, so the awaiting release
        /// sees the cancellation and finds the field no longer pointing to it. With
        /// restoreOpacityNow true, the saved opacity is applied at once; the callers here pass
        /// false because they set opacity themselves.
        /// </summary>
        private void CancelTemporaryOpacityRelease(bool restoreOpacityNow = true)
        {
            var cts = _tempOpacityCts;
            _tempOpacityCts = null;

            try { cts?.Cancel(); } catch { }
            try { cts?.Dispose(); } catch { }

            _isTemporaryOpacityActive = false;

            if (restoreOpacityNow)
            {
                ApplySavedOpacityToThis(false);
            }
        }

        /// <summary>
        /// Reposts itself to the form's thread, then starts the release only on a visible, enabled
        /// form. The task is discarded; cancellation is handled inside it.
        /// </summary>
        public void BeginTemporaryRelease_UserFunc()
        {
            try
            {
                if (IsDisposed) return;

                if (InvokeRequired)
                {
                    BeginInvoke((Action)BeginTemporaryRelease_UserFunc);
                    return;
                }

                if (!Visible) return;
                if (_disabledByPolicy) return;

                _ = BeginTemporaryOpacityReleaseAsync();
            }
            catch { }
        }

        /// <summary>
        /// Snapshots the visible black screens on a UI thread and starts a temporary release on
        /// each one.
        /// </summary>
        public static void BeginTemporaryReleaseAllVisibleBlackScreens_UserFunc(Control uiInvoker = null)
        {
            SafeUiInvoke_UserFunc(uiInvoker, () =>
            {
                try
                {
                    var forms = System.Windows.Forms.Application.OpenForms
                        .OfType<FormBlackScreen>()
                        .Where(bs => bs != null && !bs.IsDisposed && bs.Visible)
                        .ToArray();

                    foreach (var form in forms)
                    {
                        try { form.BeginTemporaryRelease_UserFunc(); } catch { }
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// Fires 700 ms after a left or middle press. If the button is still down and this press
        /// has not been handled yet, a plain long press releases this form. A Ctrl long press asks
        /// FormMain to release all black forms; without FormMain, it releases every visible black
        /// screen and the visible FormBlack.
        /// </summary>
        private void OpacityHoldTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                _holdTimer.Stop();

                if (!_isOpacityHoldMouseDown) return;
                if (_opacityLongPressHandled) return;

                _opacityLongPressHandled = true;

                bool ctrlDown = (ModifierKeys & Keys.Control) == Keys.Control;

                if (ctrlDown)
                {
                    try
                    {
                        if (FormMain.Instance != null && !FormMain.Instance.IsDisposed)
                        {
                            FormMain.Instance.BeginTemporaryReleaseAllBlackForms_UserFunc();
                            return;
                        }
                    }
                    catch { }

                    BeginTemporaryReleaseAllVisibleBlackScreens_UserFunc(this);

                    try
                    {
                        var black = FormBlack.GetExistingInstance_UserFunc();
                        if (black != null && !black.IsDisposed && black.Visible)
                        {
                            black.BeginTemporaryRelease_UserFunc();
                        }
                    }
                    catch { }

                    return;
                }

                BeginTemporaryRelease_UserFunc();
            }
            catch
            {
                // Any error in the handler is reported only by a beep.
                Console.Beep();
            }
        }

        private void FormBlackScreen_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                // Activating the form lets later arrow keys reach this form's KeyDown. A positive
                // wheel delta steps opacity up and a negative one steps it down; zero does
                // nothing.
                ActivateForOpacityHotkeys();

                if (e.Delta > 0)
                    ChangeOpacityByStep(+1);
                else if (e.Delta < 0)
                    ChangeOpacityByStep(-1);
            }
            catch
            {
                Console.Beep();
            }
        }

        /// <summary>
        /// The hold timer restarts on each press, so a long press is always timed from the latest
        /// button down.
        /// </summary>
        private void FormBlackScreen_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ActivateForOpacityHotkeys();

                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle)
                {
                    _isOpacityHoldMouseDown = true;
                    _opacityLongPressHandled = false;
                    _holdTimer.Stop();
                    _holdTimer.Start();
                }
            }
            catch
            {
                Console.Beep();
            }
        }

        /// <summary>
        /// Releasing the button before 700 ms stops the hold timer, so no release happens.
        /// </summary>
        private void FormBlackScreen_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle)
                {
                    _isOpacityHoldMouseDown = false;
                    _holdTimer.Stop();
                }
            }
            catch
            {
                Console.Beep();
            }
        }

        /// <summary>
        /// Escape is swallowed and does nothing on this form; every other key takes the normal
        /// path.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;

            if (key == Keys.Escape)
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Up and Down step the opacity. SuppressKeyPress keeps a matching KeyPress from being
        /// raised for them.
        /// </summary>
        private void FormBlackScreen_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Up)
                {
                    ChangeOpacityByStep(+1);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }

                if (e.KeyCode == Keys.Down)
                {
                    ChangeOpacityByStep(-1);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }
            }
            catch
            {
                Console.Beep();
            }
        }

        /// <summary>
        /// Activates and focuses the form only when it does not already hold focus.
        /// </summary>
        private void ActivateForOpacityHotkeys()
        {
            try
            {
                if (!ContainsFocus)
                {
                    Activate();
                    this.Focus();
                }
            }
            catch { }
        }

        private void WireOpacityInputEvents(Control c)
        {
            if (c == null) return;

            c.MouseDown += FormBlackScreen_MouseDown;
            c.MouseUp += FormBlackScreen_MouseUp;
            c.MouseWheel += FormBlackScreen_MouseWheel;
        }

        /// <summary>
        /// Stops the per-second clock and disposes the random-move timer; the random timer is
        /// created again on the next start.
        /// </summary>
        private void StopLocalTimers()
        {
            try { _clockTimer.Stop(); } catch { }
            try { StopRandomDisplayTimer_UserFunc(); } catch { }
        }

        /// <summary>
        /// Starts a thread-pool timer with its first callback after 20 s and then every 20 s, which
        /// moves the label group. It runs only while the form is enabled, no power transition or
        /// sleep-wait-like mode is active, and the burn-in setting is on. Any earlier timer is
        /// disposed first under the gate, so a restart resets the 20 s countdown.
        /// </summary>
        private void StartRandomDisplayTimer_UserFunc()
        {
            if (_disabledByPolicy) return;
            if (IsSystemPowerTransitionActive_UserFunc()) return;
            if (IsSleepWaitLikeMode_UserFunc()) return;

            if (!GlobalObject_002.Instance.SerializeVar.cbImplement_Measures_to_Prevent_BurnIn_on_External_Displays)
                return;

            lock (_randomDisplayTimerGate)
            {
                StopRandomDisplayTimer_UserFunc();

                _randomDisplayTimer = new System.Threading.Timer(_ =>
                {
                    RandomDisplayTimerCallback_UserFunc();
                },
                null,
                dueTime: 20000,
                period: 20000);
            }
        }

        private void StopRandomDisplayTimer_UserFunc()
        {
            lock (_randomDisplayTimerGate)
            {
                if (_randomDisplayTimer != null)
                {
                    try { _randomDisplayTimer.Change(Timeout.Infinite, Timeout.Infinite); } catch { }
                    try { _randomDisplayTimer.Dispose(); } catch { }
                    _randomDisplayTimer = null;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, and the Interlocked flag drops a callback that overlaps a
        /// running one. The checks are done here and again inside the BeginInvoke, because the
        /// state can change before the UI thread runs the move. If the burn-in setting has been
        /// turned off, the timer stops itself.
        /// </summary>
        private void RandomDisplayTimerCallback_UserFunc()
        {
            if (Interlocked.Exchange(ref _randomDisplayTimerTicking, 1) == 1)
                return;

            try
            {
                if (IsDisposed) return;
                if (!Visible) return;
                if (_disabledByPolicy) return;
                if (IsSystemPowerTransitionActive_UserFunc()) return;
                if (IsSleepWaitLikeMode_UserFunc()) return;
                if (!IsHandleCreated) return;

                if (!GlobalObject_002.Instance.SerializeVar.cbImplement_Measures_to_Prevent_BurnIn_on_External_Displays)
                {
                    StopRandomDisplayTimer_UserFunc();
                    return;
                }

                // IsHandleCreated was checked above, because BeginInvoke needs a window handle.
                BeginInvoke((Action)(() =>
                {
                    if (IsDisposed) return;
                    if (!Visible) return;
                    if (_disabledByPolicy) return;
                    if (IsSystemPowerTransitionActive_UserFunc()) return;

                    if (!GlobalObject_002.Instance.SerializeVar.cbImplement_Measures_to_Prevent_BurnIn_on_External_Displays)
                    {
                        StopRandomDisplayTimer_UserFunc();
                        return;
                    }

                    // If sleep-wait-like mode began while the move was queued, the form switches
                    // to the reduced display instead of moving.
                    if (IsSleepWaitLikeMode_UserFunc())
                    {
                        ApplySleepWaitModeToThis();
                        return;
                    }

                    MoveLabelsRandomlyCore_UserFunc();
                }));
            }
            catch
            {
            }
            finally
            {
                // The flag is reset once the move has been queued, not after it has run, so it
                // only keeps the checks and the queuing from overlapping.
                Interlocked.Exchange(ref _randomDisplayTimerTicking, 0);
            }
        }

        /// <summary>
        /// Runs each second. If sleep-wait-like mode has begun, the form switches to the reduced
        /// display; otherwise it writes the time and lays the labels out again at the current group
        /// position, since the text width can change.
        /// </summary>
        private void OnClockTick()
        {
            if (_disabledByPolicy) return;

            if (IsSleepWaitLikeMode_UserFunc())
            {
                ApplySleepWaitModeToThis();
                return;
            }

            if (!ClockLabel.Visible) return;

            UpdateClockTextIfVisible();
            ApplyGroupLayout(_groupTopLeft);
        }

        /// <summary>
        /// Records the screen and its device name even for a screen that is not usable, so a
        /// disabled form still reports its device. For a usable external screen it enables the form
        /// and sizes it to the full screen bounds; for any other screen, null included, it disables
        /// and hides the form.
        /// </summary>
        public void AttachScreen(Screen screen)
        {
            AttachedScreen = screen;

            try { _attachedDeviceName = screen?.DeviceName ?? ""; }
            catch { _attachedDeviceName = ""; }

            if (!IsTargetExternalScreen(screen))
            {
                _disabledByPolicy = true;

                try
                {
                    if (Visible)
                        Hide();
                }
                catch { }

                return;
            }

            _disabledByPolicy = false;
            Bounds = screen.Bounds;
        }

        /// <summary>
        /// Shows the form only when no power transition is active, the screen is external and the
        /// monitor-panel feature is on. It attaches the screen, resets opacity and hides other
        /// black screens on the same device before Show, so the VisibleChanged from Show finds this
        /// form alone there.
        /// </summary>
        public void ShowOnScreen(Screen screen)
        {
            if (IsSystemPowerTransitionActive_UserFunc())
                return;

            if (!IsTargetExternalScreen(screen))
                return;

            if (!GlobalObject_002.Instance.SerializeVar.cbDo_not_Use_the_FormMonitorPanel_Func)
            {
                AttachScreen(screen);
                try { ResetOpacityToOpaqueBlack_UserFunc(); } catch { }

                try
                {
                    string dev = GetDeviceNameSafe();
                    HideOtherBlackScreensOnSameDevice(dev);
                }
                catch { }

                try { Show(); } catch { }
            }
        }

        private void StartFrontTimer()
        {
            StopFrontTimer();
        }

        /// <summary>
        /// Disposes _frontTimer if one exists and sets the field to null.
        /// </summary>
        private void StopFrontTimer()
        {
            try { _frontTimer?.Dispose(); } catch { }
            _frontTimer = null;
        }

        private void BumpToFrontEvery20s()
        {
        }

        /// <summary>
        /// A Ctrl + left double-click dismisses all black forms, through FormMain when it exists,
        /// or else by dismissing every visible black screen and closing FormBlack. A null event
        /// counts as left. Any other double-click, or an exception in the Ctrl path, dismisses only
        /// this form.
        /// </summary>
        private void HandleDoubleClick_UserFunc(MouseEventArgs e)
        {
            try
            {
                bool ctrlDown = (ModifierKeys & Keys.Control) == Keys.Control;
                bool leftDown = (e == null) || (e.Button == MouseButtons.Left);

                if (ctrlDown && leftDown)
                {
                    if (FormMain.Instance != null && !FormMain.Instance.IsDisposed)
                    {
                        FormMain.Instance.DismissAllBlackFormsByUser_UserFunc();
                        return;
                    }

                    DismissAllVisibleBlackScreensByUser_UserFunc(this);

                    try { FormBlack.CloseFormBlack(); } catch { }
                    return;
                }
            }
            catch { }

            RaiseDismiss();
        }

        /// <summary>
        /// Works on a snapshot of the visible forms. Each one is checked again before RaiseDismiss,
        /// because earlier dismissals and their DismissRequested handlers run in between.
        /// </summary>
        public static void DismissAllVisibleBlackScreensByUser_UserFunc(Control uiInvoker = null)
        {
            SafeUiInvoke_UserFunc(uiInvoker, () =>
            {
                try
                {
                    var forms = System.Windows.Forms.Application.OpenForms
                        .OfType<FormBlackScreen>()
                        .Where(bs => bs != null && !bs.IsDisposed && bs.Visible)
                        .ToArray();

                    foreach (var form in forms)
                    {
                        try
                        {
                            if (form == null || form.IsDisposed) continue;
                            if (!form.Visible) continue;

                            form.RaiseDismiss();
                        }
                        catch { }
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// Handles a user dismissal of this form. It cancels the temporary release and any pending
        /// sleep-blocker timers, marks the device active, and hides the form. When nothing else
        /// covers the device and the system is neither ending nor sleep-waiting, it restores the
        /// device's panel. DismissRequested then fires with the monitor key. Ignored while the form
        /// is disabled by policy.
        /// </summary>
        private void RaiseDismiss()
        {
            if (_disabledByPolicy) return;

            try
            {
                CancelTemporaryOpacityRelease(false);
                try { _deferMonitorPanelSendBackForSleepBlocker = false; } catch { }

                try
                {
                    _sleepBlockerRestartTimer?.Stop();
                }
                catch { }

                try
                {
                    _sleepBlockerSendBackTimer?.Stop();
                }
                catch { }

                string dev = GetDeviceNameSafe();

                // The device's idle time is reset, also for a screensaver form that 開始 took
                // over. Otherwise the engine would show the screensaver again on the next 500 ms tick.
                try { ScreensaverEngine.NotifyActivityOnDevice(dev); } catch { }

                try
                {
                    this.Hide();
                }
                catch { }

                // The Hide above already ran VisibleChanged under the same conditions; this call
                // restores the panel again directly.
                if (!_systemEnding && !_sleepWaitMode)
                {
                    if (!IsAnyOtherBlackVisibleOnDevice(dev, this))
                    {
                        TryShowMonitorPanelForDevice(dev, force: true);
                    }
                }

                try { DismissRequested?.Invoke(_monitorKey); } catch { }
            }
            catch
            {
                try { Hide(); } catch { }
            }
        }

        /// <summary>
        /// Hides every other visible FormBlackScreen whose device name matches without regard to
        /// case, marking each so its hide does not restore the panel. An empty name does nothing.
        /// </summary>
        private void HideOtherBlackScreensOnSameDevice(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
                return;

            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;
                    if (!f.Visible) continue;

                    var other = f as FormBlackScreen;
                    if (other == null) continue;
                    if (object.ReferenceEquals(other, this)) continue;

                    string otherDev = "";

                    try { otherDev = other.GetDeviceNameSafe(); }
                    catch { otherDev = ""; }

                    if (!string.Equals(otherDev, deviceName, StringComparison.OrdinalIgnoreCase))
                        continue;

                    other._suppressPanelRestoreOnce = true;

                    try { other.TopMost = false; } catch { }
                    try { other.Hide(); } catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true if a visible FormBlackScreen other than except is on the device. An empty
        /// name gives false.
        /// </summary>
        private static bool IsAnyOtherBlackVisibleOnDevice(string deviceName, FormBlackScreen except)
        {
            if (string.IsNullOrEmpty(deviceName))
                return false;

            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;
                    if (!f.Visible) continue;

                    var other = f as FormBlackScreen;
                    if (other == null) continue;
                    if (object.ReferenceEquals(other, except)) continue;

                    string otherDev = "";
                    try { otherDev = other.GetDeviceNameSafe(); }
                    catch { otherDev = ""; }

                    if (string.Equals(otherDev, deviceName, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Returns the first visible FormBlackScreen on the device in OpenForms order, or null.
        /// </summary>
        private static FormBlackScreen FindAnyVisibleBlackOnDevice(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
                return null;

            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;
                    if (!f.Visible) continue;

                    var bs = f as FormBlackScreen;
                    if (bs == null) continue;

                    string dev = "";
                    try { dev = bs.GetDeviceNameSafe(); }
                    catch { dev = ""; }

                    if (string.Equals(dev, deviceName, StringComparison.OrdinalIgnoreCase))
                        return bs;
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Lookup order: a visible black screen on the device, then the manual registry, then any
        /// FormBlackScreen on the device whether visible or not. An empty name gives null.
        /// </summary>
        private static FormBlackScreen FindAnyBlackOnDevice_UserFunc(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
                return null;

            try
            {
                var visible = FindAnyVisibleBlackOnDevice(deviceName);
                if (visible != null && !visible.IsDisposed)
                    return visible;
            }
            catch { }

            try
            {
                lock (_manualLock)
                {
                    FormBlackScreen bs;
                    if (_manualByDevice.TryGetValue(deviceName, out bs) && bs != null && !bs.IsDisposed)
                        return bs;
                }
            }
            catch { }

            try
            {
                Form[] all = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray();

                for (int i = 0; i < all.Length; i++)
                {
                    var f = all[i] as FormBlackScreen;
                    if (f == null || f.IsDisposed)
                        continue;

                    string dev = "";
                    try { dev = f.GetDeviceNameSafe(); }
                    catch { dev = ""; }

                    if (string.Equals(dev, deviceName, StringComparison.OrdinalIgnoreCase))
                        return f;
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Null-tolerant device name; an empty string stands for no name everywhere in this class.
        /// </summary>
        private static string SafeDeviceName(Screen s)
        {
            try { return s?.DeviceName ?? ""; }
            catch { return ""; }
        }

        /// <summary>
        /// Tries the cached name first, then AttachedScreen, then the first screen whose bounds
        /// intersect the form's bounds. A form spanning two screens takes the first one in
        /// AllScreens order. Returns an empty string when nothing matches.
        /// </summary>
        private string GetDeviceNameSafe()
        {
            try
            {
                if (!string.IsNullOrEmpty(_attachedDeviceName))
                    return _attachedDeviceName;

                if (AttachedScreen != null && !string.IsNullOrEmpty(AttachedScreen.DeviceName))
                    return AttachedScreen.DeviceName;

                var formBounds = this.Bounds;

                foreach (var s in Screen.AllScreens)
                {
                    try
                    {
                        if (s == null) continue;
                        if (s.Bounds.IntersectsWith(formBounds))
                            return s.DeviceName ?? "";
                    }
                    catch { }
                }
            }
            catch { }

            return "";
        }

        /// <summary>
        /// Sends the panels on this device to the back without closing them, and only while both
        /// this form and the panel are visible. A panel's device is its TargetScreen, or else the
        /// screen the panel is on.
        /// </summary>
        private void TrySendMonitorPanelToBackForThisDevice_UserFunc()
        {
            if (IsSystemPowerTransitionActive_UserFunc())
                return;

            if (!CanUseExternalMonitorForms_UserFunc())
                return;

            string dev = GetDeviceNameSafe();
            if (string.IsNullOrEmpty(dev))
                return;

            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;

                    var panel = f as FormMonitorPanel;
                    if (panel == null) continue;

                    string panelDev = "";
                    try
                    {
                        panelDev = panel.TargetScreen?.DeviceName ?? Screen.FromControl(panel)?.DeviceName ?? "";
                    }
                    catch
                    {
                        panelDev = "";
                    }

                    if (!string.Equals(panelDev, dev, StringComparison.OrdinalIgnoreCase))
                        continue;

                    try
                    {
                        if (this.Visible && panel.Visible)
                        {
                            panel.ForceSendToBackByBlackScreen();
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// MonitorPanelManager is asked first to close the panel by device name. Only when the
        /// manager is null or the call throws are matching panels closed directly, with
        /// AllowCloseOnce called before Close.
        /// </summary>
        private static void TryHideMonitorPanelForDevice(string deviceName)
        {
            if (IsSystemPowerTransitionActive_UserFunc())
                return;

            if (!CanUseExternalMonitorForms_UserFunc())
                return;

            if (string.IsNullOrEmpty(deviceName))
                return;

            try
            {
                var mgr = MonitorPanelManager.Instance;
                if (mgr != null)
                {
                    mgr.ClosePanelByDeviceName_UserFunc(deviceName);
                    return;
                }
            }
            catch { }

            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;

                    var panel = f as FormMonitorPanel;
                    if (panel == null) continue;

                    string panelDev = "";
                    try
                    {
                        panelDev = panel.TargetScreen?.DeviceName ?? Screen.FromControl(panel)?.DeviceName ?? "";
                    }
                    catch { panelDev = ""; }

                    if (!string.Equals(panelDev, deviceName, StringComparison.OrdinalIgnoreCase))
                        continue;

                    try { panel.AllowCloseOnce(); } catch { }
                    try { panel.Close(); } catch { }
                    try { panel.Dispose(); } catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// With force, ForceShowByBlackDismiss is called on each matching panel; otherwise the
        /// panel gets Show, BringToFront and Refresh. Panels whose screen is primary are skipped
        /// and do not count. If no matching panel exists, MonitorPanelManager is asked to rebuild
        /// and show one for the device.
        /// </summary>
        private static void TryShowMonitorPanelForDevice(string deviceName, bool force)
        {
            if (IsSystemPowerTransitionActive_UserFunc())
                return;

            if (!CanUseExternalMonitorForms_UserFunc())
                return;

            if (!IsExternalModeAvailableNow())
                return;

            if (string.IsNullOrEmpty(deviceName))
                return;

            bool panelExists = false;

            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;

                    var panel = f as FormMonitorPanel;
                    if (panel == null) continue;

                    string panelDev = "";
                    try
                    {
                        panelDev = panel.TargetScreen?.DeviceName ?? Screen.FromControl(panel)?.DeviceName ?? "";
                    }
                    catch { panelDev = ""; }

                    if (!string.Equals(panelDev, deviceName, StringComparison.OrdinalIgnoreCase))
                        continue;

                    try
                    {
                        var targetScreen = panel.TargetScreen ?? Screen.FromControl(panel);
                        if (targetScreen == null || targetScreen.Primary)
                            continue;
                    }
                    catch { }

                    panelExists = true;

                    if (force)
                    {
                        try
                        {
                            panel.ForceShowByBlackDismiss();
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            if (!panel.Visible)
                                panel.Show();

                            panel.BringToFront();
                            panel.Refresh();
                        }
                        catch { }
                    }
                }
            }
            catch { }

            if (!panelExists)
            {
                try
                {
                    MonitorPanelManager.Instance?.RebuildAndForceShowPanelByDeviceName_UserFunc(deviceName);
                }
                catch { }
            }
        }

        /// <summary>
        /// Public form of IsAnyOtherBlackVisibleOnDevice that excludes no form.
        /// </summary>
        public static bool IsAnyBlackScreenVisibleOnDevice(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
                return false;

            try
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;
                    if (!f.Visible) continue;

                    if (!(f is FormBlackScreen bs))
                        continue;

                    string dev = "";
                    try { dev = bs.GetDeviceNameSafe(); }
                    catch { dev = ""; }

                    if (string.Equals(dev, deviceName, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch { }

            return false;
        }

        private static void HideAllVisibleBlackScreensAndRestorePanels()
        {
            try
            {
                // OpenForms is copied first because a panel rebuilt for a device is added to it
                // during the loop.
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Each Hide also runs VisibleChanged's restore logic. The forced call below
                    // then restores the panel even when that logic stopped early, for example
                    // while _systemEnding or _sleepWaitMode is set.
                    if (f == null || f.IsDisposed) continue;
                    if (!f.Visible) continue;

                    if (!(f is FormBlackScreen bs))
                        continue;

                    try { bs.TopMost = false; } catch { }
                    try { bs.Hide(); } catch { }

                    try
                    {
                        TryShowMonitorPanelForDevice(bs.GetDeviceNameSafe(), force: true);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets _systemEnding first, so the hides below do not restore panels. It then disables and
        /// hides every black screen and hides every monitor panel, without closing either.
        /// </summary>
        private static void HideAllPanelsAndBlackScreensForSystem()
        {
            try
            {
                _systemEnding = true;

                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f == null || f.IsDisposed) continue;

                    var bs = f as FormBlackScreen;
                    if (bs != null)
                    {
                        try { bs._disabledByPolicy = true; } catch { }
                        try { bs.TopMost = false; } catch { }
                        try { bs.StopFrontTimer(); } catch { }
                        try { bs.StopLocalTimers(); } catch { }
                        try { if (bs.Visible) bs.Hide(); } catch { }
                        continue;
                    }

                    var panel = f as FormMonitorPanel;
                    if (panel != null)
                    {
                        try { panel.TopMost = false; } catch { }
                        try { if (panel.Visible) panel.Hide(); } catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// In sleep-wait-like mode, it stops the timers, hides the clock and shows
        /// _sleepWaitStatusText. Otherwise it sets the default status text and, if the clock is
        /// visible, the current time in 24-hour HH:mm:ss form.
        /// </summary>
        private void UpdateClockTextIfVisible()
        {
            if (IsDisposed) return;

            if (IsSleepWaitLikeMode_UserFunc())
            {
                try { StopLocalTimers(); } catch { }
                try { StopFrontTimer(); } catch { }

                try
                {
                    ClockLabel.Visible = false;
                }
                catch { }

                try
                {
                    StatusLabel.Text = _sleepWaitStatusText ?? StatusText_SleepWait;
                }
                catch { }

                return;
            }

            if (IsSleepWaitLikeMode_UserFunc())
                StatusLabel.Text = StatusText_SleepWait;
            else
                StatusLabel.Text = StatusText_Default;

            if (!ClockLabel.Visible) return;

            ClockLabel.Text = DateTime.Now.ToString("HH:mm:ss");
        }

        #region プレビュー・・・

        /// <summary>
        /// Before a handle exists, only the field is set, and ApplyClockFontSize picks it up when
        /// the form is shown. With a handle, the preset is applied on the form's thread, queued
        /// when the call comes from elsewhere.
        /// </summary>
        public void SetClockSizePresetSafe(ClockSizePreset preset)
        {
            if (IsDisposed) return;

            if (!IsHandleCreated)
            {
                _clockSizePreset = preset;
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke((Action)(() => SetClockSizePresetInternal(preset)));
            }
            else
            {
                SetClockSizePresetInternal(preset);
            }
        }

        /// <summary>
        /// Stores the preset, refits the font, refreshes the text, and clamps and lays out the
        /// group in that order, because each step uses the label sizes the previous step set.
        /// </summary>
        private void SetClockSizePresetInternal(ClockSizePreset preset)
        {
            if (IsDisposed) return;

            _clockSizePreset = preset;

            ApplyClockFontSize();
            UpdateClockTextIfVisible();
            ClampGroupToSafeArea();
            ApplyGroupLayout(_groupTopLeft);
        }

        /// <summary>
        /// Applies to every FormBlackScreen in OpenForms, hidden ones included.
        /// </summary>
        public static void ApplyClockSizePresetToAllOpenForms(ClockSizePreset preset)
        {
            foreach (Form f in System.Windows.Forms.Application.OpenForms)
            {
                if (f is FormBlackScreen bs && !bs.IsDisposed)
                    bs.SetClockSizePresetSafe(preset);
            }
        }

        /// <summary>
        /// Binary search for the largest point size at which the sample fits the client area minus
        /// margins, then scaled for the preset. Example: a 1920×1080 client gives hi = min(220,
        /// 1080 × 0.35 = 378) = 220, so the search runs between 12 and 220 pt; a result of 200 pt
        /// gives Medium 144 pt and Small 108 pt. An empty size or None returns 0, which
        /// ApplyClockFontSize takes as a hidden clock.
        /// </summary>
        public static float GetClockFontSize(
            Size clientSize,
            ClockSizePreset preset = ClockSizePreset.Large,
            int marginPx = 12,
            float minPt = 12f,
            float maxPt = 220f,
            string fontFamily = "Segoe UI")
        {
            if (clientSize.Width <= 0 || clientSize.Height <= 0) return 0f;
            if (preset == ClockSizePreset.None) return 0f;

            // A fixed sample in the HH:mm:ss shape, so the fitted size does not change with the
            // current time.
            string measureText = "88:88:88";

            int targetWidth = Math.Max(1, clientSize.Width - marginPx * 2);
            int targetHeight = Math.Max(1, clientSize.Height - marginPx * 2);

            float hi = Math.Min(maxPt, Math.Max(minPt, clientSize.Height * 0.35f));
            float lo = minPt;

            // Ten halvings narrow the range to about (hi - lo) / 1024. lo only moves up when a
            // size fits, so if even minPt does not fit, the result stays at minPt.
            for (int i = 0; i < 10; i++)
            {
                float mid = (lo + hi) / 2f;

                using (var f = new Font(fontFamily, mid, FontStyle.Regular))
                {
                    var sz = TextRenderer.MeasureText(
                        measureText,
                        f,
                        new Size(int.MaxValue, int.MaxValue),
                        TextFormatFlags.NoPadding);

                    if (sz.Width <= targetWidth && sz.Height <= targetHeight)
                        lo = mid;
                    else
                        hi = mid;
                }
            }

            // Medium is 72% and Small 54% of Large, each at least minPt. The checks below keep
            // Small ≤ Medium ≤ Large when minPt raises the smaller ones.
            float large = Math.Max(minPt, Math.Min(lo, maxPt));
            float medium = Math.Max(minPt, large * 0.72f);
            float small = Math.Max(minPt, large * 0.54f);

            if (medium > large) medium = large;
            if (small > medium) small = medium;

            switch (preset)
            {
                case ClockSizePreset.Small:
                    return small;

                case ClockSizePreset.Medium:
                    return medium;

                case ClockSizePreset.Large:
                default:
                    return large;
            }
        }

        /// <summary>
        /// None is mapped to an empty size, so both conditions give 0 and hide the clock. A new
        /// font is made only when the size differs by 0.5 pt or more, and the old font is disposed
        /// after the label has switched to the new one.
        /// </summary>
        private void ApplyClockFontSize()
        {
            if (IsDisposed) return;

            float sizePt = GetClockFontSize(
                _clockSizePreset == ClockSizePreset.None ? Size.Empty : this.ClientSize,
                _clockSizePreset,
                MoveMarginPx,
                12f,
                220f,
                "Segoe UI");

            if (sizePt <= 0f)
            {
                ClockLabel.Visible = false;
                return;
            }

            ClockLabel.Visible = true;

            if (Math.Abs((ClockLabel.Font?.Size ?? 0f) - sizePt) < 0.5f)
                return;

            var newFont = new Font(StatusLabel.Font.FontFamily, sizePt, FontStyle.Regular);
            var oldFont = _clockFont;

            _clockFont = newFont;
            ClockLabel.Font = newFont;

            try { oldFont?.Dispose(); } catch { }
        }

        /// <summary>
        /// The group is as wide as the wider label and as tall as the clock height plus the 4 px
        /// gap plus the status height; with the clock hidden it is the status label alone. Example:
        /// a 400×120 clock and a 600×30 status give 600×154.
        /// </summary>
        private Size GetGroupPreferredSize()
        {
            var statusSize = StatusLabel.PreferredSize;

            if (!ClockLabel.Visible)
            {
                return new Size(statusSize.Width, statusSize.Height);
            }

            var clockSize = ClockLabel.PreferredSize;

            int w = Math.Max(clockSize.Width, statusSize.Width);
            int h = clockSize.Height + ClockGapPx + statusSize.Height;

            return new Size(w, h);
        }

        /// <summary>
        /// Centres each label horizontally within the group width, with the clock above the status
        /// line. Example: group at (100, 50), clock 400 wide, status 600 wide: the clock goes to x
        /// = 200, the status to x = 100, and the status top is 50 + clock height + 4.
        /// </summary>
        private void ApplyGroupLayout(Point groupTopLeft)
        {
            if (IsDisposed) return;

            var statusSize = StatusLabel.PreferredSize;

            if (!ClockLabel.Visible)
            {
                StatusLabel.Location = groupTopLeft;
                StatusLabel.BringToFront();
                return;
            }

            var clockSize = ClockLabel.PreferredSize;

            int groupWidth = Math.Max(clockSize.Width, statusSize.Width);

            int clockLeft = groupTopLeft.X + (groupWidth - clockSize.Width) / 2;
            int clockTop = groupTopLeft.Y;

            int statusLeft = groupTopLeft.X + (groupWidth - statusSize.Width) / 2;
            int statusTop = groupTopLeft.Y + clockSize.Height + ClockGapPx;

            ClockLabel.Location = new Point(clockLeft, clockTop);
            StatusLabel.Location = new Point(statusLeft, statusTop);

            ClockLabel.BringToFront();
            StatusLabel.BringToFront();
        }

        /// <summary>
        /// Queued with BeginInvoke, so it runs after pending layout and size changes. Without a
        /// handle BeginInvoke throws and the centring is skipped. The group is centred but kept at
        /// least 12 px from the left and top edges.
        /// </summary>
        private void CenterLabelsGroup()
        {
            if (IsDisposed) return;

            try
            {
                BeginInvoke((Action)(() =>
                {
                    if (IsDisposed) return;

                    UpdateClockTextIfVisible();

                    var groupSize = GetGroupPreferredSize();

                    int groupLeft = Math.Max(MoveMarginPx, (ClientSize.Width - groupSize.Width) / 2);
                    int groupTop = Math.Max(MoveMarginPx, (ClientSize.Height - groupSize.Height) / 2);

                    _groupTopLeft = new Point(groupLeft, groupTop);
                    ApplyGroupLayout(_groupTopLeft);
                }));
            }
            catch { }
        }

        /// <summary>
        /// Keeps _groupTopLeft between 12 px and the far edge minus 12 px minus the group size. An
        /// axis too small for that range is centred instead, but never below 0. Example: client
        /// width 800 and group width 600 give maxLeft = 188, so x = 250 becomes 188.
        /// </summary>
        private void ClampGroupToSafeArea()
        {
            var groupSize = GetGroupPreferredSize();

            int minLeft = MoveMarginPx;
            int minTop = MoveMarginPx;

            int maxLeft = ClientSize.Width - MoveMarginPx - groupSize.Width;
            int maxTop = ClientSize.Height - MoveMarginPx - groupSize.Height;

            if (maxLeft < minLeft)
            {
                _groupTopLeft.X = Math.Max(0, (ClientSize.Width - groupSize.Width) / 2);
            }
            else
            {
                _groupTopLeft.X = Math.Min(Math.Max(_groupTopLeft.X, minLeft), maxLeft);
            }

            if (maxTop < minTop)
            {
                _groupTopLeft.Y = Math.Max(0, (ClientSize.Height - groupSize.Height) / 2);
            }
            else
            {
                _groupTopLeft.Y = Math.Min(Math.Max(_groupTopLeft.Y, minTop), maxTop);
            }
        }

        /// <summary>
        /// Wrapper that checks visibility and mode, then runs the move on the form's thread.
        /// </summary>
        private void MoveLabelsRandomly()
        {
            if (IsDisposed) return;
            if (!Visible) return;

            if (IsSleepWaitLikeMode_UserFunc())
            {
                ApplySleepWaitModeToThis();
                return;
            }

            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke((Action)MoveLabelsRandomly);
                    return;
                }

                MoveLabelsRandomlyCore_UserFunc();
            }
            catch { }
        }

        /// <summary>
        /// Picks a random top-left uniformly within the safe area; Random.Next excludes its upper
        /// bound, hence the +1 so that maxLeft itself can be chosen. An axis without room is
        /// centred instead. Example: a 1920×1080 client and a 600×154 group give x in 12..1308 and
        /// y in 12..914.
        /// </summary>
        private void MoveLabelsRandomlyCore_UserFunc()
        {
            if (IsDisposed) return;
            if (!Visible) return;

            ApplyClockFontSize();
            UpdateClockTextIfVisible();

            var groupSize = GetGroupPreferredSize();

            int minLeft = MoveMarginPx;
            int minTop = MoveMarginPx;

            int maxLeft = ClientSize.Width - MoveMarginPx - groupSize.Width;
            int maxTop = ClientSize.Height - MoveMarginPx - groupSize.Height;

            int left = (maxLeft < minLeft) ? Math.Max(0, (ClientSize.Width - groupSize.Width) / 2) : _rng.Next(minLeft, maxLeft + 1);
            int top = (maxTop < minTop) ? Math.Max(0, (ClientSize.Height - groupSize.Height) / 2) : _rng.Next(minTop, maxTop + 1);

            _groupTopLeft = new Point(left, top);
            ApplyGroupLayout(_groupTopLeft);
        }

        #endregion

        #region メニュー操作

        /// <summary>
        /// Same dismissal as a plain double-click on this form.
        /// </summary>
        private void toolStripMenuItemDismissThis_Click(object sender, EventArgs e)
        {
            RaiseDismiss();
        }

        /// <summary>
        /// Same path as a Ctrl + left double-click: FormMain when available, otherwise every
        /// visible black screen plus FormBlack.
        /// </summary>
        private void toolStripMenuItemDismissAll_Click(object sender, EventArgs e)
        {
            try
            {
                if (FormMain.Instance != null && !FormMain.Instance.IsDisposed)
                {
                    FormMain.Instance.DismissAllBlackFormsByUser_UserFunc();
                    return;
                }
            }
            catch { }

            try { DismissAllVisibleBlackScreensByUser_UserFunc(this); } catch { }

            try { FormBlack.CloseFormBlack(); } catch { }
        }

        private void toolStripMenuItemCloseMenu_Click(object sender, EventArgs e)
        {
            try
            {
                contextMenuStrip1?.Close();
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Sets the window icon from the application resources when the form loads.
        /// </summary>
        private void FormBlackScreen_Load(object sender, EventArgs e)
        {
            Icon = AppManager.Properties.Resources.APL_ICON_002;
        }

        private System.ComponentModel.IContainer components = null;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItemDismissThis;
        private ToolStripMenuItem toolStripMenuItemDismissAll;
        private ToolStripSeparator toolStripSeparatorCloseMenu;
        private ToolStripMenuItem toolStripMenuItemCloseMenu;

        /// <summary>
        /// Disposes only the designer container, which holds the context menu; fonts and timers are
        /// released in FormClosed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the context menu (dismiss this display, dismiss all, a separator, close menu) and
        /// the base form properties. The constructor later overrides border, placement, colours and
        /// the label menus.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemDismissThis = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDismissAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorCloseMenu = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemCloseMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDismissThis,
            this.toolStripMenuItemDismissAll,
            this.toolStripSeparatorCloseMenu,
            this.toolStripMenuItemCloseMenu});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(336, 76);
            // 
            // toolStripMenuItemDismissThis
            // 
            this.toolStripMenuItemDismissThis.Name = "toolStripMenuItemDismissThis";
            this.toolStripMenuItemDismissThis.Size = new System.Drawing.Size(335, 22);
            this.toolStripMenuItemDismissThis.Text = "このディスプレイの液晶保護（黒画面）を解除する\u3000【黒画面の上でダブルクリック】";
            this.toolStripMenuItemDismissThis.Click += new System.EventHandler(this.toolStripMenuItemDismissThis_Click);
            // 
            // toolStripMenuItemDismissAll
            // 
            this.toolStripMenuItemDismissAll.Name = "toolStripMenuItemDismissAll";
            this.toolStripMenuItemDismissAll.Size = new System.Drawing.Size(335, 22);
            this.toolStripMenuItemDismissAll.Text = "すべてのディスプレイの液晶保護（黒画面）を解除する\u3000【黒画面の上で、Ctrl + ダブルクリック】";
            this.toolStripMenuItemDismissAll.Click += new System.EventHandler(this.toolStripMenuItemDismissAll_Click);
            // 
            // toolStripSeparatorCloseMenu
            // 
            this.toolStripSeparatorCloseMenu.Name = "toolStripSeparatorCloseMenu";
            this.toolStripSeparatorCloseMenu.Size = new System.Drawing.Size(332, 6);
            // 
            // toolStripMenuItemCloseMenu
            // 
            this.toolStripMenuItemCloseMenu.Name = "toolStripMenuItemCloseMenu";
            this.toolStripMenuItemCloseMenu.Size = new System.Drawing.Size(335, 22);
            this.toolStripMenuItemCloseMenu.Text = "メニューを閉じる";
            this.toolStripMenuItemCloseMenu.Click += new System.EventHandler(this.toolStripMenuItemCloseMenu_Click);
            // 
            // FormBlackScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Name = "FormBlackScreen";
            this.Text = "FormBlackScreen";
            this.Load += new System.EventHandler(this.FormBlackScreen_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Static engine that turns per-device idle time into screensaver forms. Low-level hooks
        /// stamp _lastActivityUtcTicks for the monitor under the cursor. A 500 ms WinForms timer
        /// creates one form per external device, shows it once that device has been idle for the
        /// configured minutes, and removes forms for devices that are gone. Form and timer work
        /// goes through SafeUiInvoke onto _uiInvoker's thread, and _lock guards the activity times
        /// and the visible-device set that the hook callbacks also touch.
        /// </summary>
        private static class ScreensaverEngine
        {
            private static System.Windows.Forms.Timer _uiTimer;
            /// <summary>
            /// Chosen in EnsureStarted. Until then SafeUiInvoke runs actions inline on the calling
            /// thread.
            /// </summary>
            private static Control _uiInvoker;

            private static readonly object _lock = new object();
            private static bool _initialized = false;

            /// <summary>
            /// One screensaver form per device name without regard to case. It is read and changed
            /// from the UI-thread paths without _lock.
            /// </summary>
            private static readonly Dictionary<string, FormBlackScreen> _ssForms =
                new Dictionary<string, FormBlackScreen>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Last activity per device, in UTC ticks of 100 ns. UiTick compares it with the
            /// configured idle time.
            /// </summary>
            private static readonly Dictionary<string, long> _lastActivityUtcTicks =
                new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Devices currently showing a screensaver form. The hooks do not stamp activity for
            /// them, so input on a shown screensaver does not count as activity; RaiseDismiss
            /// stamps the device through NotifyActivityOnDevice instead.
            /// </summary>
            private static readonly HashSet<string> _visibleDevices =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Mouse moves count at most once every 200 ms, which is 200 × 10,000 = 2,000,000
            /// ticks.
            /// </summary>
            private const int MoveThrottleMs = 200;

            /// <summary>
            /// Zero while the hook is not installed; TryInstallHooks installs only when both
            /// handles are zero.
            /// </summary>
            private static IntPtr _mouseHook = IntPtr.Zero;
            private static IntPtr _kbdHook = IntPtr.Zero;

            private delegate IntPtr LowLevelProc(int nCode, IntPtr wParam, IntPtr lParam);

            private const int WH_MOUSE_LL = 14;
            private const int WH_KEYBOARD_LL = 13;

            private const int WM_MOUSEMOVE = 0x0200;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_RBUTTONDOWN = 0x0204;
            private const int WM_MBUTTONDOWN = 0x0207;
            private const int WM_MOUSEWHEEL = 0x020A;
            private const int WM_XBUTTONDOWN = 0x020B;
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_SYSKEYDOWN = 0x0104;

            /// <summary>
            /// The delegates are kept in static fields so the garbage collector does not collect
            /// them while native code still holds the callbacks.
            /// </summary>
            private static LowLevelProc _mouseProc;
            private static LowLevelProc _kbdProc;

            /// <summary>
            /// Time of the last counted mouse move, used by the 200 ms throttle.
            /// </summary>
            private static long _lastMoveUpdateUtcTicks = 0;

            [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
            private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelProc lpfn, IntPtr hMod, uint dwThreadId);

            [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
            private static extern bool UnhookWindowsHookEx(IntPtr hhk);

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

            [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            private static extern IntPtr GetModuleHandle(string lpModuleName);

            [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
            private static extern bool GetCursorPos(out POINT lpPoint);

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
            private struct POINT
            {
                public int X;
                public int Y;
            }

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

            private const uint MONITOR_DEFAULTTONEAREST = 0x00000002;

            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
            private struct RECT
            {
                public int left, top, right, bottom;
            }

            /// <summary>
            /// Receives GetMonitorInfo's result; szDevice is a 32-character buffer that holds the
            /// monitor's device name.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential,
                CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            private struct MONITORINFOEX
            {
                public uint cbSize;
                public RECT rcMonitor;
                public RECT rcWork;
                public uint dwFlags;
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
                public string szDevice;
            }

            [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFOEX lpmi);

            /// <summary>
            /// Empties the visible-device set, so the hooks stamp activity for every device again.
            /// </summary>
            internal static void ClearVisibleDevicesCache_UserFunc()
            {
                try
                {
                    lock (_lock)
                        _visibleDevices.Clear();
                }
                catch { }
            }

            /// <summary>
            /// Returns the devices whose screensaver form is visible now, for
            /// RestoreVisibleScreensaverDevicesAfterDisplayOn_UserFunc to use later. _ssForms is
            /// read without the lock.
            /// </summary>
            internal static HashSet<string> SnapshotVisibleScreensaverDevicesForDisplayOff_UserFunc()
            {
                var snapshot = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                try
                {
                    foreach (var kv in _ssForms)
                    {
                        var form = kv.Value;
                        if (form == null) continue;
                        if (form.IsDisposed) continue;

                        if (form.Visible)
                            snapshot.Add(kv.Key);
                    }
                }
                catch { }

                return snapshot;
            }

            /// <summary>
            /// Shows screensaver forms again only for devices in the snapshot. It requires that
            /// sleep-wait is off, external mode is available, and the screensaver setting is
            /// enabled with a positive minute count. Each restored device gets its activity time
            /// set to now and is added to the visible set.
            /// </summary>
            internal static bool RestoreVisibleScreensaverDevicesAfterDisplayOn_UserFunc(ICollection<string> restoreDevices)
            {
                if (restoreDevices == null || restoreDevices.Count <= 0)
                    return false;

                if (FormBlackScreen._sleepWaitMode)
                    return false;

                if (!FormBlackScreen.IsExternalModeAvailableNow())
                    return false;

                bool enabled;
                int minutes;

                if (!GetScreensaverSetting(out enabled, out minutes))
                    return false;

                if (!enabled || minutes <= 0)
                    return false;

                bool restoredAny = false;

                SafeUiInvoke(() =>
                {
                    try { FormBlackScreen.SyncDefaultClockSizePresetFromSettings_UserFunc(false); } catch { }
                    // EnsureStarted runs before the forms are synced, so the timer and hooks are
                    // in place when the restored forms appear.
                    try { EnsureStarted(); } catch { }

                    try
                    {
                        SyncScreensaverFormsToCurrentExternalScreens();
                    }
                    catch { }

                    long now = DateTime.UtcNow.Ticks;

                    foreach (var screen in Screen.AllScreens)
                    {
                        if (!FormBlackScreen.IsTargetExternalScreen(screen))
                            continue;

                        string device = FormBlackScreen.SafeDeviceName(screen);
                        if (string.IsNullOrEmpty(device))
                            continue;

                        if (!restoreDevices.Contains(device))
                            continue;

                        FormBlackScreen form;
                        if (!_ssForms.TryGetValue(device, out form))
                            continue;
                        if (form == null || form.IsDisposed)
                            continue;

                        try { form._disabledByPolicy = false; } catch { }
                        try { form._isScreensaverControlled = true; } catch { }
                        try { form.AttachScreen(screen); } catch { }

                        try
                        {
                            form.SetClockSizePresetSafe(FormBlackScreen.GetDefaultClockSizePreset());
                        }
                        catch { }

                        try { form.ShowOnScreen(screen); } catch { }

                        lock (_lock)
                        {
                            _lastActivityUtcTicks[device] = now;
                            _visibleDevices.Add(device);
                        }

                        restoredAny = true;
                    }
                });

                return restoredAny;
            }

            /// <summary>
            /// Stops the tick, then hides, closes and disposes every screensaver form, empties all
            /// engine state and removes the hooks. Panels are not restored.
            /// </summary>
            internal static void StopEngineAndDisposeAll_NoRestorePanels_UserFunc()
            {
                SafeUiInvoke(() =>
                {
                    try
                    {
                        if (_uiTimer != null)
                        {
                            _uiTimer.Stop();
                            _uiTimer.Dispose();
                            _uiTimer = null;
                        }
                    }
                    catch { }

                    try
                    {
                        foreach (var kv in _ssForms)
                        {
                            var form = kv.Value;
                            if (form == null) continue;
                            if (form.IsDisposed) continue;

                            try { form.TopMost = false; } catch { }
                            try { if (form.Visible) form.Hide(); } catch { }
                            try { form.Close(); } catch { }
                            try { form.Dispose(); } catch { }
                        }

                        _ssForms.Clear();
                    }
                    catch { }

                    try
                    {
                        lock (_lock)
                        {
                            _visibleDevices.Clear();
                            _lastActivityUtcTicks.Clear();
                        }
                    }
                    catch { }

                    try { TryUninstallHooks(); } catch { }
                });
            }

            /// <summary>
            /// Subscribes once per process. A display change evaluates the policy again, and
            /// session ending, suspend and application exit stop everything for the system. The
            /// policy is then evaluated once right away.
            /// </summary>
            internal static void InitializeGlobalWatchOnce()
            {
                lock (_lock)
                {
                    if (_initialized)
                        return;

                    _initialized = true;

                    try
                    {
                        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += (_, __) =>
                        {
                            try { TryAutoStartOrStopByPolicy(); } catch { }
                        };
                    }
                    catch { }

                    try
                    {
                        Microsoft.Win32.SystemEvents.SessionEnding += (_, __) =>
                        {
                            try { StopAllForSystem(); } catch { }
                        };
                    }
                    catch { }

                    try
                    {
                        Microsoft.Win32.SystemEvents.PowerModeChanged += (_, e) =>
                        {
                            // Only Suspend is handled here; other power modes leave the engine as
                            // it is.
                            if (e.Mode == Microsoft.Win32.PowerModes.Suspend)
                            {
                                try { StopAllForSystem(); } catch { }
                            }
                        };
                    }
                    catch { }

                    try
                    {
                        Application.ApplicationExit += (_, __) =>
                        {
                            try { StopAllForSystem(); } catch { }
                        };
                    }
                    catch { }

                    try
                    {
                        TryAutoStartOrStopByPolicy();
                    }
                    catch { }
                }
            }

            /// <summary>
            /// Decision order: a display-off pause or sleep-wait stops the timer and hooks but
            /// leaves the forms; no external mode leads to a full system stop; an unreadable or
            /// disabled setting, or zero minutes, stops the engine and restores panels; otherwise
            /// the engine starts.
            /// </summary>
            internal static void TryAutoStartOrStopByPolicy()
            {
                if (FormBlackScreen._displayPowerOffPause)
                {
                    StopEngine_NoTouchVisibleBlacks();
                    return;
                }

                if (FormBlackScreen._sleepWaitMode)
                {
                    StopEngine_NoTouchVisibleBlacks();
                    return;
                }

                if (!IsExternalModeAvailableNow())
                {
                    StopByPolicy_SingleOrInternal();
                    return;
                }

                // External mode is available again, so the system-ending flag of a policy stop no
                // longer keeps dismisses from restoring panels.
                FormBlackScreen._systemEnding = false;

                bool enabled;
                int minutes;

                if (!GetScreensaverSetting(out enabled, out minutes))
                {
                    StopEngine_KeepPanels();
                    return;
                }

                if (!enabled || minutes <= 0)
                {
                    StopEngine_KeepPanels();
                    return;
                }

                EnsureStarted();
            }

            /// <summary>
            /// A policy stop and a system stop share one path, which also hides the monitor panels
            /// and sets _systemEnding.
            /// </summary>
            internal static void StopByPolicy_SingleOrInternal()
            {
                try { StopAllForSystem(); } catch { }
            }

            /// <summary>
            /// Stamps every current external device as active now. With hideVisibleScreensavers, it
            /// also hides each screensaver form, force-shows that device's panel and empties the
            /// visible set. Does nothing at all without external mode.
            /// </summary>
            internal static void ResetIdleAllToNow(bool hideVisibleScreensavers)
            {
                if (!FormBlackScreen.IsExternalModeAvailableNow())
                    return;

                long now = DateTime.UtcNow.Ticks;

                lock (_lock)
                {
                    foreach (var screen in Screen.AllScreens)
                    {
                        if (!FormBlackScreen.IsTargetExternalScreen(screen))
                            continue;

                        string device = FormBlackScreen.SafeDeviceName(screen);
                        if (string.IsNullOrEmpty(device)) continue;

                        _lastActivityUtcTicks[device] = now;
                    }
                }

                if (hideVisibleScreensavers)
                {
                    SafeUiInvoke(() =>
                    {
                        foreach (var kv in _ssForms)
                        {
                            var form = kv.Value;
                            if (form == null) continue;
                            if (form.IsDisposed) continue;

                            try
                            {
                                if (form.Visible)
                                    form.Hide();
                            }
                            catch { }

                            // Runs for every registered device, including those whose form was
                            // already hidden, so each of those panels is shown too.
                            FormBlackScreen.TryShowMonitorPanelForDevice(kv.Key, force: true);
                        }

                        lock (_lock)
                        {
                            _visibleDevices.Clear();
                        }
                    });
                }
            }

            /// <summary>
            /// Stamps one device as active now. An empty name is ignored.
            /// </summary>
            internal static void NotifyActivityOnDevice(string deviceName)
            {
                if (string.IsNullOrEmpty(deviceName))
                    return;

                lock (_lock)
                {
                    _lastActivityUtcTicks[deviceName] = DateTime.UtcNow.Ticks;
                }
            }

            /// <summary>
            /// Starts once: picks a UI invoker, installs the hooks and queues creation of the 500
            /// ms timer, seeding missing activity times with now so a newly seen device waits a
            /// full idle period. If no form has a handle yet, it returns and a later call tries
            /// again. The inner null check covers a second call that arrives before the queued
            /// creation has run.
            /// </summary>
            private static void EnsureStarted()
            {
                lock (_lock)
                {
                    if (_uiTimer != null)
                        return;

                    _uiInvoker = PickUiInvoker();
                    if (_uiInvoker == null) return;

                    TryInstallHooks();

                    SafeUiInvoke(() =>
                    {
                        if (_uiTimer != null)
                            return;

                        _uiTimer = new System.Windows.Forms.Timer();
                        _uiTimer.Interval = 500;
                        _uiTimer.Tick += (_, __) => UiTick();
                        _uiTimer.Start();

                        long now = DateTime.UtcNow.Ticks;

                        foreach (var screen in Screen.AllScreens)
                        {
                            if (!FormBlackScreen.IsTargetExternalScreen(screen))
                                continue;

                            string device = FormBlackScreen.SafeDeviceName(screen);
                            if (string.IsNullOrEmpty(device)) continue;

                            if (!_lastActivityUtcTicks.ContainsKey(device))
                                _lastActivityUtcTicks[device] = now;
                        }
                    });
                }
            }

            /// <summary>
            /// Same choice as the outer class: the first open form that is not disposed and has a
            /// handle.
            /// </summary>
            private static Control PickUiInvoker()
            {
                try
                {
                    foreach (Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        if (f == null || f.IsDisposed) continue;
                        if (!f.IsHandleCreated) continue;
                        return f;
                    }
                }
                catch { }

                return null;
            }

            /// <summary>
            /// When an invoker exists, the action is always queued with BeginInvoke, even from the
            /// invoker's own thread, so it runs later. Without an invoker, or if BeginInvoke
            /// throws, it runs inline.
            /// </summary>
            private static void SafeUiInvoke(Action action)
            {
                try
                {
                    if (_uiInvoker != null && !_uiInvoker.IsDisposed && _uiInvoker.IsHandleCreated)
                    {
                        _uiInvoker.BeginInvoke(action);
                        return;
                    }
                }
                catch { }

                try { action(); } catch { }
            }

            /// <summary>
            /// Per external device, the tick skips a missing or already visible form and shows the
            /// form once the last activity is older than the idle time. Example: 5 minutes gives
            /// idleTicks = 5 × 600,000,000 = 3,000,000,000, since a minute is 600,000,000 ticks of
            /// 100 ns.
            /// </summary>
            private static void UiTick()
            {
                try
                {
                    if (FormBlackScreen._displayPowerOffPause)
                        return;

                    if (FormBlackScreen._sleepWaitMode)
                    {
                        StopEngine_NoTouchVisibleBlacks();
                        return;
                    }

                    if (!FormBlackScreen.IsExternalModeAvailableNow())
                    {
                        StopAllForSystem();
                        return;
                    }

                    bool enabled;
                    int minutes;

                    if (!GetScreensaverSetting(out enabled, out minutes))
                    {
                        StopEngine_KeepPanels();
                        return;
                    }

                    if (!enabled || minutes <= 0)
                    {
                        StopEngine_KeepPanels();
                        return;
                    }

                    SyncScreensaverFormsToCurrentExternalScreens();

                    // The cache is refreshed before the loop so it reflects current visibility,
                    // and again after it so newly shown devices stop receiving hook stamps.
                    RefreshVisibleDevicesCache();

                    long now = DateTime.UtcNow.Ticks;
                    long idleTicks = (long)minutes * 600000000L;

                    foreach (var screen in Screen.AllScreens)
                    {
                        if (!FormBlackScreen.IsTargetExternalScreen(screen))
                            continue;

                        string device = FormBlackScreen.SafeDeviceName(screen);
                        if (string.IsNullOrEmpty(device)) continue;

                        FormBlackScreen ss;
                        if (!_ssForms.TryGetValue(device, out ss))
                            continue;

                        if (ss == null || ss.IsDisposed)
                            continue;

                        if (ss.Visible)
                            continue;

                        long last;
                        lock (_lock)
                        {
                            // A device without a stored time gets now, so it waits a full idle
                            // period before its first screensaver.
                            if (!_lastActivityUtcTicks.TryGetValue(device, out last))
                            {
                                last = now;
                                _lastActivityUtcTicks[device] = last;
                            }
                        }

                        if (now - last >= idleTicks)
                        {
                            ShowScreensaverOnScreen(ss, screen);
                        }
                    }

                    RefreshVisibleDevicesCache();
                }
                catch { }
            }

            /// <summary>
            /// Skips the device if any black screen, manual or screensaver, is already visible on
            /// it. Otherwise it applies the clock size from settings and shows the form through
            /// ShowOnScreen, which shows nothing while the monitor panel feature is off.
            /// </summary>
            private static void ShowScreensaverOnScreen(FormBlackScreen form, Screen screen)
            {
                try
                {
                    if (form == null || form.IsDisposed)
                        return;

                    if (!FormBlackScreen.IsTargetExternalScreen(screen))
                        return;

                    FormBlackScreen.SyncDefaultClockSizePresetFromSettings_UserFunc(false);

                    try
                    {
                        if (FormBlackScreen.FindAnyVisibleBlackOnDevice(FormBlackScreen.SafeDeviceName(screen)) != null)
                            return;
                    }
                    catch { }

                    try
                    {
                        form.SetClockSizePresetSafe(FormBlackScreen.GetDefaultClockSizePreset());
                    }
                    catch { }

                    form._isScreensaverControlled = true;
                    form.AttachScreen(screen);
                    form.ShowOnScreen(screen);
                }
                catch { }
            }

            /// <summary>
            /// Creates a screensaver form keyed "Screensaver|" plus the device for each external
            /// device without one, and reattaches forms whose bounds no longer match. Forms for
            /// devices that are no longer external are closed and dropped along with their activity
            /// and visibility state, and their panel is force-shown.
            /// </summary>
            private static void SyncScreensaverFormsToCurrentExternalScreens()
            {
                foreach (var screen in Screen.AllScreens)
                {
                    if (!FormBlackScreen.IsTargetExternalScreen(screen))
                        continue;

                    string device = FormBlackScreen.SafeDeviceName(screen);
                    if (string.IsNullOrEmpty(device))
                        continue;

                    FormBlackScreen form;
                    if (_ssForms.TryGetValue(device, out form) && form != null && !form.IsDisposed)
                    {
                        try
                        {
                            if (form.AttachedScreen == null || form.Bounds != screen.Bounds)
                                form.AttachScreen(screen);
                        }
                        catch { }
                    }
                    else
                    {
                        FormBlackScreen.SyncDefaultClockSizePresetFromSettings_UserFunc(false);

                        var newForm = new FormBlackScreen("Screensaver|" + device);

                        try
                        {
                            newForm.SetClockSizePresetSafe(FormBlackScreen.GetDefaultClockSizePreset());
                        }
                        catch { }

                        newForm._isScreensaverControlled = true;
                        newForm.AttachScreen(screen);

                        _ssForms[device] = newForm;

                        long now = DateTime.UtcNow.Ticks;

                        lock (_lock)
                        {
                            if (!_lastActivityUtcTicks.ContainsKey(device))
                                _lastActivityUtcTicks[device] = now;
                        }
                    }
                }

                var currentExternalDevices = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                foreach (var screen in Screen.AllScreens)
                {
                    if (!FormBlackScreen.IsTargetExternalScreen(screen))
                        continue;

                    string device = FormBlackScreen.SafeDeviceName(screen);
                    if (!string.IsNullOrEmpty(device))
                        currentExternalDevices.Add(device);
                }

                // Obsolete keys are collected first and removed afterwards, because a Dictionary
                // cannot be changed while it is enumerated.
                var obsolete = new List<string>();

                foreach (var kv in _ssForms)
                {
                    if (!currentExternalDevices.Contains(kv.Key))
                        obsolete.Add(kv.Key);
                }

                foreach (var device in obsolete)
                {
                    FormBlackScreen form;
                    if (_ssForms.TryGetValue(device, out form))
                    {
                        try
                        {
                            if (form != null && !form.IsDisposed)
                            {
                                try { form.TopMost = false; } catch { }
                                try { form.Hide(); } catch { }
                                try { form.Close(); } catch { }
                            }
                        }
                        catch { }
                    }

                    _ssForms.Remove(device);

                    lock (_lock)
                    {
                        _lastActivityUtcTicks.Remove(device);
                        _visibleDevices.Remove(device);
                    }

                    FormBlackScreen.TryShowMonitorPanelForDevice(device, true);
                }
            }

            /// <summary>
            /// Rebuilds the visible-device set from the screensaver forms' current Visible state,
            /// under the lock the hooks also take.
            /// </summary>
            private static void RefreshVisibleDevicesCache()
            {
                lock (_lock)
                {
                    _visibleDevices.Clear();

                    foreach (var kv in _ssForms)
                    {
                        var form = kv.Value;
                        if (form == null) continue;
                        if (form.IsDisposed) continue;

                        if (form.Visible)
                            _visibleDevices.Add(kv.Key);
                    }
                }
            }

            /// <summary>
            /// Returns false only if reading the settings throws; both outputs are then false and
            /// 0.
            /// </summary>
            private static bool GetScreensaverSetting(out bool enabled, out int minutes)
            {
                enabled = false;
                minutes = 0;

                try
                {
                    enabled = GlobalObject_002.Instance.SerializeVar.FormOption_cbUseFormBlackScreenAsScreensaver_Flag;
                    minutes = GlobalObject_002.Instance.SerializeVar.FormOption_numericUpDown_For_FormBlackScreen;
                    return true;
                }
                catch
                {
                    enabled = false;
                    minutes = 0;
                    return false;
                }
            }

            /// <summary>
            /// Stops the timer, hides every screensaver form, force-shows each device's panel,
            /// clears the visible set and removes the hooks. The forms and activity times are kept
            /// for a later start.
            /// </summary>
            private static void StopEngine_KeepPanels()
            {
                SafeUiInvoke(() =>
                {
                    try
                    {
                        if (_uiTimer != null)
                        {
                            _uiTimer.Stop();
                            _uiTimer.Dispose();
                            _uiTimer = null;
                        }
                    }
                    catch { }

                    foreach (var kv in _ssForms)
                    {
                        var ss = kv.Value;
                        if (ss == null) continue;
                        if (ss.IsDisposed) continue;

                        try { ss.TopMost = false; } catch { }
                        try { if (ss.Visible) ss.Hide(); } catch { }

                        FormBlackScreen.TryShowMonitorPanelForDevice(kv.Key, true);
                    }

                    lock (_lock)
                        _visibleDevices.Clear();

                    TryUninstallHooks();
                });
            }

            /// <summary>
            /// _ssForms and the activity times stay intact, so EnsureStarted can resume with them.
            /// </summary>
            internal static void StopEngine_NoTouchVisibleBlacks()
            {
                SafeUiInvoke(() =>
                {
                    try
                    {
                        if (_uiTimer != null)
                        {
                            _uiTimer.Stop();
                            _uiTimer.Dispose();
                            _uiTimer = null;
                        }
                    }
                    catch { }

                    // ここでは黒画面を Hide しない。
                    // 外部モニタ用ブラック表示エクステンダーを維持する。

                    try { TryUninstallHooks(); } catch { }

                    try
                    {
                        lock (_lock)
                            _visibleDevices.Clear();
                    }
                    catch { }
                });
            }

            /// <summary>
            /// Hides the engine's own forms, then HideAllPanelsAndBlackScreensForSystem sets
            /// _systemEnding and hides every black screen and panel. TryAutoStartOrStopByPolicy
            /// clears _systemEnding again once external mode returns.
            /// </summary>
            private static void StopAllForSystem()
            {
                SafeUiInvoke(() =>
                {
                    try
                    {
                        if (_uiTimer != null)
                        {
                            _uiTimer.Stop();
                            _uiTimer.Dispose();
                            _uiTimer = null;
                        }
                    }
                    catch { }

                    foreach (var kv in _ssForms)
                    {
                        var ss = kv.Value;
                        if (ss == null) continue;
                        if (ss.IsDisposed) continue;

                        try { ss.TopMost = false; } catch { }
                        try { if (ss.Visible) ss.Hide(); } catch { }
                    }

                    lock (_lock)
                        _visibleDevices.Clear();

                    TryUninstallHooks();

                    try { FormBlackScreen.HideAllPanelsAndBlackScreensForSystem(); }
                    catch { }
                });
            }

            /// <summary>
            /// Installs global low-level mouse and keyboard hooks (thread id 0) with the process's
            /// module handle. Does nothing if either hook is already installed. A failed
            /// SetWindowsHookEx leaves that handle at zero.
            /// </summary>
            private static void TryInstallHooks()
            {
                try
                {
                    if (_mouseHook != IntPtr.Zero || _kbdHook != IntPtr.Zero)
                        return;

                    _mouseProc = MouseHookProc;
                    _kbdProc = KeyboardHookProc;

                    IntPtr hMod = GetModuleHandle(null);

                    _mouseHook = SetWindowsHookEx(WH_MOUSE_LL, _mouseProc, hMod, 0);
                    _kbdHook = SetWindowsHookEx(WH_KEYBOARD_LL, _kbdProc, hMod, 0);
                }
                catch { }
            }

            /// <summary>
            /// Each hook is removed separately, so a failure on one still lets the other be
            /// removed; the delegates are released afterwards.
            /// </summary>
            private static void TryUninstallHooks()
            {
                try
                {
                    if (_mouseHook != IntPtr.Zero)
                    {
                        UnhookWindowsHookEx(_mouseHook);
                        _mouseHook = IntPtr.Zero;
                    }
                }
                catch { }

                try
                {
                    if (_kbdHook != IntPtr.Zero)
                    {
                        UnhookWindowsHookEx(_kbdHook);
                        _kbdHook = IntPtr.Zero;
                    }
                }
                catch { }

                _mouseProc = null;
                _kbdProc = null;
            }

            /// <summary>
            /// Runs for every mouse event in the system on the installing thread, and always passes
            /// the event on through CallNextHookEx. Moves are throttled to one per 200 ms. Moves,
            /// button presses and wheel turns stamp the monitor under the cursor as active, unless
            /// that monitor is showing a screensaver.
            /// </summary>
            private static IntPtr MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
            {
                try
                {
                    if (nCode >= 0)
                    {
                        int msg = wParam.ToInt32();

                        if (msg == WM_MOUSEMOVE)
                        {
                            long now = DateTime.UtcNow.Ticks;
                            long lastMove = _lastMoveUpdateUtcTicks;
                            // A move within 200 ms (2,000,000 ticks) of the last counted move is
                            // passed on without updating any activity time.
                            if (now - lastMove < (MoveThrottleMs * 10000L))
                                return CallNextHookEx(_mouseHook, nCode, wParam, lParam);
                            _lastMoveUpdateUtcTicks = now;
                        }

                        if (msg == WM_MOUSEMOVE || msg == WM_LBUTTONDOWN || msg == WM_RBUTTONDOWN || msg == WM_MBUTTONDOWN || msg == WM_MOUSEWHEEL || msg == WM_XBUTTONDOWN)
                        {
                            POINT pt;
                            // The cursor position from GetCursorPos picks the monitor; the hook's
                            // lParam data is not read.
                            if (GetCursorPos(out pt))
                            {
                                string device = TryGetDeviceNameFromPoint(new Point(pt.X, pt.Y));
                                if (!string.IsNullOrEmpty(device))
                                {
                                    lock (_lock)
                                    {
                                        if (!_visibleDevices.Contains(device))
                                            _lastActivityUtcTicks[device] = DateTime.UtcNow.Ticks;
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }

                return CallNextHookEx(_mouseHook, nCode, wParam, lParam);
            }

            /// <summary>
            /// A key press counts as activity on the monitor under the mouse cursor, whichever
            /// window has the focus.
            /// </summary>
            private static IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
            {
                try
                {
                    if (nCode >= 0)
                    {
                        int msg = wParam.ToInt32();

                        if (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN)
                        {
                            POINT pt;
                            if (GetCursorPos(out pt))
                            {
                                string device = TryGetDeviceNameFromPoint(new Point(pt.X, pt.Y));
                                if (!string.IsNullOrEmpty(device))
                                {
                                    lock (_lock)
                                    {
                                        if (!_visibleDevices.Contains(device))
                                            _lastActivityUtcTicks[device] = DateTime.UtcNow.Ticks;
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }

                return CallNextHookEx(_kbdHook, nCode, wParam, lParam);
            }

            /// <summary>
            /// MONITOR_DEFAULTTONEAREST maps a point outside every monitor to the nearest one. Any
            /// failure gives an empty string, which the hooks ignore.
            /// </summary>
            private static string TryGetDeviceNameFromPoint(Point p)
            {
                try
                {
                    POINT pt;
                    pt.X = p.X;
                    pt.Y = p.Y;

                    IntPtr hMon = MonitorFromPoint(pt, MONITOR_DEFAULTTONEAREST);
                    if (hMon == IntPtr.Zero)
                        return "";

                    MONITORINFOEX info = new MONITORINFOEX();
                    info.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(MONITORINFOEX));

                    if (!GetMonitorInfo(hMon, ref info))
                        return "";

                    return info.szDevice ?? "";
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// None hides the clock; Small, Medium and Large scale the fitted size by 0.54, 0.72 and
        /// 1.0 in GetClockFontSize.
        /// </summary>
        public enum ClockSizePreset
        {
            None,
            Small,
            Medium,
            Large
        }
    }
}
