// Stand-in scanner: no real device. It answers the search (UDP port 5549) on the loopback address
// it is given with its own model, serial no, VID and PID, and sends this computer's host-message
// port (TCP 5550) a front-panel button press or a "missing" message, as the scanner does.
//   StandInScanner.exe answer <ip> <model> <serial no> <vid> <pid>   answers until stopped
//   StandInScanner.exe press <ip> <serial no> <button>               presses a button
//   StandInScanner.exe missing <ip> <serial no>                      reports the scanner missing
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using DraleNex;
using VirtualScannerLink;

namespace StandIn
{
    public class StandInScanner : IDisposable
    {
        public const int SearchPort = 5549;
        public const int HostMessagePort = 5550;

        private readonly UdpClient m_Udp;
        private readonly byte[] m_Answer;

        public StandInScanner(string ip, string model, string serialNo, string vid, string pid)
        {
            NS_DEVICE_INFO_085_JSON info = new NS_DEVICE_INFO_085_JSON
            {
                ProductName = model, DeviceName = model, SerialNo = serialNo, Capability = "0",
                DeviceType = "1", VID = vid, PID = pid, ScsiPort = "", IpAddr = ip
            };
            byte[] json = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(info));
            // The 20-byte header: QR 1 (answer), Type 3, Code, Option, signature, Length of the JSON.
            MemoryStream answer = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(answer);
            writer.Write((byte)1);
            writer.Write((byte)3);
            writer.Write((ushort)0);
            writer.Write((uint)0);
            writer.Write(new byte[8]);
            writer.Write(json.Length);
            writer.Write(json);
            m_Answer = answer.ToArray();

            m_Udp = new UdpClient(new IPEndPoint(IPAddress.Parse(ip), SearchPort));
            Thread thread = new Thread(AnswerRequests);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Answers each search request (QR 0, Type 3) until disposed.
        /// </summary>
        private void AnswerRequests()
        {
            try
            {
                while (true)
                {
                    IPEndPoint remote = null;
                    byte[] request = m_Udp.Receive(ref remote);
                    if (request.Length >= 20 && request[0] == 0 && request[1] == 3)
                    {
                        m_Udp.Send(m_Answer, m_Answer.Length, remote);
                    }
                }
            }
            catch (Exception)
            {
                // closed
            }
        }

        public void Dispose()
        {
            m_Udp.Close();
        }

        /// <summary>
        /// Sends one host message from the scanner at ip to port 5550 of this computer.
        /// </summary>
        public static void SendHostMessage(ErrorHostMessage message, string ip, string serialNo, string data)
        {
            HostMessage hostMessage = new HostMessage
            {
                szHostIP = Fixed(ip, 32),
                szModelName = Fixed("", 32),
                szSN = Fixed(serialNo, 32),
                dwMessage = (uint)message,
                bData = Encoding.ASCII.GetBytes(data.PadRight(128, '\0'))
            };
            byte[] bytes = HostMessageHelper.GetHostMessageBytes(hostMessage);
            using (TcpClient client = new TcpClient("127.0.0.1", HostMessagePort))
            {
                client.GetStream().Write(bytes, 0, bytes.Length);
            }
        }

        private static char[] Fixed(string text, int size)
        {
            return text.PadRight(size, '\0').ToCharArray(0, size);
        }

        static int Main(string[] args)
        {
            string mode = (args.Length > 0) ? args[0] : "";
            if (mode == "answer" && args.Length == 6)
            {
                using (new StandInScanner(args[1], args[2], args[3], args[4], args[5]))
                {
                    Console.WriteLine("Stand-in scanner {0} ({1}) answers on {2}:{3}", args[2], args[3], args[1], SearchPort);
                    Thread.Sleep(Timeout.Infinite);
                }
            }
            if (mode == "press" && args.Length == 4)
            {
                SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED, args[1], args[2], "func=" + args[3]);
                return 0;
            }
            if (mode == "missing" && args.Length == 3)
            {
                SendHostMessage(ErrorHostMessage.ERR_SCANNER_MISSING, args[1], args[2], "");
                return 0;
            }
            Console.Error.WriteLine("usage: StandInScanner.exe answer <ip> <model> <serial no> <vid> <pid>");
            Console.Error.WriteLine("       StandInScanner.exe press <ip> <serial no> <button>");
            Console.Error.WriteLine("       StandInScanner.exe missing <ip> <serial no>");
            return 1;
        }
    }
}
