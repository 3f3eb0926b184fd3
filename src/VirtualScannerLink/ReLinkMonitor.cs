/*
 * Periodically searches the network for the last connected scanner and, once it is seen, posts a
 * device-ready message to windows. A System.Timers.Timer tick starts a BackgroundWorker running
 * BackgroundAction. That pass pauses the timer, broadcasts a discovery search, matches the results
 * by serial number and posts the ready message. It then re-arms the timer from the current
 * AutoReLinkTime. Start must run first to create the timer, and Stop disposes it and keeps a
 * running pass from re-arming it; log writes from the different threads are serialized by one
 * lock.
 */
namespace VirtualScannerLink
{
    using System;
    using System.Collections.Generic;
    using System.Timers;
    using System.ComponentModel;
    using System.Management;

    using VirtualScannerLink;
    using MyDiagnosis;
    using DraleNex;
    using MySystem;

    internal class ReLinkMonitor
    {
        /// <summary>
        /// Reused for every tick; its cancellation flag is read only at the start of
        /// BackgroundAction and in its finally block.
        /// </summary>
        private BackgroundWorker m_BackgroundWorker;
        /// <summary>
        /// Created by Start and set to null by Stop; BackgroundAction pauses and re-arms it around
        /// each search.
        /// </summary>
        private Timer m_Timer;

        private string m_ErrorMessage = "";
        /// <summary>
        /// Copied into the static MyBroadcastSender.WAITTIME before every search, so it also
        /// changes that setting for every other sender in the process.
        /// </summary>
        private int m_WaitTime = 5;

        #region Action interval

        /// <summary>
        /// These bounds are in seconds; values inside them pass GetSuitalbeAutoReLinkTime
        /// unchanged, and the default also serves as the multiplier for the values 1 to 5.
        /// </summary>
        public const uint MaxAutoReLinkTime = 300; // 5 minutes
        public const uint MinAutoReLinkTime = 10;   // 10 seconds
        public const uint DefaultAutoReLinkTime = 60; // 60 seconds

        /// <summary>
        /// Maximum connection attempts counted by SendHostMessage.
        /// </summary>
        private const int RetryCount = 3;
        public uint AutoReLinkTime
        {
            get
            {
                return m_AutoReLinkTime;
            }
            set
            {
                // The setter normalizes the value, but the constructor assigns m_AutoReLinkTime
                // directly, so a value given there is not normalized; either way a new value is
                // used the next time the timer is armed.
                m_AutoReLinkTime = GetSuitalbeAutoReLinkTime(value);
            }
        }

        // Min 10 seconds
        // Max 5 minutes
        public static uint GetSuitalbeAutoReLinkTime(uint value)
        {
            // Worked values: 30 returns 30, 3 returns 180 (3 × 60), and 0 or 400 fall through to
            // 60.
            if (value >= MinAutoReLinkTime && value <= MaxAutoReLinkTime)
            {
                return value;
            }

            // upgrade from 1.0
            // 1 ~ 5 means minutes 
            if (value >= 1 && value <= 5)
            {
                return value * DefaultAutoReLinkTime;
            }

            // minimal settings
            return DefaultAutoReLinkTime;
        }

        /* Convert to milliseconds */
        private uint GetAutoReLinkTimerMilliseconds()
        {
            return GetAutoReLinkTimerMilliseconds(m_AutoReLinkTime);
        }

        /* Convert to milliseconds */
        private uint GetAutoReLinkTimerMilliseconds(uint autoReLinkTime)
        {
            // Seconds to milliseconds, e.g. the default 60 becomes 60000.
            return autoReLinkTime * 1000;
        }

        #endregion

        private string m_LogFilename = "VSLReconnectLog.txt";

        /// <summary>
        /// Read each time the timer is armed, so a change takes effect at the next wait without a
        /// restart.
        /// </summary>
        public uint m_AutoReLinkTime = DefaultAutoReLinkTime;
        /// <summary>
        /// Last computed timer interval in milliseconds, recomputed before every arming.
        /// </summary>
        private uint m_ActionInterval;

        private List<string> m_IPList;
        private string m_Model;
        private string m_SN;

        /// <summary>
        /// Replaced by every SearchDevices call and read by LastConnectScannerFound, so the search
        /// must run before the check; it may be null.
        /// </summary>
        private List<NetDeviceInfo> m_DiscoveredDeviceList;

        /// <summary>
        /// One lock for all LogMessage calls, which come from the worker thread as well as from
        /// callers of this instance.
        /// </summary>
        private object logObject = new object();
        /// <summary>
        /// 10485760 bytes is 10 × 1024 × 1024.
        /// </summary>
        private long m_MaxLogSize = 10485760;   //10M

        #region constructor

