/*
 * Implements the options dialog. It copies settings from the owning Form1 into its own fields and
 * shows them on a Settings page next to an About page. UpdateInfo fills the fields at construction
 * and after a factory reset. The Shown handler then localizes the captions, builds the language
 * list and the address grid, and calls InitializeSettings to push the fields into the controls. A
 * language change applies at once through MyMessage and the parent's ReadCaption. Wait time,
 * relink period, addresses and name options are written to the parent from the OK handler, each
 * after its own check. Key handlers filter the numeric and name input, and a key combination plus
 * a password dialog guard the factory reset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Net;
using System.Collections.Generic;
using IxlaLio;

namespace VirtualScannerLink
{
    public class FormSetting : System.Windows.Forms.Form
    {
        /// <summary>
        /// Inclusive bounds for the searching time, shown with a " sec." caption. buttonOK_Click
        /// rejects values outside them, and ReadCaption builds labelRange from them, so the shown
        /// range always follows these constants.
        /// </summary>
        private const int MIN_WAIT_TIME = 5;
        private const int MAX_WAIT_TIME = 30;
        /// <summary>
        /// Inclusive bounds for the relink period. They are checked in buttonOK_Click and written
        /// into labelAutoReLinkRange by ReadCaption.
        /// </summary>
        private const int MIN_RELINK_TIME = 10;
        private const int MAX_RELINK_TIME = 300;
        /// <summary>
        /// Used as the starting value of m_ReLinkTimePeriod. OK also writes it into an empty relink
        /// box before parsing, so an empty box is stored as 60.
        /// </summary>
        private const int DEFAULT_RELINK_TIMEPERIOD = 60;

        private string m_OriginalLocaleId;
        private int m_OriginalWaitTime;
        /// <summary>
        /// Working copies of the parent's settings. UpdateInfo loads them from m_Parent,
        /// InitializeSettings pushes them into the controls, and buttonOK_Click refreshes them from
        /// the controls before writing them back to the parent.
        /// </summary>
        public string m_LocaleId;
        public int m_WaitTime;
        /// <summary>
        /// Null when the parent has no list. buttonOK_Click also sets it to null when the grid has
        /// no rows, rather than to an empty list.
        /// </summary>
        public List<string> m_IPList;
        /// <summary>
        /// These two flags are changed live by the host and name check box handlers. They are not
        /// set only on OK, and OK refuses to close while both are false.
        /// </summary>
        public bool m_IncludeHostName;
        public bool m_IncludeName;
        /// <summary>
        /// Both the source and the target of every setting. Its ReadCaption is also called so the
        /// main window follows a language change.
        /// </summary>
        public Form1 m_Parent;
        /// <summary>
        /// Stays false while ArrangeLanguageSelection rebinds the combo box, so that the
        /// SelectedValueChanged events raised by the rebinding do not change the locale.
        /// </summary>
        private bool m_LanguageArranged = false;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TabPage tabPageSetting;
        private System.Windows.Forms.Label labelRange;
        private System.Windows.Forms.TextBox textBoxWaitTime;
        private System.Windows.Forms.Label labelSearchingTime;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
        private System.Windows.Forms.Label labelLanguage;
        private System.Windows.Forms.TabPage tabPageAbout;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.LinkLabel linkLabelAbout;
        private System.Windows.Forms.LinkLabel linkLabelSetting;
        private MyControl.MyTabControl tabControl1;
        private System.Windows.Forms.Label labelSearchingAddress;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button buttonIPDel;
        private System.Windows.Forms.Button buttonIPAdd;
        private System.Windows.Forms.TextBox textBoxIP;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelLine1;
        private System.Windows.Forms.Label labelWarnning;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewColumnIP;
        private System.Windows.Forms.LinkLabel linkLabelFactoryDefaults;
        private System.Windows.Forms.Label labelAutoReLinkRange;
        private System.Windows.Forms.TextBox textBoxAutoReLinkTime;
        private System.Windows.Forms.Label labelAutoReLinkTitle;
        private System.Windows.Forms.CheckBox checkBoxAutoReLink;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxSpecified;
        private System.Windows.Forms.CheckBox checkBoxName;
        private System.Windows.Forms.CheckBox checkBoxHostName;
        private System.Windows.Forms.RadioButton radioButtonSpecified;
        private System.Windows.Forms.RadioButton radioButtonLogin;
        private System.Windows.Forms.Label labelHostName;
        private System.Windows.Forms.Label labelLogin;
        private System.Windows.Forms.Label labelSpecifiedName;
        private System.Windows.Forms.CheckBox checkBoxAllowSwitchScanner;
        private System.Windows.Forms.Label label3;
        public bool m_AutoReLink = true;
        public int m_ReLinkTimePeriod = DEFAULT_RELINK_TIMEPERIOD;
        private System.ComponentModel.IContainer components;
        public bool m_AllowSwitchScanner = true;
        /// <summary>
        /// Starts empty. UpdateInfo replaces an empty name from the parent with the login name, so
        /// after construction this is either the parent's name or Environment.UserName.
        /// </summary>
        public string m_Name = "";
        /// <summary>
        /// InitializeComponent must run first, because UpdateInfo sets linkLabelFactoryDefaults and
        /// ReadCaption writes every caption. The parent must not be null, since its Icon is read
        /// before UpdateInfo's null checks.
        /// </summary>
        public FormSetting(Form1 parent)
        {
            InitializeComponent();
            this.Icon = parent.Icon;
            m_Parent = parent;
            UpdateInfo();
        }
        /// <summary>
        /// Loads the fields from the parent and sets the factory defaults link. It is called from
        /// the constructor and again after a factory reset, once the parent has been reset, so the
        /// restored values become the dialog's working state.
        /// </summary>
        public void UpdateInfo()
        {
            if (null != m_Parent)
            {
                try
                {
                    // An exception in the middle of this block is swallowed. The fields already
                    // assigned keep their new values and the rest keep their old ones.
                    m_OriginalLocaleId = m_Parent.m_LocaleId;
                    m_OriginalWaitTime = m_Parent.m_WaitTime;
                    m_LocaleId = m_Parent.m_LocaleId;
                    m_WaitTime = m_Parent.m_WaitTime;
                    m_IPList = m_Parent.m_IPList;
                    m_AutoReLink = m_Parent.m_AutoReLink;
                    m_ReLinkTimePeriod = m_Parent.m_AutoReLinkTime;
                    m_AllowSwitchScanner = m_Parent.m_AllowSwitchDevice;
                    m_IncludeHostName = m_Parent.m_IncludeHostName;
                    m_IncludeName = m_Parent.m_IncludeName;
                    // An empty or null parent name falls back to the login name. For example, ""
                    // becomes Environment.UserName, and SetHostAndNameSettings then selects the
                    // login radio button.
                    m_Name = !string.IsNullOrEmpty(m_Parent.m_Name) ? m_Parent.m_Name : Environment.UserName;
                }
                catch { }
            }
            if (null != m_Parent)
            {
                // The factory defaults link is reachable only when a parent exists and
                // Form1.IsFrenceVersion() returns true. In every other case it is hidden and
                // disabled.
                if (Form1.IsFrenceVersion())
                {
                    linkLabelFactoryDefaults.Visible = true;
                    linkLabelFactoryDefaults.Enabled = true;
                }
                else
                {
                    linkLabelFactoryDefaults.Visible = false;
                    linkLabelFactoryDefaults.Enabled = false;
                }
            }
            else
            {
                linkLabelFactoryDefaults.Visible = false;
                linkLabelFactoryDefaults.Enabled = false;
            }
            // Captions are read with whatever locale MyMessage currently holds. FormSetting_Shown
            // sets the locale and reads them again once the dialog appears.
            ReadCaption();
        }

        /// <summary>
        /// Read-only views of the relink flag and period. They hold the values from UpdateInfo or
        /// from the last OK that got past the relink check.
        /// </summary>
        public bool AutoReLink
        {
            get
            {
                return m_AutoReLink;
            }
        }
        public int AutoReLinkTime
        {
            get
            {
                return m_ReLinkTimePeriod;
            }
        }
        /// <summary>
        /// Makes the About link usable again. FormSetting_Load calls this before moving the link
        /// into the slot left by the hidden factory defaults link.
        /// </summary>
        private void ResetAboutLink()
        {
            linkLabelAbout.Enabled = true;
            linkLabelAbout.Visible = true;
        }
        private void FormSetting_Load(object sender, System.EventArgs e)
        {
            // When IsFrenceVersion() is false, the factory-defaults link is hidden and About takes
            // its position.
            if (!Form1.IsFrenceVersion())
            {
                linkLabelFactoryDefaults.Visible = false;
                linkLabelFactoryDefaults.Enabled = false;
                ResetAboutLink();
                linkLabelAbout.Location = linkLabelFactoryDefaults.Location;
            }
        }
        /// <summary>
        /// Copies the working fields into the controls. It is used when the dialog is shown, when
        /// Cancel is pressed and after a factory reset. Setting the check boxes' Checked properties
        /// can raise their CheckedChanged handlers, which write the same values back into
        /// m_IncludeHostName and m_IncludeName. SetHostAndNameSettings runs last, so the radio
        /// buttons and name box settle after those handlers.
        /// </summary>
        private void InitializeSettings()
        {
            textBoxWaitTime.Text = m_WaitTime.ToString();
            // Refills the grid from m_IPList. This relies on ArrangeDataGridView having configured
            // the grid earlier in FormSetting_Shown.
            ArrangeIpInfo();
            checkBoxAutoReLink.Checked = m_AutoReLink;
            // The period box is enabled only while automatic relinking is checked.
            // checkBoxAutoReLink_CheckedChanged keeps the two in step after this.
            textBoxAutoReLinkTime.Enabled = checkBoxAutoReLink.Checked;
            textBoxAutoReLinkTime.Text = m_ReLinkTimePeriod.ToString();
            checkBoxAllowSwitchScanner.Checked = m_AllowSwitchScanner;
            labelHostName.Text = MySystem.MyComputer.GetCompleteComputerName();
            labelLogin.Text = Environment.UserName;
            checkBoxHostName.Checked = m_IncludeHostName;
            checkBoxName.Checked = m_IncludeName;
            SetHostAndNameSettings();
        }
        /// <summary>
        /// The order matters. The locale is set before ReadCaption so captions come out in the
        /// selected language. ArrangeDataGridView clears the rows before InitializeSettings fills
        /// them, so reversing those two calls would leave the address list empty.
        /// </summary>
        private void FormSetting_Shown(object sender, System.EventArgs e)
        {
            MyMessage.SetLocaleId(m_LocaleId);
            ReadCaption();
            DisplayPage(tabPageSetting);
            ArrangeLanguageSelection();
            ArrangeDataGridView();
            ArrangeRegularFont();
            InitializeSettings();
            // A local about.jpg, about.png or about.bmp takes priority. The brand image built into
            // the resources is used only when none of them loads.
            if (LoadAboutImage() == false) {
               SetDefaultAboutImage();
            }
            comboBoxLanguage.Focus();
            // Cleared so that a key combination pressed during an earlier showing of the dialog
            // cannot unlock the factory reset link.
            m_hasFactoryDefaultKey = false;
        }
        /// <summary>
        /// Sets the enabled and checked states of the name controls from the check boxes and
        /// m_Name. The login name is chosen when the name box is unchecked, when m_Name is empty,
        /// or when m_Name equals the login name ignoring case. For example, "ScanUser" against a
        /// login of "scanuser" selects Login. Otherwise the specified name is shown in the text
        /// box.
        /// </summary>
        private void SetHostAndNameSettings()
        {
            labelHostName.Enabled = checkBoxHostName.Checked;
            radioButtonLogin.Enabled = checkBoxName.Checked;
            radioButtonSpecified.Enabled = checkBoxName.Checked;
            if (!checkBoxName.Checked || string.IsNullOrEmpty(m_Name) || string.Compare(m_Name, Environment.UserName, true) == 0)
            {
                radioButtonLogin.Checked = true;
                labelLogin.Enabled = radioButtonLogin.Enabled;
                radioButtonSpecified.Checked = false;
                textBoxSpecified.Enabled = false;
                textBoxSpecified.Text = "";
            }
            else
            {
                radioButtonLogin.Checked = false;
                labelLogin.Enabled = false;
                radioButtonSpecified.Checked = true;
                textBoxSpecified.Enabled = radioButtonSpecified.Checked;
                textBoxSpecified.Text = m_Name;
            }
        }
        /// <summary>
        /// Picks one of three embedded about images by comparing
        /// LocalPackage.LocalPackage.BrandName case-insensitively. Any unmatched brand name gets
        /// the third image. False is returned only when an exception occurs.
        /// </summary>
        private bool SetDefaultAboutImage()
        {
            try
            {
                if (string.Compare(LocalPackage.LocalPackage.BrandName, "velbevan", true) == 0)
                {
                    this.pictureBox1.Image = global::VirtualScannerLink.Properties.Resources.V_About;
                }
                else if (string.Compare(LocalPackage.LocalPackage.BrandName, "iris", true) == 0)
                {
                    this.pictureBox1.Image = global::VirtualScannerLink.Properties.Resources.IRIS_About;
                }
                else
                {
                    this.pictureBox1.Image = global::VirtualScannerLink.Properties.Resources.A_About;
                }
                return true;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Tries about.jpg, about.png and about.bmp in the executable's folder, in that order. The
        /// first file that exists and decodes ends the search, and a file that fails to load moves
        /// on to the next. An image larger than 456 x 116, the picture box's size, is shrunk to
        /// it. True is returned when an image is shown.
        /// </summary>
        private bool LoadAboutImage()
        {
            string[] imageFile = { "about.jpg", "about.png", "about.bmp" };
            string szConfigPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            bool isLoadImage = false;
            foreach (string bmpFile in imageFile)
            {
                if (File.Exists(szConfigPath + @"\" + bmpFile))
                {
                    try
                    {
                        Bitmap bitmap = (Bitmap)Bitmap.FromFile(szConfigPath + @"\" + bmpFile, true);
                        // Either dimension over the limit triggers the thumbnail, which is drawn
                        // at the picture box's exact size without keeping the aspect ratio. For
                        // example, 600 x 100 is stretched to 456 x 116.
                        if (bitmap.Width > 456 || bitmap.Height > 116)
                        {
                            // resize
                            bitmap = (Bitmap)bitmap.GetThumbnailImage(this.pictureBox1.Width, this.pictureBox1.Height, null, IntPtr.Zero);
                            pictureBox1.Image = bitmap;
                            isLoadImage = true;
                        }
                        else
                        {
                            pictureBox1.Image = bitmap;
                            isLoadImage = true;
                        }
                        break;
                    }
                    catch { }
                }
            }
            return isLoadImage;
        }
        /// <summary>
        /// Rebuilds the fonts of the language combo, the wait time box and the IP box in the
        /// regular style, so that any bold or italic style they inherit is dropped.
        /// </summary>
        private void ArrangeRegularFont()
        {
            Font font;
            font = new System.Drawing.Font(comboBoxLanguage.Font, System.Drawing.FontStyle.Regular);
            comboBoxLanguage.Font = font;
            font = new System.Drawing.Font(textBoxWaitTime.Font, System.Drawing.FontStyle.Regular);
            textBoxWaitTime.Font = font;
            font = new System.Drawing.Font(textBoxIP.Font, System.Drawing.FontStyle.Regular);
            textBoxIP.Font = font;
        }
        /// <summary>
        /// Sets every caption on both pages from the current locale's XML. Each caption is looked
        /// up by an id with an English text passed alongside it. It runs again on each language
        /// change, so the captions follow the combo box without reopening the dialog.
        /// </summary>
        private void ReadCaption()
        {
            XmlDocument xmldoc;
            MyMessage.GetXmlContent(out xmldoc);
            {
                this.Text = MyMessage.ReadCaption(xmldoc, "C003", "Options");

                labelLanguage.Text = MyMessage.ReadCaption(xmldoc, "S002", "Language:");
                labelSearchingTime.Text = MyMessage.ReadCaption(xmldoc, "S003", "Searching Time:");
                buttonOK.Text = MyMessage.ReadCaption(xmldoc, "S004", "OK");
                buttonCancel.Text = MyMessage.ReadCaption(xmldoc, "S005", "Cancel");
                // With the default caption this yields "( 5 ~ 30  sec. )", which replaces the
                // designer's placeholder range text.
                labelRange.Text = "( " + MIN_WAIT_TIME.ToString() + " ~ " + MAX_WAIT_TIME.ToString() + " " + MyMessage.ReadCaption(xmldoc, "S018", " sec.") + " )";
                labelAutoReLinkRange.Text = "( " + MIN_RELINK_TIME.ToString() + " ~ " + MAX_RELINK_TIME.ToString() + " " + MyMessage.ReadCaption(xmldoc, "S018", " sec.") + " )";
                linkLabelSetting.Text = MyMessage.ReadCaption(xmldoc, "S006", "Settings");
                linkLabelAbout.Text = MyMessage.ReadCaption(xmldoc, "S007", "About");
                labelSearchingAddress.Text = MyMessage.ReadCaption(xmldoc, "S008", "Searching Address:");

                linkLabelFactoryDefaults.Text = MyMessage.ReadCaption(xmldoc, "S009", "Factory Defaults");
                labelAutoReLinkTitle.Text = MyMessage.ReadCaption(xmldoc, "S010", "Time Period:");
                checkBoxAutoReLink.Text = MyMessage.ReadCaption(xmldoc, "S011", "Automatically search and connect to the scanner");
                // The {br} marker in this caption becomes a line break. Further down, {%NL} in the
                // warning text becomes a blank line.
                labelSpecifiedName.Text = MyMessage.ReadCaption(xmldoc, "S012", "Connect to the scanner with a specified name instead of a login name{br}(Reconnect to refresh)").Replace("{br}", Environment.NewLine);
                checkBoxHostName.Text = MyMessage.ReadCaption(xmldoc, "S014", "Host Name:");
                checkBoxName.Text = MyMessage.ReadCaption(xmldoc, "S016", "User Name:");
                radioButtonLogin.Text = MyMessage.ReadCaption(xmldoc, "S015", "Login Name:");
                radioButtonSpecified.Text = MyMessage.ReadCaption(xmldoc, "S013", "Specified Name:");
                checkBoxAllowSwitchScanner.Text = MyMessage.ReadCaption(xmldoc, "S017", "Allow driver to switch scanner");

                labelWarnning.Text = MyMessage.ReadCaption(xmldoc, "W001", "Warning:" + Environment.NewLine + "The computer program is protected by copyright law and international treaties. Unauthorized reproduction or distribution of this program, or any portion of it, may result in severe civil and criminal penalties, and will be prosecuted in the maximum extent under the law.").Replace("{%NL}", Environment.NewLine + Environment.NewLine) + Environment.NewLine + Environment.NewLine + MyMessage.ReadCaption(xmldoc, "W002", "Copyright © Melrovik Inc. All rights reserved.");
                if (string.Compare(LocalPackage.LocalPackage.BrandName, "iris", true) == 0)
                {
                    this.labelWarnning.Text += Environment.NewLine + MyMessage.ReadCaption(xmldoc, "W003", "Copyright © Example Imaging S.A. All rights reserved.");
                }
                // Joins the product caption, the executing assembly's version and the build time
                // formatted as yyyy/MM/dd HH:mm, separated by commas.
                labelVersion.Text = MyMessage.ReadCaption(xmldoc, "C001", "Virtual Scanner Link") + ",  " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + ",  " + MySystem.MyApp.GetBuildDateTime().ToString("yyyy/MM/dd HH:mm");
                
            }
        }
        /// <summary>
        /// Applies the chosen locale at once to this dialog and to the parent's captions, before OK
        /// is pressed. Cancel does not undo this.
        /// </summary>
        private void comboBoxLanguage_SelectedValueChanged(object sender, System.EventArgs e)
        {
            // load the Resources
            if(!m_LanguageArranged)
                return;

            m_LocaleId = comboBoxLanguage.SelectedValue.ToString();
            MyMessage.SetLocaleId(m_LocaleId);
            ReadCaption();
            m_Parent.ReadCaption();
        }

        /// <summary>
        /// Binds the combo box to MyMessage.GetLanguage(). Each dictionary key is shown as text and
        /// each value is used as the locale id. The guard flag stays false during rebinding so the
        /// change events it raises are ignored. The current m_LocaleId is then selected, and if
        /// that assignment throws, the first entry is selected instead.
        /// </summary>
        private void ArrangeLanguageSelection()
        {
            m_LanguageArranged = false;
            Dictionary<string, string> dictLanguage = MyMessage.GetLanguage();

            comboBoxLanguage.BeginUpdate();
            comboBoxLanguage.DataSource = null;
            comboBoxLanguage.Items.Clear();
            comboBoxLanguage.DataSource = new BindingSource(dictLanguage, null);
            comboBoxLanguage.DisplayMember = "Key";
            comboBoxLanguage.ValueMember = "Value";
            try
            {
                comboBoxLanguage.SelectedValue = m_LocaleId;
            }
            catch
            {
                comboBoxLanguage.SelectedIndex = 0;
            }
            comboBoxLanguage.EndUpdate();
            m_LanguageArranged = true;
        }



        /// <summary>
        /// Checks and stores the settings in this order: wait time, IP list, relink period, host
        /// and name flags, then the name. Each rejection shows a message and returns without
        /// setting DialogResult, so the dialog stays open. Values written to the parent before the
        /// failing check remain written.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // An empty box is treated as the minimum. For example, "" becomes "5" and is then
            // stored as 5.
            if (string.IsNullOrEmpty(textBoxWaitTime.Text))
            {
                textBoxWaitTime.Text = MIN_WAIT_TIME.ToString();
                textBoxWaitTime.Update();
            }
            int nWaitTime;
            // Text that is no number, pasted for example, or a value outside the inclusive range
            // 5..30 is rejected. On rejection the caret moves to the end of the text and nothing is
            // saved.
            if (!Int32.TryParse(textBoxWaitTime.Text, out nWaitTime) || nWaitTime < MIN_WAIT_TIME || nWaitTime > MAX_WAIT_TIME)
            {
                MessageBox.Show(MyMessage.ReadErrorMsg("E015", "Unsuitable searching time."), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxWaitTime.Focus();
                textBoxWaitTime.Select(textBoxWaitTime.Text.Length, 1);
                return;
            }
            // set wait time
            m_WaitTime = nWaitTime;

            List<string> ipList = null;
            if (dataGridView1.Rows.Count > 0)
            {
                ipList = new List<string>();
                for (int nRow = 0, cntRow = dataGridView1.Rows.Count; nRow < cntRow; ++nRow)
                {
                    string str = dataGridView1.Rows[nRow].Cells["dataGridViewColumnIP"].Value.ToString();
                    if (!ipList.Contains(str))
                    {
                        ipList.Add(str);
                    }
                }
            }

            // apply the changes
            m_Parent.m_LocaleId = m_LocaleId;
            m_Parent.m_WaitTime = m_WaitTime;
            // add the ip information
            m_IPList = ipList;
            m_Parent.m_IPList = ipList;

            
            // An empty box becomes 60. A non-number or a value outside 10..300 is rejected, and
            // the caret moves to the end of the period box. The period text is checked even while
            // its box is disabled because relinking is off. For example, "400" is rejected and
            // "45" is stored as 45.
            if (string.IsNullOrEmpty(textBoxAutoReLinkTime.Text))
            {
                textBoxAutoReLinkTime.Text = DEFAULT_RELINK_TIMEPERIOD.ToString();
                textBoxAutoReLinkTime.Update();
            }
            Int64 nReLinkTime;
            if (!Int64.TryParse(textBoxAutoReLinkTime.Text, out nReLinkTime) || nReLinkTime < MIN_RELINK_TIME || nReLinkTime > MAX_RELINK_TIME)
            {
                MessageBox.Show(MyMessage.ReadErrorMsg("E024", "Unsuitable time period."), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxAutoReLinkTime.Focus();
                textBoxAutoReLinkTime.Select(textBoxAutoReLinkTime.Text.Length, 1);
                return;
            }
            m_AutoReLink = (checkBoxAutoReLink.Enabled && checkBoxAutoReLink.Checked) ? true : false;
            m_Parent.m_AutoReLink = m_AutoReLink;
            m_ReLinkTimePeriod = (Int32)nReLinkTime;
            m_Parent.m_AutoReLinkTime = m_ReLinkTimePeriod;
            m_AllowSwitchScanner = checkBoxAllowSwitchScanner.Checked;
            m_Parent.m_AllowSwitchDevice = m_AllowSwitchScanner;
            // The two flags reflect the check boxes as last toggled, through their CheckedChanged
            // handlers. At least one must be on before the flags and the name are written.
            if (!m_IncludeHostName && !m_IncludeName)
            {
                MessageBox.Show(MyMessage.ReadErrorMsg("E027", "The host or the name should be selected."), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                checkBoxName.Focus();
                return;
            }
            m_Parent.m_IncludeHostName = m_IncludeHostName;
            m_Parent.m_IncludeName = m_IncludeName;
            // A Specified choice with a blank or whitespace-only name falls back to the login
            // radio button. For example, "   " trims to empty, so the parent receives
            // Environment.UserName.
            if (!radioButtonLogin.Checked && string.IsNullOrEmpty(textBoxSpecified.Text.Trim()))
            {
                radioButtonLogin.Checked = true;
            }
            // The trimmed specified text is stored only when the Specified button is selected. The
            // inner fallback to the login name repeats the rule from the check just above.
            m_Parent.m_Name = radioButtonLogin.Checked ? Environment.UserName : (!string.IsNullOrEmpty(textBoxSpecified.Text.Trim()) ? textBoxSpecified.Text.Trim() : Environment.UserName);
            MyMessage.SetLocaleId(m_Parent.m_LocaleId);
            m_Parent.ReadCaption();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Pushes the working fields back into the controls before closing with Cancel, so edits
        /// that were never stored are discarded from the controls.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            InitializeSettings();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Set by Numerical_KeyDown and read by the KeyPress handlers of both numeric boxes.
        /// KeyDown fires before KeyPress for the same keystroke, so the flag describes the key that
        /// is producing the current character.
        /// </summary>
        private bool m_NonNumberEntered = false;
        /// <summary>
        /// Marks every key as non-numeric except the top-row digits, the keypad digits and
        /// Backspace. Any key pressed with Shift held alone is also marked, so shifted digit keys,
        /// which type symbols, are refused.
        /// </summary>
        private void Numerical_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            m_NonNumberEntered = false;
            // Determine whether the keystroke is a number from the top of the keyboard.
            if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
            {
                // Determine whether the keystroke is a number from the keypad.
                if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                {
                    if (e.KeyCode != Keys.Back)
                    {
                        m_NonNumberEntered = true;
                    }
                }
            }
            if (ModifierKeys == Keys.Shift) m_NonNumberEntered = true;
        }
        /// <summary>
        /// Drops the character when the preceding KeyDown marked it non-numeric. Keys such as the
        /// arrows produce no KeyPress, so they are not affected.
        /// </summary>
        private void textBoxWaitTime_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (m_NonNumberEntered == true)
            {
                // Stop the character from being entered into the control since it is non-numerical.
                e.Handled = true;
                textBoxWaitTime.Focus();
                textBoxWaitTime.Select(textBoxWaitTime.Text.Length, 1);
            }
        }

        /// <summary>
        /// Does the same as textBoxWaitTime_KeyPress for the relink period box. The designer's
        /// MaxLength of 3 limits typed values to 999, which OK then range-checks.
        /// </summary>
        private void textBoxAutoReLinkTime_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (m_NonNumberEntered == true)
            {
                // Stop the character from being entered into the control since it is non-numerical.
                e.Handled = true;
                textBoxAutoReLinkTime.Focus();
                textBoxAutoReLinkTime.Select(textBoxAutoReLinkTime.Text.Length, 1);
            }
        }
        /// <summary>
        /// InitializeComponent gives the tab strip a one-pixel item height, so the pages are
        /// switched only by the link labels on the left panel through this method. A null target
        /// does nothing. If switching throws, the previous page is shown again.
        /// </summary>
        private void DisplayPage(TabPage target)
        {
            TabPage currPage = tabControl1.SelectedTab;
            if (null != target)
            {
                try
                {
                    if (target != currPage)
                    {
                        currPage.Hide();
                    }
                    tabControl1.SelectedTab = target;
                    target.Invalidate();
                    target.Update();
                }
                catch
                {
                    currPage.Show();
                    return;
                }
            }
        }

        private void linkLabelGeneral_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(tabPageSetting);
        }
        private void linkLabelAbout_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(tabPageAbout);
        }

        /// <summary>
        /// Sets the grid up as a read-only single-column list without headers, allowing one
        /// full-row selection, with the column as wide as the grid. Existing rows are cleared, so
        /// this must run before ArrangeIpInfo adds any rows.
        /// </summary>
        private void ArrangeDataGridView()
        {
            dataGridView1.SuspendLayout();
            dataGridView1.Rows.Clear();
            MyDataGridView.PreventRedX(dataGridView1);
            dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.MultiSelect = false;
            dataGridView1.ReadOnly = true;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.ColumnHeadersVisible = false;
            dataGridView1.ScrollBars = ScrollBars.Vertical;
            dataGridViewColumnIP.Visible = true;
            dataGridViewColumnIP.Width = dataGridView1.Width;
            dataGridView1.ResumeLayout();
            dataGridView1.Invalidate();
            dataGridView1.Update();
        }

        /// <summary>
        /// Does two separate jobs. First it prefills the add box with the first IPv4 address among
        /// the local unicast addresses. If there is no IPv4 address it uses the first address of
        /// any kind, and if there are no addresses it uses a fixed string. Then it loads the grid
        /// from m_IPList.
        /// </summary>
        private void ArrangeIpInfo()
        {
            // The call with true is tried first. The call with false is used only when the first
            // one returns null or an empty array.
            IPAddress[] IpList = MyNetHelper.GetAllUnicastAddresses(true);
            if ((null == IpList) || (IpList.Length == 0))
            {
                IpList = MyNetHelper.GetAllUnicastAddresses(false);
            }
            if ((null != IpList) && (IpList.Length != 0))
            {
                bool have4address = false;
                foreach (IPAddress add in IpList)
                {
                    if (MyNetHelper.IsIPv4Address(add.ToString()))
                    {
                        this.textBoxIP.Text = add.ToString();
                        have4address = true;
                        break;
                    }
                }
                if (!have4address)
                {
                    this.textBoxIP.Text = IpList[0].ToString();
                }
            }
            else
            {
                this.textBoxIP.Text = "10.10.10.254";
            }
            if (null != m_IPList && m_IPList.Count > 0)
            {
                m_IPList.Sort();
                dataGridView1.SuspendLayout();
                dataGridView1.Rows.Clear();
                MyDataGridView.PreventRedX(dataGridView1);
                foreach (string strTemp in m_IPList)
                {
                    // These two fixed strings are never shown as rows. One of them is the same
                    // string used above as the fallback for the add box.
                    if (strTemp.CompareTo("10.10.10.254") == 0 || strTemp.CompareTo("ff02::5549:5549") == 0)
                    {
                        // can not be added
                    }
                    else
                    {
                        int index = dataGridView1.Rows.Add();
                        dataGridView1.Rows[index].Cells["dataGridViewColumnIP"].Value = strTemp;
                    }
                }
                dataGridView1.ResumeLayout();
                dataGridView1.Invalidate();
                dataGridView1.Update();
                // Selects the first row and scrolls to the top, so the delete button acts on a
                // defined row straight away.
                if (dataGridView1.Rows.Count > 0)
                {
                    dataGridView1.Rows[0].Selected = true;
                    dataGridView1.FirstDisplayedScrollingRowIndex = 0;
                }
            }
            else
            {
                dataGridView1.SuspendLayout();
                dataGridView1.Rows.Clear();
                MyDataGridView.PreventRedX(dataGridView1);
                dataGridView1.ResumeLayout();
                dataGridView1.Invalidate();
                dataGridView1.Update();
            }
        }

        /// <summary>
        /// Returns the index of the first row whose text equals str exactly, or -1 when the grid is
        /// empty or no row matches.
        /// </summary>
        private int FindDataIndex(string str)
        {
            int nRow = -1;
            if (dataGridView1.Rows.Count <= 0)
            {
                return nRow;
            }

            for (int i = 0, cnt = dataGridView1.Rows.Count; i < cnt; ++i)
            {
                if (dataGridView1.Rows[i].Cells["dataGridViewColumnIP"].Value.ToString().CompareTo(str) == 0)
                {
                    nRow = i;
                    break;
                }
            }
            return nRow;
        }
        public static string ReplaceWhitespace(string input)
        {
            string output = input;
            if (!string.IsNullOrEmpty(output))
            {
                output = System.Text.RegularExpressions.Regex.Replace(input, @"\s+", "");
            }
            return output;
        }
        /// <summary>
        /// Normalizes the box text and validates it. An address already in the grid is only
        /// selected, so the list gets no duplicates. The grid is then sorted as text, and because
        /// the selection moves with its row, the row index is read again from SelectedRows before
        /// scrolling.
        /// </summary>
        private void buttonIPAdd_Click(object sender, System.EventArgs e)
        {
            textBoxIP.Text = ReplaceWhitespace(textBoxIP.Text.Trim());
            if (false == MyNetHelper.IsValidIPAddress(textBoxIP.Text))
            {
                MessageBox.Show(MyMessage.ReadErrorMsg("E028", "Invalid IP address."), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxIP.SelectAll();
                textBoxIP.Focus();
                return;
            }

            int nSelectRow = FindDataIndex(textBoxIP.Text);

            dataGridView1.SuspendLayout();
            if (nSelectRow < 0)
            {
                nSelectRow = dataGridView1.Rows.Add();
                dataGridView1.Rows[nSelectRow].Cells["dataGridViewColumnIP"].Value = textBoxIP.Text;
            }
            dataGridView1.Rows[nSelectRow].Selected = true;
            dataGridView1.Sort(dataGridView1.Columns["dataGridViewColumnIP"], ListSortDirection.Ascending);
            dataGridView1.ResumeLayout();
            dataGridView1.Invalidate();
            dataGridView1.Update();
            nSelectRow = dataGridView1.SelectedRows[0].Index;
            dataGridView1.FirstDisplayedScrollingRowIndex = nSelectRow;
        }
        /// <summary>
        /// Removes the selected row and selects the row above it, or the new first row when the top
        /// row was removed. For example, deleting row 2 of 4 selects row 1. Deleting row 0 selects
        /// what was row 1. When the last remaining row goes, nothing is selected.
        /// </summary>
        private void buttonIPDelete_Click(object sender, System.EventArgs e)
        {
            if (0 == dataGridView1.RowCount || 0 == dataGridView1.SelectedRows.Count)
            {
                return;
            }

            dataGridView1.SuspendLayout();
            int nSelectRow = ((dataGridView1.SelectedRows[0].Index - 1) >= 0) ? (dataGridView1.SelectedRows[0].Index - 1) : 0;
            dataGridView1.Rows.RemoveAt(dataGridView1.SelectedRows[0].Index);
            if (dataGridView1.Rows.Count > 0 && nSelectRow >= 0)
            {
                dataGridView1.Rows[nSelectRow].Selected = true;
            }
            dataGridView1.ResumeLayout();
            dataGridView1.Invalidate();
            dataGridView1.Update();
            if (dataGridView1.Rows.Count > 0 && nSelectRow >= 0)
            {
                dataGridView1.FirstDisplayedScrollingRowIndex = nSelectRow;
            }
        }

        /// <summary>
        /// Only a bare Delete key deletes, since KeyData must equal Keys.Delete exactly. The null
        /// event argument is not read by the delete handler.
        /// </summary>
        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                buttonIPDelete_Click(sender, null);
            }
        }
        /// <summary>
        /// True only when the most recent key press on the form was Ctrl+Shift+Alt+S and
        /// Form1.IsFrenceVersion() is true. Any other key clears it.
        /// </summary>
        private bool m_hasFactoryDefaultKey = false;
        /// <summary>
        /// KeyPreview is set in InitializeComponent, so this runs before the focused control sees
        /// the key. When Form1.IsFrenceVersion() is false, Ctrl+E closes the dialog and Ctrl+Q
        /// opens the config file. Ctrl+Shift+Alt+E and Ctrl+Shift+Alt+Q always do these. All other
        /// keys are passed on unhandled.
        /// </summary>
        private void FormSetting_KeyDown(object sender, KeyEventArgs e)
        {
            m_hasFactoryDefaultKey = (Form1.IsFrenceVersion() && e.Shift && e.Control && e.Alt && e.KeyCode == Keys.S);
            if (!Form1.IsFrenceVersion() && e.KeyData == (Keys.E | Keys.Control))
            {
                e.Handled = true;
                Close();
            }
            else if ((e.Shift && e.Control && e.Alt && e.KeyCode == Keys.E))
            {
                e.Handled = true;
                Close();
            }
            else if (!Form1.IsFrenceVersion() && e.KeyData == (Keys.Q | Keys.Control))
            {
                e.Handled = true;
                MySettingXml.OpenConfigFile();
            }
            else if ((e.Shift && e.Control && e.Alt && e.KeyCode == Keys.Q))
            {
                e.Handled = true;
                MySettingXml.OpenConfigFile();
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// The reset needs three things in turn. First, either the flag from Ctrl+Shift+Alt+S, or
        /// Ctrl, Shift and Alt held while clicking. Second, an OK from the password dialog. Third,
        /// confirmation of the warning. Failing any of them returns without changing anything.
        /// </summary>
        private void linkLabelFactoryDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!m_hasFactoryDefaultKey)
            {
                if ((ModifierKeys & Keys.Control) != Keys.Control || (ModifierKeys & Keys.Shift) != Keys.Shift || (ModifierKeys & Keys.Alt) != Keys.Alt)
                {
                    MessageBox.Show(MyMessage.ReadMessage("M012", "Only authenticated administrator can use this function!"), this.linkLabelFactoryDefaults.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            // Sets the locale so that the password dialog and the messages that follow use the
            // language chosen in this dialog.
            MyMessage.SetLocaleId(m_LocaleId);
            using (FormPassword form = new FormPassword())
            {
                form.Icon = Icon;
                form.Text = linkLabelFactoryDefaults.Text;
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
            }
            if (MessageBox.Show(MyMessage.ReadMessage("M010", "Please note this will clear your existing settings and return to the factory default settings."), this.linkLabelFactoryDefaults.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
            {
                string configFile = MySettingXml.GetConfigFile();
                // A failure in any step here is shown instead of the completion message, which
                // appears only when every step succeeded. The parent is reset before UpdateInfo so
                // the dialog reloads the restored values and shows them, and the language list is
                // rebuilt to select the restored locale.
                try
                {
                    if (File.Exists(configFile))
                    {
                        File.Delete(configFile);
                    }
                    m_Parent.Reset();
                    UpdateInfo();
                    InitializeSettings();
                    ArrangeLanguageSelection();
                    MessageBox.Show(MyMessage.ReadMessage("M011", "Factory reset completed."), this.linkLabelFactoryDefaults.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.linkLabelFactoryDefaults.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Enables the period box only while automatic relinking is checked. The box keeps its text
        /// when it is disabled.
        /// </summary>
        private void checkBoxAutoReLink_CheckedChanged(object sender, EventArgs e)
        {
            textBoxAutoReLinkTime.Enabled = checkBoxAutoReLink.Checked;
        }


        /// <summary>
        /// Each access builds a fresh string from the platform's invalid file name or path
        /// characters. textBoxSpecified_KeyPress searches these strings.
        /// </summary>
        private string InvalidFileNameChars
        {
            get { return new string(Path.GetInvalidFileNameChars()); }
        }
        private string InvalidPathChars
        {
            get { return new string(Path.GetInvalidPathChars()); }
        }
        /// <summary>
        /// Control characters such as Backspace pass through. Any character that is invalid in a
        /// file name or a path is dropped, for example '\\', '/', ':', '*' or '?'. Together with
        /// MaxLength 16 and ShortcutsEnabled false from InitializeComponent, this limits what can
        /// be typed into the name box.
        /// </summary>
        private void textBoxSpecified_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
            {
                e.Handled = false;
                return;
            }

            if (this.InvalidFileNameChars.Contains(e.KeyChar.ToString()) || this.InvalidPathChars.Contains(e.KeyChar.ToString()))
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Keeps m_IncludeHostName in step with the box as it is toggled, so the check on OK sees
        /// the current state.
        /// </summary>
        private void checkBoxHostName_CheckedChanged(object sender, EventArgs e)
        {
            m_IncludeHostName = checkBoxHostName.Checked;
            labelHostName.Enabled = checkBoxHostName.Checked;
        }

        /// <summary>
        /// When checked, this applies the same login-or-specified choice as SetHostAndNameSettings.
        /// When unchecked, it disables the name controls, selects Login, clears the specified text
        /// and resets m_Name to the login name. Checking the box again later therefore starts with
        /// Login selected.
        /// </summary>
        private void checkBoxName_CheckedChanged(object sender, EventArgs e)
        {
            m_IncludeName = checkBoxName.Checked;
            if (checkBoxName.Checked)
            {
                radioButtonLogin.Enabled = true;
                radioButtonSpecified.Enabled = true;
                if (string.IsNullOrEmpty(m_Name) || string.Compare(m_Name, Environment.UserName, true) == 0)
                {
                    radioButtonLogin.Checked = true;
                    labelLogin.Enabled = radioButtonLogin.Enabled;
                    radioButtonSpecified.Checked = false;
                    textBoxSpecified.Enabled = false;
                    textBoxSpecified.Text = "";
                }
                else
                {
                    radioButtonLogin.Checked = false;
                    labelLogin.Enabled = false;
                    radioButtonSpecified.Checked = true;
                    textBoxSpecified.Enabled = radioButtonSpecified.Checked;
                    textBoxSpecified.Text = m_Name;
                }
            }
            else
            {
                radioButtonLogin.Enabled = false;
                radioButtonLogin.Checked = true;
                labelLogin.Enabled = false;
                
                radioButtonSpecified.Enabled = false;
                textBoxSpecified.Enabled = false;
                textBoxSpecified.Text = "";
                m_Name = Environment.UserName;
            }
        }

        /// <summary>
        /// Checking one radio button unchecks the other, so this handler and
        /// radioButtonSpecified_CheckedChanged both run on each switch. Choosing Login clears the
        /// specified text.
        /// </summary>
        private void radioButtonLogin_CheckedChanged(object sender, EventArgs e)
        {
            labelLogin.Enabled = radioButtonLogin.Checked;
            textBoxSpecified.Enabled = !radioButtonLogin.Checked;
            if (radioButtonLogin.Checked)
            {
                textBoxSpecified.Text = "";
            }
        }

        /// <summary>
        /// Moves focus into the name box when Specified is chosen, so the user can type the name
        /// straight away.
        /// </summary>
        private void radioButtonSpecified_CheckedChanged(object sender, EventArgs e)
        {
            textBoxSpecified.Enabled = radioButtonSpecified.Checked;
            if (radioButtonSpecified.Checked)
            {
                textBoxSpecified.Focus();
            }
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on an explicit dispose. The base class then
            // releases the form's controls.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the two pages and the left link panel. Several designer texts, such as the range
        /// labels and the captions, are placeholders that ReadCaption overwrites at run time. The
        /// picture box is 456 x 116, the same limit LoadAboutImage uses. KeyPreview is enabled for
        /// FormSetting_KeyDown, and the numeric boxes are wired to Numerical_KeyDown plus their own
        /// KeyPress handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.linkLabelFactoryDefaults = new System.Windows.Forms.LinkLabel();
            this.linkLabelAbout = new System.Windows.Forms.LinkLabel();
            this.linkLabelSetting = new System.Windows.Forms.LinkLabel();
            this.tabControl1 = new MyControl.MyTabControl();
            this.tabPageSetting = new System.Windows.Forms.TabPage();
            this.checkBoxAllowSwitchScanner = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelSpecifiedName = new System.Windows.Forms.Label();
            this.labelLogin = new System.Windows.Forms.Label();
            this.labelHostName = new System.Windows.Forms.Label();
            this.radioButtonSpecified = new System.Windows.Forms.RadioButton();
            this.radioButtonLogin = new System.Windows.Forms.RadioButton();
            this.checkBoxName = new System.Windows.Forms.CheckBox();
            this.checkBoxHostName = new System.Windows.Forms.CheckBox();
            this.textBoxSpecified = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.labelAutoReLinkRange = new System.Windows.Forms.Label();
            this.textBoxAutoReLinkTime = new System.Windows.Forms.TextBox();
            this.labelAutoReLinkTitle = new System.Windows.Forms.Label();
            this.checkBoxAutoReLink = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelLine1 = new System.Windows.Forms.Label();
            this.buttonIPDel = new System.Windows.Forms.Button();
            this.buttonIPAdd = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dataGridViewColumnIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.labelSearchingAddress = new System.Windows.Forms.Label();
            this.labelRange = new System.Windows.Forms.Label();
            this.textBoxWaitTime = new System.Windows.Forms.TextBox();
            this.labelSearchingTime = new System.Windows.Forms.Label();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.tabPageAbout = new System.Windows.Forms.TabPage();
            this.labelWarnning = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageSetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.tabPageAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 645);
            this.panel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.linkLabelFactoryDefaults);
            this.groupBox1.Controls.Add(this.linkLabelAbout);
            this.groupBox1.Controls.Add(this.linkLabelSetting);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 645);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // linkLabelFactoryDefaults
            // 
            this.linkLabelFactoryDefaults.Cursor = System.Windows.Forms.Cursors.PanSE;
            this.linkLabelFactoryDefaults.Location = new System.Drawing.Point(24, 83);
            this.linkLabelFactoryDefaults.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabelFactoryDefaults.Name = "linkLabelFactoryDefaults";
            this.linkLabelFactoryDefaults.Size = new System.Drawing.Size(152, 40);
            this.linkLabelFactoryDefaults.TabIndex = 2;
            this.linkLabelFactoryDefaults.TabStop = true;
            this.linkLabelFactoryDefaults.Text = "Factory Defaults";
            this.linkLabelFactoryDefaults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelFactoryDefaults_LinkClicked);
            // 
            // linkLabelAbout
            // 
            this.linkLabelAbout.Location = new System.Drawing.Point(24, 133);
            this.linkLabelAbout.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabelAbout.Name = "linkLabelAbout";
            this.linkLabelAbout.Size = new System.Drawing.Size(152, 40);
            this.linkLabelAbout.TabIndex = 1;
            this.linkLabelAbout.TabStop = true;
            this.linkLabelAbout.Text = "About";
            this.linkLabelAbout.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAbout_LinkClicked);
            // 
            // linkLabelSetting
            // 
            this.linkLabelSetting.Location = new System.Drawing.Point(24, 33);
            this.linkLabelSetting.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabelSetting.Name = "linkLabelSetting";
            this.linkLabelSetting.Size = new System.Drawing.Size(152, 40);
            this.linkLabelSetting.TabIndex = 0;
            this.linkLabelSetting.TabStop = true;
            this.linkLabelSetting.Text = "Settings";
            this.linkLabelSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelGeneral_LinkClicked);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.Buttons;
            this.tabControl1.Controls.Add(this.tabPageSetting);
            this.tabControl1.Controls.Add(this.tabPageAbout);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ItemSize = new System.Drawing.Size(0, 1);
            this.tabControl1.Location = new System.Drawing.Point(200, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(500, 645);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 1;
            // 
            // tabPageSetting
            // 
            this.tabPageSetting.Controls.Add(this.checkBoxAllowSwitchScanner);
            this.tabPageSetting.Controls.Add(this.label3);
            this.tabPageSetting.Controls.Add(this.labelSpecifiedName);
            this.tabPageSetting.Controls.Add(this.labelLogin);
            this.tabPageSetting.Controls.Add(this.labelHostName);
            this.tabPageSetting.Controls.Add(this.radioButtonSpecified);
            this.tabPageSetting.Controls.Add(this.radioButtonLogin);
            this.tabPageSetting.Controls.Add(this.checkBoxName);
            this.tabPageSetting.Controls.Add(this.checkBoxHostName);
            this.tabPageSetting.Controls.Add(this.textBoxSpecified);
            this.tabPageSetting.Controls.Add(this.label5);
            this.tabPageSetting.Controls.Add(this.labelAutoReLinkRange);
            this.tabPageSetting.Controls.Add(this.textBoxAutoReLinkTime);
            this.tabPageSetting.Controls.Add(this.labelAutoReLinkTitle);
            this.tabPageSetting.Controls.Add(this.checkBoxAutoReLink);
            this.tabPageSetting.Controls.Add(this.label2);
            this.tabPageSetting.Controls.Add(this.label1);
            this.tabPageSetting.Controls.Add(this.labelLine1);
            this.tabPageSetting.Controls.Add(this.buttonIPDel);
            this.tabPageSetting.Controls.Add(this.buttonIPAdd);
            this.tabPageSetting.Controls.Add(this.dataGridView1);
            this.tabPageSetting.Controls.Add(this.textBoxIP);
            this.tabPageSetting.Controls.Add(this.labelSearchingAddress);
            this.tabPageSetting.Controls.Add(this.labelRange);
            this.tabPageSetting.Controls.Add(this.textBoxWaitTime);
            this.tabPageSetting.Controls.Add(this.labelSearchingTime);
            this.tabPageSetting.Controls.Add(this.comboBoxLanguage);
            this.tabPageSetting.Controls.Add(this.labelLanguage);
            this.tabPageSetting.Controls.Add(this.buttonCancel);
            this.tabPageSetting.Controls.Add(this.buttonOK);
            this.tabPageSetting.Location = new System.Drawing.Point(4, 5);
            this.tabPageSetting.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageSetting.Name = "tabPageSetting";
            this.tabPageSetting.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageSetting.Size = new System.Drawing.Size(492, 636);
            this.tabPageSetting.TabIndex = 0;
            this.tabPageSetting.Text = "General";
            this.tabPageSetting.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllowSwitchScanner
            // 
            this.checkBoxAllowSwitchScanner.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxAllowSwitchScanner.Checked = true;
            this.checkBoxAllowSwitchScanner.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAllowSwitchScanner.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxAllowSwitchScanner.Location = new System.Drawing.Point(24, 533);
            this.checkBoxAllowSwitchScanner.Name = "checkBoxAllowSwitchScanner";
            this.checkBoxAllowSwitchScanner.Size = new System.Drawing.Size(457, 37);
            this.checkBoxAllowSwitchScanner.TabIndex = 29;
            this.checkBoxAllowSwitchScanner.Text = "Allow driver to switch device";
            this.checkBoxAllowSwitchScanner.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxAllowSwitchScanner.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(16, 579);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(452, 3);
            this.label3.TabIndex = 28;
            this.label3.Text = "label3";
            // 
            // labelSpecifiedName
            // 
            this.labelSpecifiedName.Location = new System.Drawing.Point(21, 341);
            this.labelSpecifiedName.Name = "labelSpecifiedName";
            this.labelSpecifiedName.Size = new System.Drawing.Size(447, 37);
            this.labelSpecifiedName.TabIndex = 17;
            this.labelSpecifiedName.Text = "Connect to the device with a specified name";
            // 
            // labelLogin
            // 
            this.labelLogin.AutoEllipsis = true;
            this.labelLogin.Location = new System.Drawing.Point(307, 439);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(161, 37);
            this.labelLogin.TabIndex = 22;
            this.labelLogin.Text = "login name";
            // 
            // labelHostName
            // 
            this.labelHostName.AutoEllipsis = true;
            this.labelHostName.Location = new System.Drawing.Point(163, 397);
            this.labelHostName.Name = "labelHostName";
            this.labelHostName.Size = new System.Drawing.Size(305, 37);
            this.labelHostName.TabIndex = 19;
            this.labelHostName.Text = "host name";
            // 
            // radioButtonSpecified
            // 
            this.radioButtonSpecified.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioButtonSpecified.Location = new System.Drawing.Point(163, 477);
            this.radioButtonSpecified.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonSpecified.Name = "radioButtonSpecified";
            this.radioButtonSpecified.Size = new System.Drawing.Size(139, 37);
            this.radioButtonSpecified.TabIndex = 23;
            this.radioButtonSpecified.Text = "Specified Name:";
            this.radioButtonSpecified.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioButtonSpecified.UseVisualStyleBackColor = true;
            this.radioButtonSpecified.CheckedChanged += new System.EventHandler(this.radioButtonSpecified_CheckedChanged);
            // 
            // radioButtonLogin
            // 
            this.radioButtonLogin.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioButtonLogin.Checked = true;
            this.radioButtonLogin.Location = new System.Drawing.Point(163, 439);
            this.radioButtonLogin.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonLogin.Name = "radioButtonLogin";
            this.radioButtonLogin.Size = new System.Drawing.Size(139, 37);
            this.radioButtonLogin.TabIndex = 21;
            this.radioButtonLogin.TabStop = true;
            this.radioButtonLogin.Text = "Login Name:";
            this.radioButtonLogin.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioButtonLogin.UseVisualStyleBackColor = true;
            this.radioButtonLogin.CheckedChanged += new System.EventHandler(this.radioButtonLogin_CheckedChanged);
            // 
            // checkBoxName
            // 
            this.checkBoxName.AutoEllipsis = true;
            this.checkBoxName.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxName.Checked = true;
            this.checkBoxName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxName.Location = new System.Drawing.Point(43, 439);
            this.checkBoxName.Name = "checkBoxName";
            this.checkBoxName.Size = new System.Drawing.Size(117, 37);
            this.checkBoxName.TabIndex = 20;
            this.checkBoxName.Text = "Name:";
            this.checkBoxName.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxName.UseVisualStyleBackColor = true;
            this.checkBoxName.CheckedChanged += new System.EventHandler(this.checkBoxName_CheckedChanged);
            // 
            // checkBoxHostName
            // 
            this.checkBoxHostName.AutoEllipsis = true;
            this.checkBoxHostName.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxHostName.Checked = true;
            this.checkBoxHostName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxHostName.Location = new System.Drawing.Point(43, 397);
            this.checkBoxHostName.Name = "checkBoxHostName";
            this.checkBoxHostName.Size = new System.Drawing.Size(117, 37);
            this.checkBoxHostName.TabIndex = 18;
            this.checkBoxHostName.Text = "Host:";
            this.checkBoxHostName.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxHostName.UseVisualStyleBackColor = true;
            this.checkBoxHostName.CheckedChanged += new System.EventHandler(this.checkBoxHostName_CheckedChanged);
            // 
            // textBoxSpecified
            // 
            this.textBoxSpecified.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textBoxSpecified.Location = new System.Drawing.Point(307, 477);
            this.textBoxSpecified.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.textBoxSpecified.MaxLength = 16;
            this.textBoxSpecified.Name = "textBoxSpecified";
            this.textBoxSpecified.ShortcutsEnabled = false;
            this.textBoxSpecified.Size = new System.Drawing.Size(161, 22);
            this.textBoxSpecified.TabIndex = 24;
            this.textBoxSpecified.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSpecified_KeyPress);
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Location = new System.Drawing.Point(16, 520);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(452, 3);
            this.label5.TabIndex = 25;
            this.label5.Text = "label5";
            // 
            // labelAutoReLinkRange
            // 
            this.labelAutoReLinkRange.Location = new System.Drawing.Point(369, 287);
            this.labelAutoReLinkRange.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAutoReLinkRange.Name = "labelAutoReLinkRange";
            this.labelAutoReLinkRange.Size = new System.Drawing.Size(117, 36);
            this.labelAutoReLinkRange.TabIndex = 15;
            this.labelAutoReLinkRange.Text = "( 10 ~ 300 sec. ) ";
            // 
            // textBoxAutoReLinkTime
            // 
            this.textBoxAutoReLinkTime.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textBoxAutoReLinkTime.Location = new System.Drawing.Point(163, 288);
            this.textBoxAutoReLinkTime.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxAutoReLinkTime.MaxLength = 3;
            this.textBoxAutoReLinkTime.Name = "textBoxAutoReLinkTime";
            this.textBoxAutoReLinkTime.Size = new System.Drawing.Size(203, 22);
            this.textBoxAutoReLinkTime.TabIndex = 14;
            this.textBoxAutoReLinkTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Numerical_KeyDown);
            this.textBoxAutoReLinkTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAutoReLinkTime_KeyPress);
            // 
            // labelAutoReLinkTitle
            // 
            this.labelAutoReLinkTitle.Location = new System.Drawing.Point(19, 287);
            this.labelAutoReLinkTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAutoReLinkTitle.Name = "labelAutoReLinkTitle";
            this.labelAutoReLinkTitle.Size = new System.Drawing.Size(139, 37);
            this.labelAutoReLinkTitle.TabIndex = 13;
            this.labelAutoReLinkTitle.Text = "Time Period:";
            // 
            // checkBoxAutoReLink
            // 
            this.checkBoxAutoReLink.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxAutoReLink.Checked = true;
            this.checkBoxAutoReLink.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoReLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxAutoReLink.Location = new System.Drawing.Point(24, 244);
            this.checkBoxAutoReLink.Name = "checkBoxAutoReLink";
            this.checkBoxAutoReLink.Size = new System.Drawing.Size(457, 37);
            this.checkBoxAutoReLink.TabIndex = 12;
            this.checkBoxAutoReLink.Text = "Searching device periodically for connecting device automatically";
            this.checkBoxAutoReLink.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxAutoReLink.UseVisualStyleBackColor = true;
            this.checkBoxAutoReLink.CheckedChanged += new System.EventHandler(this.checkBoxAutoReLink_CheckedChanged);
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(16, 328);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(452, 3);
            this.label2.TabIndex = 16;
            this.label2.Text = "label2";
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(16, 232);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(452, 3);
            this.label1.TabIndex = 11;
            this.label1.Text = "label1";
            // 
            // labelLine1
            // 
            this.labelLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelLine1.Location = new System.Drawing.Point(16, 45);
            this.labelLine1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLine1.Name = "labelLine1";
            this.labelLine1.Size = new System.Drawing.Size(452, 3);
            this.labelLine1.TabIndex = 2;
            this.labelLine1.Text = "label1";
            // 
            // buttonIPDel
            // 
            this.buttonIPDel.Font = new System.Drawing.Font("Symbol", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonIPDel.Location = new System.Drawing.Point(376, 133);
            this.buttonIPDel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonIPDel.Name = "buttonIPDel";
            this.buttonIPDel.Size = new System.Drawing.Size(72, 31);
            this.buttonIPDel.TabIndex = 9;
            this.buttonIPDel.Text = "-";
            this.buttonIPDel.UseVisualStyleBackColor = true;
            this.buttonIPDel.Click += new System.EventHandler(this.buttonIPDelete_Click);
            // 
            // buttonIPAdd
            // 
            this.buttonIPAdd.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonIPAdd.Location = new System.Drawing.Point(376, 97);
            this.buttonIPAdd.Margin = new System.Windows.Forms.Padding(4);
            this.buttonIPAdd.Name = "buttonIPAdd";
            this.buttonIPAdd.Size = new System.Drawing.Size(72, 31);
            this.buttonIPAdd.TabIndex = 8;
            this.buttonIPAdd.Text = "+";
            this.buttonIPAdd.UseVisualStyleBackColor = true;
            this.buttonIPAdd.Click += new System.EventHandler(this.buttonIPAdd_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewColumnIP});
            this.dataGridView1.Location = new System.Drawing.Point(21, 136);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(4);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new System.Drawing.Size(346, 84);
            this.dataGridView1.TabIndex = 10;
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyDown);
            // 
            // dataGridViewColumnIP
            // 
            this.dataGridViewColumnIP.HeaderText = "IP";
            this.dataGridViewColumnIP.Name = "dataGridViewColumnIP";
            this.dataGridViewColumnIP.Width = 150;
            // 
            // textBoxIP
            // 
            this.textBoxIP.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textBoxIP.Location = new System.Drawing.Point(163, 97);
            this.textBoxIP.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxIP.Name = "textBoxIP";
            this.textBoxIP.Size = new System.Drawing.Size(203, 22);
            this.textBoxIP.TabIndex = 7;
            this.textBoxIP.Text = "0.0.0.0";
            // 
            // labelSearchingAddress
            // 
            this.labelSearchingAddress.Location = new System.Drawing.Point(21, 97);
            this.labelSearchingAddress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSearchingAddress.Name = "labelSearchingAddress";
            this.labelSearchingAddress.Size = new System.Drawing.Size(133, 37);
            this.labelSearchingAddress.TabIndex = 6;
            this.labelSearchingAddress.Text = "Searching IP:";
            // 
            // labelRange
            // 
            this.labelRange.Location = new System.Drawing.Point(369, 59);
            this.labelRange.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRange.Name = "labelRange";
            this.labelRange.Size = new System.Drawing.Size(117, 35);
            this.labelRange.TabIndex = 5;
            this.labelRange.Text = "( 3 ~ 30 sec. ) ";
            // 
            // textBoxWaitTime
            // 
            this.textBoxWaitTime.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textBoxWaitTime.Location = new System.Drawing.Point(163, 59);
            this.textBoxWaitTime.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxWaitTime.MaxLength = 2;
            this.textBoxWaitTime.Name = "textBoxWaitTime";
            this.textBoxWaitTime.Size = new System.Drawing.Size(203, 22);
            this.textBoxWaitTime.TabIndex = 4;
            this.textBoxWaitTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Numerical_KeyDown);
            this.textBoxWaitTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxWaitTime_KeyPress);
            // 
            // labelSearchingTime
            // 
            this.labelSearchingTime.Location = new System.Drawing.Point(21, 59);
            this.labelSearchingTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSearchingTime.Name = "labelSearchingTime";
            this.labelSearchingTime.Size = new System.Drawing.Size(133, 37);
            this.labelSearchingTime.TabIndex = 3;
            this.labelSearchingTime.Text = "Searching Time:";
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.FormattingEnabled = true;
            this.comboBoxLanguage.Location = new System.Drawing.Point(163, 8);
            this.comboBoxLanguage.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.Size = new System.Drawing.Size(203, 24);
            this.comboBoxLanguage.TabIndex = 1;
            this.comboBoxLanguage.SelectedValueChanged += new System.EventHandler(this.comboBoxLanguage_SelectedValueChanged);
            // 
            // labelLanguage
            // 
            this.labelLanguage.Location = new System.Drawing.Point(21, 8);
            this.labelLanguage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLanguage.Name = "labelLanguage";
            this.labelLanguage.Size = new System.Drawing.Size(133, 37);
            this.labelLanguage.TabIndex = 0;
            this.labelLanguage.Text = "Language:";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(268, 588);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(99, 37);
            this.buttonCancel.TabIndex = 27;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(163, 588);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(99, 37);
            this.buttonOK.TabIndex = 26;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // tabPageAbout
            // 
            this.tabPageAbout.Controls.Add(this.labelWarnning);
            this.tabPageAbout.Controls.Add(this.labelVersion);
            this.tabPageAbout.Controls.Add(this.pictureBox1);
            this.tabPageAbout.Location = new System.Drawing.Point(4, 5);
            this.tabPageAbout.Margin = new System.Windows.Forms.Padding(4);
            this.tabPageAbout.Name = "tabPageAbout";
            this.tabPageAbout.Padding = new System.Windows.Forms.Padding(4);
            this.tabPageAbout.Size = new System.Drawing.Size(492, 636);
            this.tabPageAbout.TabIndex = 2;
            this.tabPageAbout.Text = "About";
            this.tabPageAbout.UseVisualStyleBackColor = true;
            // 
            // labelWarnning
            // 
            this.labelWarnning.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelWarnning.Font = new System.Drawing.Font("新細明體", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWarnning.Location = new System.Drawing.Point(17, 136);
            this.labelWarnning.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelWarnning.Name = "labelWarnning";
            this.labelWarnning.Size = new System.Drawing.Size(456, 437);
            this.labelWarnning.TabIndex = 4;
            this.labelWarnning.Text = "Warnning";
            // 
            // labelVersion
            // 
            this.labelVersion.Location = new System.Drawing.Point(17, 588);
            this.labelVersion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(456, 33);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.Text = "Virtual Scanner Link";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(17, 8);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(456, 116);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // FormSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 645);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setting";
            this.Load += new System.EventHandler(this.FormSetting_Load);
            this.Shown += new System.EventHandler(this.FormSetting_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSetting_KeyDown);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageSetting.ResumeLayout(false);
            this.tabPageSetting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tabPageAbout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
