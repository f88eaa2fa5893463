/*
 * Holds one display's Screen object together with its numbering and hardware identification
 * strings, as a plain property bag with no behaviour.
 */
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// 表示装置１台分の識別情報（MonitorKeyUtil が作る）
    /// </summary>
    public class DisplayIdentificationInfo
    {
        /// <summary>
        /// FormDisplayMap reads Bounds and DeviceName from this, so entries passed to it need a
        /// non-null Screen.
        /// </summary>
        public Screen Screen { get; set; }
        public int AppArrayIndex { get; set; }
        public string DeviceName { get; set; }
        /// <summary>UI 表示用番号（欠番なしに詰めた番号）</summary>
        public int IdentificationNumber { get; set; }
        public int SkippedNumberCount { get; set; }
        /// <summary>Windows のディスプレイ番号</summary>
        public int CurrentDeviceNumber { get; set; }
        public string StableMonitorId { get; set; }
        public string ManufacturerName { get; set; }
        public string ManufacturerCode { get; set; }
        public string ModelToken { get; set; }
        public string SerialNumber { get; set; }
        public string RawSerialIdentity { get; set; }
        public string PnpInstanceId { get; set; }
        public string DeviceInterfaceName { get; set; }
    }
}