        public ReLinkMonitor(List<string> ipList, string model, string sn, int waitTime, int autoReLinkTime)
        {
            m_IPList = ipList;
            m_Model = model;
            m_SN = sn;
            m_WaitTime = waitTime;
            m_AutoReLinkTime = (uint)autoReLinkTime;

            // Also computed here, although Start recomputes it before arming the timer.
            m_ActionInterval = GetAutoReLinkTimerMilliseconds(m_AutoReLinkTime);

            // Cancellation support must be enabled, or CancelAsync in Stop and the finalizer would
            // throw InvalidOperationException.
            m_BackgroundWorker = new BackgroundWorker();
            m_BackgroundWorker.DoWork += new DoWorkEventHandler(BackgroundAction);
            m_BackgroundWorker.WorkerSupportsCancellation = true;
        }

        #endregion

        #region destructor

        /// <summary>
        /// Runs on the finalizer thread: it cancels a busy worker, drops the reference and then
        /// calls Stop, whose worker check tolerates the null.
        /// </summary>
        ~ReLinkMonitor()
        {
            // Cancel the asynchronous operation.
            if (m_BackgroundWorker != null
                && m_BackgroundWorker.IsBusy)
            {
                m_BackgroundWorker.CancelAsync();
            }
            m_BackgroundWorker = null;

            // Stop Timer
            Stop();
        }

        #endregion

        #region properties

        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
        }

        private string LogFileName
        {
            get { return m_LogFilename; }
        }
        #endregion

        public void LogMessage(string errMessage)
        {
            // The size check, deletion and write happen under one lock, so no other thread writes
            // between deleting the file and writing the new line.
            lock (logObject)
            {
                /*
                * Check log file size, avoid log file growing over 10M
                * */
                if (MyDebug.GetLogFileSize(m_LogFilename) > m_MaxLogSize)
                {
                    try
                    {
                        // The log is deleted rather than trimmed, so it restarts empty once it
                        // passes 10 MB; if deletion fails the file just keeps growing.
                        System.IO.File.Delete(m_LogFilename);
                    }
                    catch
                    {
                        // Do nothing, and continue to write the log.
                    }
                }

                MyDebug.Write(m_LogFilename, errMessage, false/*bPrintLocalTime*/);   // Write log.txt
            }
        }

        public bool Start(out string errMessage)
        {
            try
            {
                // Each call creates a new timer and replaces m_Timer; Stop disposes only the timer
                // held at that moment.
                m_Timer = new System.Timers.Timer();
                m_Timer.Elapsed += new ElapsedEventHandler(InvokeBackgroundWorker);

                // Due to AutoReLinkTime is dynamic
                // Therefore need to update the timer interval at here
                m_ActionInterval = GetAutoReLinkTimerMilliseconds(m_AutoReLinkTime);
                // The first tick comes one full interval after Start, 60000 ms with the default,
                // so no search runs immediately.
                m_Timer.Interval = m_ActionInterval;
                m_Timer.Enabled = true;

                errMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                // A failure is reported both through errMessage and through ErrorMessage.
                m_ErrorMessage = ex.Message;
                errMessage = m_ErrorMessage;
                return false;
            }
        }

        public bool Stop()
        {
            // Cancellation is only a request: a pass that has passed its start check runs to the
            // end, and its finally then sees the pending flag or the null timer and does not
            // re-arm.
            BreakBackgroundWorker();

            if (m_Timer != null)
            {
                m_Timer.Enabled = false;
                m_Timer.Dispose();
                // BackgroundAction's finally checks for this null to leave the timer stopped.
                m_Timer = null;
            }
            return true;
        }

        #region private functions

        /**
         * This function will be invoked 
         * automatically every freqeuncy time.
         * */
        private void InvokeBackgroundWorker(Object source, ElapsedEventArgs e)
        {
            // RunWorkerAsync throws while the worker is busy, so ticks that arrive during a pass
            // are skipped, not queued.
            if (m_BackgroundWorker != null
                && !m_BackgroundWorker.IsBusy)
            {
                m_BackgroundWorker.RunWorkerAsync();
            }
        }

        private void BreakBackgroundWorker()
        {
            // Force to cancel the thread
            if (m_BackgroundWorker != null && m_BackgroundWorker.IsBusy)
            {
                m_BackgroundWorker.CancelAsync();
            }
        }

