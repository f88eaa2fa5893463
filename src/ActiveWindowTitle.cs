/*
 * Reads the title text of the window that is currently in the foreground through user32 calls, and
 * returns null when no text comes back.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;

namespace AppManager
{
    public class ActiveWindowTitle
    {
        // Windows API の関数をインポート
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        public static string GetActiveWindowTitle()
        {
            // アクティブウィンドウのハンドルを取得
            const int nChars = 256;
            StringBuilder sb = new StringBuilder(nChars);
            // A zero count means no title was copied, so callers get null rather than an empty
            // string.
            if (GetWindowText(GetForegroundWindow(), sb, nChars) > 0)
            {
                return sb.ToString();
            }
            return null;
        }
    }
}
