/*
 * Drives the black cover forms through FormMain's user functions and through the forms themselves,
 * checking visibility, bounds, opacity and dismissal across the primary and a secondary screen.
 * The static helpers pump the message loop, find visible FormBlackScreen instances and close every
 * cover or panel form, so each test ends with none of them open; BrightnessTests reuses them.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class BlackScreenTests
    {
        /// <summary>
        /// Runs DoEvents every 10 ms until at least ms milliseconds have passed, so timers and
        /// posted messages get to run; the body runs once even when ms is 0.
        /// </summary>
        internal static void Pump(int ms)
        {
            var sw = Stopwatch.StartNew();
            do { Application.DoEvents(); Thread.Sleep(10); } while (sw.ElapsedMilliseconds < ms);
        }

        internal static FormBlackScreen[] VisibleBlackScreens()
        {
            return Application.OpenForms.OfType<FormBlackScreen>().Where(f => f.Visible).ToArray();
        }

        internal static void CloseAll()
        {
            foreach (var f in Application.OpenForms.OfType<Form>().Where(f => f is FormBlackScreen || f is FormBlack || f is FormMonitorPanel).ToArray())
            {
                (f as FormMonitorPanel)?.AllowCloseOnce();
                f.Close();
                f.Dispose();
            }
        }

        internal static void DoubleClick(Form f)
        {
            // OnMouseDoubleClick is protected, so reflection calls it directly to simulate a left
            // double click at 10,10 without real input.
            typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(f, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 10, 10, 0) });
        }

        /// <summary>
        /// Tests that use this need a machine with a non-primary screen; First throws when there is
        /// none.
        /// </summary>
        private static Screen Second => Screen.AllScreens.First(s => !s.Primary);

        [Fact]
        public void Start_CoversBothScreens_AndMainDismissUncoversBoth()
        {
            using (var main = new FormMain())
            {
                main.StartAllBlackForms_UserFunc();
                Pump(100);
                Assert.True(FormBlack.Instance.Visible);
                Assert.Equal(Screen.PrimaryScreen.Bounds, FormBlack.Instance.Bounds);
                Assert.Equal(Second.DeviceName, Assert.Single(VisibleBlackScreens()).AttachedScreen.DeviceName);

                main.BeginTemporaryReleaseAllBlackForms_UserFunc();
                Pump(50);
                // During the temporary release both the main cover and the external one are
                // expected at 0.30 opacity, compared to two decimal places.
                Assert.Equal(0.30, FormBlack.Instance.Opacity, 2);
                Assert.Equal(0.30, VisibleBlackScreens()[0].Opacity, 2);

                main.DismissAllBlackFormsByUser_UserFunc();
                Pump(100);
                // After dismissal the static Instance is expected to be cleared, not merely
                // hidden.
                Assert.Null(FormBlack.Instance);
                Assert.Empty(VisibleBlackScreens());
            }
            CloseAll();
        }

        [Fact]
        public void DoubleClickOnExternal_HidesOnlyIt_AndRaisesDismissRequested()
        {
            var black = new FormBlack();
            black.Show();
            var bs = new FormBlackScreen("KEY2");
            string dismissed = null;
            bs.DismissRequested += k => dismissed = k;
            bs.ShowOnScreen(Second);
            Pump(50);

            DoubleClick(bs);
            Pump(50);

            Assert.False(bs.Visible);
            Assert.Equal("KEY2", dismissed);
            Assert.True(black.Visible);
            CloseAll();
        }

        [Fact]
        public void FormOnPrimaryScreen_StaysHiddenByPolicy()
        {
            var bs = new FormBlackScreen("P");
            bs.AttachScreen(Screen.PrimaryScreen);
            bs.Show();
            Pump(50);
            // Show was called, yet a form attached to the primary screen must still report itself
            // not visible.
            Assert.False(bs.Visible);
            CloseAll();
        }

        [Fact]
        public void SleepWait_HidesClock_AndResumeShowsItAgain()
        {
            FormBlackScreen.EnterSleepWaitMode_UserFunc();
            Pump(50);
            var bs = Assert.Single(VisibleBlackScreens());
            // The clock is told apart from the other labels by a font size above 20 points.
            var clock = bs.Controls.OfType<Label>().First(l => l.Font.Size > 20);
            Assert.False(clock.Visible);
            Assert.Contains(bs.Controls.OfType<Label>(), l => l.Text.Contains("スリープ"));

            FormBlackScreen.ResumeAfterSleepBlockerStop_UserFunc();
            Pump(50);
            Assert.True(clock.Visible);
            CloseAll();
        }

        [Fact]
        public void ClockFontSize_GrowsSmallToLarge_AndNoneIsZero()
        {
            var size = new Size(1024, 768);
            float small = FormBlackScreen.GetClockFontSize(size, FormBlackScreen.ClockSizePreset.Small);
            float medium = FormBlackScreen.GetClockFontSize(size, FormBlackScreen.ClockSizePreset.Medium);
            float large = FormBlackScreen.GetClockFontSize(size, FormBlackScreen.ClockSizePreset.Large);
            Assert.True(small < medium && medium < large);
            // None must give a size of 0 rather than the smallest font.
            Assert.Equal(0f, FormBlackScreen.GetClockFontSize(size, FormBlackScreen.ClockSizePreset.None));
        }
    }
}
