/*
 * Keeps one FormDisplayMap window per connected monitor, keyed case-insensitively by device name,
 * and rebuilds that set on request or after Windows reports a display settings change. The public
 * entry points first find a host control, then run their work on the host's UI thread through
 * OnUi_UserFunc. RebuildAll_UserFunc is the one place windows are created, placed, and closed for
 * vanished monitors. It is filtered by _requestedDevices, where null means all, and by
 * ClosedDevices, the monitors whose map the user closed by hand. Bursts of display change
 * notifications restart a 700 ms timer so they lead to one rebuild, and shutdown unsubscribes
 * everything and resets the state so the next call reinitializes.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AppManager
{
    public static class DisplayMapManager
    {
        /// <summary>
        /// Current map window per device. A form's FormClosed handler removes its entry only if the
        /// entry still points to that same form instance.
        /// </summary>
        private static readonly Dictionary<string, FormDisplayMap> Forms =
            new Dictionary<string, FormDisplayMap>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Monitors whose map the user closed while maps were shown. Rebuilds skip them until
        /// ShowAll clears the set or ShowForScreen removes one device.
        /// </summary>
        private static readonly HashSet<string> ClosedDevices =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null means every monitor. A non-null set restricts rebuilds to the listed devices, and
        /// ShowForScreen builds it up one device at a time.
        /// </summary>
        private static HashSet<string> _requestedDevices =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Control whose UI thread runs all work. Its disposal shuts the manager down.
        /// </summary>
        private static Control _host;
        private static Timer _settleTimer;
        private static bool _initialized;
        private static bool _stopping;
        /// <summary>
        /// True while the manager itself closes or rebuilds forms. It blocks re-entrant rebuilds
        /// and tells FormClosed handlers that a close was not done by the user.
        /// </summary>
        private static bool _reconciling;
        /// <summary>
        /// True while maps are in shown mode. It gates the debounced rebuild and the recording of
        /// manual closes.
        /// </summary>
        private static bool _showAfterDisplayChange;

        // すべてのモニターにマップを表示する
        public static void ShowAll(Control caller)
        {
            // If no host can be found, OnUi_UserFunc later returns without running anything.
            EnsureInitialized_UserFunc(caller);

            OnUi_UserFunc(() =>
            {
                try
                {
                    // Failures are swallowed so that showing the maps still goes ahead.
                    DisplayIdentificationManager.CloseAll();
                }
                catch
                {
                }

                _showAfterDisplayChange = true;
                // Null removes any single-screen restriction left by ShowForScreen.
                _requestedDevices = null;
                ClosedDevices.Clear();

                // 「マップ全表示」を押すたびに、一度すべてのマップウィンドウを閉じてから全モニター分を作り直す
                // これにより、手動で閉じたマップも確実に再表示される
                CloseAllFormsForReopen_UserFunc();
                // Passing true re-activates every rebuilt window.
                RebuildAll_UserFunc(true);
            });
        }

        public static void ShowForScreen(Control caller, Screen targetScreen)
        {
            if (targetScreen == null)
            {
                return;
            }

            // The name is read before marshaling because the lambda may run later on the UI
            // thread.
            string deviceName = targetScreen.DeviceName;

            EnsureInitialized_UserFunc(caller);

            OnUi_UserFunc(() =>
            {
                // The monitor may have been disconnected before this runs on the UI thread.
                bool exists = Screen.AllScreens.Any(x =>
                    string.Equals(x.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase));

                if (!exists)
                {
                    return;
                }

                // When maps are not shown, the set starts fresh. When ShowAll left it null, it
                // stays null, so adding one screen does not narrow the display. Example: CloseAll,
                // then ShowForScreen(A) gives {A}, then ShowForScreen(B) gives {A, B}.
                if (!_showAfterDisplayChange)
                {
                    _requestedDevices = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                }

                if (_requestedDevices != null)
                {
                    _requestedDevices.Add(deviceName);
                }

                _showAfterDisplayChange = true;
                // This lets a map the user closed on this monitor come back.
                ClosedDevices.Remove(deviceName);

                // The forms are copied to an array because Close changes Application.OpenForms
                // during the loop.
                FormIdentifyDisplays[] oldForms = Application.OpenForms
                    .OfType<FormIdentifyDisplays>()
                    .ToArray();

                foreach (FormIdentifyDisplays oldForm in oldForms)
                {
                    if (oldForm.MonitorInfo != null &&
                        string.Equals(oldForm.MonitorInfo.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase))
                    {
                        oldForm.Close();
                    }
                }

                // Only this screen's window is created or updated, but forms for vanished monitors
                // are still closed across all devices.
                RebuildAll_UserFunc(true, deviceName);
            });
        }

        // 画面再配置の直前に既存フォームを一度すべて閉じる
        private static void CloseAllFormsForReopen_UserFunc()
        {
            // The earlier value is restored rather than set to false. Keeping this true meanwhile
            // stops FormClosed handlers from adding these devices to ClosedDevices.
            bool oldReconciling = _reconciling;
            _reconciling = true;

            try
            {
                // The values are snapshotted because FormClosed handlers remove entries from Forms
                // during Close.
                FormDisplayMap[] formsSnapshot = Forms.Values.ToArray();

                foreach (FormDisplayMap form in formsSnapshot)
                {
                    try
                    {
                        if (form != null && !form.IsDisposed)
                        {
                            form.Close();
                        }
                    }
                    catch
                    {
                    }
                }

                // Clearing leaves Forms empty even for entries a handler did not remove, such as
                // null or disposed forms.
                Forms.Clear();
            }
            finally
            {
                _reconciling = oldReconciling;
            }
        }

        // 表示中のマップをすべて閉じる
        public static void CloseAll()
        {
            OnUi_UserFunc(() =>
            {
                // Set before closing so the FormClosed handlers do not record these closes as
                // manual ones.
                _showAfterDisplayChange = false;

                FormDisplayMap[] formsSnapshot = Forms.Values
                    .Where(x => x != null && !x.IsDisposed)
                    .ToArray();

                foreach (FormDisplayMap form in formsSnapshot)
                {
                    try
                    {
                        form.Close();
                    }
                    catch
                    {
                    }
                }

                Forms.Clear();
                // Clearing means the next show starts with no monitor suppressed. CloseAll never
                // initializes, so before the first show it does nothing.
                ClosedDevices.Clear();
            });
        }

        // マップ全表示やマップ閉じるを押したときの初期化
        private static void EnsureInitialized_UserFunc(Control caller)
        {
            // Returns early while a live host exists. It runs again after shutdown resets
            // _initialized or after the host is disposed.
            if (_initialized && _host != null && !_host.IsDisposed)
            {
                return;
            }

            Control host = caller;

            // Map and identification windows are not used as host because they get closed and
            // recreated. In that case the first other open form is used.
            if (host == null || host.IsDisposed || host is FormIdentifyDisplays || host is FormDisplayMap)
            {
                host = Application.OpenForms
                    .Cast<Form>()
                    .FirstOrDefault(f =>
                        f != null &&
                        !f.IsDisposed &&
                        !(f is FormIdentifyDisplays) &&
                        !(f is FormDisplayMap));
            }

            // With no host the manager stays uninitialized, and later UI calls are dropped.
            if (host == null || host.IsDisposed)
            {
                return;
            }

            _host = host;
            _stopping = false;

            // The previous timer is disposed so that two timers never tick.
            if (_settleTimer != null)
            {
                try
                {
                    _settleTimer.Stop();
                }
                catch
                {
                }

                try
                {
                    _settleTimer.Dispose();
                }
                catch
                {
                }
            }

            _settleTimer = new Timer();
            _settleTimer.Interval = 700;
            _settleTimer.Tick += SettleTimer_Tick_UserFunc;

            // Unsubscribing before subscribing keeps exactly one handler even when initialization
            // runs again.
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged_UserFunc;
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged_UserFunc;

            Application.ApplicationExit -= Application_ApplicationExit_UserFunc;
            Application.ApplicationExit += Application_ApplicationExit_UserFunc;

            _host.Disposed -= Host_Disposed_UserFunc;
            _host.Disposed += Host_Disposed_UserFunc;

            _initialized = true;
        }

        // 安全にUIスレッドへ送ったり、UIスレッド上ならそのまま直接処理したりするための関数
        private static void OnUi_UserFunc(Action action)
        {
            // A local copy keeps the checks and the invoke on the same instance.
            Control host = _host;

            // The action is dropped silently when the host has no handle, because BeginInvoke
            // needs one.
            if (_stopping || host == null || host.IsDisposed || !host.IsHandleCreated)
            {
                return;
            }

            try
            {
                if (host.InvokeRequired)
                {
                    // This path is asynchronous. The conditions are checked again when it runs
                    // because shutdown may happen in between.
                    host.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (!_stopping && !host.IsDisposed && host.IsHandleCreated)
                            {
                                action();
                            }
                        }
                        catch (Exception ex) when (DisplayBoundsSafety.IsRecoverable(ex))
                        {
                            DisplayBoundsSafety.Report("マップの遅延UI処理", ex);
                        }
                    }));
                }
                else
                {
                    // Already on the UI thread, so the action runs synchronously. Only exceptions
                    // accepted by IsRecoverable are reported, and others propagate.
                    action();
                }
            }
            catch (Exception ex) when (DisplayBoundsSafety.IsRecoverable(ex))
            {
                DisplayBoundsSafety.Report("マップのUI処理", ex);
            }
        }

        // その時点のご使用モニターの数や状況に応じて、開くマップウィンドウの数を調整する。
        private static void RebuildAll_UserFunc(bool bringToFront, string onlyDeviceName = null)
        {
            // Blocks re-entry, for example while CloseAllFormsForReopen_UserFunc or another
            // rebuild is running.
            if (_stopping || _reconciling)
            {
                return;
            }

            // Also marks the closes below as automatic, so a reconnected monitor gets its map
            // back.
            _reconciling = true;

            try
            {
                MonitorKeyUtil.RefreshStableMonitorIdentityCache_UserFunc();
                DisplayIdentificationInfo[] entries = MonitorKeyUtil.GetCurrentDisplayIdentificationInfos()
                    .Where(x => x != null && x.Screen != null)
                    .ToArray();
                // A null result becomes empty, and every existing form is then treated as removed.
                Screen[] screens = Screen.AllScreens ?? new Screen[0];

                HashSet<string> activeDeviceNames = new HashSet<string>(
                    screens
                        .Where(x => x != null && !string.IsNullOrWhiteSpace(x.DeviceName))
                        .Select(x => x.DeviceName),
                    StringComparer.OrdinalIgnoreCase);

                // 存在しなくなったモニター用のフォームを閉じる
                string[] removedDeviceNames = Forms.Keys
                    .Where(x => !activeDeviceNames.Contains(x))
                    .ToArray();

                // Iterating a materialized array is what allows Forms to be modified inside the
                // loop.
                foreach (string deviceName in removedDeviceNames)
                {
                    FormDisplayMap oldForm = Forms[deviceName];
                    Forms.Remove(deviceName);

                    try
                    {
                        if (oldForm != null && !oldForm.IsDisposed)
                        {
                            oldForm.Close();
                        }
                    }
                    catch
                    {
                    }
                }

                // 見つかった各ディスプレイに対応するフォームを開く
                foreach (Screen screen in screens)
                {
                    // Recoverable failures are handled per screen so the remaining screens are
                    // still processed. Other exceptions reach the outer catch, which abandons the
                    // loop.
                    try
                    {
                        if (screen == null || string.IsNullOrWhiteSpace(screen.DeviceName))
                        {
                            continue;
                        }

                        string deviceName = screen.DeviceName;

                        // The filters apply in order: the single target device, then the requested
                        // set, then the devices closed by hand.
                        if (onlyDeviceName != null &&
                            !string.Equals(deviceName, onlyDeviceName, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        if (_requestedDevices != null && !_requestedDevices.Contains(deviceName))
                        {
                            continue;
                        }

                        if (ClosedDevices.Contains(deviceName))
                        {
                            continue;
                        }

                        FormDisplayMap form;
                        bool created = false;

                        // A live existing form is reused. Otherwise a new one is created and
                        // registered before it is shown.
                        if (!Forms.TryGetValue(deviceName, out form) || form == null || form.IsDisposed)
                        {
                            form = new FormDisplayMap();
                            Forms[deviceName] = form;
                            created = true;

                            string capturedDeviceName = deviceName;
                            FormDisplayMap capturedForm = form;

                            form.FormClosed += (s, e) =>
                            {
                                try
                                {
                                    FormDisplayMap current;

                                    // The identity check stops a stale form's close from removing
                                    // its replacement under the same device name.
                                    if (Forms.TryGetValue(capturedDeviceName, out current) &&
                                        object.ReferenceEquals(current, capturedForm))
                                    {
                                        Forms.Remove(capturedDeviceName);
                                    }

                                    // 表示中の再配置で自動的に閉じたフォームは再度開きたいので、
                                    // 「閉じたモニター一覧」には登録しない
                                    // ユーザーが手動で閉じたものだけ登録する
                                    if (!_reconciling && _showAfterDisplayChange)
                                    {
                                        // Reached only for closes outside a rebuild while maps are
                                        // shown, which means closes by the user.
                                        ClosedDevices.Add(capturedDeviceName);
                                    }
                                }
                                catch
                                {
                                }
                            };
                        }

                        // Map information is reapplied on every rebuild, including to forms that
                        // already exist.
                        form.ApplyMapInformation_UserFunc(entries, screen);

                        // Example: a debounced rebuild passes false, so an already visible form is
                        // not re-activated, but a new or hidden one still is.
                        bool shouldActivate = bringToFront || created || !form.Visible;

                        form.MoveToScreenAndShow_UserFunc(screen, shouldActivate);
                    }
                    catch (Exception ex) when (DisplayBoundsSafety.IsRecoverable(ex))
                    {
                        DisplayBoundsSafety.Report("ディスプレイ別マップの表示", ex);
                    }
                }
            }
            catch
            {
                try
                {
                    // Non-recoverable failures end the rebuild with only a beep.
                    Console.Beep();
                }
                catch
                {
                }
            }
            finally
            {
                // Reset to false instead of restoring the earlier value, unlike
                // CloseAllFormsForReopen_UserFunc.
                _reconciling = false;
            }
        }

        // Windowsの画面設定が変わったら反応する
        private static void SystemEvents_DisplaySettingsChanged_UserFunc(object sender, EventArgs e)
        {
            // The notification may arrive off the UI thread, so the work is marshaled to it.
            OnUi_UserFunc(() =>
            {
                if (!_showAfterDisplayChange || _settleTimer == null)
                {
                    return;
                }

                try
                {
                    // Each notification pushes the rebuild 700 ms later. Example: three
                    // notifications 200 ms apart give one rebuild 700 ms after the last one.
                    _settleTimer.Stop();
                    _settleTimer.Interval = 700;
                    _settleTimer.Start();
                }
                catch
                {
                }
            });
        }

        // その直後に少し待ってから見た目を整える（連続通知のデバウンス）
        private static void SettleTimer_Tick_UserFunc(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the timer fire once. A Windows Forms timer ticks on the UI
                // thread, so the rebuild is called directly.
                _settleTimer.Stop();
            }
            catch
            {
            }

            if (_stopping || !_showAfterDisplayChange)
            {
                return;
            }

            // False leaves visible windows where they are in the z-order.
            RebuildAll_UserFunc(false);
        }

        // ホストの破棄やアプリケーションの終了時にマップ機能を終了する
        private static void Host_Disposed_UserFunc(object sender, EventArgs e)
        {
            Shutdown_UserFunc();
        }
        private static void Application_ApplicationExit_UserFunc(object sender, EventArgs e)
        {
            Shutdown_UserFunc();
        }
        private static void Shutdown_UserFunc()
        {
            // Host disposal and application exit both end up here, and whichever comes first does
            // the work.
            if (_stopping)
            {
                return;
            }

            // Set first so that queued BeginInvoke callbacks and timer ticks bail out.
            _stopping = true;

            try
            {
                SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged_UserFunc;
            }
            catch
            {
            }

            try
            {
                Application.ApplicationExit -= Application_ApplicationExit_UserFunc;
            }
            catch
            {
            }

            try
            {
                if (_host != null)
                {
                    _host.Disposed -= Host_Disposed_UserFunc;
                }
            }
            catch
            {
            }

            if (_settleTimer != null)
            {
                try
                {
                    _settleTimer.Stop();
                }
                catch
                {
                }

                try
                {
                    _settleTimer.Dispose();
                }
                catch
                {
                }

                _settleTimer = null;
            }

            FormDisplayMap[] formsSnapshot = Forms.Values.ToArray();

            foreach (FormDisplayMap form in formsSnapshot)
            {
                try
                {
                    if (form != null && !form.IsDisposed)
                    {
                        // Forms are disposed rather than closed.
                        form.Dispose();
                    }
                }
                catch
                {
                }
            }

            Forms.Clear();
            ClosedDevices.Clear();
            // Clearing both lets the next EnsureInitialized_UserFunc pick a new host, and it
            // resets _stopping.
            _host = null;
            _initialized = false;
        }
    }
}
