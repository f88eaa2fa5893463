/*
 * Holds the program list for one slot and saves or loads it through ObjectXMLSerializer, mapping
 * the outcome to 0 or -1.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AppManager
{
    /// <summary>
    /// スロット毎の設定データ（Data\SystemData_&lt;N&gt;.xml）
    /// </summary>
    public class SystemData
    {
        /// <summary>
        /// リスト内のプログラム
        /// </summary>
        public List<ProcessInfo> ProcessList { get; set; } = new List<ProcessInfo>();

        /// <summary>
        /// ファイルが無いときも 0（リストはそのまま）、読めないときは -1
        /// </summary>
        public int Read(string path)
        {
            if (!File.Exists(path))
            {
                return 0;
            }
            SystemData data = ObjectXMLSerializer<SystemData>.Load(path);
            if (data == null)
            {
                return -1;
            }
            // The loaded list replaces the current one rather than being merged; when loading
            // fails with -1 the current list is kept.
            ProcessList = data.ProcessList;
            return 0;
        }

        /// <summary>
        /// 成功で 0、失敗で -1
        /// </summary>
        public int Write(string path)
        {
            return ObjectXMLSerializer<SystemData>.Save(this, path);
        }
    }
}
