/*
 * Moves desktop icons that lie outside the virtual screen, the rectangle spanning all monitors,
 * back inside it. ClampAllIconsIntoVirtualScreen reads every icon through DesktopIconInterop,
 * clamps only the outside ones with ClampPointToRect and writes back just those.
 */
namespace AppManager
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using static DesktopIconInterop;

    /// <summary>
    /// 接続解除後に座標だけ復元失敗しないよう、画面外座標を補正する。
    /// </summary>
    internal static class DesktopIconRecovery
    {
        /// <summary>
        /// Inset from each edge of the virtual screen, so a moved icon lands 10 pixels inside
        /// rather than on the border.
        /// </summary>
        private const int ICON_MARGIN = 10;

        /// <summary>
        /// Each axis is clamped on its own, and left/top are checked before right/bottom, so if the
        /// rectangle is narrower than twice the margin the right or bottom bound wins. Example: r
        /// at (-1920,0) with size 3840x1080, margin 10 and p (2500,-50) gives (1910,10).
        /// </summary>
        public static Point ClampPointToRect(Point p, Rectangle r, int margin)
        {
            int x = p.X;
            int y = p.Y;

            int left = r.Left + margin;
            int top = r.Top + margin;
            int right = r.Right - margin;
            int bottom = r.Bottom - margin;

            if (x < left) x = left;
            if (y < top) y = top;
            if (x > right) x = right;
            if (y > bottom) y = bottom;

            return new Point(x, y);
        }

        /// <summary>
        /// 現在のアイコン位置を読み直し、仮想画面外にあるアイコンだけを画面内へ移動して適用する。
        /// </summary>
        public static void ClampAllIconsIntoVirtualScreen()
        {
            Rectangle vs = SystemInformation.VirtualScreen;
            List<DesktopIcon> icons = GetAllDesktopIcons();
            if (icons == null || icons.Count == 0) return;

            List<DesktopIcon> fixedIcons = icons
                .Select(ic =>
                {
                    Point p = ic.ScreenPoint;
                    // Contains excludes Right and Bottom, so an icon exactly on those edges counts
                    // as outside and is moved.
                    if (vs.Contains(p)) return null;
                    Point clamped = ClampPointToRect(p, vs, ICON_MARGIN);
                    return new DesktopIcon
                    {
                        Name = ic.Name,
                        Identity = ic.Identity,
                        ScreenPoint = clamped
                    };
                })
                .Where(x => x != null)
                .ToList();

            if (fixedIcons.Count > 0) ApplyIconPositions(fixedIcons);
        }
    }
}
