/*
 * Makes Windows' display "Identify" action run with the Settings window on a chosen monitor.
 * ShowAndIdentifyAsync resolves the target screen and opens the ms-settings:display page. It then
 * polls for up to ten seconds; each round finds the Settings window, centers it on the screen's
 * working area, looks for a button named "識別" or "Identify", and invokes it through UI Automation.
 * The window-finding and window-moving helpers swallow their own errors and return empty results,
 * so a failed move never stops the search. Only the outer method reports problems, through a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Automation;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// Windowsの「ディスプレイの識別」操作画面を、指定したディスプレイの中央へ移動して実行する補助処理。
    /// 
    /// UIAutomationで「設定」ウィンドウを検出し、
    /// Windows APIでウィンドウ位置だけを対象ディスプレイのワーク領域中央へ移動する。
    /// 最後にUIAutomationのInvokeパターンで「ディスプレイの識別」ボタンを実行する。
    /// ユーザーに見せる成功メッセージは表示しない。
    /// </summary>
    internal static class WindowsDisplayIdentificationHelper_UserFunc
    {
        /// <summary>
        /// Flags for SetWindowPos that keep the current size and Z order and leave the window
        /// inactive, so only its position changes.
        /// </summary>
        private const uint SWP_NOSIZE_UserFunc = 0x0001;
        private const uint SWP_NOZORDER_UserFunc = 0x0004;
        private const uint SWP_NOACTIVATE_UserFunc = 0x0010;

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc_UserFunc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out SettingsWindowRect_UserFunc lpRect);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowPos(
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int X,
            int Y,
            int cx,
            int cy,
            uint uFlags);

        /// <summary>
        /// Has the field order of the Win32 RECT that GetWindowRect fills: left, top, right and
        /// bottom edges, not width and height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SettingsWindowRect_UserFunc
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public Rectangle ToRectangle()
            {
                // FromLTRB derives Width = Right - Left and Height = Bottom - Top. For example,
                // 100, 50, 900, 650 gives 800 by 600.
                return Rectangle.FromLTRB(Left, Top, Right, Bottom);
            }
        }

        private delegate bool EnumWindowsProc_UserFunc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// Does not throw, because every exception, including the screen failure below, ends in an
        /// error message box. It finishes either silently after invoking the button or after
        /// showing a message.
        /// </summary>
        internal static async Task ShowAndIdentifyAsync_UserFunc(Screen requestedScreen, IWin32Window messageOwner)
        {
            try
            {
                Screen targetScreen = ResolveConnectedScreen_UserFunc(requestedScreen);

                if (targetScreen == null)
                {
                    throw new InvalidOperationException("表示先のディスプレイを取得できませんでした。");
                }

                // The conditions cover the Japanese and English button and window names. They are
                // built once and reused on every poll.
                Condition identifyButtonCondition = new AndCondition(
                    new PropertyCondition(
                        AutomationElement.ControlTypeProperty,
                        ControlType.Button),
                    new OrCondition(
                        new PropertyCondition(AutomationElement.NameProperty, "識別"),
                        new PropertyCondition(AutomationElement.NameProperty, "Identify")));

                Condition settingsWindowCondition = new AndCondition(
                    new PropertyCondition(
                        AutomationElement.ControlTypeProperty,
                        ControlType.Window),
                    new OrCondition(
                        new PropertyCondition(AutomationElement.NameProperty, "設定"),
                        new PropertyCondition(AutomationElement.NameProperty, "Settings")));

                // If Settings is already open, it is moved before the display page is requested. A
                // zero handle makes the move do nothing.
                IntPtr settingsWindowHandle = FindSettingsWindowHandle_UserFunc(settingsWindowCondition);
                MoveWindowToScreenCenter_UserFunc(settingsWindowHandle, targetScreen);

                Process.Start(new ProcessStartInfo
                {
                    FileName = "ms-settings:display",
                    UseShellExecute = true
                });

                // Once ten seconds have passed without an invoke, the loop exits and the not-found
                // message is shown.
                DateTime timeoutAt = DateTime.UtcNow.AddSeconds(10);

                while (DateTime.UtcNow < timeoutAt)
                {
                    // The window is looked up again each round because it may appear only after
                    // launch. When none is found, the last known handle is kept.
                    IntPtr currentSettingsWindowHandle = FindSettingsWindowHandle_UserFunc(settingsWindowCondition);

                    if (currentSettingsWindowHandle != IntPtr.Zero)
                    {
                        settingsWindowHandle = currentSettingsWindowHandle;
                        MoveWindowToScreenCenter_UserFunc(settingsWindowHandle, targetScreen);
                    }

                    AutomationElement identifyButton = FindIdentifyButton_UserFunc(
                        settingsWindowHandle,
                        identifyButtonCondition);

                    if (identifyButton == null)
                    {
                        await Task.Delay(30);
                        continue;
                    }

                    // The button's outermost ancestor that has a native handle replaces the
                    // Settings handle. This way, the window that actually holds the button is the
                    // one centered.
                    IntPtr buttonWindowHandle = FindTopLevelWindowHandle_UserFunc(identifyButton);

                    if (buttonWindowHandle != IntPtr.Zero)
                    {
                        settingsWindowHandle = buttonWindowHandle;
                        MoveWindowToScreenCenter_UserFunc(settingsWindowHandle, targetScreen);
                    }

                    await Task.Delay(50);

                    object invokePatternObject;

                    // If the button does not support the Invoke pattern, the loop waits 30 ms and
                    // repeats the whole search.
                    if (identifyButton.TryGetCurrentPattern(InvokePattern.Pattern, out invokePatternObject))
                    {
                        ((InvokePattern)invokePatternObject).Invoke();
                        return;
                    }

                    await Task.Delay(30);
                }

                ShowMessage_UserFunc(
                    messageOwner,
                    "Windowsの「識別」ボタンを見つけられませんでした。",
                    "ディスプレイの識別",
                    MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                ShowMessage_UserFunc(
                    messageOwner,
                    "ディスプレイの識別を実行できませんでした。\r\n\r\n" + ex.Message,
                    "エラー",
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the current Screen.AllScreens and returns the entry whose DeviceName matches the
        /// request, ignoring case. A null request or an unmatched name falls back to the primary
        /// screen, or to the first listed screen if there is no primary. The result is null only
        /// when no screens are listed.
        /// </summary>
        private static Screen ResolveConnectedScreen_UserFunc(Screen requestedScreen)
        {
            Screen[] screens = Screen.AllScreens;

            if (screens == null || screens.Length == 0)
            {
                return null;
            }

            if (requestedScreen != null)
            {
                Screen matchedScreen = screens.FirstOrDefault(screen =>
                    string.Equals(screen.DeviceName, requestedScreen.DeviceName, StringComparison.OrdinalIgnoreCase));

                if (matchedScreen != null)
                {
                    return matchedScreen;
                }
            }

            return Screen.PrimaryScreen ?? screens[0];
        }

        /// <summary>
        /// First collects the IDs of all processes named SystemSettings. It returns the first
        /// top-level window, in EnumWindows order, that belongs to one of them and is at least 200
        /// by 150 pixels, which skips small windows. If none qualifies, it falls back to the first
        /// desktop child that matches the Settings window condition. It returns IntPtr.Zero when
        /// both fail or anything throws.
        /// </summary>
        private static IntPtr FindSettingsWindowHandle_UserFunc(Condition settingsWindowCondition)
        {
            try
            {
                HashSet<uint> settingsProcessIds = new HashSet<uint>();

                foreach (Process settingsProcess in Process.GetProcessesByName("SystemSettings"))
                {
                    // Each Process is needed only for its ID, so it is disposed right after the ID
                    // is read.
                    using (settingsProcess)
                    {
                        settingsProcessIds.Add((uint)settingsProcess.Id);
                    }
                }

                IntPtr foundHandle = IntPtr.Zero;

                if (settingsProcessIds.Count > 0)
                {
                    EnumWindows(
                        (hWnd, lParam) =>
                        {
                            try
                            {
                                GetWindowThreadProcessId(hWnd, out uint windowProcessId);

                                if (!settingsProcessIds.Contains(windowProcessId))
                                {
                                    return true;
                                }

                                if (!GetWindowRect(hWnd, out SettingsWindowRect_UserFunc rect))
                                {
                                    return true;
                                }

                                Rectangle windowRectangle = rect.ToRectangle();

                                if (windowRectangle.Width < 200 || windowRectangle.Height < 150)
                                {
                                    return true;
                                }

                                foundHandle = hWnd;
                                // Returning false stops EnumWindows at the first qualifying
                                // window, and the captured foundHandle passes it out.
                                return false;
                            }
                            catch
                            {
                                // An error on one window skips that window instead of ending the
                                // enumeration.
                                return true;
                            }
                        },
                        IntPtr.Zero);
                }

                if (foundHandle != IntPtr.Zero)
                {
                    return foundHandle;
                }

                AutomationElement settingsWindow = AutomationElement.RootElement.FindFirst(
                    TreeScope.Children,
                    settingsWindowCondition);

                if (settingsWindow != null)
                {
                    int handle = settingsWindow.Current.NativeWindowHandle;

                    if (handle != 0)
                    {
                        return new IntPtr(handle);
                    }
                }
            }
            catch
            {
                /// <summary>
                /// ウィンドウ移動に失敗しても、ディスプレイ識別ボタン押下は継続する。
                /// </summary>
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Searches the descendants of the given window first. The whole desktop is searched
        /// instead if the handle is zero, no element is obtained, or the window has no matching
        /// button. Any UI Automation error returns null, which the caller treats as "not found
        /// yet".
        /// </summary>
        private static AutomationElement FindIdentifyButton_UserFunc(
            IntPtr settingsWindowHandle,
            Condition identifyButtonCondition)
        {
            try
            {
                if (settingsWindowHandle != IntPtr.Zero)
                {
                    AutomationElement settingsWindowElement = AutomationElement.FromHandle(settingsWindowHandle);

                    if (settingsWindowElement != null)
                    {
                        AutomationElement buttonInSettingsWindow = settingsWindowElement.FindFirst(
                            TreeScope.Descendants,
                            identifyButtonCondition);

                        if (buttonInSettingsWindow != null)
                        {
                            return buttonInSettingsWindow;
                        }
                    }
                }

                return AutomationElement.RootElement.FindFirst(
                    TreeScope.Descendants,
                    identifyButtonCondition);
            }
            catch
            {
                return null;
            }
        }

        private static IntPtr FindTopLevelWindowHandle_UserFunc(AutomationElement startElement)
        {
            IntPtr topLevelWindowHandle = IntPtr.Zero;

            /// <summary>
            /// UIAutomation要素の親を上方向へたどり、Windowsの最上位ウィンドウハンドルを取得する。
            /// 「識別」ボタンを見つけた時点ではHandle=0の場合があり、親を辿る必要がある。
            /// </summary>
            AutomationElement element = startElement;

            // Stops before the desktop root, so the root's handle is never taken.
            while (element != null && element != AutomationElement.RootElement)
            {
                try
                {
                    int handle = element.Current.NativeWindowHandle;

                    // Each non-zero handle found on the way up overwrites the previous one, so the
                    // result is the one nearest the root. An exception ends the walk and returns
                    // whatever was found so far.
                    if (handle != 0)
                    {
                        topLevelWindowHandle = new IntPtr(handle);
                    }

                    element = TreeWalker.RawViewWalker.GetParent(element);
                }
                catch
                {
                    break;
                }
            }

            return topLevelWindowHandle;
        }

        private static void MoveWindowToScreenCenter_UserFunc(IntPtr windowHandle, Screen targetScreen)
        {
            try
            {
                if (windowHandle == IntPtr.Zero || targetScreen == null)
                {
                    return;
                }

                if (!GetWindowRect(windowHandle, out SettingsWindowRect_UserFunc rect))
                {
                    return;
                }

                Rectangle windowRectangle = rect.ToRectangle();

                // Uses the same 200 by 150 size filter as window finding, so windows smaller than
                // that stay where they are.
                if (windowRectangle.Width < 200 || windowRectangle.Height < 150)
                {
                    return;
                }

                Rectangle workingArea = targetScreen.WorkingArea;

                // Example: a working area with Left 1920 and Width 1920 and a window 800 wide
                // gives x = 1920 + (1920 - 800) / 2 = 2480.
                int x = workingArea.Left + (workingArea.Width - windowRectangle.Width) / 2;
                int y = workingArea.Top + (workingArea.Height - windowRectangle.Height) / 2;

                // When the window fits, the clamp keeps it inside the working area. When it is
                // larger than the area, it is aligned to the left or top edge, so its top-left
                // corner is on the target screen.
                if (windowRectangle.Width <= workingArea.Width)
                {
                    x = Math.Max(workingArea.Left, Math.Min(x, workingArea.Right - windowRectangle.Width));
                }
                else
                {
                    x = workingArea.Left;
                }

                if (windowRectangle.Height <= workingArea.Height)
                {
                    y = Math.Max(workingArea.Top, Math.Min(y, workingArea.Bottom - windowRectangle.Height));
                }
                else
                {
                    y = workingArea.Top;
                }

                // Because of SWP_NOSIZE the zero width and height are ignored, and because of
                // SWP_NOZORDER the insert-after handle is ignored.
                SetWindowPos(
                    windowHandle,
                    IntPtr.Zero,
                    x,
                    y,
                    0,
                    0,
                    SWP_NOSIZE_UserFunc | SWP_NOZORDER_UserFunc | SWP_NOACTIVATE_UserFunc);
            }
            catch
            {
                /// <summary>
                /// ウィンドウ移動に失敗しても、ディスプレイ識別ボタン押下は継続する。
                /// </summary>
            }
        }

        private static void ShowMessage_UserFunc(
            IWin32Window owner,
            string text,
            string caption,
            MessageBoxIcon icon)
        {
            // With an owner, the message box is parented to that window; without one, it is shown
            // unowned.
            if (owner != null)
            {
                MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, icon);
            }
            else
            {
                MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
            }
        }
    }
}
