/*
 * Sends one device-info request datagram to every configured address on a single port, then waits
 * on all the sockets at once and turns each valid answer into a NetDeviceInfo. Broadcast opens one
 * socket per parseable address and keeps only those whose send succeeded. It polls them with
 * Socket.Select until WAITTIME seconds have passed since the sends, then closes them all before
 * returning. ParseDeviceInfo checks the header and decodes the JSON, and Log writes only when the
 * caller asked for a log. Bad addresses, failed sends and malformed answers are logged and
 * skipped, so the result may be empty but is never null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Web.Script.Serialization;
using MyDiagnosis;

namespace DraleNex
{
    /// <summary>
    /// Searches for scanners: sends NS_REQUEST_MSG by UDP to each address of the list (IPv4 or
    /// IPv6, broadcast allowed) and collects the answers, an NS_DEVICE_INFO_HEADER followed by
    /// Length bytes of UTF-8 JSON, until WAITTIME runs out.
    /// </summary>
    public class MyBroadcastSender
    {
        /// <summary>
        /// Values of the QR byte: a request carries 0, and ParseDeviceInfo accepts only answers
        /// carrying 1.
        /// </summary>
        private const byte QR_REQUEST = 0;
        private const byte QR_ANSWER = 1;
        private const byte TYPE_DEVICE_INFO = 3;

        /// <summary>
        /// Seconds to wait for answers.
        /// </summary>
        public static int WAITTIME = 5;

        private readonly List<string> m_IPList;
        private readonly int m_Port;

        public MyBroadcastSender(List<string> ipList, int port)
        {
            // A null list counts as empty, so Broadcast then sends nothing and returns an empty
            // list at once.
            m_IPList = ipList ?? new List<string>();
            m_Port = port;
        }

        public List<NetDeviceInfo> Broadcast(bool bAppendLog, string logFileName)
        {
            List<NetDeviceInfo> deviceList = new List<NetDeviceInfo>();
            List<Socket> sockets = new List<Socket>();
            // The request has no body (Length 0); its type asks for device information.
            NS_REQUEST_MSG request = new NS_REQUEST_MSG { QR = QR_REQUEST, Type = TYPE_DEVICE_INFO, signature = new char[8], Length = 0 };
            byte[] requestBytes = HostMessageHelper.GetBytes(request);

            foreach (string ip in m_IPList)
            {
                IPAddress address;
                if (!IPAddress.TryParse(ip, out address))
                {
                    Log(bAppendLog, logFileName, "MyBroadcastSender: invalid address " + ip);
                    continue;
                }
                Socket socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                try
                {
                    // IPv6 has no broadcast, so the option is set only on IPv4 sockets.
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        socket.EnableBroadcast = true;
                    }
                    socket.SendTo(requestBytes, new IPEndPoint(address, m_Port));
                    // Only sockets whose send went through are waited on; a failed one is closed
                    // right away.
                    sockets.Add(socket);
                }
                catch (Exception ex)
                {
                    socket.Close();
                    Log(bAppendLog, logFileName, "MyBroadcastSender: " + ip + ": " + ex.Message);
                }
            }

            // 64 KiB holds any single UDP datagram, and the buffer is reused for every answer.
            byte[] buffer = new byte[65536];
            DateTime endTime = DateTime.Now.AddSeconds(WAITTIME);
            while (sockets.Count > 0 && DateTime.Now < endTime)
            {
                // Select removes the sockets with nothing to read from the list it gets, so each
                // round works on a copy.
                List<Socket> readable = new List<Socket>(sockets);
                // Select takes microseconds: with 2.5 s left the wait is 2,500,000. The floor of
                // 1000 keeps the wait at least 1 ms when the time is nearly up.
                Socket.Select(readable, null, null, (int)Math.Max(1000, (endTime - DateTime.Now).TotalMilliseconds * 1000));
                foreach (Socket socket in readable)
                {
                    // ReceiveFrom needs an endpoint of the socket's own address family, and
                    // replaces it with the sender's address.
                    EndPoint remote = new IPEndPoint(socket.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
                    NS_DEVICE_INFO_085 deviceInfo;
                    try
                    {
                        int size = socket.ReceiveFrom(buffer, ref remote);
                        if (!ParseDeviceInfo(buffer, size, out deviceInfo))
                        {
                            Log(bAppendLog, logFileName, "MyBroadcastSender: skipped an answer from " + remote);
                            // A socket stays in the list after a skipped answer or an error, so it
                            // can still deliver answers until the time is up.
                            continue;
                        }
                    }
                    catch (SocketException ex)
                    {
                        Log(bAppendLog, logFileName, "MyBroadcastSender: " + ex.Message);
                        continue;
                    }
                    // The endpoint now holds the answering device's address and source port.
                    NetDeviceInfo device = new NetDeviceInfo(deviceInfo, (IPEndPoint)remote);
                    deviceList.Add(device);
                    Log(bAppendLog, logFileName, "MyBroadcastSender: answer from " + remote + ": " + device);
                }
            }

            // Sockets closed after a failed send are not in this list, so each socket is closed
            // once.
            foreach (Socket socket in sockets)
            {
                socket.Close();
            }
            return deviceList;
        }

        /// <summary>
        /// False for an answer shorter than its header and JSON, for a request, and for JSON that
        /// does not parse.
        /// </summary>
        private static bool ParseDeviceInfo(byte[] data, int size, out NS_DEVICE_INFO_085 deviceInfo)
        {
            deviceInfo = new NS_DEVICE_INFO_085();
            // Example: an answer of headerSize + 200 bytes is kept only if the header's Length is
            // 1 to 200. The JSON is read from the bytes right after the header.
            int headerSize = Marshal.SizeOf(typeof(NS_DEVICE_INFO_HEADER));
            if (size < headerSize)
            {
                return false;
            }
            NS_DEVICE_INFO_HEADER header = HostMessageHelper.GetStruct<NS_DEVICE_INFO_HEADER>(data);
            if (header.QR != QR_ANSWER || header.Length <= 0 || size - headerSize < header.Length)
            {
                return false;
            }
            try
            {
                deviceInfo.JsonData = new JavaScriptSerializer().Deserialize<NS_DEVICE_INFO_085_JSON>(Encoding.UTF8.GetString(data, headerSize, header.Length));
            }
            catch
            {
                return false;
            }
            // The header fields are copied only after the JSON has parsed, so on a false result
            // deviceInfo stays a fresh struct.
            deviceInfo.QR = header.QR;
            deviceInfo.Type = header.Type;
            deviceInfo.Code = header.Code;
            deviceInfo.Option = header.Option;
            deviceInfo.signature = header.signature;
            deviceInfo.Length = header.Length;
            return true;
        }

        private static void Log(bool bAppendLog, string logFileName, string message)
        {
            // Logging is off unless bAppendLog is set; the main window's search passes false.
            if (bAppendLog)
            {
                MyDebug.Write(logFileName, message, true);
            }
        }
    }
}
