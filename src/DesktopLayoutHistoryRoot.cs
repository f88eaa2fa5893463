/*
 * Wraps a list of desktop layout entries in one serializable root object.
 */
using System;
using System.Collections.Generic;

namespace AppManager
{
    [Serializable]
    public class DesktopLayoutHistoryRoot
    {
        /// <summary>
        /// Starts empty, but the public setter lets callers replace it.
        /// </summary>
        public List<DesktopLayoutEntry> Items { get; set; } = new List<DesktopLayoutEntry>();
    }
}
