/*
 * Unit tests that pin the exact behaviour of the program's helpers. They cover host-message
 * parsing, the connected-scanner key/value string, network checks, device text formats, the VSL
 * folder and grid copying. Several tests use real sockets, a local HTTP listener or temporary
 * folders, and release them before they end. The expected strings fix formats such as hex width,
 * letter case and key order, so a helper change that alters them fails here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DraleNex;
using IxlaLio;
using MyDevice;
using Xunit;

namespace VirtualScannerLink.Tests
{
    public class MyHostMessageHelperTests
    {
        private static HostMessage Message(string ip, string model, string sn, string data)
        {
            // Fields are padded with NULs to 32 chars and data to 128 bytes. The asserts show that
            // the parser ignores everything after the text.
            Func<string, char[]> chars = text => text.PadRight(32, '\0').ToCharArray();
            return new HostMessage { szHostIP = chars(ip), szModelName = chars(model), szSN = chars(sn), bData = Encoding.ASCII.GetBytes(data.PadRight(128, '\0')) };
        }

        [Fact]
        public void FixedFieldsWinAndTheDataBlockFillsEmptyOnes()
        {
            Dictionary<string, string> message = MyHostMessageHelper.ParseHostMessage(Message("127.0.0.1", "", "TST0001", "ip=127.0.0.9&model=SI-1000&sn=OTHER&func=2&"));
            Assert.Equal("127.0.0.1", message["ip"]);
            Assert.Equal("SI-1000", message["model"]);
            Assert.Equal("TST0001", message["sn"]);
            Assert.Equal("2", message["func"]);
        }

        [Fact]
        public void GetMessageValueFindsTheFirstKeyIgnoringCase()
        {
            byte[] data = Encoding.ASCII.GetBytes("sn=A&FUNC=3&func=4&bad=a=b");
            // The key is trimmed and matched ignoring case, and the first match, FUNC=3, wins over
            // func=4. A pair with two "=" signs gives "", just like a missing key or null data.
            Assert.Equal("3", MyHostMessageHelper.GetMessageValue(data, " Func "));
            Assert.Equal("", MyHostMessageHelper.GetMessageValue(data, "bad"));
            Assert.Equal("", MyHostMessageHelper.GetMessageValue(data, "missing"));
            Assert.Equal("", MyHostMessageHelper.GetMessageValue(null, "sn"));
        }

        [Fact]
        public void ParseHostIpReadsDottedTextOrSixteenAddressBytes()
        {
            // Read as text, the address stops at the first NUL.
            Assert.Equal("127.0.0.1", MyHostMessageHelper.ParseHostIp("127.0.0.1\0".PadRight(32, '\0').ToCharArray(), 32));
            // Sixteen address bytes followed by zero chars are read as IPv6. The result is eight
            // uppercase four-digit groups with no "::" shortening.
            char[] ipv6 = IPAddress.Parse("fd00::2").GetAddressBytes().Select(b => (char)b).Concat(new char[16]).ToArray();
            Assert.Equal("FD00:0000:0000:0000:0000:0000:0000:0002", MyHostMessageHelper.ParseHostIp(ipv6, 32));
        }
    }

    public class MyConnectedScannerKeyValueTests
    {
        [Fact]
        public void ComposeWritesIpOrIpv6AndHexIds()
        {
            // Dotted text gives ip=, and IPv6 gives ipv6=. Text that is not an address drops the
            // address pair entirely. IDs are written as 0x and four uppercase hex digits.
            Assert.Equal("ip=127.0.0.1;port=5549;vID=0x0638;pID=0x2BB1;model=SI-1000;sn=A1", MyConnectedScannerKeyValue.ComposeScannerInfoAsKeyValue("127.0.0.1", 5549, 0x0638, 0x2BB1, "SI-1000", "A1"));
            Assert.Equal("ipv6=::1;port=5549;vID=0x0001;pID=0x0002;model=M;sn=S", MyConnectedScannerKeyValue.ComposeScannerInfoAsKeyValue("::1", 5549, 1, 2, "M", "S"));
            Assert.Equal("port=5549;vID=0x0001;pID=0x0002;model=M;sn=S", MyConnectedScannerKeyValue.ComposeScannerInfoAsKeyValue("not-an-ip", 5549, 1, 2, "M", "S"));
        }

        [Fact]
        public void ParseReadsHexOrDecimalAndGivesZeroForBadValues()
        {
            ushort pID, vID;
            int port;
            string ip, sn, model;
            // Keys match in any case. "1592" parses as decimal and "0X2bb1" as hex. The model is
            // trimmed, and the first sn wins. The out order is pID before vID.
            MyConnectedScannerKeyValue.ParseScannerKeyValue("ipv6=::1;port=5549;VID=1592;pid=0X2bb1;model= SI-1000 ;sn=A1;sn=A2", out pID, out vID, out port, out ip, out sn, out model);
            Assert.Equal(new object[] { (ushort)0x2BB1, (ushort)1592, 5549, "::1", "A1", "SI-1000" }, new object[] { pID, vID, port, ip, sn, model });
            MyConnectedScannerKeyValue.ParseScannerKeyValue("ip=300.1.1.1;port=x;vID=0xZZ;pID=70000", out pID, out vID, out port, out ip, out sn, out model);
            Assert.Equal(new object[] { (ushort)0, (ushort)0, 0, "", "", "" }, new object[] { pID, vID, port, ip, sn, model });
        }
    }

    public class MyNetHelperTests
    {
        [Fact]
        public void IsSelfIpKnowsThisMachinesAddressesButNotLoopback()
        {
            foreach (IPAddress address in MyNetHelper.GetAllUnicastAddresses() ?? new IPAddress[0])
            {
                Assert.False(IPAddress.IsLoopback(address));
                Assert.True(MyNetHelper.IsSelfIp(address.ToString()));
            }
            Assert.False(MyNetHelper.IsSelfIp("127.0.0.1"));
        }

        [Fact]
        public void PortsHeldByAListenerAreSkipped()
        {
            // Port 0 lets the system pick a free port. The listener stays open while the checks
            // run, so that port is held.
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int tcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port, udpPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port, available;
                Assert.False(MyNetHelper.IsTcpPortAvailable(tcpPort));
                // The port found is above the held one and is itself free at that moment.
                Assert.True(MyNetHelper.GetAvailableTcpPort(tcpPort, out available));
                Assert.True(available > tcpPort && MyNetHelper.IsTcpPortAvailable(available));
                Assert.False(MyNetHelper.IsUdpPortAvailable(udpPort));
                Assert.True(MyNetHelper.GetAvailableUdpPort(udpPort, out available));
                Assert.True(available > udpPort && MyNetHelper.IsUdpPortAvailable(available));
            }
            tcp.Stop();
        }

        [Fact]
        public void ValidationOfHostsPortsAndAddresses()
        {
            Assert.Equal(new[] { true, true, false, false }, new[] { "localhost", "127.0.0.1", "", null }.Select(MyNetHelper.IsValidHost));
            Assert.Equal(new[] { false, true, true, false }, new[] { 0, 1, 65535, 65536 }.Select(MyNetHelper.IsValidPort));
            Assert.Equal(new[] { true, false, false, false }, new[] { "5549", "80a", "99999999999", "" }.Select(MyNetHelper.IsValidPort));
            Assert.Equal(new[] { true, false, false, false }, new[] { "127.0.0.1:5549", "127.0.0.1", "127.0.0.1:0", ":5549" }.Select(MyNetHelper.IsValidHostPort));
            string[] addresses = { "127.0.0.1", "::1", "0.0.0.0", "300.1.1.1", "" };
            Assert.Equal(new[] { true, true, false, false, false }, addresses.Select(MyNetHelper.IsValidIPAddress));
            Assert.Equal(new[] { true, false, false, false, false }, addresses.Select(MyNetHelper.IsIPv4Address));
            Assert.Equal(new[] { false, true, false, false, false }, addresses.Select(MyNetHelper.IsIPv6Address));
        }

        [Fact]
        public void GetAddressTakesLiteralsAsTheyAreAndLooksUpLocalhost()
        {
            string ip;
            Assert.Equal(IPAddress.Parse("127.0.0.5"), MyNetHelper.GetAddress("127.0.0.5"));
            Assert.True(IPAddress.IsLoopback(MyNetHelper.GetAddress("localhost")));
            Assert.True(MyNetHelper.GetAddress("127.0.0.5", out ip));
            Assert.Equal("127.0.0.5", ip);
            Assert.True(MyNetHelper.GetAddress("localhost", out ip));
            Assert.Equal("127.0.0.1", ip);
            Assert.False(MyNetHelper.GetAddress("::1", out ip));
            Assert.Equal("", ip);
        }

        [Fact]
        public void MachineNetworkAndPing()
        {
            Assert.Equal(Dns.GetHostName(), MyNetHelper.GetMachineName());
            int network = MyNetHelper.IsNetworkAvailable();
            // The result must be one of 0, -1 or -2, and it is -1 exactly when .NET reports no
            // network.
            Assert.Contains(network, new[] { 0, -1, -2 });
            Assert.Equal(!NetworkInterface.GetIsNetworkAvailable(), network == -1);
            string message;
            Assert.True(MyNetHelper.PingAddress(IPAddress.Loopback, out message), message);
            Assert.Equal("", message);
        }

        [Fact]
        public void MiBoxExistsWhenItsWebServerAnswers()
        {
            // Opening and closing a listener on port 0 finds a free port. HttpListener needs a
            // concrete port in its prefix.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string url = "http://127.0.0.1:" + port, message;
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url + "/");
            server.Start();
            List<string> requested = new List<string>();
            // The server answers exactly two requests, OK and then NotFound. Both checks still
            // return true, and the third call, after the server closes, fails with a message.
            Thread thread = new Thread(() =>
            {
                foreach (HttpStatusCode status in new[] { HttpStatusCode.OK, HttpStatusCode.NotFound })
                {
                    HttpListenerContext context = server.GetContext();
                    requested.Add(context.Request.HttpMethod + " " + context.Request.RawUrl);
                    context.Response.StatusCode = (int)status;
                    context.Response.Close();
                }
            });
            thread.Start();
            Assert.True(MyNetHelper.MiBoxExists(url, out message));
            Assert.True(MyNetHelper.MiBoxExists(url + "/", out message));
            thread.Join();
            server.Close();
            // With or without a trailing slash on the base URL, the request path is the same and
            // carries no double slash.
            Assert.Equal(new[] { "HEAD /getxmlcapability.xml", "HEAD /getxmlcapability.xml" }, requested);
            Assert.False(MyNetHelper.MiBoxExists(url, out message));
            Assert.NotEqual("", message);
        }
    }

    public class DeviceTextTests
    {
        [Fact]
        public void DeviceInfoTextWithAndWithoutJsonData()
        {
            NS_DEVICE_INFO_085 info = new NS_DEVICE_INFO_085 { Type = 3, Option = 7 };
            // Without JsonData every JSON-backed field prints as empty text, while Type and Option
            // still appear.
            Assert.Equal("Type: 3, model name: , device name: , option: 7, serialNo: , capability: , deviceType: , VID: , PID: , scsiPort: , IP: ", info.ToString());
            info.JsonData = new NS_DEVICE_INFO_085_JSON { ProductName = "SI-1000", DeviceName = "D", SerialNo = "S", Capability = "C", DeviceType = "1", VID = "0x0638", PID = "0x2BB1", ScsiPort = "P", IpAddr = "127.0.0.1" };
            Assert.Equal("Type: 3, model name: SI-1000, device name: D, option: 7, serialNo: S, capability: C, deviceType: 1, VID: 0x0638, PID: 0x2BB1, scsiPort: P, IP: 127.0.0.1", info.ToString());
        }

        [Fact]
        public void ScannerIdTextHasFourDigitHexIds()
        {
            ScannerIDEx id = new ScannerIDEx { Vendor = "Melrovik", Model = "SI-1000", VID = 1234, PID = 0x2BB1, SN = "S1" };
            // 1234 prints as 04D2: four uppercase hex digits. A default ScannerIDEx prints 0000
            // and empty strings.
            Assert.Equal("Vendor: Melrovik, model: SI-1000, VID: 04D2, PID: 2BB1, SN: S1", id.ToString());
            Assert.Equal("Vendor=Melrovik&Model=SI-1000&VID=04D2&PID=2BB1&SN=S1", id.FormatAsKeyValue());
            Assert.Equal("Vendor=&Model=&VID=0000&PID=0000&SN=", new ScannerIDEx().FormatAsKeyValue());
        }
    }

    public class FolderAndGridTests
    {
        [Fact]
        public void VslPathIsTheUsersFolderUnderCommonAppData()
        {
            // GetVslPath both returns and creates the user's folder under
            // CommonApplicationData\VSL.
            string expected = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\VSL\" + Environment.UserName;
            Assert.Equal(expected, MyVsl.GetVslPath());
            Assert.True(Directory.Exists(expected));

            string folder = Path.Combine(Path.GetTempPath(), "vsl-" + Guid.NewGuid().ToString("N"), "a", "b");
            // Both nested levels are made in one call. A second call on an existing folder also
            // returns true. The cleanup deletes the vsl-… folder two levels up.
            Assert.True(MyVsl.CreateDirIfNotExist(folder));
            Assert.True(Directory.Exists(folder));
            Assert.True(MyVsl.CreateDirIfNotExist(folder));
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(folder)), true);
        }

        [Fact]
        public void CopyDataGridViewCopiesValuesOnly()
        {
            DataGridView grid = new DataGridView();
            grid.Columns.Add("model", "Model");
            grid.Columns.Add(new DataGridViewImageColumn { Name = "icon" });
            grid.Rows.Add("SI-1000", null);
            grid.Rows.Add("SI-2000", null);
            grid.Rows[0].Tag = "tag";
            // The copy keeps each row's cell values but not its Tag.
            DataGridView copy = MyDataGridView.CopyDataGridView(grid);
            Assert.Equal(2, copy.Rows.Count);
            Assert.Equal(new object[] { "SI-1000", "SI-2000" }, new[] { copy.Rows[0].Cells[0].Value, copy.Rows[1].Cells[0].Value });
            Assert.Null(copy.Rows[0].Tag);

            MyDataGridView.PreventRedX(grid);
            // An image column otherwise shows a default placeholder image for null cells; after
            // PreventRedX its NullValue is null.
            Assert.Null(grid.Columns["icon"].DefaultCellStyle.NullValue);
        }
    }
}
