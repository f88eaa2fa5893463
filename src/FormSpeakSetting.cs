/*
 * Speaks Japanese text through System.Speech and keeps the state around it: a shared form from
 * Instance, a count per message text, a completion flag, and the current and previous guide texts.
 * SpeakMessageAsync and SpeakMessage follow the same steps: note whether the text is short, stop
 * when speech is disabled globally or the text is blank, count the request, then cancel earlier
 * speech, pick a voice from the two combo boxes and start SpeakAsync. The async form awaits the
 * SpeakCompleted of its own prompt, while the blocking form polls the flag for up to ten seconds.
 * Synthesizer_SpeakCompleted sets the flag and moves the spoken text into the previous guide slot,
 * which RetrieveSpeechGuideText returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Globalization;
using System.Drawing;

namespace AppManager
{
    public class FormSpeakSetting : Form
    {
        public SpeechSynthesizer synthesizer;

        /// <summary>
        /// Counts every request per exact text, skipped and forced ones included; nothing in this
        /// class clears it, so with MAX_COUNT at 2 each text is spoken at most twice per form
        /// instance unless forced.
        /// </summary>
        private Dictionary<string, int> messageCount;
        private const int MAX_COUNT = 2;

        /// <summary>
        /// Static, so it is shared by every instance and keeps its value when Instance builds a new
        /// form.
        /// </summary>
        private static bool isPlaybackCompleted = false;

        private System.ComponentModel.IContainer components;
        public ComboBox comboBoxGender;
        public ComboBox comboBoxAge;
        private Button buttonSpeak;
        private TextBox textBoxMessage;

        private static FormSpeakSetting _instance;
        /// <summary>
        /// Builds a new form when none exists or the last one is disposed, so counts, voice choices
        /// and the synthesizer start over after disposal.
        /// </summary>
        public static FormSpeakSetting Instance
        {
            get
            {
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new FormSpeakSetting();
                }
                return _instance;
            }
            set { _instance = value; }
        }

        /// <summary>
        /// SpeakMessageの読み上げ完了状態を取得
        /// </summary>
        public bool IsPlaybackCompleted
        {
            get { return isPlaybackCompleted; }
        }

        /// <summary>
        /// SpeakMessageの読み上げ完了状態を設定
        /// </summary>
        /// <param name="SetFlg"></param>
        public void SetPlaybackCompleted(bool SetFlg)
        {
            isPlaybackCompleted = SetFlg;
        }

        // 読み上げメッセージを一時的に保存する
        private static string speechGuideText = "";
        private static string previousSpeechGuideText = "";
        /// <summary>
        /// Updated before the disabled and blank checks, so even skipped requests change it: a
        /// 30-character text sets it true, a 31-character one false.
        /// </summary>
        public static bool LastStringLengthIsShort = false;

        // スレッドセーフ処理用の排他ロック（再生中断など）
        private readonly object _ttsLock = new object();

        // 読み上げを要求したオーナーフォーム
        private Form _speakOwner = null;

        // 最後に要求した読み上げ（それより前の、取り消された読み上げの完了と区別する）
        private Prompt _lastPrompt = null;

        // コンストラクタ
        public FormSpeakSetting()
        {
            // このコンストラクタ内で
            // Designerの処理してるよ
            InitializeComponent();

            // 音声合成オブジェクトの構築
            InitializeSpeechSynthesizer();

            // Must follow InitializeComponent, which creates the combo boxes; the speak methods
            // later read their SelectedItem.
            InitializeComboBoxes();

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.WindowState = FormWindowState.Normal;

            // Subscribed here, before any per-call handler from WaitForPlaybackCompletionAsync, so
            // it runs first for the same event and the flag is already set when an awaited call
            // resumes.
            synthesizer.SpeakCompleted += Synthesizer_SpeakCompleted;
        }

        public void ShowSpeakSmallWindow(Form owner = null)
        {
        }

        public void HideSpeakSmallWindow(Form owner = null)
        {
        }

        // 音声合成オブジェクトの構築
        private void InitializeSpeechSynthesizer()
        {
            synthesizer = new SpeechSynthesizer();
            messageCount = new Dictionary<string, int>();
        }

        private void InitializeComboBoxes()
        {
            // The two speak methods compare SelectedItem against these exact strings; the default
            // indexes pick Male and Adult.
            comboBoxGender.Items.AddRange(new string[] { "Male", "Female" });
            comboBoxAge.Items.AddRange(new string[] { "Child", "Teen", "Adult", "Senior" });

            // デフォルト値の設定
            comboBoxGender.SelectedIndex = 0;
            comboBoxAge.SelectedIndex = 2;
        }

        private void buttonSpeak_Click(object sender, EventArgs e)
        {
            string message = textBoxMessage.Text;
            // Uses the counted path: clicking with the same text a third time skips speech and
            // shows the not-completed message, as does a wait that runs out after ten seconds.
            if (SpeakMessage(message, false))
            {
                MessageBox.Show("音声再生が完了しました。");
            }
            else
            {
                MessageBox.Show("音声再生が完了しませんでした。");
            }
        }

        private void FormSpeakSetting_Load(object sender, EventArgs e)
        {
        }

        private void FormSpeakSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // セッション終了中でなければ、音楽フォームを再表示する
            if (!GlobalObject_002.Instance.SerializeVar.Form_Main_SystemEvents_SessionEnding_FLG)
            {
                // The null and IsDisposed checks keep a closed music form from being touched.
                if (Form_ON_OFF_Music.Instance != null && !Form_ON_OFF_Music.Instance.IsDisposed)
                {
                    Form_ON_OFF_Music.Instance.Visible = true;
                    Form_ON_OFF_Music.Instance.WindowState = FormWindowState.Normal;
                    Form_ON_OFF_Music.Instance.TopMost = true;
                }
            }
        }

        /// <summary>
        /// Ignores the listed control phrases, so they never become current or previous; any other
        /// text, empty included, first moves the current text into the previous slot.
        /// </summary>
        public static void SetSpeechGuideText(string text)
        {
            if (
                text != "音声ガイドOFF" &&
                text != "OFF" &&
                text != "音声ガイド【クリア】" &&
                text != "音声ガイド【一時停止】" &&
                text != "音声ガイドの無効化を解除しました"
            )
            {
                previousSpeechGuideText = speechGuideText;
                speechGuideText = text;
            }
        }

        /// <summary>
        /// Returns the previous text only while the current one is empty or a control phrase and
        /// global speech is on. Trace: speaking A sets current to A; its completion calls
        /// SetSpeechGuideText(""), leaving previous A and current empty, so this returns A; while A
        /// is still speaking it returns empty.
        /// </summary>
        public static string RetrieveSpeechGuideText()
        {
            if (
                string.IsNullOrEmpty(speechGuideText) ||
                speechGuideText == "音声ガイドOFF" ||
                speechGuideText == "音声ガイド【一時停止】" ||
                speechGuideText == "OFF" ||
                speechGuideText == "音声ガイド【クリア】" ||
                speechGuideText == "音声ガイドの無効化を解除しました"
            )
            {
                // 「すべてのフォーム：音声ガイドのoff」設定がある場合は、何も返しないように
                if (GlobalObject_002.Instance.SerializeVar.chkAllFormDisabledSpeak)
                {
                    return "";
                }
                return previousSpeechGuideText;
            }
            return "";
        }

        /// <summary>
        /// Clears only the current text; previousSpeechGuideText is kept.
        /// </summary>
        public static void ClearSpeechGuideText()
        {
            speechGuideText = "";
        }

        /// <summary>
        /// 取得音声ガイドText
        /// </summary>
        /// <returns></returns>
        public static string GetSpeechGuideText()
        {
            return speechGuideText;
        }

        // 包括的な関数：指定したメッセージを音声合成で発話、読み上げ完了まで待機できるように、非同期で実装
        public async Task<bool> SpeakMessageAsync(string message, bool speakReset, Form owner = null)
        {
            // A null owner keeps whatever owner an earlier call stored.
            if (owner != null)
            {
                this._speakOwner = owner;
            }

            if (message.Length <= 30)
            {
                LastStringLengthIsShort = true;
            }
            else
            {
                LastStringLengthIsShort = false;
            }

            // 如果用户设置了“すべてのフォーム：音声ガイドのoff”，就不播放音频
            if (GlobalObject_002.Instance.SerializeVar.chkAllFormDisabledSpeak)
            {
                // Cancels any speech in progress and sets the flag, so a blocking SpeakMessage
                // wait ends with true.
                synthesizer.SpeakAsyncCancelAll();
                isPlaybackCompleted = true;
                if (_speakOwner != null)
                {
                    HideSpeakSmallWindow(_speakOwner);
                }
                return false;
            }

            // 空文本或空白字符直接返回，不调用TTS
            if (string.IsNullOrWhiteSpace(message))
            {
                if (_speakOwner != null)
                {
                    HideSpeakSmallWindow(_speakOwner);
                }
                return false;
            }

            if (_speakOwner != null)
            {
                ShowSpeakSmallWindow(_speakOwner);
            }

            if (!messageCount.ContainsKey(message))
            {
                messageCount[message] = 0;
            }
            messageCount[message]++;

            // Example: the third request for the same text gives a count of 3, which is above
            // MAX_COUNT, so it is skipped unless speakReset is true. The count still
            // increases on forced speech.
            if (messageCount[message] <= MAX_COUNT || speakReset)
            {
                // 強制停止現在的讀取
                // synthesizer被释放时会崩溃。
                synthesizer.SpeakAsyncCancelAll();

                // 设置音量
                synthesizer.Volume = 100;
                // Relies on a selection existing, which InitializeComboBoxes sets; any gender text
                // other than Male gives Female, and unknown age text falls back to Adult.
                VoiceGender gender = comboBoxGender.SelectedItem.ToString() == "Male" ? VoiceGender.Male : VoiceGender.Female;
                VoiceAge age;
                switch (comboBoxAge.SelectedItem.ToString())
                {
                    case "Child":
                        age = VoiceAge.Child;
                        break;
                    case "Teen":
                        age = VoiceAge.Teen;
                        break;
                    case "Adult":
                        age = VoiceAge.Adult;
                        break;
                    case "Senior":
                        age = VoiceAge.Senior;
                        break;
                    default:
                        // 默认年龄设为成人
                        age = VoiceAge.Adult;
                        break;
                }

                // Hints for gender, age and the ja-JP culture; the alternate index 0 takes the
                // first matching voice.
                synthesizer.SelectVoiceByHints(gender, age, 0, new CultureInfo("ja-JP"));

                // 重置播放完成标志
                isPlaybackCompleted = false;

                // 延遲を減らすために、Speak呼び出し直後にSetSpeechGuideTextを呼び出す
                _lastPrompt = synthesizer.SpeakAsync(message);
                // _lastPrompt now holds this prompt, so completions of the speech cancelled above
                // do not match it.
                SetSpeechGuideText(message);

                // 等待播放完成
                await WaitForPlaybackCompletionAsync(_lastPrompt);

                // Also true when this speech is cut off: a later request's SpeakAsyncCancelAll
                // ends it, its SpeakCompleted still arrives and the await finishes.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a task that finishes on the SpeakCompleted event of the given speech, including
        /// when it is cut off by SpeakAsyncCancelAll; completions of earlier speech are skipped.
        /// </summary>
        private Task WaitForPlaybackCompletionAsync(Prompt prompt)
        {
            var tcs = new TaskCompletionSource<bool>();

            EventHandler<SpeakCompletedEventArgs> handler = null;
            // Removes itself when its speech completes, so each wait finishes only once and
            // handlers do not pile up.
            handler = (sender, args) =>
            {
                // 前に取り消された読み上げの完了では終わらない
                if (args.Prompt != prompt)
                {
                    return;
                }

                // 解除订阅避免重复触发
                synthesizer.SpeakCompleted -= handler;

                // 设置任务完成
                tcs.SetResult(true);
            };

            synthesizer.SpeakCompleted += handler;

            return tcs.Task;
        }

        /// <summary>
        /// Blocking version: it waits on the calling thread for up to 10 seconds, handling window
        /// messages meanwhile so the posted SpeakCompleted can arrive.
        /// </summary>
        public bool SpeakMessage(string message, bool always_speak_flag)
        {
            if (message.Length <= 30)
            {
                LastStringLengthIsShort = true;
            }
            else
            {
                LastStringLengthIsShort = false;
            }

            // 如果用户设置了“すべてのフォーム：音声ガイドのoff”，就不播放音频
            if (GlobalObject_002.Instance.SerializeVar.chkAllFormDisabledSpeak)
            {
                synthesizer.SpeakAsyncCancelAll();
                isPlaybackCompleted = true;
                if (_speakOwner != null)
                {
                    HideSpeakSmallWindow(_speakOwner);
                }
                return false;
            }

            // 空文本或空白字符直接返回，不调用TTS
            if (string.IsNullOrWhiteSpace(message))
            {
                return false;
            }


            if (!messageCount.ContainsKey(message))
            {
                messageCount[message] = 0;
            }
            messageCount[message]++;

            // always_speak_flag plays the same part as speakReset in SpeakMessageAsync.
            if (messageCount[message] <= MAX_COUNT || always_speak_flag == true)
            {
                // 強制停止現在的讀取
                // synthesizer被释放时会崩溃。
                synthesizer.SpeakAsyncCancelAll();

                // 设置音量
                synthesizer.Volume = 100;
                VoiceGender gender = comboBoxGender.SelectedItem.ToString() == "Male" ? VoiceGender.Male : VoiceGender.Female;
                VoiceAge age;
                switch (comboBoxAge.SelectedItem.ToString())
                {
                    case "Child":
                        age = VoiceAge.Child;
                        break;
                    case "Teen":
                        age = VoiceAge.Teen;
                        break;
                    case "Adult":
                        age = VoiceAge.Adult;
                        break;
                    case "Senior":
                        age = VoiceAge.Senior;
                        break;
                    default:
                        // 默认年龄设为成人
                        age = VoiceAge.Adult;
                        break;
                }

                synthesizer.SelectVoiceByHints(gender, age, 0, new CultureInfo("ja-JP"));

                // 重置播放完成标志
                isPlaybackCompleted = false;

                // Recorded so Synthesizer_SpeakCompleted sets the polled flag for this speech and
                // not for the one just cancelled.
                _lastPrompt = synthesizer.SpeakAsync(message);
                SetSpeechGuideText(message);

                // 等待播放完成
                return WaitForPlaybackCompletion();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs for the last requested speech, finished or cancelled; the completion of an earlier
        /// speech stopped by a newer request is ignored, so it does not end the newer wait.
        /// </summary>
        private void Synthesizer_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            // 新しい読み上げで取り消された前の読み上げの完了は無視する
            if (e.Prompt != _lastPrompt)
            {
                return;
            }
            // Setting the flag here is what ends the polling in WaitForPlaybackCompletion.
            isPlaybackCompleted = true;
            // 既に空なら前の案内を残す（一時停止の完了で消さない）
            if (speechGuideText != "")
            {
                // SetSpeechGuideText("") moves the spoken text into previousSpeechGuideText and
                // empties the current one; calling it when current is already empty would copy the
                // empty text over the kept previous one.
                SetSpeechGuideText("");
            }
            if (_speakOwner != null)
            {
                HideSpeakSmallWindow(_speakOwner);
            }
        }

        /// <summary>
        /// Checks the flag up to 100 times, 100 ms apart, about ten seconds in all; a 12-second
        /// speech therefore returns false while it keeps playing, since nothing here cancels it.
        /// </summary>
        private bool WaitForPlaybackCompletion()
        {
            int maxWaitTime = 10000; // 10秒
            int waitInterval = 100; // 0.1秒

            while (maxWaitTime > 0)
            {
                if (isPlaybackCompleted)
                {
                    return true;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(waitInterval);
                maxWaitTime -= waitInterval;
            }
            return false;
        }

        /// <summary>
        /// 处理后台TTS播放的中断操作，增加异常防护机制
        /// </summary>
        public void CancelPlaybackCore()
        {
            // Only this method takes _ttsLock, so it serializes concurrent cancels; any exception
            // from the synthesizer is swallowed and the flag is set either way.
            lock (_ttsLock)
            {
                // 安全取消SpeakAync播报任务
                try
                {
                    synthesizer?.SpeakAsyncCancelAll();
                }
                catch
                {
                    // 忽略已释放对象的异常
                }

                // 设置TTS播放的标志位
                isPlaybackCompleted = true;
            }
        }


        /// <summary>
        /// 处理tOwner对应的小窗口，让其隐藏，恢复用户的控制权力
        /// 调用前，请先调用CancelPlaybackCore,确保底层TTS播放已被中断
        /// </summary>
        public void CancelPlaybackUI()
        {
            // Returns quietly when no owner was stored or the owner is already disposed.
            if (_speakOwner == null || _speakOwner.IsDisposed)
                return;

            try
            {
                // 隐藏小窗口
                HideSpeakSmallWindow(_speakOwner);
            }
            catch
            {
                // 忽略已释放对象的异常
            }
        }

        /// <summary>
        /// 临时中断当前语音播放（用于开启音声ガイ设置FormSpeakSetting之前）
        /// </summary>
        public void TemporarilyCancelPlayback()
        {
            if (synthesizer != null)
            {
                synthesizer.SpeakAsyncCancelAll();
                isPlaybackCompleted = true;
                // Once cleared, a completion handled afterwards sees empty text and leaves
                // previousSpeechGuideText unchanged.
                ClearSpeechGuideText();
                 
                if (_speakOwner != null)
                {
                    HideSpeakSmallWindow(_speakOwner);
                }
            }
        }

        // 确保组件被正确释放
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both combo boxes use DropDownList, so only the listed items can be chosen; the window
        /// icon is read from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSpeakSetting));
            this.comboBoxGender = new ComboBox();
            this.comboBoxAge = new ComboBox();
            this.buttonSpeak = new Button();
            this.textBoxMessage = new TextBox();
            this.SuspendLayout();
            // 
            // comboBoxGender
            // 
            this.comboBoxGender.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxGender.Font = new Font("メイリオ", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.comboBoxGender.FormattingEnabled = true;
            this.comboBoxGender.Location = new Point(22, 12);
            this.comboBoxGender.Name = "comboBoxGender";
            this.comboBoxGender.Size = new Size(182, 36);
            this.comboBoxGender.TabIndex = 0;
            // 
            // comboBoxAge
            // 
            this.comboBoxAge.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxAge.Font = new Font("メイリオ", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.comboBoxAge.FormattingEnabled = true;
            this.comboBoxAge.Location = new Point(220, 12);
            this.comboBoxAge.Name = "comboBoxAge";
            this.comboBoxAge.Size = new Size(194, 36);
            this.comboBoxAge.TabIndex = 1;
            // 
            // buttonSpeak
            // 
            this.buttonSpeak.Font = new Font("メイリオ", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.buttonSpeak.Location = new Point(434, 12);
            this.buttonSpeak.Name = "buttonSpeak";
            this.buttonSpeak.Size = new Size(156, 102);
            this.buttonSpeak.TabIndex = 2;
            this.buttonSpeak.Text = "Speak";
            this.buttonSpeak.UseVisualStyleBackColor = true;
            this.buttonSpeak.Click += new EventHandler(this.buttonSpeak_Click);
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Font = new Font("メイリオ", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.textBoxMessage.Location = new Point(22, 78);
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.Size = new Size(392, 36);
            this.textBoxMessage.TabIndex = 3;
            // 
            // FormSpeakSetting
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(616, 137);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.buttonSpeak);
            this.Controls.Add(this.comboBoxAge);
            this.Controls.Add(this.comboBoxGender);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSpeakSetting";
            this.Text = "音声機能：設定";
            this.FormClosing += new FormClosingEventHandler(this.FormSpeakSetting_FormClosing);
            this.Load += new EventHandler(this.FormSpeakSetting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