        private void SearchDevices()
        {
            // WAITTIME is static and is set here before each broadcast.
            MyBroadcastSender.WAITTIME = m_WaitTime;

            LogMessage("SearchDevices()...");

            // Searches the configured IP list on port 5549; the result can be null or empty and
            // always replaces the previous list.
            MyBroadcastSender broadcastSender = new MyBroadcastSender(m_IPList, 5549);
            m_DiscoveredDeviceList = broadcastSender.Broadcast(true/*bAppendLog*/, m_LogFilename);

            // Log discovered devices.
            if (m_DiscoveredDeviceList != null &&
                m_DiscoveredDeviceList.Count > 0)
            {
                // Removes duplicates in place through the ref parameter before each entry is
                // logged.
                MyNetworkScanner.GetDistinct(ref m_DiscoveredDeviceList);
                foreach (NetDeviceInfo netDeviceInfo in m_DiscoveredDeviceList)
                {
                    LogMessage(netDeviceInfo.ToString());
                }
            }
        }

        private bool LastConnectScannerFound(ref NetDeviceInfo findObj)
        {
            // With no model or serial number configured, the check reports success, so every pass
            // then sends the ready notifications.
            if (string.IsNullOrEmpty(this.m_Model)
                || string.IsNullOrEmpty(this.m_SN))
            {
                LogMessage("LastConnectScannerFound(): either model or sn is empty.");
                return true;
            }

            // canot find any device
            if (this.m_DiscoveredDeviceList == null
                || this.m_DiscoveredDeviceList.Count <= 0)
            {
                LogMessage("LastConnectScannerFound(): no devices found.");
                return false;
            }

            //check whether last connect scanner is found.
            try
            {
                // Only the serial number is compared, after trimming both sides, with the
                // case-sensitive, culture-aware string.Compare; the model appears only in the log.
                // When nothing matches, Find returns the default value, overwriting the caller's
                // object and failing the isExist check.
                findObj = this.m_DiscoveredDeviceList.Find(
                    delegate(NetDeviceInfo x)
                    {
                        return x != null
                            && !string.IsNullOrEmpty(x.SerialNo)
                            && string.Compare(x.SerialNo.Trim(), m_SN.Trim()) == 0;
                    });

                bool isExist = findObj != null
                    && !string.IsNullOrEmpty(findObj.SerialNo);

                LogMessage(string.Format("LastConnectScannerFound(): model: {0}, sn: {1} {2}.", m_Model, m_SN, isExist ? "exists" : "doesn't exist"));

                return isExist;
            }
            catch (Exception ex)
            {
                // An exception is logged and stored in ErrorMessage, and the scanner counts as not
                // found.
                string ErrorMessage = "LastConnectScannerFound(): " + Environment.NewLine + "Exception: "
                    + (ex != null && !string.IsNullOrEmpty(ex.Message) ? ex.Message : "Unknown error.");
                m_ErrorMessage = ErrorMessage;
                LogMessage(ErrorMessage);
                return false;
            }
        }

        private bool SendHostMessage(HostMessage hostMessage)
        {
            // These are this machine's unicast addresses; the message goes to each of them on TCP
            // port 5550.
            System.Net.IPAddress[] addr = IxlaLio.MyNetHelper.GetAllUnicastAddresses(false);

            if (addr.Length == 0)
            {
                LogMessage("ReconnectMonitor.SendHostMessage() exception: no IP address");
                return false;
            }

            // A null or empty serialization stops the method before any connection is attempted.
            byte[] hostMessageBytes = HostMessageHelper.GetHostMessageBytes(hostMessage);

            if (hostMessageBytes == null || hostMessageBytes.Length == 0)
            {
                LogMessage("ReconnectMonitor.SendHostMessage() exception: HostMessage error");
                return false;
            }


            // count and bSucccess are declared outside the address loop, so the attempts are
            // counted across all addresses. If the first address fails all three times, count is 3
            // and each later address gets a single try.
            int count = 0;
            string errMsg = "";
            bool bSucccess = false;

            // master for loop
            foreach (System.Net.IPAddress ip in addr)
            {
                do
                {

                    count = count + 1;

                    errMsg = "";
                    bSucccess = false;

                    System.Net.Sockets.Socket s = null;
                    try
                    {
                        System.Net.IPEndPoint ep = new System.Net.IPEndPoint(ip, 5550);

                        LogMessage("ReconnectMonitor.SendHostMessage() 1 to " + ip.ToString() + " OK");

                        s = new System.Net.Sockets.Socket(
                            System.Net.Sockets.AddressFamily.InterNetwork,
                            System.Net.Sockets.SocketType.Stream,
                            System.Net.Sockets.ProtocolType.Tcp);

                        // Connect and Send block; a refused or unreachable host throws into the
                        // catch, which records the message and lets the loop retry.
                        s.Connect(ep);

                        s.Send(hostMessageBytes);

                        LogMessage("ReconnectMonitor.SendHostMessage() 2 to " + ip.ToString() + " OK");

                        bSucccess = true;
                        // After a successful send the thread pauses 200 ms. The break then leaves
                        // the retry loop for this address, and foreach moves on to the next
                        // address.
                        System.Threading.Thread.Sleep(200);
                        break;
                    }
                    catch (Exception ex)
                    {
                        bSucccess = false;
                        errMsg = ex.Message;
                        m_ErrorMessage = errMsg;
                    }
                    finally
                    {
                        if (s != null)
                        {
                            // The socket is closed after every attempt, whether or not it
                            // succeeded.
                            s.Close();
                        }
                    }

                    if (!bSucccess && count < RetryCount)
                    {
                        // The delay grows with the shared count: 200 ms after the first failure,
                        // 400 ms after the second.
                        System.Threading.Thread.Sleep(200 * count);
                    }
                } while (!bSucccess && count < RetryCount);
            }

            // The result reflects only the last address tried.
            return bSucccess;
        }

