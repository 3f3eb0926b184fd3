/*
 * Runs the main window, which keeps a copy of the saved settings, searches the network for
 * scanners, stores the one the user links and follows that scanner's presence. A re-link monitor
 * runs only while auto re-link is on and the linked scanner has not been seen. A successful
 * search, a link or a ready message from the monitor marks the scanner seen. A missing or
 * disconnect host message marks it lost and restarts the monitor. Host messages arrive on the
 * listener's thread: button presses are handled there, and anything touching the window goes back
 * to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DraleNex;
using DraleNex.Wos;
using MyDevice;

namespace VirtualScannerLink
{
    /// <summary>
    /// The main window: searches for scanners, links one, watches for it to come back, and hands
    /// its button presses to the vendor's Button Manager.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Scanners are searched on this port, and host messages arrive on the next one.
        /// </summary>
        private const int ScannerPort = 5549;
        private const int HostMessagePort = 5550;

        /// <summary>
        /// Working copies of the settings; WriteSettings copies them back into m_Setting before
        /// saving.
        /// </summary>
        public string m_LocaleId;
        public int m_WaitTime;
        public List<string> m_IPList;
        public bool m_AutoReLink;
        public int m_AutoReLinkTime;
        public bool m_AllowSwitchDevice;
        public bool m_IncludeHostName;
        public bool m_IncludeName;
        public string m_Name;

        /// <summary>
        /// The settings as read; holds the linked scanner and the fields this window does not edit.
        /// </summary>
        private MySettingStruct m_Setting;
        /// <summary>
        /// The -lang=NNNN locale, which wins over the saved one until a factory reset.
        /// </summary>
        private string m_LangArgument;
        /// <summary>
        /// Set by a search that finds the linked serial number, by linking and by the monitor's
        /// ready message; while it is false, UpdateReLinkMonitor may start a monitor.
        /// </summary>
        private bool m_LinkedScannerSeen = false;
        private ReLinkMonitor m_ReLinkMonitor;
        private HostMessageListener m_HostMessageListener;

        private System.Windows.Forms.DataGridView dataGridViewScanner;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnModel;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnIP;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnSerialNo;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Button buttonLink;
        private System.Windows.Forms.Button buttonSetting;
        private System.Windows.Forms.Label labelStatus;

        public Form1(string localeId)
        {
            // The controls must exist before ReadSettings, because it ends in ReadCaption, which
            // sets their texts.
            InitializeComponent();
            m_LangArgument = localeId;
            ReadSettings();
        }

        private void ReadSettings()
        {
            string errMsg;
            MySettingXml.Read(ref m_Setting, out errMsg);
            // A -lang argument wins, so the saved lcid is used only when the argument is empty.
            m_LocaleId = string.IsNullOrEmpty(m_LangArgument) ? m_Setting.lcid : m_LangArgument;
            m_WaitTime = m_Setting.timeout;
            m_IPList = m_Setting.ipList;
            m_AutoReLink = m_Setting.autoReLink;
            m_AutoReLinkTime = m_Setting.autoReLinkTime;
            m_AllowSwitchDevice = m_Setting.allowSwitchDeivce;
            m_IncludeHostName = m_Setting.includeHostName;
            m_IncludeName = m_Setting.includeName;
            m_Name = m_Setting.name;
            // An unknown locale falls back to the default one.
            MyMessage.SetLocaleId(m_LocaleId);
            // Takes back the locale actually set, so WriteSettings saves the one in use.
            m_LocaleId = MyMessage.m_CurrentLocaleId;
            ReadCaption();
        }

        private void WriteSettings()
        {
            // Only these fields are overwritten; connectedScanner and the rest keep what was read
            // or set by linking.
            m_Setting.lcid = m_LocaleId;
            m_Setting.timeout = m_WaitTime;
            m_Setting.ipList = m_IPList;
            m_Setting.autoReLink = m_AutoReLink;
            m_Setting.autoReLinkTime = m_AutoReLinkTime;
            m_Setting.allowSwitchDeivce = m_AllowSwitchDevice;
            m_Setting.includeHostName = m_IncludeHostName;
            m_Setting.includeName = m_IncludeName;
            m_Setting.name = m_Name;
            string errMsg;
            if (!MySettingXml.Write(m_Setting, out errMsg))
            {
                labelStatus.Text = errMsg;
            }
        }

        /// <summary>
        /// Reloads the settings after the options dialog deleted settings.xml: the defaults come
        /// back, and the linked scanner is forgotten.
        /// </summary>
        public void Reset()
        {
            // Clearing the argument lets the reread default locale take effect.
            m_LangArgument = "";
            m_LinkedScannerSeen = false;
            ReadSettings();
            // The running monitor is stopped; a new one starts only if the reread settings still
            // name a linked scanner with auto re-link on.
            UpdateReLinkMonitor();
            labelStatus.Text = "";
        }

        public static bool IsFrenceVersion()
        {
            // True only when the package brand name equals the shown string, ignoring case.
            return string.Compare(LocalPackage.LocalPackage.BrandName, "iris", true) == 0;
        }

        /// <summary>
        /// Captions in the current locale; the title is what the re-link monitor looks for.
        /// </summary>
        public void ReadCaption()
        {
            XmlDocument xmldoc;
            // The message document is loaded once and used for every caption.
            MyMessage.GetXmlContent(out xmldoc);
            this.Text = MyMessage.ReadCaption(xmldoc, "C001", "Virtual Scanner Link");
            buttonSearch.Text = MyMessage.ReadCaption(xmldoc, "C004", "Search");
            buttonLink.Text = MyMessage.ReadCaption(xmldoc, "C005", "Link");
            buttonSetting.Text = MyMessage.ReadCaption(xmldoc, "S006", "Settings");
            columnModel.HeaderText = MyMessage.ReadCaption(xmldoc, "C006", "Model");
            columnIP.HeaderText = MyMessage.ReadCaption(xmldoc, "C007", "IP Address");
            columnSerialNo.HeaderText = MyMessage.ReadCaption(xmldoc, "C008", "Serial No.");
        }

        /// <summary>
        /// The linked scanner, from the connectedScanner setting.
        /// </summary>
        private void GetLinkedScanner(out string model, out string serialNo, out UInt16 vID, out UInt16 pID)
        {
            int port;
            string ipAddress;
            // The parser returns pID before vID, so the arguments are matched by name; port and
            // address are not used here.
            MyConnectedScannerKeyValue.ParseScannerKeyValue(m_Setting.connectedScanner, out pID, out vID, out port, out ipAddress, out serialNo, out model);
        }

        private void ShowStatus(string messageId, string defaultMessage)
        {
            string model, serialNo;
            UInt16 vID, pID;
            GetLinkedScanner(out model, out serialNo, out vID, out pID);
            // The message's {0} becomes "model (serial)": model X1 and serial 123 show as "Linked:
            // X1 (123)".
            labelStatus.Text = string.Format(MyMessage.ReadMessage(messageId, defaultMessage), model + " (" + serialNo + ")");
        }

        /// <summary>
        /// Runs a re-link monitor while auto re-link is on and the linked scanner is not seen.
        /// </summary>
        private void UpdateReLinkMonitor()
        {
            // Stopping first keeps at most one monitor running, so every call can simply restart
            // it.
            StopReLinkMonitor();
            if (!m_AutoReLink || m_LinkedScannerSeen || string.IsNullOrEmpty(m_Setting.connectedScanner))
            {
                return;
            }
            string model, serialNo;
            UInt16 vID, pID;
            GetLinkedScanner(out model, out serialNo, out vID, out pID);
            m_ReLinkMonitor = new ReLinkMonitor(m_IPList, model, serialNo, m_WaitTime, m_AutoReLinkTime);
            m_ReLinkMonitor.AutoReLinkTime = (uint)m_AutoReLinkTime;
            string errMessage;
            m_ReLinkMonitor.Start(out errMessage);
        }

        private void StopReLinkMonitor()
        {
            if (m_ReLinkMonitor != null)
            {
                m_ReLinkMonitor.Stop();
                m_ReLinkMonitor = null;
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The listener starts before the monitor. If its port is taken, the error is shown and
            // the window works on without host messages.
            m_HostMessageListener = new HostMessageListener(HostMessagePort, HostBackFunc);
            string errMessage;
            if (!m_HostMessageListener.Start(out errMessage))
            {
                labelStatus.Text = errMessage;
            }
            UpdateReLinkMonitor();
            // A waiting message shows while a monitor runs; with auto re-link off, a saved scanner
            // shows as linked.
            if (m_ReLinkMonitor != null)
            {
                ShowStatus("M005", "Waiting for the linked scanner: {0}");
            }
            else if (!string.IsNullOrEmpty(m_Setting.connectedScanner))
            {
                ShowStatus("M004", "Linked: {0}");
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stopping the listener also ends its thread.
            StopReLinkMonitor();
            if (m_HostMessageListener != null)
            {
                m_HostMessageListener.Stop();
            }
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            labelStatus.Text = MyMessage.ReadMessage("M001", "Searching...");
            // The search blocks this thread for up to the timeout, so the label is repainted now.
            labelStatus.Update();
            // The wait time is static, so it is set before each search.
            MyBroadcastSender.WAITTIME = m_WaitTime;
            List<NetDeviceInfo> deviceList = new MyBroadcastSender(m_IPList, ScannerPort).Broadcast(false, "");
            MyNetworkScanner.GetDistinct(ref deviceList);

            Dictionary<string, string> displayNames = MyModelDisplayingNames.GetDefinedModelDisplayingNames();
            string model, serialNo;
            UInt16 vID, pID;
            GetLinkedScanner(out model, out serialNo, out vID, out pID);
            m_LinkedScannerSeen = false;
            dataGridViewScanner.Rows.Clear();
            foreach (NetDeviceInfo device in deviceList)
            {
                string displayName;
                // Models without a display name show as they are; a null model is looked up as ""
                // because the dictionary rejects a null key.
                if (!displayNames.TryGetValue(device.Model ?? "", out displayName))
                {
                    displayName = device.Model;
                }
                int index = dataGridViewScanner.Rows.Add(displayName, device.IP, device.SerialNo);
                // The tag carries the device to buttonLink_Click.
                dataGridViewScanner.Rows[index].Tag = device;
                // An empty saved serial number never matches, so with no linked scanner the flag
                // stays false.
                m_LinkedScannerSeen |= !string.IsNullOrEmpty(serialNo) && device.SerialNo == serialNo;
            }
            labelStatus.Text = (deviceList.Count == 0) ? MyMessage.ReadMessage("M002", "No scanner found.")
                : string.Format(MyMessage.ReadMessage("M003", "{0} scanner(s) found."), deviceList.Count);
            // A found linked scanner stops the monitor; otherwise one starts if auto re-link is
            // on.
            UpdateReLinkMonitor();
        }

        private void buttonLink_Click(object sender, EventArgs e)
        {
            if (dataGridViewScanner.SelectedRows.Count == 0)
            {
                return;
            }
            // The grid allows only one selected row, so this is the user's choice.
            NetDeviceInfo device = (NetDeviceInfo)dataGridViewScanner.SelectedRows[0].Tag;
            m_Setting.connectedScanner = MyConnectedScannerKeyValue.ComposeScannerInfoAsKeyValue(device.IP, device.Port, device.VID, device.PID, device.Model, device.SerialNo);
            // WriteSettings saves the new connectedScanner together with the current working
            // copies.
            WriteSettings();
            // A just-linked scanner counts as seen, so no monitor starts.
            m_LinkedScannerSeen = true;
            UpdateReLinkMonitor();
            ShowStatus("M004", "Linked: {0}");
        }

        private void buttonSetting_Click(object sender, EventArgs e)
        {
            using (FormSetting form = new FormSetting(this))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // On OK the dialog's changes are in the public fields, which WriteSettings
                    // saves; the monitor then restarts with them.
                    WriteSettings();
                    UpdateReLinkMonitor();
                }
                else
                {
                    // A language picked in the dialog is not kept.
                    MyMessage.SetLocaleId(m_LocaleId);
                    ReadCaption();
                }
            }
        }

        /// <summary>
        /// DEVICE_MESSAGE_READY: the re-link monitor found the linked scanner again.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Other messages go on to the base handler unchanged.
            if (m.Msg == VirtualScannerLinkMessage.WM_DEVICE_MESSAGE && m.WParam.ToInt32() == VirtualScannerLinkMessage.DEVICE_MESSAGE_READY)
            {
                // The monitor switched to the saved locale to find this window; this window keeps its own.
                MyMessage.SetLocaleId(m_LocaleId);
                m_LinkedScannerSeen = true;
                // Stops the monitor now that the scanner is back.
                UpdateReLinkMonitor();
                ShowStatus("M004", "Linked: {0}");
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Called on the listener's thread for each host message.
        /// </summary>
        private void HostBackFunc(HostMessage hostMessage)
        {
            Dictionary<string, string> message = MyHostMessageHelper.ParseHostMessage(hostMessage);
            switch ((ErrorHostMessage)hostMessage.dwMessage)
            {
                case ErrorHostMessage.ERR_SCANNER_BUTTON_SHORT_PRESSED:
                case ErrorHostMessage.ERR_SCANNER_BUTTON_LONG_PRESSED:
                    UInt16 func;
                    // A missing or unreadable func leaves 0.
                    UInt16.TryParse(MyHostMessageHelper.GetMessageValue(hostMessage.bData, "func"), out func);
                    string model, serialNo;
                    UInt16 vID, pID;
                    GetLinkedScanner(out model, out serialNo, out vID, out pID);
                    // The ids are written as four upper-case hex digits: vID 4660 and pID 171 give
                    // "1234" and "00AB". The message must carry "sn"; without it the lookup throws
                    // and the listener drops the connection.
                    string stiKey = MyScannerUtilEx.GetScannerStiSerialNumberKey(vID.ToString("X4"), pID.ToString("X4"), message["sn"]);
                    ScannerIDEx info = MyScannerUtilEx.GetScannerBasicInfo(MyScannerUtilEx.StiDeviceKey + "\\" + stiKey);
                    // A scanner with no local device entry is ignored.
                    if (info != null)
                    {
                        new MyScannerManager(info.Vendor).ExecuteButtonPressedCommand(stiKey, func);
                    }
                    break;
                case ErrorHostMessage.ERR_SCANNER_MISSING:
                case ErrorHostMessage.ERR_DISCONNECT_OR_NOT:
                    // This runs on the listener's thread, so the window's state changes on the UI
                    // thread through BeginInvoke.
                    BeginInvoke(new MethodInvoker(LinkedScannerLost));
                    break;
            }
        }

        private void LinkedScannerLost()
        {
            // Marking the scanner lost starts a monitor if auto re-link is on.
            m_LinkedScannerSeen = false;
            UpdateReLinkMonitor();
            ShowStatus("M006", "Linked scanner lost: {0}");
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the grid, the three buttons and the status label. ReadCaption replaces the texts
        /// set here, and the Load and FormClosed handlers are hooked up at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridViewScanner = new System.Windows.Forms.DataGridView();
            this.columnModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnSerialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.buttonLink = new System.Windows.Forms.Button();
            this.buttonSetting = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewScanner)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewScanner
            // 
            this.dataGridViewScanner.AllowUserToAddRows = false;
            this.dataGridViewScanner.AllowUserToDeleteRows = false;
            this.dataGridViewScanner.AllowUserToResizeRows = false;
            this.dataGridViewScanner.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnModel,
            this.columnIP,
            this.columnSerialNo});
            this.dataGridViewScanner.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewScanner.MultiSelect = false;
            this.dataGridViewScanner.Name = "dataGridViewScanner";
            this.dataGridViewScanner.ReadOnly = true;
            this.dataGridViewScanner.RowHeadersVisible = false;
            this.dataGridViewScanner.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewScanner.Size = new System.Drawing.Size(560, 220);
            this.dataGridViewScanner.TabIndex = 0;
            // 
            // columnModel
            // 
            this.columnModel.HeaderText = "Model";
            this.columnModel.Name = "columnModel";
            this.columnModel.Width = 200;
            // 
            // columnIP
            // 
            this.columnIP.HeaderText = "IP Address";
            this.columnIP.Name = "columnIP";
            this.columnIP.Width = 160;
            // 
            // columnSerialNo
            // 
            this.columnSerialNo.HeaderText = "Serial No.";
            this.columnSerialNo.Name = "columnSerialNo";
            this.columnSerialNo.Width = 180;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(12, 244);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(100, 30);
            this.buttonSearch.TabIndex = 1;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // buttonLink
            // 
            this.buttonLink.Location = new System.Drawing.Point(118, 244);
            this.buttonLink.Name = "buttonLink";
            this.buttonLink.Size = new System.Drawing.Size(100, 30);
            this.buttonLink.TabIndex = 2;
            this.buttonLink.Text = "Link";
            this.buttonLink.UseVisualStyleBackColor = true;
            this.buttonLink.Click += new System.EventHandler(this.buttonLink_Click);
            // 
            // buttonSetting
            // 
            this.buttonSetting.Location = new System.Drawing.Point(472, 244);
            this.buttonSetting.Name = "buttonSetting";
            this.buttonSetting.Size = new System.Drawing.Size(100, 30);
            this.buttonSetting.TabIndex = 3;
            this.buttonSetting.Text = "Settings";
            this.buttonSetting.UseVisualStyleBackColor = true;
            this.buttonSetting.Click += new System.EventHandler(this.buttonSetting_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoEllipsis = true;
            this.labelStatus.Location = new System.Drawing.Point(12, 284);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(560, 23);
            this.labelStatus.TabIndex = 4;
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(584, 316);
            this.Controls.Add(this.dataGridViewScanner);
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.buttonLink);
            this.Controls.Add(this.buttonSetting);
            this.Controls.Add(this.labelStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Virtual Scanner Link";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewScanner)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
