using System.Net;
using VirtualScannerLink;

namespace DraleNex
{
    /// <summary>
    /// One scanner's answer to the search, with the address and port it came from.
    /// </summary>
    public class NetDeviceInfo
    {
        public NS_DEVICE_INFO_085 DeviceInfo;
        public string IP = "";
        public int Port;

        public NetDeviceInfo()
        {
        }

        public NetDeviceInfo(NS_DEVICE_INFO_085 deviceInfo, IPEndPoint endPoint)
        {
            DeviceInfo = deviceInfo;
            IP = endPoint.Address.ToString();
            Port = endPoint.Port;
        }

        public string SerialNo
        {
            get { return DeviceInfo.JsonData.SerialNo; }
        }

        public string Model
        {
            get { return DeviceInfo.JsonData.ProductName; }
        }

        /// <summary>
        /// VID and PID are sent as text, decimal or "0x" hex.
        /// </summary>
        public ushort VID
        {
            get { return MyConnectedScannerKeyValue.ConvertToUshort(DeviceInfo.JsonData.VID); }
        }

        public ushort PID
        {
            get { return MyConnectedScannerKeyValue.ConvertToUshort(DeviceInfo.JsonData.PID); }
        }

        public override string ToString()
        {
            return DeviceInfo.ToString();
        }
    }
}
