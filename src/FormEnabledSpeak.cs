/*
 * A settings window that turns the long and short voice guides on or off for four screens, with
 * one pair of check boxes per group box, and sends pause or resume requests to FormSpeakSetting.
 * AdjustFormSize picks what to show: modes 1 to 4 size the window to one group and scroll to it
 * through ShowFormEnabledSpeakAsync, and mode 99 shows the full layout. The check box values live
 * in GlobalObject_002.Instance.SerializeVar. VarPramToObject copies them into the boxes, and each
 * CheckedChanged handler writes one value back and calls SaveData, which writes
 * SystemData_Main.xml under the root Data folder. A close by the user only hides the window, and
 * hiding it saves, so one instance keeps its state between openings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace AppManager
{
    public partial class FormEnabledSpeak : Form
    {
        /// <summary>
        /// Backing field for Instance. The getter replaces it when it is null or disposed, and the
        /// setter can overwrite it.
        /// </summary>
        private static FormEnabledSpeak _instance;
        /// <summary>
        /// Because FormClosing turns user closes into hides, the form reached here normally stays
        /// undisposed. A new one is built only after a close for another reason disposes it.
        /// </summary>
        public static FormEnabledSpeak Instance
        {
            get
            {
                // フォームのインスタンスが無いか、すでに閉じられている場合は新たに作る
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new FormEnabledSpeak();
                }
                return _instance;
            }
            set
            {
                // 任意のタイミングでインスタンスを変更したいケースを想定して
                // プロパティを定義
                _instance = value;
            }
        }

        private SystemData sys = GlobalObject.Instance.SystemData;
        /// <summary>
        /// Records every mode passed to AdjustFormSize, including values other than 1 to 4 and 99,
        /// which otherwise change nothing. It starts at 99.
        /// </summary>
        public int keep_FormMode = 99;
        /// <summary>
        /// Set only by ShowFormEnabledSpeakAsync, so after the first single-group call it holds a
        /// mode from 1 to 4.
        /// </summary>
        private int keepFormMode = 99;

        public FormEnabledSpeak()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Modes 1 to 4 select the matching designer group box, 99 shows everything at 535x755, and
        /// any other value returns after only updating keep_FormMode.
        /// </summary>
        public void AdjustFormSize(int FormMode)
        {
            keep_FormMode = FormMode;
            GroupBox groupBox = null;
            switch (FormMode)
            {
                case 1:
                    groupBox = groupBox1;
                    break;
                case 2:
                    groupBox = groupBox2;
                    break;
                case 3:
                    groupBox = groupBox3;
                    break;
                case 4:
                    groupBox = groupBox4;
                    break;
                // The window is shown topmost at a fixed size and then moved back inside its
                // screen's working area one edge at a time. Example: X=1500, width 535, right edge
                // 1920 gives 2035 > 1920, so X becomes 1385. The left and top checks run last, so
                // a window larger than the area ends up aligned to the left and top.
                case 99:
                    // すべて表示する

                    // 通常の form.Size プロパティでサイズ変更
                    Size = new Size(535, 755);
                    PerformLayout();

                    TopMost = true;
                    Visible = true;

                    // 現在のスクリーンの作業領域（タスクバーを除いた領域）
                    Rectangle workingArea = Screen.FromControl(this).WorkingArea;

                    // 調整（フォームが画面外に出ないように調整）※ これより大きいウィンドウサイズにいついては調整がとれていない
                    if (this.Location.X + this.Width > workingArea.Right)
                    {
                        this.Location = new Point(workingArea.Right - this.Width, this.Location.Y);
                    }
                    if (this.Location.X < workingArea.Left)
                    {
                        this.Location = new Point(workingArea.Left, this.Location.Y);
                    }
                    if (this.Location.Y + this.Height > workingArea.Bottom)
                    {
                        this.Location = new Point(this.Location.X, workingArea.Bottom - this.Height);
                    }
                    if (this.Location.Y < workingArea.Top)
                    {
                        this.Location = new Point(this.Location.X, workingArea.Top);
                    }

                    // Reloads all four pairs from SerializeVar after showing. A change in Checked
                    // raises CheckedChanged, whose handler saves again.
                    VarPramToObject(FormMode);
                    return;
                default:
                    return;
            }

            if (groupBox != null)
            {
                // 通常の form.Size プロパティでサイズ変更
                Size = new Size(535, 755);

                VarPramToObject(99);
                // The called method contains no await, so it runs to completion before this line
                // returns. Any exception it throws is captured in the discarded task rather than
                // raised here, and its bool result is unused.
                _ = ShowFormEnabledSpeakAsync(groupBox, FormMode);
            }
        }

        /// <summary>
        /// 特定項目の表示のため奮闘しすぎたバージョン (すべての項目を表示する場合は、別メソッドを利用したほうがシンプルになる
        /// この関数は一部の項目のみ表示する場合に有効
        /// </summary>
        private async Task<bool> ShowFormEnabledSpeakAsync(GroupBox groupBox, int FormMode)
        {
            // Rereads the settings file before showing, so SerializeVar holds what is on disk.
            // Setting Visible to true below raises VisibleChanged when the form was hidden, and
            // that handler copies the reread values into the boxes.
            keepFormMode = FormMode;

            // データの読み込み
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            // This builds the same path that SaveData writes to, so both must change together. The
            // Data directory is created if it is absent.
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);

            //　表示 open
            StartPosition = FormStartPosition.Manual;
            // The outer size is the group size plus 55 on each axis. A 505x144 group gives a
            // 560x199 window, and AutoScroll keeps the other groups reachable by scrolling.
            Size = new Size(groupBox.Width + 55, groupBox.Height + 55);
            AutoScroll = true;
            TopMost = true;
            Visible = true;

            // 現在のスクリーンの作業領域（タスクバーを除いた領域）
            Rectangle workingArea = Screen.FromControl(this).WorkingArea;

            // 調整（フォームが画面外に出ないように調整）※ これより大きいウィンドウサイズにいついては調整がとれていない
            if (this.Location.X + this.Width > workingArea.Right)
            {
                this.Location = new Point(workingArea.Right - this.Width, this.Location.Y);
            }
            if (this.Location.X < workingArea.Left)
            {
                this.Location = new Point(workingArea.Left, this.Location.Y);
            }
            if (this.Location.Y + this.Height > workingArea.Bottom)
            {
                this.Location = new Point(this.Location.X, workingArea.Bottom - this.Height);
            }
            if (this.Location.Y < workingArea.Top)
            {
                this.Location = new Point(this.Location.X, workingArea.Top);
            }

            // Scrolls so that the chosen group sits at the top left. For groupBox3 at (12, 355),
            // the view moves down 355 pixels.
            this.AutoScrollPosition = new Point(groupBox.Left, groupBox.Top);
            // ﾌｫｰﾑ open ●

            // 音声有効無効ﾁｪｯｸ
            bool res = CheckAndSetSpeakFlag(FormMode);

            // メインフォームの相対チェックボックス ⇒ 自分のチェックボックスの影響を受けるためこちらに記述
            if (FormMode == 1)
            {
                // The main form has one check box for this screen. It is set on when either the
                // long or the short flag is on, for example long off and short on gives on. It is
                // only touched while that form exists and is not disposed.
                if (GlobalObject_002.Instance.SerializeVar.chkLong_FormMainEnabledSpeak == true || GlobalObject_002.Instance.SerializeVar.chkShort_FormMainEnabledSpeak == true)
                {
                    if (FormMain.Instance != null && !FormMain.Instance.IsDisposed)
                    {
                        FormMain.Instance.chkEnabledSpeak.Checked = true;
                    }
                }
                else
                {
                    if (FormMain.Instance != null && !FormMain.Instance.IsDisposed)
                    {
                        FormMain.Instance.chkEnabledSpeak.Checked = false;
                    }
                }
            }

            // ON_OFF_Music の相対チェックボックス ⇒ 自分のチェックボックスの影響を受けるためこちらに記述
            if (FormMode == 3)
            {
                // Same mirroring as mode 1, applied to the music form's single check box. The
                // stored long and short flags are combined with OR.
                if (GlobalObject_002.Instance.SerializeVar.chkLong_ON_OFF_MusicEnabledSpeak == true || GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak == true)
                {
                    if (Form_ON_OFF_Music.Instance != null && !Form_ON_OFF_Music.Instance.IsDisposed)
                    {
                        Form_ON_OFF_Music.Instance.chkEnabledSpeak.Checked = true;
                    }
                }
                else
                {
                    if (Form_ON_OFF_Music.Instance != null && !Form_ON_OFF_Music.Instance.IsDisposed)
                    {
                        Form_ON_OFF_Music.Instance.chkEnabledSpeak.Checked = false;
                    }
                }
            }
            // Returns the OR of the chosen group's two boxes. AdjustFormSize discards this value.
            return res;
        }

        /// <summary>
        /// The result is true when either box of the selected group is checked. For modes 1 and 3
        /// this value is also written to the matching check box on FormMain or Form_ON_OFF_Music.
        /// Modes with no branch return false.
        /// </summary>
        private bool CheckAndSetSpeakFlag(int FormMode)
        {
            bool res = false;

            if (FormMode == 1 || FormMode == 99)
            {
                res = (chkLong_FormMainEnabledSpeak.Checked || chkShort_FormMainEnabledSpeak.Checked);
                FormMain.Instance.chkEnabledSpeak.Checked = res;
            }

            else if (FormMode == 2 || FormMode == 99)
            {
                res = (chkLong_ON_TimerEnabledSpeak.Checked || chkShort_ON_TimerEnabledSpeak.Checked);
            }

            else if (FormMode == 3 || FormMode == 99)
            {
                res = (chkLong_ON_OFF_MusicEnabledSpeak.Checked || chkShort_ON_OFF_MusicEnabledSpeak.Checked);
                Form_ON_OFF_Music.Instance.chkEnabledSpeak.Checked = res;
            }

            else if (FormMode == 4 || FormMode == 99)
            {
                res = (chkLong_FormBlackEnabledSpeak.Checked || chkShort_FormBlackEnabledSpeak.Checked);
            }
            return res;
        }

        /// <summary>
        /// Copies box states into SerializeVar for one group, or for all four with 99, without
        /// saving to disk.
        /// </summary>
        private void ObjectToVarPram(int FormMode)
        {
            // ObjectToVarPram
            if (FormMode == 1 || FormMode == 99)
            {
                GlobalObject_002.Instance.SerializeVar.chkLong_FormMainEnabledSpeak = chkLong_FormMainEnabledSpeak.Checked;
                GlobalObject_002.Instance.SerializeVar.chkShort_FormMainEnabledSpeak = chkShort_FormMainEnabledSpeak.Checked;
            }

            if (FormMode == 2 || FormMode == 99)
            {
                GlobalObject_002.Instance.SerializeVar.chkLong_ON_TimerEnabledSpeak = chkLong_ON_TimerEnabledSpeak.Checked;
                GlobalObject_002.Instance.SerializeVar.chkShort_ON_TimerEnabledSpeak = chkShort_ON_TimerEnabledSpeak.Checked;
            }

            if (FormMode == 3 || FormMode == 99)
            {
                GlobalObject_002.Instance.SerializeVar.chkLong_ON_OFF_MusicEnabledSpeak = chkLong_ON_OFF_MusicEnabledSpeak.Checked;
                GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak = chkShort_ON_OFF_MusicEnabledSpeak.Checked;
            }

            if (FormMode == 4 || FormMode == 99)
            {
                GlobalObject_002.Instance.SerializeVar.chkLong_FormBlackEnabledSpeak = chkLong_FormBlackEnabledSpeak.Checked;
                GlobalObject_002.Instance.SerializeVar.chkShort_FormBlackEnabledSpeak = chkShort_FormBlackEnabledSpeak.Checked;
            }
        }

        /// <summary>
        /// Copies stored flags into the boxes for one group, or for all four with 99. Each
        /// assignment that changes a box raises its CheckedChanged handler, which writes the same
        /// value back and calls SaveData, so loading can write the file.
        /// </summary>
        private void VarPramToObject(int FormMode)
        {
            // VarPramToObject
            if (FormMode == 1 || FormMode == 99)
            {
                chkLong_FormMainEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkLong_FormMainEnabledSpeak;
                chkShort_FormMainEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkShort_FormMainEnabledSpeak;
            }

            if (FormMode == 2 || FormMode == 99)
            {
                chkLong_ON_TimerEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkLong_ON_TimerEnabledSpeak;
                chkShort_ON_TimerEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkShort_ON_TimerEnabledSpeak;
            }

            if (FormMode == 3 || FormMode == 99)
            {
                chkLong_ON_OFF_MusicEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkLong_ON_OFF_MusicEnabledSpeak;
                chkShort_ON_OFF_MusicEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak;
            }

            if (FormMode == 4 || FormMode == 99)
            {
                chkLong_FormBlackEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkLong_FormBlackEnabledSpeak;
                chkShort_FormBlackEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkShort_FormBlackEnabledSpeak;
            }
        }

        /// <summary>
        /// Load runs once, when the form is first shown. The button look is chosen from
        /// chkAllFormDisabledSpeak only at this point, and later changes need the public
        /// no-argument overloads below.
        /// </summary>
        private void FormEnabledSpeak_Load(object sender, EventArgs e)
        {
            VarPramToObject(99);

            if (GlobalObject_002.Instance.SerializeVar.chkAllFormDisabledSpeak)
            {
                SetButtonDisabledAppearance(btnStop_001);
                SetButtonDisabledAppearance(btnStop_002);
                SetButtonDisabledAppearance(btnStop_003);
                SetButtonDisabledAppearance(btnStop_004);

                SetButtonDisabledAppearance(btnResume_001);
                SetButtonDisabledAppearance(btnResume_002);
                SetButtonDisabledAppearance(btnResume_003);
                SetButtonDisabledAppearance(btnResume_004);
            }
            else
            {
                SetButtonEnabledAppearance(btnStop_001);
                SetButtonEnabledAppearance(btnStop_002);
                SetButtonEnabledAppearance(btnStop_003);
                SetButtonEnabledAppearance(btnStop_004);

                SetButtonEnabledAppearance(btnResume_001);
                SetButtonEnabledAppearance(btnResume_002);
                SetButtonEnabledAppearance(btnResume_003);
                SetButtonEnabledAppearance(btnResume_004);
            }
        }

        /// <summary>
        /// Applies the disabled look to all eight stop and resume buttons, for use by code outside
        /// this form.
        /// </summary>
        public void SetButtonDisabledAppearance()
        {
            SetButtonDisabledAppearance(btnStop_001);
            SetButtonDisabledAppearance(btnStop_002);
            SetButtonDisabledAppearance(btnStop_003);
            SetButtonDisabledAppearance(btnStop_004);

            SetButtonDisabledAppearance(btnResume_001);
            SetButtonDisabledAppearance(btnResume_002);
            SetButtonDisabledAppearance(btnResume_003);
            SetButtonDisabledAppearance(btnResume_004);
        }
        public void SetButtonEnabledAppearance()
        {
            SetButtonEnabledAppearance(btnStop_001);
            SetButtonEnabledAppearance(btnStop_002);
            SetButtonEnabledAppearance(btnStop_003);
            SetButtonEnabledAppearance(btnStop_004);

            SetButtonEnabledAppearance(btnResume_001);
            SetButtonEnabledAppearance(btnResume_002);
            SetButtonEnabledAppearance(btnResume_003);
            SetButtonEnabledAppearance(btnResume_004);
        }

        /// <summary>
        /// The button stays enabled so that clicks still arrive. The beep handler is added after
        /// the designer's Click handler, so a click first runs the stop or resume action and then
        /// beeps and shows the notice.
        /// </summary>
        public void SetButtonDisabledAppearance(System.Windows.Forms.Button button)
        {
            button.Enabled = true;
            button.BackColor = System.Drawing.Color.Gray;
            button.ForeColor = System.Drawing.Color.DarkGray;
            button.FlatStyle = FlatStyle.Flat;
            button.Click += Button_BeepOnClick;
        }
        /// <summary>
        /// Restores the system colors and standard style and detaches the beep handler. Removing a
        /// handler that is not attached has no effect.
        /// </summary>
        public void SetButtonEnabledAppearance(System.Windows.Forms.Button button)
        {
            button.Enabled = true;
            button.BackColor = System.Drawing.SystemColors.Control;
            button.ForeColor = System.Drawing.SystemColors.ControlText;
            button.FlatStyle = FlatStyle.Standard;
            button.Click -= Button_BeepOnClick;
        }

        /// <summary>
        /// Gives audible and visible feedback that voice guides are disabled from the launcher. The
        /// notice frame is disposed as soon as DoFade returns.
        /// </summary>
        private void Button_BeepOnClick(object sender, EventArgs e)
        {
            Console.Beep();
            ConfirmStatusFrame cnfStatus = new ConfirmStatusFrame();
            cnfStatus.DoFade("ランチャ画面にて、「 すべての音声ガイドを無効化する 」を実行中の 為、使用できません", null);
            cnfStatus.Dispose();
        }



        ///////////////////////////////////////////////////////////////////////
        // ★　以下から checkbox のイベント

        private void chkLong_FormMainEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            // All eight handlers follow this pattern: store one flag and call SaveData right away,
            // so every change in a box writes the whole file.
            GlobalObject_002.Instance.SerializeVar.chkLong_FormMainEnabledSpeak = chkLong_FormMainEnabledSpeak.Checked;
            SaveData();
        }

        private void chkShort_FormMainEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkShort_FormMainEnabledSpeak = chkShort_FormMainEnabledSpeak.Checked;
            SaveData();
        }

        private void chkLong_ON_TimerEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkLong_ON_TimerEnabledSpeak = chkLong_ON_TimerEnabledSpeak.Checked;
            SaveData();
        }

        private void chkShort_ON_TimerEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkShort_ON_TimerEnabledSpeak = chkShort_ON_TimerEnabledSpeak.Checked;
            SaveData();
        }

        private void chkLong_ON_OFF_MusicEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkLong_ON_OFF_MusicEnabledSpeak = chkLong_ON_OFF_MusicEnabledSpeak.Checked;
            SaveData();
        }

        private void chkShort_ON_OFF_MusicEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak = chkShort_ON_OFF_MusicEnabledSpeak.Checked;
            SaveData();
        }

        private void chkLong_FormBlackEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkLong_FormBlackEnabledSpeak = chkLong_FormBlackEnabledSpeak.Checked;
            SaveData();
        }

        private void chkShort_FormBlackEnabledSpeak_CheckedChanged(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkShort_FormBlackEnabledSpeak = chkShort_FormBlackEnabledSpeak.Checked;
            SaveData();
        }



        /// <summary>
        /// Hiding is the save point when the user closes the window, because FormClosing turns that
        /// close into a hide. Becoming visible reloads all four pairs from SerializeVar.
        /// </summary>
        private void FormEnabledSpeak_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible == false)
            {
                SaveData();
            }
            else
            {
                VarPramToObject(99);
            }
        }

        /// <summary>
        /// The path is rebuilt on every call, so changes to the root folder are picked up. It must
        /// match the path read in ShowFormEnabledSpeakAsync.
        /// </summary>
        private void SaveData()
        {
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, true);

        }

        // ここから サイズ変更を抑止
        private void FormEnabledSpeak_SizeChanged(object sender, EventArgs e)
        {
            // Only the maximized state is reverted, back to Normal at the full-layout size.
            // Resizing by dragging is not blocked here.
            if (WindowState == FormWindowState.Maximized)
            {
                Size = new Size(535, 755);
                WindowState = FormWindowState.Normal;
            }
        }
        // ここまで サイズ変更を抑止



        // ●　FormClosing イベント
        private async void FormEnabledSpeak_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is cancelled and turned into a hide, which keeps Instance reusable
            // and triggers the save in VisibleChanged. Closes for other reasons go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
            // CloseReason.UserClosing：ユーザーが（Ⅹボタンで）直接クローズした場合
            // CloseReason.ApplicationExitCall：システム終了の要求により、アプリケーションが終了した場合
            {
                Visible = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// All four stop buttons behave the same: speak a fixed phrase through FormSpeakSetting
        /// with speakReset set. They do nothing when that form is missing or disposed.
        /// </summary>
        private async void btnStop_001_Click(object sender, EventArgs e)
        {
            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                await FormSpeakSetting.Instance.SpeakMessageAsync("音声ガイド【一時停止】", speakReset: true);
            }
        }

        private async void btnStop_002_Click(object sender, EventArgs e)
        {
            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                await FormSpeakSetting.Instance.SpeakMessageAsync("音声ガイド【一時停止】", speakReset: true);
            }
        }
        private async void btnStop_003_Click(object sender, EventArgs e)
        {
            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                await FormSpeakSetting.Instance.SpeakMessageAsync("音声ガイド【一時停止】", speakReset: true);
            }
        }

        private async void btnStop_004_Click(object sender, EventArgs e)
        {
            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                await FormSpeakSetting.Instance.SpeakMessageAsync("音声ガイド【一時停止】", speakReset: true);
            }
        }




        /// <summary>
        /// Speaks the text from RetrieveSpeechGuideText and skips null or empty text. Unlike the
        /// other resume buttons, it needs no form besides FormSpeakSetting.
        /// </summary>
        private async void btnResume_001_Click(object sender, EventArgs e)
        {
            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                string spcMsg = FormSpeakSetting.RetrieveSpeechGuideText();

                if (!string.IsNullOrEmpty(spcMsg))
                {
                    await FormSpeakSetting.Instance.SpeakMessageAsync(spcMsg, speakReset: true);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the music form exists and is not disposed. The rest matches
        /// btnResume_001.
        /// </summary>
        private async void btnResume_003_Click(object sender, EventArgs e)
        {
            if (Form_ON_OFF_Music.Instance == null || Form_ON_OFF_Music.Instance.IsDisposed)
            {
                return;
            }

            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                string spcMsg = FormSpeakSetting.RetrieveSpeechGuideText();

                if (!string.IsNullOrEmpty(spcMsg))
                {
                    await FormSpeakSetting.Instance.SpeakMessageAsync(spcMsg, speakReset: true);
                }
            }
        }

        /// <summary>
        /// Guarded by Form_TimeSynchronization being present and not disposed. This button sits in
        /// groupBox2 next to the timer check boxes.
        /// </summary>
        private async void btnResume_002_Click(object sender, EventArgs e)
        {
            if (Form_TimeSynchronization.Instance == null || Form_TimeSynchronization.Instance.IsDisposed)
            {
                return;
            }

            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                string spcMsg = FormSpeakSetting.RetrieveSpeechGuideText();

                if (!string.IsNullOrEmpty(spcMsg))
                {
                    await FormSpeakSetting.Instance.SpeakMessageAsync(spcMsg, speakReset: true);
                }
            }
        }

        /// <summary>
        /// Guarded by FormBlack being present and not disposed. It then speaks the retrieved guide
        /// text like the other resume buttons.
        /// </summary>
        private async void btnResume_004_Click(object sender, EventArgs e)
        {
            if (FormBlack.Instance == null || FormBlack.Instance.IsDisposed)
            {
                return;
            }

            if (FormSpeakSetting.Instance != null && !FormSpeakSetting.Instance.IsDisposed)
            {
                string spcMsg = FormSpeakSetting.RetrieveSpeechGuideText();

                if (!string.IsNullOrEmpty(spcMsg))
                {
                    await FormSpeakSetting.Instance.SpeakMessageAsync(spcMsg, speakReset: true);
                }
            }
        }


    }
}
