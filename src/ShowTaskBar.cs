/*
 * Controls the Windows taskbar, which is the window of class "Shell_TrayWnd", through user32 and
 * shell32 calls. Most methods look the window up, show or hide it with ShowWindow, and send appbar
 * messages that set its auto-hide and always-on-top state. The ON/OFF and Show_TaskBar paths first
 * fill an APPBARDATA with ABM_GETTASKBARPOS, then send copies of it that differ only in lParam.
 * TempHide_TaskBar turns redrawing off and TempShow_TaskBar turns it back on, so they work as a
 * pair. Failures beep, and most of them clear the shared FormBlack_TopMost flag in
 * GlobalObject_002.Instance.SerializeVar.
 */
using System;
using System.Runtime.InteropServices;

namespace AppManager
{
    public class ShowTaskBar
    {
        #region Variable and event

        /// <summary>
        /// These equal the ABMsg members of the same names (4 and 10), which are the values the
        /// calls actually pass.
        /// </summary>
        private const int ABM_GETSTATE = 0x00000004;
        private const int ABM_SETSTATE = 0x0000000A;

        /// <summary>
        /// Members take 0 to 3 in declaration order. Reordering them changes the edge value sent in
        /// APPBARDATA.uEdge.
        /// </summary>
        public enum ABEdge : int
        {
            ABE_LEFT = 0,
            ABE_TOP,
            ABE_RIGHT,
            ABE_BOTTOM
        }

        /// <summary>
        /// State bits: 1 is auto-hide and 2 is always-on-top. AUTOHIDEANDONTOP is 1 | 2 = 3, and
        /// MANUAL (0) has neither bit.
        /// </summary>
        private const int ABS_AUTOHIDE = 0x0000001;
        private const int ABS_ALWAYSONTOP = 0x0000002;
        private const int ABS_MANUAL = 0x0000000;
        private const int ABS_AUTOHIDEANDONTOP = 0x0000003;


        /// <summary>
        /// Values are implicit (ABM_NEW 0 through ABM_SETSTATE 10) and go straight to
        /// SHAppBarMessage. Inserting or reordering a member shifts every message after it.
        /// </summary>
        public enum ABMsg : int
        {
            ABM_NEW = 0,
            ABM_REMOVE,
            ABM_QUERYPOS,
            ABM_SETPOS,
            ABM_GETSTATE,
            ABM_GETTASKBARPOS,
            ABM_ACTIVATE,
            ABM_GETAUTOHIDEBAR,
            ABM_SETAUTOHIDEBAR,
            ABM_WINDOWPOSCHANGED,
            ABM_SETSTATE
        }

        /// <summary>
        /// These are ShowWindow nCmdShow values: 0 hides the window and 5 shows it.
        /// </summary>
        public const int TASKBAR_HIDE = 0;
        public const int TASKBAR_SHOW = 5;
        #endregion

        #region WinAPI - Structure

        /// <summary>
        /// Field order matches the native rectangle layout that shell32 fills during
        /// ABM_GETTASKBARPOS.
        /// </summary>
        public struct RECT
        {
            public int left, top, right, bottom;
        }

        /// <summary>
        /// Laid out in declaration order for marshaling. cbSize must hold Marshal.SizeOf of this
        /// struct before each call, which every method here does.
        /// </summary>
        public struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public uint uCallbackMessage;
            public ABEdge uEdge;
            public RECT rc;
            public int lParam;
        }
        #endregion

        #region WinAPI

