/*
 * Keeps a history of desktop icon layouts in one XML file through XmlSerializer. Every query and
 * change loads the whole file into a DesktopLayoutHistoryRoot; a change edits its Items list and
 * writes the whole file back. Entries are matched by Id and trimmed per monitor group to the most
 * recently used, with LastUsedAt deciding both the sort order and which entries survive.
 */
namespace AppManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Id defaults to a fresh 32-hex-digit GUID, so each new entry gets its own key; SavedAt and
    /// LastUsedAt default to the local creation time.
    /// </summary>
    public sealed class DesktopLayoutEntry
    {
        public string Id { get; set; } = Guid.NewGuid().ToString("N");
        public string MonitorId { get; set; } = "";
        public string DeviceName { get; set; } = "";
        public DateTime SavedAt { get; set; } = DateTime.Now;
        public DateTime LastUsedAt { get; set; } = DateTime.Now;
        public string DisplayName { get; set; } = "";
        public List<DesktopIconPos> Icons { get; set; } = new List<DesktopIconPos>();
        public bool IsAllDisplays { get; set; }
        public List<DesktopLayoutPerDisplay> Displays { get; set; } = new List<DesktopLayoutPerDisplay>();
    }

    public sealed class DesktopLayoutPerDisplay
    {
        public string MonitorId { get; set; } = "";
        public string DeviceName { get; set; } = "";
        public List<DesktopIconPos> Icons { get; set; } = new List<DesktopIconPos>();
    }

    [Serializable]
    public class DesktopIconPos
    {
        public string Name { get; set; } = "";
        public string Identity { get; set; } = "";
        public int X { get; set; }
        public int Y { get; set; }

        /// <summary>
        /// NaN by default, so a stored position without relative values differs from one at 0,0.
        /// </summary>
        public float RelX { get; set; } = float.NaN;
        public float RelY { get; set; } = float.NaN;
    }

    public sealed class DesktopLayoutStore
    {
        public const string AllDisplaysKey = "__ALL__";

        private readonly string _filePath;

        public DesktopLayoutStore(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Any read or parse failure returns an empty history, unless throwOnError is set: the
        /// methods that save what they loaded pass it, so an unreadable history is never replaced
        /// by an empty one.
        /// </summary>
        public DesktopLayoutHistoryRoot Load(bool throwOnError = false)
        {
            try
            {
                if (!File.Exists(_filePath))
                    return new DesktopLayoutHistoryRoot();

                using (FileStream fs = File.OpenRead(_filePath))
                {
                    var ser = new XmlSerializer(typeof(DesktopLayoutHistoryRoot));
                    return (DesktopLayoutHistoryRoot)ser.Deserialize(fs);
                }
            }
            catch
            {
                if (throwOnError) throw;
                return new DesktopLayoutHistoryRoot();
            }
        }

        /// <summary>
        /// Truncates and rewrites the file in place. Path.GetDirectoryName gives an empty string
        /// for a bare file name, which CreateDirectory rejects, so _filePath needs a directory part
        /// here, unlike AddBackupStrict_UserFunc, which resolves the full path first.
        /// </summary>
        public void Save(DesktopLayoutHistoryRoot root)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            using (FileStream fs = File.Create(_filePath))
            {
                var ser = new XmlSerializer(typeof(DesktopLayoutHistoryRoot));
                ser.Serialize(fs, root);
            }
        }

        /// <summary>
        /// Exact monitor id match ignoring case, most recently used first; an unreadable file gives
        /// an empty list.
        /// </summary>
        public List<DesktopLayoutEntry> GetByMonitor(string monitorId)
        {
            var root = Load();
            return root.Items
                .Where(x => string.Equals(x.MonitorId, monitorId, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => x.LastUsedAt)
                .ToList();
        }

        /// <summary>
        /// Like GetByMonitor, but it groups ids that MonitorKeyUtil.AreSamePhysicalMonitorId treats
        /// as the same monitor.
        /// </summary>
        public List<DesktopLayoutEntry> GetByEquivalentMonitor(string monitorId)
        {
            var root = Load();
            return root.Items
                .Where(x => MonitorKeyUtil.AreSamePhysicalMonitorId(x.MonitorId, monitorId))
                .OrderByDescending(x => x.LastUsedAt)
                .ToList();
        }

        public DesktopLayoutEntry AddOrInsert(DesktopLayoutEntry entry, int maxPerMonitor = 15)
        {
            var root = Load(true);

            // Removing by Id first turns a re-add into a replace, so each Id appears once.
            root.Items.RemoveAll(x => x.Id == entry.Id);
            root.Items.Add(entry);

            var samePhysical = root.Items
                .Where(x => MonitorKeyUtil.AreSamePhysicalMonitorId(x.MonitorId, entry.MonitorId))
                .OrderByDescending(x => x.LastUsedAt)
                .ToList();

            // Example: with 15 stored for the monitor group and one more added, the entry with the
            // oldest LastUsedAt is dropped. That can be the passed entry itself, which is still
            // returned.
            if (samePhysical.Count > maxPerMonitor)
            {
                var remove = samePhysical.Skip(maxPerMonitor).Select(x => x.Id).ToHashSet();
                root.Items.RemoveAll(x => remove.Contains(x.Id));
            }

            Save(root);
            return entry;
        }

        /// <summary>
        /// Unlike Load, any read or parse error propagates, and a null root or list raises
        /// InvalidDataException, so a damaged history is not written over.
        /// </summary>
        public void AddBackupStrict_UserFunc(DesktopLayoutEntry entry)
        {
            DesktopLayoutHistoryRoot root;

            var serializer = new XmlSerializer(typeof(DesktopLayoutHistoryRoot));

            if (File.Exists(_filePath))
            {
                using (var fs = File.OpenRead(_filePath))
                {
                    root = (DesktopLayoutHistoryRoot)serializer.Deserialize(fs);
                }
            }
            else
            {
                root = new DesktopLayoutHistoryRoot();
            }

            if (root == null || root.Items == null)
                throw new InvalidDataException("保存履歴を読み込めません。");

            root.Items.RemoveAll(x => x.Id == entry.Id);
            root.Items.Add(entry);

            var allDisplays = root.Items
                .Where(x => string.Equals(x.MonitorId, DesktopLayoutStore.AllDisplaysKey, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => x.LastUsedAt)
                .ToList();

            // The cap of 15 applies only to all-displays entries, whatever monitor the passed
            // entry has.
            var removeIds = new HashSet<string>(allDisplays.Skip(15).Select(x => x.Id));
            root.Items.RemoveAll(x => removeIds.Contains(x.Id));

            string fullPath = Path.GetFullPath(_filePath);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));

            // A unique temporary name in the same directory keeps the write on the same volume for
            // File.Replace and File.Move; CreateNew fails rather than overwrite an existing file.
            string tmpPath = fullPath + "." + Guid.NewGuid().ToString("N") + ".tmp";

            try
            {
                using (var fs = new FileStream(tmpPath, FileMode.CreateNew, FileAccess.Write))
                {
                    serializer.Serialize(fs, root);
                    // Flush(true) forces the data to disk before the swap, so the file swapped in
                    // is fully written.
                    fs.Flush(true);
                }

                if (File.Exists(fullPath))
                {
                    // Replaces the existing file without keeping a backup copy; File.Move covers
                    // the first save.
                    File.Replace(tmpPath, fullPath, null);
                }
                else
                {
                    File.Move(tmpPath, fullPath);
                }
            }
            finally
            {
                // After a successful swap the temporary file no longer exists; after a failure it
                // is deleted here, and errors from that deletion are ignored.
                try { if (File.Exists(tmpPath)) File.Delete(tmpPath); } catch { }
            }
        }

        public void Delete(string layoutId)
        {
            var root = Load(true);
            root.Items.RemoveAll(x => x.Id == layoutId);
            Save(root);
        }

        public void TouchUsed(string layoutId)
        {
            var root = Load(true);
            var item = root.Items.FirstOrDefault(x => x.Id == layoutId);
            // An unknown Id writes nothing.
            if (item == null) return;
            // A newer LastUsedAt moves the entry to the front of the lookups and keeps it through
            // the next trim.
            item.LastUsedAt = DateTime.Now;
            Save(root);
        }

        public DesktopLayoutEntry Find(string layoutId)
        {
            // Returns null when the Id is absent or the file cannot be read.
            var root = Load();
            return root.Items.FirstOrDefault(x => x.Id == layoutId);
        }
    }
}