        private bool BroadcastLastConnectScannerFound()
        {
            LogMessage("");
            LogMessage("BroadcastLastConnectScannerFound()");
            // HWND_BROADCAST queues the ready message to every top-level window without waiting;
            // the PostMessage result is not checked and the method returns true.
            WinApi.PostMessage(new IntPtr(VirtualScannerLinkMessage.HWND_BROADCAST)
                , VirtualScannerLinkMessage.WM_DEVICE_MESSAGE
                , new IntPtr(VirtualScannerLinkMessage.DEVICE_MESSAGE_READY)
                , new IntPtr(VirtualScannerLinkMessage.DEVICE_MESSAGE_READY)
                );

            return true;
        }

        private bool PostLastConnectScannerFound()
        {
            LogMessage("");
            LogMessage("PostLastConnectScannerFound()");
            string errMsg = "";
            MySettingStruct VSLSetting;
            VSLSetting = new MySettingStruct();
            // The settings provide the locale id, so MyMessage returns the caption in that
            // language, which FindWindow then looks up among window titles.
            MySettingXml.Read(ref VSLSetting/*out*/, out errMsg);
            MyMessage.SetLocaleId(VSLSetting.lcid);
            string vslCaption = MyMessage.ReadCaption("C001", "Virtual Scanner Link");
            IntPtr hwnd = WinApi.FindWindow(null, vslCaption);
            // When no window has that caption, nothing is posted and true is still returned.
            if (hwnd != IntPtr.Zero) // Find!!
            {
                WinApi.PostMessage(hwnd
                , VirtualScannerLinkMessage.WM_DEVICE_MESSAGE
                , new IntPtr(VirtualScannerLinkMessage.DEVICE_MESSAGE_READY)
                , new IntPtr(VirtualScannerLinkMessage.DEVICE_MESSAGE_READY)
                );
            }

            return true;
        }

        #endregion

        #region background action
        /*
         * actual action for the assigned task.
         * */
        private void BackgroundAction(object sender, DoWorkEventArgs e)
        {
            // Check the background task has been required to cancel.
            if (m_BackgroundWorker.CancellationPending)
            {
                // Cancellation is checked only here, before any work; a cancel requested later
                // does not interrupt the search.
                e.Cancel = true;
                return;
            }
            try
            {
                // Pausing the timer stops new ticks from arriving while the search and
                // notifications run.
                m_Timer.Enabled = false;

                LogMessage("");
                SearchDevices();

                // This placeholder is overwritten inside LastConnectScannerFound.
                NetDeviceInfo findObj = new NetDeviceInfo();
                if (LastConnectScannerFound(ref findObj))
                {
                    LogMessage(string.Format("Send message to notify specific device model: {0}, sn: {1} is found.", m_Model, m_SN));

                    // One find sends both a broadcast to all top-level windows and a direct post
                    // to the window found by caption.
                    BroadcastLastConnectScannerFound();

                    PostLastConnectScannerFound();
                }
            }
            catch (Exception ex)
            {
                string ErrorMessage = "BackgroundAction(): " + Environment.NewLine + "Exception: "
                    + (ex != null && !string.IsNullOrEmpty(ex.Message) ? ex.Message : "Unknown error.");
                m_ErrorMessage = ErrorMessage;
                LogMessage(ErrorMessage);
            }
            finally
            {
                // due to the ReLinkTime is dynamic. After a Stop() during the pass the timer stays
                // stopped.
                m_ActionInterval = GetAutoReLinkTimerMilliseconds(m_AutoReLinkTime);
                // m_Timer is copied to a local so the null check and the later calls use the same
                // object even if Stop runs meanwhile.
                Timer timer = m_Timer;
                // The interval is recomputed on every pass, so a changed AutoReLinkTime applies
                // from the next wait; a pending cancel leaves the timer disabled.
                if (timer != null && !m_BackgroundWorker.CancellationPending)
                {
                    timer.Interval = m_ActionInterval;
                    timer.Enabled = true;
                }
            }
        }

        #endregion
    }
}