        /// <summary>
        /// The int result is ignored except in GetTaskBarInfo, where ABM_GETSTATE returns the state
        /// bits.
        /// </summary>
        [DllImport("shell32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int SHAppBarMessage(ShowTaskBar.ABMsg dwMessage, ref APPBARDATA pData);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(int hWnd, int nCmdShow);

        /// <summary>
        /// A null window name matches on the class name alone. A result of 0 means no window was
        /// found.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// WM_SETREDRAW with wParam 0 stops the window from repainting and with 1 allows it again.
        /// The RDW flags combine to 0x0481: invalidate the frame and all child windows.
        /// </summary>
        const uint WM_SETREDRAW = 0x000B;
        const int RDW_FRAME = 0x0400, RDW_INVALIDATE = 0x0001, RDW_ALLCHILDREN = 0x0080;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        private static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

        #endregion

        #region Create object

        /// <summary>
        /// Instances hold no state. Every method finds the taskbar window again on each call.
        /// </summary>
        [Obsolete]
        public ShowTaskBar()
        {

        }

        #endregion

        #region Method

        /// <summary>
        /// Turns on auto-hide together with always-on-top and leaves the taskbar shown.
        /// </summary>
        public void TaskBar_AutoHide_ON_Setting()
        {
            // Declared outside the try so the catch can still use the handle to re-show the
            // taskbar.
            int appBarHWND = 0;

            try
            {
                appBarHWND = FindWindow("Shell_TrayWnd", null);
                if (appBarHWND == 0)
                {
                    return;
                }

                var taskBarHWND = new IntPtr(appBarHWND);

                APPBARDATA Appbar_WithoutHwnd = new APPBARDATA
                {
                    cbSize = Marshal.SizeOf(typeof(APPBARDATA)),
                    hWnd = taskBarHWND
                };

                // Fills uEdge and rc with the taskbar's current edge and rectangle so the
                // following messages carry them.
                SHAppBarMessage(ABMsg.ABM_GETTASKBARPOS, ref Appbar_WithoutHwnd);

                // APPBARDATA is a struct, so this is a copy. Each message gets its own data, and a
                // change made by one call does not reach the next.
                var AppbarMake_AutoHide = Appbar_WithoutHwnd;
                AppbarMake_AutoHide.lParam = ShowTaskBar.ABS_AUTOHIDE;
                // lParam 1 with ABM_SETAUTOHIDEBAR asks for an auto-hide bar on the edge read
                // above.
                SHAppBarMessage(ABMsg.ABM_SETAUTOHIDEBAR, ref AppbarMake_AutoHide);

                var AppbarMake_AlwaysTop = Appbar_WithoutHwnd;
                AppbarMake_AlwaysTop.lParam = ABS_AUTOHIDEANDONTOP;
                // State 3 = ABS_AUTOHIDE | ABS_ALWAYSONTOP.
                SHAppBarMessage(ABMsg.ABM_SETSTATE, ref AppbarMake_AlwaysTop);

                ShowWindow(appBarHWND, TASKBAR_SHOW);
            }
            catch
            {
                // On any failure with a known handle, the taskbar is shown again so it is not left
                // hidden.
                System.Console.Beep();
                if (appBarHWND != 0)
                {
                    ShowWindow(appBarHWND, TASKBAR_SHOW);
                    GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
                }
            }
        }

        /// <summary>
        /// Same path as the ON method, but SETAUTOHIDEBAR gets lParam 0 and the state is 2 (always
        /// on top, no auto-hide). It also clears FormBlack_TopMost on success.
        /// </summary>
        public void TaskBar_AutoHide_OFF_Setting()
        {
            int appBarHWND = 0;
            try
            {
                appBarHWND = FindWindow("Shell_TrayWnd", null);
                if (appBarHWND == 0)
                {
                    return;
                }

                var taskBarHWND = new IntPtr(appBarHWND);

                APPBARDATA Appbar_WithoutHwnd = new APPBARDATA
                {
                    cbSize = Marshal.SizeOf(typeof(APPBARDATA)),
                    hWnd = taskBarHWND
                };
                SHAppBarMessage(ABMsg.ABM_GETTASKBARPOS, ref Appbar_WithoutHwnd);

                var AppbarMake_AutoHide = Appbar_WithoutHwnd;
                AppbarMake_AutoHide.lParam = ShowTaskBar.ABS_MANUAL;
                SHAppBarMessage(ABMsg.ABM_SETAUTOHIDEBAR, ref AppbarMake_AutoHide);

                var AppbarMake_AlwaysTop = Appbar_WithoutHwnd;
                AppbarMake_AlwaysTop.lParam = ABS_ALWAYSONTOP;
                SHAppBarMessage(ABMsg.ABM_SETSTATE, ref AppbarMake_AlwaysTop);

                ShowWindow(appBarHWND, TASKBAR_SHOW);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
            catch
            {
                System.Console.Beep();
                if (appBarHWND != 0)
                {
                    ShowWindow(appBarHWND, TASKBAR_SHOW);
                    GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
                }
            }
        }

        /// <summary>
        /// Shows the taskbar and sets state 0 directly. It skips ABM_GETTASKBARPOS, so uEdge and rc
        /// stay zero.
        /// </summary>
        public void ShowTaskBar_INIT()
        {
            try
            {
                int appBarHWND = FindWindow("Shell_TrayWnd", null);
                if (appBarHWND != 0)
                {
                    ShowWindow(appBarHWND, TASKBAR_SHOW);
                    APPBARDATA ap = default;
                    ap.cbSize = Marshal.SizeOf<APPBARDATA>(ap);
                    ap.hWnd = (IntPtr)appBarHWND;
                    ap.lParam = ABS_MANUAL;
                    SHAppBarMessage(ABMsg.ABM_SETSTATE, ref ap);
                }
            }
            catch (Exception Ex)
            {
                // Unlike the methods above, FormBlack_TopMost is cleared here even when no handle
                // was found.
                System.Console.Beep();
                System.Console.WriteLine(Ex.Message);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
        }

        /// <summary>
        /// Sets the same state as TaskBar_AutoHide_OFF_Setting but shows the window before the
        /// appbar messages rather than after.
        /// </summary>
        public void Show_TaskBar()
        {
            try
            {
                int appBarHWND = FindWindow("Shell_TrayWnd", null);
                if (appBarHWND == 0)
                {
                    return;
                }

                var taskBarHWND = new IntPtr(appBarHWND);

                ShowWindow(appBarHWND, TASKBAR_SHOW);

                APPBARDATA Appbar_WithoutHwnd = new APPBARDATA
                {
                    cbSize = Marshal.SizeOf(typeof(APPBARDATA)),
                    hWnd = taskBarHWND
                };

                ShowTaskBar.SHAppBarMessage(ShowTaskBar.ABMsg.ABM_GETTASKBARPOS, ref Appbar_WithoutHwnd);

                var AppbarMake_AutoHide = Appbar_WithoutHwnd;
                AppbarMake_AutoHide.lParam = ShowTaskBar.ABS_MANUAL;
                ShowTaskBar.SHAppBarMessage(ShowTaskBar.ABMsg.ABM_SETAUTOHIDEBAR, ref AppbarMake_AutoHide);

                var AppbarMake_AlwaysTop = Appbar_WithoutHwnd;
                AppbarMake_AlwaysTop.lParam = ABS_ALWAYSONTOP;
                ShowTaskBar.SHAppBarMessage(ShowTaskBar.ABMsg.ABM_SETSTATE, ref AppbarMake_AlwaysTop);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
            catch
            {
                System.Console.Beep();
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
        }

        /// <summary>
        /// Hides the taskbar window and sets its state to auto-hide only (1, not on top). This
        /// method does not check the handle for 0.
        /// </summary>
        public void Hide_TaskBar()
        {
            try
            {
                int appBarHWND = FindWindow("Shell_TrayWnd", null);

                APPBARDATA pData = default;
                pData.cbSize = Marshal.SizeOf<APPBARDATA>(pData);
                pData.hWnd = (IntPtr)appBarHWND;
                // The returned state is not used; pData is only reused for ABM_SETSTATE below.
                SHAppBarMessage(ABMsg.ABM_GETSTATE, ref pData);
                ShowWindow(appBarHWND, TASKBAR_HIDE);

                // wParam 0 turns redrawing off. It stays off until TempShow_TaskBar sends 1;
                // Show_TaskBar and TaskBar_AlwaysShow do not send it.
                SendMessage((IntPtr)appBarHWND, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
                RedrawWindow((IntPtr)appBarHWND, IntPtr.Zero, IntPtr.Zero,
                             RDW_FRAME | RDW_INVALIDATE | RDW_ALLCHILDREN);


                // lParam takes a state value (ABS_*), not a message code: the hidden taskbar is set
                // to auto-hide.
                pData.lParam = ABS_AUTOHIDE;

                SHAppBarMessage(ABMsg.ABM_SETSTATE, ref pData);
            }
            catch (Exception Ex)
            {
                System.Console.Beep();
                System.Console.WriteLine(Ex.Message);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
        }

        /// <summary>
        /// Hides the window and stops redrawing without changing the appbar state. TempShow_TaskBar
        /// reverses both steps.
        /// </summary>
        public void TempHide_TaskBar()
        {
            try
            {
                int appBarHWND = FindWindow("Shell_TrayWnd", null);
                if (appBarHWND == 0)
                {
                    return;
                }

                var taskBarHWND = new IntPtr(appBarHWND);

                ShowWindow(appBarHWND, TASKBAR_HIDE);
                SendMessage(taskBarHWND, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
                RedrawWindow(taskBarHWND, IntPtr.Zero, IntPtr.Zero,
                             RDW_FRAME | RDW_INVALIDATE | RDW_ALLCHILDREN);
            }
            catch (Exception Ex)
            {
                System.Console.Beep();
                System.Console.WriteLine(Ex.Message);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
        }

        public void TempShow_TaskBar()
        {
            try
            {
                int appBarHWND = FindWindow("Shell_TrayWnd", null);
                if (appBarHWND == 0)
                {
                    return;
                }

                var taskBarHWND = new IntPtr(appBarHWND);

                ShowWindow(appBarHWND, TASKBAR_SHOW);
                // wParam 1 turns redrawing back on after TempHide_TaskBar turned it off.
                SendMessage(taskBarHWND, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                // Repaints the frame and children once redrawing is back on, since changes made
                // while it was off were not drawn.
                RedrawWindow(taskBarHWND, IntPtr.Zero, IntPtr.Zero,
                             RDW_FRAME | RDW_INVALIDATE | RDW_ALLCHILDREN);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
            catch (Exception Ex)
            {
                System.Console.Beep();
                System.Console.WriteLine(Ex.Message);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
        }

        /// <summary>
        /// Same as ShowTaskBar_INIT, except FormBlack_TopMost is also cleared on success.
        /// </summary>
        public void TaskBar_AlwaysShow()
        {
            try
            {
                int appBarHWND = FindWindow("Shell_TrayWnd", null);

                if (appBarHWND != 0)
                {
                    ShowWindow(appBarHWND, TASKBAR_SHOW);
                    APPBARDATA ap = default;
                    ap.cbSize = Marshal.SizeOf<APPBARDATA>(ap);
                    ap.hWnd = (IntPtr)appBarHWND;
                    ap.lParam = ABS_MANUAL;
                    SHAppBarMessage(ABMsg.ABM_SETSTATE, ref ap);
                    GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
                }
            }
            catch (Exception Ex)
            {
                System.Console.Beep();
                System.Console.WriteLine(Ex.Message);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
        }

        /// <summary>
        /// Shows the window first and then sets state 1. The taskbar ends up visible but
        /// auto-hiding, instead of hidden through ShowWindow.
        /// </summary>
        public void TaskBar_AlwaysHide()
        {
            try
            {
                int appBarHWND = FindWindow("Shell_TrayWnd", null);
                if (appBarHWND != 0)
                {
                    ShowWindow(appBarHWND, TASKBAR_SHOW);

                    APPBARDATA ap = default;
                    ap.cbSize = Marshal.SizeOf<APPBARDATA>(ap);
                    ap.hWnd = (IntPtr)appBarHWND;
                    ap.lParam = ABS_AUTOHIDE;
                    SHAppBarMessage(ABMsg.ABM_SETSTATE, ref ap);
                }
            }
            catch (Exception Ex)
            {
                System.Console.Beep();
                System.Console.WriteLine(Ex.Message);
                GlobalObject_002.Instance.SerializeVar.FormBlack_TopMost = false;
            }
        }

        /// <summary>
        /// Reloads the settings file and applies the stored AppStarted_TaskBarAutoHide value, which
        /// GetTaskBarInfo writes. The file must be read first, or the check would use whatever
        /// values were already loaded.
        /// </summary>
        [Obsolete]
        public void AppEnd_SetTaskBarSetting()
        {
            // DataPath is the Data folder under the root folder. It is created if missing before
            // SystemData_Main.xml inside it is read.
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);

            if (GlobalObject_002.Instance.SerializeVar.AppStarted_TaskBarAutoHide)
            {
                TaskBar_AlwaysHide();
            }
            else
            {
                TaskBar_AlwaysShow();
            }
        }

        /// <summary>
        /// Reads the taskbar state and stores it as both TaskBarAutoHide and
        /// AppStarted_TaskBarAutoHide in SystemData_Main.xml. pData.hWnd stays zero because no
        /// window is looked up here.
        /// </summary>
        [Obsolete]
        public void GetTaskBarInfo()
        {
            try
            {
                bool astatus = false;
                APPBARDATA pData = default;
                pData.cbSize = Marshal.SizeOf<APPBARDATA>(pData);
                // States 1 and 3 have the auto-hide bit and map to true; 0 and 2 map to false. Any
                // other result leaves astatus false. For example, a return of 3 gives true.
                switch (SHAppBarMessage(ABMsg.ABM_GETSTATE, ref pData))
                {
                    case ABS_ALWAYSONTOP:
                        astatus = false;
                        break;
                    case ABS_AUTOHIDE:
                        astatus = true;
                        break;
                    case ABS_AUTOHIDEANDONTOP:
                        astatus = true;
                        break;
                    case ABS_MANUAL:
                        astatus = false;
                        break;
                    default:
                        break;
                }

                // The file is read before the two flags are set, so the write-back keeps its other
                // settings as loaded.
                GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
                FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
                GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
                GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);
                GlobalObject_002.Instance.SerializeVar.TaskBarAutoHide = astatus;
                GlobalObject_002.Instance.SerializeVar.AppStarted_TaskBarAutoHide = astatus;
                GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, false);
            }
            catch (Exception Ex)
            {
                // No FormBlack_TopMost change here: failures only beep and print the message.
                System.Console.Beep();
                System.Console.WriteLine(Ex.Message);
            }
        }
        #endregion
    }
}
