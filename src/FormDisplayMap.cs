/*
 * Draws a scaled-down layout of all displays in a small topmost tool window and highlights the
 * display the map belongs to. ApplyMapInformation_UserFunc stores the entries and the target
 * screen and triggers a repaint; MoveToScreenAndShow_UserFunc centres the window on a screen's
 * work area and shows it with or without taking focus.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// すべてのディスプレイの配置を縮小して描くマップ（表示中のディスプレイに印を付ける）
    /// </summary>
    public class FormDisplayMap : Form
    {
        private DisplayIdentificationInfo[] _entries = new DisplayIdentificationInfo[0];
        private Screen _screen;
        private bool _activateOnShow = true;

        public FormDisplayMap()
        {
            Text = "ディスプレイマップ";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(360, 240);
            BackColor = Color.White;
            DoubleBuffered = true;
        }

        /// <summary>
        /// _activateOnShow is assigned before Show, so the window opens without focus when activate
        /// is false.
        /// </summary>
        protected override bool ShowWithoutActivation => !_activateOnShow;

        public void ApplyMapInformation_UserFunc(DisplayIdentificationInfo[] entries, Screen screen)
        {
            _entries = entries ?? new DisplayIdentificationInfo[0];
            _screen = screen;
            Invalidate();
        }

        /// <summary>
        /// そのディスプレイの作業領域の中央に置いて表示する（activate のときだけ前面・フォーカス）
        /// </summary>
        public void MoveToScreenAndShow_UserFunc(Screen screen, bool activate)
        {
            Rectangle wa;
            // An unusable screen leaves the window where it was and does not show it.
            if (!DisplayBoundsSafety.TryGetArea(screen, false, out wa)) { return; }
            // A 1920×1040 work area at the origin and a 380×270 window give (770, 385).
            Location = new Point(wa.Left + (wa.Width - Width) / 2, wa.Top + (wa.Height - Height) / 2);
            _activateOnShow = activate;
            if (!Visible) { Show(); }
            if (activate)
            {
                BringToFront();
                Activate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The early return also keeps Aggregate below from running on an empty sequence, which
            // would throw.
            if (_entries.Length == 0) { return; }

            // 全ディスプレイを囲む範囲を、余白を残してクライアント領域に収める
            Rectangle all = _entries.Select(x => x.Screen.Bounds).Aggregate(Rectangle.Union);
            const int margin = 12;
            // Two 1920×1080 displays side by side make a 3840×1080 union; in the 360×240 client
            // the widths give 336 / 3840 = 0.0875 and the heights 216 / 1080 = 0.2, so 0.0875 is
            // used and the whole layout fits.
            float scale = Math.Min((ClientSize.Width - margin * 2) / (float)all.Width, (ClientSize.Height - margin * 2) / (float)all.Height);

            using (var font = new Font("Segoe UI", 9f))
            {
                foreach (DisplayIdentificationInfo entry in _entries)
                {
                    Rectangle b = entry.Screen.Bounds;
                    // With that scale the right display starts at 12 + 1920 × 0.0875 = 180 and is
                    // 168 wide.
                    var r = new RectangleF(margin + (b.Left - all.Left) * scale, margin + (b.Top - all.Top) * scale, b.Width * scale, b.Height * scale);
                    // The entry whose device name matches the map's screen, ignoring case, gets
                    // the blue fill and the extra caption line.
                    bool isThis = _screen != null && string.Equals(entry.Screen.DeviceName, _screen.DeviceName, StringComparison.OrdinalIgnoreCase);

                    using (var fill = new SolidBrush(isThis ? Color.FromArgb(160, Color.SteelBlue) : Color.FromArgb(60, Color.Gray)))
                    {
                        e.Graphics.FillRectangle(fill, r);
                    }
                    e.Graphics.DrawRectangle(isThis ? Pens.Navy : Pens.DimGray, r.X, r.Y, r.Width, r.Height);

                    // Falls back to a label built from the device name when no identification
                    // number above zero is set.
                    string text = (entry.IdentificationNumber > 0 ? entry.IdentificationNumber.ToString() : MonitorKeyUtil.GetWindowsDisplayLabel(entry.DeviceName))
                        + (string.IsNullOrEmpty(entry.ManufacturerName) ? "" : "\n" + entry.ManufacturerName)
                        + (isThis ? "\n（このディスプレイ）" : "");
                    using (var center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    {
                        e.Graphics.DrawString(text, font, Brushes.Black, r, center);
                    }
                }
            }
        }
    }
}
