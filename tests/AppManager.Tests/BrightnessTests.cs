/*
 * Checks the brightness options window, the quick brightness window, the hot key and protection
 * start and end against the level read back from a BrightnessController. Settings live in the
 * shared GlobalObject_002 instance and the SystemData_Main.xml file; tests that change them reset
 * or replace the instance afterward so later tests start from defaults. Buttons are pressed with
 * PerformClick followed by DoEvents so handlers finish before the monitor is read.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class BrightnessTests
    {
        /// <summary>
        /// Points DataPath at the Data folder under the root folder, creating it when absent, and
        /// returns the main settings file path inside it.
        /// </summary>
        internal static string SettingsFile()
        {
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            return GlobalObject_002.DataPath + "\\SystemData_Main.xml";
        }

        static void ResetSettings()
        {
            // Replaces the shared values with defaults and writes them to the settings file, so
            // the next test reads defaults from either.
            GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
            GlobalObject_002.Instance.Write_and_Backup_002(SettingsFile(), true);
        }

        static void Click(Form form, string name)
        {
            ((Button)form.Controls.Find(name, true)[0]).PerformClick();
            Application.DoEvents();
        }

        static int Monitor() => new BrightnessController().GetBrightness();

        [Fact]
        public void OptionSave_BelowFloors_StoresFloorsAndWritesFile()
        {
            var v = GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
            v.BrightnessSetFLG = true;
            v.BrightnessSet_Before = 3;
            v.BrightnessSet_After = 5;
            v.BrightnessSet_END = 10;
            GlobalObject_002.Instance.Write_and_Backup_002(SettingsFile(), true);
            var form = CustomOption_Brightness.Instance;
            try
            {
                form.Show();
                Application.DoEvents();
                Click(form, "btnOK");

                // The shared values are reset before reading, so the assertion can only pass if
                // the file itself holds them.
                GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
                GlobalObject_002.Instance.Read_002(SettingsFile());
                v = GlobalObject_002.Instance.SerializeVar;
                // Values 3, 5 and 10 saved through OK come back as 8, 20 and 20: each one below
                // its floor is raised to that floor before the file is written.
                Assert.Equal(new[] { 8, 20, 20 }, new[] { v.BrightnessSet_Before, v.BrightnessSet_After, v.BrightnessSet_END });
            }
            finally
            {
                form.Dispose();
                ResetSettings();
            }
        }

        [Fact]
        public void OptionCancel_PutsBackBrightnessReadAtLoad()
        {
            ResetSettings();
            // 37 is applied before the window is shown, so it is the level the window reads at
            // load.
            new BrightnessController().SetBrightness(37);
            var form = CustomOption_Brightness.Instance;
            try
            {
                form.Show();
                Application.DoEvents();
                ((NumericUpDown)form.Controls.Find("CurBrightness_002", true)[0]).Value = 60;
                // Changing the numeric box applies the level to the monitor at once, before any
                // button is pressed.
                Assert.Equal(60, Monitor());
                Click(form, "btnCancel");
                Assert.Equal(37, Monitor());
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void QuickWindow_25Button_ThenRestore_PutsBackLevelFound()
        {
            ResetSettings();
            new BrightnessController().SetBrightness(42);
            var form = CustomTemp_Brightness.Instance;
            try
            {
                form.Show();
                Application.DoEvents();
                Click(form, "button_025");
                Assert.Equal(25, Monitor());
                // Cancel must put back the 42 that was current when the window opened, not leave
                // the 25 applied by the button.
                Click(form, "buttonCancel");
                Assert.Equal(42, Monitor());
            }
            finally
            {
                form.Close();
                form.Dispose();
            }
        }

        [Fact]
        public void HotKeyTwice_ShowsQuickWindow()
        {
            ResetSettings();
            var main = new FormMain();
            try
            {
                // WndProc is protected and is called through reflection with a WM_HOTKEY (0x0312)
                // message whose wParam id is 1.
                var hotkey = Message.Create(main.Handle, 0x0312, (IntPtr)1, IntPtr.Zero);
                var wndProc = typeof(FormMain).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                wndProc.Invoke(main, new object[] { hotkey });
                // A single press must leave the quick window hidden; only the second press shows
                // it, after DoEvents lets the show finish.
                Assert.False(CustomTemp_Brightness.Instance.Visible);
                wndProc.Invoke(main, new object[] { hotkey });
                Application.DoEvents();
                Assert.True(CustomTemp_Brightness.Instance.Visible);
            }
            finally
            {
                CustomTemp_Brightness.Instance.Close();
                CustomTemp_Brightness.Instance.Dispose();
                main.Dispose();
            }
        }

        [Fact]
        public void ProtectionStartAndEnd_WithFlagOn_SetBeforeThenAfter()
        {
            var v = GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
            v.BrightnessSetFLG = true;
            // The values are set only in memory: starting protection is expected to apply Before
            // (12) and dismissing to apply After (33).
            v.BrightnessSet_Before = 12;
            v.BrightnessSet_After = 33;
            using (var main = new FormMain())
            {
                main.StartAllBlackForms_UserFunc();
                BlackScreenTests.Pump(100);
                Assert.Equal(12, Monitor());
                main.DismissAllBlackFormsByUser_UserFunc();
                BlackScreenTests.Pump(100);
                Assert.Equal(33, Monitor());
            }
            BlackScreenTests.CloseAll();
            GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
        }

        [Fact]
        public void ProtectionStart_With15Option_Gives15WhileTaskBarShown_BeforeWhileAutoHidden()
        {
            ResetSettings();
            using (var main = new FormMain())
            {
                main.Show();
                Application.DoEvents();
                var v = GlobalObject_002.Instance.SerializeVar;
                v.BrightnessSetFLG = true;
                v.BrightnessSet_Before = 12;
                v.BrightnessUP_When_TaskBarShow = true;
                // The check box is found by its Japanese label among the controls of the main
                // form's first child container.
                var autoHide = main.Controls[0].Controls.OfType<CheckBox>().First(c => c.Text == "タスクバーを自動的に隠す");
                // Each pair is auto-hide state and expected level: with the task bar shown the
                // option gives 15 instead of Before's 12, and when auto-hidden it gives 12.
                foreach (var (hidden, expected) in new[] { (false, 15), (true, 12) })
                {
                    // Setting the opposite value first ensures the second assignment changes
                    // Checked, so CheckedChanged fires even when the box already held the target.
                    autoHide.Checked = !hidden;
                    autoHide.Checked = hidden;
                    main.StartAllBlackForms_UserFunc();
                    BlackScreenTests.Pump(100);
                    Assert.Equal(expected, Monitor());
                    main.DismissAllBlackFormsByUser_UserFunc();
                    BlackScreenTests.Pump(100);
                }
                main.Close();
            }
            BlackScreenTests.CloseAll();
            ResetSettings();
        }

        [Fact]
        public void CustomNumericUpDown_RaisesUpButtonClickedOncePerUpButton()
        {
            using (var updown = new CustomNumericUpDown())
            {
                int count = 0;
                updown.UpButtonClicked += (s, e) => count++;
                // UpButton must raise UpButtonClicked exactly once and step Value from its default
                // 0 to 1 by the default increment.
                updown.UpButton();
                Assert.Equal(1, count);
                Assert.Equal(1, updown.Value);
            }
        }
    }
}
