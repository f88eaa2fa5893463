/*
 * Lets the user name a playlist export and writes the track paths held in KeepOrder as .wpl, .m3u
 * or .m3u8 files into Data\Music_OFF-Timer_Data under the folder returned by
 * AppTool.GetRootFolder. The caller passes the track list through UpdatePlaylist before Save is
 * clicked; without it, saving stops with a fading message. The name comes from a combo box whose
 * items are the first 15 lines of PlayListsName.txt. chkOptionAddText combines that name with the
 * timestamp taken on Load and the player suffixes into read-only preview boxes. btnSave_Click uses
 * those previews as file names when a player is checked, and otherwise the plain name with .m3u8;
 * every save that passes its checks moves the name to the top of the history file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// プレイリストのファイル名を指定して保存（エクスポート）するダイアログ
    /// </summary>
    public class SaveFileName_Dlg : Form
    {
        #region フィールド

        // アプリケーションフォルダの下にある Data フォルダのパス
        private string dataFolderPath = Path.Combine(Application.StartupPath, "Data");

        /// <summary>
        /// PlayListsName.txt のパス
        /// </summary>
        private string PlaylistsNameFilePath = Path.Combine(Application.StartupPath, "Data", "PlayListsName.txt");
        /// <summary>
        /// Backing field for Instance; closing or hiding the dialog does not clear it, only
        /// disposal makes the getter build a new one.
        /// </summary>
        private static SaveFileName_Dlg _instance;
        #endregion

        #region プロパティ

        /// <summary>
        /// Shared dialog object; a disposed or null instance is replaced on the next get, so
        /// assigning null through the setter also forces a fresh dialog.
        /// </summary>
        public static SaveFileName_Dlg Instance
        {
            get
            {
                // もし Form が破棄されていたら、再生成する
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new SaveFileName_Dlg();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }
        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SaveFileName_Dlg()
        {
            // デザイナによる初期化
            InitializeComponent();

            // Fixed-size dialog centred on screen; TopMost is switched off again at the end of
            // Load, so it only keeps the window in front while it opens.
            MaximizeBox = false;
            MinimizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            WindowState = System.Windows.Forms.FormWindowState.Normal;

            TopMost = true;
        }

        /// <summary>
        /// Track paths in playback order; each export method writes one entry per element, and a
        /// null or empty array blocks saving. Only the array reference is stored, so later changes
        /// to the caller's array show up in exports.
        /// </summary>
        string[] KeepOrder;

        public void UpdatePlaylist(string[] newOrder)
        {
            // Must be called before the Save click, because every export method and btnSave_Click
            // check KeepOrder first.
            KeepOrder = newOrder;
        }

        /// <summary>
        /// Timestamp prefix, taken once in Load; previews and the plain export all share it, so
        /// every file from one dialog session gets the same time.
        /// </summary>
        string KeepTime;

        public string CreateDateTime(string format)
        {
            // Uses the current local time. The format used in Load has only dots, underscores and
            // hyphens as separators, so the result holds no character that ProhibitFileName
            // rejects.
            return DateTime.Now.ToString(format);
        }
        /// <summary>
        /// Refills the combo box from the history file, keeping at most the first 15 lines; a
        /// missing file leaves the current items as they are.
        /// </summary>
        private void LoadPlaylistsName()
        {
            if (File.Exists(PlaylistsNameFilePath))
            {
                // 保存してある名前（拡張子なし）を、そのまま ComboBoxに登録
                List<string> playlistsList = File.ReadAllLines(PlaylistsNameFilePath).Take(15).ToList();

                EditFileName.Items.Clear();
                EditFileName.Items.AddRange(playlistsList.ToArray());

                // An emptied history file gives zero lines, so nothing is selected; selecting
                // index 0 changes the combo text, which raises TextChanged and refreshes all
                // previews.
                if (playlistsList.Count > 0)
                {
                    EditFileName.SelectedIndex = 0;
                }
            }
        }

        public void SavePlaylistsName(string playlistName)
        {
            // The name is kept as given, dots and slashes included; callers with a playlist file
            // pass its name without the extension.
            // Strips the player suffixes so that a name passed in with a suffix is stored under
            // its base name. Example: "Mix_For_iTunes" becomes "Mix".
            playlistName = playlistName.Replace("_For_Windows_Media_Player", "").Replace("_For_iTunes", "").Replace("_For_foobar2000", "");

            // With no history file yet, the list starts empty and the first save creates the file
            // with a single line; the Data folder itself must already exist for the write to
            // succeed.
            List<string> currentPlaylists = new List<string>();

            if (File.Exists(PlaylistsNameFilePath))
            {
                currentPlaylists = File.ReadAllLines(PlaylistsNameFilePath).ToList();
            }

            // List.Remove drops only the first exact, case-sensitive match, then the name goes to
            // the front. Example: history A, B, C and name B give B, A, C.
            currentPlaylists.Remove(playlistName);
            currentPlaylists.Insert(0, playlistName);

            // Names beyond the 15th are cut off here, which keeps the file the same size that
            // LoadPlaylistsName reads.
            File.WriteAllLines(PlaylistsNameFilePath, currentPlaylists.Take(15));

            LoadPlaylistsName();
        }

        /// <summary>
        /// ロード時に行う処理
        /// </summary>
        private void SaveFileName_Dlg_Load(object sender, EventArgs e)
        {
            // chkDate starts unchecked in the designer, so setting it here raises CheckedChanged
            // and fills all three preview boxes once before they are hidden.
            chkDate.Checked = true;
            chkITunes.Checked = false;
            chkFoobar2000.Checked = false;
            lastFileName_001.ReadOnly = true;
            lastFileName_002.ReadOnly = true;
            lastFileName_003.ReadOnly = true;

            FileType_001.ReadOnly = true;
            FileType_002.ReadOnly = true;
            FileType_003.ReadOnly = true;
            KeepTime = CreateDateTime("yyyy.MM.dd_HH-mm-ss");

            FileType_001.Visible = lastFileName_001.Visible = false;
            FileType_002.Visible = lastFileName_002.Visible = false;
            FileType_003.Visible = lastFileName_003.Visible = false;

            LoadPlaylistsName();

            // Assigning the text raises TextChanged, so the previews are rebuilt with this default
            // name after any history item was selected above.
            EditFileName.Text = "お気に入り曲集";

            // Only a warning; the dialog still opens, and btnSave_Click repeats this check and
            // refuses to save.
            if (KeepOrder == null || KeepOrder.Length == 0)
            {
                ConfirmStatusFrame confirmStatus = new ConfirmStatusFrame();
                confirmStatus.DoFade("プレイリストに曲が１曲もありません", null);
                confirmStatus.Dispose();
            }

            TopMost = false;
        }

        /// <summary>
        ///  出力ファイル名を設定
        /// </summary>
        /// <param name="obj"></param>
        private void chkOptionAddText(object obj)
        {
            // Example: with the date checked, name Mix and iTunes checked, box 2 becomes the
            // timestamp, an underscore, Mix, then _For_iTunes.
            string baseFileName = chkDate.Checked ? KeepTime + "_" + EditFileName.Text : EditFileName.Text;

            // Only the preview tied to the sender is rebuilt, except that a change to the name or
            // the date option rebuilds all three. An unchecked player's box still gets the
            // unsuffixed name but stays hidden.
            if (obj == EditFileName || obj == chkDate || obj == chkWindowsMediaPlayer)
            {
                lastFileName_001.Text = chkWindowsMediaPlayer.Checked ? baseFileName + "_For_Windows_Media_Player" : baseFileName;
                // Forbidden characters become underscores here, so the preview already shows the
                // exact name btnSave_Click will use.
                lastFileName_001.Text = ProhibitFileName(lastFileName_001.Text, true);
            }
            if (obj == EditFileName || obj == chkDate || obj == chkITunes)
            {
                lastFileName_002.Text = chkITunes.Checked ? baseFileName + "_For_iTunes" : baseFileName;
                lastFileName_002.Text = ProhibitFileName(lastFileName_002.Text, true);
            }
            if (obj == EditFileName || obj == chkDate || obj == chkFoobar2000)
            {
                lastFileName_003.Text = chkFoobar2000.Checked ? baseFileName + "_For_foobar2000" : baseFileName;
                lastFileName_003.Text = ProhibitFileName(lastFileName_003.Text, true);
            }
        }

        private void chkDate_CheckedChanged(object sender, EventArgs e)
        {
            chkOptionAddText(sender);
        }
        private void chkWindowsMediaPlayer_CheckedChanged(object sender, EventArgs e)
        {
            chkOptionAddText(sender);
            // Each player's preview and extension box are visible only while that player is
            // checked.
            FileType_001.Visible = lastFileName_001.Visible = chkWindowsMediaPlayer.Checked;
        }

        private void chkITunes_CheckedChanged(object sender, EventArgs e)
        {
            chkOptionAddText(sender);
            FileType_002.Visible = lastFileName_002.Visible = chkITunes.Checked;
        }

        private void chkFoobar2000_CheckedChanged(object sender, EventArgs e)
        {
            chkOptionAddText(sender);
            FileType_003.Visible = lastFileName_003.Visible = chkFoobar2000.Checked;
        }

        /// <summary>
        /// ファイル名チェック
        /// </summary>
        /// <param name="tempFileName"></param>
        /// <param name="AutoSkipMode"></param>
        /// <returns></returns>
        public static string ProhibitFileName(string tempFileName, bool AutoSkipMode)
        {
            // Null or empty input returns an empty string in both modes.
            if (string.IsNullOrEmpty(tempFileName))
            {
                return "";
            }
            // 禁則文字 ＼／：＊？＜＞｜”
            string NotOKthings = @"[\\/:*?""<>|]";

            // Only the nine characters in the pattern are checked; a backslash or slash is among
            // them, so a name cannot add folder levels to the save path.
            if (!Regex.IsMatch(tempFileName, NotOKthings))
            {
                // 禁則文字が含まれていないので、そのまま返す
                return tempFileName;
            }
            else
            {
                // With AutoSkipMode each forbidden character becomes an underscore, for example
                // A:B? becomes A_B_; without it the whole name is rejected as an empty string.
                if (AutoSkipMode)
                {
                    return ReplaceIllegalChars(tempFileName, "_");
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 禁則文字を指定の文字列に置き換えるメソッド
        /// </summary>
        /// <param name="input">置き換え対象</param>
        /// <param name="replacement">置き換え文字列</param>
        /// <returns>変換後の文字列</returns>
        private static string ReplaceIllegalChars(string input, string replacement)
        {
            string NotOKthings = @"[\\/:*?""<>|]";

            // Every match is replaced separately, so a::b becomes a__b rather than a_b.
            return Regex.Replace(input, NotOKthings, replacement);
        }

        #region 各ボタン押下時処理

        /// <summary>
        /// Save ボタン押下時処理
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Checks run in this order: tracks present, name not blank, then confirmation only
            // when no player is checked.
            if (KeepOrder == null || KeepOrder.Length == 0)
            {
                Console.Beep();

                //プレイリストに１曲もありません【保存キャンセル】

                ConfirmStatusFrame confirmStatus = new ConfirmStatusFrame();
                confirmStatus.DoFade("プレイリストに１曲もありません【保存キャンセル】", null);
                confirmStatus.Dispose();

                return;
            }

            // 名前が空なら、拡張子だけのファイルも空の履歴も作らない
            if (string.IsNullOrWhiteSpace(EditFileName.Text))
            {
                Console.Beep();
                ConfirmStatusFrame confirmStatus = new ConfirmStatusFrame();
                confirmStatus.DoFade("ファイル名がありません【保存キャンセル】", null);
                confirmStatus.Dispose();
                return;
            }

            string baseFileName = "";

            if (!chkWindowsMediaPlayer.Checked && !chkITunes.Checked && !chkFoobar2000.Checked)
            {
                // baseFileName is only set in this branch; the plain .m3u8 export further down
                // depends on the same "no player checked" condition, so both checks must stay in
                // step or the file name becomes just ".m3u8".
                baseFileName = chkDate.Checked ? KeepTime + "_" + EditFileName.Text : EditFileName.Text;

                // The confirmation shows the name before forbidden characters are replaced;
                // CreateM3U8FileUTF8_002 replaces them when it builds the path.
                string messageBoxVB = "以下のファイル名で出力しますか？" + "\n" + "\n　　" + baseFileName + ".m3u8　　" + "\n";

                string caption = "ファイル名確認";

                using (CustomDialogBox cutomBox = new CustomDialogBox(null, messageBoxVB, caption))
                {
                    // Any result other than Yes ends the click before the history is touched or a
                    // file is written.
                    if (cutomBox.ShowDialog() != DialogResult.Yes)
                    {
                        // Cancel なら、ここで処理中断
                        return;
                    }
                }
            }

            // デフォルトプレイリストの名前をリストに保存
            this.SavePlaylistsName(EditFileName.Text);
            this.LoadPlaylistsName();

            // ■プレーヤーに渡す用のプレイリスト .m3u8
            if (!chkWindowsMediaPlayer.Checked && !chkITunes.Checked && !chkFoobar2000.Checked) CreateM3U8FileUTF8_002(baseFileName + ".m3u8", true);

            // Windows Media Player
            if (chkWindowsMediaPlayer.Checked) CreateWPLFile_002(lastFileName_001.Text + ".wpl", true);

            // ■プレーヤーに渡す用のプレイリスト .m3u
            if (chkITunes.Checked) CreateM3UFileUtf8_002(lastFileName_002.Text + ".m3u", true);

            // ■プレーヤーに渡す用のプレイリスト foobar2000
            if (chkFoobar2000.Checked) CreateM3U8FileUTF8_002(lastFileName_003.Text + ".m3u8", true);

            // The dialog is hidden rather than closed, so Instance returns this same object next
            // time; it is hidden even when an overwrite prompt was declined and no file was
            // written.
            this.Visible = false;
        }

        /// <summary>
        /// Returns the full path written, or an empty string when there are no tracks or the user
        /// declines to overwrite.
        /// </summary>
        public string CreateWPLFile_002(string fileName, bool SaveAsFlag)
        {
            //メディアプレイヤー用の .wpl ファイルを作成

            if (KeepOrder == null || KeepOrder.Length == 0)
            {
                return "";
            }

            string musicSearchFolder = AppTool.GetRootFolder() + @"\Data\Music_OFF-Timer_Data";

            // 指定の名前のフォルダーがない場合は新たに作る
            FileManager.CheckExistDirectoryAndCreate(musicSearchFolder);

            // fileName already carries its extension; only the name is sanitised, the folder part
            // is fixed.
            string savePath = musicSearchFolder + @"\" + ProhibitFileName(fileName, true);

            // ファイルが既に存在する場合は上書きを確認する
            if (SaveAsFlag &&
                File.Exists(savePath) &&
                MessageBox.Show("ファイルは既に存在します。上書きしますか？", "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return "";
            }

            // BOMなしUTF-8で書き込む
            var utf8BomlessEncoding = new UTF8Encoding(false);

            using (var streamWriter = new StreamWriter(savePath, false, utf8BomlessEncoding))
            {
                streamWriter.WriteLine("<?wpl version=\"1.0\"?>");
                streamWriter.WriteLine("<smil>");
                streamWriter.WriteLine("    <head>");
                streamWriter.WriteLine("        <meta name=\"Generator\" content=\"Windows Media Player -- 11.00.00.7000\"/>");
                // ItemCount equals the number of media lines written below.
                streamWriter.WriteLine("        <meta name=\"ItemCount\" content=\"" + KeepOrder.Length.ToString() + "\"/>");
                streamWriter.WriteLine("        <title>Music Playlist</title>");
                streamWriter.WriteLine("    </head>");
                streamWriter.WriteLine("    <body>");
                streamWriter.WriteLine("        <seq>");

                foreach (string filePath in KeepOrder)
                {
                    string Data001 = filePath.ToString();
                    // SecurityElement.Escape turns ampersands, angle brackets and quotes in a path
                    // into XML entities, so paths with such characters keep the document well
                    // formed.
                    streamWriter.WriteLine("            <media src=\"" + System.Security.SecurityElement.Escape(Data001) + "\"/>");
                }

                streamWriter.WriteLine("        </seq>");
                streamWriter.WriteLine("    </body>");
                streamWriter.WriteLine("</smil>");
            }

            if (SaveAsFlag)
            {
                // Explorer's /select switch opens the folder with the new file highlighted; the
                // path is quoted so spaces survive.
                string argument = @"/select, " + "\"" + savePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", argument);
            }

            return savePath;
        }

        /// <summary>
        /// Same flow and return values as CreateWPLFile_002, but writes extended M3U with a UTF-8
        /// byte order mark.
        /// </summary>
        public string CreateM3U8FileUTF8_002(string fileName, bool SaveAsFlag)
        {
            //プレーヤー用の .m3u8 ファイルを作成

            if (KeepOrder == null || KeepOrder.Length == 0)
            {
                return "";
            }

            string musicSearchFolder = AppTool.GetRootFolder() + @"\Data\Music_OFF-Timer_Data";

            // 指定の名前のフォルダーがない場合は新たに作る
            FileManager.CheckExistDirectoryAndCreate(musicSearchFolder);

            string savePath = musicSearchFolder + @"\" + ProhibitFileName(fileName, true);

            // ファイルが既に存在する場合は上書きを確認する
            if (SaveAsFlag &&
                File.Exists(savePath) &&
                MessageBox.Show("ファイルは既に存在します。上書きしますか？", "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return "";
            }

            // BOMありUTF-8で書き込む
            var utf8BomEncoding = new UTF8Encoding(true);

            using (var streamWriter = new StreamWriter(savePath, false, utf8BomEncoding))
            {
                streamWriter.WriteLine("#EXTM3U");

                foreach (string filePath in KeepOrder)
                {
                    string Data001 = filePath.ToString();

                    // A duration of -1 marks the length as unknown; the title is the bare file
                    // name, for example a path ending in a.mp3 gives the line #EXTINF:-1,a.mp3,
                    // followed by the full path.
                    streamWriter.WriteLine("#EXTINF:-1," + Path.GetFileName(Data001));
                    streamWriter.WriteLine(Data001);
                }
            }

            if (SaveAsFlag)
            {
                string argument = @"/select, " + "\"" + savePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", argument);
            }

            return savePath;
        }

        /// <summary>
        /// Writes the same lines as CreateM3U8FileUTF8_002; the only difference is that the text
        /// carries no byte order mark.
        /// </summary>
        public string CreateM3UFileUtf8_002(string fileName, bool SaveAsFlag)
        {
            //プレーヤー用の .m3u ファイルを作成

            if (KeepOrder == null || KeepOrder.Length == 0)
            {
                return "";
            }

            string musicSearchFolder = AppTool.GetRootFolder() + @"\Data\Music_OFF-Timer_Data";

            // 指定の名前のフォルダーがない場合は新たに作る
            FileManager.CheckExistDirectoryAndCreate(musicSearchFolder);

            string savePath = musicSearchFolder + @"\" + ProhibitFileName(fileName, true);

            // ファイルが既に存在する場合は上書きを確認する
            if (SaveAsFlag &&
                File.Exists(savePath) &&
                MessageBox.Show("ファイルは既に存在します。上書きしますか？", "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return "";
            }

            // BOMなしUTF-8で書き込む
            var utf8BomlessEncoding = new UTF8Encoding(false);

            using (var streamWriter = new StreamWriter(savePath, false, utf8BomlessEncoding))
            {
                streamWriter.WriteLine("#EXTM3U");

                foreach (string filePath in KeepOrder)
                {
                    string Data001 = filePath.ToString();

                    streamWriter.WriteLine("#EXTINF:-1," + Path.GetFileName(Data001));
                    streamWriter.WriteLine(Data001);
                }
            }

            //------------------------------------------------------------------------------
            // 保存したフォルダーを開く
            //------------------------------------------------------------------------------
            if (SaveAsFlag)
            {
                string argument = @"/select, " + "\"" + savePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", argument);
            }

            return savePath;
        }

        #endregion

        private void FileType_001_TextChanged(object sender, EventArgs e)
        {
            // Any change is overwritten with the fixed label, so the box always shows the
            // extension. The full-width text is display only; btnSave_Click appends the ASCII
            // extension itself.
            FileType_001.Text = "．ｗｐｌ";
        }

        private void FileType_002_TextChanged(object sender, EventArgs e)
        {
            FileType_002.Text = "．ｍ３ｕ";
        }

        private void FileType_003_TextChanged(object sender, EventArgs e)
        {
            FileType_003.Text = "．ｍ３ｕ８";
        }
        private void EditFileName_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// コンボボックスの項目が1個以上あり、かつドロップされていない場合に、ドロップダウンを開く処理。
        /// </summary>
        private void OpenComboBoxIfNeeded()
        {
            // Does nothing while the form is hidden, already open or the history is empty, so the
            // arrow button has no effect after the history is cleared.
            if (Visible && !EditFileName.DroppedDown && EditFileName.Items.Count > 0)
            {
                EditFileName.DroppedDown = true; // コンボボックスを開く
            }
        }

        private void EditFileName_MouseEnter(object sender, EventArgs e)
        {
        }

        private void EditFileName_Enter(object sender, EventArgs e)
        {
        }

        private void btnDroppedDown_Click(object sender, EventArgs e)
        {
            OpenComboBoxIfNeeded(); // コンボボックスが閉じている場合に開く
        }

        // 編集したら「ファイル名欄」を必ず修正
        private void EditFileName_TextChanged(object sender, EventArgs e)
        {
            // The sender is EditFileName, so typing or picking a history item rebuilds all three
            // previews.
            chkOptionAddText(sender);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Writes an empty file, creating it if missing, so the reload below finds zero lines
            // and empties the list.
            File.WriteAllText(this.PlaylistsNameFilePath, string.Empty);

            this.LoadPlaylistsName();
        }
        #region マウス関連処理

        private void lastFileName_001_MouseEnter(object sender, EventArgs e)
        {
            // The No cursor over the read-only previews and extension boxes, set on enter and
            // reset on leave, marks them as not editable.
            lastFileName_001.Cursor = Cursors.No;
        }

        private void FileType_001_MouseEnter(object sender, EventArgs e)
        {
            FileType_001.Cursor = Cursors.No;
        }

        private void lastFileName_002_MouseEnter(object sender, EventArgs e)
        {
            lastFileName_002.Cursor = Cursors.No;
        }

        private void FileType_002_MouseEnter(object sender, EventArgs e)
        {
            FileType_002.Cursor = Cursors.No;
        }

        private void lastFileName_003_MouseEnter(object sender, EventArgs e)
        {
            lastFileName_003.Cursor = Cursors.No;
        }

        private void FileType_003_MouseEnter(object sender, EventArgs e)
        {
            FileType_003.Cursor = Cursors.No;
        }

        private void lastFileName_001_MouseLeave(object sender, EventArgs e)
        {
            lastFileName_001.Cursor = Cursors.Default;
        }

        private void FileType_001_MouseLeave(object sender, EventArgs e)
        {
            FileType_001.Cursor = Cursors.Default;
        }

        private void lastFileName_002_MouseLeave(object sender, EventArgs e)
        {
            lastFileName_002.Cursor = Cursors.Default;
        }

        private void FileType_002_MouseLeave(object sender, EventArgs e)
        {
            FileType_002.Cursor = Cursors.Default;
        }

        private void lastFileName_003_MouseLeave(object sender, EventArgs e)
        {
            lastFileName_003.Cursor = Cursors.Default;
        }

        private void FileType_003_MouseLeave(object sender, EventArgs e)
        {
            FileType_003.Cursor = Cursors.Default;
        }
        #endregion

        private void SaveFileName_Dlg_Shown(object sender, EventArgs e)
        {
            // Unchecking first guarantees that the later assignment of true really changes the
            // state and raises CheckedChanged, which shows and fills the Windows Media Player
            // preview.
            chkWindowsMediaPlayer.Checked = false;

            EditFileName.Text = "ここにファイル名を入力してください";
            Application.DoEvents();
            // Blinks the prompt three times, 700 ms off and 700 ms on, about 4.2 seconds in all on
            // the UI thread. Input queued during the sleeps is handled at the next DoEvents call,
            // and each text change also rebuilds the previews.
            for (int i = 0; i < 3; i++)
            {
                EditFileName.Text = "";
                Application.DoEvents();
                Thread.Sleep(700);
                EditFileName.Text = "ここにファイル名を入力してください";
                Application.DoEvents();
                Thread.Sleep(700);
            }
            // Ends on the same default name that Load set.
            EditFileName.Text = "お気に入り曲集";

            Application.DoEvents();

            chkWindowsMediaPlayer.Checked = true;
        }

        private void cbEditFreeFileName_MouseClick(object sender, MouseEventArgs e)
        {
            // MouseClick comes after the click has toggled Checked, so this sees the new state.
            // Turning free naming on clears the date and every player, which leads Save to the
            // plain .m3u8 path with the name as typed.
            if (cbEditFreeFileName.Checked)
            {
                chkDate.Checked = false;

                chkWindowsMediaPlayer.Checked = false;
                chkITunes.Checked = false;
                chkFoobar2000.Checked = false;
            }
        }

        private void chkDate_MouseClick(object sender, MouseEventArgs e)
        {
            // The reverse link: checking the date or any player with the mouse turns free naming
            // off. Keyboard toggles raise no MouseClick, so these links apply to mouse clicks
            // only.
            if (chkDate.Checked)
            {
                cbEditFreeFileName.Checked = false;
            }
        }

        private void chkITunes_MouseClick(object sender, MouseEventArgs e)
        {
            if (chkITunes.Checked)
            {
                cbEditFreeFileName.Checked = false;
            }
        }

        private void chkFoobar2000_MouseClick(object sender, MouseEventArgs e)
        {
            if (chkFoobar2000.Checked)
            {
                cbEditFreeFileName.Checked = false;
            }
        }

        private void chkWindowsMediaPlayer_MouseClick(object sender, MouseEventArgs e)
        {
            if (chkWindowsMediaPlayer.Checked)
            {
                cbEditFreeFileName.Checked = false;
            }
        }

        #region Windows フォーム デザイナーで生成されたコード

        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private Button btnSave;
        private Label label1;
        /// <summary>
        /// Preview boxes 001 to 003 hold the final names for the .wpl, .m3u and foobar2000 .m3u8
        /// files; btnSave_Click reads their Text directly.
        /// </summary>
        private TextBox lastFileName_001;
        private CheckBox chkWindowsMediaPlayer;
        private CheckBox chkITunes;
        private CheckBox chkFoobar2000;
        private Label label2;
        private CheckBox chkDate;
        private GroupBox groupBox2;
        private TextBox lastFileName_003;
        private TextBox lastFileName_002;
        private TextBox FileType_003;
        private TextBox FileType_002;
        private TextBox FileType_001;
        /// <summary>
        /// Free-text name box whose drop-down list is the saved name history.
        /// </summary>
        private ComboBox EditFileName;
        private Button btnDroppedDown;
        private Button btnClear;
        private CheckBox cbEditFreeFileName;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the handlers. Each player checkbox and the date checkbox
        /// get both CheckedChanged and MouseClick; cbEditFreeFileName has only MouseClick, so
        /// toggling it never rebuilds the previews itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.FileType_003 = new TextBox();
            this.FileType_002 = new TextBox();
            this.FileType_001 = new TextBox();
            this.lastFileName_003 = new TextBox();
            this.lastFileName_002 = new TextBox();
            this.btnSave = new Button();
            this.lastFileName_001 = new TextBox();
            this.label1 = new Label();
            this.chkWindowsMediaPlayer = new CheckBox();
            this.chkITunes = new CheckBox();
            this.chkFoobar2000 = new CheckBox();
            this.label2 = new Label();
            this.chkDate = new CheckBox();
            this.groupBox2 = new GroupBox();
            this.cbEditFreeFileName = new CheckBox();
            this.btnDroppedDown = new Button();
            this.EditFileName = new ComboBox();
            this.btnClear = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.FromArgb(224, 224, 224);
            this.groupBox1.Controls.Add(this.FileType_003);
            this.groupBox1.Controls.Add(this.FileType_002);
            this.groupBox1.Controls.Add(this.FileType_001);
            this.groupBox1.Controls.Add(this.lastFileName_003);
            this.groupBox1.Controls.Add(this.lastFileName_002);
            this.groupBox1.Controls.Add(this.btnSave);
            this.groupBox1.Controls.Add(this.lastFileName_001);
            this.groupBox1.Font = new Font("メイリオ", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.groupBox1.Location = new Point(18, 216);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(987, 186);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "エクスポートするファイル名（自動セット）";
            // 
            // FileType_003
            // 
            this.FileType_003.Font = new Font("メイリオ", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.FileType_003.Location = new Point(714, 137);
            this.FileType_003.Name = "FileType_003";
            this.FileType_003.Size = new Size(83, 30);
            this.FileType_003.TabIndex = 26;
            this.FileType_003.Text = "．ｍ３ｕ８";
            this.FileType_003.TextChanged += new EventHandler(this.FileType_003_TextChanged);
            this.FileType_003.MouseEnter += new EventHandler(this.FileType_003_MouseEnter);
            this.FileType_003.MouseLeave += new EventHandler(this.FileType_003_MouseLeave);
            // 
            // FileType_002
            // 
            this.FileType_002.Font = new Font("メイリオ", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.FileType_002.Location = new Point(728, 90);
            this.FileType_002.Name = "FileType_002";
            this.FileType_002.Size = new Size(69, 30);
            this.FileType_002.TabIndex = 25;
            this.FileType_002.Text = "．ｍ３ｕ";
            this.FileType_002.TextChanged += new EventHandler(this.FileType_002_TextChanged);
            this.FileType_002.MouseEnter += new EventHandler(this.FileType_002_MouseEnter);
            this.FileType_002.MouseLeave += new EventHandler(this.FileType_002_MouseLeave);
            // 
            // FileType_001
            // 
            this.FileType_001.Font = new Font("メイリオ", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.FileType_001.Location = new Point(728, 42);
            this.FileType_001.Name = "FileType_001";
            this.FileType_001.Size = new Size(69, 30);
            this.FileType_001.TabIndex = 24;
            this.FileType_001.Text = "．ｗｐｌ";
            this.FileType_001.TextChanged += new EventHandler(this.FileType_001_TextChanged);
            this.FileType_001.MouseEnter += new EventHandler(this.FileType_001_MouseEnter);
            this.FileType_001.MouseLeave += new EventHandler(this.FileType_001_MouseLeave);
            // 
            // lastFileName_003
            // 
            this.lastFileName_003.Font = new Font("メイリオ", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.lastFileName_003.Location = new Point(21, 137);
            this.lastFileName_003.Name = "lastFileName_003";
            this.lastFileName_003.Size = new Size(711, 30);
            this.lastFileName_003.TabIndex = 23;
            this.lastFileName_003.MouseEnter += new EventHandler(this.lastFileName_003_MouseEnter);
            this.lastFileName_003.MouseLeave += new EventHandler(this.lastFileName_003_MouseLeave);
            // 
            // lastFileName_002
            // 
            this.lastFileName_002.Font = new Font("メイリオ", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.lastFileName_002.Location = new Point(21, 90);
            this.lastFileName_002.Name = "lastFileName_002";
            this.lastFileName_002.Size = new Size(711, 30);
            this.lastFileName_002.TabIndex = 22;
            this.lastFileName_002.MouseEnter += new EventHandler(this.lastFileName_002_MouseEnter);
            this.lastFileName_002.MouseLeave += new EventHandler(this.lastFileName_002_MouseLeave);
            // 
            // btnSave
            // 
            this.btnSave.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnSave.Location = new Point(816, 35);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(145, 134);
            this.btnSave.TabIndex = 21;
            this.btnSave.Text = "保　存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // lastFileName_001
            // 
            this.lastFileName_001.Font = new Font("メイリオ", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.lastFileName_001.Location = new Point(21, 42);
            this.lastFileName_001.Name = "lastFileName_001";
            this.lastFileName_001.Size = new Size(711, 30);
            this.lastFileName_001.TabIndex = 19;
            this.lastFileName_001.MouseEnter += new EventHandler(this.lastFileName_001_MouseEnter);
            this.lastFileName_001.MouseLeave += new EventHandler(this.lastFileName_001_MouseLeave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("メイリオ", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new Point(149, 459);
            this.label1.Name = "label1";
            this.label1.Size = new Size(444, 28);
            this.label1.TabIndex = 20;
            this.label1.Text = "[_for_Player] には、各プレイヤーの名が入ります";
            // 
            // chkWindowsMediaPlayer
            // 
            this.chkWindowsMediaPlayer.AutoSize = true;
            this.chkWindowsMediaPlayer.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.chkWindowsMediaPlayer.Location = new Point(719, 20);
            this.chkWindowsMediaPlayer.Name = "chkWindowsMediaPlayer";
            this.chkWindowsMediaPlayer.Size = new Size(203, 28);
            this.chkWindowsMediaPlayer.TabIndex = 18;
            this.chkWindowsMediaPlayer.Text = "Windows Media Player";
            this.chkWindowsMediaPlayer.UseVisualStyleBackColor = true;
            this.chkWindowsMediaPlayer.CheckedChanged += new EventHandler(this.chkWindowsMediaPlayer_CheckedChanged);
            this.chkWindowsMediaPlayer.MouseClick += new MouseEventHandler(this.chkWindowsMediaPlayer_MouseClick);
            // 
            // chkITunes
            // 
            this.chkITunes.AutoSize = true;
            this.chkITunes.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.chkITunes.Location = new Point(719, 54);
            this.chkITunes.Name = "chkITunes";
            this.chkITunes.Size = new Size(78, 28);
            this.chkITunes.TabIndex = 19;
            this.chkITunes.Text = "iTunes";
            this.chkITunes.UseVisualStyleBackColor = true;
            this.chkITunes.CheckedChanged += new EventHandler(this.chkITunes_CheckedChanged);
            this.chkITunes.MouseClick += new MouseEventHandler(this.chkITunes_MouseClick);
            // 
            // chkFoobar2000
            // 
            this.chkFoobar2000.AutoSize = true;
            this.chkFoobar2000.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.chkFoobar2000.Location = new Point(719, 88);
            this.chkFoobar2000.Name = "chkFoobar2000";
            this.chkFoobar2000.Size = new Size(120, 28);
            this.chkFoobar2000.TabIndex = 20;
            this.chkFoobar2000.Text = "foobar2000";
            this.chkFoobar2000.UseVisualStyleBackColor = true;
            this.chkFoobar2000.CheckedChanged += new EventHandler(this.chkFoobar2000_CheckedChanged);
            this.chkFoobar2000.MouseClick += new MouseEventHandler(this.chkFoobar2000_MouseClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = SystemColors.ActiveCaption;
            this.label2.Font = new Font("メイリオ", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label2.ForeColor = SystemColors.ButtonHighlight;
            this.label2.Location = new Point(170, 37);
            this.label2.Name = "label2";
            this.label2.Size = new Size(493, 28);
            this.label2.TabIndex = 21;
            this.label2.Text = "ファイル名をつけて、「保存 ボタン」を押してください";
            // 
            // chkDate
            // 
            this.chkDate.AutoSize = true;
            this.chkDate.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.chkDate.Location = new Point(24, 100);
            this.chkDate.Name = "chkDate";
            this.chkDate.Size = new Size(125, 28);
            this.chkDate.TabIndex = 22;
            this.chkDate.Text = "日付を付ける";
            this.chkDate.UseVisualStyleBackColor = true;
            this.chkDate.CheckedChanged += new EventHandler(this.chkDate_CheckedChanged);
            this.chkDate.MouseClick += new MouseEventHandler(this.chkDate_MouseClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbEditFreeFileName);
            this.groupBox2.Controls.Add(this.btnDroppedDown);
            this.groupBox2.Controls.Add(this.EditFileName);
            this.groupBox2.Controls.Add(this.btnClear);
            this.groupBox2.Controls.Add(this.chkDate);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.chkFoobar2000);
            this.groupBox2.Controls.Add(this.chkITunes);
            this.groupBox2.Controls.Add(this.chkWindowsMediaPlayer);
            this.groupBox2.Location = new Point(18, 20);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(987, 164);
            this.groupBox2.TabIndex = 20;
            this.groupBox2.TabStop = false;
            // 
            // cbEditFreeFileName
            // 
            this.cbEditFreeFileName.AutoSize = true;
            this.cbEditFreeFileName.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.cbEditFreeFileName.Location = new Point(719, 122);
            this.cbEditFreeFileName.Name = "cbEditFreeFileName";
            this.cbEditFreeFileName.Size = new Size(221, 28);
            this.cbEditFreeFileName.TabIndex = 25;
            this.cbEditFreeFileName.Text = "自由にファイル名をつける";
            this.cbEditFreeFileName.UseVisualStyleBackColor = true;
            this.cbEditFreeFileName.MouseClick += new MouseEventHandler(this.cbEditFreeFileName_MouseClick);
            // 
            // btnDroppedDown
            // 
            this.btnDroppedDown.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnDroppedDown.Location = new Point(655, 99);
            this.btnDroppedDown.Name = "btnDroppedDown";
            this.btnDroppedDown.Size = new Size(42, 33);
            this.btnDroppedDown.TabIndex = 22;
            this.btnDroppedDown.Text = "▼";
            this.btnDroppedDown.UseVisualStyleBackColor = true;
            this.btnDroppedDown.Click += new EventHandler(this.btnDroppedDown_Click);
            // 
            // EditFileName
            // 
            this.EditFileName.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.EditFileName.FormattingEnabled = true;
            this.EditFileName.Location = new Point(160, 99);
            this.EditFileName.Name = "EditFileName";
            this.EditFileName.Size = new Size(498, 32);
            this.EditFileName.TabIndex = 23;
            this.EditFileName.SelectedIndexChanged += new EventHandler(this.EditFileName_SelectedIndexChanged);
            this.EditFileName.TextChanged += new EventHandler(this.EditFileName_TextChanged);
            this.EditFileName.Enter += new EventHandler(this.EditFileName_Enter);
            this.EditFileName.MouseEnter += new EventHandler(this.EditFileName_MouseEnter);
            // 
            // btnClear
            // 
            this.btnClear.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnClear.Location = new Point(24, 20);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(125, 62);
            this.btnClear.TabIndex = 24;
            this.btnClear.Text = "履歴クリア";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // SaveFileName_Dlg
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1025, 414);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox2);
            this.Name = "SaveFileName_Dlg";
            this.Text = "ファイル保存（エクスポート）";
            this.Load += new EventHandler(this.SaveFileName_Dlg_Load);
            this.Shown += new EventHandler(this.SaveFileName_Dlg_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
