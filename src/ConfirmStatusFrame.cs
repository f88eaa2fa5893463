/*
 * Shows a borderless, topmost yellow message window centred on the screen or on an owner form,
 * then fades it out and hides it. DoFade blocks the calling thread for its whole duration, pumping
 * messages with Application.DoEvents so the window still paints.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// メッセージを表示してフェードアウトする小さな状態表示ウィンドウ。DoFade はフェードが終わってから戻る。
    /// </summary>
    public class ConfirmStatusFrame : Form
    {
        private readonly Label label = new Label();

        public ConfirmStatusFrame()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.LightYellow;
            Size = new Size(360, 60);
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(label);
        }

        public void DoFade(string message, Form owner = null)
        {
            label.Text = message;
            if (owner != null)
            {
                StartPosition = FormStartPosition.Manual;
                // Centres on the owner: an owner at (100,100) sized 800×600 with this 360×60
                // window gives (320, 370).
                Location = new Point(owner.Left + (owner.Width - Width) / 2, owner.Top + (owner.Height - Height) / 2);
            }
            Opacity = 1.0;
            Show();
            // 約 1 秒：0.5 秒表示して 0.5 秒で消える
            for (int i = 0; i < 20; i++)
            {
                // Opacity falls from 1.0 at step 10 to 0.1 at step 19, and the window is hidden
                // after step 19.
                if (i >= 10) { Opacity = (20 - i) / 10.0; }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Hide();
        }
    }
}
