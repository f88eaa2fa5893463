/*
 * Music feature window with buttons that open the playlist player, the mute-target device
 * settings, and a message box listing output devices read through the winmm waveOut API. The
 * static Instance always refers to the most recently constructed form. The voice-guide checkbox
 * reflects the saved settings but is not toggled by clicking; clicking it or right-clicking the
 * panel opens FormEnabledSpeak at the cursor instead.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// ミュージック機能の画面。プレイリスト編集・再生とミュート対象デバイスの設定を開く
    /// </summary>
    public class Form_ON_OFF_Music : Form
    {
        public static Form_ON_OFF_Music Instance { get; private set; }

        /// <summary>
        /// chkEnabledSpeak has AutoCheck off, so a click leaves its state alone.
        /// </summary>
        public CheckBox chkPlaylist = new CheckBox { Text = "プレイリストを再生する", AutoSize = true };
        // 音声ガイド設定（ミュージック機能実行時）に合わせて FormEnabledSpeak がチェックする
        public CheckBox chkEnabledSpeak = new CheckBox { Text = "音声ガイド", AutoSize = true, AutoCheck = false };

        /// <summary>
        /// Created lazily and recreated only after the player has been disposed, so repeated clicks
        /// reuse one window.
        /// </summary>
        private FormMusicPlayer musicPlayer;

        /// <summary>
        /// Sequential Unicode layout matching winmm's WAVEOUTCAPSW, so Marshal.SizeOf gives the
        /// size the API expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WAVEOUTCAPSW
        {
            public ushort wMid;
            public ushort wPid;
            public uint vDriverVersion;
            /// <summary>
            /// Fixed 32-character inline buffer; longer device names arrive truncated by the API.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;
            public uint dwFormats;
            public ushort wChannels;
            public ushort wReserved1;
            public uint dwSupport;
        }

        [DllImport("winmm.dll")]
        private static extern uint waveOutGetNumDevs();

        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern uint waveOutGetDevCapsW(UIntPtr uDeviceID, ref WAVEOUTCAPSW pwoc, uint cbwoc);

        public Form_ON_OFF_Music()
        {
            Instance = this;
            Name = "Form_ON_OFF_Music";
            Text = "ミュージック機能";
            Icon = Properties.Resources.APL_ICON_002;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 150);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(8) };
            Controls.Add(panel);
            foreach (var (text, click) in new (string, EventHandler)[] {
                ("プレイリスト編集・再生", btnMusicPlayer_Click),
                ("ミュート対象デバイスの設定", (s, e) => Form_AudioDeviceMuteTargetSetting.Instance.Show()),
                ("カスタマイズ前のデバイス設定", (s, e) => btnInfo_Click_Func()) })
            {
                var button = new Button { Text = text, AutoSize = true, MinimumSize = new Size(190, 32) };
                button.Click += click;
                panel.Controls.Add(button);
            }
            panel.Controls.Add(chkPlaylist);
            panel.Controls.Add(chkEnabledSpeak);
            // Checked when either the long or the short voice-guide setting is on.
            chkEnabledSpeak.Checked = GlobalObject_002.Instance.SerializeVar.chkLong_ON_OFF_MusicEnabledSpeak || GlobalObject_002.Instance.SerializeVar.chkShort_ON_OFF_MusicEnabledSpeak;
            chkEnabledSpeak.Click += (s, e) => ShowFormEnabledSpeak();
            panel.MouseDown += (s, e) => { if (e.Button == MouseButtons.Right) ShowFormEnabledSpeak(); };
        }

        private void btnMusicPlayer_Click(object sender, EventArgs e)
        {
            if (musicPlayer == null || musicPlayer.IsDisposed)
            {
                musicPlayer = new FormMusicPlayer();
            }
            musicPlayer.Show();
        }

        // 右クリック：音声ガイド設定（ミュージック機能実行時）をカーソル位置に表示
        private void ShowFormEnabledSpeak()
        {
            FormEnabledSpeak.Instance.Location = Cursor.Position;
            // The value 3 is passed to AdjustFormSize as given.
            FormEnabledSpeak.Instance.AdjustFormSize(3);
        }

        /// <summary>
        /// 有効なオーディオ出力デバイス名（１行に１つ）
        /// </summary>
        public string Output_EnableHeadphoneInfo_002()
        {
            var result = new StringBuilder();
            uint count = waveOutGetNumDevs();
            // Device IDs run from 0 to count−1; with no devices the result is an empty string.
            for (uint i = 0; i < count; i++)
            {
                var caps = new WAVEOUTCAPSW();
                // A return value of 0 means success; devices whose capabilities cannot be read are
                // left out.
                if (waveOutGetDevCapsW((UIntPtr)i, ref caps, (uint)Marshal.SizeOf(caps)) == 0)
                {
                    result.AppendLine(caps.szPname);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// カスタマイズ前のデバイス設定（検出したデバイス）を表示
        /// </summary>
        public void btnInfo_Click_Func()
        {
            MessageBox.Show(Output_EnableHeadphoneInfo_002(), "カスタマイズ前のデバイス設定");
        }
    }
}
