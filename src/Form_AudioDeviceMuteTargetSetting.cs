/*
 * A fixed-size WinForms dialog for sorting device-name entries into two lists: the left headphone
 * list, labelled to unmute, and the right speaker list, labelled to mute. A middle list shows the
 * devices that Form_ON_OFF_Music reports for this PC. On load, both outer lists are filled from
 * SaveAudioDeviceSettings.txt in the Data folder, or from built-in defaults. Move buttons, arrow
 * keys and Delete act on whichever list was clicked last, as recorded in lastClickedListBox. The
 * shared flag chkDisableHeadphoneResume in GlobalObject_002 locks moves into the headphone list,
 * greys that list, and is saved with the other settings to SystemData_Main.xml.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;


namespace AppManager
{
    public class Form_AudioDeviceMuteTargetSetting : Form
    {
        //クラス内共有関係--------------------------
        private static Form_AudioDeviceMuteTargetSetting _instance;
        /// <summary>
        /// Returns the cached form, or builds a new one if none exists yet or the last one was
        /// disposed (for example after the user closed it), so callers never get a disposed window.
        /// The setter can replace or clear the cached form.
        /// </summary>
        public static Form_AudioDeviceMuteTargetSetting Instance
        {
            get
            {
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new Form_AudioDeviceMuteTargetSetting();
                }
                return _instance;
            }
            set { _instance = value; }
        }
        //------------------------------------------

        private System.ComponentModel.IContainer components = null;
        private ListBox listBoxHeadphones;
        private ListBox listBoxSpeakers;
        private Button buttonMoveToHeadphones;
        private Button buttonMoveToSpeakers;
        private Button buttonSaveSettings;
        private Button btnDefault;
        private Button btnDEL;
        private Button btnNoHeadphones;
        private Label label1;
        private GroupBox groupBox1;
        private Label label2;
        private Label label3;
        private ListBox listBoxUnselectedDevices;
        private Label label4;
        private Label label5;
        private Button btnAllClear;
        private Label label6;
        private Label label7;
        private Button btnInfo;

        /// <summary>
        /// Holds "Headphones", "Speakers", "UnselectedDevices" or the starting empty string. The
        /// move, delete and key handlers use it to choose the source list. The move handlers treat
        /// the empty string like any value other than "UnselectedDevices".
        /// </summary>
        private string lastClickedListBox = "";
        /// <summary>
        /// FixedDialog plus a disabled maximize box keep the designed layout at its fixed size.
        /// KeyPreview lets the form's KeyDown handler see Delete, Backspace and the arrow keys even
        /// while a list box has focus.
        /// </summary>
        public Form_AudioDeviceMuteTargetSetting()
        {
            InitializeComponent();

            // 最大化
            this.MaximizeBox = false;

            // 最大化を禁ずるためのプロパティ
            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            StartPosition = FormStartPosition.CenterScreen;
            WindowState = FormWindowState.Normal;
            KeyPreview = true;
        }

        /// <summary>
        /// With the flag off, this copies the selected middle-list name into the headphone list if
        /// the middle list was clicked last, and otherwise moves the selected speaker entry. The
        /// name is removed from both outer lists before it is added, so it ends up in exactly one
        /// list, at the end. With the flag on, it only beeps.
        /// </summary>
        private void buttonMoveToHeadphones_Click(object sender, EventArgs e)
        {
            // 無効設定なので完全にブロックするように
            if (GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume == false)
            {
                if (lastClickedListBox == "UnselectedDevices")//これヘッドホンを選ぶボタン
                {
                    if (listBoxUnselectedDevices.SelectedItem != null)
                    {
                        string deviceName = listBoxUnselectedDevices.SelectedItem.ToString();//文字列取得
                        // The middle list keeps the name; only its selection is cleared. The
                        // Invalidate at the end repaints the row grey, because DrawItem now finds
                        // the name in an outer list.
                        listBoxUnselectedDevices.SelectedIndex = -1;

                        // スピーカー、ヘッドホンからも除去（常に、どちらか一つにする）
                        listBoxSpeakers.Items.Remove(deviceName);
                        listBoxHeadphones.Items.Remove(deviceName);

                        listBoxHeadphones.Items.Add(deviceName);
                        EnableScrollBars(this.listBoxHeadphones);
                        EnableScrollBars(this.listBoxSpeakers);

                        lastClickedListBox = "Headphones";
                    }
                }
                else
                {
                    if (listBoxSpeakers.SelectedItem != null)
                    {
                        string deviceName = listBoxSpeakers.SelectedItem.ToString();//文字列取得
                        listBoxSpeakers.Items.Remove(deviceName);
                        listBoxSpeakers.SelectedIndex = -1;

                        listBoxHeadphones.Items.Remove(deviceName);

                        listBoxHeadphones.Items.Add(deviceName);
                        EnableScrollBars(this.listBoxHeadphones);
                        EnableScrollBars(this.listBoxSpeakers);

                        lastClickedListBox = "Headphones";
                    }
                }
                // Selecting the last index highlights the entry just added. On an empty list,
                // Count - 1 is -1, which simply clears the selection.
                listBoxHeadphones.SelectedIndex = listBoxHeadphones.Items.Count - 1;//最後のアイテムへ移動
            }
            else
            {
                Console.Beep();
            }
            // In either branch, the speaker selection is cleared and the headphone list becomes
            // the last-clicked list, so a following Delete or arrow key acts on the headphone
            // side.
            listBoxSpeakers.SelectedIndex = -1;
            lastClickedListBox = "Headphones";
            listBoxUnselectedDevices.Invalidate();
        }

        /// <summary>
        /// This mirrors the headphone move. Copying a name from the middle list into the speaker
        /// list runs before the flag check, so it works whatever the flag says. Moving an entry out
        /// of the headphone list requires the flag to be off.
        /// </summary>
        private void buttonMoveToSpeakers_Click(object sender, EventArgs e)
        {

            if (lastClickedListBox == "UnselectedDevices")
            {
                if (listBoxUnselectedDevices.SelectedItem != null)
                {
                    string deviceName = listBoxUnselectedDevices.SelectedItem.ToString();//文字列取得
                    listBoxUnselectedDevices.SelectedIndex = -1;

                    listBoxHeadphones.Items.Remove(deviceName);
                    // スピーカー、ヘッドホンからも除去（常に、どちらか一つにする）
                    listBoxSpeakers.Items.Remove(deviceName);

                    listBoxSpeakers.Items.Add(deviceName);
                    EnableScrollBars(this.listBoxHeadphones);
                    EnableScrollBars(this.listBoxSpeakers);
                }
                listBoxSpeakers.SelectedIndex = listBoxSpeakers.Items.Count - 1;//最後のアイテムへ移動

            }
            if (GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume == false)
            {

                // This is true for "Headphones", "Speakers" and the empty string. In those cases
                // the source is whatever is selected in the headphone list.
                if ((lastClickedListBox == "UnselectedDevices") == false)
                {
                    if (listBoxHeadphones.SelectedItem != null)
                    {
                        string deviceName = listBoxHeadphones.SelectedItem.ToString();//文字列取得
                        listBoxHeadphones.Items.Remove(deviceName);
                        listBoxHeadphones.SelectedIndex = -1;

                        // スピーカー、ヘッドホンからも除去（常に、どちらか一つにする）
                        listBoxSpeakers.Items.Remove(deviceName);
                        //スピーカーを選ぶ

                        listBoxSpeakers.Items.Add(deviceName);
                        EnableScrollBars(this.listBoxHeadphones);
                        EnableScrollBars(this.listBoxSpeakers);

                        lastClickedListBox = "Speakers";
                    }
                }
                listBoxSpeakers.SelectedIndex = listBoxSpeakers.Items.Count - 1;//最後のアイテムへ移動
            }
            else
            {
                Console.Beep();
            }
            listBoxHeadphones.SelectedIndex = -1;
            lastClickedListBox = "Speakers";
            listBoxUnselectedDevices.Invalidate();
        }


        /// <summary>
        /// Owner-draw handler for the middle list. Selected rows get a blue fill with white text;
        /// names already in either outer list are drawn grey; everything else is black. Contains
        /// compares whole strings, so a detected name that is only a partial match of an entry
        /// stays black. A negative index can arrive when there is no row to draw.
        /// </summary>
        private void listBoxUnselectedDevices_DrawItem(object sender, DrawItemEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (e.Index < 0) return;

            string item = listBox.Items[e.Index].ToString();
            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            if (isSelected)
            {
                e.Graphics.FillRectangle(Brushes.Blue, e.Bounds);
            }
            else
            {
                e.DrawBackground();
            }

            Brush textBrush;
            if (isSelected)
            {
                textBrush = Brushes.White; // 選択時の文字色
            }
            else if (listBoxHeadphones.Items.Contains(item) || listBoxSpeakers.Items.Contains(item))
            {
                textBrush = Brushes.Gray; // 他のリストに移動済みの項目は薄灰色
            }
            else
            {
                textBrush = Brushes.Black; // 標準色
            }

            e.Graphics.DrawString(item, e.Font, textBrush, e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }



        /// <summary>
        /// Reads the saved lists and merges them into what the list boxes already hold. Entries
        /// already present are skipped, and a name the file puts in one list is taken out of the
        /// other, so loading over the built-in defaults gives defaults plus file entries, with no
        /// duplicates.
        /// </summary>
        private void LoadDeviceSettingsFromFile(string fileName)
        {


            // The file path is built as the app root's Data folder plus fileName, and the folder
            // is created first if it is missing.
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            string filePath = GlobalObject_002.DataPath + @"\" + fileName;
            if (!File.Exists(filePath))
            {
                // With no file, defaults are applied only when both lists are empty.
                // btnDefault_Click fills them and then calls this method again. That nested call
                // sees the file still missing and the lists no longer empty, so it returns without
                // recursing further.
                if (AreListBoxesEmpty())//リストボックスが空の場合のみ、デフォルト設定を行う
                {
                    btnDefault_Click(null, null);
                }
                return;
            }//ファイルが存在しない場合は、リストボックスが空の場合、デフォルト設定を行う

            // Lines before the first section header are ignored, because no section matches the
            // empty string.
            string currentSection = "";


            // 現在のリストボックスの情報を取得（HashSet）
            var currentHeadphones = new HashSet<string>(listBoxHeadphones.Items.Cast<string>());
            var currentSpeakers = new HashSet<string>(listBoxSpeakers.Items.Cast<string>());

            try
            {
                foreach (string line in File.ReadLines(filePath))
                {
                    if (line.StartsWith("[Headphones]"))
                    {
                        currentSection = "Headphones";
                    }
                    else if (line.StartsWith("[Speakers]"))
                    {
                        currentSection = "Speakers";
                    }
                    else if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Example: the defaults put "asio" under speakers. If the file lists
                        // "asio" under [Headphones], Add succeeds, "asio" is removed from the
                        // speaker set and list, and it is appended to the headphones. If the file
                        // lists "headset" under [Headphones], Add fails because the defaults
                        // already hold it, and the line is skipped.
                        if (currentSection == "Headphones" && currentHeadphones.Add(line.Trim()))//HashSetを使って重複チェック
                        {
                            // ファイルで一方にある名前（移した既定名など）は、もう一方から除く（常に、どちらか一つにする）
                            currentSpeakers.Remove(line.Trim());
                            listBoxSpeakers.Items.Remove(line.Trim());
                            listBoxHeadphones.Items.Add(line.Trim());
                        }
                        else if (currentSection == "Speakers" && currentSpeakers.Add(line.Trim()))
                        {
                            currentHeadphones.Remove(line.Trim());
                            listBoxHeadphones.Items.Remove(line.Trim());
                            listBoxSpeakers.Items.Add(line.Trim());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error shows this message. Entries merged before the error stay in the
                // lists, and the empty-lists check below still runs.
                MessageBox.Show("ファイルの読み込み中にエラーが発生しました: " + ex.Message
                    , "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // A file that holds only the two headers leaves both lists empty, so defaults are
            // applied. The nested load then re-reads the same file, adds nothing, and stops
            // because the lists are now filled.
            if (AreListBoxesEmpty())//リストボックスが空の場合のみ、デフォルト設定を行う
            {
                btnDefault_Click(null, null);
            }
        }



        // ヘッドホンとスピーカーのリストボックスが両方とも空か確認する
        private bool AreListBoxesEmpty()
        {
            return listBoxHeadphones.Items.Count == 0 && listBoxSpeakers.Items.Count == 0;
        }


        /// <summary>
        /// The input is newline-separated text. Splitting only on '\n' and then trimming also
        /// removes a trailing '\r'. Null or empty input leaves the list and its visibility
        /// untouched. Otherwise the list is cleared and rebuilt, so repeated calls replace the
        /// contents instead of adding to them.
        /// </summary>
        private void AddDevicesToUnselectedList(string strOutput_EnableHeadphoneInfo)
        {
            if (string.IsNullOrEmpty(strOutput_EnableHeadphoneInfo) == false)
            {
                listBoxUnselectedDevices.Items.Clear();
                string[] devices = strOutput_EnableHeadphoneInfo.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string device in devices)
                {
                    string displayName = device.Trim();

                    // "listBoxUnselectedDevices" に重複が無ければ追加
                    if (!listBoxUnselectedDevices.Items.Contains(displayName))
                    {
                        listBoxUnselectedDevices.Items.Add(displayName);
                    }
                }

                // The middle list is hidden when nothing was added and shown again otherwise.
                if (listBoxUnselectedDevices.Items.Count == 0)
                {
                    listBoxUnselectedDevices.Visible = false;
                }
                else
                {
                    listBoxUnselectedDevices.Visible = true;
                }
            }
        }



        /// <summary>
        /// Measures every item in the list's font and sets HorizontalExtent to the widest one,
        /// truncated to whole pixels, so long device names can be scrolled sideways. An empty list
        /// gives an extent of 0.
        /// </summary>
        private void EnableScrollBars(ListBox listBox)
        {
            listBox.HorizontalScrollbar = true; // 水平スクロールバーを有効にする
            int maxWidth = 0;
            using (Graphics g = listBox.CreateGraphics())
            {
                foreach (object item in listBox.Items)
                {
                    int itemWidth = (int)g.MeasureString(item.ToString(), listBox.Font).Width;
                    if (itemWidth > maxWidth)
                    {
                        maxWidth = itemWidth;
                    }
                }
            }
            listBox.HorizontalExtent = maxWidth; // 水平スクロールが可能な最大幅を設定
        }



        /// <summary>
        /// The order matters. The outer lists are filled before the detected devices are added, so
        /// DrawItem can grey out names that are already assigned. The flag's button text and
        /// background are then synced to the saved flag.
        /// </summary>
        private void Form_AudioDeviceMuteTargetSetting_Load(object sender, EventArgs e)
        {
            LoadDeviceSettingsFromFile("SaveAudioDeviceSettings.txt");
            if (Form_ON_OFF_Music.Instance != null && Form_ON_OFF_Music.Instance.IsDisposed == false)
            {
                AddDevicesToUnselectedList(Form_ON_OFF_Music.Instance.Output_EnableHeadphoneInfo_002());
            }

            EnableScrollBars(this.listBoxUnselectedDevices);
            if (GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume)
            {
                btnNoHeadphones.Text = "✔  復帰時、ヘッドホンの音を再開しない";
                listBoxHeadphones.BackColor = Color.LightGray;
            }
            else
            {
                btnNoHeadphones.Text = "復帰時、ヘッドホンの音を再開しない";
                listBoxHeadphones.BackColor = SystemColors.Window; // 通常時の背景色をリセット
            }

            // Mouse events on child controls do not bubble up to the form, so each descendant gets
            // its own right-click handler.
            AddMouseDownEventToAllControls(this);



            // Owner drawing is switched on here instead of in the designer. Load fires once per
            // form instance, so the handler is attached only once per form.
            listBoxUnselectedDevices.DrawMode = DrawMode.OwnerDrawFixed;
            listBoxUnselectedDevices.DrawItem += listBoxUnselectedDevices_DrawItem;

            // Setting TopMost on and then straight off brings the window to the front without
            // keeping it above other windows.
            WindowState = FormWindowState.Normal; // 先に通常のウィンドウサイズに戻す
            this.TopMost = true; // 一番手前に表示する
            this.TopMost = false; // すぐに解除する                                                      
        }

        /// <summary>
        /// Walks the control tree depth-first and attaches Control_MouseDown to every control
        /// except those named "tabLauncher" or "dataGridView". Recursion reaches controls nested in
        /// containers such as groupBox1.
        /// </summary>
        private void AddMouseDownEventToAllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // DataGridView と TabControl にはイベントを追加しない
                if (control.Name != "tabLauncher" && control.Name != "dataGridView")
                {
                    control.MouseDown += Control_MouseDown;//DataGridViewはマウスダウンが優先して使われてしまう
                }

                // コントロールが子を持っている場合、再帰的に処理
                if (control.HasChildren)
                {
                    AddMouseDownEventToAllControls(control);
                }
            }
        }

        /// <summary>
        /// On a right-click, and only if FormEnabledSpeak is alive, moves that form to the cursor
        /// and calls AdjustFormSize(3). Other buttons do nothing.
        /// </summary>
        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && FormEnabledSpeak.Instance != null && FormEnabledSpeak.Instance.IsDisposed == false)
            {
                // Formの位置を設定する
                Point newPoint = Cursor.Position;  // 好きな座標を指定
                FormEnabledSpeak.Instance.Location = newPoint;
                FormEnabledSpeak.Instance.AdjustFormSize(3); // StartmMSGを実行
            }
        }


        // テキストファイルを保存するメソッド
        public void SaveTextToFile(string fileName, string text)
        {
            // Overwrites fileName in the Data folder with text. Any failure is written to the
            // console and shown in a message box, not thrown.
            try
            {
                GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
                FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
                File.WriteAllText(GlobalObject_002.DataPath + @"\" + fileName, text);
                Console.WriteLine("テキストが正常に保存されました。");
            }
            catch (Exception ex)
            {
                Console.WriteLine("テキストの保存中にエラーが発生しました: " + ex.Message);
                MessageBox.Show("テキストの保存中にエラーが発生しました: " + ex.Message
                    , "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        /// <summary>
        /// Writes the same format LoadDeviceSettingsFromFile reads: a [Headphones] header, one name
        /// per line, a blank line, then [Speakers] and its names. The file is overwritten. There is
        /// no try/catch here, so an IO exception propagates to the caller.
        /// </summary>
        private void SaveDeviceSettingsToFile(string fileName)
        {


            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            string filePath = GlobalObject_002.DataPath + @"\" + fileName;

            // Cast<string> holds because only strings are ever added to these lists.
            var headphoneDevices = listBoxHeadphones.Items.Cast<string>().ToList();
            var speakerDevices = listBoxSpeakers.Items.Cast<string>().ToList();

            using (StreamWriter writer = new StreamWriter(filePath, false)) // 上書き保存
            {
                writer.WriteLine("[Headphones]");
                foreach (string device in headphoneDevices)
                {
                    writer.WriteLine(device);
                }
                writer.WriteLine();
                writer.WriteLine("[Speakers]");
                foreach (string device in speakerDevices)
                {
                    writer.WriteLine(device);
                }
            }
        }



        /// <summary>
        /// Saves the global settings (including the flag) through Write_and_Backup_002, then writes
        /// the device lists, then shows a fading confirmation. The form is hidden, not closed, so
        /// Instance keeps returning this same form with its current lists.
        /// </summary>
        private void buttonSaveSettings_Click(object sender, EventArgs e)
        {
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, true);

            SaveDeviceSettingsToFile("SaveAudioDeviceSettings.txt");

            ConfirmStatusFrame confirmStatus = new ConfirmStatusFrame();
            confirmStatus.DoFade("設定を保存しました", null);
            confirmStatus.Dispose();

            this.Visible = false;
        }





        /// <summary>
        /// Replaces both lists with the built-in names and then merges the saved file on top. The
        /// button therefore restores the defaults plus any saved customisations, with a saved move
        /// of a default name winning. The middle list and the flag's appearance are then refreshed
        /// as in Load. LoadDeviceSettingsFromFile also calls this with null arguments.
        /// </summary>
        private void btnDefault_Click(object sender, EventArgs e)
        {

            // 既定のリストを作成
            listBoxHeadphones.Items.Clear();
            listBoxHeadphones.Items.Add("headphone");
            listBoxHeadphones.Items.Add("headset");
            listBoxHeadphones.Items.Add("earphone");
            listBoxHeadphones.Items.Add("audio jack");
            listBoxHeadphones.Items.Add("sound device");
            listBoxHeadphones.Items.Add("ヘッドホン");
            listBoxHeadphones.Items.Add("ヘッドフォン");
            listBoxHeadphones.Items.Add("ヘッドセット");
            listBoxHeadphones.Items.Add("イヤホン");
            listBoxHeadphones.Items.Add("イヤフォン");
            listBoxHeadphones.Items.Add("bluetooth");


            listBoxSpeakers.Items.Clear();
            listBoxSpeakers.Items.Add("speakers");
            listBoxSpeakers.Items.Add("comp");
            listBoxSpeakers.Items.Add("asio");
            listBoxSpeakers.Items.Add("スピーカー");

            // If the file is missing, the lists are now non-empty, so this load returns at once
            // without calling back here.
            LoadDeviceSettingsFromFile("SaveAudioDeviceSettings.txt");
            if (Form_ON_OFF_Music.Instance != null && Form_ON_OFF_Music.Instance.IsDisposed == false)
            {
                AddDevicesToUnselectedList(Form_ON_OFF_Music.Instance.Output_EnableHeadphoneInfo_002());
            }

            EnableScrollBars(this.listBoxUnselectedDevices);
            if (GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume)
            {
                btnNoHeadphones.Text = "✔  復帰時、ヘッドホンの音を再開しない";
                listBoxHeadphones.BackColor = Color.LightGray;
            }
            else
            {
                btnNoHeadphones.Text = "復帰時、ヘッドホンの音を再開しない";
                listBoxHeadphones.BackColor = SystemColors.Window; // 通常時の背景色をリセット
            }
            listBoxUnselectedDevices.Invalidate();
        }


        /// <summary>
        /// Flips the flag and updates its check mark and the headphone list's grey background.
        /// Unlike the device lists, which need the save button, the flag is written to
        /// SystemData_Main.xml immediately. Turning it on is announced by speech when
        /// chkShort_ON_OFF_MusicEnabledSpeak is set, and by a fading banner otherwise; turning it
        /// off is silent.
        /// </summary>
        private async void btnNoHeadphones_Click(object sender, EventArgs e)
        {

            GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume = !GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume;

            EnableScrollBars(this.listBoxHeadphones);



            if (GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume)
            {
                btnNoHeadphones.Text = "✔  復帰時、ヘッドホンの音を再開しない";
                listBoxHeadphones.BackColor = Color.LightGray;
            }
            else
            {
                btnNoHeadphones.Text = "復帰時、ヘッドホンの音を再開しない";
                listBoxHeadphones.BackColor = SystemColors.Window; // 通常時の背景色をリセット
            }

            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, true);


            if (GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume)
            {
                if (GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak)
                {
                    string msg = "「復帰の時、ヘッドホンの音を再開しない」を、即時、ＯＮにしました";
                    bool isSyncronous = true;
                    // Being async void, the handler returns control to the UI thread while the
                    // message is spoken.
                    await FormSpeakSetting.Instance.SpeakMessageAsync(msg, isSyncronous, null);
                }
                else
                {
                    ConfirmStatusFrame confirmStatus = new ConfirmStatusFrame();
                    confirmStatus.DoFade("復帰時、ヘッドホンの音を再開しない：即時：ＯＮ", null);
                    confirmStatus.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the selected entry from the last-clicked outer list. The middle list reflects
        /// detected hardware, so a delete there only clears the selection and beeps. Repainting the
        /// middle list turns a deleted name from grey back to black.
        /// </summary>
        private void btnDEL_Click(object sender, EventArgs e)
        {
            if (lastClickedListBox == "UnselectedDevices")
            {
                listBoxUnselectedDevices.SelectedIndex = -1;
                Console.Beep();
            }

            if (lastClickedListBox == "Headphones" && listBoxHeadphones.SelectedItem != null)
            {
                string deviceName = listBoxHeadphones.SelectedItem.ToString();
                listBoxHeadphones.Items.Remove(deviceName);
                EnableScrollBars(this.listBoxHeadphones);
            }
            else if (lastClickedListBox == "Speakers" && listBoxSpeakers.SelectedItem != null)
            {
                string deviceName = listBoxSpeakers.SelectedItem.ToString();
                listBoxSpeakers.Items.Remove(deviceName);
                EnableScrollBars(this.listBoxSpeakers);
            }
            listBoxUnselectedDevices.Invalidate(); // listBoxUnselectedDevices の表示を強制的に再描画
        }

        /// <summary>
        /// The click is still recorded with the flag on, so Delete keeps working on this list. The
        /// beep only signals that moves into it are locked.
        /// </summary>
        private void listBoxHeadphones_Click(object sender, EventArgs e)
        {
            lastClickedListBox = "Headphones";
            // 無効設定なので完全にブロックするように
            if (GlobalObject_002.Instance.SerializeVar.chkDisableHeadphoneResume == true)
            {
                Console.Beep();
            }
        }

        private void listBoxSpeakers_Click(object sender, EventArgs e)
        {
            lastClickedListBox = "Speakers";
        }

        private void listBoxUnselectedDevices_Click(object sender, EventArgs e)
        {
            lastClickedListBox = "UnselectedDevices";
        }

        /// <summary>
        /// Swaps the selected entry between the two outer lists, based on lastClickedListBox. It
        /// does not remove a copy already in the target list first.
        /// </summary>
        private void MoveSelectedItem()
        {
            if (lastClickedListBox == "Headphones" && listBoxHeadphones.SelectedItem != null)
            {
                string selectedItem = listBoxHeadphones.SelectedItem.ToString();
                listBoxHeadphones.Items.Remove(selectedItem);
                listBoxSpeakers.Items.Add(selectedItem);
            }
            else if (lastClickedListBox == "Speakers" && listBoxSpeakers.SelectedItem != null)
            {
                string selectedItem = listBoxSpeakers.SelectedItem.ToString();
                listBoxSpeakers.Items.Remove(selectedItem);
                listBoxHeadphones.Items.Add(selectedItem);
            }
        }




        /// <summary>
        /// Keeps the middle list hidden whenever it holds no items.
        /// </summary>
        private void listBoxUnselectedDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxUnselectedDevices.Items.Count == 0)
            {
                listBoxUnselectedDevices.Visible = false;
            }
            else
            {
                listBoxUnselectedDevices.Visible = true;
            }
        }


        /// <summary>
        /// Runs the default handler first to refresh the middle list and flag state, then empties
        /// both outer lists. If saved now, the file holds only the two headers, and the next load
        /// falls back to the defaults because the lists come out empty.
        /// </summary>
        private void btnAllClear_Click(object sender, EventArgs e)
        {
            btnDefault_Click(sender, e);
            this.listBoxHeadphones.Items.Clear();
            this.listBoxSpeakers.Items.Clear();

            listBoxUnselectedDevices.Invalidate(); // listBoxUnselectedDevices の表示を強制的に再描画
        }

        /// <summary>
        /// Delete and Backspace delete the selected entry. Left moves into the headphone list on
        /// the left side, and Right moves into the speaker list on the right, matching the buttons'
        /// arrows. Any exception from these handlers is reduced to a beep.
        /// </summary>
        private void Form_AudioDeviceMuteTargetSetting_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                {
                    btnDEL_Click(sender, e);
                }

                if (e.KeyCode == Keys.Left)
                {
                    buttonMoveToHeadphones_Click(sender, e);
                }
                if (e.KeyCode == Keys.Right)
                {
                    buttonMoveToSpeakers_Click(sender, e);
                }
            }
            catch (Exception)
            {
                Console.Beep();
            }
        }


        /// <summary>
        /// Same right-click behaviour as Control_MouseDown, for clicks on the form's own
        /// background.
        /// </summary>
        private void Form_AudioDeviceMuteTargetSetting_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && FormEnabledSpeak.Instance != null && FormEnabledSpeak.Instance.IsDisposed == false)
            {
                // Formの位置を設定する
                Point newPoint = Cursor.Position;  // 好きな座標を指定
                FormEnabledSpeak.Instance.Location = newPoint;
                FormEnabledSpeak.Instance.AdjustFormSize(3); // StartmMSGを実行
            }
        }

        /// <summary>
        /// Delegates to Form_ON_OFF_Music's info action, and does nothing if that form is gone or
        /// disposed.
        /// </summary>
        private void btnInfo_Click(object sender, EventArgs e)
        {
            if(Form_ON_OFF_Music.Instance != null && Form_ON_OFF_Music.Instance.IsDisposed == false)
            {
                Form_ON_OFF_Music.Instance.btnInfo_Click_Func();

            }
        }

        /// <summary>
        /// Designer dispose pattern: the components container is released only on an explicit
        /// dispose, then the base form cleans up.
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
        /// Builds the layout: headphone list at left, detected-device list and move/delete buttons
        /// in the middle, speaker list at right, save and default buttons below, and the flag group
        /// at the bottom. Suspending layout until the end avoids repeated relayout while controls
        /// are added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_AudioDeviceMuteTargetSetting));
            this.listBoxHeadphones = new ListBox();
            this.listBoxSpeakers = new ListBox();
            this.buttonMoveToHeadphones = new Button();
            this.buttonMoveToSpeakers = new Button();
            this.buttonSaveSettings = new Button();
            this.btnDefault = new Button();
            this.btnDEL = new Button();
            this.btnNoHeadphones = new Button();
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.listBoxUnselectedDevices = new ListBox();
            this.label4 = new Label();
            this.label5 = new Label();
            this.btnAllClear = new Button();
            this.label6 = new Label();
            this.label7 = new Label();
            this.btnInfo = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxHeadphones
            // 
            this.listBoxHeadphones.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.listBoxHeadphones.FormattingEnabled = true;
            this.listBoxHeadphones.ItemHeight = 24;
            this.listBoxHeadphones.Location = new Point(16, 100);
            this.listBoxHeadphones.Name = "listBoxHeadphones";
            this.listBoxHeadphones.Size = new Size(268, 340);
            this.listBoxHeadphones.TabIndex = 0;
            this.listBoxHeadphones.Click += new EventHandler(this.listBoxHeadphones_Click);
            // 
            // listBoxSpeakers
            // 
            this.listBoxSpeakers.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.listBoxSpeakers.FormattingEnabled = true;
            this.listBoxSpeakers.ItemHeight = 24;
            this.listBoxSpeakers.Location = new Point(600, 100);
            this.listBoxSpeakers.Name = "listBoxSpeakers";
            this.listBoxSpeakers.Size = new Size(262, 340);
            this.listBoxSpeakers.TabIndex = 1;
            this.listBoxSpeakers.Click += new EventHandler(this.listBoxSpeakers_Click);
            // 
            // buttonMoveToHeadphones
            // 
            this.buttonMoveToHeadphones.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.buttonMoveToHeadphones.Location = new Point(290, 339);
            this.buttonMoveToHeadphones.Name = "buttonMoveToHeadphones";
            this.buttonMoveToHeadphones.Size = new Size(88, 43);
            this.buttonMoveToHeadphones.TabIndex = 2;
            this.buttonMoveToHeadphones.Text = "◀";
            this.buttonMoveToHeadphones.UseVisualStyleBackColor = true;
            this.buttonMoveToHeadphones.Click += new EventHandler(this.buttonMoveToHeadphones_Click);
            // 
            // buttonMoveToSpeakers
            // 
            this.buttonMoveToSpeakers.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.buttonMoveToSpeakers.Location = new Point(506, 339);
            this.buttonMoveToSpeakers.Name = "buttonMoveToSpeakers";
            this.buttonMoveToSpeakers.Size = new Size(88, 43);
            this.buttonMoveToSpeakers.TabIndex = 3;
            this.buttonMoveToSpeakers.Text = "▶";
            this.buttonMoveToSpeakers.UseVisualStyleBackColor = true;
            this.buttonMoveToSpeakers.Click += new EventHandler(this.buttonMoveToSpeakers_Click);
            // 
            // buttonSaveSettings
            // 
            this.buttonSaveSettings.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.buttonSaveSettings.Location = new Point(600, 458);
            this.buttonSaveSettings.Name = "buttonSaveSettings";
            this.buttonSaveSettings.Size = new Size(262, 43);
            this.buttonSaveSettings.TabIndex = 4;
            this.buttonSaveSettings.Text = "【セット・保存】";
            this.buttonSaveSettings.UseVisualStyleBackColor = true;
            this.buttonSaveSettings.Click += new EventHandler(this.buttonSaveSettings_Click);
            // 
            // btnDefault
            // 
            this.btnDefault.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnDefault.Location = new Point(16, 458);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new Size(268, 43);
            this.btnDefault.TabIndex = 5;
            this.btnDefault.Text = "デフォルト";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new EventHandler(this.btnDefault_Click);
            // 
            // btnDEL
            // 
            this.btnDEL.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnDEL.Location = new Point(290, 398);
            this.btnDEL.Name = "btnDEL";
            this.btnDEL.Size = new Size(304, 42);
            this.btnDEL.TabIndex = 6;
            this.btnDEL.Text = "削除する";
            this.btnDEL.UseVisualStyleBackColor = true;
            this.btnDEL.Click += new EventHandler(this.btnDEL_Click);
            // 
            // btnNoHeadphones
            // 
            this.btnNoHeadphones.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnNoHeadphones.Location = new Point(159, 38);
            this.btnNoHeadphones.Name = "btnNoHeadphones";
            this.btnNoHeadphones.Size = new Size(529, 43);
            this.btnNoHeadphones.TabIndex = 7;
            this.btnNoHeadphones.Text = "復帰時、ヘッドホンの音を再開しない";
            this.btnNoHeadphones.UseVisualStyleBackColor = true;
            this.btnNoHeadphones.Click += new EventHandler(this.btnNoHeadphones_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("メイリオ", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new Point(72, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(702, 20);
            this.label1.TabIndex = 8;
            this.label1.Text = "イヤホンが抜けた場合に自動復帰せず ユーザー自身が「全ミュート解除」ボタンを使用する等してミュートを解除する";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.FromArgb(224, 224, 224);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnNoHeadphones);
            this.groupBox1.Location = new Point(16, 528);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(846, 89);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new Point(12, 73);
            this.label2.Name = "label2";
            this.label2.Size = new Size(170, 24);
            this.label2.TabIndex = 10;
            this.label2.Text = "【ミュート解除する】";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label3.Location = new Point(724, 73);
            this.label3.Name = "label3";
            this.label3.Size = new Size(138, 24);
            this.label3.TabIndex = 11;
            this.label3.Text = "【ミュートする】";
            // 
            // listBoxUnselectedDevices
            // 
            this.listBoxUnselectedDevices.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.listBoxUnselectedDevices.FormattingEnabled = true;
            this.listBoxUnselectedDevices.ItemHeight = 24;
            this.listBoxUnselectedDevices.Location = new Point(290, 137);
            this.listBoxUnselectedDevices.Name = "listBoxUnselectedDevices";
            this.listBoxUnselectedDevices.Size = new Size(304, 196);
            this.listBoxUnselectedDevices.TabIndex = 12;
            this.listBoxUnselectedDevices.Click += new EventHandler(this.listBoxUnselectedDevices_Click);
            this.listBoxUnselectedDevices.SelectedIndexChanged += new EventHandler(this.listBoxUnselectedDevices_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label4.Location = new Point(171, 20);
            this.label4.Name = "label4";
            this.label4.Size = new Size(479, 24);
            this.label4.TabIndex = 11;
            this.label4.Text = "イヤホン抜け音源自動停止が働いて 次にデバイスが接続された時";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("メイリオ", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label5.Location = new Point(317, 111);
            this.label5.Name = "label5";
            this.label5.Size = new Size(239, 23);
            this.label5.TabIndex = 13;
            this.label5.Text = "あなたのPCで検出されたデバイス";
            // 
            // btnAllClear
            // 
            this.btnAllClear.Font = new Font("メイリオ", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnAllClear.Location = new Point(290, 458);
            this.btnAllClear.Name = "btnAllClear";
            this.btnAllClear.Size = new Size(304, 43);
            this.btnAllClear.TabIndex = 14;
            this.btnAllClear.Text = "すべて削除する";
            this.btnAllClear.UseVisualStyleBackColor = true;
            this.btnAllClear.Click += new EventHandler(this.btnAllClear_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("メイリオ", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label6.Location = new Point(171, 77);
            this.label6.Name = "label6";
            this.label6.Size = new Size(113, 20);
            this.label6.TabIndex = 17;
            this.label6.Text = "＊部分一致も含む";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("メイリオ", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.label7.Location = new Point(605, 77);
            this.label7.Name = "label7";
            this.label7.Size = new Size(113, 20);
            this.label7.TabIndex = 17;
            this.label7.Text = "＊部分一致も含む";
            // 
            // btnInfo
            // 
            this.btnInfo.Font = new Font("メイリオ", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnInfo.Location = new Point(665, 12);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new Size(204, 32);
            this.btnInfo.TabIndex = 18;
            this.btnInfo.Text = "カスタマイズ前のデバイス設定";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new EventHandler(this.btnInfo_Click);
            // 
            // Form_AudioDeviceMuteTargetSetting
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(881, 625);
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnAllClear);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.listBoxUnselectedDevices);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnDEL);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.buttonSaveSettings);
            this.Controls.Add(this.buttonMoveToSpeakers);
            this.Controls.Add(this.buttonMoveToHeadphones);
            this.Controls.Add(this.listBoxSpeakers);
            this.Controls.Add(this.listBoxHeadphones);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form_AudioDeviceMuteTargetSetting";
            this.Text = "ミュート対象セッティング";
            this.Load += new EventHandler(this.Form_AudioDeviceMuteTargetSetting_Load);
            this.KeyDown += new KeyEventHandler(this.Form_AudioDeviceMuteTargetSetting_KeyDown);
            this.MouseDown += new MouseEventHandler(this.Form_AudioDeviceMuteTargetSetting_MouseDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
