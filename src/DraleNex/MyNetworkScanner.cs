using System.Collections.Generic;

namespace DraleNex
{
    public static class MyNetworkScanner
    {
        /// <summary>
        /// The text of the first size characters up to the first NUL; "" for null.
        /// </summary>
        public static string ParseStr(char[] data, int size)
        {
            if (data == null)
            {
                return "";
            }
            int length = 0;
            while (length < size && length < data.Length && data[length] != '\0')
            {
                length++;
            }
            return new string(data, 0, length);
        }

        /// <summary>
        /// Keeps the first answer of each scanner: one per serial number, or per IP address for a
        /// scanner without one.
        /// </summary>
        public static void GetDistinct(ref List<NetDeviceInfo> deviceList)
        {
            if (deviceList == null)
            {
                return;
            }
            HashSet<string> seen = new HashSet<string>();
            deviceList = deviceList.FindAll(delegate(NetDeviceInfo device)
            {
                return device != null && seen.Add(string.IsNullOrEmpty(device.SerialNo) ? "ip=" + device.IP : "sn=" + device.SerialNo);
            });
        }
    }
}
