/*
 * Drives the main form's desktop-icon and taskbar features end to end, and tests the layout
 * history store directly. Icon tests write a temporary text file of "x y name" lines and point
 * APPMANAGER_DESKTOP_ICONS at it. They then click a main-form button found by its caption and read
 * the file back to see where the program put the icons. Taskbar tests change the real shell
 * auto-hide state through SHAppBarMessage and switch it back off before finishing, so the place of
 * that restore call matters. Store tests use their own files and delete them afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class DesktopIconTests
    {
        /// <summary>
        /// Showing the form and pumping messages once lets its load handlers run, so the buttons
        /// exist before a test looks them up.
        /// </summary>
        private static FormMain ShowMain()
        {
            var form = new FormMain();
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static void Click(FormMain form, string text)
        {
            // Buttons are found by their visible caption among the children of the form's first
            // control; First throws if no caption matches.
            form.Controls[0].Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        private static string WriteDesktop(string text)
        {
            // GetTempFileName creates an empty file, which is then filled with one icon per line.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            Environment.SetEnvironmentVariable("APPMANAGER_DESKTOP_ICONS", file);
            return file;
        }

        [Fact]
        public void Clamp_MovesOnlyTheOffScreenIconInside()
        {
            string file = WriteDesktop("100 100 メモ.txt\n-500 300 ゴミ箱\n");
            using (var form = ShowMain())
            {
                Click(form, "アイコンを画面内に戻す");
                form.Close();
            }
            // The override is cleared before the assertion, so a failed assertion cannot leave it
            // set for the next test.
            Environment.SetEnvironmentVariable("APPMANAGER_DESKTOP_ICONS", null);
            // Only the off-screen icon moves: its x of -500 becomes 10 while its y of 300 stays,
            // and the icon at 100,100 is left as it was.
            Assert.Equal(new[] { "100 100 メモ.txt", "10 300 ゴミ箱" }, File.ReadAllLines(file));
        }

        [Fact]
        public void SaveMoveRestore_PutsIconsBack()
        {
            // Removing the saved history first means the restore can only use the layout this test
            // saves.
            File.Delete(AppTool.GetRootFolder() + "/Data/DesktopLayoutHistory.xml");
            string file = WriteDesktop("100 100 メモ.txt\n300 200 ゴミ箱\n");
            using (var form = ShowMain())
            {
                Click(form, "アイコン配置を保存");
                // Rewriting the file between save and restore moves both icons, so the restore has
                // something to undo.
                File.WriteAllText(file, "500 500 メモ.txt\n600 600 ゴミ箱\n");
                Click(form, "アイコン配置を復元");
                form.Close();
            }
            Environment.SetEnvironmentVariable("APPMANAGER_DESKTOP_ICONS", null);
            Assert.Equal(new[] { "100 100 メモ.txt", "300 200 ゴミ箱" }, File.ReadAllLines(file));
        }

        [Fact]
        public void SixteenthAllDisplaysBackup_DropsTheOldest()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var store = new DesktopLayoutStore(file);
            // Entry i is stamped i minutes after a point one hour ago, so entry 0 is the least
            // recently used of the sixteen.
            var first = DateTime.Now.AddHours(-1);
            var entries = Enumerable.Range(0, 16).Select(i => new DesktopLayoutEntry
            {
                MonitorId = DesktopLayoutStore.AllDisplaysKey,
                LastUsedAt = first.AddMinutes(i)
            }).ToList();
            entries.ForEach(store.AddBackupStrict_UserFunc);
            var kept = store.Load().Items.Select(x => x.Id).ToList();
            File.Delete(file);
            // Sixteen adds under the all-displays key leave fifteen entries in their original
            // order; the oldest one is dropped.
            Assert.Equal(entries.Skip(1).Select(x => x.Id), kept);
        }

        [Fact]
        public void UnreadableHistory_IsNotSavedOverByDelete()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<壊れた");
            // The store is expected to throw on the broken XML rather than write a fresh file over
            // it; the file is read back before it is deleted.
            Assert.ThrowsAny<Exception>(() => new DesktopLayoutStore(file).Delete("x"));
            string kept = File.ReadAllText(file);
            File.Delete(file);
            Assert.Equal("<壊れた", kept);
        }

        [Fact]
        public void HideTaskBar_SetsAutoHide()
        {
            var bar = new ShowTaskBar();
            bar.Hide_TaskBar();
            var state = new ShowTaskBar.APPBARDATA();
            // ABM_GETSTATE returns the taskbar state bits, and a value of exactly 1 means the
            // auto-hide bit alone.
            int hidden = ShowTaskBar.SHAppBarMessage(ShowTaskBar.ABMsg.ABM_GETSTATE, ref state);
            // Auto-hide is switched off before the assertion, so the shell is restored even when
            // the test fails.
            bar.TaskBar_AutoHide_OFF_Setting();
            Assert.Equal(1, hidden);
        }

        [Fact]
        public void TaskBar_AutoHideAtStart_OffByCheckBox_BackOnAtExit()
        {
            var bar = new ShowTaskBar();
            // Auto-hide is turned on before the form opens, so its check box should start checked.
            bar.TaskBar_AlwaysHide();
            var state = new ShowTaskBar.APPBARDATA();
            using (var form = ShowMain())
            {
                var cb = form.Controls[0].Controls.OfType<CheckBox>().First(c => c.Text == "タスクバーを自動的に隠す");
                Assert.True(cb.Checked);
                cb.Checked = false;
                // Masking with 1 checks only the auto-hide bit and ignores any other state bits.
                Assert.Equal(0, ShowTaskBar.SHAppBarMessage(ShowTaskBar.ABMsg.ABM_GETSTATE, ref state) & 1);
                form.Close();
            }
            // Closing the form is expected to turn auto-hide back on; the test then switches it
            // off again.
            Assert.Equal(1, ShowTaskBar.SHAppBarMessage(ShowTaskBar.ABMsg.ABM_GETSTATE, ref state) & 1);
            bar.TaskBar_AutoHide_OFF_Setting();
        }
    }
}
