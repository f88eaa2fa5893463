/*
 * Holds one listed program and its off-timer settings as serializable properties; both DateTime
 * fields default to the time of construction and OffTimeMin defaults to 1.
 */
using System;

namespace AppManager
{
    /// <summary>
    /// リスト内の１プログラム（ファイル名と OFF タイマーの設定）
    /// </summary>
    [Serializable]
    public class ProcessInfo
    {
        public string FileName { get; set; }
        public DateTime OffTime { get; set; } = DateTime.Now;
        public int OffTimeMin { get; set; } = 1;
        public bool EnableOffTimer { get; set; }
        public bool EnableOffTimerTime { get; set; }
        public bool EnableOffTimerTerm { get; set; }
        public DateTime OffTimeSetTime { get; set; } = DateTime.Now;
    }
}
