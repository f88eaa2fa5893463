/*
 * Builds identities for the monitors behind Windows screens. For each Screen it finds the attached
 * monitor with EnumDisplayDevices, turns the monitor's interface path into a PnP instance ID, and
 * reads a serial from WMI WmiMonitorID or from the registry EDID. It hashes these into
 * "MONITOR-ID-V2:" IDs made of S: (serial), I: (instance) or F: (device-name fallback) components.
 * EnsureStableMonitorIdCache_UserFunc rebuilds shared static dictionaries when a signature of the
 * current devices changes. Every read and swap of that shared state happens under
 * _stableIdCacheLock, while the WMI and registry queries run outside it. AreSamePhysicalMonitorId
 * compares IDs by component, and RefreshStableMonitorIdentityCache_UserFunc empties every cache so
 * the next call rebuilds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace AppManager
{
    /// <summary>
    /// モニター一意キー生成ユーティリティ。
    /// ターゲット: .NET Framework 4.7.2 以降 (C# 7.3)
    /// </summary>
    public static class MonitorKeyUtil
    {
        /// <summary>
        /// Marks IDs built by this class. IsStableMonitorId and GetStableIdComponent_UserFunc
        /// depend on it, and F: fallback IDs carry it too, so a prefix check alone does not tell
        /// hardware-based IDs from device-name ones.
        /// </summary>
        private const string StableMonitorIdPrefix = "MONITOR-ID-V2:";
        /// <summary>
        /// Passed as dwFlags so that EnumDisplayDevices fills DeviceID with the device interface
        /// path (\\?\DISPLAY#...#{guid}), which ConvertMonitorInterfacePathToInstanceId_UserFunc
        /// expects.
        /// </summary>
        private const uint EDD_GET_DEVICE_INTERFACE_NAME = 0x00000001;
        /// <summary>
        /// StateFlags bit tested in TryGetMonitorDisplayDevice_UserFunc to pick the first active
        /// monitor on an adapter.
        /// </summary>
        private const int DISPLAY_DEVICE_ACTIVE = 0x00000001;

        /// <summary>
        /// Sequential Unicode layout matching the Win32 wide-character structure, with fixed-size
        /// inline character arrays. cb must be set to the marshaled size before every call, or the
        /// API rejects the buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        /// <summary>
        /// When lpDevice is an adapter name such as \\.\DISPLAY1, iDevNum walks the monitors on
        /// that adapter. The call returns false once the index passes the last one, which ends the
        /// enumeration loop.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// Maps Screen.DeviceName to the info from the last rebuild, case-insensitively. Rebuilds
        /// replace the whole dictionary under the lock. GetCurrentDisplayIdentificationInfos also
        /// writes Screen and AppArrayIndex onto the cached objects.
        /// </summary>
        private static Dictionary<string, DisplayIdentificationInfo> _runtimeInfoByDeviceName =
            new Dictionary<string, DisplayIdentificationInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 現在接続中の表示装置を、Windows が現在認識している配列順（0, 1, 2 ...）のまま返す。
        /// </summary>
        public static DisplayIdentificationInfo[] GetCurrentDisplayIdentificationInfos()
        {
            // The rebuild check runs first so that the lookups below see the current layout. It
            // takes the lock itself, so it has to be called before the lock below is entered.
            EnsureStableMonitorIdCache_UserFunc();

            Screen[] screens = Screen.AllScreens;
            List<DisplayIdentificationInfo> infos = new List<DisplayIdentificationInfo>();

            // Walks Screen.AllScreens in Windows order. A screen with no cache entry, for example
            // one attached after the rebuild above, is left out instead of being added with empty
            // data.
            lock (_stableIdCacheLock)
            {
                for (int i = 0; i < screens.Length; i++)
                {
                    DisplayIdentificationInfo info;
                    if (_runtimeInfoByDeviceName.TryGetValue(screens[i].DeviceName, out info))
                    {
                        // Mutates the cached object, so the returned array shares instances with
                        // the cache and with arrays returned by earlier calls.
                        info.Screen = screens[i];
                        info.AppArrayIndex = i;

                        // Keeps only the first screen per device name, so two Screen objects
                        // reporting the same name cannot produce duplicate rows.
                        if (!infos.Any(x => string.Equals(x.DeviceName, info.DeviceName, StringComparison.OrdinalIgnoreCase)))
                        {
                            infos.Add(info);
                        }
                    }
                }
            }

            // UI 表示用番号は保存やソートに使わず、毎回欠番なしへ詰め直す。
            // 例: 0番と2番が存在し1番がない → 0番と1番として表示する。
            ApplyCompactIdentificationNumbers_UserFunc(infos);

            return infos.ToArray();
        }

        /// <summary>
        /// 取得順を保つ UI 表示用の番号を再採番する。
        /// 例: WindowsNumber 0番 + 2番、1番なし → 0番 + 1番として表示する。
        /// </summary>
        internal static void ApplyCompactIdentificationNumbers_UserFunc(IList<DisplayIdentificationInfo> infos)
        {
            // Reset first, so an entry without a positive CurrentDeviceNumber ends with
            // IdentificationNumber -1 and is left unnumbered.
            foreach (DisplayIdentificationInfo info in infos)
            {
                info.IdentificationNumber = -1;
                info.SkippedNumberCount = 0;
            }

            int previousWindowsNumber = 0;
            int skippedBeforeCurrentGap = 0;

            // Groups are visited in ascending Windows number, not in list order, and the list
            // order itself is never changed. Trace for numbers 1 and 3: group 1 has gap 0, so its
            // ID is 1; group 3 has gap 3-1-1=1, so skipped becomes 1 and its ID is 2. Entries
            // sharing one number get the same ID.
            var groups = infos.Where(x => x.CurrentDeviceNumber > 0).GroupBy(x => x.CurrentDeviceNumber).OrderBy(x => x.Key);
            foreach (var group in groups)
            {
                int windowsNumber = group.Key;
                // The gap is measured from the previous present number, starting at 0. A first
                // number of 2 therefore already counts one skipped number.
                int gapCount = windowsNumber - previousWindowsNumber - 1;
                skippedBeforeCurrentGap += gapCount;

                foreach (DisplayIdentificationInfo info in group)
                {
                    info.SkippedNumberCount = skippedBeforeCurrentGap;
                    info.IdentificationNumber = windowsNumber - skippedBeforeCurrentGap;
                }

                previousWindowsNumber = windowsNumber;
            }
        }

        /// <summary>
        /// Strips backslashes and dots, so "\\.\DISPLAY1" becomes "DISPLAY1" and null becomes
        /// "UNKNOWN". The key follows Windows' current numbering, not the physical monitor.
        /// </summary>
        public static string GetKey(Screen s)
        {
            return (s?.DeviceName ?? "UNKNOWN").Replace("\\", "").Replace(".", "");
        }

        /// <summary>
        /// screen.DeviceName から Windows のディスプレイ番号を抽出する。
        /// 例: \\.\DISPLAY1 → 1, \\.\DISPLAY3 → 3
        /// 取得できない場合は -1。
        /// </summary>
        public static int GetWindowsDisplayNumber(Screen screen)
        {
            return GetWindowsDisplayNumber(screen?.DeviceName);
        }

        /// <summary>
        /// Reads the run of trailing digits: "\\.\DISPLAY12" gives "12" and then 12. A name without
        /// trailing digits, a value of 0, or a digit run too long for int.TryParse all return -1.
        /// </summary>
        public static int GetWindowsDisplayNumber(string deviceName)
        {
            if (string.IsNullOrWhiteSpace(deviceName))
                return -1;

            string normalized = deviceName.Trim();
            int endIndex = normalized.Length - 1;
            // Walks backwards over digits. endIndex stays at the last index when the name ends in
            // a non-digit, which makes the startIndex check below fail.
            while (endIndex >= 0 && char.IsDigit(normalized[endIndex]))
            {
                endIndex--;
            }

            int startIndex = endIndex + 1;
            if (startIndex >= normalized.Length)
                return -1;

            string numberText = normalized.Substring(startIndex);
            int number;
            if (!int.TryParse(numberText, out number))
                return -1;

            if (number <= 0)
                return -1;

            return number;
        }

        /// <summary>
        /// Pads to three digits, so DISPLAY3 becomes "DISPLAY - 003". Anything without a positive
        /// number shows "DISPLAY - ???".
        /// </summary>
        public static string GetWindowsDisplayLabel(Screen screen)
        {
            int number = GetWindowsDisplayNumber(screen);
            if (number <= 0)
                return "DISPLAY - ???";

            return "DISPLAY - " + number.ToString("000");
        }

        /// <summary>
        /// Same format as the Screen overload, for callers that only hold a stored device name.
        /// </summary>
        public static string GetWindowsDisplayLabel(string deviceName)
        {
            int number = GetWindowsDisplayNumber(deviceName);
            if (number <= 0)
                return "DISPLAY - ???";

            return "DISPLAY - " + number.ToString("000");
        }

        /// <summary>
        /// Cache first, then resolve. The lock is released while resolving, so two callers may
        /// resolve the same name at once; the later write wins. Blank results are never cached, so
        /// they are retried on every call.
        /// </summary>
        public static string GetMonitorManufacturerName(Screen screen)
        {
            if (screen == null || string.IsNullOrWhiteSpace(screen.DeviceName))
            {
                return "";
            }

            string screenDeviceName = screen.DeviceName;
            lock (_stableIdCacheLock)
            {
                string cachedManufacturer;
                if (_manufacturerNameByDeviceName.TryGetValue(screenDeviceName, out cachedManufacturer) && !string.IsNullOrWhiteSpace(cachedManufacturer))
                {
                    return cachedManufacturer;
                }
            }

            string resolvedManufacturer = ResolveMonitorManufacturerName_UserFunc(screenDeviceName);
            if (!string.IsNullOrWhiteSpace(resolvedManufacturer))
            {
                lock (_stableIdCacheLock)
                {
                    _manufacturerNameByDeviceName[screenDeviceName] = resolvedManufacturer;
                }
            }

            return resolvedManufacturer ?? "";
        }

        /// <summary>
        /// Returns the cached stable ID for the screen's device name. Any exception during the
        /// rebuild, or a missing entry, falls through to the device-name fallback, which follows
        /// Windows numbering rather than hardware. A blank device name yields "".
        /// </summary>
        public static string GetStableMonitorId(Screen screen)
        {
            if (screen == null)
            {
                return "";
            }

            try
            {
                EnsureStableMonitorIdCache_UserFunc();

                lock (_stableIdCacheLock)
                {
                    string cachedId;
                    if (_stableIdByDeviceName.TryGetValue(screen.DeviceName ?? "", out cachedId) && !string.IsNullOrEmpty(cachedId))
                    {
                        return cachedId;
                    }
                }
            }
            catch
            {
            }

            return BuildGuardedDeviceNameFallbackId_UserFunc(screen.DeviceName);
        }

        /// <summary>
        /// Case-insensitive prefix test. Fallback F: IDs also pass it.
        /// </summary>
        public static bool IsStableMonitorId(string monitorId)
        {
            return !string.IsNullOrWhiteSpace(monitorId)
                && monitorId.StartsWith(StableMonitorIdPrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Exact case-insensitive equality wins first, as long as the value is not blank. Otherwise
        /// both IDs must carry the prefix, and a matching non-empty S: part or I: part counts as
        /// the same monitor. Example: "…S:AA;I:BB" against "…I:BB" has no right serial, so the S:
        /// test fails, but I:BB matches, so the result is true. F: IDs only ever match through
        /// exact equality.
        /// </summary>
        public static bool AreSamePhysicalMonitorId(string left, string right)
        {
            left = left ?? "";
            right = right ?? "";

            if (string.Equals(left, right, StringComparison.OrdinalIgnoreCase))
            {
                return !string.IsNullOrWhiteSpace(left);
            }

            if (!IsStableMonitorId(left) || !IsStableMonitorId(right))
            {
                return false;
            }

            string leftSerial = GetStableIdComponent_UserFunc(left, "S:");
            string rightSerial = GetStableIdComponent_UserFunc(right, "S:");
            if (!string.IsNullOrEmpty(leftSerial)
                && string.Equals(leftSerial, rightSerial, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            string leftInstance = GetStableIdComponent_UserFunc(left, "I:");
            string rightInstance = GetStableIdComponent_UserFunc(right, "I:");
            return !string.IsNullOrEmpty(leftInstance)
                && string.Equals(leftInstance, rightInstance, StringComparison.OrdinalIgnoreCase);
        }

        // 表示情報確認ボタンなどから明示的に呼ぶ軽量キャッシュクリア。
        public static void RefreshStableMonitorIdentityCache_UserFunc()
        {
            // Blanking the signature and emptying _stableIdByDeviceName means the next
            // EnsureStableMonitorIdCache_UserFunc call fails its skip test and rebuilds
            // everything.
            lock (_stableIdCacheLock)
            {
                _stableIdCacheSignature = "";
                _stableIdByDeviceName.Clear();
                _manufacturerNameByDeviceName.Clear();
                _runtimeInfoByDeviceName.Clear();
            }
        }

        /// <summary>
        /// The snapshot capture, including its EnumDisplayDevices calls, runs on every call even
        /// when the cache is current. Only the WMI and EDID work is skipped.
        /// </summary>
        private static void EnsureStableMonitorIdCache_UserFunc()
        {
            List<MonitorIdentitySnapshot> snapshots = CaptureCurrentMonitorSnapshots_UserFunc();
            // Sorted by device name, so a change in Screen.AllScreens order alone does not trigger
            // a rebuild, while any change to a name, instance ID or interface path does.
            string signature = string.Join("|", snapshots.OrderBy(x => x.DeviceName, StringComparer.OrdinalIgnoreCase)
                .Select(x => x.DeviceName + "=" + x.PnpInstanceId + "=" + x.InterfaceOrDeviceId));

            lock (_stableIdCacheLock)
            {
                // Both conditions must hold. An empty cache rebuilds even with an unchanged
                // signature, so with no screens the rebuild repeats on every call.
                if (string.Equals(_stableIdCacheSignature, signature, StringComparison.Ordinal)
                    && _stableIdByDeviceName.Count > 0)
                {
                    return;
                }

                // A changed layout can put another monitor on the same device name, so the
                // manufacturer names cached by device name are looked up again.
                _manufacturerNameByDeviceName.Clear();
            }

            // Runs without the lock because it queries WMI and the registry. Snapshots are local
            // to this call, so mutating them here is not shared.
            foreach (MonitorIdentitySnapshot snapshot in snapshots)
            {
                snapshot.SerialSeed = BuildSerialSeed_UserFunc(snapshot);
                // Prefers the PnP instance ID and falls back to the raw interface path.
                // Normalization keeps letters, digits and \ & - _ . characters.
                string instanceSeedSource = !string.IsNullOrWhiteSpace(snapshot.PnpInstanceId)
                    ? snapshot.PnpInstanceId
                    : snapshot.InterfaceOrDeviceId;
                if (!string.IsNullOrWhiteSpace(instanceSeedSource))
                {
                    snapshot.InstanceSeed = "INSTANCE|" + NormalizeIdentityPart_UserFunc(instanceSeedSource, false);
                }
            }

            // Counts each serial seed across all current monitors. When two monitors report the
            // same manufacturer and serial, both lose their S: component and can then match only
            // through their I: parts.
            Dictionary<string, int> serialSeedCounts = snapshots
                .Where(x => !string.IsNullOrWhiteSpace(x.SerialSeed))
                .GroupBy(x => x.SerialSeed, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.Count(), StringComparer.OrdinalIgnoreCase);

            Dictionary<string, string> stableIdByDeviceName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, DisplayIdentificationInfo> runtimeInfoByDeviceName = new Dictionary<string, DisplayIdentificationInfo>(StringComparer.OrdinalIgnoreCase);

            foreach (MonitorIdentitySnapshot snapshot in snapshots)
            {
                List<string> parts = new List<string>();
                int serialSeedCount;

                if (!string.IsNullOrWhiteSpace(snapshot.SerialSeed)
                    && serialSeedCounts.TryGetValue(snapshot.SerialSeed, out serialSeedCount)
                    && serialSeedCount == 1)
                {
                    // The hash hides the raw serial inside the ID. The seed is the normalized
                    // "SERIAL|mfg|serial" string, so the same monitor yields the same S: value on
                    // every rebuild.
                    parts.Add("S:" + ComputeSha256_UserFunc(snapshot.SerialSeed));
                }

                if (!string.IsNullOrWhiteSpace(snapshot.InstanceSeed))
                {
                    parts.Add("I:" + ComputeSha256_UserFunc(snapshot.InstanceSeed));
                }

                // Components are joined in S-then-I order, for example "MONITOR-ID-V2:S:<64
                // hex>;I:<64 hex>". With neither seed available the ID falls back to the F: form.
                string stableId = parts.Count > 0
                    ? StableMonitorIdPrefix + string.Join(";", parts)
                    : "";
                if (string.IsNullOrWhiteSpace(stableId))
                {
                    stableId = BuildGuardedDeviceNameFallbackId_UserFunc(snapshot.DeviceName);
                }

                // Snapshots with a blank device name get no entry, because both dictionaries are
                // keyed by that name.
                if (!string.IsNullOrWhiteSpace(snapshot.DeviceName))
                {
                    stableIdByDeviceName[snapshot.DeviceName] = stableId;

                    int windowsNumber = GetWindowsDisplayNumber(snapshot.DeviceName);
                    // Starts out as the raw Windows number; GetCurrentDisplayIdentificationInfos
                    // renumbers it compactly on each read.
                    int identificationNumber = windowsNumber;
                    string serialSeed = snapshot.SerialSeed ?? "";
                    // Takes the text after the last '|', so "SERIAL|ABC|123X" gives "123X". Seeds
                    // in any other form give "".
                    string rawSerial = serialSeed.StartsWith("SERIAL|", StringComparison.Ordinal)
                        ? serialSeed.Substring(serialSeed.LastIndexOf('|') + 1)
                        : "";

                    runtimeInfoByDeviceName[snapshot.DeviceName] = new DisplayIdentificationInfo
                    {
                        Screen = snapshot.Screen,
                        DeviceName = snapshot.DeviceName,
                        IdentificationNumber = identificationNumber,
                        CurrentDeviceNumber = windowsNumber,
                        StableMonitorId = stableId,
                        ManufacturerName = GetMonitorManufacturerName(snapshot.Screen),
                        ManufacturerCode = GetManufacturerFromPnpInstance_UserFunc(snapshot.PnpInstanceId),
                        ModelToken = GetMonitorModelToken_UserFunc(snapshot.PnpInstanceId),
                        SerialNumber = rawSerial,
                        RawSerialIdentity = serialSeed,
                        PnpInstanceId = snapshot.PnpInstanceId,
                        DeviceInterfaceName = snapshot.InterfaceOrDeviceId
                    };
                }
            }

            // Swaps in whole new dictionaries, so a reader holding the lock sees either the old
            // set or the new set, never a half-built one.
            lock (_stableIdCacheLock)
            {
                _stableIdByDeviceName = stableIdByDeviceName;
                _runtimeInfoByDeviceName = runtimeInfoByDeviceName;
                _stableIdCacheSignature = signature;
            }
        }

        /// <summary>
        /// Each non-null screen yields one snapshot, even when no monitor device is found. Its ID
        /// fields then stay "" and later produce the F: fallback.
        /// </summary>
        private static List<MonitorIdentitySnapshot> CaptureCurrentMonitorSnapshots_UserFunc()
        {
            List<MonitorIdentitySnapshot> snapshots = new List<MonitorIdentitySnapshot>();
            Screen[] screens;

            try
            {
                // Any exception from Screen.AllScreens is treated as no screens, giving an empty
                // list.
                screens = Screen.AllScreens ?? new Screen[0];
            }
            catch
            {
                screens = new Screen[0];
            }

            foreach (Screen screen in screens)
            {
                if (screen == null) continue;

                MonitorIdentitySnapshot snapshot = new MonitorIdentitySnapshot
                {
                    Screen = screen,
                    DeviceName = screen.DeviceName ?? ""
                };

                DISPLAY_DEVICE monitor;
                if (TryGetMonitorDisplayDevice_UserFunc(snapshot.DeviceName, out monitor))
                {
                    // The raw DeviceID is kept for the signature and as the instance-seed fallback
                    // when no PnP instance ID can be derived.
                    snapshot.InterfaceOrDeviceId = monitor.DeviceID ?? "";

                    // DRIVER GUIDは除外し、本体接続を推定する対象のデバイスIDだけを使う。
                    snapshot.PnpInstanceId = ConvertMonitorInterfacePathToInstanceId_UserFunc(monitor.DeviceID);
                    // DeviceKey is tried only when DeviceID does not convert to a DISPLAY\ or
                    // MONITOR\ instance ID.
                    if (string.IsNullOrWhiteSpace(snapshot.PnpInstanceId))
                    {
                        snapshot.PnpInstanceId = ConvertMonitorInterfacePathToInstanceId_UserFunc(monitor.DeviceKey);
                    }
                }

                snapshots.Add(snapshot);
            }

            return snapshots;
        }

        /// <summary>
        /// Strips the prefix, splits on ';' and returns the trimmed text after the first component
        /// starting with componentPrefix. Example: "MONITOR-ID-V2:S:AA;I:BB" with "I:" gives "BB".
        /// A missing component gives "".
        /// </summary>
        private static string GetStableIdComponent_UserFunc(string monitorId, string componentPrefix)
        {
            if (!IsStableMonitorId(monitorId) || string.IsNullOrEmpty(componentPrefix))
            {
                return "";
            }

            string payload = monitorId.Substring(StableMonitorIdPrefix.Length);
            string[] components = payload.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string component in components)
            {
                if (component.StartsWith(componentPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    return component.Substring(componentPrefix.Length).Trim();
                }
            }

            return "";
        }

        /// <summary>
        /// Produces "SERIAL|&lt;mfg&gt;|&lt;serial&gt;", or "" when no usable serial exists. WMI is
        /// tried first and EDID second. For WMI results, the three letters from the PnP instance
        /// override WMI's manufacturer, and an empty manufacturer is replaced by the model token.
        /// </summary>
        private static string BuildSerialSeed_UserFunc(MonitorIdentitySnapshot snapshot)
        {
            if (snapshot == null)
            {
                return "";
            }

            string manufacturer;
            string serial;

            // 優先: Windows標準の WmiMonitorID.SerialNumberID。
            if (TryGetWmiMonitorSerial_UserFunc(snapshot.PnpInstanceId, out manufacturer, out serial))
            {
                string friendlyManufacturer = GetManufacturerFromPnpInstance_UserFunc(snapshot.PnpInstanceId);
                if (!string.IsNullOrEmpty(friendlyManufacturer))
                {
                    manufacturer = friendlyManufacturer;
                }

                manufacturer = NormalizeIdentityPart_UserFunc(manufacturer, true);
                if (string.IsNullOrEmpty(manufacturer))
                {
                    manufacturer = NormalizeIdentityPart_UserFunc(GetMonitorModelToken_UserFunc(snapshot.PnpInstanceId), true);
                }

                // Reduces the serial to uppercase letters and digits before the usability check,
                // so spacing or punctuation differences between reads do not change the seed.
                serial = NormalizeSerial_UserFunc(serial);
                if (IsUsableSerial_UserFunc(serial))
                {
                    return "SERIAL|" + manufacturer + "|" + serial;
                }
            }

            // フォールバック: EDID本体のシリアル番号
            byte[] edid;
            // Reached when WMI gave no single exact match or its serial was unusable. A missing or
            // short EDID ends with no seed.
            if (!TryReadMonitorEdid_UserFunc(snapshot.PnpInstanceId, out edid))
            {
                return "";
            }

            if (!TryGetSerialFromEdid_UserFunc(edid, out manufacturer, out serial))
            {
                return "";
            }

            manufacturer = NormalizeIdentityPart_UserFunc(manufacturer, true);
            serial = NormalizeSerial_UserFunc(serial);
            if (IsUsableSerial_UserFunc(serial))
            {
                return "SERIAL|" + manufacturer + "|" + serial;
            }

            return "";
        }

        /// <summary>
        /// Accepts only active WmiMonitorID entries with a usable serial. It requires exactly one
        /// entry whose normalized instance name equals the target; zero or several such matches
        /// return false. Any exception also returns false.
        /// </summary>
        private static bool TryGetWmiMonitorSerial_UserFunc(string pnpInstanceId, out string manufacturer, out string serial)
        {
            manufacturer = "";
            serial = "";

            if (string.IsNullOrWhiteSpace(pnpInstanceId))
            {
                return false;
            }

            try
            {
                string normalizedTarget = NormalizeWmiInstanceName_UserFunc(pnpInstanceId);
                string targetModel = GetMonitorModelToken_UserFunc(normalizedTarget);
                List<Tuple<string, string>> exactMatches = new List<Tuple<string, string>>();
                List<Tuple<string, string>> sameModelMatches = new List<Tuple<string, string>>();

                using (var searcher = new System.Management.ManagementObjectSearcher("root\\wmi", "SELECT InstanceName, ManufacturerName, SerialNumberID, Active FROM WmiMonitorID"))
                using (var results = searcher.Get())
                {
                    foreach (System.Management.ManagementObject mo in results)
                    {
                        try
                        {
                            // A missing or non-bool Active value is treated as active.
                            object activeValue = mo["Active"];
                            if (activeValue is bool)
                            {
                                bool active = (bool)activeValue;
                                if (!active)
                                {
                                    continue;
                                }
                            }

                            string wminame = NormalizeWmiInstanceName_UserFunc(mo["InstanceName"] as string);
                            string mfg = DecodeWmiCharArray_UserFunc(mo["ManufacturerName"]);
                            string ser = DecodeWmiCharArray_UserFunc(mo["SerialNumberID"]);

                            // Entries without a usable serial are dropped before matching, so they
                            // cannot turn a single exact match into several.
                            if (!IsUsableSerial_UserFunc(NormalizeSerial_UserFunc(ser)))
                            {
                                continue;
                            }

                            Tuple<string, string> candidate = Tuple.Create(mfg, ser);
                            if (string.Equals(wminame, normalizedTarget, StringComparison.OrdinalIgnoreCase))
                            {
                                exactMatches.Add(candidate);
                            }
                            else if (!string.IsNullOrEmpty(targetModel)
                                     && string.Equals(GetMonitorModelToken_UserFunc(wminame), targetModel, StringComparison.OrdinalIgnoreCase))
                            {
                                sameModelMatches.Add(candidate);
                            }
                        }
                        catch
                        {
                            // WMI不正時はスキップ
                        }
                    }
                }

                Tuple<string, string> chosen = null;
                // Exactly one exact match is required; several would leave the serial ambiguous.
                if (exactMatches.Count == 1)
                {
                    chosen = exactMatches[0];
                }

                if (chosen == null)
                {
                    return false;
                }

                manufacturer = chosen.Item1;
                serial = chosen.Item2;
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// WMI exposes these strings as arrays of numeric character codes. Zeros are skipped and
        /// only printable ASCII 32–126 is kept; a value that is not enumerable yields "".
        /// </summary>
        private static string DecodeWmiCharArray_UserFunc(object value)
        {
            System.Collections.IEnumerable chars = value as System.Collections.IEnumerable;
            if (chars == null)
            {
                return "";
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (object item in chars)
            {
                try
                {
                    int code = Convert.ToInt32(item);
                    if (code == 0)
                    {
                        continue;
                    }
                    if (code >= 32 && code <= 126)
                    {
                        sb.Append((char)code);
                    }
                }
                catch
                {
                    // 不正値はスキップ
                }
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Reads HKLM\SYSTEM\CurrentControlSet\Enum\&lt;instance&gt;\Device Parameters\EDID. A
        /// MONITOR\ root is rewritten to DISPLAY\, so "MONITOR\X\Y" is read under
        /// "Enum\DISPLAY\X\Y". The read succeeds only with at least the 128-byte base block.
        /// </summary>
        private static bool TryReadMonitorEdid_UserFunc(string pnpInstanceId, out byte[] edid)
        {
            edid = null;

            if (string.IsNullOrWhiteSpace(pnpInstanceId))
            {
                return false;
            }

            string instanceId = pnpInstanceId.Trim(new[] { '\\' });
            string enumRoot = @"SYSTEM\CurrentControlSet\Enum\" + instanceId;

            if (enumRoot.StartsWith(@"SYSTEM\CurrentControlSet\Enum\MONITOR\", StringComparison.OrdinalIgnoreCase))
            {
                enumRoot = @"SYSTEM\CurrentControlSet\Enum\DISPLAY\" + instanceId.Substring(@"MONITOR\".Length);
            }

            try
            {
                using (Microsoft.Win32.RegistryKey paramsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(enumRoot + @"\Device Parameters", false))
                {
                    edid = paramsKey?.GetValue("EDID") as byte[];
                    return edid != null && edid.Length >= 128;
                }
            }
            catch
            {
                return false;
            }
        }

        private static bool TryGetSerialFromEdid_UserFunc(byte[] edid, out string manufacturer, out string serial)
        {
            manufacturer = "";
            serial = "";

            if (edid == null || edid.Length < 128)
            {
                return false;
            }

            try
            {
                // EDID bytes 8–9 hold the manufacturer ID, big-endian, as three 5-bit letters
                // where 1 is 'A'. Adding 64 maps 1 to 'A' and 4 to 'D'.
                int mfgRaw = (edid[8] << 8) | edid[9];
                char c1 = (char)(((mfgRaw >> 10) & 0x1F) + 64);
                char c2 = (char)(((mfgRaw >> 5) & 0x1F) + 64);
                char c3 = (char)((mfgRaw & 0x1F) + 64);
                manufacturer = new string(new[] { c1, c2, c3 });

                // These are the four 18-byte descriptor blocks of the EDID base block. A block
                // starting 00 00 00 FF is the display serial string descriptor, whose text starts
                // at offset+5 and runs up to 13 bytes.
                int[] descriptorOffsets = new[] { 54, 72, 90, 108 };
                foreach (int offset in descriptorOffsets)
                {
                    // Confirms the whole 18-byte block lies inside the array before the
                    // fixed-length read below.
                    if (offset + 17 < edid.Length
                        && edid[offset + 0] == 0x00
                        && edid[offset + 1] == 0x00
                        && edid[offset + 2] == 0x00
                        && edid[offset + 3] == 0xFF)
                    {
                        // Pads and line endings are trimmed. A descriptor whose text is not usable
                        // lets the loop try the remaining blocks.
                        serial = Encoding.ASCII.GetString(edid, offset + 5, 13).Trim(new[] { '\0', '\r', '\n', ' ', '\t' });
                        if (IsUsableSerial_UserFunc(NormalizeSerial_UserFunc(serial)))
                        {
                            return true;
                        }
                    }
                }

                // Falls back to the 32-bit serial number field at bytes 12–15, read by
                // BitConverter in machine byte order and written as 8 uppercase hex digits.
                uint numeric = BitConverter.ToUInt32(edid, 12);
                if (numeric != 0 && numeric != 0xFFFFFFFF)
                {
                    serial = numeric.ToString("X8");
                    return true;
                }
            }
            catch
            {
                // EDID解析失敗
            }

            return false;
        }

        /// <summary>
        /// Returns the first monitor on the adapter that has DISPLAY_DEVICE_ACTIVE set. Inactive
        /// entries are skipped, and the loop ends when EnumDisplayDevices runs out of indices.
        /// </summary>
        private static bool TryGetMonitorDisplayDevice_UserFunc(string screenDeviceName, out DISPLAY_DEVICE monitor)
        {
            monitor = default(DISPLAY_DEVICE);

            if (string.IsNullOrWhiteSpace(screenDeviceName))
            {
                return false;
            }

            uint monitorIndex = 0;
            while (true)
            {
                DISPLAY_DEVICE candidate = new DISPLAY_DEVICE();
                // Set on every iteration because each call needs a fresh struct with a valid cb.
                candidate.cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE));

                if (!EnumDisplayDevices(screenDeviceName, monitorIndex, ref candidate, EDD_GET_DEVICE_INTERFACE_NAME))
                {
                    break;
                }

                if ((candidate.StateFlags & DISPLAY_DEVICE_ACTIVE) != 0)
                {
                    monitor = candidate;
                    return true;
                }

                monitorIndex++;
            }

            return false;
        }

        /// <summary>
        /// Example: "\\?\DISPLAY#XYZ0000#inst#{guid}" loses the "\\?\" prefix and the "#{guid}"
        /// tail, then '#' becomes '\', giving "DISPLAY\XYZ0000\inst". Results whose root is neither
        /// DISPLAY\ nor MONITOR\ become "", which makes callers try DeviceKey next.
        /// </summary>
        private static string ConvertMonitorInterfacePathToInstanceId_UserFunc(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return "";
            }

            string normalized = value.Trim().Trim('\0');
            if (normalized.StartsWith(@"\\?\", StringComparison.OrdinalIgnoreCase))
            {
                normalized = normalized.Substring(4);
            }

            int interfaceGuidStart = normalized.IndexOf("#{", StringComparison.Ordinal);
            if (interfaceGuidStart >= 0)
            {
                normalized = normalized.Substring(0, interfaceGuidStart);
            }

            normalized = normalized.Replace('#', '\\').Trim('\\');
            if (normalized.StartsWith(@"DISPLAY\", StringComparison.OrdinalIgnoreCase)
                || normalized.StartsWith(@"MONITOR\", StringComparison.OrdinalIgnoreCase))
            {
                return normalized;
            }

            return "";
        }

        /// <summary>
        /// Uppercases, turns '/' into '\', and drops a trailing "_&lt;digits&gt;".
        /// "DISPLAY\XYZ0000\inst_0" becomes "DISPLAY\XYZ0000\INST", so WMI names can be compared
        /// with PnP instance IDs.
        /// </summary>
        private static string NormalizeWmiInstanceName_UserFunc(string value)
        {
            string normalized = (value ?? "").Trim().Trim('\0').Replace('/', '\\').ToUpperInvariant();
            return System.Text.RegularExpressions.Regex.Replace(normalized, @"_\d+$", "");
        }

        /// <summary>
        /// Keeps only the first two path segments, so "DISPLAY\XYZ0000\INST" gives
        /// "DISPLAY\XYZ0000". Fewer than two segments give "".
        /// </summary>
        private static string GetMonitorModelToken_UserFunc(string instanceName)
        {
            string normalized = NormalizeWmiInstanceName_UserFunc(instanceName);
            string[] parts = normalized.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return "";
            }

            return parts[0] + @"\" + parts[1];
        }

        /// <summary>
        /// Takes the first three letters or digits of the second segment: "DISPLAY\XYZ0000\…" gives
        /// "XYZ". A shorter segment is returned whole.
        /// </summary>
        private static string GetManufacturerFromPnpInstance_UserFunc(string instanceName)
        {
            string normalized = NormalizeWmiInstanceName_UserFunc(instanceName);
            string[] parts = normalized.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || string.IsNullOrWhiteSpace(parts[1]))
            {
                return "";
            }

            string manufacturerAndModel = NormalizeIdentityPart_UserFunc(parts[1], true);
            if (manufacturerAndModel.Length >= 3)
            {
                return manufacturerAndModel.Substring(0, 3);
            }

            return manufacturerAndModel;
        }

        private static string NormalizeSerial_UserFunc(string value)
        {
            return NormalizeIdentityPart_UserFunc(value, true);
        }

        /// <summary>
        /// Uppercases, then keeps letters and digits (char.IsLetterOrDigit, so non-ASCII letters
        /// too). When alphaNumericOnly is false it also keeps \ &amp; - _ . characters, which
        /// preserves instance path structure.
        /// </summary>
        private static string NormalizeIdentityPart_UserFunc(string value, bool alphaNumericOnly)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return "";
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string normalized = value.Trim().ToUpperInvariant();

            for (int i = 0; i < normalized.Length; i++)
            {
                char c = normalized[i];
                if (char.IsLetterOrDigit(c))
                {
                    sb.Append(c);
                }
                else if (!alphaNumericOnly && (c == '\\' || c == '&' || c == '-' || c == '_' || c == '.'))
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Rejects blank input, common placeholder values and anything shorter than three
        /// characters once trimmed and uppercased.
        /// </summary>
        private static bool IsUsableSerial_UserFunc(string serial)
        {
            if (string.IsNullOrWhiteSpace(serial))
            {
                return false;
            }

            string normalized = serial.Trim().ToUpperInvariant();
            if (normalized == "0"
                || normalized == "00000000"
                || normalized == "FFFFFFFF"
                || normalized == "UNKNOWN"
                || normalized == "NOSERIAL"
                || normalized == "SERIAL")
            {
                return false;
            }

            return normalized.Length >= 3;
        }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 bytes as 64 uppercase hex characters, or "" if hashing
        /// throws.
        /// </summary>
        private static string ComputeSha256_UserFunc(string value)
        {
            try
            {
                using (SHA256 sha = SHA256.Create())
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
                    byte[] hash = sha.ComputeHash(bytes);
                    StringBuilder sb = new StringBuilder(hash.Length * 2);
                    foreach (byte b in hash)
                    {
                        sb.Append(b.ToString("X2"));
                    }
                    return sb.ToString();
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The F: ID depends only on the trimmed, uppercased device name. Whatever monitor
        /// currently sits at, say, DISPLAY2 gets the same ID.
        /// </summary>
        private static string BuildGuardedDeviceNameFallbackId_UserFunc(string deviceName)
        {
            if (string.IsNullOrWhiteSpace(deviceName))
            {
                return "";
            }

            return StableMonitorIdPrefix + "F:" + ComputeSha256_UserFunc("FALLBACK|" + deviceName.Trim().ToUpperInvariant());
        }

        /// <summary>
        /// Order of sources: WMI manufacturer, then the EDID code, then the PnP instance prefix.
        /// The code is normalized and mapped to a friendly name. Without a mapping, the driver's
        /// device string is used unless it is a generic name, and after that the bare code. Any
        /// exception gives "".
        /// </summary>
        private static string ResolveMonitorManufacturerName_UserFunc(string screenDeviceName)
        {
            try
            {
                DISPLAY_DEVICE monitor;
                if (!TryGetMonitorDisplayDevice_UserFunc(screenDeviceName, out monitor))
                {
                    return "";
                }

                string pnpInstanceId = ConvertMonitorInterfacePathToInstanceId_UserFunc(monitor.DeviceID);
                if (string.IsNullOrWhiteSpace(pnpInstanceId))
                {
                    pnpInstanceId = ConvertMonitorInterfacePathToInstanceId_UserFunc(monitor.DeviceKey);
                }

                string manufacturerCode = "";
                byte[] edid;
                // EDID is read only when WMI gives no unique manufacturer.
                if (!TryGetWmiMonitorManufacturer_UserFunc(pnpInstanceId, out manufacturerCode)
                    && TryReadMonitorEdid_UserFunc(pnpInstanceId, out edid))
                {
                    TryGetManufacturerFromEdid_UserFunc(edid, out manufacturerCode);
                }

                if (string.IsNullOrWhiteSpace(manufacturerCode))
                {
                    manufacturerCode = GetManufacturerFromPnpInstance_UserFunc(pnpInstanceId);
                }

                manufacturerCode = NormalizeIdentityPart_UserFunc(manufacturerCode, true);

                string friendlyName;
                if (!string.IsNullOrWhiteSpace(manufacturerCode)
                    && ManufacturerFriendlyNames_UserFunc.TryGetValue(manufacturerCode, out friendlyName))
                {
                    return friendlyName;
                }

                // 未登録メーカーでも、ディスプレイドライバが返す文字列は比較用に保存する。
                // 汎用PnPモニターは正しいメーカー名ではないため採用しない。
                string deviceString = (monitor.DeviceString ?? "").Trim();
                if (IsUsableMonitorDeviceString_UserFunc(deviceString))
                {
                    return deviceString;
                }

                // 最後の手段として、3文字コードだけを保存する。
                return manufacturerCode;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Matches active WmiMonitorID entries by normalized instance name. One distinct exact
        /// manufacturer wins. With no exact matches, one distinct manufacturer among same-model
        /// entries is accepted. Any other combination returns false.
        /// </summary>
        private static bool TryGetWmiMonitorManufacturer_UserFunc(string pnpInstanceId, out string manufacturer)
        {
            manufacturer = "";
            if (string.IsNullOrWhiteSpace(pnpInstanceId))
            {
                return false;
            }

            try
            {
                string normalizedTarget = NormalizeWmiInstanceName_UserFunc(pnpInstanceId);
                string targetModel = GetMonitorModelToken_UserFunc(normalizedTarget);
                List<string> exactMatches = new List<string>();
                List<string> sameModelMatches = new List<string>();

                using (var searcher = new System.Management.ManagementObjectSearcher("root\\wmi", "SELECT InstanceName, ManufacturerName, Active FROM WmiMonitorID"))
                {
                    foreach (System.Management.ManagementObject mo in searcher.Get())
                    {
                        try
                        {
                            object activeValue = mo["Active"];
                            if (activeValue is bool)
                            {
                                bool active = (bool)activeValue;
                                if (!active)
                                {
                                    continue;
                                }
                            }

                            string wminame = NormalizeWmiInstanceName_UserFunc(mo["InstanceName"] as string);
                            // Normalized to uppercase letters and digits before comparison, so
                            // Distinct below merges values that differ only in padding or case.
                            string mfg = NormalizeIdentityPart_UserFunc(DecodeWmiCharArray_UserFunc(mo["ManufacturerName"]), true);
                            if (string.IsNullOrWhiteSpace(mfg))
                            {
                                continue;
                            }

                            if (string.Equals(wminame, normalizedTarget, StringComparison.OrdinalIgnoreCase))
                            {
                                exactMatches.Add(mfg);
                            }
                            else if (!string.IsNullOrWhiteSpace(targetModel)
                                     && string.Equals(GetMonitorModelToken_UserFunc(wminame), targetModel, StringComparison.OrdinalIgnoreCase))
                            {
                                sameModelMatches.Add(mfg);
                            }
                        }
                        catch
                        {
                            // WMI 不正時はスキップ。
                        }
                    }
                }

                List<string> exactUnique = exactMatches.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (exactUnique.Count == 1)
                {
                    manufacturer = exactUnique[0];
                    return true;
                }

                List<string> sameModelUnique = sameModelMatches.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (exactUnique.Count == 0 && sameModelUnique.Count == 1)
                {
                    manufacturer = sameModelUnique[0];
                    return true;
                }
            }
            catch
            {
                // WMI 失敗は EDID / 標準メーカー名へフォールバックする。
            }

            return false;
        }

        /// <summary>
        /// Needs only bytes 8–9 of the EDID. A code with any letter outside A–Z, such as a 5-bit
        /// value of 0 giving '@', is rejected.
        /// </summary>
        private static bool TryGetManufacturerFromEdid_UserFunc(byte[] edid, out string manufacturer)
        {
            manufacturer = "";
            if (edid == null || edid.Length < 10)
            {
                return false;
            }

            try
            {
                int mfgRaw = (edid[8] << 8) | edid[9];
                char c1 = (char)(((mfgRaw >> 10) & 0x1F) + 64);
                char c2 = (char)(((mfgRaw >> 5) & 0x1F) + 64);
                char c3 = (char)((mfgRaw & 0x1F) + 64);
                if (c1 < 'A' || c1 > 'Z' || c2 < 'A' || c2 > 'Z' || c3 < 'A' || c3 > 'Z')
                {
                    return false;
                }

                manufacturer = new string(new[] { c1, c2, c3 });
                return true;
            }
            catch
            {
                manufacturer = "";
                return false;
            }
        }

        /// <summary>
        /// Compares uppercased text against generic monitor names in English and Japanese.
        /// Uppercasing leaves the Japanese forms unchanged, so they still match.
        /// </summary>
        private static bool IsUsableMonitorDeviceString_UserFunc(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            string normalized = value.Trim().ToUpperInvariant();
            if (normalized == "GENERIC PNP MONITOR"
                || normalized == "GENERIC NON-PNP MONITOR"
                || normalized == "汎用 PNP モニター"
                || normalized == "汎用非 PNP モニター")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the monitor's model token, then scans WmiMonitorConnectionParams. The first entry
        /// whose InstanceName contains "DISPLAY\&lt;model&gt;" decides through
        /// VideoOutputTechnology. No token, no match or any exception falls back to treating the
        /// primary screen as internal.
        /// </summary>
        public static bool IsInternal(Screen screen)
        {
            // 1. WMI接続方式からの判定（最も正確）
            try
            {
                var hardwareIdPrefix = TryGetMonitorHardwareIdPrefix(screen?.DeviceName);
                if (!String.IsNullOrEmpty(hardwareIdPrefix))
                {
                    // TryGetMonitorHardwareIdPrefix returns a MONITOR\ form, and WMI instance
                    // names use DISPLAY\, so the root is swapped back before the substring search.
                    string wminame = hardwareIdPrefix.Replace("MONITOR\\", "DISPLAY\\");
                    using (var searcher = new System.Management.ManagementObjectSearcher("root\\wmi", $"SELECT * FROM WmiMonitorConnectionParams"))
                    using (var results = searcher.Get())
                    {
                        foreach (System.Management.ManagementObject mo in results)
                        {
                            using (mo)
                            {
                                if (mo["InstanceName"] is string nm && nm.IndexOf(wminame, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    uint technology = Convert.ToUInt32(mo["VideoOutputTechnology"]);
                                    // 0x80000000 (Internal), 6 (LVDS), 11 (embedded DisplayPort), 13 (embedded UDI)
                                    return (technology == 0x80000000 || technology == 6 || technology == 11 || technology == 13);
                                }
                            }
                        }
                    }
                }
            }
            catch 
            {
                // CimMethodException / ManagementException
            }

            // 2. フォールバック判定（スナップショット的）: プライマリ表示なら内蔵、それ以外は外部扱い
            return screen != null && screen.Primary;
        }

        /// <summary>
        /// Returns "MONITOR\&lt;model&gt;" for the active monitor on the adapter, or null when no
        /// monitor or model token can be found.
        /// </summary>
        private static string TryGetMonitorHardwareIdPrefix(string screenDeviceName)
        {
            DISPLAY_DEVICE monitor;
            if (!TryGetMonitorDisplayDevice_UserFunc(screenDeviceName, out monitor))
            {
                return null;
            }

            string instanceId = ConvertMonitorInterfacePathToInstanceId_UserFunc(monitor.DeviceID);
            string modelToken = GetMonitorModelToken_UserFunc(instanceId);
            if (String.IsNullOrEmpty(modelToken))
            {
                return null;
            }

            return modelToken.Replace("DISPLAY\\", "MONITOR\\");
        }


        /// <summary>
        /// Guards the signature and all three device-name dictionaries, both for lookups and for
        /// the wholesale swaps in EnsureStableMonitorIdCache_UserFunc.
        /// </summary>
        private static readonly object _stableIdCacheLock = new object();
        /// <summary>
        /// Empty means no valid cache; Ensure compares it with the freshly built signature.
        /// </summary>
        private static string _stableIdCacheSignature = "";
        private static Dictionary<string, string> _stableIdByDeviceName =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Filled lazily by GetMonitorManufacturerName and cleared on each rebuild and refresh.
        /// </summary>
        private static Dictionary<string, string> _manufacturerNameByDeviceName =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Maps three-letter manufacturer codes to display names, case-insensitively. An unmapped
        /// code falls through to the device string or to the code itself.
        /// </summary>
        private static readonly Dictionary<string, string> ManufacturerFriendlyNames_UserFunc =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "ACI", "ASUS" },
                { "ACR", "Acer" },
                { "AOC", "AOC" },
                { "APP", "Apple" },
                { "AUS", "ASUS" },
                { "AUO", "AU Optronics" },
                { "BNQ", "BenQ" },
                { "BOE", "BOE" },
                { "CMN", "Innolux" },
                { "DEL", "Dell" },
                { "EIZ", "EIZO" },
                { "FUS", "Fujitsu" },
                { "GSM", "LG Electronics" },
                { "HEC", "Hitachi" },
                { "HIT", "Hitachi" },
                { "HPN", "HP" },
                { "HKC", "HKC" },
                { "HWP", "HP" },
                { "IVM", "iiyama" },
                { "LEN", "Lenovo" },
                { "LGD", "LG Display" },
                { "MEI", "Panasonic" },
                { "MSI", "MSI" },
                { "NEC", "NEC" },
                { "PAN", "Panasonic" },
                { "PHL", "Philips" },
                { "SAM", "Samsung" },
                { "SEC", "Samsung" },
                { "SHP", "Sharp" },
                { "SNY", "Sony" },
                { "VSC", "ViewSonic" },
                { "VIZ", "VIZIO" }
            };

        /// <summary>
        /// Per-screen working record. Capture fills the device fields, and Ensure then adds the
        /// serial and instance seeds. The "" defaults keep the string joins and checks away from
        /// null.
        /// </summary>
        private sealed class MonitorIdentitySnapshot
        {
            public Screen Screen;
            public string DeviceName = "";
            public string PnpInstanceId = "";
            public string InterfaceOrDeviceId = "";
            public string SerialSeed = "";
            public string InstanceSeed = "";
        }

    }
}
