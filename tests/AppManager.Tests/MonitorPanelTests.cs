/*
 * Exercises the manager that keeps one panel form per screen and swaps a panel for a black screen
 * and back. StartManager clears the static Instance, then calls Start and BuildOrUpdate in that
 * order. Stop disposes the manager, clears Instance, closes black screens and deletes
 * MonitorsSettings.xml, so each test starts without saved profiles. Private members such as the
 * ReleaseRequested delegate and the _settings field are reached by reflection. The tests expect a
 * second, non-primary screen.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class MonitorPanelTests
    {
        /// <summary>
        /// First throws when the machine has only a primary screen.
        /// </summary>
        private static Screen Second => Screen.AllScreens.First(s => !s.Primary);

        private static MonitorPanelManager StartManager()
        {
            // Anything the manager posts through SynchronizationContext.Current then runs on this
            // thread's message loop while the tests pump.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            MonitorPanelManager.Instance = null;
            var mgr = new MonitorPanelManager();
            mgr.Start();
            mgr.BuildOrUpdate();
            return mgr;
        }

        private static FormMonitorPanel PanelOn(Screen s)
        {
            // Returns null when no panel targets the screen, and throws if two do.
            return Application.OpenForms.OfType<FormMonitorPanel>().SingleOrDefault(p => p.TargetScreen.DeviceName == s.DeviceName);
        }

        private static void Stop(MonitorPanelManager mgr)
        {
            mgr.Dispose();
            MonitorPanelManager.Instance = null;
            BlackScreenTests.CloseAll();
            File.Delete(AppTool.GetRootFolder() + "\\Data\\MonitorsSettings.xml");
        }

        [Fact]
        public void Build_MakesOnePanelPerScreen_AndBlackThenDismissSwapsPanelAndBlack()
        {
            var mgr = StartManager();
            // Two visible panels means one for each of the two screens.
            Assert.Equal(2, Application.OpenForms.OfType<FormMonitorPanel>().Count(p => p.Visible));

            var panel = PanelOn(Second);
            panel.Controls.OfType<Button>().First(b => b.Text == "黒画面").PerformClick();
            BlackScreenTests.Pump(100);
            // Exactly one black screen is visible, and it sits on the second display.
            Assert.Equal(Second.DeviceName, Assert.Single(BlackScreenTests.VisibleBlackScreens()).AttachedScreen.DeviceName);
            // The panel may be hidden or gone while the black screen covers its screen.
            Assert.True(PanelOn(Second) == null || !PanelOn(Second).Visible);

            // パネル自身の ReleaseRequested で解除する（パネルは黒画面が閉じているのでイベントを直接上げる）
            ((Action<string>)typeof(FormMonitorPanel).GetField("ReleaseRequested", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel))(MonitorKeyUtil.GetKey(Second));
            BlackScreenTests.Pump(100);
            Assert.Empty(BlackScreenTests.VisibleBlackScreens());
            Assert.True(PanelOn(Second).Visible);
            Stop(mgr);
        }

        [Fact]
        public void AfterPolicyStopAndReturn_DismissStillBringsPanelBack()
        {
            var mgr = StartManager();
            var sv = GlobalObject_002.Instance.SerializeVar;
            // Each flag change is followed by setting the clock preset to its own current value,
            // which leaves the preset unchanged; the test relies on that call to make the program
            // act on the flag.
            sv.cbDo_not_Use_the_FormMonitorPanel_Func = true;
            FormBlackScreen.SetDefaultClockSizePreset(FormBlackScreen.GetDefaultClockSizePreset());
            BlackScreenTests.Pump(50);
            sv.cbDo_not_Use_the_FormMonitorPanel_Func = false;
            FormBlackScreen.SetDefaultClockSizePreset(FormBlackScreen.GetDefaultClockSizePreset());

            mgr.ShowBlack(MonitorKeyUtil.GetKey(Second));
            BlackScreenTests.Pump(50);
            // Double-clicking the black screen dismisses it, and the panel must come back even
            // after the stop and return.
            BlackScreenTests.DoubleClick(BlackScreenTests.VisibleBlackScreens()[0]);
            BlackScreenTests.Pump(100);
            Assert.True(PanelOn(Second).Visible);
            Stop(mgr);
        }

        [Fact]
        public void X_HidesPanel_AndRebuildKeepsItHidden()
        {
            var mgr = StartManager();
            var panel = PanelOn(Second);
            panel.Close();
            // Closing with X only hides the panel: it stays undisposed and is marked IsHiddenByX.
            Assert.True(panel.IsHiddenByX);
            Assert.False(panel.IsDisposed || panel.Visible);

            mgr.BuildOrUpdate();
            // A rebuild reuses the same hidden panel object instead of making a new visible one.
            Assert.Same(panel, PanelOn(Second));
            Assert.False(panel.Visible);
            Stop(mgr);
        }

        [Fact]
        public void MovedPanelPosition_ComesBackInNewManager()
        {
            var mgr = StartManager();
            var panel = PanelOn(Second);
            Rectangle wa = Second.WorkingArea;
            // The panel is moved to 150,90 inside the second screen's working area.
            panel.Location = new Point(wa.Left + 150, wa.Top + 90);
            // OnResizeEnd is called as it would be at the end of a drag, so the panel records its
            // new place.
            typeof(Form).GetMethod("OnResizeEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { EventArgs.Empty });
            // ドラッグの後で管理側が設定を保存しても（まだ見ていない画面が来たとき）位置は残る
            var settings = (MonitorsSettings)typeof(MonitorPanelManager).GetField("_settings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mgr);
            // Removing the primary screen's profile makes the next BuildOrUpdate treat that screen
            // as new.
            settings.Profiles.RemoveAll(p => p.MonitorKey == MonitorKeyUtil.GetKey(Screen.PrimaryScreen));
            mgr.BuildOrUpdate();
            mgr.Dispose();
            BlackScreenTests.CloseAll();

            // A new manager reads the saved settings back, so the second panel should open at the
            // dragged point.
            mgr = StartManager();
            Assert.Equal(new Point(wa.Left + 150, wa.Top + 90), PanelOn(Second).Location);
            Stop(mgr);
        }
    }
}
