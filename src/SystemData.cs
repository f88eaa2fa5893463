using System;
using System.IO;

namespace AppManager
{
    /// <summary>
    /// スロット毎の設定データ（Data\SystemData_&lt;N&gt;.xml）
    /// </summary>
    public class SystemData
    {
        /// <summary>
        /// ファイルが無いときも 0、読めないときは -1
        /// </summary>
        public int Read(string path)
        {
            if (!File.Exists(path))
            {
                return 0;
            }
            return ObjectXMLSerializer<SystemData>.Load(path) == null ? -1 : 0;
        }
    }
}
