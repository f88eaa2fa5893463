/*
 * Tests the speech guidance form and the speech settings form by driving FormSpeakSetting.Instance
 * and reading back what it writes to standard error as "speak: ..." lines. Spoken swaps stderr for
 * a StringWriter around each test body and disposes the singleton afterwards. Wait polls a speech
 * task while pumping, and Call invokes private click handlers by reflection. The tests cover
 * repeat suppression, cut-off requests, the global mute flag, pause and resume, and saving a
 * checkbox to the settings file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class SpeechTests
    {
        /// <summary>
        /// Polls until the task finishes or 10 seconds pass, calling BlackScreenTests.Pump(20)
        /// between checks instead of blocking. task.Result is read only after the assert confirms
        /// completion.
        /// </summary>
        internal static T Wait<T>(Task<T> task)
        {
            var sw = Stopwatch.StartNew();
            while (!task.IsCompleted && sw.ElapsedMilliseconds < 10000) BlackScreenTests.Pump(20);
            Assert.True(task.IsCompleted, "speech did not complete");
            return task.Result;
        }

        internal static void Call(object target, string handler)
        {
            // The handler is found among non-public instance methods and gets a null sender with
            // EventArgs.Empty. A misspelled name makes GetMethod return null, so Invoke throws.
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        // Runs body with stderr captured and a fresh speech form; returns what was written.
        private static string Spoken(Action<FormSpeakSetting> body)
        {
            var error = Console.Error;
            var captured = new StringWriter();
            Console.SetError(captured);
            try
            {
                body(FormSpeakSetting.Instance);
            }
            finally
            {
                // Restoring stderr and disposing the instance sit in finally so a failing assert
                // does not leak the capture or the form into later tests.
                Console.SetError(error);
                FormSpeakSetting.Instance.Dispose();
            }
            return captured.ToString();
        }

        [Fact]
        public void SpeakMessageAsync_Speaks_AndSkipsTheThirdRepeat()
        {
            string said = Spoken(f =>
            {
                Assert.True(Wait(f.SpeakMessageAsync("音声ガイドのテストです", false)));
                Assert.True(Wait(f.SpeakMessageAsync("音声ガイドのテストです", false)));
                // The first two identical requests return true and the third returns false.
                Assert.False(Wait(f.SpeakMessageAsync("音声ガイドのテストです", false)));
            });
            Assert.Contains("speak: 音声ガイドのテストです", said);
        }

        // A request that cuts off an earlier one waits for its own speech, not the cut-off one's completion.
        [Fact]
        public void NewRequest_WaitsForItsOwnSpeech()
        {
            Spoken(f =>
            {
                int spoken = 0, spokenWhenDone = -1;
                f.synthesizer.SpeakCompleted += (s, e) => { if (!e.Cancelled) spoken++; };
                f.SpeakMessageAsync("先の案内です", false);
                Task<bool> newer = f.SpeakMessageAsync("新しい案内です", false);
                // ExecuteSynchronously records the count at the moment newer completes, before any
                // later completion can raise it.
                newer.ContinueWith(t => spokenWhenDone = spoken, TaskContinuationOptions.ExecuteSynchronously);
                Assert.True(Wait(newer));
                // Only one uncancelled completion has happened by then, so newer did not finish on
                // the earlier request's completion.
                Assert.Equal(1, spokenWhenDone);

                f.SpeakMessageAsync("先の案内です", false);
                // The synchronous call repeats the same cut-off case, and its success brings the
                // uncancelled total to 2.
                Assert.True(f.SpeakMessage("新しい案内です", false));
                Assert.Equal(2, spoken);
            });
        }

        [Fact]
        public void SpeakMessageAsync_WithAllGuidanceOff_SpeaksNothing()
        {
            GlobalObject_002.Instance.SerializeVar.chkAllFormDisabledSpeak = true;
            try
            {
                string said = Spoken(f => Assert.False(Wait(f.SpeakMessageAsync("話さないメッセージ", true))));
                Assert.DoesNotContain("speak:", said);
            }
            finally
            {
                // The global mute flag is reset in finally because later tests share the same
                // GlobalObject_002 instance.
                GlobalObject_002.Instance.SerializeVar.chkAllFormDisabledSpeak = false;
            }
        }

        [Fact]
        public void PauseThenResume_SpeaksTheEarlierGuidance()
        {
            using (var form = new FormEnabledSpeak())
            {
                string said = Spoken(f =>
                {
                    Assert.True(Wait(f.SpeakMessageAsync("ランチャー画面の案内", false)));
                    Call(form, "btnStop_001_Click");
                    BlackScreenTests.Pump(1000);
                    Call(form, "btnResume_001_Click");
                    BlackScreenTests.Pump(1000);
                });
                // EndsWith checks that the pause notice is followed directly by a repeat of the
                // earlier guidance, in that order.
                Assert.EndsWith("speak: 音声ガイド【一時停止】" + Environment.NewLine + "speak: ランチャー画面の案内" + Environment.NewLine, said);
            }
        }

        [Fact]
        public void EnabledSpeakCheckbox_IsSavedToTheSettingsFile()
        {
            var g = GlobalObject_002.Instance;
            bool before = g.SerializeVar.chkLong_ON_TimerEnabledSpeak;
            using (var form = new FormEnabledSpeak())
            {
                var box = (CheckBox)form.Controls.Find("chkLong_ON_TimerEnabledSpeak", true)[0];
                box.Checked = !before;

                // A fresh SerializeVarClass discards the in-memory value, so the assert proves the
                // checkbox change reached the settings file.
                g.SerializeVar = new GlobalObject_002.SerializeVarClass();
                g.Read_002(GlobalObject_002.SysFileName);
                Assert.Equal(!before, g.SerializeVar.chkLong_ON_TimerEnabledSpeak);
                box.Checked = before;
            }
        }
    }
}
