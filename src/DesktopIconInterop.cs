/*
 * Reads and moves desktop icons by driving the desktop list view with window messages, and reads
 * or changes the desktop view mode, icon size and spacing through the shell's COM folder view. The
 * list view lives in another process, so WithExplorerMemory finds it, opens its owner process and
 * allocates one scratch block there; GetAllDesktopIcons and ApplyIconPositions write request
 * structures into that block, send messages that point at it and read the results back. Icons are
 * matched between reading and writing by Identity, a name made unique with a #n suffix, and
 * positions are exchanged in screen coordinates.
 */
namespace AppManager
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// デスクトップのアイコン（Explorer の SysListView32）を読み書きする。
    /// リストビューは Explorer のプロセスにあるため、構造体はそのプロセス内のメモリを介して受け渡す。
    /// 表示モード・アイコンサイズ・間隔はシェルの COM フォルダービュー（IFolderView2）から扱う。
    /// </summary>
    internal static class DesktopIconInterop
    {
        public sealed class DesktopIcon
        {
            public string Name { get; set; }
            public string Identity { get; set; }
            public Point ScreenPoint { get; set; }
        }

        private const uint LVM_GETITEMCOUNT = 0x1004;
        private const uint LVM_GETITEMPOSITION = 0x1010;
        private const uint LVM_SETITEMPOSITION32 = 0x1031;
        private const uint LVM_GETITEMTEXTW = 0x1073;
        private const uint PROCESS_VM_ALL = 0x0008 | 0x0010 | 0x0020 | 0x0400;
        private const uint MEM_COMMIT_RESERVE = 0x1000 | 0x2000;
        private const uint MEM_RELEASE = 0x8000;
        private const uint PAGE_READWRITE = 0x04;
        /// <summary>
        /// Capacity of the remote text buffer in UTF-16 characters; the buffer takes TEXT_CHARS × 2
        /// = 520 bytes directly after the LVITEMW.
        /// </summary>
        private const int TEXT_CHARS = 260;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT { public int X, Y; }

        /// <summary>
        /// Field order and types must match the native list-view item layout, because the struct is
        /// copied byte for byte into the other process and read there.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LVITEMW
        {
            public uint mask;
            public int iItem, iSubItem;
            public uint state, stateMask;
            public IntPtr pszText;
            public int cchTextMax, iImage;
            public IntPtr lParam;
            public int iIndent, iGroupId;
            public uint cColumns;
            public IntPtr puColumns, piColFmt;
            public int iGroup;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string lpszClass, string lpszWindow);
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        private static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, ref POINT lpPoints, uint cPoints);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr VirtualAllocEx(IntPtr hProcess, IntPtr lpAddress, IntPtr dwSize, uint flAllocationType, uint flProtect);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool VirtualFreeEx(IntPtr hProcess, IntPtr lpAddress, IntPtr dwSize, uint dwFreeType);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, IntPtr nSize, out IntPtr lpNumberOfBytesRead);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, out POINT lpBuffer, IntPtr nSize, out IntPtr lpNumberOfBytesRead);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, ref LVITEMW lpBuffer, IntPtr nSize, out IntPtr lpNumberOfBytesWritten);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, ref POINT lpBuffer, IntPtr nSize, out IntPtr lpNumberOfBytesWritten);

        /// <summary>
        /// デスクトップのリストビュー。通常は Progman の下、壁紙のスライドショー中は WorkerW の下にある。
        /// </summary>
        private static IntPtr FindDesktopListView()
        {
            // Looks under Progman first; only when that has no SHELLDLL_DefView child does the
            // loop walk top-level WorkerW windows one after another, passing the previous one as
            // the start point, until one holds the view.
            IntPtr defView = FindWindowEx(FindWindow("Progman", null), IntPtr.Zero, "SHELLDLL_DefView", null);
            for (IntPtr worker = IntPtr.Zero; defView == IntPtr.Zero;)
            {
                worker = FindWindowEx(IntPtr.Zero, worker, "WorkerW", null);
                // Running out of WorkerW windows means no desktop view was found, and callers then
                // receive their fallback value.
                if (worker == IntPtr.Zero) return IntPtr.Zero;
                defView = FindWindowEx(worker, IntPtr.Zero, "SHELLDLL_DefView", null);
            }
            // Can still be zero if the view has no list-view child; WithExplorerMemory checks for
            // that.
            return FindWindowEx(defView, IntPtr.Zero, "SysListView32", null);
        }

        /// <summary>
        /// Explorer のプロセス内に作業用メモリを確保して work を実行し、後始末する。
        /// </summary>
        private static T WithExplorerMemory<T>(Func<IntPtr, IntPtr, IntPtr, T> work, T none)
        {
            IntPtr listView = FindDesktopListView();
            if (listView == IntPtr.Zero) return none;
            // The list view's owner process is the one whose address space must hold any pointer
            // passed in a list-view message.
            GetWindowThreadProcessId(listView, out uint pid);
            IntPtr process = OpenProcess(PROCESS_VM_ALL, false, pid);
            if (process == IntPtr.Zero) return none;
            // One block holds an LVITEMW followed by its text buffer; the POINT used for positions
            // reuses the start of the same block.
            int size = Marshal.SizeOf(typeof(LVITEMW)) + TEXT_CHARS * 2;
            IntPtr remote = VirtualAllocEx(process, IntPtr.Zero, (IntPtr)size, MEM_COMMIT_RESERVE, PAGE_READWRITE);
            try
            {
                // An allocation failure returns none without calling work, and an exception from
                // work still runs the finally block.
                return remote == IntPtr.Zero ? none : work(listView, process, remote);
            }
            finally
            {
                // Frees the block with size zero, as MEM_RELEASE requires, then closes the process
                // handle; both run on every path once OpenProcess has succeeded.
                if (remote != IntPtr.Zero) VirtualFreeEx(process, remote, IntPtr.Zero, MEM_RELEASE);
                CloseHandle(process);
            }
        }

        /// <summary>
        /// すべてのデスクトップアイコンを名前・識別子・スクリーン座標つきで返す。
        /// 同じ名前が複数ある場合、2つ目以降の識別子は「名前#番号」とする。
        /// </summary>
        public static List<DesktopIcon> GetAllDesktopIcons()
        {
            return WithExplorerMemory((listView, process, remote) =>
            {
                var icons = new List<DesktopIcon>();
                int count = (int)SendMessage(listView, LVM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
                int itemSize = Marshal.SizeOf(typeof(LVITEMW));
                // Address inside the other process where the list view writes the item text.
                IntPtr remoteText = remote + itemSize;
                var text = new byte[TEXT_CHARS * 2];
                for (int i = 0; i < count; i++)
                {
                    // A fresh item is written for every index because the position query below
                    // overwrites the start of the same block.
                    var item = new LVITEMW { iItem = i, pszText = remoteText, cchTextMax = TEXT_CHARS };
                    WriteProcessMemory(process, remote, ref item, (IntPtr)itemSize, out _);
                    int length = (int)SendMessage(listView, LVM_GETITEMTEXTW, (IntPtr)i, remote);
                    ReadProcessMemory(process, remoteText, text, (IntPtr)text.Length, out _);
                    // Decodes only the returned character count, capped at 259 so a terminator
                    // slot remains: a return of 12 decodes 24 bytes.
                    string name = Encoding.Unicode.GetString(text, 0, Math.Min(length, TEXT_CHARS - 1) * 2);

                    // The list view writes the item's client-area position into the first bytes of
                    // the block; mapping to window zero below turns it into screen coordinates.
                    SendMessage(listView, LVM_GETITEMPOSITION, (IntPtr)i, remote);
                    ReadProcessMemory(process, remote, out POINT pt, (IntPtr)Marshal.SizeOf(typeof(POINT)), out _);
                    MapWindowPoints(listView, IntPtr.Zero, ref pt, 1);

                    string identity = name;
                    // Duplicate names get numbered identities in list order: three icons named A
                    // become A, A#2 and A#3, because each new one tries A, then A#2, then A#3
                    // until one is unused.
                    for (int n = 2; icons.Exists(x => x.Identity == identity); n++) identity = name + "#" + n;
                    icons.Add(new DesktopIcon { Name = name, Identity = identity, ScreenPoint = new Point(pt.X, pt.Y) });
                }
                return icons;
            }, new List<DesktopIcon>());
        }

        /// <summary>
        /// 渡されたアイコンを識別子で探し、それぞれのスクリーン座標へ移動する。渡されないアイコンは動かさない。
        /// </summary>
        public static void ApplyIconPositions(List<DesktopIcon> icons)
        {
            // Current identities and indexes come from a separate remote session first, and the
            // index found here is the one sent with LVM_SETITEMPOSITION32, so the icon order must
            // stay the same between the two steps.
            List<DesktopIcon> current = GetAllDesktopIcons();
            WithExplorerMemory((listView, process, remote) =>
            {
                foreach (DesktopIcon icon in icons)
                {
                    int index = current.FindIndex(x => x.Identity == icon.Identity);
                    // Icons with no matching identity on the current desktop are skipped silently.
                    if (index < 0) continue;
                    var pt = new POINT { X = icon.ScreenPoint.X, Y = icon.ScreenPoint.Y };
                    // Screen coordinates go back to list-view client coordinates, the reverse of
                    // the mapping in GetAllDesktopIcons.
                    MapWindowPoints(IntPtr.Zero, listView, ref pt, 1);
                    WriteProcessMemory(process, remote, ref pt, (IntPtr)Marshal.SizeOf(typeof(POINT)), out _);
                    // The message takes a pointer to the POINT just written into the other
                    // process.
                    SendMessage(listView, LVM_SETITEMPOSITION32, (IntPtr)index, remote);
                }
                // The result is discarded; if the list view or its process cannot be opened, every
                // icon stays where it is.
                return true;
            }, false);
        }

        #region シェルのフォルダービュー（COM）

        /// <summary>
        /// Members named _VtblGap reserve the given number of vtable slots so the declared methods
        /// sit at their native slot positions; changing a gap count or the member order shifts
        /// every later call onto a different native method.
        /// </summary>
        [ComImport, Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
        private interface IShellWindows
        {
            void _VtblGap1_8();
            [return: MarshalAs(UnmanagedType.IDispatch)]
            object FindWindowSW(ref object pvarloc, ref object pvarlocRoot, int swClass, out int phwnd, int swfwOptions);
        }

        [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }

        [ComImport, Guid("000214E2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellBrowser
        {
            void _VtblGap1_12();
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryActiveShellView();
        }

        [ComImport, Guid("1af3a467-214f-4298-908e-06b03e0b39f9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFolderView2
        {
            void _VtblGap1_9();
            void GetSpacing(ref POINT ppt);
            void _VtblGap2_22();
            void SetViewModeAndIconSize(int uViewMode, int iImageSize);
            void GetViewModeAndIconSize(out int puViewMode, out int piImageSize);
        }

        private const int CLSCTX_ALL = 0x17;

        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception, which the caller's catch
        /// converts to null.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false)]
        private static extern void CoCreateInstance(ref Guid rclsid, IntPtr pUnkOuter, int dwClsContext, ref Guid riid, out IShellWindows ppv);

        /// <summary>
        /// デスクトップのフォルダービュー。シェルの COM が使えない環境では null。
        /// </summary>
        private static IFolderView2 GetDesktopFolderView_UserFunc()
        {
            try
            {
                Guid clsidShellWindows = new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39");
                Guid iidShellWindows = typeof(IShellWindows).GUID;
                CoCreateInstance(ref clsidShellWindows, IntPtr.Zero, CLSCTX_ALL, ref iidShellWindows, out IShellWindows shellWindows);
                object desktop = 0x0000; // CSIDL_DESKTOP
                object root = null;
                // SWC_DESKTOP = 8, SWFO_NEEDDISPATCH = 1
                var provider = (IServiceProvider)shellWindows.FindWindowSW(ref desktop, ref root, 8, out _, 1);
                Guid topLevelBrowser = new Guid("4C96BE40-915C-11CF-99D3-00AA004AE837");
                Guid shellBrowser = typeof(IShellBrowser).GUID;
                // QueryService on the desktop window's service provider yields the top-level
                // IShellBrowser, whose active shell view is then cast to IFolderView2.
                var browser = (IShellBrowser)provider.QueryService(ref topLevelBrowser, ref shellBrowser);
                return (IFolderView2)browser.QueryActiveShellView();
            }
            catch
            {
                // Any failure along the chain, including a failed cast, ends in null, which both
                // public methods turn into false.
                return null;
            }
        }

        /// <summary>
        /// 表示モード・通常のアイコンサイズ・現在のアイコンサイズ・アイコン間隔を取得する。
        /// </summary>
        public static bool TryGetDesktopViewMetrics_UserFunc(out int viewMode, out int normalSize, out int currentSize, out Point spacing)
        {
            // Outputs get defaults before anything can fail: viewMode -1, currentSize 0, empty
            // spacing, and normalSize the system icon width, which the COM query never changes.
            viewMode = -1;
            normalSize = SystemInformation.IconSize.Width;
            currentSize = 0;
            spacing = Point.Empty;
            IFolderView2 view = GetDesktopFolderView_UserFunc();
            if (view == null) return false;
            try
            {
                view.GetViewModeAndIconSize(out viewMode, out currentSize);
                var pt = new POINT();
                view.GetSpacing(ref pt);
                spacing = new Point(pt.X, pt.Y);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 表示モードはそのままで、アイコンサイズを desiredSize（0 以下なら normalSize）にする。
        /// </summary>
        public static bool TrySetDesktopIconSize_UserFunc(int normalSize, int desiredSize)
        {
            IFolderView2 view = GetDesktopFolderView_UserFunc();
            if (view == null) return false;
            try
            {
                // Reads the current mode only to pass it back unchanged, so the call alters the
                // size alone; with desiredSize 0 and normalSize 32 the size becomes 32.
                view.GetViewModeAndIconSize(out int viewMode, out _);
                view.SetViewModeAndIconSize(viewMode, desiredSize > 0 ? desiredSize : normalSize);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
