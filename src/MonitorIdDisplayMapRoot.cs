/*
 * Serializable root object whose only content is a list of monitor-to-display map items.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AppManager
{
    [System.Serializable]
    public sealed class MonitorIdDisplayMapRoot
    {
        /// <summary>
        /// Starts as an empty list, so a newly built root never exposes a null Items.
        /// </summary>
        public List<MonitorIdDisplayMapItem> Items { get; set; } = new List<MonitorIdDisplayMapItem>();
    }
}
