using System.IO;
using Xunit;

namespace AppManager.Tests
{
    public class SettingsFileTests
    {
        [Fact]
        public void WriteAndBackupThenRead_KeepsJapaneseValue()
        {
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + "\\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            string file = GlobalObject_002.DataPath + "\\SystemData_Main.xml";
            var g = GlobalObject_002.Instance;
            g.SerializeVar.Setting_1_Name = "朝の設定";
            g.Write_and_Backup_002(file, true);

            g.SerializeVar = new GlobalObject_002.SerializeVarClass();
            Assert.Equal(0, g.Read_002(file));
            Assert.Equal("朝の設定", g.SerializeVar.Setting_1_Name);
        }

        [Fact]
        public void Load_OfBrokenFile_GivesNull()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<SerializeVarClass><Setting_1_Name>");
            Assert.Null(ObjectXMLSerializer<GlobalObject_002.SerializeVarClass>.Load(file));
        }
    }
}
