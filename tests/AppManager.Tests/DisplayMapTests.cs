/*
 * Checks the per-screen display map windows and the store that maps monitor ids to display names.
 * The map test opens maps from a host form and reads their private _screen and _entries fields by
 * reflection, and it expects a two-screen setup. The store tests reach the store's Upsert by name
 * through reflection. They read or corrupt its XML file in the program's Data folder and delete it
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

namespace AppManager.Tests
{
    public class DisplayMapTests
    {
        [Fact]
        public void ShowAll_OpensOneMapPerScreenWithAllEntries_AndCloseAllClosesThem()
        {
            using (var host = new Form())
            {
                // Reading Handle forces the host's window to be created before ShowAll uses the
                // host.
                _ = host.Handle;
                DisplayMapManager.ShowAll(host);
                BlackScreenTests.Pump(50);

                var maps = Application.OpenForms.OfType<FormDisplayMap>().Where(f => f.Visible).ToArray();
                Assert.Equal(2, maps.Length);
                var screenField = typeof(FormDisplayMap).GetField("_screen", BindingFlags.NonPublic | BindingFlags.Instance);
                // Distinct device names show that the two maps sit on different screens; each map
                // must also list both screens' entries.
                Assert.Equal(2, maps.Select(m => ((Screen)screenField.GetValue(m)).DeviceName).Distinct().Count());
                var field = typeof(FormDisplayMap).GetField("_entries", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.All(maps, m => Assert.Equal(2, ((DisplayIdentificationInfo[])field.GetValue(m)).Length));

                DisplayMapManager.CloseAll();
                BlackScreenTests.Pump(50);
                // After CloseAll, no map form remains open at all, hidden or not.
                Assert.Empty(Application.OpenForms.OfType<FormDisplayMap>());
            }
        }

        [Fact]
        public void Upsert_TwiceForOneMonitor_KeepsOneEntryWithNewerName()
        {
            var upsert = typeof(FormMain).Assembly.GetType("AppManager.MonitorIdDisplayMapStore").GetMethod("Upsert");
            // A fresh GUID keeps the id from matching entries left by other runs.
            string id = "MONITOR-ID-V2:" + Guid.NewGuid();
            upsert.Invoke(null, new object[] { id, "左のモニター" });
            // The second call passes the lower-case id, so a single entry with the newer name
            // means ids are matched without regard to case.
            upsert.Invoke(null, new object[] { id.ToLowerInvariant(), "右のモニター" });

            string path = AppTool.GetRootFolder() + "\\Data\\MonitorIdDisplayMap.xml";
            MonitorIdDisplayMapRoot root;
            using (var fs = File.OpenRead(path))
            {
                root = (MonitorIdDisplayMapRoot)new XmlSerializer(typeof(MonitorIdDisplayMapRoot)).Deserialize(fs);
            }
            // The map file is deleted before the assertion, so it is removed even when the check
            // fails.
            File.Delete(path);
            Assert.Equal("右のモニター", Assert.Single(root.Items, x => string.Equals(x.MonitorId, id, StringComparison.OrdinalIgnoreCase)).DisplayName);
        }

        [Fact]
        public void Upsert_OnUnreadableMap_LeavesTheFile()
        {
            var upsert = typeof(FormMain).Assembly.GetType("AppManager.MonitorIdDisplayMapStore").GetMethod("Upsert");
            string path = AppTool.GetRootFolder() + "\\Data\\MonitorIdDisplayMap.xml";
            File.WriteAllText(path, "<壊れた");
            // Reflection wraps the invoked method's exception, so any exception type is accepted.
            Assert.ThrowsAny<Exception>(() => upsert.Invoke(null, new object[] { "ID", "左のモニター" }));
            string kept = File.ReadAllText(path);
            File.Delete(path);
            Assert.Equal("<壊れた", kept);
        }
    }
}
