/*
 * Moves the tray window back inside the primary display's working area, clamping each axis so the
 * whole window stays on screen where it fits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// タスクトレイ用の小窓
    /// </summary>
    public class FormToTaskTray : Form
    {
        /// <summary>
        /// メインディスプレイの作業領域内に収める
        /// </summary>
        public void ConstrainToPrimaryScreen_UserFunc()
        {
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            int x = Math.Max(wa.Left, Math.Min(Left, wa.Right - Width));
            int y = Math.Max(wa.Top, Math.Min(Top, wa.Bottom - Height));
            Location = new Point(x, y);
        }
    }
}
