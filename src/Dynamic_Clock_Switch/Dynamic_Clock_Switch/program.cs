/*
 * Checks the local physical disks through the Windows storage WMI namespace and stores one flag in
 * HKLM. The flag is true when any disk reports media type 4. Main passes the result of
 * CheckConfigByWMI straight to writeResultToRegistry, so the query finishes before the write. A
 * separate method reads a preload registry string and prints one character from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;


namespace chkenv
{
    class Program
    {
        /// <summary>
        /// A MediaType code missing from this map is skipped by the scan, so it can never set the
        /// flag.
        /// </summary>
        private static readonly Dictionary<ushort, string> mediaTypeMap = new Dictionary<ushort, string>
        {
            { 0, "Unspecified" },
            { 3, "HDD" },
            { 4, "SSD" }
        };
        static void Main(string[] args)
        {
			//WMIから判断生成1
            writeResultToRegistry(CheckConfigByWMI());
        }

        /// <summary>
        /// Walks every disk without stopping early and returns false when there are no disks or
        /// none has MediaType 4. A failed Connect throws out of this method and out of Main.
        /// </summary>
        public static bool CheckConfigByWMI()
        {

            bool isSSD = false;

            ManagementScope scope = new ManagementScope(@"\\.\root\microsoft\windows\storage");
            scope.Connect();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM MSFT_PhysicalDisk");
            searcher.Scope = scope;
            foreach (ManagementObject disk in searcher.Get())
            {
                if (disk["DeviceID"] != null)
                {
                    var deviceID = disk["DeviceID"].ToString();
                }
                if (disk["Model"] != null)
                {
                    var model = disk["Model"].ToString();
                }
                if (disk["SpindleSpeed"] != null)
                {
                    uint deviceSpindleSpeed;
                    //回転数取得できたら、uint変換を試す
                    if (uint.TryParse(disk["SpindleSpeed"].ToString(), out deviceSpindleSpeed))
                    {
                        if (deviceSpindleSpeed == uint.MaxValue || deviceSpindleSpeed == 0)
                        {
                        }
                        else
                        {
                            string.Format("{0}RPM", deviceSpindleSpeed);
                        }
                    }
                }
                ushort mediaType;
                //MediaTypeが取得できたら変換を試す
                if (disk["MediaType"] != null && ushort.TryParse(disk["MediaType"].ToString(), out mediaType))
                {
                    if (mediaTypeMap.Keys.Contains(mediaType))
                    {
                        var mediaTypeStr = mediaTypeMap[mediaType];
                        if (mediaType == 3) //HDD
                        {
                        }
                        else if (mediaType == 4) //SSD
                        {
                            // Once set, the flag stays true for later disks, so one SSD plus one
                            // HDD still gives true.
                            isSSD = true;
                        }
                    }
                }
            }
            return isSSD;
        }

        private static void CheckConfigByPreloadRegistry()
        {
            const string _PL_REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\MachineInfo";
            const string _HDD_SSD_KEY_NAME = "DMIType11";

            var SSDHDDkey = "--------------------";
            try
            {
                // GetValue returns null when the key itself is missing, and the ?? swaps that for
                // the same 20-dash default.
                SSDHDDkey = (string)Microsoft.Win32.Registry.GetValue(_PL_REGISTRY_PATH, _HDD_SSD_KEY_NAME, "--------------------") ?? "--------------------"; // デフォルト値
            }
            catch (NullReferenceException)
            {
                Console.WriteLine("レジストリ［" + _PL_REGISTRY_PATH + "］の［" + _HDD_SSD_KEY_NAME + "］がありません！");
            }
            // With the default string, index 13 is a dash, which falls to the default case.
            var SSDHDDbit = SSDHDDkey[13];

            switch (SSDHDDbit)
            {
                case 'R':
                    break;
                case 'S':
                    break;
                case 'T':
                    break;
                case 'U':
                    break;
                case 'V':
                    break;
                case 'W':
                    break;
                case 'X':
                    break;
                case 'Y':
                    break;
                case 'Z':
                    break;
                default:
                    break;
            }
            Console.WriteLine(SSDHDDkey);
            Console.WriteLine(SSDHDDbit);
        }

        /// <summary>
        /// Writes checked=1 and SSDHDD as 1 or 0, both as DWORD. Any failure, such as lacking write
        /// rights to HKLM, is printed rather than thrown.
        /// </summary>
        private static void writeResultToRegistry(bool isSSDHDD)
        {
            try
            {
                //チェック済みフラグと値の設定
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\CheckStorageCapacity");
                regKey.SetValue("checked", 1, Microsoft.Win32.RegistryValueKind.DWord);
                regKey.SetValue("SSDHDD", isSSDHDD ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
                regKey.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
