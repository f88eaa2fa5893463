/*
 * Tests the black-screen screensaver engine, a private nested type of FormBlackScreen reached only
 * through reflection. The engine keeps a static dictionary of last-activity UTC ticks per screen
 * device name, guarded by a static lock. The tests set the second screen's entry back in time and
 * then read how many seconds of idle it shows. StartEngine turns the screensaver option on with a
 * delay in minutes and applies the policy. StopEngine resets the settings to defaults before it
 * stops the engine and closes every black screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace AppManager.Tests
{
    public class ScreensaverTests
    {
        /// <summary>
        /// GetNestedType returns null if the nested type is missing, which makes every helper below
        /// fail.
        /// </summary>
        private static readonly Type Engine = typeof(FormBlackScreen).GetNestedType("ScreensaverEngine", BindingFlags.NonPublic);

        private static string Second => Screen.AllScreens.First(s => !s.Primary).DeviceName;

        /// <summary>
        /// Maps each screen's device name to the UTC ticks of its last activity.
        /// </summary>
        private static Dictionary<string, long> IdleTicks =>
            (Dictionary<string, long>)Engine.GetField("_lastActivityUtcTicks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private static void SetIdleSince(int seconds)
        {
            // Writing under the engine's own lock keeps the change from racing the engine's own
            // updates.
            lock (Engine.GetField("_lock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                IdleTicks[Second] = DateTime.UtcNow.AddSeconds(-seconds).Ticks;
        }

        /// <summary>
        /// Ticks are 100 ns, so dividing by 1e7 gives seconds: an entry set 30 s back reads about
        /// 30.
        /// </summary>
        private static double IdleSeconds => (DateTime.UtcNow.Ticks - IdleTicks[Second]) / 1e7;

        private static void StartEngine(int minutes)
        {
            var sv = GlobalObject_002.Instance.SerializeVar;
            sv.FormOption_cbUseFormBlackScreenAsScreensaver_Flag = true;
            sv.FormOption_numericUpDown_For_FormBlackScreen = minutes;
            // The policy method starts the engine from the flag and the minutes just set.
            Engine.GetMethod("TryAutoStartOrStopByPolicy", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            BlackScreenTests.Pump(300);
        }

        private static void StopEngine()
        {
            GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
            Engine.GetMethod("StopEngineAndDisposeAll_NoRestorePanels_UserFunc", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            BlackScreenTests.Pump(100);
            BlackScreenTests.CloseAll();
        }

        [Fact]
        public void PointerMotionOverSecondDisplay_ResetsItsIdleTime()
        {
            using (var main = new FormMain())
            {
                // エンジンは表示中のフォームがあって初めて動く
                main.Show();
                try
                {
                    StartEngine(1);
                    SetIdleSince(30);
                    // Xvfb の２画面はどちらも 0,0 にあり、点は後ろの画面（Display 1）に入る
                    Cursor.Position = new Point(100, 100);
                    BlackScreenTests.Pump(300);
                    // Moving the pointer between two points over the second screen should reset
                    // its idle time from 30 s to under 5.
                    Cursor.Position = new Point(200, 150);
                    BlackScreenTests.Pump(500);
                    Assert.InRange(IdleSeconds, 0, 5);
                }
                finally
                {
                    StopEngine();
                    main.Close();
                    MonitorPanelManager.Instance = null;
                }
            }
        }

        [Fact]
        public void SuspendThenResume_HidesCoversAndPanels_ThenBringsPanelsBackWithIdleRestarted()
        {
            using (var main = new FormMain())
            {
                main.Show();
                var power = typeof(FormMain).GetMethod("SystemEvents_PowerModeChanged", BindingFlags.NonPublic | BindingFlags.Instance);
                try
                {
                    StartEngine(1);
                    main.StartAllBlackForms_UserFunc();
                    BlackScreenTests.Pump(200);

                    // The private power handler is called directly, with a null sender and a
                    // Suspend event.
                    power.Invoke(main, new object[] { null, new PowerModeChangedEventArgs(PowerModes.Suspend) });
                    BlackScreenTests.Pump(300);
                    Assert.Empty(BlackScreenTests.VisibleBlackScreens());
                    Assert.False(FormBlack.Instance.Visible);
                    Assert.DoesNotContain(Application.OpenForms.OfType<FormMonitorPanel>(), p => p.Visible);

                    // An idle time of 600 s is well past the one-minute delay, so unless resume
                    // resets it, the covers would come straight back.
                    SetIdleSince(600);
                    power.Invoke(main, new object[] { null, new PowerModeChangedEventArgs(PowerModes.Resume) });
                    BlackScreenTests.Pump(2500);
                    Assert.Contains(Application.OpenForms.OfType<FormMonitorPanel>(), p => p.Visible);
                    // After resume, the panels return, the idle time is restarted and no black
                    // screen shows.
                    Assert.InRange(IdleSeconds, 0, 5);
                    Assert.Empty(BlackScreenTests.VisibleBlackScreens());
                }
                finally
                {
                    // Cleanup dismisses black forms before stopping the engine and closing the
                    // form.
                    main.DismissAllBlackFormsByUser_UserFunc();
                    StopEngine();
                    main.Close();
                    MonitorPanelManager.Instance = null;
                }
            }
        }
    }
}
