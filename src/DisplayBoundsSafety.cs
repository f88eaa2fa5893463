/*
 * Helpers for display-area calculations: a filter that separates fatal exceptions from ones worth
 * continuing after, a logger that cannot throw, and area and size checks that reject empty
 * screens.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// ディスプレイの範囲計算と、その例外処理を安全に行うための補助
    /// </summary>
    public static class DisplayBoundsSafety
    {
        /// <summary>
        /// 続行してよい例外か（例外フィルタ用）。致命的な例外は false。
        /// </summary>
        public static bool IsRecoverable(Exception ex)
        {
            // Returns false only for these four types; any other exception counts as recoverable.
            return !(ex is OutOfMemoryException || ex is StackOverflowException
                || ex is ThreadAbortException || ex is AccessViolationException);
        }

        /// <summary>
        /// 例外を記録する（例外は投げない）
        /// </summary>
        public static void Report(string operationJa, Exception ex)
        {
            try { Console.WriteLine(operationJa + " に失敗しました: " + ex); } catch { }
        }

        /// <summary>
        /// 作業領域（useBounds なら画面全体）を取る。使えない画面は false。
        /// </summary>
        public static bool TryGetArea(Screen screen, bool useBounds, out Rectangle area)
        {
            area = Rectangle.Empty;
            if (screen == null) { return false; }
            area = useBounds ? screen.Bounds : screen.WorkingArea;
            // A null screen leaves area empty; a screen with zero width or height returns false
            // but still sets area.
            return area.Width > 0 && area.Height > 0;
        }

        /// <summary>
        /// サイズを範囲内に収める
        /// </summary>
        public static Size FitSize(int w, int h, Rectangle area)
        {
            // Each side is clamped to between 1 and the area's side: 2000×0 in a 1920×1040 area
            // becomes 1920×1, and a zero-width area still yields width 1.
            return new Size(Math.Max(1, Math.Min(w, area.Width)), Math.Max(1, Math.Min(h, area.Height)));
        }
    }
}
