/*
 * Drives the music player form, its playlist export dialog and the audio-device mute target
 * settings. PlayerWithThreeFiles writes three files in a temp folder, shows the player and fills
 * its list by calling the private drag handlers with file-drop data. Later tests click buttons
 * found by control name and read private fields such as playlistBox by reflection. Output goes to
 * files under the program's Data folder: the .wpl and .m3u8 playlists, PlayListsName.txt and
 * SaveAudioDeviceSettings.txt. Where a button opens a CustomDialogBox, a timer answers Yes so that
 * the click can return.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace AppManager.Tests
{
    public class MusicTests
    {
        private static readonly string MusicDir = Path.Combine(Path.GetTempPath(), "appmanager_music");
        /// <summary>
        /// The numeric prefixes give the files a fixed order, which the list assertions compare
        /// against.
        /// </summary>
        private static readonly string[] Files = new[] { "1_朝の曲.wav", "2_昼の曲.wav", "3_夜の曲.wav" }.Select(n => Path.Combine(MusicDir, n)).ToArray();
        private static readonly string DataDir = AppTool.GetRootFolder() + "/Data";

        /// <summary>
        /// Reads a private instance field; the as cast yields null on a type mismatch, and a
        /// missing field throws.
        /// </summary>
        private static T Get<T>(object form, string name) where T : class
        {
            return form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form) as T;
        }

        private static void Drag(FormMusicPlayer player, string handler, string[] paths, Point screen)
        {
            // The drop carries the paths as FileDrop data at a screen point, with no keys held and
            // Move as the effect.
            var args = new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.Move);
            // The private handler is invoked with a null sender, the way the tests call every
            // handler.
            typeof(FormMusicPlayer).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(player, new object[] { null, args });
        }

        // The player shown with the three files: two dropped on the empty list, the third below the last row.
        private static FormMusicPlayer PlayerWithThreeFiles()
        {
            Directory.CreateDirectory(MusicDir);
            // Each file gets 64 bytes, so it exists on disk when it is dropped.
            foreach (string f in Files) File.WriteAllBytes(f, new byte[64]);
            var player = new FormMusicPlayer();
            player.Show();
            BlackScreenTests.Pump(100);
            var list = Get<ListBox>(player, "playlistBox");
            // A point five pixels above the bottom of the list's client area, in screen
            // coordinates, lies below the last row while the list holds few items.
            Point below = list.PointToScreen(new Point(10, list.ClientSize.Height - 5));
            Drag(player, "playlistBox_DragDrop", Files.Take(2).ToArray(), below);
            // A DragOver at the same point comes before the second drop, as it would in a real
            // drag.
            Drag(player, "playlistBox_DragOver", Files.Skip(2).ToArray(), below);
            Drag(player, "playlistBox_DragDrop", Files.Skip(2).ToArray(), below);
            // The third file lands after the first two, so the list holds all three in file order.
            Assert.Equal(Files, list.Items.Cast<string>());
            return player;
        }

        /// <summary>
        /// Unlike the caption lookup in the desktop tests, this finds a button by control Name
        /// anywhere under the form; [0] throws if none matches.
        /// </summary>
        private static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        }

        [Fact]
        public void MoveToTop_ThenUndoAndRedo()
        {
            using (var player = PlayerWithThreeFiles())
            {
                var list = Get<ListBox>(player, "playlistBox");
                list.SelectedIndex = 2;
                Click(player, "btnTop");
                // Moving index 2 to the top gives the order 2, 0, 1; undo must bring back 0, 1, 2,
                // and redo must bring back the moved order.
                string[] moved = { Files[2], Files[0], Files[1] };
                Assert.Equal(moved, list.Items.Cast<string>());
                Click(player, "btnUndo");
                Assert.Equal(Files, list.Items.Cast<string>());
                Click(player, "btnRedo");
                Assert.Equal(moved, list.Items.Cast<string>());
            }
        }

        [Fact]
        public void SaveSettings_WritesWplAndM3u8_ThatTheWplRewriteKeeps()
        {
            using (var player = PlayerWithThreeFiles())
            {
                // The fourth path contains an ampersand, which must be escaped for the .wpl XML to
                // load; it is only added to the list, not created on disk.
                string amp = MusicDir + "/4_R&B.wav", wplPath = DataDir + "/Music_OFF-Timer_Data/Music_PlayLists_UTF8.wpl";
                Get<ListBox>(player, "playlistBox").Items.Add(amp);
                // btnOverWrite writes both playlist files, and each is expected to contain every
                // dropped path.
                Click(player, "btnOverWrite");
                string wpl = File.ReadAllText(wplPath);
                string m3u8 = File.ReadAllText(DataDir + "/Music_OFF-Timer_Data/Music_PlayLists_UTF8.m3u8");
                Assert.All(Files, f => { Assert.Contains(f, wpl); Assert.Contains(f, m3u8); });
                // Rewritten from its own entries, the .wpl stays well-formed and keeps the paths.
                typeof(FormMusicPlayer).GetMethod("AppendSet_CreateWPLFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(player, null);
                // XDocument.Load throws if the rewrite left the ampersand unescaped, so loading it
                // is itself part of the check.
                var srcs = XDocument.Load(wplPath).Descendants("media").Select(m => (string)m.Attribute("src"));
                // Sources are compared after sorting, so only the set of paths matters, not their
                // order.
                Assert.Equal(Files.Append(amp).OrderBy(f => f), srcs.OrderBy(f => f));
            }
        }

        [Fact]
        public void CloseThenReopen_PositionTimerRunsAgain()
        {
            using (var player = PlayerWithThreeFiles())
            {
                // btnClose must leave the form usable: showing it again works, and the position
                // timer is running.
                Click(player, "btnClose");
                player.Show();
                Assert.True(player.timer1.Enabled);
            }
        }

        [Fact]
        public void Play_MakesTheSelectedFileCurrent()
        {
            using (var player = PlayerWithThreeFiles())
            {
                Get<ListBox>(player, "playlistBox").SelectedIndex = 1;
                Click(player, "playButton");
                // The pump gives the player time to load the file and advance past position zero.
                BlackScreenTests.Pump(300);
                var wmp = Get<AxWMPLib.AxWindowsMediaPlayer>(player, "axWindowsMediaPlayer");
                Assert.Equal(Files[1], wmp.currentMedia.sourceURL);
                Assert.True(wmp.Ctlcontrols.currentPosition > 0);
            }
        }

        [Fact]
        public void Export_WritesNamedM3u8_AndRecordsTheName()
        {
            string target = DataDir + "/Music_OFF-Timer_Data/テスト出力.m3u8";
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Deleting the target first means the assertions can only pass on a file written by
            // this run.
            File.Delete(target);
            using (var dialog = new SaveFileName_Dlg())
            using (var yes = new Timer { Interval = 200 })
            {
                // Application.StartupPath is the test runner's folder here; the program's folder under the app.
                typeof(SaveFileName_Dlg).GetField("PlaylistsNameFilePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, DataDir + "/PlayListsName.txt");
                dialog.UpdatePlaylist(Files);
                // With these four options cleared, the test expects the playlist at exactly the
                // typed name plus .m3u8.
                foreach (string box in new[] { "chkDate", "chkWindowsMediaPlayer", "chkITunes", "chkFoobar2000" })
                {
                    ((CheckBox)dialog.Controls.Find(box, true)[0]).Checked = false;
                }
                dialog.Controls.Find("EditFileName", true)[0].Text = "テスト出力";
                // Every 200 ms the timer answers Yes to any open CustomDialogBox, so a
                // confirmation shown during the save cannot block the test.
                yes.Tick += (s, e) => { foreach (var d in Application.OpenForms.OfType<CustomDialogBox>().ToArray()) d.DialogResult = DialogResult.Yes; };
                yes.Start();
                SpeechTests.Call(dialog, "btnSave_Click");
            }
            Assert.All(Files, f => Assert.Contains(f, File.ReadAllText(target)));
            // The exported name is expected as the first line of PlayListsName.txt.
            Assert.Equal("テスト出力", File.ReadLines(DataDir + "/PlayListsName.txt").First());
        }

        [Fact]
        public void MuteTargetSave_WritesBothLists_WithADetectedDevice()
        {
            // Deleting the settings file makes the form start from its detected device list.
            File.Delete(DataDir + "/SaveAudioDeviceSettings.txt");
            using (var music = new Form_ON_OFF_Music())
            using (var setting = new Form_AudioDeviceMuteTargetSetting())
            {
                setting.Show();
                var detected = (ListBox)setting.Controls.Find("listBoxUnselectedDevices", true)[0];
                // The test expects these two devices to be detected, in this order.
                Assert.Equal(new[] { "ヘッドホン (USB Audio Device)", "スピーカー (Realtek(R) Audio)" }, detected.Items.Cast<string>());

                detected.SelectedIndex = 1;
                // The click handler runs by reflection after the selection, as a user's click
                // would follow it.
                SpeechTests.Call(setting, "listBoxUnselectedDevices_Click");
                Click(setting, "buttonMoveToSpeakers");
                Click(setting, "buttonSaveSettings");
            }
            // If [Speakers] were missing, IndexOf would give -1, Take(-1) would yield nothing, and
            // the Contains check would fail.
            string[] lines = File.ReadAllLines(DataDir + "/SaveAudioDeviceSettings.txt");
            int speakers = Array.IndexOf(lines, "[Speakers]");
            // The file starts with [Headphones], a headphone entry sits before [Speakers], and the
            // moved device is the last line.
            Assert.Equal("[Headphones]", lines[0]);
            Assert.Contains("headphone", lines.Take(speakers));
            Assert.Equal("スピーカー (Realtek(R) Audio)", lines.Last());
        }

        [Fact]
        public void MuteTargetDefault_KeepsANameSavedUnderSpeakersOnlyThere()
        {
            // The saved file lists headphone under [Speakers] only, and the headphone section is
            // empty.
            File.WriteAllText(DataDir + "/SaveAudioDeviceSettings.txt", "[Headphones]\n\n[Speakers]\nheadphone\n");
            using (var setting = new Form_AudioDeviceMuteTargetSetting())
            {
                setting.Show();
                Click(setting, "btnDefault");
                // Default must not add headphone to the headphone list while it is kept among the
                // speakers.
                Assert.DoesNotContain("headphone", Get<ListBox>(setting, "listBoxHeadphones").Items.Cast<string>());
                Assert.Contains("headphone", Get<ListBox>(setting, "listBoxSpeakers").Items.Cast<string>());
            }
        }
    }
}
