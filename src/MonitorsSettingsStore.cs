/*
 * Reads and writes one settings object as XML at a path fixed when the store is built; Load and
 * Save share only that path and open the file afresh on each call.
 */
using System.IO;
using System.Xml.Serialization;

namespace AppManager
{
    /// <summary>
    /// 操作パネル設定（Data\MonitorsSettings.xml）の読み書き
    /// </summary>
    public class MonitorsSettingsStore
    {
        private readonly string _path;

        public MonitorsSettingsStore(string path)
        {
            _path = path;
        }

        /// <summary>
        /// ファイルがなければ空の設定を返す（null は返さない）
        /// </summary>
        public MonitorsSettings Load()
        {
            // A missing file is not an error and yields a fresh object, but an existing file with
            // malformed XML lets the serializer's exception escape to the caller.
            if (!File.Exists(_path)) { return new MonitorsSettings(); }
            using (var fs = new FileStream(_path, FileMode.Open, FileAccess.Read))
            {
                var settings = (MonitorsSettings)new XmlSerializer(typeof(MonitorsSettings)).Deserialize(fs);
                // A file whose profile list is absent deserializes with Profiles null, so it is
                // replaced here to let callers iterate without a null check.
                if (settings.Profiles == null) { settings.Profiles = new System.Collections.Generic.List<MonitorProfile>(); }
                return settings;
            }
        }

        public void Save(MonitorsSettings settings)
        {
            // The folder is created first because FileMode.Create makes the file but not the
            // directories above it.
            FileManager.CheckExistDirectoryAndCreate(Path.GetDirectoryName(_path));
            using (var fs = new FileStream(_path, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(MonitorsSettings)).Serialize(fs, settings);
            }
        }
    }
}
