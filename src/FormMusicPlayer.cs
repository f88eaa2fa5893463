/*
 * Keeps an editable list of audio file paths in an owner-drawn ListBox and mirrors it into a
 * Windows Media Player control playlist, which the player uses for playback. Items arrive from a
 * file dialog or from dropped files, folders and playlist files (.m3u, .m3u8, .wpl and
 * tab-separated .txt). They can be reordered by buttons or by dragging inside the list. Every edit
 * that pushes a snapshot of the list onto undoStack also clears redoStack. After the list changes,
 * the parameterless UpdatePlaylist() rebuilds the player playlist from the ListBox rows. Playback
 * from a selection happens only while isPlayButtonClicked is true, and suppressEvent keeps the
 * selection handler from re-entering while the player is being changed. Saving writes WPL and M3U
 * files into the Data\Music_OFF-Timer_Data folder under the application root, and a one-second
 * timer refreshes the time labels and copies the player volume into the global settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using System.Text;
using System.Text.RegularExpressions;

using System.Windows.Automation;
using System.Windows.Forms;
using WMPLib;


namespace AppManager
{
    public partial class FormMusicPlayer : Form
    {
        /// <summary>
        /// Player-side playlist created by CreatePlaylist during Load; UpdatePlaylist clears and
        /// refills it from the ListBox, and PlaySelectedTrack returns early while it is still null.
        /// </summary>
        private IWMPPlaylist playlist = null;
        private bool isUpdatingPlaylist = false;
        /// <summary>
        /// Media last chosen for playback; PlaySelectedTrack compares its sourceURL with the
        /// selected path to decide between loading a new URL and resuming or restarting the same
        /// one.
        /// </summary>
        private WMPLib.IWMPMedia currentMedia;
        /// <summary>
        /// Playback position in seconds that goes with currentMedia; it is reset to 0 whenever a
        /// new track is loaded or an error occurs.
        /// </summary>
        private double currentPosition = 0;
        /// <summary>
        /// Set by a left-button MouseDown and cleared by MouseUp; MouseMove starts an internal drag
        /// only while this is true and isDragging is still false.
        /// </summary>
        private bool isMouseDown = false;
        /// <summary>
        /// Marks that DoDragDrop has already been called for the current press, so MouseMove does
        /// not start a second drag.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// Pointer position at MouseDown, used by MouseMove to measure how far the pointer has
        /// travelled before a drag begins.
        /// </summary>
        private Point dragStartPoint;
        /// <summary>
        /// Position saved by SaveCurrentState when playback is stopped with Esc or TogglePlaySound;
        /// a non-zero value makes PlaySelectedTrack resume there and UpdatePlaylist seek to it.
        /// </summary>
        private double KeepcurrentPosition = 0;
        /// <summary>
        /// True only while DragOver finds the pointer outside every row of a non-empty list; a drop
        /// inserts at the top of the list only when this flag and btnAddFirst.Visible are both
        /// true.
        /// </summary>
        private bool btnAddFirst_Over = false;
        /// <summary>
        /// Set true by the play button and double-click, false by stop and by any player playlist
        /// change.
        /// </summary>
        private bool AutoPlay = false;

        /// <summary>
        /// While true, playlistBox_SelectedIndexChanged returns at once; it is raised around player
        /// calls that can themselves change the selection or the player playlist.
        /// </summary>
        private bool suppressEvent = false;
        /// <summary>
        /// When true the file-drop branch appends new files at the end instead of inserting them at
        /// the drop row; it is reset after every file drop.
        /// </summary>
        private bool AddLastRow = false;
        private bool isDragStarted = false;
        private Point startPoint;
        private const int dragThreshold = 10;

        /// <summary>
        /// Last array handed to UpdatePlaylist(string[]), kept as given.
        /// </summary>
        private string[] KeepPlaylistArray = null;
        /// <summary>
        /// Once true, the add paths (dialog, drops) no longer ask whether duplicates should be
        /// forbidden.
        /// </summary>
        private bool chkUnique_PreChecked_Flag = false;
        /// <summary>
        /// Created in Load; while a drag hovers near the top or bottom edge of the list it fires
        /// every SCROLL_INTERVAL ms and scrolls by SCROLL_AMOUNT rows.
        /// </summary>
        Timer dragScrollTimer;
        /// <summary>
        /// Set by playlistBox_DragOver; at most one of scrollingUp and scrollingDown is true at a
        /// time.
        /// </summary>
        bool scrollingUp;
        bool scrollingDown;
        /// <summary>
        /// 50 ms gives about 20 ticks a second, so with SCROLL_AMOUNT 1 a drag held at an edge
        /// scrolls about 20 rows per second.
        /// </summary>
        private const int SCROLL_INTERVAL = 50;
        private const int SCROLL_AMOUNT = 1;

        // 元に戻す／やり直す：変更前のリスト（パスの並び）
        private readonly Stack<string[]> undoStack = new Stack<string[]>();
        /// <summary>
        /// Filled only by RestoreState during undo or redo; each new edit clears it, so a redo is
        /// possible only until the next edit.
        /// </summary>
        private readonly Stack<string[]> redoStack = new Stack<string[]>();

        /// <summary>
        /// The handlers wired here are not in the designer code; drops on btnAddFirst and label1
        /// are accepted only because AllowDrop is set here.
        /// </summary>
        public FormMusicPlayer()
        {
            // Must come first, because the lines below subscribe to events of controls that it
            // creates.
            InitializeComponent();

            // フォームの KeyDown（ショートカット）のため
            KeyPreview = true;
            // Both PlayStateChange handlers have empty bodies in this form.
            axWindowsMediaPlayer.PlayStateChange += axWindowsMediaPlayer_PlayStateChange;
            axWindowsMediaPlayer.PlayStateChange += axWmp_PlayStateChange;
            axWindowsMediaPlayer.PlaylistChange += axWindowsMediaPlayer_PlaylistChange;
            // MouseMove, MouseUp and QueryContinueDrag complete the drag cycle that
            // playlistBox_MouseDown starts.
            playlistBox.MouseMove += playlistBox_MouseMove;
            playlistBox.MouseUp += playlistBox_MouseUp;
            playlistBox.QueryContinueDrag += playlistBox_QueryContinueDrag;
            btnAddFirst.AllowDrop = true;
            btnAddFirst.DragEnter += btnAddFirst_DragEnter;
            btnAddFirst.DragDrop += btnAddFirst_DragDrop;
            // label1 covers the empty list as a hint; forwarding its drag events to the ListBox
            // handlers makes a drop on the hint act like a drop on the list.
            label1.AllowDrop = true;
            label1.DragEnter += Label1_DragEnter;
            label1.DragOver += Label1_DragOver;
            label1.DragLeave += Label1_DragLeave;
            label1.DragDrop += Label1_DragDrop;
        }

        // 現在のリストのパス（順番どおり）
        private string[] GetCurrentState()
        {
            // Snapshot of the rows as strings in display order; an empty list gives an empty
            // array, which undo later restores as an empty list.
            return playlistBox.Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        /// <summary>
        /// Undo pops from undoStack and pushes the current list onto redoStack.
        /// </summary>
        private void btnUndo_Click(object sender, EventArgs e) => RestoreState(undoStack, redoStack);

        /// <summary>
        /// Redo is the mirror image: it pops from redoStack and pushes the current list onto
        /// undoStack.
        /// </summary>
        private void btnRedo_Click(object sender, EventArgs e) => RestoreState(redoStack, undoStack);

        // from の一番上のリストに戻し、今のリストを to に積む
        private void RestoreState(Stack<string[]> from, Stack<string[]> to)
        {
            // An empty source stack leaves everything unchanged. Example: undo holds [A] and the
            // list is [A,B]; undo pushes [A,B] onto redo and restores [A], and a following redo
            // pushes [A] back onto undo and restores [A,B].
            if (from.Count > 0)
            {
                to.Push(GetCurrentState());
                // The array overload only refills the ListBox; the parameterless call after it
                // rebuilds the player playlist to match.
                UpdatePlaylist(from.Pop());
                UpdatePlaylist();
                ItemsCnt();
            }
        }

        /// <summary>
        /// Applies the volume stored in the global settings to this player; values outside 0 to 100
        /// are ignored and any exception is swallowed.
        /// </summary>
        public void SetVolumeFromGlobal()
        {
            try
            {
                int volume = GlobalObject_002.Instance.SerializeVar.FormMusicPlayer_CurrentVolumeValue;
                if (volume >= 0 && volume <= 100)
                {
                    axWindowsMediaPlayer.settings.volume = volume;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Walks every open form and applies the stored volume to each FormMusicPlayer; an error
        /// shows a message box instead of propagating.
        /// </summary>
        public static void SetVolumeForAllFormMusicPlayers()
        {
            try 
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is FormMusicPlayer FormMusicPlayerInstance)
                    {
                        FormMusicPlayerInstance.SetVolumeFromGlobal();
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show("音量を設定中にエラーが発生しました: " + ex.Message);
            }

        }
        private void axWindowsMediaPlayer_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {

        }

        /// <summary>
        /// Runs whenever the player playlist changes, for example when UpdatePlaylist refills it,
        /// and stops playback if the player has no current media or nothing is selected in the
        /// list.
        /// </summary>
        private void axWindowsMediaPlayer_PlaylistChange(object sender, AxWMPLib._WMPOCXEvents_PlaylistChangeEvent e)
        {
            try
            {
                // Raised for the whole handler so that a selection change triggered by the player
                // during stop() does not start playback; finally clears it even after an error.
                suppressEvent = true;
                // プレイリスト変更時の処理
                AutoPlay = false;
                if (axWindowsMediaPlayer.currentMedia == null || playlistBox.SelectedItems.Count<=0)
                {
                    axWindowsMediaPlayer.Ctlcontrols.stop();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("プレイリスト変更中にエラーが発生しました: " + ex.Message);
            }
            finally
            {
                suppressEvent = false;
            }
        }
        /// <summary>
        /// Moves the selection one row down and wraps from the last row to row 0; with 3 rows,
        /// index 2 becomes 0. The selection change then plays only if isPlayButtonClicked is set.
        /// </summary>
        private void PlayNextTrack()
        {
            int currentIndex = playlistBox.SelectedIndex;
            if (currentIndex < playlistBox.Items.Count - 1)
            {
                playlistBox.SelectedIndex = currentIndex + 1;
            }
            else
            {
                playlistBox.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Moves the selection one row up and wraps from row 0 to the last row; with 3 rows, index
        /// 0 becomes 2.
        /// </summary>
        private void PlayPreviousTrack()
        {
            int currentIndex = playlistBox.SelectedIndex;
            if (currentIndex > 0)
            {
                playlistBox.SelectedIndex = currentIndex - 1;
            }
            else
            {
                playlistBox.SelectedIndex = playlistBox.Items.Count - 1;
            }
        }

        /// <summary>
        /// Selects the row whose text equals the player's current sourceURL; the comparison is an
        /// exact string match, the first match wins, and no match leaves the selection as it is.
        /// </summary>
        private void HandleNextOrPreviousTrack()
        {
            if (axWindowsMediaPlayer.currentMedia != null)
            {
                string currentMediaPath = axWindowsMediaPlayer.currentMedia.sourceURL;

                for (int i = 0; i < playlistBox.Items.Count; i++)
                {
                    if (playlistBox.Items[i].ToString() == currentMediaPath)
                    {
                        playlistBox.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        private int currentIndex = -1;
        /// <summary>
        /// Raised only around calls that should play; PlaySelectedTrack returns at once unless it
        /// is true, and SelectedIndexChanged starts playback only while it is true.
        /// </summary>
        bool isPlayButtonClicked = false;
        /// <summary>
        /// True until the first Load finishes; the duplicate-removal and announcement code in the
        /// chkUnique handlers stays idle while it is true, so setting defaults in Load neither
        /// removes rows nor speaks.
        /// </summary>
        private bool First_Load_Flag = true;

        /// <summary>
        /// Starts the internal drag once the pointer has moved more than 1.3 times the system drag
        /// size from the MouseDown point on either axis; with a 4 by 4 drag size the pointer must
        /// move more than 5.2 pixels.
        /// </summary>
        private void playlistBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (playlistBox.Items.Count == 0)
            {
                return;
            }

            if (isMouseDown && !isDragging && dragStartIndex >= 0)
            {
                int deltaX = Math.Abs(e.X - dragStartPoint.X);
                int deltaY = Math.Abs(e.Y - dragStartPoint.Y);
                if (deltaX > SystemInformation.DragSize.Width * 1.3 || deltaY > SystemInformation.DragSize.Height * 1.3)
                {
                    // With two or more rows selected, all selected paths travel in the private
                    // "MyListOfStringsFormat", which only playlistBox_DragDrop's move branch
                    // reads; DoDragDrop does not return until the drop or cancel finishes.
                    if (playlistBox.Items.Count >= 2 && playlistBox.SelectedItems.Count >= 2)
                    {
                        isDragging = true;
                        List<string> draggedFiles = new List<string>();

                        foreach (var item in playlistBox.SelectedItems)
                        {
                            draggedFiles.Add(item.ToString());
                        }

                        DataObject data = new DataObject("MyListOfStringsFormat", draggedFiles);
                        playlistBox.DoDragDrop(data, DragDropEffects.Move);
                    }
                    else
                    {
                        // A single row is dragged as its own string, which DragDrop handles in its
                        // string branch only when chkAllowFlexibleSongOrder is checked.
                        isDragging = true;
                        if (dragStartIndex < playlistBox.Items.Count)
                        {
                            playlistBox.DoDragDrop(playlistBox.Items[dragStartIndex], DragDropEffects.Move);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Row under the pointer at MouseDown, or -1 when no internal drag is armed; DragDrop
        /// compares the drop row with it to decide where moved items land.
        /// </summary>
        private int dragStartIndex = -1;
        /// <summary>
        /// Resets the drag state after a press; with an empty list it returns before the reset.
        /// </summary>
        private void playlistBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (playlistBox.Items.Count == 0)
            {
                return;
            }

            isMouseDown = false;
            isDragging = false;
            dragStartIndex = -1;

            // Stops edge scrolling, since the drag that needed it has ended.
            dragScrollTimer.Stop();

        }

        /// <summary>
        /// Polled during a drag: Esc or a held right button cancels it and removes the top-drop
        /// button and red line, releasing the left button drops, and anything else continues.
        /// </summary>
        private void playlistBox_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {

            if (e.EscapePressed)
            {
                // ドラッグ操作中に Esc キーが押されたらキャンセルする
                e.Action = DragAction.Cancel;
                btnAddFirst_Over = false;
                btnAddFirst.Visible = false;
                dragScrollTimer.Stop();

                RedLineFlag = false;
                dragOverIndex = -1;
                playlistBox.Invalidate();
                return;
            }
            // Rightボタンが押されているか確認して、押されていたらドラッグ操作をキャンセルする
            if ((MouseButtons & MouseButtons.Right) == MouseButtons.Right)
            {
                e.Action = DragAction.Cancel;
                btnAddFirst_Over = false;
                btnAddFirst.Visible = false;
                dragScrollTimer.Stop();
                RedLineFlag = false;
                dragOverIndex = -1;
                playlistBox.Invalidate();
                return;
            }


            // Left button no longer held means the user released it, so the drag ends in a drop.
            if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left)
            {
                e.Action = DragAction.Drop;
                return;
            }
            e.Action = DragAction.Continue;
        }

        /// <summary>
        /// File drops are always accepted on the top-drop button, plain string data only when free
        /// reordering is on.
        /// </summary>
        private void btnAddFirst_DragEnter(object sender, DragEventArgs e)
        {
            bool canDrop = e.Data.GetDataPresent(DataFormats.FileDrop)
                || (chkAllowFlexibleSongOrder.Checked && e.Data.GetDataPresent(typeof(string)));

            e.Effect = canDrop ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// Gathers audio paths from the dropped files, folders and playlists (or from dragged
        /// strings) and puts them at the very top of the list in the order collected.
        /// </summary>
        private void btnAddFirst_DragDrop(object sender, DragEventArgs e)
        {
            bool fileDrop = e.Data.GetDataPresent(DataFormats.FileDrop);
            bool textDrop = chkAllowFlexibleSongOrder.Checked && e.Data.GetDataPresent(typeof(string));

            if (fileDrop || textDrop)
            {
                // Scroll position before the insert, restored at the end after clamping to the new
                // list length.
                int keepTopIndex = playlistBox.TopIndex;

                // The duplicate question is asked here only while First_Load_Flag is still true
                // and it has not been asked before.
                if (First_Load_Flag && !chkUnique_PreChecked_Flag)
                {
                    chkUnique_PreChecked();
                    chkUnique_PreChecked_Flag = true;
                }

                // Snapshot is pushed before any change, so it exists even when nothing is inserted
                // in the end.
                undoStack.Push(GetCurrentState());
                redoStack.Clear();

                var filesToInsert = new List<string>();

                if (fileDrop)
                {
                    string[] droppedPaths = (string[])e.Data.GetData(DataFormats.FileDrop);
                    var foundPlaylists = new List<string>();
                    var foundAudio = new List<string>();

                    // Each dropped .m3u gets a sibling .m3u8 re-encoded from the system default
                    // code page to UTF-8 with a BOM, and the array entry is replaced by the new
                    // path; for example C:\a\list.m3u becomes C:\a\list.m3u8.
                    if (chk_m3u_to_m3u8.Checked)
                    {
                        // .m3u を UTF-8 (BOM付き) の .m3u8 に変換して置き換える
                        for (int n = 0; n < droppedPaths.Length; n++)
                        {
                            string sourcePath = droppedPaths[n];
                            if (!Path.GetExtension(sourcePath).Equals(".m3u", StringComparison.OrdinalIgnoreCase))
                            {
                                Console.WriteLine("拡張子が .m3u ではありません。処理をスキップします: " + sourcePath);
                                continue;
                            }

                            try
                            {
                                string convertedPath = Path.Combine(Path.GetDirectoryName(sourcePath), Path.GetFileNameWithoutExtension(sourcePath) + ".m3u8");
                                // If the .m3u8 already exists the file is not rewritten and the
                                // array keeps the .m3u path, which is then treated like any other
                                // playlist file.
                                if (File.Exists(convertedPath))
                                {
                                    Console.WriteLine("すでに同名の .m3u8 ファイルが存在します。変換をスキップします: " + convertedPath);
                                    continue;
                                }

                                string content = File.ReadAllText(sourcePath, Encoding.Default);
                                File.WriteAllText(convertedPath, content, new UTF8Encoding(true));
                                droppedPaths[n] = convertedPath;
                                Console.WriteLine("ファイルをUTF-8 BOM付きに変換し、拡張子を.m3u8に変更しました: " + convertedPath);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("エラーが発生しました: " + ex.Message);
                            }
                        }
                    }

                    // Folders are tested first, then playlist extensions enabled by the check
                    // boxes, then audio extensions; any other dropped file is ignored.
                    foreach (var path in droppedPaths)
                    {
                        if (Directory.Exists(path))
                        {
                            GetFilesFromFolder(path, foundPlaylists, foundAudio);
                        }
                        else if (IsPlaylistFile(path))
                        {
                            foundPlaylists.Add(path);
                            // The playlist's base name is passed to the save dialog only when that
                            // dialog is open.
                            if (SaveFileName_Dlg.Instance != null && !SaveFileName_Dlg.Instance.IsDisposed)
                            {
                                SaveFileName_Dlg.Instance.SavePlaylistsName(Path.GetFileNameWithoutExtension(path));
                            }
                        }
                        else if (IsAudioFile(path))
                        {
                            foundAudio.Add(path);
                        }
                    }

                    // Loose audio files come first, followed by the contents of each playlist in
                    // turn, not the order in which the items were dropped.
                    filesToInsert.AddRange(foundAudio);
                    foreach (var playlistPath in foundPlaylists)
                    {
                        // ExpandPlaylist returns nothing for a playlist path it has already
                        // expanded since processedPlaylists was last cleared.
                        filesToInsert.AddRange(ExpandPlaylist(playlistPath));
                    }
                }

                // Dragged strings are taken only when they end in an audio extension.
                if (textDrop)
                {
                    var data = e.Data.GetData(typeof(string));
                    if (data is string single)
                    {
                        if (IsAudioFile(single))
                        {
                            filesToInsert.Add(single);
                        }
                    }
                    else if (data is string[] several)
                    {
                        filesToInsert.AddRange(several.Where(IsAudioFile));
                    }
                }

                // リストの先頭へ挿入
                if (filesToInsert.Count > 0 && btnAddFirst.Visible && btnAddFirst_Over)
                {
                    // Each path is first removed (its first equal row) and then inserted at the
                    // next top slot, so rows already in the list move up instead of being
                    // duplicated. Example: [C,A,B] with [A,B] gives [A,C,B] after A and [A,B,C]
                    // after B.
                    int insertAt = 0;
                    foreach (var file in filesToInsert.Where(IsAudioFile))
                    {
                        playlistBox.Items.Remove(file);
                        playlistBox.Items.Insert(insertAt++, file);
                    }
                    ItemsCnt();
                    UpdatePlaylist();
                }

                dragScrollTimer.Stop();

                // Example: a saved top row of 10 with 5 rows left becomes 4; an empty list gives
                // Max(0, -1) = 0.
                int lastIndex = playlistBox.Items.Count - 1;
                playlistBox.TopIndex = Math.Max(0, Math.Min(keepTopIndex, lastIndex));
            }

            // Drop visuals are reset whether or not anything was accepted.
            btnAddFirst.Visible = false;
            btnAddFirst_Over = false;
            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();
        }

        /// <summary>
        /// Forwards to the ListBox handler and shows the top-drop button so that a drop over the
        /// empty-list hint can also reach the top.
        /// </summary>
        private void Label1_DragEnter(object sender, DragEventArgs e)
        {
            playlistBox_DragEnter(sender, e);
            btnAddFirst.Visible = true;
        }

        private void Label1_DragOver(object sender, DragEventArgs e)
        {
            playlistBox_DragOver(sender, e);
        }

        private void Label1_DragLeave(object sender, EventArgs e)
        {
        }

        private void Label1_DragDrop(object sender, DragEventArgs e)
        {
            playlistBox_DragDrop(sender, e);
        }

        private void KeyPressTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Appends a placeholder row and scrolls so that the last row is shown.
        /// </summary>
        private void AddNewItem()
        {
            playlistBox.Items.Add("New Item");
            playlistBox.TopIndex = playlistBox.Items.Count - 1;
            playlistBox.Invalidate();
        }

        /// <summary>
        /// Reads the live keyboard state each time, not the state at the moment of the event.
        /// </summary>
        private bool shiftPressed
        {
            get
            {
                return (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            }
        }

        private bool ctrlPressed
        {
            get
            {
                return (Control.ModifierKeys & Keys.Control) == Keys.Control;
            }
        }

        /// <summary>
        /// Last row clicked with the left button.
        /// </summary>
        int lastSelectedIndex = -1; // 初期値を-1とする
        /// <summary>
        /// Shift with the left button returns at once and leaves range selection to the ListBox. A
        /// left press arms a drag; Ctrl adds the row to the selection, and a plain click on an
        /// unselected row makes it the only selection. A plain click on a selected row keeps the
        /// whole selection so that it can be dragged.
        /// </summary>
        private void playlistBox_MouseDown(object sender, MouseEventArgs e)
        {

            if (playlistBox.Items.Count == 0)
            {
                return;
            }

            if (e.Button == MouseButtons.Left && (Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = true;
                dragStartPoint = e.Location;
                // IndexFromPoint returns ListBox.NoMatches (-1) below the last row, which leaves
                // no drag armed.
                dragStartIndex = playlistBox.IndexFromPoint(e.Location);

                int index = playlistBox.IndexFromPoint(e.Location);
                if (index != ListBox.NoMatches)
                {
                    if (((Control.ModifierKeys & Keys.Control) == Keys.Control) || ((Control.ModifierKeys & Keys.Shift) == Keys.Shift))
                    {
                        // Ctrl-clicking an already selected row only refreshes the counts and
                        // skips the drag setup below.
                        if (playlistBox.SelectedIndices.Contains(index))
                        {
                            ItemsCnt();

                            return;
                        }
                        playlistBox.SelectedIndices.Add(index);
                        ItemsCnt();

                    }

                    else if (!playlistBox.SelectedIndices.Contains(index))
                    {
                        playlistBox.SelectedIndex = index;
                        ItemsCnt();

                    }
                    lastSelectedIndex = index;
                }
            }
            else
            {
                // Any other button clears the drag state so that no drag can start from it.
                isMouseDown = false;
                isDragging = false;
                dragStartIndex = -1;
                ItemsCnt();

            }


            if (e.Button == MouseButtons.Left)
            {
                // 複数選択ならドラッグを開始する
                if (playlistBox.Items.Count >= 2 && playlistBox.SelectedItems.Count >= 2)
                {
                    List<string> draggedFiles = new List<string>();
                    foreach (var item in playlistBox.SelectedItems)
                    {
                        draggedFiles.Add(item.ToString());
                    }
                    DataObject data = new DataObject("MyListOfStringsFormat", draggedFiles);
                    if (!isDragging)
                    {
                        DoDragDrop(data, DragDropEffects.Move);
                        // isDragging is set only after DoDragDrop returns, once the drag has
                        // finished.
                        isDragging = true;
                    }
                    return;
                }
                else
                {

                    // 単一ドラッグの場合
                    if (e.Button == MouseButtons.Left && chkAllowFlexibleSongOrder.Checked)
                    {
                        isMouseDown = true;
                        isDragging = false;
                        dragStartPoint = e.Location;
                        dragStartIndex = playlistBox.IndexFromPoint(e.Location);
                        return;
                    }
                    else
                    {
                        isMouseDown = true;
                        isDragging = false;
                        // With free reordering off, dragStartIndex -1 keeps MouseMove from
                        // starting a drag.
                        dragStartIndex = -1;

                    }

                }
            }
        }




        /// <summary>
        /// Case-insensitive check of seven extensions; a path without an extension gives "" and is
        /// rejected.
        /// </summary>
        private bool IsAudioFile(string path)
        {
            string ext = Path.GetExtension(path).ToLower();
            return ext == ".mp3" || ext == ".wav" || ext == ".wma"
                 || ext == ".aac" || ext == ".flac" || ext == ".m4a" || ext == ".ogg";
        }


        /// <summary>
        /// Any exception from playback is ignored, and the flag is reset after the call so that
        /// later selection changes do not start playback on their own.
        /// </summary>
        private void playButton_Click(object sender, EventArgs e)
        {
            try
            {
                isPlayButtonClicked = true;
                AutoPlay = true;
                PlaySelectedTrack();
                isPlayButtonClicked = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Double-clicking a row plays it in the same way as the play button.
        /// </summary>
        private void playlistBox_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                AutoPlay = true;
                isPlayButtonClicked = true;
                PlaySelectedTrack();
                isPlayButtonClicked = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Alternates between resuming and stopping with the position saved; PlaySoundFlag true
        /// means the next call resumes. SelectedIndexChanged sets the flag whenever a different row
        /// is selected, so the next call after changing rows plays.
        /// </summary>
        private void TogglePlaySound()
        {
            if (PlaySoundFlag)
            {
                // 再生再開
                playButton_Click(null, null);
                PlaySoundFlag = false;
            }
            else
            {
                // 再生一時停止
                SaveCurrentState();
                stopButton_Click(null, null);
                PlaySoundFlag = true;
            }
        }

        /// <summary>
        /// Remembers the media and its position so that PlaySelectedTrack can resume from that
        /// point.
        /// </summary>
        private void SaveCurrentState()
        {
            currentMedia = axWindowsMediaPlayer.currentMedia;
            KeepcurrentPosition = axWindowsMediaPlayer.Ctlcontrols.currentPosition;
        }

        /// <summary>
        /// Returns unless the flag is set, both playlists exist, the player has current media and a
        /// row is selected. A different selected file is loaded by URL and played; the same file
        /// resumes at KeepcurrentPosition when that is non-zero, otherwise restarts at 0. Example:
        /// Esc at 42.5 s on A, then Enter on A resumes at 42.5 s, while Enter on B starts B and
        /// clears the saved position.
        /// </summary>
        private void PlaySelectedTrack()
        {
            try
            {

                if (!isPlayButtonClicked)
                {
                    return;
                }

                if (axWindowsMediaPlayer.currentPlaylist == null)
                {
                    return;
                }

                if (playlist == null)
                {
                    return;
                }

                // With no current media in the player nothing starts, even if a row is selected.
                if (axWindowsMediaPlayer.currentMedia != null)
                {
                    if (playlistBox.SelectedItems.Count < 1)
                    {
                        return;
                    }

                    if (KeepcurrentPosition != 0)
                    {
                        string selectedFilePath = playlistBox.SelectedItem.ToString();
                        if (currentMedia == null || currentMedia.sourceURL != selectedFilePath)
                        {
                            axWindowsMediaPlayer.URL = selectedFilePath;
                            axWindowsMediaPlayer.Ctlcontrols.play();
                            currentMedia = axWindowsMediaPlayer.currentMedia; // currentMedia を取得
                            KeepcurrentPosition = 0;
                        }
                        else
                        {
                            axWindowsMediaPlayer.Ctlcontrols.currentPosition = KeepcurrentPosition;
                            axWindowsMediaPlayer.Ctlcontrols.play();

                        }
                    }
                    else
                    {
                        string selectedFilePath = playlistBox.SelectedItem.ToString();
                        if (currentMedia == null || currentMedia.sourceURL != selectedFilePath)
                        {
                            axWindowsMediaPlayer.URL = selectedFilePath;
                            axWindowsMediaPlayer.Ctlcontrols.play();
                            currentMedia = axWindowsMediaPlayer.currentMedia; // currentMedia を取得
                            currentPosition = 0;
                        }
                        else
                        {
                            axWindowsMediaPlayer.Ctlcontrols.currentPosition = 0;
                            currentPosition = 0;
                            axWindowsMediaPlayer.Ctlcontrols.play();

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // On any failure the positions are reset to 0 and the player is stopped.
                Console.WriteLine("エラーが発生しました: " + ex.Message);
                axWindowsMediaPlayer.Ctlcontrols.currentPosition = 0;
                currentPosition = 0;
                KeepcurrentPosition = 0;
                axWindowsMediaPlayer.Ctlcontrols.stop();

            }
        }
        /// <summary>
        /// Selects the first row equal to the given path; no match leaves the selection unchanged.
        /// </summary>
        private void UpdateSelectedIndex(string selectedFilePath)
        {
            // プレイリストの全要素を確認し、同じファイルが見つかったら選択インデックスを更新
            for (int i = 0; i < playlistBox.Items.Count; i++)
            {
                if (playlistBox.Items[i].ToString() == selectedFilePath)
                {
                    playlistBox.SelectedIndex = i;
                    break;
                }
            }
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            axWindowsMediaPlayer.Ctlcontrols.pause();
        }

        /// <summary>
        /// Public so that other code can stop playback; it also clears AutoPlay.
        /// </summary>
        public void stopButton_Click(object sender, EventArgs e)
        {
            AutoPlay = false;
            axWindowsMediaPlayer.Ctlcontrols.stop();
        }


        private void SetAxWindowsMediaPlayerAutoPlay(bool autoPlay)
        {
            try
            {
                if (!autoPlay)
                {
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("AutoPlay設定中にエラーが発生しました: " + ex.Message);
            }
        }




        /// <summary>
        /// Moves the position 5 seconds back.
        /// </summary>
        private void rewindButton_Click(object sender, EventArgs e)
        {
            axWindowsMediaPlayer.Ctlcontrols.currentPosition -= 5.0;
        }




        /// <summary>
        /// Moves the position 5 seconds forward.
        /// </summary>
        private void fastForwardButton_Click(object sender, EventArgs e)
        {
            axWindowsMediaPlayer.Ctlcontrols.currentPosition += 5.0;
        }




        /// <summary>
        /// Playback rate 2.0 is double speed and 1.0 is normal.
        /// </summary>
        private void doubleSpeedButton_Click(object sender, EventArgs e)
        {
            axWindowsMediaPlayer.settings.rate = 2.0;
        }




        private void normalSpeedButton_Click(object sender, EventArgs e)
        {
            axWindowsMediaPlayer.settings.rate = 1.0;
        }

        /// <summary>
        /// Volume seen on the previous timer tick; starting at 0 means the first tick at any other
        /// volume writes that volume to the global settings.
        /// </summary>
        int previousVolume = 0;
        /// <summary>
        /// Compared with the new index in SelectedIndexChanged to detect that a different row was
        /// chosen.
        /// </summary>
        private int Last_SelectedIndex = -1;


        /// <summary>
        /// Refuses with a beep when several rows are selected; shows a wait cursor and disables the
        /// button while the row moves, and a row already at the top stays where it is.
        /// </summary>
        private void previousButton_Click(object sender, EventArgs e)
        {
            if (playlistBox.SelectedItems.Count >= 2)
            {
                System.Console.Beep();

                return;
            }
            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();
            Cursor = Cursors.WaitCursor;
            previousButton.Enabled = false;


            if (playlistBox.SelectedItems.Count == 1)
            {
                int selectedIndex = playlistBox.SelectedIndex;

                if (selectedIndex == 0)
                {
                    previousButton.Enabled = true;
                    Cursor = Cursors.Default;
                    return;
                }
                MovePre(selectedIndex);

                previousButton.Enabled = true;
                Cursor = Cursors.Default;
            }
            else
            {
                previousButton.Enabled = true;
                Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Same pattern as the up button; the last row cannot move down. With 5 rows, index 4 meets
        /// 4 &gt;= 4 and returns.
        /// </summary>
        private void nextButton_Click(object sender, EventArgs e)
        {
            if (playlistBox.SelectedItems.Count >= 2)
            {
                System.Console.Beep();

                return;
            }
            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();
            Cursor = Cursors.WaitCursor;
            nextButton.Enabled = false;

            if (playlistBox.SelectedItems.Count == 1)
            {
                int selectedIndex = playlistBox.SelectedIndex;
                int MaxIndex = playlistBox.Items.Count;

                if (selectedIndex >= MaxIndex - 1)
                {
                    nextButton.Enabled = true;
                    Cursor = Cursors.Default;
                    return;
                }
                MoveNext(selectedIndex);
                nextButton.Enabled = true;
                Cursor = Cursors.Default;
            }
            else
            {
                nextButton.Enabled = true;
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Swaps the row at idx with the one above it and returns the new selected index; idx must
        /// be between 1 and Count-1. Example: [A,B,C] with idx 2 gives [A,C,B] with row 1 selected.
        /// </summary>
        public int MovePre(int idx)
        {
            object item = playlistBox.Items[idx];
            // プレイリストボックスから要素を削除する
            playlistBox.Items.RemoveAt(idx);
            // プレイリストボックスに要素を挿入する
            playlistBox.Items.Insert(idx - 1, item);

            playlistBox.SelectedIndex = idx - 1;
            UpdatePlaylist();
            return playlistBox.SelectedIndex;
        }
        /// <summary>
        /// Swaps the row at idx with the one below; idx must be below Count-1. Example: [A,B,C]
        /// with idx 0 gives [B,A,C] with row 1 selected.
        /// </summary>
        public int MoveNext(int idx)
        {
            // プレイリストボックスから要素を取得する
            object item = playlistBox.Items[idx];
            // プレイリストボックスから要素を削除する
            playlistBox.Items.RemoveAt(idx);
            // プレイリストボックスに要素を挿入する
            playlistBox.Items.Insert(idx + 1, item);

            playlistBox.SelectedIndex = idx + 1;
            UpdatePlaylist();
            return playlistBox.SelectedIndex;
        }

        /// <summary>
        /// Moves the selected row to index 0 and rebuilds the player playlist; returns -1 without
        /// changes when nothing is selected.
        /// </summary>
        public int MoveTop()
        {
            int selectedIndex = playlistBox.SelectedIndex;

            // 選択されているアイテムがない場合はエラーを返す
            if (selectedIndex < 0)
            {
                return -1;
            }
            // プレイリストボックスから要素を取得する
            object item = playlistBox.Items[selectedIndex];
            // プレイリストボックスから要素を削除する
            playlistBox.Items.RemoveAt(selectedIndex);
            // プレイリストボックスの一番上に要素を挿入する
            playlistBox.Items.Insert(0, item);
            playlistBox.SelectedIndex = 0;
            UpdatePlaylist();
            return playlistBox.SelectedIndex;
        }

        /// <summary>
        /// After the removal, inserting at Count places the row last, so the new index is Count-1.
        /// </summary>
        public int MoveBottom()
        {
            int selectedIndex = playlistBox.SelectedIndex;
            // 選択されているアイテムがない場合はエラーを返す
            if (selectedIndex < 0)
            {
                return -1;
            }
            // プレイリストボックスから要素を取得する
            object item = playlistBox.Items[selectedIndex];
            // プレイリストボックスから要素を削除する
            playlistBox.Items.RemoveAt(selectedIndex);
            // プレイリストボックスの一番下に要素を挿入する
            playlistBox.Items.Insert(playlistBox.Items.Count, item);
            playlistBox.SelectedIndex = playlistBox.Items.Count - 1;
            UpdatePlaylist();
            return playlistBox.SelectedIndex;
        }

        /// <summary>
        /// Removes every row whose text equals a selected row, so unselected copies of the same
        /// path disappear too: [A,B,A] with the first A selected becomes [B].
        /// </summary>
        private void DeleteSelectedItem()
        {
            List<string> selectedItems = new List<string>();

            foreach (var item in playlistBox.SelectedItems)
            {
                selectedItems.Add(item.ToString());
            }

            foreach (var selectedItem in selectedItems)
            {
                for (int i = 0; i < playlistBox.Items.Count; i++)
                {
                    if (playlistBox.Items[i].ToString() == selectedItem)
                    {
                        playlistBox.Items.RemoveAt(i);

                        // Stepping back re-checks the index that the following row has just moved
                        // into.
                        i--;
                    }
                }
            }
            UpdatePlaylist();
        }


        /// <summary>
        /// Stops playback, takes an undo snapshot, and then opens the file dialog. Cancelling the
        /// dialog still leaves an undo entry. Chosen files are appended without a duplicate check
        /// and the player playlist is rebuilt.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            // Playback stops and the remembered media is cleared first, so the next play loads the
            // selected file afresh.
            isPlayButtonClicked = false;
            currentMedia = null;
            currentPosition = 0;
            axWindowsMediaPlayer.Ctlcontrols.stop();

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;

            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();


            // The first add through the dialog asks whether duplicates should be forbidden.
            if (!chkUnique_PreChecked_Flag)
            {
                chkUnique_PreChecked();
                chkUnique_PreChecked_Flag = true;
            }

            undoStack.Push(GetCurrentState());
            redoStack.Clear();


            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string file in openFileDialog.FileNames)
                {
                    playlistBox.Items.Add(file);
                }
                UpdatePlaylist();
            }
            openFileDialog.Dispose();
            // Counts are refreshed even when the dialog is cancelled.
            ItemsCnt();
        }
        /// <summary>
        /// Receives keys before the focused control because KeyPreview is set. Enter and Space play
        /// the selection, Ctrl+Left/Right step through the player's own playlist, and Delete or
        /// Backspace remove the selected rows with an undo snapshot. Esc saves the position and
        /// stops, Ctrl+Z undoes, and Ctrl+Y or Ctrl+Shift+Z redoes.
        /// </summary>
        private void FormMusicPlayer_KeyDown(object sender, KeyEventArgs e)
        {
            // Enterキーが押されたらプレイリスト再生コントロールモード
            if (e.KeyCode == Keys.Return)
            {
                isPlayButtonClicked = true;
                PlaySelectedTrack();
                isPlayButtonClicked = false;
                return;

            }
            // Spaceキーが押されたらプレイリスト再生一時停止コントロールモード
            if (e.KeyCode == Keys.Space)
            {
                isPlayButtonClicked = true;
                // Space first gives the list focus, then plays the selected row.
                playlistBox.Focus();
                PlaySelectedTrack();
                isPlayButtonClicked = false;
                return;
            }


            // Ctrl + Left でプレイヤーが前の曲に移動
            if (e.KeyCode == Keys.Left && e.Control)
            {
                // These move within the player playlist, not the ListBox selection.
                axWindowsMediaPlayer.Ctlcontrols.previous();
                return;
            }

            // Ctrl + Right でプレイヤーが次の曲に移動
            if (e.KeyCode == Keys.Right && e.Control)
            {
                axWindowsMediaPlayer.Ctlcontrols.next();
                return;
            }

            // Delete または Backspace キーが押されたときの処理
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                isPlayButtonClicked = false;
                undoStack.Push(GetCurrentState());
                redoStack.Clear();
                DeleteSelectedItem();
                ItemsCnt();
                return;
            }

            // Up または Down キーは何もしない
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // Handled is left false, so the ListBox still moves its selection for these keys.
                return;
            }


            // Esc キーが押されたときの処理
            if (e.KeyCode == Keys.Escape)
            {
                // Esc keeps the position, so a later play of the same row resumes there.
                isPlayButtonClicked = false;
                SaveCurrentState();
                stopButton_Click(null, null);
                btnAddFirst.Visible = false;
                RedLineFlag = false;
                dragOverIndex = -1;
                playlistBox.Invalidate();
                return;

            }

            // Ctrl + Z でUndo
            if (e.KeyCode == Keys.Z && e.Control && !e.Shift)
            {
                // Ctrl+Z is tested with Shift excluded, so Ctrl+Shift+Z falls through to the redo
                // test further down.
                isPlayButtonClicked = false;
                btnUndo_Click(sender, e);
                return;
            }

            // Ctrl + Y でRedo
            if (e.KeyCode == Keys.Y && e.Control)
            {
                btnRedo_Click(sender, e);
                return;

            }

            // Ctrl + Shift + Z でRedo
            if (e.KeyCode == Keys.Z && e.Control && e.Shift)
            {
                btnRedo_Click(sender, e);
                return;

            }
        }
        private void FormMusicPlayer_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }
        /// <summary>
        /// Base64 of the UTF-8 bytes of the path, shown in a message box before it is returned.
        /// </summary>
        private string EncodePath(string path)
        {
            string encodedPath = Convert.ToBase64String(Encoding.UTF8.GetBytes(path));
            MessageBox.Show("Encoded: " + encodedPath);
            return encodedPath;
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException on text that is not valid Base64.
        /// </summary>
        private string DecodePath(string encodedPath)
        {
            string decodedPath = Encoding.UTF8.GetString(Convert.FromBase64String(encodedPath));
            MessageBox.Show("Decoded: " + decodedPath);
            return decodedPath;
        }

        /// <summary>
        /// Turns entities such as &amp;amp; back into characters; paths read from WPL files and
        /// relative playlist entries pass through here.
        /// </summary>
        private string HtmlDecode(string input)
        {
            return System.Net.WebUtility.HtmlDecode(input);
        }
        /// <summary>
        /// Replaces the ListBox rows with the decoded entries but does not touch the player
        /// playlist, so callers follow it with UpdatePlaylist(). Example: "A &amp;amp; B.mp3"
        /// becomes "A &amp; B.mp3". Any exception is swallowed and can leave the list partly
        /// filled.
        /// </summary>
        public void UpdatePlaylist(string[] newOrder)
        {
            try
            {
                // Cleared so that selection changes during the refill cannot start playback.
                isPlayButtonClicked = false;
                KeepPlaylistArray = newOrder;
                playlistBox.Items.Clear();
                foreach (var item in newOrder)
                {
                    playlistBox.Items.Add(HtmlDecode(item));
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Shows the total count, plus the selected count when at least one row is selected; the
        /// drop hint label is shown only while the list is empty.
        /// </summary>
        private void ItemsCnt()
        {
            if (playlistBox.SelectedItems.Count >= 1)
            {
                labelItemsCnt.Text = "[ Total ： " + this.playlistBox.Items.Count.ToString() + " 曲 ]" + "   " + "[ 選択 ： " + this.playlistBox.SelectedItems.Count.ToString() + " 曲 ]";

            }
            else
            {
                labelItemsCnt.Text = "[ Total ： " + this.playlistBox.Items.Count.ToString() + " 曲 ]";

            }
            if (playlistBox.Items.Count == 0)
            {
                label1.Visible = true;
            }
            else
            {
                label1.Visible = false;
            }

        }

        /// <summary>
        /// Sets chkUnique to match the list: unchecked if any path appears twice, checked
        /// otherwise; the assignment raises chkUnique_CheckedChanged.
        /// </summary>
        private void CheckForDuplicatesInPlaylist()
        {
            HashSet<string> uniqueItems = new HashSet<string>();
            List<string> duplicateItems = new List<string>();

            foreach (var item in playlistBox.Items)
            {
                string itemText = item.ToString();
                // 同じ文字列アイテムが複数あったときにそのアイテムのテキストをリストに入れる
                if (!uniqueItems.Add(itemText))
                {

                    duplicateItems.Add(itemText);
                }
            }

            if (duplicateItems.Count > 0)
            {
                chkUnique.Checked = false;
            }
            else
            {
                chkUnique.Checked = true;

            }
        }
        /// <summary>
        /// async void: sets defaults, creates the player playlist, starts the timers, may speak a
        /// hint, and brings the window forward. Code after the await runs only when the speech
        /// finishes.
        /// </summary>
        async private void FormMusicPlayer_Load(object sender, EventArgs e)
        {
            AllowDrop = true;
            isPlayButtonClicked = true;
            // The first snapshot records the state at load, so undo can always return to it.
            undoStack.Push(GetCurrentState());
            redoStack.Clear();
            label1.Text = "この白いボックス内にDrag ＆ Dropしても" +
                "\n曲を追加できます\n\n" +
                "「フォルダ毎」 または「 音楽ファイル  or  " +
                "\nプレイリストファイル 」 をDrag ＆ Drop\nしてください\n\n挿入位置を表す赤い線がでます";
            chkSubfolder.Checked = true;
            chkM3U.Checked = true;
            chkWPL.Checked = true;
            chkITunes.Checked = true;
            chk_m3u_to_m3u8.Checked = true;

            // This raises chkUnique_CheckedChanged, but with First_Load_Flag still true it only
            // refreshes the counts.
            chkUnique.Checked = true;

            labelItemsCnt.Text = "[ Total ： " + this.playlistBox.Items.Count.ToString() + " 曲 ]";

            ItemsCnt();

            chkDeleteMode.Checked = false;

            // The box was just unchecked, so the list starts in single-selection mode.
            if (chkDeleteMode.Checked)
            {
                playlistBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            }
            else
            {
                playlistBox.SelectionMode = System.Windows.Forms.SelectionMode.One;
            }

            playlistBox.SelectedIndex = -1;
            btnAddFirst.Visible = false;
            chkAllowFlexibleSongOrder.Checked = true;
            try
            {
                // COM and other errors are swallowed; playlist then stays null and
                // PlaySelectedTrack returns early.
                CreatePlaylist();
            }
            catch (COMException)
            {
            }
            catch (Exception)
            {
                // 他の一般的な例外を捕捉する
            }

            // The Tick handler is added here, once for each Load of this form instance.
            timer1.Interval = 1000; // 1秒ごとに更新
            timer1.Tick += Timer1_Tick;
            timer1.Start();
            // Handlers that call dragScrollTimer.Stop(), such as MouseUp and the drop handlers,
            // depend on Load having created it.
            dragScrollTimer = new Timer();          // ドラッグスクロール用タイマー
            dragScrollTimer.Interval = SCROLL_INTERVAL;
            dragScrollTimer.Tick += DragScrollTimer_Tick;

            isPlayButtonClicked = false;
            CheckForDuplicatesInPlaylist();
            // ----------------------------------------------------------------------

            // ----------------------------------------------------------------------
            if (First_Load_Flag)
            {
                // Cleared before the await, so the chkUnique handlers act fully from here on.
                First_Load_Flag = false;

                // OFF Timer Music 編集フォームが生成済みで トーキング機能が アクティブ なら
                // OFF Timer Music 編集フォームが、鳴っているのをキャンセルして話す
                if ((Form_ON_OFF_Music.Instance != null && !Form_ON_OFF_Music.Instance.IsDisposed)
                    && GlobalObject_002.Instance.SerializeVar.chkLong_ON_OFF_MusicEnabledSpeak)
                {
                    // Spoken only when the other music form exists and its long-speech setting is
                    // on; this form is passed as the owner.
                    string ShortMessage = "この白いボックス内に、ドラッグ & ドロップしても、曲を追加できます。「フォルダごと」 、「音楽ファイル」  、  「プレイリストファイル」をドラッグ & ドロップしてください。（リスト内にドラッグすると、挿入位置を表す赤い線がでます）";
                    bool BlockFlg = true;

                    // トーキングを実行
                    await FormSpeakSetting.Instance.SpeakMessageAsync(ShortMessage, BlockFlg, this);
                }
            }
            // If the list already holds two or more rows, the duplicate question is asked right
            // away.
            if (playlistBox.Items.Count >= 2 && !chkUnique_PreChecked_Flag)
            {
                chkUnique_PreChecked();
                chkUnique_PreChecked_Flag = true;
            }
            // ----------------------------------------------------------------------
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            // Switching TopMost on and off brings the window to the front without keeping it above
            // others.
            TopMost = true;
            TopMost = false;
        }

        /// <summary>
        /// Plays only if isPlayButtonClicked is already true, since PlaySelectedTrack checks it.
        /// </summary>
        private void PlayMenuItem_Click(object sender, EventArgs e)
        {
            PlaySelectedTrack();
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            UpdateTimeLabels();
        }


        /// <summary>
        /// Shows position and duration as hh:mm:ss (3725 s gives 01:02:05), the 1-based number of
        /// the selected row, and copies a changed player volume to the global settings. Errors are
        /// logged, not thrown.
        /// </summary>
        private void UpdateTimeLabels()
        {

            try
            {
                if (this.axWindowsMediaPlayer != null && this.axWindowsMediaPlayer.Ctlcontrols != null)
                {
                    //現在再生位置とメディアの長さを秒数で取得
                    double currentPosition = this.axWindowsMediaPlayer.Ctlcontrols.currentPosition;
                    double duration = this.axWindowsMediaPlayer.currentMedia.duration;

                    // TimeSpan構造体を使用して、秒数を時、分、秒に変換
                    TimeSpan currentTime = TimeSpan.FromSeconds(currentPosition);
                    TimeSpan totalTime = TimeSpan.FromSeconds(duration);

                    //現在再生位置をh:mm:ssで表示
                    currentPositionLabel.Text = $"{currentTime.ToString(@"hh\:mm\:ss")} / {totalTime.ToString(@"hh\:mm\:ss")}";
                    // SelectedIndex is the first selected row, so with several rows selected the
                    // label shows the topmost one.
                    if (playlistBox.SelectedItems.Count >= 1)
                    {
                        label_SelectedIndex.Text = (playlistBox.SelectedIndex + 1).ToString() + " 曲目";
                    }
                    else
                    {
                        label_SelectedIndex.Text = "";
                    }

                    // プレイヤーの現在のボリューム値を取得
                    int currentVolume = axWindowsMediaPlayer.settings.volume;

                    // ボリュームが変更されているか外部から制御されているかを確認
                    if (previousVolume != currentVolume)
                    {
                        GlobalObject_002.Instance.SerializeVar.FormMusicPlayer_CurrentVolumeValue = currentVolume; // プレイヤーのボリューム値をグローバルオブジェクトに保存
                        previousVolume = currentVolume; // 現在のボリューム値を保存して変更を追跡
                    }

                }


            }
            catch (InvalidComObjectException)
            {
                // COMオブジェクトが無効になっている場合、再初期化が必要
                Console.WriteLine("COMオブジェクトが無効です。再初期化が必要です。");
            }
            catch (Exception ex)
            {
                // 予期しない例外をキャッチしてログに記録する
                Console.WriteLine("予期しないエラーが発生しました: " + ex.Message);
            }
        }



        private void axWmp_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
        }

        /// <summary>
        /// Removes earlier playlists with the same name from the player library before creating a
        /// fresh one, so repeated loads do not pile up copies, then fills it from the ListBox.
        /// </summary>
        private void CreatePlaylist()
        {
            if (axWindowsMediaPlayer != null && axWindowsMediaPlayer.Ctlcontrols != null)
            {
                // 既存のプレイリストを削除する
                DeleteOldPlaylists();

                // 新しいプレイリストを作成する
                playlist = axWindowsMediaPlayer.playlistCollection.newPlaylist("液晶保護アプリによって作られたプレイリスト");

                // メディアプレーヤーにプレイリストを設定する
                axWindowsMediaPlayer.currentPlaylist = playlist;
                UpdatePlaylist();
            }

        }

        // 既存のプレイリストを削除するメソッド
        private void DeleteOldPlaylists()
        {

            // getByName returns every library playlist with that name, and each one is removed.
            if (axWindowsMediaPlayer != null && axWindowsMediaPlayer.Ctlcontrols != null)
            {
                // 同名のプレイリストを取得する
                IWMPPlaylistArray playlists = axWindowsMediaPlayer.playlistCollection.getByName("液晶保護アプリによって作られたプレイリスト");

                for (int i = 0; i < playlists.count; i++)
                {
                    IWMPPlaylist playlist = playlists.Item(i);
                    // プレイリストを削除する
                    axWindowsMediaPlayer.playlistCollection.remove(playlist);
                }

            }
        }

        // プレイリストを更新して、新しいメディアを追加するメソッド


        private void UpdatePlaylist()
        {

            try
            {
                if (KeepcurrentPosition != 0)
                {
                    currentMedia = axWindowsMediaPlayer.currentMedia;
                    currentPosition = KeepcurrentPosition;
                    // 現在の再生位置を更新
                    axWindowsMediaPlayer.Ctlcontrols.currentPosition = KeepcurrentPosition;

                }
                else
                {
                    currentMedia = axWindowsMediaPlayer.currentMedia;
                    currentPosition = 0;
                    // 現在の再生位置を更新
                    axWindowsMediaPlayer.Ctlcontrols.currentPosition = 0;
                }

                // プレイリストにアイテムがあるかどうかを確認
                if (playlistBox.Items.Count >= 1)
                {
                    // プレイリスト内の現在のすべてのメディアファイルをクリア
                    playlist.clear();

                    foreach (var item in playlistBox.Items)
                    {
                        // ファイルの存在確認
                        string filePath = item.ToString();
                        // Missing files are skipped, so the player playlist can be shorter than
                        // the list; SelectedIndexChanged finds media by sourceURL rather than by
                        // index and keeps working when the two differ.
                        if (File.Exists(filePath))
                        {
                            IWMPMedia media = axWindowsMediaPlayer.newMedia(filePath);

                            // メディアをプレイリストに追加
                            playlist.appendItem(media);
                        }
                        else
                        {
                            // ファイルが存在しない場合のエラートレース
                            Console.WriteLine("ファイルが見つかりません: " + filePath);
                        }
                    }
                }
                // メディアプレーヤーにプレイリストを設定する
                axWindowsMediaPlayer.currentPlaylist = playlist;
            }
            catch (Exception ex)
            {
                // エラーが発生した場合の処理
                Console.WriteLine("プレイリストの更新中にエラーが発生しました: " + ex.Message);

                axWindowsMediaPlayer.Ctlcontrols.currentPosition = 0;
                currentPosition = 0;
                KeepcurrentPosition = 0;
                axWindowsMediaPlayer.Ctlcontrols.stop();
            }
        }


        /// <summary>
        /// Refuses with a beep when several rows are selected; otherwise pushes a snapshot and
        /// moves the selected row to the top. With nothing selected the snapshot is still pushed.
        /// </summary>
        private void btnTop_Click(object sender, EventArgs e)
        {
            if (playlistBox.SelectedItems.Count >= 2)
            {
                System.Console.Beep();
                return;
            }

            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();

            undoStack.Push(GetCurrentState());
            redoStack.Clear();


            MoveTop();
        }

        /// <summary>
        /// Same as btnTop_Click but moves the row to the bottom.
        /// </summary>
        private void btnBottom_Click(object sender, EventArgs e)
        {
            if (playlistBox.SelectedItems.Count >= 2)
            {
                System.Console.Beep();
                return;
            }

            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();

            undoStack.Push(GetCurrentState());
            redoStack.Clear();

            MoveBottom();
        }
        /// <summary>
        /// With rows present it writes WPL, M3U8 and M3U files into the data folder. With an empty
        /// list it writes three empty files, and btnClose_Click treats a zero-length WPL as no
        /// playlist.
        /// </summary>
        private void btnOverWrite_Click(object sender, EventArgs e)
        {
            if (playlistBox.Items.Count >= 1)
            {
                // SaveAsFlag false means no overwrite prompt and no Explorer window.
                CreateWPLFile("Music_PlayLists_UTF8.wpl", false);
            Createm3u8FileUTF8("Music_PlayLists_UTF8.m3u8", false);
                CreateM3UFileUtf8("Music_PlayLists_UTF8.m3u", false);
            }
            else
            {
                string GetRootFolder = AppTool.GetRootFolder();
                string Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
                FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);
                File.WriteAllText(Music_OFF_Timer_Data_dir + @"\" + ProhibitFileName("Music_PlayLists_UTF8.wpl", true), "");

                GetRootFolder = AppTool.GetRootFolder();
                Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
                FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);
                File.WriteAllText(Music_OFF_Timer_Data_dir + @"\" + ProhibitFileName("Music_PlayLists_UTF8.m3u8", true), "");

                GetRootFolder = AppTool.GetRootFolder();
                Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
                FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);
                File.WriteAllText(Music_OFF_Timer_Data_dir + @"\" + ProhibitFileName("Music_PlayLists_UTF8.m3u", true), "");

            }
            ConfirmStatusFrame frm = new ConfirmStatusFrame();
            frm.DoFade("設定を保存しました");
            frm.Dispose();
        }
        /// <summary>
        /// Returns "" for null or empty input and the name unchanged when it has none of \ / : * ?
        /// " &lt; &gt; |. AutoSkipMode replaces each such character with "_" ("a:b?.wpl" gives
        /// "a_b_.wpl"); without it the result is "".
        /// </summary>
        public static string ProhibitFileName(string tempFileName, bool AutoSkipMode)
        {
            // ファイル名が null または空文字列の場合、空文字列を返す
            if (string.IsNullOrEmpty(tempFileName))
            {
                return "";
            }

            // ファイル名に禁止記号が含まれているか確認
            var Pattern = @"[\\/:*?""<>|]";
            if (!System.Text.RegularExpressions.Regex.IsMatch(tempFileName, Pattern))
            {
                return tempFileName;
            }
            else if (AutoSkipMode)
            {
                // 禁止記号を '_' で置き換える
                return ReplaceIllegalChars(tempFileName, "_");
            }
            else
            {
                return "";
            }
        }

        // 禁止記号をアンダーバーで置き換える関数
        private static string ReplaceIllegalChars(string input, string replacement)
        {
            var Pattern = @"[\\/:*?""<>|]";
            return System.Text.RegularExpressions.Regex.Replace(input, Pattern, replacement);
        }

        /// <summary>
        /// Writes the ListBox rows as a WPL document in UTF-8 without a BOM and returns its path.
        /// With SaveAsFlag it asks before overwriting (returning "" on No) and afterwards opens
        /// Explorer with the file selected.
        /// </summary>
        public string CreateWPLFile(string fileName, bool SaveAsFlag)
        {
            string GetRootFolder = AppTool.GetRootFolder();

            string Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
            FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);


            string filePath = Music_OFF_Timer_Data_dir + @"\" + ProhibitFileName(fileName, true);

            if (SaveAsFlag && System.IO.File.Exists(filePath))
            {

                if (MessageBox.Show("ファイルは既に存在します。上書きしますか？", "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return "";
            }

            UTF8Encoding encoding = new UTF8Encoding(false);
            using (StreamWriter writer = new StreamWriter(filePath, false, encoding))
            {
                // WPLファイルの開始タグ
                writer.WriteLine("<?wpl version=\"1.0\"?>");
                writer.WriteLine("<smil>");
                writer.WriteLine("    <head>");
                writer.WriteLine("        <meta name=\"Generator\" content=\"Windows Media Player -- 11.00.00.7000\"/>");
                // ItemCount is the number of rows, one media entry per row.
                writer.WriteLine("        <meta name=\"ItemCount\" content=\"" + playlistBox.Items.Count.ToString() + "\"/>");
                writer.WriteLine("        <title>Music Playlist</title>");
                writer.WriteLine("    </head>");
                writer.WriteLine("    <body>");
                writer.WriteLine("        <seq>");

                // プレイリストの各メディアファイルをWPL形式でファイルに書き出す
                foreach (var item in playlistBox.Items)
                {
                    string src = item.ToString();

                    // SecurityElement.Escape turns & < > " ' into entities, so "Rock & Roll.mp3"
                    // is stored as "Rock &amp; Roll.mp3" and readers decode it with HtmlDecode.
                    writer.WriteLine("            <media src=\"" + System.Security.SecurityElement.Escape(src) + "\"/>");
                }

                // 終了タグを書き込む
                writer.WriteLine("        </seq>");
                writer.WriteLine("    </body>");
                writer.WriteLine("</smil>");

            }
            if (SaveAsFlag)
            {
                string arguments = "/select, \"" + filePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", arguments);
            }

            return filePath;
        }

        /// <summary>
        /// Writes an extended M3U list in UTF-8 with a BOM: the #EXTM3U header, then for each row
        /// an #EXTINF line with duration -1 (unknown) and the file name, followed by the full path.
        /// </summary>
        public string Createm3u8FileUTF8(string fileName, bool SaveAsFlag)
        {
            string GetRootFolder = AppTool.GetRootFolder();
            
            string Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
            FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);


            string filePath = Music_OFF_Timer_Data_dir + @"\" + ProhibitFileName(fileName, true);

            if (SaveAsFlag && System.IO.File.Exists(filePath))
            {

                if (MessageBox.Show("ファイルは既に存在します。上書きしますか？", "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return "";
            }

            UTF8Encoding encoding = new UTF8Encoding(true);
            using (StreamWriter writer = new StreamWriter(filePath, false,encoding))
            {
                //プレイリストの先頭には #EXTM3U という文字列が入る
                writer.WriteLine("#EXTM3U");

                // プレイリストの各トラックをM3U形式でファイルに書き出す
                foreach (var item in playlistBox.Items)
                {
                    string src = item.ToString();

                    //プレイリスト内の曲情報は、曲長、曲のフルパスからなる一行が２行続く形で表される
                    writer.WriteLine("#EXTINF:-1," + Path.GetFileName(src)); // ファイル名を記載
                    writer.WriteLine(src);
                }
            }
            if (SaveAsFlag)
            {
                string arguments = "/select, \"" + filePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", arguments);
            }
            return filePath;
        }
        /// <summary>
        /// Same layout as the .m3u8 writer but without a BOM; C:\m\a.mp3 produces
        /// "#EXTINF:-1,a.mp3" followed by "C:\m\a.mp3".
        /// </summary>
        public string CreateM3UFileUtf8(string fileName, bool SaveAsFlag)
        {
            string GetRootFolder = AppTool.GetRootFolder();

            string Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";

            FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);


            string filePath = Music_OFF_Timer_Data_dir + @"\" + ProhibitFileName(fileName, true);

            if (SaveAsFlag && System.IO.File.Exists(filePath))
            {

                if (MessageBox.Show("ファイルは既に存在します。上書きしますか？", "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return "";
            }

            UTF8Encoding encoding = new UTF8Encoding(false);
            using (StreamWriter writer = new StreamWriter(filePath, false, encoding))
            {
                //プレイリストの先頭には #EXTM3U という文字列が入る
                writer.WriteLine("#EXTM3U");

                // プレイリストの各トラックをM3U形式でファイルに書き出す
                foreach (var item in playlistBox.Items)
                {
                    string src = item.ToString();

                    //プレイリスト内の曲情報は、曲長、曲のフルパスからなる一行が２行続く形で表される
                    writer.WriteLine("#EXTINF:-1," + Path.GetFileName(src)); // ファイル名を記載
                    writer.WriteLine(src);
                }
            }
            if (SaveAsFlag)
            {
                string arguments = "/select, \"" + filePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", arguments);
            }
            return filePath;
        }

        /// <summary>
        /// Copies the current rows into a new save dialog and shows it without blocking, so later
        /// edits here do not change what that dialog received.
        /// </summary>
        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileName_Dlg SaveFileName_Dlg_Instance = new SaveFileName_Dlg();

            string[] playlistItems = new string[this.playlistBox.Items.Count];
            for (int i = 0; i < this.playlistBox.Items.Count; i++)
            {
                playlistItems[i] = this.playlistBox.Items[i].ToString();
            }
            SaveFileName_Dlg_Instance.UpdatePlaylist(playlistItems);
            // フォームを非モーダルで表示

            SaveFileName_Dlg_Instance.WindowState = FormWindowState.Normal;
            SaveFileName_Dlg_Instance.Show();


        }

        /// <summary>
        /// Stops playback and hides the form, which also stops timer1 through VisibleChanged, then
        /// brings the other music form back. That form's playlist option stays on only if the saved
        /// WPL file exists and is not empty.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            stopButton_Click(sender, e);

            this.Visible = false;

            // Form_ON_OFF_Music 編集フォームが生成済みなら
            if (Form_ON_OFF_Music.Instance != null && !Form_ON_OFF_Music.Instance.IsDisposed)
            {

                Form_ON_OFF_Music.Instance.Visible = true;
                Form_ON_OFF_Music.Instance.WindowState = FormWindowState.Normal;
                Form_ON_OFF_Music.Instance.TopMost = true;
                Form_ON_OFF_Music.Instance.TopMost = false;

                string GetRootFolder = AppTool.GetRootFolder();
                string Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
                FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);
                Music_OFF_Timer_Data_dir += @"\Music_PlayLists_UTF8.wpl";

                // The file check runs only when the option is on; an unchecked option is left as
                // it is.
                if (Form_ON_OFF_Music.Instance.chkPlaylist.Checked)
                {
                    if (System.IO.File.Exists(Music_OFF_Timer_Data_dir))
                    {
                        // ファイルのサイズが0かどうかを確認
                        if (new System.IO.FileInfo(Music_OFF_Timer_Data_dir).Length == 0)
                        {
                            Form_ON_OFF_Music.Instance.chkPlaylist.Checked = false;
                        }
                        else
                        {
                            // ファイルのサイズが0でない場合の処理
                            Form_ON_OFF_Music.Instance.chkPlaylist.Checked = true;
                        }
                    }
                    else
                    {
                        Form_ON_OFF_Music.Instance.chkPlaylist.Checked = false;
                    }

                }
            }
        }
        /// <summary>
        /// Rewrites the WPL file from its own src entries, removing exact duplicates. The entries
        /// come from a HashSet, so their order is not preserved. The entries are read decoded and
        /// escaped once on writing, and the closing tags are always written.
        /// </summary>
        private string AppendSet_CreateWPLFile()
        {
            string GetRootFolder = AppTool.GetRootFolder();
          
            string Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
            FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);


            string filePath = Music_OFF_Timer_Data_dir + @"\" + ProhibitFileName("Music_PlayLists_UTF8.wpl", true);

            UTF8Encoding encoding = new UTF8Encoding(false);

            // 既存のプレイリストファイルを開き、src を取り出す
            HashSet<string> existingEntries = new HashSet<string>();
            if (File.Exists(filePath))
            {
                using (var reader = new StreamReader(filePath, encoding))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Takes the text between src=" and the next quote on the line, so <media
                        // src="C:\a.mp3"/> yields C:\a.mp3; only the first src on a line is read.
                        if (line.Contains("src=\""))
                        {
                            // src属性を抽出
                            var startIndex = line.IndexOf("src=\"") + "src=\"".Length;
                            var endIndex = line.IndexOf("\"", startIndex);
                            var src = line.Substring(startIndex, endIndex - startIndex);

                            // ファイル中はエスケープ済みなので、戻してから持つ
                            existingEntries.Add(HtmlDecode(src));
                        }

                    }
                }
            }

            // 最終的なファイル出力
            using (StreamWriter writer = new StreamWriter(filePath, false, encoding))
            {
                writer.WriteLine("<?wpl version=\"1.0\"?>");
                writer.WriteLine("<smil>");
                writer.WriteLine("    <head>");
                writer.WriteLine("        <meta name=\"Generator\" content=\"Windows Media Player -- 11.00.00.7000\"/>");
                writer.WriteLine("        <meta name=\"ItemCount\" content=\"" + existingEntries.Count.ToString() + "\"/>");
                writer.WriteLine("        <title>Music Playlist</title>");
                writer.WriteLine("    </head>");
                writer.WriteLine("    <body>");
                writer.WriteLine("        <seq>");

                // プレイリストの各メディアファイルをWPL形式でファイルに書き出す
                foreach (var item in existingEntries)
                {
                    string src = item.ToString();
                    writer.WriteLine("            <media src=\"" + System.Security.SecurityElement.Escape(src) + "\"/>");
                }

                // 終了タグを書き込む
                writer.WriteLine("        </seq>");
                writer.WriteLine("    </body>");
                writer.WriteLine("</smil>");

            }
            return filePath;
        }
        private void btnAppend_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds the accepted extensions from the check boxes: .m3u and .m3u8 with chkM3U, .wpl
        /// with chkWPL, .txt with chkITunes. With only chkWPL checked, list.m3u is not a playlist,
        /// and with all unchecked nothing is.
        /// </summary>
        private bool IsPlaylistFile(string filePath)
        {
            List<string> extensions = new List<string>();

            if (chkM3U.Checked)
            {
                extensions.Add(".m3u");
                extensions.Add(".m3u8");
            }
            if (chkWPL.Checked)
            {
                extensions.Add(".wpl");
            }
            if (chkITunes.Checked)
            {
                extensions.Add(".txt");
            }

            if (extensions.Count == 0)
            {
                return false; // 条件が満たされていない場合はfalseを返す
            }

            string fileExtension = Path.GetExtension(filePath).ToLower();
            return extensions.Contains(fileExtension);
        }

        /// <summary>
        /// Entities are decoded first; a rooted path is returned as written, anything else is
        /// combined with basePath and normalized, so C:\music\lists with "..\a.mp3" gives
        /// C:\music\a.mp3.
        /// </summary>
        private string ConvertToAbsolutePath(string basePath, string relativePath)
        {
            relativePath = HtmlDecode(relativePath);
            if (Path.IsPathRooted(relativePath)) // フルパスかどうかを確認
            {
                return relativePath; // フルパスならそのまま返す
            }
            return Path.GetFullPath(Path.Combine(basePath, relativePath)); // 相対パスなら絶対パスに変換して返す
        }


        /// <summary>
        /// Playlist paths already expanded during the current drag; cleared in
        /// playlistBox_DragEnter and btnClear_Click. Paths are compared as exact strings, so two
        /// spellings of one file count as different entries.
        /// </summary>
        HashSet<string> processedPlaylists = new HashSet<string>();

        /// <summary>
        /// Returns the audio paths listed in an .m3u/.m3u8, .wpl or tab-separated .txt playlist,
        /// keeping only entries with an audio extension that exist on disk. A playlist seen before
        /// since the last clear gives an empty list, and on an error the entries found so far are
        /// returned.
        /// </summary>
        private List<string> ExpandPlaylist(string playlistFile)
        {
            // Set to true here, so the WPL and .txt branches below always read their files.
            bool duplicatesremove = true;

            var result = new List<string>();
            string extension = Path.GetExtension(playlistFile).ToLower();

            if (processedPlaylists.Contains(playlistFile))
            {
                return result; // すでに処理済みならスキップ
            }
            processedPlaylists.Add(playlistFile); // 処理済みに登録

            try
            {
                if (extension == ".m3u" || extension == ".m3u8")
                {
                    // StreamReader without an encoding argument reads UTF-8 and honours a BOM,
                    // which suits the .m3u8 files produced by the conversion on drop.
                    using (var reader = new StreamReader(playlistFile))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Lines starting with # (headers and #EXTINF) and blank lines are
                            // skipped; relative paths are resolved against the playlist's own
                            // folder.
                            if (!line.StartsWith("#") && !string.IsNullOrWhiteSpace(line))
                            {
                                string absolutePath = ConvertToAbsolutePath(Path.GetDirectoryName(playlistFile), line);
                                if (IsAudioFile(absolutePath) && File.Exists(absolutePath))
                                {
                                    result.Add(absolutePath);
                                }
                            }
                        }
                    }
                }
                else if (extension == ".wpl")
                {
                    // A BOM, if present, is still recognized, because StreamReader detects byte
                    // order marks by default.
                    UTF8Encoding encoding = new UTF8Encoding(false);
                    HashSet<string> existingEntries = new HashSet<string>();
                    if (duplicatesremove)
                    {
                        if (File.Exists(playlistFile))
                        {
                            using (var reader = new StreamReader(playlistFile, encoding))
                            {
                                string line;
                                while ((line = reader.ReadLine()) != null)
                                {

                                    if (line.Contains("src=\""))
                                    {
                                        // src属性を抽出
                                        var startIndex = line.IndexOf("src=\"") + "src=\"".Length;
                                        var endIndex = line.IndexOf("\"", startIndex);
                                        var src = line.Substring(startIndex, endIndex - startIndex);

                                        string absolutePath = ConvertToAbsolutePath(Path.GetDirectoryName(playlistFile), src);
                                        if (IsAudioFile(absolutePath) && File.Exists(absolutePath))
                                        {
                                            result.Add(absolutePath);
                                        }

                                    }

                                }
                            }
                        }
                    }



                }


                else if (extension == ".txt")
                {
                    UTF8Encoding encoding = new UTF8Encoding(false);
                    HashSet<string> existingEntries = new HashSet<string>();
                    // Stays -1 unless the last column of the header row has the expected name; in
                    // that case no row is taken. Example: a header with three columns whose last
                    // name matches gives 2, and each later row with more than two columns
                    // contributes column 2.
                    int PlayPathIndexPos = -1;

                    if (duplicatesremove)
                    {

                        if (File.Exists(playlistFile))
                        {
                            using (var reader = new StreamReader(playlistFile, encoding))
                            {
                                string line;
                                int lineNumber = 0;
                                while ((line = reader.ReadLine()) != null)
                                {
                                    var values = line.Split('\t');

                                    // find the index of the "場所" column
                                    if (lineNumber == 0)
                                    {
                                        if (values[(values.Length - 1)] == "場所")
                                            PlayPathIndexPos = values.Length - 1;
                                    }
                                    else if (PlayPathIndexPos >= 0 && values.Length > PlayPathIndexPos)
                                    {
                                        string Source = values[PlayPathIndexPos];

                                        // These entries are used as written, without
                                        // ConvertToAbsolutePath, so only paths that resolve as
                                        // given are kept.
                                        if (IsAudioFile(Source) && File.Exists(Source))
                                        {
                                            result.Add(Source);
                                        }
                                    }

                                    lineNumber++;
                                }
                            }
                        }
                    }


                }
            }
            
            catch (Exception ex)
            {
                // エラー処理（デバッグ用）
                Console.WriteLine("Error expanding playlist " + playlistFile + ": " + ex.Message);
            }

            return result;
        }


        /// <summary>
        /// Clear stops playback, takes an undo snapshot, and empties the list and the player's
        /// playlist, so later adds fill the same playlist again.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            isPlayButtonClicked = false;
            playlist?.clear();
            currentMedia = null;
            currentPosition = 0;
            axWindowsMediaPlayer.Ctlcontrols.stop();

            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();

            // Lets the same playlist files be expanded again after a clear.
            processedPlaylists.Clear();

            // The snapshot is taken before the rows are cleared, so undo brings the list back.
            undoStack.Push(GetCurrentState());
            redoStack.Clear();


            playlistBox.Items.Clear();
            currentMedia = null;
            UpdatePlaylist();
            ItemsCnt();
        }

        /// <summary>
        /// Unless the session is ending, it cancels speech for now, brings the other music form
        /// back and stops playback; in every case it saves the global settings.
        /// </summary>
        private void FormMusicPlayer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!GlobalObject_002.Instance.SerializeVar.Form_Main_SystemEvents_SessionEnding_FLG)
            {
                // そして、このフォーム自身も閉じる直前に話す。
                if (FormEnabledSpeak.Instance != null && !FormEnabledSpeak.Instance.IsDisposed)
                {
                    // トーキングをキャンセル（一時的）
                    FormSpeakSetting.Instance.TemporarilyCancelPlayback();
                }
                if (Form_ON_OFF_Music.Instance != null && !Form_ON_OFF_Music.Instance.IsDisposed)
                {
                    // このフォームを非表示にする前に、親フォーム(Form_ON_OFF_Music)の 表示/非表示 を 表示にセットしておく
                    Form_ON_OFF_Music.Instance.Visible = true;
                    Form_ON_OFF_Music.Instance.WindowState = FormWindowState.Normal;
                    Form_ON_OFF_Music.Instance.TopMost = true;
                    Form_ON_OFF_Music.Instance.TopMost = false;
                }

                stopButton_Click(sender, e);
            }
            GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, true);

        }





        private void chkDeleteMode_CheckedChanged(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Hides the hint at the first click so that the list under it can be used.
        /// </summary>
        private void label1_MouseDown(object sender, MouseEventArgs e)
        {
            label1.Visible = false;
        }

        /// <summary>
        /// Deletes the selected rows, and every other row with the same path, after pushing an undo
        /// snapshot.
        /// </summary>
        private void btnDelItems_Click(object sender, EventArgs e)
        {
            RedLineFlag = false;
            dragOverIndex = -1;
            playlistBox.Invalidate();

            undoStack.Push(GetCurrentState());
            redoStack.Clear();


            DeleteSelectedItem();
            ItemsCnt();
        }
        /// <summary>
        /// Enables undo and redo only while their stacks have entries.
        /// </summary>
        private void UpdateButtonStates()
        {
            btnUndo.Enabled = undoStack.Count > 0;
            btnRedo.Enabled = redoStack.Count > 0;
        }

        /// <summary>
        /// Shows a short notice, creates the data folder if needed and opens it in Explorer, then
        /// hides and minimizes the other music form.
        /// </summary>
        private void btnCurFolderOpen_Click(object sender, EventArgs e)
        {
            ConfirmStatusFrame frm = new ConfirmStatusFrame();
            frm.DoFade("設定フォルダを開きます");
            frm.Dispose();

            String GetRootFolder = AppTool.GetRootFolder();
            String Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
            FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);
            // Windowsフォルダを開く処理を追加
            System.Diagnostics.Process.Start("explorer.exe", Music_OFF_Timer_Data_dir);
            if (Form_ON_OFF_Music.Instance != null && !Form_ON_OFF_Music.Instance.IsDisposed)
            {
                Form_ON_OFF_Music.Instance.Visible = false;
                Form_ON_OFF_Music.Instance.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Hiding cancels speech (unless the session is ending), stops playback and stops timer1;
        /// showing restores the saved volume and restarts timer1, so the labels update only while
        /// the form is visible.
        /// </summary>
        private void FormMusicPlayer_VisibleChanged(object sender, EventArgs e)
        {
            // OFF Timer Music 編集フォームが 非表示になる直前に トーキング機能が アクティブ なら
            // OFF Timer Music 編集フォームが、話すのをキャンセルして話す。
            // そして、普通非表示にする前に、話す。
            if (this.Visible == false && !GlobalObject_002.Instance.SerializeVar.Form_Main_SystemEvents_SessionEnding_FLG
               )
            {
                if (FormEnabledSpeak.Instance != null && !FormEnabledSpeak.Instance.IsDisposed)
                {
                    // トーキングをキャンセル（一時的）
                    FormSpeakSetting.Instance.TemporarilyCancelPlayback();
                }
            }
            if (this.Visible == false)
            {
                stopButton_Click(sender, e);
                timer1.Stop();
            }

            if (this.Visible == true)
            {
                axWindowsMediaPlayer.settings.volume = GlobalObject_002.Instance.SerializeVar.FormMusicPlayer_CurrentVolumeValue;
                timer1.Start();

            }
        }
        /// <summary>
        /// Clicking the top-drop button just hides it and clears its hover flag.
        /// </summary>
        private void btnAddFirst_Click(object sender, EventArgs e)
        {

            btnAddFirst.Visible = false;
            btnAddFirst_Over = false;
        }
        /// <summary>
        /// Opens the file with BOM detection and peeks one character so that CurrentEncoding
        /// reflects any BOM; a file without a BOM reports UTF-8 whatever its bytes are.
        /// </summary>
        static Encoding GetFileEncoding(string filePath)
        {
            // ファイルのStreamReaderを作成して読み込む
            Encoding defaultEncoding = Encoding.UTF8; // デフォルトのエンコーディング

            using (StreamReader sr = new StreamReader(filePath, true))
            {
                // BOM検出を試みるためにPeekかReadLineを使用
                sr.Peek(); // BOM検出のために少なくともPeekかReadLineを実行する必要がある

                // 検出されたエンコーディングを返す
                return sr.CurrentEncoding;
            }
        }
        /// <summary>
        /// Code page 932 is Windows Shift_JIS.
        /// </summary>
        static bool IsShiftJIS(Encoding encoding)
        {
            // CP932は紛れもなくシフトJIS
            return encoding.CodePage == 932;
        }

        /// <summary>
        /// After the first load, when duplicates are forbidden, removes repeated paths. Remove
        /// deletes the first equal row, so the copy kept is the last one: [A,B,A,C,B] becomes
        /// [B,A,C,B] and then [A,C,B].
        /// </summary>
        private void chkUnique_Checked_Func()
        {
            if (!First_Load_Flag)
            {
                if (chkUnique.Checked)
                {
                    // 重複を禁止した場合、既存の重複アイテムを削除
                    HashSet<string> uniqueItems = new HashSet<string>();
                    List<object> itemsToRemove = new List<object>();

                    foreach (var item in playlistBox.Items)
                    {
                        string itemText = item.ToString();
                        if (!uniqueItems.Add(itemText))
                        {
                            itemsToRemove.Add(item);
                        }
                    }

                    foreach (var item in itemsToRemove)
                    {
                        playlistBox.Items.Remove(item);
                    }

                }
            }
        }

        /// <summary>
        /// async void: after the first load, checking removes duplicates and announces it, and
        /// unchecking announces that duplicates are allowed; each announcement is spoken or shown
        /// as a fading notice, depending on the short-speech setting.
        /// </summary>
        private async void chkUnique_CheckedChanged(object sender, EventArgs e)
        {
            if (chkUnique.Checked)
            {
                chkUnique_Checked_Func();
                ItemsCnt();
                if (!First_Load_Flag)
                {
                    if (GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak)
                    {
                        string ShortMessage = "重複するアイテムが削除されました";
                        bool BlockFlg = true;
                        await FormSpeakSetting.Instance.SpeakMessageAsync(ShortMessage, BlockFlg, null);

                    }
                    else
                    {

                        var frm = new ConfirmStatusFrame();
                        frm.DoFade("重複するアイテムが削除されました");
                        frm.Dispose();
                    }
                }

            }
            else
            {
                if (!First_Load_Flag)
                {
                    if (GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak)
                    {
                        string ShortMessage = "重複が許可されました";
                        bool BlockFlg = true;
                        await FormSpeakSetting.Instance.SpeakMessageAsync(ShortMessage, BlockFlg, null);

                    }
                    else
                    {

                        var frm = new ConfirmStatusFrame();
                        frm.DoFade("重複が許可されました");
                        frm.Dispose();
                    }
                }
            }
        }



        /// <summary>
        /// A right click moves the speech form, if it exists, to the pointer position and resizes
        /// it.
        /// </summary>
        private void FormMusicPlayer_MouseDown(object sender, MouseEventArgs e)
        {
            // マウスの右ボタンが押された場合
            if (e.Button == MouseButtons.Right)
            {
                // FormEnabledSpeak.Instance が null でないか、またはフォームが破棄されていないかを確認
                if (FormEnabledSpeak.Instance != null && !FormEnabledSpeak.Instance.IsDisposed)
                {
                    // FormEnabledSpeak フォームをカーソル位置に移動
                    FormEnabledSpeak.Instance.Location = Cursor.Position;

                    FormEnabledSpeak.Instance.AdjustFormSize(3);



                }
            }
        }

        /// <summary>
        /// Adds Control_MouseDown to every control beneath parent, at any depth; calling it twice
        /// attaches the handler twice.
        /// </summary>
        private void AddMouseDownEventToAllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // MouseDown イベントを追加
                control.MouseDown += new MouseEventHandler(Control_MouseDown);

                // 再帰的に子コントロールにもイベントを追加
                if (control.HasChildren)
                {
                    AddMouseDownEventToAllControls(control);
                }
            }
        }


        /// <summary>
        /// Same right-click behaviour as FormMusicPlayer_MouseDown, for handlers attached to child
        /// controls.
        /// </summary>
        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            // マウスの右ボタンが押された場合
            if (e.Button == MouseButtons.Right)
            {
                // FormEnabledSpeak.Instance が null でないか、またはフォームが破棄されていないかを確認
                if (FormEnabledSpeak.Instance != null && !FormEnabledSpeak.Instance.IsDisposed)
                {
                    // FormEnabledSpeak フォームをカーソル位置に移動
                    FormEnabledSpeak.Instance.Location = Cursor.Position;

                    FormEnabledSpeak.Instance.AdjustFormSize(3);
                }
            }
        }

        /// <summary>
        /// async void: only when duplicates are currently allowed, asks whether to forbid them. Yes
        /// announces, checks chkUnique, removes duplicates and sets the flag; No announces and sets
        /// the flag; any other result leaves the flag alone. With speech on, the caller resumes at
        /// the first await, so the checkbox change and the removal run after the caller's code.
        /// </summary>
        private async void chkUnique_PreChecked()
        {
            if (!chkUnique.Checked)
            {
                var message = "現在、同じ曲がリストに重複して追加されることが\n" +
                    "許可されています。重複を禁止しますか？\n" +
                    "（推奨: 禁止する場合は「はい」、許可する場合\n" +
                    " は「いいえ」を選んでください）\n\n" +
                    "※ドラッグ＆ドロップしたフォルダ内の曲のパスが\n　" +
                    "プレイリストに記載されていて、そのプレイリスト\n　" +
                    "を取り込むと曲が重複してリストに追加されること\n　" +
                    "があります。";
                var title = "曲の重複禁止・許可";
                DialogResult result = System.Windows.Forms.DialogResult.Cancel;

                using (CustomDialogBox form = new CustomDialogBox(null, message, title))
                {
                    result = form.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        if (GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak)
                        {
                            string ShortMessage = "重複を禁止します";
                            bool BlockFlg = true;
                            await FormSpeakSetting.Instance.SpeakMessageAsync(ShortMessage, BlockFlg, null);

                        }
                        var frm = new ConfirmStatusFrame();
                        frm.DoFade("重複を禁止します");
                        frm.Dispose();
                        chkUnique.Checked = true;
                        chkUnique_Checked_Func();
                        ItemsCnt();
                        chkUnique_PreChecked_Flag = true;
                    }
                    else if (result == System.Windows.Forms.DialogResult.No)
                    {
                        if (GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak)
                        {
                            string ShortMessage = "重複が許可されました";
                            bool BlockFlg = true;
                            await FormSpeakSetting.Instance.SpeakMessageAsync(ShortMessage, BlockFlg, null);

                        }
                        var frm = new ConfirmStatusFrame();
                        frm.DoFade("重複が許可されました");
                        frm.Dispose();
                        ItemsCnt();
                        chkUnique_PreChecked_Flag = true;
                    }
                }

            }
        }
        /// <summary>
        /// Moves TopIndex one row per tick toward the edge being hovered, clamped to 0 at the top
        /// and Count-1 at the bottom; at TopIndex 0 an upward tick leaves it at 0.
        /// </summary>
        private void DragScrollTimer_Tick(object sender, EventArgs e)
        {

            isMouseDown = true;
            isDragging = false;
            // 上スクロール中なら上方向にスクロール
            if (scrollingUp)
            {
                int top = playlistBox.TopIndex - SCROLL_AMOUNT;
                if (top < 0) top = 0; // 下限設定
                playlistBox.TopIndex = top;
            }
            // 下スクロール中なら下方向にスクロール
            else if (scrollingDown)
            {
                int top = playlistBox.TopIndex + SCROLL_AMOUNT;
                int maxTop = playlistBox.Items.Count - 1;
                if (top > maxTop) top = maxTop; // 上限設定
                playlistBox.TopIndex = top;
            }
        }

        /// <summary>
        /// Switches the list between extended multi-select and single select; turning it on also
        /// shows a notice about dragging several rows.
        /// </summary>
        private async void chkDeleteMode_Click(object sender, EventArgs e)
        {
            if (chkDeleteMode.Checked)
            {
                playlistBox.SelectionMode = SelectionMode.MultiExtended;

                var frm = new ConfirmStatusFrame();
                frm.DoFade("複数選択モードで Drag ＆ Drop するには、コツがいります。\n" +
                    "\nCtrl キー や Shift キー を押しながら選択して、慎重に\nDrag ＆ Dropしてください。");
                frm.Dispose();

            }
            else
            {
                playlistBox.SelectionMode = SelectionMode.One;

            }
        }

        /// <summary>
        /// The red insertion line is on for every drag except plain strings while free reordering
        /// is off. Internal multi-row data, file drops and (with free reordering) strings are
        /// accepted, and processedPlaylists is cleared so that each accepted drag expands playlists
        /// afresh.
        /// </summary>
        private void playlistBox_DragEnter(object sender, DragEventArgs e)
        {

            RedLineFlag = true;

            if (!chkAllowFlexibleSongOrder.Checked && e.Data.GetDataPresent(typeof(string)))
            {
                RedLineFlag = false;
            }


            // 内部ドラッグのデータフォーマットが含まれているか確認
            if (e.Data.GetDataPresent("MyListOfStringsFormat") ||
                e.Data.GetDataPresent(DataFormats.FileDrop)
                || (chkAllowFlexibleSongOrder.Checked && e.Data.GetDataPresent(typeof(string))))

            { 
                processedPlaylists.Clear();
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }


        /// <summary>
        /// Collects playlist and audio files in this folder first and then, when chkSubfolder is
        /// checked, descends into each subfolder; playlist names are passed to the save dialog when
        /// it is open.
        /// </summary>
        private void GetFilesFromFolder(string folder, List<string> playlistFiles, List<string> audioFiles)
        {
            foreach (var file in Directory.GetFiles(folder))
            {
                if (IsPlaylistFile(file))
                {
                    playlistFiles.Add(file);

                    if (SaveFileName_Dlg.Instance != null && !SaveFileName_Dlg.Instance.IsDisposed)
                    {
                        SaveFileName_Dlg.Instance.SavePlaylistsName(Path.GetFileNameWithoutExtension(file));
                    }

                }
                else if (IsAudioFile(file))
                {
                    audioFiles.Add(file);
                }

            }

            if (chkSubfolder.Checked)
            {
                foreach (var subFolder in Directory.GetDirectories(folder))
                {
                    GetFilesFromFolder(subFolder, playlistFiles, audioFiles);
                }
            }
        }


        /// <summary>
        /// Gathers entries already stored in the .m3u and .m3u8 files when appending, then writes
        /// the given audio paths and the contents of the given playlists to the .m3u file, skipping
        /// any path already known. It returns the .m3u path.
        /// </summary>
        private string CreateM3UFile(string[] audioFiles, string[] playlistFiles, bool Append_Flag)
        {
            String GetRootFolder = AppTool.GetRootFolder();
            String Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
            FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);


            var filePath = Music_OFF_Timer_Data_dir + @"\" + "Music_PlayLists_UTF8.m3u8"; ;
            var filePath_Old = Music_OFF_Timer_Data_dir + @"\" + "Music_PlayLists_UTF8.m3u";

            UTF8Encoding encoding = new UTF8Encoding(false);

            var existingEntries = new HashSet<string>();
            var existingEntries_Old = new HashSet<string>(); ;

            if (Append_Flag && File.Exists(filePath_Old))
            {
                using (var reader = new StreamReader(filePath_Old, encoding))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (!line.StartsWith("#"))
                        {
                            existingEntries.Add(line);
                            existingEntries_Old.Add(line);

                        }

                    }
                }
            }
            if (Append_Flag && File.Exists(filePath))
            {
                using (var reader = new StreamReader(filePath, encoding))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (!line.StartsWith("#"))
                        {
                            existingEntries.Add(line);
                            existingEntries_Old.Add(line);

                        }

                    }
                }
            }

            // Without Append_Flag the sets are empty and the file is truncated, and no #EXTM3U
            // header is written.
            using (StreamWriter writer = new StreamWriter(filePath_Old, Append_Flag, encoding))
            {
                foreach (var file in audioFiles)
                {
                    // Loose audio paths are resolved against GlobalObject_002.DataPath, while
                    // playlist entries are resolved against each playlist's folder.
                    string MusicPath = ConvertToAbsolutePath(GlobalObject_002.DataPath, file);

                    if (!existingEntries_Old.Contains(MusicPath))
                    {
                        writer.WriteLine(MusicPath);

                        existingEntries_Old.Add(MusicPath);

                    }
                    
                }
                // Playlists are expanded only when at least one playlist type is enabled.
                if (chkM3U.Checked || chkWPL.Checked || chkITunes.Checked)
                {
                    foreach (var file in playlistFiles)
                    {
                        var expanded = ExpandPlaylist(file);
                        foreach (var item in expanded)
                        {
                            if (item.StartsWith("#") || !IsAudioFile(item))
                            {
                                continue;
                            }
                            string absolutePath = ConvertToAbsolutePath(Path.GetDirectoryName(file), item);
                            if (IsAudioFile(absolutePath) && File.Exists(absolutePath) && !existingEntries_Old.Contains(absolutePath))
                            {
                                writer.WriteLine(absolutePath);
                                existingEntries_Old.Add(absolutePath);
                            }

                        }
                    }
                }
            }




            return filePath_Old;
        }

        /// <summary>
        /// With Append_Flag false it writes a complete WPL document; with true it appends only
        /// media lines, with no header or closing tags. Paths are de-duplicated within this call
        /// only.
        /// </summary>
        private string CreateWPLFile(string[] audioFiles, string[] playlistFiles, bool Append_Flag)
        {
            String GetRootFolder = AppTool.GetRootFolder();
            String Music_OFF_Timer_Data_dir = GetRootFolder + @"\Data\Music_OFF-Timer_Data";
            FileManager.CheckExistDirectoryAndCreate(Music_OFF_Timer_Data_dir);


          var filePath = Music_OFF_Timer_Data_dir + @"\" + "Music_PlayLists_UTF8.wpl";

            var encoding = new UTF8Encoding(false);

            var existingEntries = new HashSet<string>();
            using (StreamWriter writer = new StreamWriter(filePath, Append_Flag, encoding))
            {

                if (!Append_Flag)
                {
                    writer.WriteLine("<?wpl version=\"1.0\"?>");
                    writer.WriteLine("<smil>");
                    writer.WriteLine("    <head>");
                    writer.WriteLine("        <meta name=\"Generator\" content=\"Windows Media Player -- 11.00.00.7000\"/>");
                    // ItemCount is the number of inputs, playlist files included, not the number
                    // of media lines actually written.
                    writer.WriteLine("        <meta name=\"ItemCount\" content=\"" + (audioFiles.Length + playlistFiles.Length).ToString() + "\"/>");
                    writer.WriteLine("        <title>Music Playlist</title>");
                    writer.WriteLine("    </head>");
                    writer.WriteLine("    <body>");
                    writer.WriteLine("        <seq>");
                }



                foreach (var file in audioFiles)
                {
                    // Relative audio paths are resolved against the data folder.
                    string MusicPath = ConvertToAbsolutePath(Music_OFF_Timer_Data_dir, file);

                    if (File.Exists(MusicPath) && !existingEntries.Contains(MusicPath))// if the audio file exists and not already added
                    {
                        writer.WriteLine("            <media src=\"" + System.Security.SecurityElement.Escape(MusicPath) + "\"/>");
                        existingEntries.Add(MusicPath);
                    }
                }
                if (chkM3U.Checked || chkWPL.Checked || chkITunes.Checked)
                {
                    foreach (var file in playlistFiles)
                    {
                        var expanded = ExpandPlaylist(file); // m3u, m3u8, wpl の中身をリストに変換
                        foreach (var item in expanded) // 展開されたプレイリストの中身を一つずつ追加
                        {
                            string absolutePath = ConvertToAbsolutePath(Path.GetDirectoryName(file), item);
                            if (IsAudioFile(absolutePath) && File.Exists(absolutePath) && !existingEntries.Contains(absolutePath))// if the audio file exists and not already added
                            {
                                writer.WriteLine("            <media src=\"" + System.Security.SecurityElement.Escape(absolutePath) + "\"/>");
                                existingEntries.Add(absolutePath);
                            }
                        }
                    }
                }
                if (!Append_Flag)
                {
                    // 終了タグを書き込む
                    writer.WriteLine("        </seq>");
                    writer.WriteLine("    </body>");
                    writer.WriteLine("</smil>");

                }

            }
            return filePath;
        }
        /// <summary>
        /// Removes each dragged path (its first equal row), then inserts them one after another
        /// starting at insertIndex, clamped to the end. Example: [A,B,C,D,E] with [B,C] at 3 gives
        /// [A,D,E] and then [A,D,E,B,C].
        /// </summary>
        private void MoveMultipleItemsToInsertIndex(List<string> draggedFiles, int insertIndex)
        {
            // 既存の項目を削除します
            foreach (var item in draggedFiles)
            {
                playlistBox.Items.Remove(item);
            }

            int adjustedInsertIndex = insertIndex;
            // insertIndex は、マウスがあるアイテムのインデックス
            foreach (var item in draggedFiles)
            {
                if (adjustedInsertIndex > playlistBox.Items.Count)
                {
                    adjustedInsertIndex = playlistBox.Items.Count;
                }
                playlistBox.Items.Insert(adjustedInsertIndex, item);
                adjustedInsertIndex++;
            }

            UpdatePlaylist();
            ItemsCnt();
        }

        /// <summary>
        /// Handles three kinds of drop: moving several selected rows, adding dropped files, folders
        /// and playlists, and moving one dragged row when free reordering is on. An undo snapshot
        /// is pushed before any of them.
        /// </summary>
        private void playlistBox_DragDrop(object sender, DragEventArgs e)
        {
            scrollingUp = false;
            scrollingDown = false;
            dragScrollTimer.Stop();
            // ドロップ前の表示位置を記憶
            int topIndexBefore = playlistBox.TopIndex;


            if (!chkUnique_PreChecked_Flag)
            {
                chkUnique_PreChecked();
                chkUnique_PreChecked_Flag = true;
            }

            // Pushed even when a branch below returns early without changing anything.
            undoStack.Push(GetCurrentState());
            redoStack.Clear();

            // ListBox内部からのドラッグ（複数選択の場合）
            if (playlistBox.Items.Count >= 2 && playlistBox.SelectedItems.Count >= 2 &&
                e.Data.GetDataPresent("MyListOfStringsFormat"))
            {
                var draggedFiles = (List<string>)e.Data.GetData("MyListOfStringsFormat");
                if (draggedFiles != null && draggedFiles.Count > 0)
                {
                    // ドロップ先：マウスがあるアイテムのインデックス
                    int currentIndex = dragOverIndex;
                    if (currentIndex < 0 || currentIndex >= playlistBox.Items.Count)
                    {
                        return; // 無効な場合は処理しない
                    }

                    // もしドロップ先が、ドラッグ開始位置と同じなら、何もしない
                    if (currentIndex == dragStartIndex)
                    {
                        return;
                    }

                    // もしドロップ先が、ドラッグ開始位置より上なら、挿入位置を＋１する
                    if (currentIndex < dragStartIndex)
                    {
                        if (currentIndex <= dragStartIndex)
                            currentIndex += 1;
                    }

                    MoveMultipleItemsToInsertIndex(draggedFiles, currentIndex);
                    ItemsCnt();
                    UpdatePlaylist();
                }
                // ドロップが終わったら自動スクロール停止
                dragScrollTimer.Stop();

                // ドロップ後の位置調整
                int max = playlistBox.Items.Count - 1;
                if (topIndexBefore > max) topIndexBefore = max;
                if (topIndexBefore < 0) topIndexBefore = 0;
                playlistBox.TopIndex = topIndexBefore;
                dragOverIndex = -1;
                dragStartIndex = -1;
                playlistBox.Invalidate();
                return;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] droppedItems = (string[])e.Data.GetData(DataFormats.FileDrop);
                // ドロップ先：マウスがあるアイテムのインデックス
                int currentIndex = dragOverIndex;
                var playlistFiles = new List<string>();
                var audioFiles = new List<string>();
                // Same .m3u to .m3u8 conversion as the top-drop handler.
                if (chk_m3u_to_m3u8.Checked)
                {
                    List<string> _playlistPaths = new List<string>();
                    // 取得したパスを確認して処理
                    for (int i = 0; i < droppedItems.Length; i++)
                    {
                        string filePath = droppedItems[i];
                        if (Path.GetExtension(filePath).Equals(".m3u", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                // File convert
                                string outputPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + ".m3u8");

                                // File EXIST ?
                                if (File.Exists(outputPath))
                                {
                                    Console.WriteLine($"すでに同名の .m3u8 ファイルが存在します。変換をスキップします: {outputPath}");
                                    continue;
                                }

                                // Create Encoding BOM ON.
                                Encoding utf8WithBom = new UTF8Encoding(true);

                                // File Read.
                                string text = File.ReadAllText(filePath, Encoding.Default);

                                // Write.
                                File.WriteAllText(outputPath, text, utf8WithBom);
                                _playlistPaths.Add(outputPath);
                                droppedItems[i] = outputPath;
                                Console.WriteLine($"ファイルをUTF-8 BOM付きに変換し、拡張子を.m3u8に変更しました: {outputPath}");
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"エラーが発生しました: {ex.Message}");
                            }
                        }
                        else
                        {
                            Console.WriteLine($"拡張子が .m3u ではありません。処理をスキップします: {filePath}");
                        }
                    }
                }


                foreach (var item in droppedItems)
                {
                    if (Directory.Exists(item))
                    {
                        GetFilesFromFolder(item, playlistFiles, audioFiles);
                    }
                    else if (IsPlaylistFile(item))
                    {
                        playlistFiles.Add(item);
                        if (SaveFileName_Dlg.Instance != null && !SaveFileName_Dlg.Instance.IsDisposed)
                        {
                            SaveFileName_Dlg.Instance.SavePlaylistsName(Path.GetFileNameWithoutExtension(item));
                        }

                    }
                    else if (IsAudioFile(item))
                    {
                        audioFiles.Add(item);
                    }


                }

                // Loose audio files first, followed by the contents of each playlist in turn.
                var allFilesToAdd = new List<string>(audioFiles);
                foreach (var playlistFile in playlistFiles)// playlist に入っている曲を全て files に追加
                {
                    allFilesToAdd.AddRange(ExpandPlaylist(playlistFile));
                }


                if (allFilesToAdd.Count > 0)
                {
                    // Negative indexes are raised to 0 and indexes past the end lowered to Count.
                    if (currentIndex < 0)
                    {
                        currentIndex = 0; // Insert at the beginning if index is negative.
                    }
                    if (currentIndex > playlistBox.Items.Count)
                    {
                        currentIndex = playlistBox.Items.Count; // Insert at the end for safety.
                    }

                    // After this increment, currentIndex can equal Count + 1 when the pointer was
                    // below the last row; the Insert below clamps it to the end of the list. Insert
                    // is only reached when AddLastRow is false and the list is not empty.
                    currentIndex += 1;

                    // New paths are added to the set as they are inserted, so with duplicates
                    // forbidden, repeats inside the same drop are skipped too.
                    HashSet<string> existingItems = new HashSet<string>();

                    // Check Existing Items.
                    foreach (var item in playlistBox.Items)
                    {
                        existingItems.Add(item.ToString());
                    }

                    // Add Unique files...
                    foreach (var file in allFilesToAdd)
                    {
                        // Equivalent to: an audio file, and either duplicates are allowed or the
                        // path is not in the list yet.
                        if ((IsAudioFile(file) && !chkUnique.Checked) ||
                            ((IsAudioFile(file)) && chkUnique.Checked && !existingItems.Contains(file)))
                        {
                            if (AddLastRow || playlistBox.Items.Count == 0)
                            {
                                playlistBox.Items.Add(file);

                                existingItems.Add(file);
                            }
                            else
                            {
                                // Files go below the hovered row, where the red line is drawn.
                                // Example: [A,B,C] hovered on row 1 gives index 2 and X,Y produce
                                // [A,B,X,Y,C]; below the last row, index 4 clamps to 3, then 5
                                // clamps to 4, appending both.
                                playlistBox.Items.Insert(Math.Min(currentIndex++, playlistBox.Items.Count), file);

                                existingItems.Add(file);
                            }

                        }


                    }
                }
                // Reset so that the next drop inserts at the pointer again.
                AddLastRow = false;

                ItemsCnt();
                UpdatePlaylist();

                dragOverIndex = -1;
                playlistBox.Invalidate();
                return;
            }
            else if (chkAllowFlexibleSongOrder.Checked && e.Data.GetDataPresent(typeof(string)))
            {
                var draggedFiles = new List<string>(); // Only define it once

                // ドロップ先：マウスがあるアイテムのインデックス
                int currentIndex = dragOverIndex;
                if (currentIndex < 0 || currentIndex >= playlistBox.Items.Count)
                {
                    return; // 無効な場合は処理しない
                }

                // もしドロップ先が、ドラッグ開始位置と同じなら、何もしない
                if (currentIndex == dragStartIndex)
                {
                    return;
                }

                // もしドロップ先が、ドラッグ開始位置より上なら、挿入位置を＋１する
                if (currentIndex < dragStartIndex)
                {
                    if (currentIndex <= dragStartIndex)
                        currentIndex += 1;
                }



                // 次は：文字列ドラッグドロップ
                if (chkAllowFlexibleSongOrder.Checked && e.Data.GetDataPresent(typeof(string)))
                {
                    try
                    {
                        var data = e.Data.GetData(typeof(string));

                        // Check if the data is a single string.
                        if (data is string singleItem)
                        {
                            if (IsAudioFile(singleItem))
                            {
                                draggedFiles.Add(singleItem);
                            }
                        }
                        // Check if the data is an array of strings.
                        else if (data is string[] itemsArray)
                        {
                            foreach (var item in itemsArray)
                            {
                                if (IsAudioFile(item))
                                {
                                    draggedFiles.Add(item);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error processing dropped files: " + ex.Message);
                    }
                }

                // ドラッグされた曲を挿入する
                if ((draggedFiles.Count > 0))
                {
                    HashSet<string> existingItems = new HashSet<string>();
                    var existingArrayItems = new List<string>();

                    // Check Existing Items.
                    if (chkUnique.Checked)
                    {
                        foreach (var item in playlistBox.Items)
                        {
                            existingItems.Add(item.ToString());
                        }
                    }
                    else
                    {
                        foreach (var item in playlistBox.Items)
                        {
                            existingArrayItems.Add(item.ToString());
                        }
                    }


                    // Add Unique audio files...
                    int topInsertIndex = 0;
                    foreach (var file in draggedFiles)
                    {
                        if (IsAudioFile(file))
                        {
                            // Example: [A,B,C,D] dragging A from row 0 onto row 2 gives [B,C,A,D];
                            // dragging D from row 3 onto row 1 shifts the index to 2 and gives
                            // [A,B,D,C], so the row always lands below the hovered one.
                            if ((draggedFiles.Count > 0) && (btnAddFirst.Visible) && (btnAddFirst_Over))
                            {
                                playlistBox.Items.Remove(file);
                                playlistBox.Items.Insert(topInsertIndex++, file);
                            }
                            else
                            {
                                playlistBox.Items.Remove(file);
                                playlistBox.Items.Insert(currentIndex++, file);
                            }

                            // With duplicates forbidden this removes repeats after each insert.
                            chkUnique_Checked_Func();
                        }
                    }

                    ItemsCnt();
                    UpdatePlaylist();
                }
                // ドロップが終わったら自動スクロール停止
                dragScrollTimer.Stop();

                // ドロップ後の位置調整
                int max = playlistBox.Items.Count - 1;
                if (topIndexBefore > max) topIndexBefore = max;
                if (topIndexBefore < 0) topIndexBefore = 0;
                playlistBox.TopIndex = topIndexBefore;

                dragOverIndex = -1;
                dragStartIndex = -1;
                playlistBox.Invalidate();

            }
        }

        /// <summary>
        /// Row under the pointer during a drag, Count when below the last row, -1 when no drag is
        /// in progress; DrawItem draws the red line under this row and DragDrop inserts relative to
        /// it.
        /// </summary>
        private int dragOverIndex = -1;

        /// <summary>
        /// Tracks the hovered row, shows the top-drop button when the pointer is not over any row,
        /// hides the hint label, and starts or stops edge scrolling.
        /// </summary>
        private void playlistBox_DragOver(object sender, DragEventArgs e)//
        {
            Point clientPoint = playlistBox.PointToClient(new Point(e.X, e.Y));
            int index = playlistBox.IndexFromPoint(clientPoint);



            // The button appears only if the list has rows, its first or second row is at the top,
            // and at most one row is selected. It sits 2 pixels into the list: with the list at y
            // 57 and a 35-pixel button, its y is 57 - 33 = 24.
            if (index < 0 && playlistBox.Items.Count >= 1 && playlistBox.TopIndex <= 1
                && playlistBox.SelectedItems.Count <= 1)
            {
                btnAddFirst.Location = new Point(playlistBox.Left, playlistBox.Top - (btnAddFirst.Height - 2));// Item Count下

                btnAddFirst.Visible = true;
                btnAddFirst_Over = true;

            }
            else
            {
                btnAddFirst_Over = false;
                btnAddFirst.Visible = false;
            }

            if (index < 0)
                index = playlistBox.Items.Count;

            if (playlistBox.ClientRectangle.Contains(clientPoint))
            {
                label1.Visible = false;
            }

            // Repaints only when the hovered row changes.
            if (dragOverIndex != index)
            {
                dragOverIndex = index;

                playlistBox.Invalidate();
            }

            // --- リスト自体を自動スクロール ---
            // マウスが上部分（20px以内）にあればスクロールアップ
            // 下部分（ Height - 20px以内）にあればスクロールダウン
            // それ以外ならスクロール停止

            // 現在表示中のリスト上のマウス座標を取得
            Point clientCoords = playlistBox.PointToClient(new Point(e.X, e.Y));

            // Edge zones are 20 pixels; with a list 238 pixels high, y below 20 scrolls up and y
            // above 218 scrolls down.
            if (clientCoords.Y < 20)
            {
                scrollingUp = true;
                scrollingDown = false;
                if (!dragScrollTimer.Enabled) dragScrollTimer.Start();
            }
            else if (clientCoords.Y > (playlistBox.Height - 20))
            {
                scrollingUp = false;
                scrollingDown = true;
                if (!dragScrollTimer.Enabled) dragScrollTimer.Start();
            }
            else
            {
                scrollingUp = false;
                scrollingDown = false;
                dragScrollTimer.Stop();
            }

            // The pointer shows Move over the list for any data; DragDrop decides which kind of
            // drop it is.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Turns the red insertion line on in DragEnter; the drop, cancel and button handlers turn
        /// it off.
        /// </summary>
        private bool RedLineFlag = false;
        /// <summary>
        /// True means TogglePlaySound resumes on its next call.
        /// </summary>
        bool PlaySoundFlag = false;

        /// <summary>
        /// Draws each row as its 1-based number and the text after the last backslash ("C:\m\a.mp3"
        /// at index 0 is "1： a.mp3"), highlighted when selected, plus a 2-pixel red line at the
        /// bottom of the hovered row while dragging.
        /// </summary>
        private void playlistBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index > playlistBox.Items.Count)
            {
                return;
            }

            string displayText;
            if (e.Index == playlistBox.Items.Count)
            {
                displayText = "";
            }
            else if (e.Index == -1)
            {
                displayText = "";
            }
            else
            {
                string fullPath = playlistBox.Items[e.Index].ToString();
                int lastBackslashIndex = fullPath.LastIndexOf('\\');
                string fileNameOnly = lastBackslashIndex >= 0 ? fullPath.Substring(lastBackslashIndex + 1) : fullPath;
                displayText = $"{(e.Index + 1)}： " + fileNameOnly;
            }

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                e.Graphics.DrawString(displayText, e.Font, SystemBrushes.HighlightText, e.Bounds);
            }
            else
            {
                e.DrawBackground();
                e.Graphics.DrawString(displayText, e.Font, Brushes.Black, e.Bounds);
            }

            // ドラッグ中に挿入位置を示す赤い線
            if (e.Index == dragOverIndex && RedLineFlag == true)
            {
                using (var redPen = new Pen(Color.Red, 2))
                {
                    e.Graphics.DrawLine(redPen,
                        e.Bounds.Left,
                        e.Bounds.Bottom,
                        e.Bounds.Right,
                        e.Bounds.Bottom);
                }
            }


            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Sets a height of 18 pixels for every row.
        /// </summary>
        private void playlistBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= playlistBox.Items.Count) return;

            // 最後のアイテムの高さ
            if (e.Index == playlistBox.Items.Count - 1)
            {
                e.ItemHeight = 18;
                return;
            }

            // それ以外は通常の高さ
            e.ItemHeight = 18;
        }

        /// <summary>
        /// Enables or disables a button, turning both its background and text light grey when
        /// disabled.
        /// </summary>
        private void SetButtonState(Button button, bool isEnabled)
        {
            button.Enabled = isEnabled;
            if (isEnabled)
            {
                button.BackColor = SystemColors.Control;  // デフォルトの色
                button.ForeColor = SystemColors.ControlText;
            }
            else
            {
                button.BackColor = Color.LightGray;  // 無効な状態の色
                button.ForeColor = Color.LightGray;  // 無効な状態の文字色
            }
        }


        /// <summary>
        /// Hides the move buttons while several rows are selected, makes the selected file the
        /// player's current media by matching sourceURL, and plays it only when isPlayButtonClicked
        /// is set. A file missing from the player playlist is appended to it first.
        /// </summary>
        private void playlistBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (suppressEvent)
            {
                return;
            }



            if (playlistBox.SelectedIndex >= playlistBox.Items.Count + 1)
            {
                AddLastRow = true;
            }
            else
            {
                AddLastRow = false;
            }

            if (playlistBox.SelectedItems.Count >= 2)
            {
                btnTop.Visible = false;
                previousButton.Visible = false;
                nextButton.Visible = false;
                btnBottom.Visible = false;
            }
            else
            {
                btnTop.Visible = true;
                previousButton.Visible = true;
                nextButton.Visible = true;
                btnBottom.Visible = true;
            }

            if (playlistBox.SelectedItem != null)
            {
                string selectedFilePath = playlistBox.SelectedItem.ToString();
                // 選択されたファイルが存在するか確認

                if (System.IO.File.Exists(selectedFilePath))
                {


                    try
                    {
                        // Raised while the player is changed so that nested selection and playlist
                        // events return early.
                        suppressEvent = true;

                        currentMedia = null;
                        for (int i = 0; i < axWindowsMediaPlayer.currentPlaylist.count; i++)
                        {
                            IWMPMedia media = axWindowsMediaPlayer.currentPlaylist.get_Item(i);
                            if (media.sourceURL == selectedFilePath)
                            {
                                currentMedia = media;
                                axWindowsMediaPlayer.currentMedia = currentMedia;
                                break;
                            }
                        }

                        // A different row arms PlaySoundFlag, so the next TogglePlaySound plays
                        // instead of stopping.
                        if (Last_SelectedIndex != playlistBox.SelectedIndex)
                        {
                            PlaySoundFlag = true;
                        }
                        Last_SelectedIndex = playlistBox.SelectedIndex;

                        // 再生ボタンが押された時だけ再生する
                        if (isPlayButtonClicked)
                        {
                            if (currentMedia != null)
                            {
                                axWindowsMediaPlayer.Ctlcontrols.playItem(currentMedia);
                            }
                            else
                            {
                                // The appended media stays in the player playlist until the next
                                // UpdatePlaylist rebuilds it from the ListBox.
                                IWMPMedia newMedia = axWindowsMediaPlayer.newMedia(selectedFilePath);
                                axWindowsMediaPlayer.currentPlaylist.appendItem(newMedia);
                                axWindowsMediaPlayer.Ctlcontrols.playItem(newMedia);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("ファイルを再生中にエラーが発生しました: " + ex.Message);
                    }
                    finally
                    {
                        suppressEvent = false;
                    }


                }
                else
                {
                    Console.WriteLine("ファイルが見つかりません: " + selectedFilePath);
                }
            }
            ItemsCnt();
            return;

        }
    }
}
