/*
 * Reads and sets the primary display's brightness as a percentage through the monitor
 * configuration API. Every public call goes through WithPhysicalMonitor, which opens the primary
 * display's physical monitors, passes the first handle to a callback and destroys them all
 * afterwards. Percentages are mapped linearly onto the monitor's own minimum–maximum range in both
 * directions, so each read and each write queries that range first.
 */
using System;
using System.Runtime.InteropServices;

namespace AppManager
{
    /// <summary>
    /// プライマリディスプレイの明るさ（％）を dxva2 のモニター設定 API で読み書きする
    /// </summary>
    public class BrightnessController
    {
        private const uint MONITOR_DEFAULTTOPRIMARY = 0x00000001;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PHYSICAL_MONITOR
        {
            public IntPtr hPhysicalMonitor;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szPhysicalMonitorDescription;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

        [DllImport("dxva2.dll")]
        private static extern bool GetNumberOfPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, out uint pdwNumberOfPhysicalMonitors);

        [DllImport("dxva2.dll")]
        private static extern bool GetPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, uint dwPhysicalMonitorArraySize, [Out] PHYSICAL_MONITOR[] pPhysicalMonitorArray);

        [DllImport("dxva2.dll")]
        private static extern bool GetMonitorBrightness(IntPtr hMonitor, out uint pdwMinimumBrightness, out uint pdwCurrentBrightness, out uint pdwMaximumBrightness);

        [DllImport("dxva2.dll")]
        private static extern bool SetMonitorBrightness(IntPtr hMonitor, uint dwNewBrightness);

        [DllImport("dxva2.dll")]
        private static extern bool DestroyPhysicalMonitors(uint dwPhysicalMonitorArraySize, PHYSICAL_MONITOR[] pPhysicalMonitorArray);

        /// <summary>
        /// 現在の明るさ（％）を読む。読めない時は false（value は -1）
        /// </summary>
        public bool TryGetBrightness(out int value)
        {
            // Stays -1 unless the callback succeeds, which gives -1 on any failure, including a
            // display with no physical monitor.
            int result = -1;
            bool ok = WithPhysicalMonitor(h =>
            {
                // A range with max <= min cannot be scaled, so it is treated as unreadable.
                // Example: min 20, max 220 and cur 120 give 100 × 100 / 200 = 50 %.
                if (!GetMonitorBrightness(h, out uint min, out uint cur, out uint max) || max <= min) return false;
                result = (int)Math.Round((cur - min) * 100.0 / (max - min));
                return true;
            });
            value = result;
            return ok;
        }

        /// <summary>
        /// 現在の明るさ（％）。読めない時は -1
        /// </summary>
        public int GetBrightness()
        {
            TryGetBrightness(out int value);
            return value;
        }

        /// <summary>
        /// 明るさ（％）をモニターの最小～最大に割り当てて設定する
        /// </summary>
        public void SetBrightness(int percent)
        {
            WithPhysicalMonitor(h =>
            {
                if (!GetMonitorBrightness(h, out uint min, out uint cur, out uint max)) return false;
                // Inverse of the read mapping: 50 % with min 20 and max 220 sets 20 + 50 × 200 /
                // 100 = 120.
                return SetMonitorBrightness(h, (uint)Math.Round(min + percent * (max - min) / 100.0));
            });
        }

        /// <summary>
        /// 値＋累積オフセットを 0～100 に収めて設定する（up はユーザーが動かした向き）
        /// </summary>
        public void SetBrightness(int value, int offset, bool up)
        {
            // Clamps the sum: value 90 with offset 20 sets 100, and value 5 with offset -10 sets
            // 0.
            SetBrightness(Math.Max(0, Math.Min(100, value + offset)));
        }

        /// <summary>
        /// プライマリディスプレイの物理モニターを取り出して action に渡し、後始末する
        /// </summary>
        private static bool WithPhysicalMonitor(Func<IntPtr, bool> action)
        {
            // The point (0,0) lies on the primary display, and the flag returns the primary
            // display if no monitor contains that point.
            IntPtr hMonitor = MonitorFromPoint(new POINT(), MONITOR_DEFAULTTOPRIMARY);
            if (!GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, out uint count) || count == 0) return false;
            PHYSICAL_MONITOR[] monitors = new PHYSICAL_MONITOR[count];
            if (!GetPhysicalMonitorsFromHMONITOR(hMonitor, count, monitors)) return false;
            try
            {
                // Only the first physical monitor behind the display is controlled; the finally
                // block releases all count handles even if the callback throws.
                return action(monitors[0].hPhysicalMonitor);
            }
            finally
            {
                DestroyPhysicalMonitors(count, monitors);
            }
        }
    }
}
