/*
 * Tests the network search. It covers the main window's search and link buttons, the re-link
 * monitor that waits for the linked scanner, and the lower parts MyBroadcastSender,
 * MyNetworkScanner and ReLinkMonitor. Scanners answer only while their StandInScanner objects are
 * inside a using block, so a search after the block finds nothing. Settings go through a Sandbox,
 * and a timeout of 1 keeps each search short.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using DraleNex;
using StandIn;
using Xunit;

namespace VirtualScannerLink.Tests
{
    public class SearchTests : IDisposable
    {
        /// <summary>
        /// The connectedScanner string that linking saves: address, port 5549, vendor and product
        /// ids, model and serial.
        /// </summary>
        private const string LinkedScanner = "ip=127.0.0.1;port=5549;vID=0x0638;pID=0x2BB1;model=SI-1000;sn=SIM0001";
        private readonly Sandbox m_Sandbox = new Sandbox();

        public void Dispose()
        {
            m_Sandbox.Dispose();
        }

        /// <summary>
        /// Reads every grid cell as text and sorts the rows by the serial column, so the order in
        /// which answers arrived does not matter.
        /// </summary>
        private static string[][] Rows(Form1 main)
        {
            return Ui.Get<DataGridView>(main, "dataGridViewScanner").Rows.Cast<DataGridViewRow>()
                .Select(row => row.Cells.Cast<DataGridViewCell>().Select(cell => (string)cell.Value).ToArray())
                .OrderBy(row => row[2]).ToArray();
        }

        [Fact]
        public void SearchListsEachScannerOnceAndLinkSavesTheSelectedOne()
        {
            // model.ini maps a lower-case model to a display name, so SI-2000 is shown under that
            // name, while SI-1000 has no entry and keeps its model name.
            m_Sandbox.WriteBesideProgram("model.ini", "[displayname]\nsi-2000=Stand-in Scanner 2000\n");
            Sandbox.SaveSettings((ref MySettingStruct s) => { s.timeout = 1; s.ipList = new List<string> { "127.0.0.1", "127.0.0.2", "127.0.0.1" }; });
            Form1 main = Ui.ShowMainWindow();
            Label status = Ui.Get<Label>(main, "labelStatus");
            using (new StandInScanner("127.0.0.1", "SI-1000", "SIM0001", "0x0638", "0x2BB1"))
            using (new StandInScanner("127.0.0.2", "SI-2000", "SIM0002", "1592", "11185"))
            {
                // The search runs while both scanners exist, and the grid keeps the results after
                // they are gone.
                Ui.Click(main, "buttonSearch");
            }
            Assert.Equal(new[] { new[] { "SI-1000", "127.0.0.1", "SIM0001" }, new[] { "Stand-in Scanner 2000", "127.0.0.2", "SIM0002" } }, Rows(main));
            Assert.Equal("2 scanner(s) found.", status.Text);

            DataGridView grid = Ui.Get<DataGridView>(main, "dataGridViewScanner");
            // Selecting the row is enough for Link to save that scanner's string and show it as
            // linked.
            grid.Rows.Cast<DataGridViewRow>().First(row => (string)row.Cells[2].Value == "SIM0001").Selected = true;
            Ui.Click(main, "buttonLink");
            Assert.Equal(LinkedScanner, Sandbox.ReadSettings().connectedScanner);
            Assert.Equal("Linked: SI-1000 (SIM0001)", status.Text);

            // The scanners are gone now, so the grid is emptied and the status says none were
            // found.
            Ui.Click(main, "buttonSearch");
            Assert.Empty(Rows(main));
            Assert.Equal("No scanner found.", status.Text);
        }

        [Fact]
        public void ReLinkMonitorRunsUntilTheLinkedScannerAnswersAndTellsTheMainWindow()
        {
            // With autoReLink off, no monitor is created even though a scanner is linked.
            Sandbox.SaveSettings((ref MySettingStruct s) => { s.timeout = 1; s.ipList = new List<string> { "127.0.0.1" }; s.connectedScanner = LinkedScanner; s.autoReLink = false; });
            Form1 main = Ui.ShowMainWindow();
            Assert.Null(Ui.Get<ReLinkMonitor>(main, "m_ReLinkMonitor"));
            main.Close();

            // Re-link is on by default and the period is 10 s. The log file is deleted so that
            // what it holds comes only from this run.
            Sandbox.SaveSettings((ref MySettingStruct s) => { s.timeout = 1; s.ipList = new List<string> { "127.0.0.1", "127.0.0.2" }; s.connectedScanner = LinkedScanner; s.autoReLinkTime = 10; });
            File.Delete("VSLReconnectLog.txt");
            // Opened in locale 1028, so the status texts are in that locale.
            main = Ui.ShowMainWindow("1028");
            Label status = Ui.Get<Label>(main, "labelStatus");
            Assert.NotNull(Ui.Get<ReLinkMonitor>(main, "m_ReLinkMonitor"));
            Assert.Equal("正在等待已連結的掃描器：SI-1000 (SIM0001)", status.Text);
            // At first only another scanner answers, so the monitor logs that SIM0001 is missing
            // and keeps going.
            using (new StandInScanner("127.0.0.2", "SI-2000", "SIM0002", "0x0638", "0x2BB1"))
            {
                Assert.True(Ui.WaitFor(() => File.Exists("VSLReconnectLog.txt") && File.ReadAllText("VSLReconnectLog.txt").Contains("sn: SIM0001 doesn't exist."), 20));
                using (new StandInScanner("127.0.0.1", "SI-1000", "SIM0001", "0x0638", "0x2BB1"))
                {
                    // Once SIM0001 answers, the monitor stops and the window's m_ReLinkMonitor
                    // field goes back to null.
                    Assert.True(Ui.WaitFor(() => Ui.Get<ReLinkMonitor>(main, "m_ReLinkMonitor") == null, 20));
                }
            }
            Assert.Equal("已連結：SI-1000 (SIM0001)", status.Text);
            Assert.Contains("sn: SIM0001 exists.", File.ReadAllText("VSLReconnectLog.txt"));
        }

        [Fact]
        public void AnswersTooShortOrNotJsonAreSkipped()
        {
            // Bytes 16 to 19 carry the body length: 6 matches the six-byte <xml/>, while 40 claims
            // more than the 16-byte JSON that is sent.
            byte[] header = new byte[20];
            header[0] = 1;
            header[1] = 3;
            using (UdpClient responder = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.3"), 5549)))
            using (new StandInScanner("127.0.0.1", "SI-1000", "SIM0001", "0x0638", "0x2BB1"))
            {
                responder.BeginReceive(delegate(IAsyncResult result)
                {
                    IPEndPoint sender = null;
                    responder.EndReceive(result, ref sender);
                    byte[] notJson = header.Concat(Encoding.UTF8.GetBytes("<xml/>")).ToArray();
                    BitConverter.GetBytes(6).CopyTo(notJson, 16);
                    byte[] cutShort = header.Concat(Encoding.UTF8.GetBytes("{\"SerialNo\":\"X\"}")).ToArray();
                    BitConverter.GetBytes(40).CopyTo(cutShort, 16);
                    // A 12-byte reply shorter than the header, a body that is not JSON, and a JSON
                    // body shorter than its stated length; none of them may yield a device.
                    foreach (byte[] answer in new[] { new byte[12], notJson, cutShort })
                    {
                        responder.Send(answer, answer.Length, sender);
                    }
                }, null);
                // WAITTIME is static, so this short wait applies to every later sender in the
                // process.
                MyBroadcastSender.WAITTIME = 1;
                List<NetDeviceInfo> devices = new MyBroadcastSender(new List<string> { "127.0.0.3", "127.0.0.1" }, 5549).Broadcast(false, "");
                Assert.Equal(new[] { "SIM0001" }, devices.Select(device => device.SerialNo));
                // The PID comes back as a number parsed from the hex text.
                Assert.Equal(0x2BB1, devices[0].PID);
            }
        }

        [Fact]
        public void GetDistinctKeepsOneEntryPerSerialNoOrAddress()
        {
            Func<string, string, NetDeviceInfo> device = (sn, ip) => new NetDeviceInfo { IP = ip, DeviceInfo = new NS_DEVICE_INFO_085 { JsonData = new NS_DEVICE_INFO_085_JSON { SerialNo = sn } } };
            List<NetDeviceInfo> devices = new List<NetDeviceInfo> { device("A", "127.0.0.1"), device("A", "::1"), device("", "127.0.0.2"), device(null, "127.0.0.2"), device("", "127.0.0.4"), null };
            // Works in place through ref. For a repeated serial the first entry is kept, entries
            // with no serial are reduced to one per address, and the null element is dropped.
            MyNetworkScanner.GetDistinct(ref devices);
            Assert.Equal(new[] { "A/127.0.0.1", "/127.0.0.2", "/127.0.0.4" }, devices.Select(d => d.SerialNo + "/" + d.IP));
        }

        [Fact]
        public void ParseStrStopsAtNulOrSize()
        {
            // A null array gives an empty string. Otherwise characters are taken up to the first
            // NUL or up to the size, whichever comes first.
            Assert.Equal("", MyNetworkScanner.ParseStr(null, 32));
            Assert.Equal("SI", MyNetworkScanner.ParseStr("SI\0-1000".ToCharArray(), 32));
            Assert.Equal("SI-", MyNetworkScanner.ParseStr("SI-1000".ToCharArray(), 3));
        }

        [Fact]
        public void AutoReLinkTimeTakesSecondsOrOldMinutesElseTheDefault()
        {
            // Compared by position: 10 and 300 stay as seconds, and 5 is read as minutes, giving
            // 300. 1 gives 60, and 0, 9 and 301 fall back to 60.
            Assert.Equal(new uint[] { 10, 300, 60, 300, 60, 60, 60 },
                new uint[] { 10, 300, 1, 5, 0, 9, 301 }.Select(ReLinkMonitor.GetSuitalbeAutoReLinkTime));
        }

        [Fact]
        public void ReLinkLogStartsAnewPast10MB()
        {
            // Built with an empty address list; only its logging is used here.
            ReLinkMonitor monitor = new ReLinkMonitor(new List<string>(), "SI-1000", "SIM0001", 1, 10);
            // A file of exactly 10485760 bytes is not yet past the limit, so the next line is
            // appended.
            File.WriteAllBytes("VSLReconnectLog.txt", new byte[10485760]);
            monitor.LogMessage("kept");
            Assert.Equal(10485760 + "kept".Length + Environment.NewLine.Length, new FileInfo("VSLReconnectLog.txt").Length);
            // The file is now past the limit, so it is replaced and holds only the new line.
            monitor.LogMessage("new");
            Assert.Equal("new" + Environment.NewLine, File.ReadAllText("VSLReconnectLog.txt"));
        }
    }
}
