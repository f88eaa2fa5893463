/*
 * Keeps a saved table that maps a monitor ID to a display name, stored as XML under the
 * application's Data folder. Upsert holds one static lock while it loads the whole file, finds or
 * adds the entry by ID, and writes the whole table back. Because of that lock, callers in this
 * process cannot interleave a read and a write. A missing file gives an empty table, and any other
 * read failure surfaces as InvalidDataException.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace AppManager
{
    /// <summary>
    /// ディスプレイIDと表示名の対応表の1件。
    /// </summary>
    [Serializable]
    public sealed class MonitorIdDisplayMapItem
    {
        public string MonitorId { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// 対応表の保存・検索。
    /// </summary>
    internal static class MonitorIdDisplayMapStore
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Rebuilds the Data folder path on every call and stores it in the shared
        /// GlobalObject_002.DataPath. It also makes sure the folder exists before returning the
        /// file path.
        /// </summary>
        private static string GetPath()
        {
            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            /// <summary>
            /// 下記のパスが、確実に永続データの場所。
            /// </summary>
            return GlobalObject_002.DataPath + @"\MonitorIdDisplayMap.xml";
        }

        public static void Upsert(string monitorId, string displayName)
        {
            // A null or empty ID or name leaves the file untouched, because nothing is read or
            // written.
            if (string.IsNullOrEmpty(monitorId)) return;
            if (string.IsNullOrEmpty(displayName)) return;

            lock (_lock)
            {
                string path = GetPath();

                // An unreadable or corrupt file throws here, so it is never saved over with an
                // empty map.
                MonitorIdDisplayMapRoot root = LoadCore(path);

                // IDs match ignoring case, so "abc" and "ABC" update the same entry. If the file
                // holds duplicates, only the first match changes.
                MonitorIdDisplayMapItem item = root.Items.FirstOrDefault(x =>
                    string.Equals(x.MonitorId, monitorId, StringComparison.OrdinalIgnoreCase));

                if (item == null)
                {
                    item = new MonitorIdDisplayMapItem
                    {
                        MonitorId = monitorId,
                        DisplayName = displayName,
                        UpdatedAt = DateTime.Now
                    };
                    root.Items.Add(item);
                }
                else
                {
                    item.DisplayName = displayName;
                    item.UpdatedAt = DateTime.Now;
                }

                // Rewrites the entire table, including entries this call did not touch.
                SaveCore(path, root);
            }
        }

        private static MonitorIdDisplayMapRoot LoadCore(string path)
        {
            try
            {
                // Only a missing file yields an empty table. The catch below turns every other
                // failure, including deserializer errors, into InvalidDataException and keeps the
                // cause as the inner exception.
                if (!File.Exists(path)) return new MonitorIdDisplayMapRoot();

                using (FileStream fs = File.OpenRead(path))
                {
                    var serializer = new XmlSerializer(typeof(MonitorIdDisplayMapRoot));
                    return (MonitorIdDisplayMapRoot)serializer.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("対応表を読み込めません。", ex);
            }
        }

        private static void SaveCore(string path, MonitorIdDisplayMapRoot root)
        {
            // File.Create truncates any existing file before the new XML is written.
            using (FileStream fs = File.Create(path))
            {
                var serializer = new XmlSerializer(typeof(MonitorIdDisplayMapRoot));
                serializer.Serialize(fs, root);
            }
        }
    }
}
