/*
 * Keeps the application's settings in one SerializeVarClass object owned by a lazily created
 * singleton, and moves that object to and from an XML file. Read_002 checks the file text first:
 * an empty main file is restored from its 0_ backup, and nonempty text without the closing root
 * tag is rejected. Otherwise SerializeVar is replaced with what ObjectXMLSerializer loads.
 * Write_002 saves the current object, and Write_and_Backup_002 then copies the main file over the
 * backup, so the backup follows the last write that Read_002 can fall back on.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AppManager
{
    public class GlobalObject_002
    {
        // シングルトンパターンの実装
        private static GlobalObject_002 _instance;

        public static string DataPath { get; set; }

        public static string SysFileName { get; set; }

        /// <summary>
        /// Static, so it belongs to the type and not to SerializeVar. Write_002 only passes
        /// SerializeVar to the save, so this value is not part of what it writes.
        /// </summary>
        public static string gBoolOffTimer { get; set; }

        /// <summary>
        /// Read_002 replaces this whole object when it loads a file, and Write_002 saves whatever
        /// object it holds at that moment.
        /// </summary>
        public SerializeVarClass SerializeVar { get; set; }

        private GlobalObject_002()
        {
            // Starts out holding the constructor defaults, and they stay in effect when Read_002
            // finds no file and returns early.
            SerializeVar = new GlobalObject_002.SerializeVarClass();
        }

        public static GlobalObject_002 Instance
        {
            get
            {
                // Created on the first read of Instance; later reads return the same object, so
                // all callers share one SerializeVar.
                if (_instance == null)
                {
                    _instance = new GlobalObject_002();
                }
                return _instance;
            }
        }


        /// <summary>
        /// A flat set of public get/set settings that is the only thing Read_002 loads and
        /// Write_002 saves. Its constructor gives most of them a starting value.
        /// </summary>
        public class SerializeVarClass
        {
            /// <summary>
            /// Backing field shared by Form_TimeSynchronization_FixedWidth and
            /// Form_TimeSynchronization_Width. It starts at 535, and the setters of both only ever
            /// store 535 into it.
            /// </summary>
            private int _form_TimeSynchronization_FixedWidth = 535;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SerializeVarClass()
            {
                Select_Setting_Num = "1";

                Setting_1_Name = "ユーザー設定１";
                Setting_2_Name = "ユーザー設定２";
                Setting_3_Name = "ユーザー設定３";

                Setting_Screen_offset = 0.8;

                Sleep_UnEnabled = false;
                Sleep_Hour = 1;

                ExecStartUpConfirm = true;
                TaskTrayOption = true;
                // Inside this nested class the name gBoolOffTimer resolves to this class's own
                // bool property, not to the static string of the same name on GlobalObject_002, so
                // this line sets the bool.
                gBoolOffTimer = false;

                cbStartUp_Checked = false;
                cbDesktopShortcut_Checked = false;

                FormBlack_TopMost = true;

                TaskBarAutoHide = false;
                AppStarted_TaskBarAutoHide = false;

                BrightnessSetFLG = false;
                // All four brightness values start at 50, with BrightnessSetFLG off.
                BrightnessSet_Before = 50;
                BrightnessSet_After = 50;
                BrightnessSet_END = 50;
                BrightnessSet_Val = 50;

                BrightnessUP_When_TaskBarShow = false;

                Save_Pro_Mode = false;

                APL_PATH_002 = "";
                APL_PATH_002_ChangeFLG = false;

                gAppStartedFLGG = false;

                FormToTaskTray_Visible = true;
                FormToTaskTray_Top = 0;
                FormToTaskTray_Left = 0;

                cbHideTaskbarByDefault = false;//一時的にタスクバーを非表示にする基本形

                Form_TimeSynchronization_Left = 0;
                Form_TimeSynchronization_Top = 0;
                Form_TimeSynchronization_Minimized = true;
                // Both assignments go through setters that ignore the value given and store 535,
                // so the field stays at 535 whatever is passed here.
                Form_TimeSynchronization_FixedWidth = _form_TimeSynchronization_FixedWidth;
                Form_TimeSynchronization_Width = _form_TimeSynchronization_FixedWidth;
                Form_TimeSynchronization_Height = 715;
                Form_TimeSynchronization_StartUpClock = false;

                Form_ON_OFF_Music_TargetApp = "";
                Form_ON_OFF_Music_Prev_TargetApp = "";
                Form_ON_OFF_Music_OFF_min = 30;
                Form_ON_OFF_Music_ElapsedSec = 0;
                Form_ON_OFF_Music_Total_OFF_min = 0;
                Form_ON_OFF_Music_SavedPlayerPath = "";
                Form_ON_OFF_Music_OtherPlayerPath = "";
                Form_ON_OFF_Music_ItunesPath = "";
                Form_ON_OFF_Music_Foobar2000Path = "";
                Form_ON_OFF_Music_WmplayerPath = "";
                Form_ON_OFF_Music_VLC_Path = "";
                Form_ON_OFF_Music_PlayThePlaylist = false;
                Form_ON_OFF_Music_TimerOnly = false;
                Form_ON_OFF_Music_ITunesPauseInsteadOfExit = true;
                Form_ON_OFF_Music_WinMediaPlayerPauseInsteadOfExit = true;
                Form_ON_OFF_Music_Foobar2000PauseInsteadOfExit = false;
                Form_ON_OFF_Music_VLC_PauseInsteadOfExit = true;
                Form_ON_OFF_Music_chkMusic_and_Video_SafetyStop = false;

                Form_ON_OFF_MaxHistoryCount = 20;

                Form_Main_chkQuickExecMode = false;
                Form_Main_SystemEvents_SessionEnding_FLG = false;
                Form_Main_chkExecMode_HWND_TOPMOST = false;

                Form_Main_Update_Versions = "";
                Form_Main_Skip_Update_Versions = "";

                chkAllFormDisabledSpeak = false;
                chkNotifyIcon_ShowPanel_RightClick = false;

                chkLong_FormMainEnabledSpeak = false;
                chkShort_FormMainEnabledSpeak = true;

                chkLong_ON_TimerEnabledSpeak = false;
                chkShort_ON_TimerEnabledSpeak = true;

                chkLong_ON_OFF_MusicEnabledSpeak = false;
                chkShort_ON_OFF_MusicEnabledSpeak = true;

                chkLong_FormBlackEnabledSpeak = true;
                chkShort_FormBlackEnabledSpeak = true;

                // The volume limit is kept as text, starting at "OFF" rather than at a number.
                Form_ON_OFF_VolumeLimiterValue = "OFF";

                FormMusicPlayer_CurrentVolumeValue = 50;

                IsWindows10OrGreater_Flag = true;

                Form_ON_OFF_numOffTimerMin = 30;

                ShowDialogOnDeviceConnect = true;

                AudioMediaManager_All_Stop_Flag = false;

                LicenseCode_Mode = "";

                LicenseCode_Level = 0;

                APL_Title_Text = "";

                ListBox_LicenseCode_Generator_Ver = "Gen1:";

                chkDisableHeadphoneResume = false;

                Form_ON_OFF_chkReduceLoad = true;

                chkDisabledWhiteDialog = false;

                // Hours and minutes are held together in one string, starting at "00:00".
                Form_ON_OFF_nnumHours_and_numMinutes = "00:00";

                // The chosen radio button is stored by its name string, so a saved file keeps the
                // control name, not a number.
                Form_ON_OFF_radio_Checked = "radio_30min";

                Form_Black_Visible = false;

                FormSleepBlocker_chkKeepDisplayOn = true;
                FormSleepBlocker_chkUseAwayMode = false;
                // The sleep blocker's minute values all start at 180, six times the 30-minute
                // default used by the ON_OFF music timer above.
                FormSleepBlocker_nudMinutes = 180;
                FormSleepBlocker_nudMinutes_Value_is_24Hour = false;
                FormSleepBlocker_nnumHours_and_numMinutes = "00:00";
                FormSleepBlocker_numOffTimerMin = 180;
                FormSleepBlocker_OFF_min = 180;
                FormSleepBlocker_radio_Checked = "radio_X_min";
                FormSleepBlocker_MaxHistoryCount = 20;
                OpenFormTimeAdjust_By_FormName = "";

                FormSleepBlocker_cbUseFormBlackAsScreensaver = true;
                FormSleepBlocker_numericUpDown_For_FormBlack = 10;

                chkLoad_CustomTemp_Brightness_Ctrl_LL = true;

                chkSetBrightness50_After5s = true;

                cbDo_not_Use_the_FormMonitorPanel_Func = false;

                cbImplement_Measures_to_Prevent_BurnIn_on_External_Displays = true;

                cbPreventing_Hotkey_Malfunctions_when_an_External_Display_is_Connected = false;

                SetDefaultClockSizePreset = "Small";

                FormOption_cbUseFormBlackScreenAsScreensaver_Flag = true;

                FormOption_numericUpDown_For_FormBlackScreen = 10;

                cbDo_not_Reset_Display_Brightness_Flag = false;

                FormOption_cbShowOperationPanel_Ctrl_PP = true;

                cbKeepAllDisplayPanelsAtBack_Flag = false;

                FormOption_cbUseAlternativeShortcutForCtrl_PP = false;

                cbCorrectContextMenuPositionMoreAggressively_Flag = false;

                cbShowExternalDisplayPanelOnMainDisplay_Flag = true;

                // MainFormHide and FormToTaskTray_PositionIsRelative are not assigned in this
                // constructor, so they start as false.
                cbEnableToolTipsOnHover_Flag = true;
            }


            public string Select_Setting_Num { get; set; }



            public string Setting_1_Name { get; set; }

            public string Setting_2_Name { get; set; }

            public string Setting_3_Name { get; set; }


            public double Setting_Screen_offset { get; set; }

            public bool Sleep_UnEnabled { get; set; }

            public int Sleep_Hour { get; set; }


            public bool ExecStartUpConfirm { get; set; }


            public bool TaskTrayOption { get; set; }


            public bool gBoolOffTimer { get; set; }

            public bool cbStartUp_Checked { get; set; }

            public bool cbDesktopShortcut_Checked { get; set; }

            public bool FormBlack_TopMost { get; set; }

            public bool TaskBarAutoHide { get; set; }

            public bool AppStarted_TaskBarAutoHide { get; set; }

            public bool BrightnessSetFLG { get; set; }

            public int BrightnessSet_Before { get; set; }

            public int BrightnessSet_After { get; set; }

            public int BrightnessSet_END { get; set; }

            public int BrightnessSet_Val { get; set; }

            public bool BrightnessUP_When_TaskBarShow { get; set; }

            /// <summary>
            /// Not set by the constructor, so it is false until a load or other code assigns it.
            /// </summary>
            public bool MainFormHide { get; set; }

            public bool Save_Pro_Mode { get; set; }

            public string APL_PATH_002 { get; set; }

            public bool APL_PATH_002_ChangeFLG { get; set; }

            public bool gAppStartedFLGG { get; set; }

            public bool FormToTaskTray_Visible { get; set; }

            public int FormToTaskTray_Top { get; set; }

            public int FormToTaskTray_Left { get; set; }

            //20250711 追加
            public bool FormToTaskTray_PositionIsRelative { get; set; }

            public bool cbHideTaskbarByDefault { get; set; }
            public int Form_TimeSynchronization_Top { get; set; }
            public int Form_TimeSynchronization_Left { get; set; }
            public bool Form_Main_chkQuickExecMode { get; set; }
            public bool Form_Main_SystemEvents_SessionEnding_FLG { get; set; }
            public bool Form_Main_chkExecMode_HWND_TOPMOST { get; set; }

            /// <summary>
            /// The setter discards the incoming value and writes 535. Setting 800 and then reading
            /// gives 535, and the same holds for any value assigned while loading.
            /// </summary>
            public int Form_TimeSynchronization_FixedWidth
            {
                get => _form_TimeSynchronization_FixedWidth;
                set => _form_TimeSynchronization_FixedWidth = 535;
            }

            /// <summary>
            /// Reads and writes the same field as FixedWidth, so it cannot hold a separate width
            /// and always reports the fixed 535.
            /// </summary>
            public int Form_TimeSynchronization_Width
            {
                get => _form_TimeSynchronization_FixedWidth;
                set => _form_TimeSynchronization_FixedWidth = 535;
            }

            public int Form_TimeSynchronization_Height { get; set; }
            public bool Form_TimeSynchronization_Minimized { get; set; }
            public bool Form_TimeSynchronization_StartUpClock { get; set; }
            public string Form_ON_OFF_Music_TargetApp { get; set; }
            public string Form_ON_OFF_Music_Prev_TargetApp { get; set; }
            public int Form_ON_OFF_Music_OFF_min { get; set; }
            public int Form_ON_OFF_Music_Total_OFF_min { get; set; }
            public int Form_ON_OFF_Music_ElapsedSec { get; set; }
            public string Form_ON_OFF_Music_SavedPlayerPath { get; set; }
            public string Form_ON_OFF_Music_OtherPlayerPath { get; set; }
            public string Form_ON_OFF_Music_ItunesPath { get; set; }
            public string Form_ON_OFF_Music_Foobar2000Path { get; set; }
            public string Form_ON_OFF_Music_WmplayerPath { get; set; }
            public string Form_ON_OFF_Music_VLC_Path { get; set; }
            public bool Form_ON_OFF_Music_PlayThePlaylist { get; set; }
            public bool Form_ON_OFF_Music_TimerOnly { get; set; }
            public bool Form_ON_OFF_Music_ITunesPauseInsteadOfExit { get; set; }
            public bool Form_ON_OFF_Music_WinMediaPlayerPauseInsteadOfExit { get; set; }
            public bool Form_ON_OFF_Music_Foobar2000PauseInsteadOfExit { get; set; }
            public bool Form_ON_OFF_Music_VLC_PauseInsteadOfExit { get; set; }
            public bool Form_ON_OFF_Music_chkMusic_and_Video_SafetyStop { get; set; }

            public int Form_ON_OFF_MaxHistoryCount { get; set; }

            public string Form_Main_Update_Versions { get; set; }
            public string Form_Main_Skip_Update_Versions { get; set; }

            public bool chkAllFormDisabledSpeak { get; set; }

            public bool chkNotifyIcon_ShowPanel_RightClick { get; set; }

            public bool chkLong_FormMainEnabledSpeak { get; set; }
            public bool chkShort_FormMainEnabledSpeak { get; set; }

            public bool chkLong_ON_TimerEnabledSpeak { get; set; }
            public bool chkShort_ON_TimerEnabledSpeak { get; set; }

            public bool chkLong_ON_OFF_MusicEnabledSpeak { get; set; }
            public bool chkShort_ON_OFF_MusicEnabledSpeak { get; set; }

            public bool chkLong_FormBlackEnabledSpeak { get; set; }
            public bool chkShort_FormBlackEnabledSpeak { get; set; }

            public string Form_ON_OFF_VolumeLimiterValue { get; set; }

            public int FormMusicPlayer_CurrentVolumeValue { get; set; }

            public bool IsWindows10OrGreater_Flag { get; set; }

            public int Form_ON_OFF_numOffTimerMin { get; set; }

            public bool ShowDialogOnDeviceConnect { get; set; }

            public bool AudioMediaManager_All_Stop_Flag { get; set; }

            public string LicenseCode_Mode { get; set; }

            public int LicenseCode_Level { get; set; }

            public string APL_Title_Text { get; set; }

            public string ListBox_LicenseCode_Generator_Ver { get; set; }

            public bool chkDisableHeadphoneResume { get; set; }

            public bool Form_ON_OFF_chkReduceLoad { get; set; }

            public bool chkDisabledWhiteDialog { get; set; }

            public string Form_ON_OFF_nnumHours_and_numMinutes { get; set; }

            public string Form_ON_OFF_radio_Checked { get; set; }

            public bool Form_Black_Visible { get; set; }

            public bool FormSleepBlocker_chkKeepDisplayOn { get; set; }
            public bool FormSleepBlocker_chkUseAwayMode { get; set; }
            public int FormSleepBlocker_nudMinutes { get; set; }
            public bool FormSleepBlocker_nudMinutes_Value_is_24Hour { get; set; }
            public int FormSleepBlocker_numOffTimerMin { get; set; }
            public int FormSleepBlocker_OFF_min { get; set; }
            public string FormSleepBlocker_radio_Checked { get; set; }
            public string FormSleepBlocker_nnumHours_and_numMinutes { get; set; }
            public int FormSleepBlocker_MaxHistoryCount { get; set; }

            public string OpenFormTimeAdjust_By_FormName { get; set; }

            public bool FormSleepBlocker_cbUseFormBlackAsScreensaver { get; set; }

            public int FormSleepBlocker_numericUpDown_For_FormBlack { get; set; }
            public bool chkLoad_CustomTemp_Brightness_Ctrl_LL { get; set; }

            public bool chkSetBrightness50_After5s { get; set; }

            public bool cbDo_not_Use_the_FormMonitorPanel_Func { get; set; }

            public bool cbImplement_Measures_to_Prevent_BurnIn_on_External_Displays { get; set; }

            public bool cbPreventing_Hotkey_Malfunctions_when_an_External_Display_is_Connected { get; set; }

            public string SetDefaultClockSizePreset { get; set; }
            public bool FormOption_cbUseFormBlackScreenAsScreensaver_Flag { get; set; }
            public bool cbDo_not_Reset_Display_Brightness_Flag { get; set; }
            public int FormOption_numericUpDown_For_FormBlackScreen { get; set; }
            public bool FormOption_cbShowOperationPanel_Ctrl_PP { get; set; }
            public bool cbKeepAllDisplayPanelsAtBack_Flag { get; set; }
            public bool FormOption_cbUseAlternativeShortcutForCtrl_PP { get; set; }
            public bool cbCorrectContextMenuPositionMoreAggressively_Flag { get; set; }
            public bool cbShowExternalDisplayPanelOnMainDisplay_Flag { get; set; }
            public bool cbEnableToolTipsOnHover_Flag { get; set; }
        }


        /// <summary>
        /// Returns 0 both when the file is missing and when loading succeeds. It returns -1 when
        /// nonempty text lacks the closing root tag or when the load yields null. A missing file
        /// leaves SerializeVar untouched, so the current object, constructor defaults at first,
        /// stays in use.
        /// </summary>
        public int Read_002(string filename)
        {
            if (File.Exists(filename) == false)
            {
                return 0;
            }

            // The text is decoded as Shift_JIS only for the emptiness and end-tag checks below.
            // Load is given the file name, not this text.
            StreamReader streamReader = new StreamReader(filename, Encoding.GetEncoding("Shift_JIS"));
            string text = streamReader.ReadToEnd();
            streamReader.Close();
            // Echoes the whole file text to the console before any check runs.
            Console.Write(text);

            //----20210702
            if (text == null || text == "")
            {
                // DataPath is reset to the Data folder under the root, overwriting any value set
                // earlier.
                DataPath = AppTool.GetRootFolder() + "\\Data";
                string backupPath = DataPath + "\\0_SystemData_Main.xml";
                string mainPath = DataPath + "\\SystemData_Main.xml";

                // An empty file: when both files exist, the backup 0_SystemData_Main.xml is
                // copied over SystemData_Main.xml, whatever filename was passed, and Load then
                // reads the restored file when filename is the main file.
                if (File.Exists(backupPath) && File.Exists(mainPath))
                {
                    File.Copy(backupPath, mainPath, true);
                }
            }
            //----20210702

            if (text != null && text != "" && !text.Contains("</SerializeVarClass>"))
            {
                // Nonempty text with no closing </SerializeVarClass> tag, such as a file cut off
                // mid-write, is rejected before Load runs, and SerializeVar keeps its current
                // object. Empty text passes this check and goes on to Load.
                return -1;
            }

            // SerializeVar is assigned before the null check, so after a failed load it holds null
            // once -1 is returned.
            SerializeVar = ObjectXMLSerializer<GlobalObject_002.SerializeVarClass>.Load(filename);
            if (SerializeVar == null)
            {
                return -1;
            }

            return 0;
        }


        /// <summary>
        /// Saves to filename. Then, only when BackUp is true and filename equals the root's
        /// Data\SystemData_Main.xml string, it copies that file over 0_SystemData_Main.xml. The
        /// test is plain string equality, so another spelling of the same path, such as different
        /// letter case or a relative path, skips the backup.
        /// </summary>
        public void Write_and_Backup_002(string filename, bool BackUp)
        {
            // The result of Write_002 is not used, so the backup steps below run whatever Save
            // returned.
            Write_002(filename);

            if (BackUp == false)
                return;

            //20210702
            if (BackUp == true && filename == AppTool.GetRootFolder() + "\\Data\\SystemData_Main.xml")
            {
                string mainPath = AppTool.GetRootFolder() + "\\Data\\SystemData_Main.xml";
                string backupPath = AppTool.GetRootFolder() + "\\Data\\0_SystemData_Main.xml";

                if (!File.Exists(backupPath))
                {
                    // An empty backup file is created first when none exists. If the main file is
                    // also missing, the backup stays as this empty file; otherwise the copy below
                    // overwrites it.
                    File.WriteAllText(backupPath, "");
                }

                if (File.Exists(mainPath) && File.Exists(backupPath))
                {
                    // Copies main over backup, so the backup mirrors the file just written.
                    // Read_002 copies in the other direction when the main file reads as empty.
                    File.Copy(mainPath, backupPath, true);
                }
            }
        }


        public int Write_002(string filename)
        {
            // Saves the current SerializeVar and hands back whatever ObjectXMLSerializer.Save
            // returns, without checking it here.
            return ObjectXMLSerializer<GlobalObject_002.SerializeVarClass>.Save(SerializeVar, filename);
        }




    }
}
