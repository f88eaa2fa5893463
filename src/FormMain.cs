/*
 * Main window that lays out its buttons and the program list in the constructor, then on Load
 * reads the settings file and the current data slot, applies the taskbar, hotkey and brightness
 * settings and fills the list. Settings live in GlobalObject_002.Instance.SerializeVar and the
 * program list in GlobalObject.Instance.SystemData, and list edits write the slot file straight
 * back. Black screens start and stop from here: the primary display uses FormBlack and the others
 * go through FormBlackScreen, with the panel manager created on Shown. Closing tears the black
 * screens down, then restores the taskbar and applies the closing brightness.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AppManager
{
    /// <summary>
    /// メイン画面（液晶保護アプリ）
    /// </summary>
    public class FormMain : BaseForm
    {
        /// <summary>
        /// Set in the constructor; FormBlack reads it so Ctrl+double-click can dismiss every
        /// display.
        /// </summary>
        public static FormMain Instance { get; private set; }

        /// <summary>
        /// Windows のシャットダウン／ログオフ中
        /// </summary>
        public static bool IsWindowsShuttingDown { get; set; }

        private readonly FlowLayoutPanel panelButtons = new FlowLayoutPanel();

        /// <summary>
        /// The checkbox column mirrors ProcessInfo.EnableOffTimer, and each item's Tag holds its
        /// ProcessInfo.
        /// </summary>
        private readonly ListView listProcess = new ListView { Dock = DockStyle.Bottom, Height = 160, View = View.Details, CheckBoxes = true, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        /// <summary>
        /// オフタイマーをセットしたリスト内のプログラム
        /// </summary>
        private readonly List<ProcessInfo> offTimerList = new List<ProcessInfo>();
        /// <summary>
        /// Ticks every second on the UI thread while offTimerList has entries; EnableOffTimer_Func
        /// fills that list and timerOffTimer_Tick removes each program once it has acted on it.
        /// </summary>
        private readonly Timer timerOffTimer = new Timer { Interval = 1000 };

        private readonly ShowTaskBar showTaskBar = new ShowTaskBar();
        private readonly CheckBox cbTaskBarAutoHide = new CheckBox();
        /// <summary>
        /// Held only in this field, so a saved icon size lasts until the program exits.
        /// </summary>
        private DesktopIconZoomHelper_UserFunc.DesktopIconZoomState iconZoom;

        // Ctrl + L が前に来た時刻（Ctrl + LL で明るさクイック調整）
        private DateTime lastCtrlLTime = DateTime.MinValue;

        /// <summary>
        /// 音声ガイド（ランチャー画面）：FormEnabledSpeak がグループ１に合わせてチェックする
        /// </summary>
        public CheckBox chkEnabledSpeak = new CheckBox { Text = "音声ガイド", AutoSize = true, AutoCheck = false };

        private MonitorPanelManager monitorPanelManager;

        public FormMain()
        {
            Instance = this;
            Name = "FormMain";
            Text = "液晶保護アプリ";
            Icon = Properties.Resources.APL_ICON_002;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 320);
            panelButtons.Dock = DockStyle.Fill;
            panelButtons.Padding = new Padding(8);
            Controls.Add(panelButtons);

            AddButton("設定データのバックアップ＆復元", btnCopySystemDataFile_Click);
            AddButton("クイック実行", btnQuickExec_Click);
            AddButton("追加", btnAddProcess_Click);
            AddButton("削除", btnDeleteProcess_Click);
            AddButton("アラーム設定", btnOnTimerSetting_Click);
            // リスト（OFFタイマーの✔とファイル名）
            listProcess.Columns.Add("OFFタイマー", 90);
            listProcess.Columns.Add("ファイル名", 360);
            listProcess.ItemChecked += listProcess_ItemChecked;
            Controls.Add(listProcess);
            // Adds the list's height so the button area keeps its original 320 pixels.
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + listProcess.Height);
            timerOffTimer.Tick += timerOffTimer_Tick;

            AddButton("液晶保護 開始", (s, e) => StartAllBlackForms_UserFunc());
            AddButton("液晶保護 解除", (s, e) => DismissAllBlackFormsByUser_UserFunc());

            AddButton("マップ全表示", (s, e) => DisplayMapManager.ShowAll(this));
            AddButton("マップ閉じる", (s, e) => DisplayMapManager.CloseAll());
            AddButton("ディスプレイ識別", async (s, e) => await WindowsDisplayIdentificationHelper_UserFunc.ShowAndIdentifyAsync_UserFunc(Screen.FromControl(this), this));
            // デスクトップアイコンとタスクバー
            AddButton("アイコンを画面内に戻す", (s, e) => DesktopIconRecovery.ClampAllIconsIntoVirtualScreen());
            AddButton("アイコン配置を保存", btnSaveIconLayout_Click);
            AddButton("アイコン配置を復元", btnRestoreIconLayout_Click);
            AddButton("アイコンの大きさを保存", btnSaveIconZoom_Click);
            AddButton("アイコンの大きさを復元", btnRestoreIconZoom_Click);
            // Its CheckedChanged handler is attached in Load only after Checked is set, so the
            // initial value neither changes the taskbar nor rewrites the settings file.
            cbTaskBarAutoHide.Text = "タスクバーを自動的に隠す";
            cbTaskBarAutoHide.AutoSize = true;
            panelButtons.Controls.Add(cbTaskBarAutoHide);
            AddButton("明るさ設定", (s, e) => CustomOption_Brightness.Instance.ShowDialog(this));
            AddButton("明るさクイック調整", (s, e) => ShowQuickBrightness_UserFunc());

            // 音声機能・音声ガイド・音楽
            AddButton("音声機能設定", (s, e) => FormSpeakSetting.Instance.Show());
            AddButton("音声ガイド設定", (s, e) => FormEnabledSpeak.Instance.AdjustFormSize(99));
            AddButton("音楽", btnMusic_Click);
            panelButtons.Controls.Add(chkEnabledSpeak);
            // chkEnabledSpeak has AutoCheck off, so a click opens the voice guide window instead
            // of toggling the box; Load sets Checked from the two settings flags.
            chkEnabledSpeak.Click += (s, e) => ShowFormEnabledSpeak();
            panelButtons.MouseDown += (s, e) => { if (e.Button == MouseButtons.Right) ShowFormEnabledSpeak(); };

            Load += FormMain_Load;
            Shown += FormMain_Shown_BlackScreen;
            FormClosing += FormMain_FormClosing;
            FormClosed += FormMain_FormClosed;
            // These static events keep a reference to this form until the closing handlers
            // unsubscribe them.
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        /// <summary>
        /// Applies the taskbar change and saves the settings file on every toggle.
        /// </summary>
        private void cbTaskBarAutoHide_CheckedChanged(object sender, EventArgs e)
        {
            if (cbTaskBarAutoHide.Checked) showTaskBar.TaskBar_AutoHide_ON_Setting();
            else showTaskBar.TaskBar_AutoHide_OFF_Setting();
            // 今のタスクバーの状態として記録する（液晶保護の明るさ「１５％」が読む）
            GlobalObject_002.Instance.SerializeVar.TaskBarAutoHide = cbTaskBarAutoHide.Checked;
            GlobalObject_002.Instance.Write_002(GlobalObject_002.SysFileName);
        }

        /// <summary>
        /// A new store object on each access, always for Data\DesktopLayoutHistory.xml under the
        /// program folder.
        /// </summary>
        private static DesktopLayoutStore IconLayoutStore =>
            new DesktopLayoutStore(AppTool.GetRootFolder() + "\\Data\\DesktopLayoutHistory.xml");

        /// <summary>
        /// 今のアイコン配置を全ディスプレイ分（"__ALL__"）として履歴に加える
        /// </summary>
        private void btnSaveIconLayout_Click(object sender, EventArgs e)
        {
            try
            {
                // Any failure while reading the icons or saving lands in the message box below.
                IconLayoutStore.AddBackupStrict_UserFunc(new DesktopLayoutEntry
                {
                    MonitorId = DesktopLayoutStore.AllDisplaysKey,
                    IsAllDisplays = true,
                    Icons = DesktopIconInterop.GetAllDesktopIcons().ConvertAll(x => new DesktopIconPos
                    {
                        Name = x.Name,
                        Identity = x.Identity,
                        X = x.ScreenPoint.X,
                        Y = x.ScreenPoint.Y
                    })
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "アイコン配置を保存できませんでした。\n" + ex.Message, Text);
            }
        }

        /// <summary>
        /// いちばん新しい "__ALL__" の配置へアイコンを戻す
        /// </summary>
        private void btnRestoreIconLayout_Click(object sender, EventArgs e)
        {
            var entries = IconLayoutStore.GetByMonitor(DesktopLayoutStore.AllDisplaysKey);
            if (entries.Count == 0)
            {
                MessageBox.Show(this, "保存されたアイコン配置がありません。", Text);
                return;
            }
            // Applies only entries[0]; desktop icons missing from it stay put, and saved
            // identities not on the desktop are skipped by ApplyIconPositions.
            DesktopIconInterop.ApplyIconPositions(entries[0].Icons.ConvertAll(x => new DesktopIconInterop.DesktopIcon
            {
                Name = x.Name,
                Identity = x.Identity,
                ScreenPoint = new Point(x.X, x.Y)
            }));
        }

        private void btnSaveIconZoom_Click(object sender, EventArgs e)
        {
            iconZoom = DesktopIconZoomHelper_UserFunc.CaptureCurrentZoom_UserFunc();
            // The state is kept even when it is invalid, so a later restore receives that invalid
            // state.
            if (!iconZoom.IsValid) MessageBox.Show(this, "アイコンの大きさを取得できませんでした。", Text);
        }

        private void btnRestoreIconZoom_Click(object sender, EventArgs e)
        {
            if (!DesktopIconZoomHelper_UserFunc.RestoreZoom_UserFunc(iconZoom))
                MessageBox.Show(this, "アイコンの大きさを復元できませんでした。", Text);
        }

        // ---- 明るさ（Ctrl + LL で明るさクイック調整）----

        /// <summary>
        /// 明るさの自動調整が ON の時だけ、指定の明るさにする
        /// </summary>
        public static void ApplyBrightnessSetting_UserFunc(int percent)
        {
            // FormBlack and this form route their automatic brightness changes through this check.
            if (GlobalObject_002.Instance.SerializeVar.BrightnessSetFLG)
            {
                new BrightnessController().SetBrightness(percent);
            }
        }

        private void ShowQuickBrightness_UserFunc()
        {
            // Shows and activates the shared CustomTemp_Brightness window, so repeated opens reuse
            // the same one.
            CustomTemp_Brightness.Instance.Show();
            CustomTemp_Brightness.Instance.Activate();
        }

        /// <summary>
        /// Ctrl + L をメイン画面のグローバルホットキーとして登録／解除する
        /// </summary>
        public void ApplyCtrlLHotKey(bool enable)
        {
            if (enable)
            {
                // Registered against this window's handle, so the WM_HOTKEY messages arrive in
                // WndProc below.
                CustomTemp_Brightness.RegisterHotKey(Handle, CustomTemp_Brightness.HOTKEY_ID_CTRL_L, CustomTemp_Brightness.MOD_CONTROL, (uint)Keys.L);
            }
            else
            {
                CustomTemp_Brightness.UnregisterHotKey(Handle, CustomTemp_Brightness.HOTKEY_ID_CTRL_L);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Ctrl + L が素早く２回来たら明るさクイック調整を開く
            if (m.Msg == CustomTemp_Brightness.WM_HOTKEY && m.WParam.ToInt32() == CustomTemp_Brightness.HOTKEY_ID_CTRL_L)
            {
                DateTime now = DateTime.Now;
                // Two presses within the system double-click time open the window: at 500 ms,
                // presses at 0 and 300 ms open it. Resetting to MinValue makes a third press start
                // a new pair instead of opening the window again.
                if ((now - lastCtrlLTime).TotalMilliseconds <= SystemInformation.DoubleClickTime)
                {
                    lastCtrlLTime = DateTime.MinValue;
                    ShowQuickBrightness_UserFunc();
                }
                else
                {
                    lastCtrlLTime = now;
                }
            }
            // Every message, hotkeys included, still reaches the base handler.
            base.WndProc(ref m);
        }

        // 右クリック：音声ガイド設定（ランチャー画面）をカーソル位置に表示
        private void ShowFormEnabledSpeak()
        {
            FormEnabledSpeak.Instance.Location = Cursor.Position;
            FormEnabledSpeak.Instance.AdjustFormSize(1);
        }

        private void btnMusic_Click(object sender, EventArgs e)
        {
            // A closed window is replaced, and the new object is read back through
            // Form_ON_OFF_Music.Instance on the next line, not through a local.
            if (Form_ON_OFF_Music.Instance == null || Form_ON_OFF_Music.Instance.IsDisposed)
            {
                new Form_ON_OFF_Music();
            }
            Form_ON_OFF_Music.Instance.Show();
        }

        /// <summary>
        /// ボタンを１つ追加する
        /// </summary>
        private Button AddButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true, MinimumSize = new Size(140, 32) };
            button.Click += click;
            panelButtons.Controls.Add(button);
            return button;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // Settings must be read before anything below, because each later step in Load reads
            // SerializeVar.
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + "\\SystemData_Main.xml";
            GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);
            if (GlobalObject_002.Instance.SerializeVar == null)
            {
                // 読めない設定ファイル（バックアップも無い）は、ファイルが無い時と同じく既定値で始める
                GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
                GlobalObject_002.Instance.Write_002(GlobalObject_002.SysFileName);
            }

            // 現在のスロットを読み込み、起動時の設定（スロット 0）として保存する
            ReadSystemData_UserFunc();
            // Overwrites SystemData_0.xml with the loaded slot on every start; when the slot is 0,
            // this rewrites the file just read.
            GlobalObject.Instance.SystemData.Write(GlobalObject.DataPath + "\\SystemData_0.xml");

            // 起動時のタスクバーの状態を記録し、終了時に戻す
            showTaskBar.GetTaskBarInfo();
            cbTaskBarAutoHide.Checked = GlobalObject_002.Instance.SerializeVar.TaskBarAutoHide;
            cbTaskBarAutoHide.CheckedChanged += cbTaskBarAutoHide_CheckedChanged;

            // 明るさ
            ApplyCtrlLHotKey(GlobalObject_002.Instance.SerializeVar.chkLoad_CustomTemp_Brightness_Ctrl_LL);
            // Applies BrightnessSet_END at start as well as in FormMain_FormClosed.
            ApplyBrightnessSetting_UserFunc(GlobalObject_002.Instance.SerializeVar.BrightnessSet_END);

            // 音声ガイド
            chkEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkLong_FormMainEnabledSpeak || GlobalObject_002.Instance.SerializeVar.chkShort_FormMainEnabledSpeak;
        }

        /// <summary>
        /// 現在のスロット（Select_Setting_Num）の設定データを GlobalObject.Instance.SystemData に読み込む。
        /// ファイルが無ければ空のリストで作成する。
        /// </summary>
        public void ReadSystemData_UserFunc()
        {
            GlobalObject.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject.DataPath);
            // Slot 3, for example, gives Data\SystemData_3.xml.
            GlobalObject.SysFileName = GlobalObject.DataPath + "\\SystemData_" + GlobalObject_002.Instance.SerializeVar.Select_Setting_Num + ".xml";
            if (!File.Exists(GlobalObject.SysFileName))
            {
                GlobalObject.Instance.SystemData = new SystemData();
                // A missing slot file is created empty and then read back by the next line like an
                // existing one.
                GlobalObject.Instance.SystemData.Write(GlobalObject.SysFileName);
            }
            GlobalObject.Instance.SystemData.Read(GlobalObject.SysFileName);
            ShowProcessList_UserFunc();
        }

        private void btnCopySystemDataFile_Click(object sender, EventArgs e)
        {
            using (var dlg = new CopySystemDataFile())
            {
                dlg.ShowDialog(this);
            }
            // ダイアログは全スロットを読み込むので、現在のスロットを読み直す
            ReadSystemData_UserFunc();
        }

        /// <summary>
        /// リスト（現在のスロットのプログラム）を表示する
        /// </summary>
        private void ShowProcessList_UserFunc()
        {
            // Rebuilt from the current slot's ProcessList after every add, delete, timer edit and
            // slot read.
            listProcess.Items.Clear();
            foreach (ProcessInfo info in GlobalObject.Instance.SystemData.ProcessList)
            {
                // listProcess_ItemChecked writes only when the flag differs, so any check event
                // raised while rebuilding from the same data leaves the file alone.
                var item = new ListViewItem("") { Tag = info, Checked = info.EnableOffTimer };
                item.SubItems.Add(info.FileName);
                listProcess.Items.Add(item);
            }
        }

        /// <summary>
        /// リストを現在のスロットのファイルに書き戻す
        /// </summary>
        private void WriteSystemData_UserFunc()
        {
            GlobalObject.Instance.SystemData.Write(GlobalObject.SysFileName);
        }

        private void listProcess_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            var info = (ProcessInfo)e.Item.Tag;
            if (info.EnableOffTimer != e.Item.Checked)
            {
                info.EnableOffTimer = e.Item.Checked;
                WriteSystemData_UserFunc();
            }
        }

        private void btnAddProcess_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog { Title = "追加するプログラム", Filter = "プログラム (*.exe)|*.exe|すべてのファイル (*.*)|*.*" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // Only the path is stored, and the same program can be added twice.
                GlobalObject.Instance.SystemData.ProcessList.Add(new ProcessInfo { FileName = dlg.FileName });
            }
            WriteSystemData_UserFunc();
            ShowProcessList_UserFunc();
        }

        private void btnDeleteProcess_Click(object sender, EventArgs e)
        {
            if (listProcess.SelectedItems.Count == 0)
            {
                Console.Beep();
                return;
            }
            // Removes by object reference through the selected item's Tag.
            GlobalObject.Instance.SystemData.ProcessList.Remove((ProcessInfo)listProcess.SelectedItems[0].Tag);
            WriteSystemData_UserFunc();
            ShowProcessList_UserFunc();
        }

        private void btnOnTimerSetting_Click(object sender, EventArgs e)
        {
            if (listProcess.SelectedItems.Count == 0)
            {
                Console.Beep();
                return;
            }
            using (var dlg = new FormOnTimerSetting((ProcessInfo)listProcess.SelectedItems[0].Tag))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }
            // The file is saved and the list redrawn only when the dialog returns OK.
            WriteSystemData_UserFunc();
            ShowProcessList_UserFunc();
        }

        /// <summary>
        /// OFFタイマーに✔のあるリスト内のプログラムごとにオフタイマーをセットし直す。１つも無ければ false。
        /// </summary>
        public bool EnableOffTimer_Func()
        {
            // Rebuilt from scratch, so programs unchecked since the last call drop out; the timer
            // runs only if at least one remains.
            offTimerList.Clear();
            offTimerList.AddRange(GlobalObject.Instance.SystemData.ProcessList.Where(info => info.EnableOffTimer));
            timerOffTimer.Enabled = offTimerList.Count > 0;
            return offTimerList.Count > 0;
        }

        private void timerOffTimer_Tick(object sender, EventArgs e)
        {
            // Iterates a copy because handled programs are removed from offTimerList inside the
            // loop.
            foreach (ProcessInfo info in offTimerList.ToArray())
            {
                // 時刻設定は OffTime、時間設定は設定した時刻の OffTimeMin 分後
                DateTime due;
                if (info.EnableOffTimerTime)
                {
                    due = info.OffTime;
                }
                else if (info.EnableOffTimerTerm)
                {
                    // Set at 10:00 with 30 minutes, the due time is 10:30.
                    due = info.OffTimeSetTime.AddMinutes(info.OffTimeMin);
                }
                else
                {
                    // With neither mode set, the program stays in the list and keeps the timer
                    // running without ever acting on it.
                    continue;
                }
                if (DateTime.Now < due)
                {
                    continue;
                }
                // Matches by process name only: a FileName of C:\Apps\tool.exe targets every
                // running process named tool, wherever it was started from.
                foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(info.FileName)))
                {
                    // メインウィンドウの無いものは終了させる
                    if (p.MainWindowHandle == IntPtr.Zero)
                    {
                        // Kill is used only on processes without a main window; the others are
                        // asked to close and may refuse.
                        p.Kill();
                    }
                    else
                    {
                        p.CloseMainWindow();
                    }
                }
                // Removed once due even if no matching process was running.
                offTimerList.Remove(info);
            }
            timerOffTimer.Enabled = offTimerList.Count > 0;
        }

        private void btnQuickExec_Click(object sender, EventArgs e)
        {
            using (var dlg = new ClickOption_QuickExec())
            {
                // オフタイマーはダイアログの OK で（EnableOffTimer_Func）セット済み
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // The two choices are independent: programs start first, then the black screens.
                if (dlg.boolBootUp)
                {
                    BootUpProcessList_UserFunc();
                }
                if (dlg.boolExecFormBlack)
                {
                    StartAllBlackForms_UserFunc();
                }
            }
        }

        /// <summary>
        /// リスト内の起動していないプログラムを起動する（位置・サイズは持たないので復元しない）
        /// </summary>
        private void BootUpProcessList_UserFunc()
        {
            foreach (ProcessInfo info in GlobalObject.Instance.SystemData.ProcessList)
            {
                // Any running process with the same name counts as already started.
                if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(info.FileName)).Length > 0)
                {
                    continue;
                }
                try
                {
                    Process.Start(info.FileName);
                }
                catch (Exception ex)
                {
                    // A failed start is written to the console, and the loop goes on with the next
                    // program.
                    Console.WriteLine("起動できません: " + info.FileName + " : " + ex.Message);
                }
            }
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            IsWindowsShuttingDown = true;
            // Only the in-memory flag is set; the settings file is not written here.
            GlobalObject_002.Instance.SerializeVar.Form_Main_SystemEvents_SessionEnding_FLG = true;
        }

        #region 液晶保護（黒画面）と操作パネル

        private void FormMain_Shown_BlackScreen(object sender, EventArgs e)
        {
            // 保存設定の時計サイズを反映（ここで初めて FormBlackScreen に触れ、スクリーンセーバーが動き出す）
            FormBlackScreen.SyncDefaultClockSizePresetFromSettings_UserFunc();

            // Created on Shown rather than in the constructor, and disposed in
            // FormMain_FormClosing.
            monitorPanelManager = new MonitorPanelManager();
            monitorPanelManager.Start();
        }

        /// <summary>
        /// 液晶保護 開始（メインディスプレイは FormBlack、外部ディスプレイは FormBlackScreen）
        /// </summary>
        public void StartAllBlackForms_UserFunc()
        {
            // Reuses a live FormBlack; a new one registers itself as Instance in its constructor.
            var black = FormBlack.GetExistingInstance_UserFunc() ?? new FormBlack();
            black.Show();
            black.BringToFront();
            FormBlackScreen.ShowAllExternalBlackScreensAndBringToFront_UserFunc();
        }

        /// <summary>
        /// 液晶保護 解除（すべてのディスプレイ）
        /// </summary>
        public void DismissAllBlackFormsByUser_UserFunc()
        {
            // External screens are dismissed before the primary FormBlack closes.
            FormBlackScreen.DismissAllVisibleBlackScreensByUser_UserFunc(this);
            FormBlack.CloseFormBlack();
        }

        /// <summary>
        /// すべての黒画面を一時解除（5 秒間うすくする）
        /// </summary>
        public void BeginTemporaryReleaseAllBlackForms_UserFunc()
        {
            FormBlackScreen.BeginTemporaryReleaseAllVisibleBlackScreens_UserFunc(this);
            var black = FormBlack.GetExistingInstance_UserFunc();
            // FormBlack is faded only while it is visible; the external screens are handled by
            // FormBlackScreen.
            if (black != null && black.Visible) { black.BeginTemporaryRelease_UserFunc(); }
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                // パネル側を先に移行中にする（黒画面を隠した時にメインのパネルが戻らないように）
                monitorPanelManager?.BeginPowerTransition_UserFunc();
                FormBlackScreen.BeginSystemPowerTransitionHideOnly_UserFunc(this);
            }
            else if (e.Mode == PowerModes.Resume)
            {
                // On resume the power pause ends and TimeRefresh_FLG is raised before the panels
                // leave their transition state, the reverse of the suspend order.
                FormBlackScreen.EndSystemPowerTransitionPause_UserFunc();
                FormBlackScreen.TimeRefresh_FLG = true;
                monitorPanelManager?.EndPowerTransition_UserFunc();
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribed first, so a power event during teardown no longer reaches the screens
            // and panels being stopped.
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            FormBlackScreen.StopAllBlackScreensAndTimers_UserFunc(this);
            FormBlack.CloseFormBlack();
            monitorPanelManager?.Dispose();
        }

        #endregion

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
            // Runs after FormClosing has closed FormBlack on this thread, so the closing
            // brightness applied here follows FormBlack's own BrightnessSet_After.
            showTaskBar.AppEnd_SetTaskBarSetting();
            ApplyBrightnessSetting_UserFunc(GlobalObject_002.Instance.SerializeVar.BrightnessSet_END);
        }
    }
}
