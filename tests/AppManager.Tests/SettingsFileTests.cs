using System.IO;
using Xunit;

namespace AppManager.Tests
{
    public class SettingsFileTests
    {
        [Fact]
        public void Load_OfBrokenFile_GivesNull()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<SerializeVarClass><Setting_1_Name>");
            Assert.Null(ObjectXMLSerializer<GlobalObject_002.SerializeVarClass>.Load(file));
        }
    }
}
