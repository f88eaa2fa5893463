/*
 * Serializable data holders for panel placement settings: each profile pairs a string key with
 * offsets, size and two flags, and the settings object holds profiles in a list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AppManager
{
    [Serializable]
    public class MonitorProfile
    {
        public string MonitorKey;
        /// <summary>
        /// These initializers supply the defaults a new profile starts with.
        /// </summary>
        public int PanelOffsetX = 20;
        public int PanelOffsetY = 20;
        public int PanelWidth = 220;
        public int PanelHeight = 120;
        public bool PanelEnabled = true;
        public bool PanelTopMost = true;
    }

    [Serializable]
    public class MonitorsSettings
    {
        /// <summary>
        /// Initialized here so a newly constructed settings object starts with an empty, non-null
        /// list.
        /// </summary>
        public List<MonitorProfile> Profiles = new List<MonitorProfile>();
    }
}
