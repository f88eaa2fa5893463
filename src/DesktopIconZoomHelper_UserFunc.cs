/*
 * Saves the desktop's icon spacing and view mode, and later restores the spacing by setting the
 * icon size directly. CaptureCurrentZoom_UserFunc reads the metrics once through
 * DesktopIconInterop. RestoreZoom_UserFunc repeats a loop: read the metrics, derive a size
 * correction from the spacing gap, set the new size, wait, then read again. It stops once both
 * spacings are within tolerance, the size cannot move, or changes stop taking effect, and each
 * pass blocks the calling thread for about 160 ms.
 */
namespace AppManager
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// デスクトップのアイコン表示倍率の保存・復元用クラス。
    ///
    /// 主な設計意図:
    ///  1) 「1ノッチ変更」を個別に数えるのではなく、アイコンサイズを目標に向けて直接設定する。
    ///  2) ズーム状態には「間隔」だけでなく ViewMode も保持する。
    /// </summary>
    internal static class DesktopIconZoomHelper_UserFunc
    {
        /// <summary>
        /// Bounds for the icon size requested in one pass; a correction that would pass them is cut
        /// to the bound.
        /// </summary>
        private const int MIN_ICON_SIZE = 16;
        private const int MAX_ICON_SIZE = 256;
        /// <summary>
        /// Largest size change in one pass, so a big spacing gap is closed over several passes.
        /// </summary>
        private const int MAX_CORRECTION_PER_STEP = 64;
        private const int APPLY_WAIT_MILLISECONDS = 160;

        /// <summary>
        /// 通常のデスクトップ表示倍率を保存・復元するための状態。
        /// </summary>
        public sealed class DesktopIconZoomState
        {
            public int ViewMode { get; set; } = -1;

            public int SpacingX { get; set; }
            public int SpacingY { get; set; }

            /// <summary>
            /// A failed capture leaves both spacings at 0, so that state is never valid and
            /// RestoreZoom_UserFunc rejects it at once.
            /// </summary>
            public bool IsValid => SpacingX > 0 && SpacingY > 0;

            public override string ToString()
            {
                return "ViewMode=" + ViewMode + ", SpacingX=" + SpacingX + ", SpacingY=" + SpacingY;
            }
        }

        public static DesktopIconZoomState CaptureCurrentZoom_UserFunc()
        {
            int viewMode;
            int normalSize;
            int currentSize;
            Point spacing;

            if (!DesktopIconInterop.TryGetDesktopViewMetrics_UserFunc(
                out viewMode,
                out normalSize,
                out currentSize,
                out spacing))
            {
                return new DesktopIconZoomState();
            }

            return new DesktopIconZoomState
            {
                ViewMode = viewMode,
                SpacingX = spacing.X,
                SpacingY = spacing.Y
            };
        }

        /// <summary>
        /// 保存時の倍率へ戻す。
        /// 目標の間隔との差からアイコンサイズを計算して直接設定し、反復で収束させる。
        /// </summary>
        public static bool RestoreZoom_UserFunc(DesktopIconZoomState target, int maxAttempts = 80)
        {
            // Whatever maxAttempts is passed, the loop runs between 1 and 40 times.
            if (target == null || !target.IsValid) return false;

            // 試行回数を制限して、無限待ちを避ける。
            int maxSteps = Math.Max(1, Math.Min(maxAttempts, 40));
            // Counts consecutive passes in which neither the size nor the spacing changed.
            int noChangeCount = 0;

            for (int step = 0; step < maxSteps; step++)
            {
                int viewMode;
                int normalSize;
                int currentSize;
                Point spacing;

                if (!DesktopIconInterop.TryGetDesktopViewMetrics_UserFunc(
                    out viewMode,
                    out normalSize,
                    out currentSize,
                    out spacing))
                {
                    return false;
                }

                var current = new DesktopIconZoomState
                {
                    ViewMode = viewMode,
                    SpacingX = spacing.X,
                    SpacingY = spacing.Y
                };

                if (IsAlmostSame_UserFunc(current, target))
                {
                    return true;
                }

                // item サイズと spacing は 1:1 ではないため、ここでは補正量の経験則を入れる。
                // spacing が目標より小さい場合は正、目標より大きい場合は負。
                int dx = target.SpacingX - current.SpacingX;
                int dy = target.SpacingY - current.SpacingY;
                // Example: target spacing (100,110) and current (80,86) give dx 20, dy 24 and a
                // correction of 22, so a size of 48 becomes 70. Math.Round rounds halves to even,
                // so dx 1 with dy 0 yields 0 here.
                int correction = (int)Math.Round((dx + dy) / 2.0);

                // 経験則で 0 になっても実値が違う場合は、わずかに動かして状態を再取得する。
                if (correction == 0)
                {
                    // With dx 1, dy 0 the summed gap is 1, and with dx 5, dy -5 it is 0; both give
                    // +1, so the size always moves.
                    correction = (target.SpacingX + target.SpacingY) - (current.SpacingX + current.SpacingY) >= 0 ? 1 : -1;
                }

                // 1回の補正量を制限し、大きい差は反復で収束させる。
                if (correction > MAX_CORRECTION_PER_STEP) correction = MAX_CORRECTION_PER_STEP;
                if (correction < -MAX_CORRECTION_PER_STEP) correction = -MAX_CORRECTION_PER_STEP;

                int desiredSize = currentSize + correction;
                if (desiredSize < MIN_ICON_SIZE) desiredSize = MIN_ICON_SIZE;
                if (desiredSize > MAX_ICON_SIZE) desiredSize = MAX_ICON_SIZE;

                // This happens only when the size already sits at 16 or 256 and the correction
                // points past it; the loop then ends and the looser final check decides.
                if (desiredSize == currentSize)
                {
                    break;
                }

                // A failed write ends the restore with false, skipping the final check.
                if (!DesktopIconInterop.TrySetDesktopIconSize_UserFunc(normalSize, desiredSize))
                {
                    return false;
                }

                WaitForExplorerApply_UserFunc();

                int newViewMode;
                int newNormalSize;
                int newCurrentSize;
                Point newSpacing;

                if (!DesktopIconInterop.TryGetDesktopViewMetrics_UserFunc(
                    out newViewMode,
                    out newNormalSize,
                    out newCurrentSize,
                    out newSpacing))
                {
                    return false;
                }

                var after = new DesktopIconZoomState
                {
                    ViewMode = newViewMode,
                    SpacingX = newSpacing.X,
                    SpacingY = newSpacing.Y
                };

                if (IsAlmostSame_UserFunc(after, target))
                {
                    return true;
                }

                // 変更が反映されない場合は数回まで再試行し、3回続いたら最終判定へ進む。
                if (newCurrentSize == currentSize && after.SpacingX == current.SpacingX && after.SpacingY == current.SpacingY)
                {
                    noChangeCount++;
                    if (noChangeCount >= 3) break;
                    continue;
                }

                noChangeCount = 0;
            }

            // Reached after the step limit, after three unchanged passes, or with the size stuck
            // at a bound; a gap of up to 4 per axis is accepted here instead of the loop's 2.
            var finalState = CaptureCurrentZoom_UserFunc();
            return IsAlmostSame_UserFunc(finalState, target, tolerance: 4);
        }

        /// <summary>
        /// Blocks the caller for 160 ms, then processes pending window messages; any exception from
        /// that is swallowed.
        /// </summary>
        private static void WaitForExplorerApply_UserFunc()
        {
            // アイコンサイズの変更は非同期に Explorer へ伝播することがある。
            // 短く待ち、必要なら次ループで再取得する。
            Thread.Sleep(APPLY_WAIT_MILLISECONDS);

            try
            {
                // UIスレッドを溜め込まないための軽いポンプ。
                Application.DoEvents();
            }
            catch
            {
                // メッセージポンプが使えない環境では無視。
            }
        }

        /// <summary>
        /// Compares only the two spacings, each against the tolerance; a null or invalid state on
        /// either side never matches. Example: (100,110) against (102,107) fails at tolerance 2 but
        /// passes at 4.
        /// </summary>
        private static bool IsAlmostSame_UserFunc(DesktopIconZoomState a, DesktopIconZoomState b, int tolerance = 2)
        {
            if (a == null || b == null) return false;
            if (!a.IsValid || !b.IsValid) return false;

            return Math.Abs(a.SpacingX - b.SpacingX) <= tolerance
                   && Math.Abs(a.SpacingY - b.SpacingY) <= tolerance;
        }
    }
}
