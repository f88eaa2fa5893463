/*
 * Tests the numbered SystemData settings slots, the dialog that copies between them, the settings
 * file with its backup, and one alarm dialog action. Each slot is an XML file named
 * SystemData_n.xml in the Data folder. WriteSlot stores a single process whose file name marks the
 * slot, so ReadSlot can tell which slot's content a file holds. Dialog handlers and radio buttons
 * are private and are reached by reflection. Tests that change GlobalObject_002's settings reset
 * SerializeVar to a new instance in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class SettingsSlotsTests
    {
        /// <summary>
        /// Slot("") names SystemData_.xml, the file that the no-destination test checks is not
        /// created.
        /// </summary>
        static string Slot(string n) => AppTool.GetRootFolder() + "\\Data\\SystemData_" + n + ".xml";

        static void WriteSlot(string n, string fileName)
        {
            // The Data folder is created first, so the write has somewhere to go on a clean run.
            FileManager.CheckExistDirectoryAndCreate(AppTool.GetRootFolder() + "\\Data");
            var d = new SystemData { ProcessList = new List<ProcessInfo> { new ProcessInfo { FileName = fileName } } };
            d.Write(Slot(n));
        }

        static string ReadSlot(string n)
        {
            var d = new SystemData();
            // Read returns 0 on success, and this is asserted before the file name is taken.
            Assert.Equal(0, d.Read(Slot(n)));
            return d.ProcessList[0].FileName;
        }

        static void Click(CopySystemDataFile dlg, string handler, params string[] radios)
        {
            dlg.Show();
            Application.DoEvents();
            foreach (var r in radios)
                ((RadioButton)typeof(CopySystemDataFile).GetField(r, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg)).Checked = true;
            typeof(CopySystemDataFile).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void CopyDialog_Slot2ToSlot1_MakesSlot1EqualSlot2()
        {
            WriteSlot("1", "one.exe");
            WriteSlot("2", "two.exe");
            using (var dlg = new CopySystemDataFile())
                Click(dlg, "btnYes_Click", "radioButton2_Setting", "radioButton1_Setting_CopyTo");
            Assert.Equal(File.ReadAllText(Slot("2")), File.ReadAllText(Slot("1")));
        }

        [Fact]
        public void CopyDialog_NoDestinationChosen_WritesNoFile()
        {
            WriteSlot("2", "two.exe");
            // Removing any earlier file means only a write by this run could make it exist.
            File.Delete(Slot(""));
            using (var dlg = new CopySystemDataFile())
                Click(dlg, "btnYes_Click", "radioButton2_Setting");
            Assert.False(File.Exists(Slot("")));
        }

        [Fact]
        public void RestoreAtStartup_CopiesSlot0IntoCurrentSlot()
        {
            WriteSlot("0", "start.exe");
            WriteSlot("3", "three.exe");
            // Slot 3 is current, so the No button should copy the slot 0 startup settings into it.
            GlobalObject_002.Instance.SerializeVar.Select_Setting_Num = "3";
            try
            {
                using (var dlg = new CopySystemDataFile())
                    Click(dlg, "btnNo_Click");
                Assert.Equal("start.exe", ReadSlot("3"));
            }
            finally
            {
                GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
            }
        }

        [Fact]
        public void Write002WithoutBackup_SurvivesNextRead()
        {
            string file = BrightnessTests.SettingsFile();
            var g = GlobalObject_002.Instance;
            try
            {
                g.SerializeVar.Setting_2_Name = "古い値";
                // The first write also makes a backup holding the old value; the second write
                // updates the main file only.
                g.Write_and_Backup_002(file, true);
                g.SerializeVar.Setting_2_Name = "新しい値";
                g.Write_002(file);

                g.SerializeVar = new GlobalObject_002.SerializeVarClass();
                // Reading returns 0 and the new value, so a main file newer than its backup is
                // used as it is.
                Assert.Equal(0, g.Read_002(file));
                Assert.Equal("新しい値", g.SerializeVar.Setting_2_Name);
            }
            finally
            {
                g.SerializeVar = new GlobalObject_002.SerializeVarClass();
            }
        }

        [Fact]
        public void EmptyMainFile_IsRestoredFromBackup()
        {
            string file = BrightnessTests.SettingsFile();
            var g = GlobalObject_002.Instance;
            try
            {
                g.SerializeVar.Setting_3_Name = "控えの値";
                g.Write_and_Backup_002(file, true);
                // Emptying the main file after the backup forces Read_002 to take the backup's
                // value.
                File.WriteAllText(file, "");

                g.SerializeVar = new GlobalObject_002.SerializeVarClass();
                Assert.Equal(0, g.Read_002(file));
                Assert.Equal("控えの値", g.SerializeVar.Setting_3_Name);
            }
            finally
            {
                g.SerializeVar = new GlobalObject_002.SerializeVarClass();
            }
        }

        [Fact]
        public void Start_OnEmptyMainFileWithoutBackup_GivesDefaults()
        {
            string file = BrightnessTests.SettingsFile();
            // The backup is removed and the main file emptied, so no saved settings can be read.
            File.Delete(GlobalObject_002.DataPath + "\\0_SystemData_Main.xml");
            File.WriteAllText(file, "");
            GlobalObject_002.Instance.SerializeVar.Select_Setting_Num = "3";
            using (var main = new FormMain())
            {
                try
                {
                    // OnLoad is invoked directly without showing the form, and Select_Setting_Num
                    // must fall back from 3 to the default value.
                    typeof(Form).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { EventArgs.Empty });
                    Assert.Equal(new GlobalObject_002.SerializeVarClass().Select_Setting_Num, GlobalObject_002.Instance.SerializeVar.Select_Setting_Num);
                }
                finally
                {
                    File.Delete(file);
                    GlobalObject_002.Instance.SerializeVar = new GlobalObject_002.SerializeVarClass();
                }
            }
        }

        [Fact]
        public void AlarmDialog_SetCurrentTime_TicksTimeAndSavesTodaysTime()
        {
            // The entry starts five hours in the past, with term mode on.
            var info = new ProcessInfo { FileName = "/nonexistent/a.exe", OffTime = DateTime.Now.AddHours(-5), EnableOffTimerTerm = true };
            using (var dlg = new FormOnTimerSetting(info))
            {
                dlg.Show();
                Application.DoEvents();
                // Setting the current time and pressing OK should switch the entry to time mode,
                // turn term mode off and put OffTime at now, within two minutes.
                typeof(FormOnTimerSetting).GetMethod("btnSetSetTime_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
                typeof(FormOnTimerSetting).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
            }
            Assert.True(info.EnableOffTimerTime);
            Assert.False(info.EnableOffTimerTerm);
            Assert.InRange((DateTime.Now - info.OffTime).TotalSeconds, 0, 120);
        }
    }
}
