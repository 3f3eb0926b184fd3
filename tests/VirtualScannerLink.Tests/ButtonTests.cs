/*
 * Integration tests for scanner-button handling. DriverRegistry writes StillImage and USB device
 * keys, plus the command lines of registered applications, into the local-machine registry and
 * removes them afterwards. ButtonTests sets up that registry and a Sandbox with settings pointing
 * at 127.0.0.1. A StandInScanner then sends host messages as a scanner would. Button messages
 * should start ButtonManager.exe, and the tests compare its log lines with the expected /StiDevice
 * and /StiEvent arguments. xUnit constructs and disposes the class for each test, so every test
 * starts from fresh keys and settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DraleNex;
using Microsoft.Win32;
using MyDevice;
using StandIn;
using Xunit;

namespace VirtualScannerLink.Tests
{
    /// <summary>
    /// Writes into Mono's registry what the scanner driver's installation writes, and removes it
    /// again; registered applications get their old values back.
    /// </summary>
    internal sealed class DriverRegistry : IDisposable
    {
        /// <summary>
        /// Each key path this helper created, deleted on Dispose. Installing the same number twice
        /// only adds a duplicate path, which the non-throwing delete tolerates.
        /// </summary>
        private readonly List<string> m_Keys = new List<string>();
        /// <summary>
        /// The value each application name had before its first registration, or null if it had
        /// none, so Dispose can restore or remove it.
        /// </summary>
        private readonly Dictionary<string, object> m_Apps = new Dictionary<string, object>();

        /// <summary>
        /// The defaults describe a device that the other tests treat as present. The info test
        /// overrides matchingDeviceId and createFileName to produce a device without basic info and
        /// an inactive device.
        /// </summary>
        public void Install(string number, string serialNo, string vendor, string matchingDeviceId = @"usb\vid_0638&pid_2bb1", string createFileName = @"\\.\Usbscan0")
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MyScannerUtilEx.StiDeviceRegistry + "\\" + number))
            {
                key.SetValue("DriverDesc", "SI-1000");
                key.SetValue("ProviderName", vendor);
                key.SetValue("DeviceType", 1);
                key.SetValue("SubClass", "StillImage");
                key.SetValue("MatchingDeviceId", matchingDeviceId);
                key.SetValue("CreateFileName", createFileName);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MyScannerUtilEx.UsbDeviceRegistry + @"\Vid_0638&Pid_2bb1\" + serialNo))
            {
                // The USB serial key's Driver value names the StillImage key by number. The
                // lookups asserted below follow this link between serial and key number.
                key.SetValue("Driver", MyScannerUtilEx.StiDeviceKey + "\\" + number);
            }
            m_Keys.Add(MyScannerUtilEx.StiDeviceRegistry + "\\" + number);
            m_Keys.Add(MyScannerUtilEx.UsbDeviceRegistry + @"\Vid_0638&Pid_2bb1\" + serialNo);
        }

        public void RegisterApp(string name, string commandLine)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MyStiApp.RegisteredAppReg))
            {
                // Only the first registration of a name records its prior value. Otherwise a
                // second call would save the test's own value as the one to restore.
                if (!m_Apps.ContainsKey(name))
                {
                    m_Apps.Add(name, key.GetValue(name));
                }
                key.SetValue(name, commandLine);
            }
        }

        public void Dispose()
        {
            foreach (string key in m_Keys)
            {
                // With false, a key that is already gone raises no error.
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MyStiApp.RegisteredAppReg))
            {
                foreach (KeyValuePair<string, object> app in m_Apps)
                {
                    // Null means the name was not registered before the test, so it is deleted
                    // rather than set back.
                    if (app.Value == null)
                    {
                        key.DeleteValue(app.Key, false);
                    }
                    else
                    {
                        key.SetValue(app.Key, app.Value);
                    }
                }
            }
        }
    }

    public class ButtonTests : IDisposable
    {
        /// <summary>
        /// The device argument ButtonManager logs is this prefix followed by the StillImage key
        /// number, such as 0901.
        /// </summary>
        private const string StiDevice = "/StiDevice:{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\";
        private static readonly string ButtonManager = Path.Combine(Sandbox.ProgramFolder, "ButtonManager.exe");
        private static readonly string ButtonManagerLog = Path.Combine(Sandbox.ProgramFolder, "ButtonManager.log");
        private readonly Sandbox m_Sandbox = new Sandbox();
        private readonly DriverRegistry m_Registry = new DriverRegistry();

        public ButtonTests()
        {
            m_Registry.Install("0901", "TST0001", "Melrovik");
            m_Registry.RegisterApp("Scanner Button Manager", "\"" + ButtonManager + "\" /StiDevice:%1 /StiEvent:%2");
            File.Delete(ButtonManagerLog);
            // The settings are saved before the main window starts, so it reads the one-address
            // search list and the short timeout. connectedScanner names serial TST0001, which
            // Install tied to key 0901.
            Sandbox.SaveSettings((ref MySettingStruct s) =>
            {
                s.timeout = 1;
                s.ipList = new List<string> { "127.0.0.1" };
                s.connectedScanner = "ip=127.0.0.1;port=5549;vID=0x0638;pID=0x2BB1;model=SI-1000;sn=TST0001";
            });
        }

        public void Dispose()
        {
            m_Sandbox.Dispose();
            m_Registry.Dispose();
        }

        private static string[] WaitForButtonManager(int starts)
        {
            // Polls until the log has at least the requested number of lines. It then pauses 500
            // ms so a late further start can also be written and caught by the exact comparison.
            // An array is still returned if the log never appears.
            Ui.WaitFor(() => File.Exists(ButtonManagerLog) && File.ReadAllLines(ButtonManagerLog).Length >= starts, 10);
            Thread.Sleep(500);
            return File.Exists(ButtonManagerLog) ? File.ReadAllLines(ButtonManagerLog) : new string[0];
        }

        [Fact]
        public void ButtonPressStartsTheButtonManagerWithTheScannerAndEvent()
        {
            Ui.ShowMainWindow();
            // A short press with func=1 and a long press with func=3 must give different /StiEvent
            // values in the log.
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED, "127.0.0.1", "TST0001", "func=1");
            WaitForButtonManager(1); // each start appends on its own, so the order is kept by waiting
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_LONG_PRESSED, "127.0.0.1", "TST0001", "func=3&sn=TST0001");
            Assert.Equal(new[]
            {
                StiDevice + "0901 /StiEvent:{2F596C80-76EC-11da-AAFD-0050BA1ACA6F}",
                StiDevice + "0901 /StiEvent:{2F596C82-76EC-11da-AAFD-0050BA1ACA6F}"
            }, WaitForButtonManager(2));
        }

        [Fact]
        public void VendorOutsideTheTableIsReadFromVendorIni()
        {
            m_Registry.Install("0902", "TST0002", "Acme");
            m_Registry.RegisterApp("Acme Button Manager", "\"" + ButtonManager + "\" /StiDevice:%1 /StiEvent:%2");
            // Acme is outside the built-in vendor table. The ini gives its registered application
            // name under stiname, and the event GUID to send for button 2.
            m_Sandbox.WriteBesideProgram("Vendor.ini", "[Acme]\nstiname=Acme Button Manager\n2={0000000A-0000-0000-0000-000000000002}\n");
            Ui.ShowMainWindow();
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED, "127.0.0.1", "TST0002", "func=2");
            Assert.Equal(new[] { StiDevice + "0902 /StiEvent:{0000000A-0000-0000-0000-000000000002}" }, WaitForButtonManager(1));
        }

        [Fact]
        public void ButtonOutsideOneToNineOrUnknownSerialNoStartsNothing()
        {
            Ui.ShowMainWindow();
            // func=10 and func=0 fall outside 1 to 9, and UNKNOWN has no device key. The single
            // expected line, for func=9, shows that none of the first three started anything.
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED, "127.0.0.1", "TST0001", "func=10");
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED, "127.0.0.1", "TST0001", "func=0");
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED, "127.0.0.1", "UNKNOWN", "func=1");
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED, "127.0.0.1", "TST0001", "func=9");
            Assert.Equal(new[] { StiDevice + "0901 /StiEvent:{2F596C88-76EC-11da-AAFD-0050BA1ACA6F}" }, WaitForButtonManager(1));
        }

        [Fact]
        public void MissingScannerShowsLostAndStartsReLink()
        {
            Form1 main = Ui.ShowMainWindow();
            using (new StandInScanner("127.0.0.1", "SI-1000", "TST0001", "0x0638", "0x2BB1"))
            {
                Ui.Click(main, "buttonSearch");
            }
            Assert.Null(Ui.Get<ReLinkMonitor>(main, "m_ReLinkMonitor"));
            StandInScanner.SendHostMessage(ErrorHostMessage.ERR_SCANNER_MISSING, "127.0.0.1", "TST0001", "");
            Label status = Ui.Get<Label>(main, "labelStatus");
            Assert.True(Ui.WaitFor(() => status.Text == "Linked scanner lost: SI-1000 (TST0001)", 10));
            Assert.NotNull(Ui.Get<ReLinkMonitor>(main, "m_ReLinkMonitor"));
        }

        [Fact]
        public void ScannerInfoIsReadFromTheStillImageAndUsbKeys()
        {
            ScannerIDEx info = MyScannerUtilEx.GetScannerBasicInfo(MyScannerUtilEx.StiDeviceKey + "\\0901");
            // The serial comes back in lower case even though TST0001 was installed.
            Assert.Equal("Vendor=Melrovik&Model=SI-1000&VID=0638&PID=2BB1&SN=tst0001", info.FormatAsKeyValue());
            Assert.Equal("0901", MyScannerUtilEx.GetScannerStiSerialNumberKey("0638", "2BB1", "TST0001"));
            Assert.Equal("tst0001", MyScannerUtilEx.GetScannerSnByUsbDriverID("0638", "2BB1", MyScannerUtilEx.StiDeviceKey + "\\0901"));
            // A driver id under a different class key finds no serial and gives "".
            Assert.Equal("", MyScannerUtilEx.GetScannerSnByUsbDriverID("0638", "2BB1", "{00000000-0000-0000-0000-000000000000}\\0901"));

            m_Registry.Install("0903", "TST0003", "Melrovik", matchingDeviceId: @"usb\class_ff");
            // A MatchingDeviceId without vid and pid gives no basic info at all.
            Assert.Null(MyScannerUtilEx.GetScannerBasicInfo(MyScannerUtilEx.StiDeviceKey + "\\0903"));

            m_Registry.Install("0904", "TST0004", "Inactive", createFileName: "");
            ScannerIDEx inactive = new ScannerIDEx { Vendor = "Inactive", Model = "SI-1000", VID = 0x0638, PID = 0x2BB1 };
            // The device with an empty CreateFileName is found with false and skipped with true.
            Assert.Equal("", MyScannerUtilEx.GetScannerStiSerialNumberKey(inactive, true));
            Assert.Equal("0904", MyScannerUtilEx.GetScannerStiSerialNumberKey(inactive, false));
        }

        [Fact]
        public void RegisteredAppIsTheCommandLineBeforeItsStiArguments()
        {
            m_Registry.RegisterApp("Test Quoted", "\"/opt/scan/Button Manager.exe\" /StiDevice:%1 /StiEvent:%2");
            m_Registry.RegisterApp("Test Plain", "/opt/scan/ButtonManager.exe");
            Assert.Equal("/opt/scan/Button Manager.exe", MyStiApp.GetStiRegisteredApp("Test Quoted"));
            Assert.Equal("/opt/scan/ButtonManager.exe", MyStiApp.GetStiRegisteredApp("Test Plain"));
            Assert.Equal("", MyStiApp.GetStiRegisteredApp("Test Missing"));
        }

        [Fact]
        public void VendorsOfOneFamilyShareMelroviksButtonManager()
        {
            // Assert.Same checks a shared reference. Melrovik, obrefen and velbevan share one
            // functionGUID instance and one application path, while brother has its own table.
            MyVendorStruct melrovik = MyVendorInfo.Info["Melrovik"];
            Assert.Equal(ButtonManager, melrovik.appFullPath);
            foreach (string vendor in new[] { "obrefen", "velbevan" })
            {
                Assert.Equal(melrovik.appFullPath, MyVendorInfo.Info[vendor].appFullPath);
                Assert.Same(melrovik.functionGUID, MyVendorInfo.Info[vendor].functionGUID);
            }
            Assert.NotSame(melrovik.functionGUID, MyVendorInfo.Info["brother"].functionGUID);
        }
    }
}
