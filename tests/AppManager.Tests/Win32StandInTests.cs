/*
 * Checks that ActiveWindowTitle.GetActiveWindowTitle returns the text of a shown form after the
 * form is activated and focused.
 */
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class Win32StandInTests
    {
        [Fact]
        public void ActiveWindowTitle_IsTextOfFocusedForm()
        {
            using (var form = new Form { Text = "液晶保護テスト" })
            {
                form.Show();
                form.Activate();
                // Xvfb has no window manager: the X focus follows the pointer (PointerRoot).
                Cursor.Position = form.PointToScreen(new System.Drawing.Point(10, 10));
                // Twenty rounds of DoEvents with a 20 ms sleep give about 400 ms for activation
                // and focus messages to be processed before the title is read.
                for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                Assert.Equal("液晶保護テスト", ActiveWindowTitle.GetActiveWindowTitle());
                form.Close();
            }
        }
    }
}
