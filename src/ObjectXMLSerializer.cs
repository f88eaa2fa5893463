/*
 * Generic XML persistence that turns every failure into a return value: Load gives null and Save
 * gives -1, and both write the path and exception message to the console.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace AppManager
{
    /// <summary>
    /// XmlSerializer で T を保存・読込する。ルート要素はクラス名。
    /// </summary>
    public static class ObjectXMLSerializer<T> where T : class
    {
        /// <summary>
        /// 読めないときは null（例外は投げない）
        /// </summary>
        public static T Load(string path)
        {
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // Deserialize also throws on malformed XML or a root element that does not
                    // match T, and the catch turns that into null just as for a missing file.
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ObjectXMLSerializer.Load: " + path + " : " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 成功で 0、失敗で -1
        /// </summary>
        public static int Save(T obj, string path)
        {
            try
            {
                // Passing false to UTF8Encoding writes no byte order mark, and append false
                // overwrites any existing file.
                using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, obj);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ObjectXMLSerializer.Save: " + path + " : " + ex.Message);
                return -1;
            }
        }
    }
}
