/*
 * Tests the main form's off timer and quick-exec features against
 * GlobalObject.Instance.SystemData. Each test replaces that data and, in finally, resets it to a
 * new SystemData so later tests see an empty process list. Dialogs that would block a modal call
 * are answered by a WinForms timer that fires inside the dialog's message loop. One test launches
 * a real process and waits for the off timer to end it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class QuickExecTests
    {
        [Fact]
        public void EnableOffTimerFunc_TrueWithOneSetThroughAlarmDialog_FalseWithNone()
        {
            // Neither path exists, so nothing is launched.
            var a = new ProcessInfo { FileName = "/nonexistent/a.exe" };
            var b = new ProcessInfo { FileName = "/nonexistent/b.exe" };
            GlobalObject.Instance.SystemData.ProcessList = new List<ProcessInfo> { a, b };
            using (var main = new FormMain())
            {
                try
                {
                    using (var dlg = new FormOnTimerSetting(a))
                    {
                        dlg.Show();
                        Application.DoEvents();
                        // Pressing OK on the alarm dialog is expected to turn a's off timer on.
                        typeof(FormOnTimerSetting).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
                    }
                    Assert.True(main.EnableOffTimer_Func());
                    // With a switched off and b never enabled, no enabled entry is left.
                    a.EnableOffTimer = false;
                    Assert.False(main.EnableOffTimer_Func());
                }
                finally
                {
                    GlobalObject.Instance.SystemData = new SystemData();
                    // Calling it once more with the empty data lets the form re-evaluate, so
                    // nothing it set up for these entries carries over.
                    main.EnableOffTimer_Func();
                }
            }
        }

        [Fact]
        public void QuickExecOk_WithBlackScreenTicked_ShowsFormBlack()
        {
            GlobalObject.Instance.SystemData = new SystemData();
            using (var main = new FormMain())
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                // ダイアログ（既定で黒い画面に✔）が開いたら OK を押す
                timer.Tick += (s, e) =>
                {
                    Form dlg = Application.OpenForms["ClickOption_QuickExec"];
                    // The dialog is found by form name, and the timer stops before clicking so
                    // that OK is pressed only once.
                    if (dlg != null)
                    {
                        timer.Stop();
                        ((Button)dlg.Controls.Find("btnOK", true)[0]).PerformClick();
                    }
                };
                timer.Start();
                // The handler shows the dialog modally, and the timer fires inside that dialog's
                // message loop.
                typeof(FormMain).GetMethod("btnQuickExec_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, EventArgs.Empty });
                BlackScreenTests.Pump(100);
                try
                {
                    Assert.True(FormBlack.Instance.Visible);
                }
                finally
                {
                    // Cleanup dismisses the black forms before closing them, even when the
                    // assertion fails.
                    main.DismissAllBlackFormsByUser_UserFunc();
                    BlackScreenTests.CloseAll();
                }
            }
        }

        [Fact]
        public void ShowDialogOnce_AnsweredBeforeAutoClose_NextDialogStaysOpen()
        {
            using (var answer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // 開いているダイアログに「はい」で答える
                answer.Tick += (s, e) => { foreach (var d in Application.OpenForms.OfType<CustomDialogBox>().ToArray()) d.DialogResult = DialogResult.Yes; };
                answer.Start();
                // The first dialog uses the auto-close arguments and is answered at 100 ms, before
                // 400.
                Assert.Equal(DialogResult.Yes, CustomDialogBox.ShowDialogOnce(null, "1", "t", true, 400));
                // The second call has no auto-close arguments and is answered only after 800 ms,
                // so it returns Yes only if nothing left from the first dialog closes it earlier.
                answer.Interval = 800;
                Assert.Equal(DialogResult.Yes, CustomDialogBox.ShowDialogOnce(null, "2", "t"));
            }
        }

        [Fact]
        public void OffTimer_ClosesProcessOfDueEntry()
        {
            string file = Path.Combine(Path.GetTempPath(), "offtimer_sleep");
            // A copy under a temp name gives the process a file name that matches only this entry.
            File.Copy("/bin/sleep", file, true);
            // An OffTime one minute in the past makes the entry already due.
            var info = new ProcessInfo { FileName = file, EnableOffTimer = true, EnableOffTimerTime = true, OffTime = DateTime.Now.AddMinutes(-1) };
            GlobalObject.Instance.SystemData.ProcessList = new List<ProcessInfo> { info };
            // The sleep runs for 600 seconds unless the off timer ends it first.
            Process p = Process.Start(file, "600");
            using (var main = new FormMain())
            {
                try
                {
                    Assert.True(main.EnableOffTimer_Func());
                    // Waits up to about five seconds, 50 turns of 100 ms, pumping messages so the
                    // form's timer can fire.
                    for (int i = 0; i < 50 && !p.HasExited; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }
                    Assert.True(p.HasExited);
                }
                finally
                {
                    // The process is killed if it outlived the test, so it does not linger.
                    if (!p.HasExited) p.Kill();
                    GlobalObject.Instance.SystemData = new SystemData();
                    main.EnableOffTimer_Func();
                }
            }
        }
    }
}
