/*
 * Drives the main window and its options dialog the way a user would. It checks that settings.xml
 * is read on start, and it checks the language choice, the option checks, the About view, the
 * factory reset and the key shortcuts. Each test gets a fresh Sandbox, which removes settings.xml
 * first and puts it back, with any file written beside the program, on Dispose. Dialog steps are
 * queued on a Dialogs object before the click that opens the dialog. That click returns only once
 * the dialog has closed, so the using block around it ends after every step has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace VirtualScannerLink.Tests
{
    /// <summary>
    /// xUnit makes a new instance for every test and disposes it afterwards, so each test gets its
    /// own Sandbox.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Its constructor deletes settings.xml, so every test starts from the defaults.
        /// </summary>
        private readonly Sandbox m_Sandbox = new Sandbox();

        public void Dispose()
        {
            // Closes every open window and restores the kept files, so settings written here do
            // not reach the next test.
            m_Sandbox.Dispose();
        }

        [Fact]
        public void StartReadsSettingsXmlOrTheDefaults()
        {
            // There is no settings.xml yet, so the window shows the defaults: wait time 5, the two
            // default addresses and auto re-link on.
            Form1 form = Ui.ShowMainWindow();
            Assert.Equal("Virtual Scanner Link", form.Text);
            Assert.Equal(5, form.m_WaitTime);
            Assert.Equal(new[] { "10.10.10.254", "ff02::5549:5549" }, form.m_IPList);
            Assert.True(form.m_AutoReLink);
            // Closed so that a new window is built to read the changed file.
            form.Close();

            // SaveSettings starts from the defaults and writes only these four changes, so every
            // other field keeps its default.
            Sandbox.SaveSettings((ref MySettingStruct s) => { s.timeout = 12; s.autoReLinkTime = 120; s.allowSwitchDeivce = false; s.name = "scan1"; });
            form = Ui.ShowMainWindow();
            Assert.Equal(12, form.m_WaitTime);
            Assert.Equal(120, form.m_AutoReLinkTime);
            Assert.False(form.m_AllowSwitchDevice);
            Assert.Equal("scan1", form.m_Name);
        }

        [Fact]
        public void LangArgumentStartsInTraditionalChinese()
        {
            // Filled in by the dialog step, because the window is built and shown inside
            // Program.Main.
            string search = null;
            // The step closes the window, which lets the Main call below return.
            using (new Dialogs().Then<Form1>(form => { search = Ui.Get<Button>(form, "buttonSearch").Text; form.Close(); }))
            {
                // Main is static and non-public, so it is found by reflection and given the
                // argument array as its one parameter.
                MethodInfo main = typeof(Form1).Assembly.GetType("VirtualScannerLink.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                // The -lang argument sets the locale for the whole program, seen both in the
                // button caption and in the static MyMessage.m_CurrentLocaleId.
                main.Invoke(null, new object[] { new[] { "-lang=1028" } });
            }
            Assert.Equal("搜尋", search);
            Assert.Equal("1028", MyMessage.m_CurrentLocaleId);
        }

        [Fact]
        public void PickedLanguageChangesBothWindowsAtOnce()
        {
            Form1 main = Ui.ShowMainWindow();
            using (new Dialogs().Then<FormSetting>(setting =>
            {
                // One entry per locale of the string table, with English first.
                ComboBox languages = Ui.Get<ComboBox>(setting, "comboBoxLanguage");
                Assert.Equal(new[] { "English", "繁體中文" }, new[] { languages.GetItemText(languages.Items[0]), languages.GetItemText(languages.Items[1]) });
                // Choosing index 1 changes the language at once, before OK: the dialog title and
                // the main window's Search button both change while the dialog is still open.
                languages.SelectedIndex = 1;
                Assert.Equal("選項", setting.Text);
                Assert.Equal("搜尋", Ui.Get<Button>(main, "buttonSearch").Text);
                // OK then saves the choice, which is why lcid reads back as 1028.
                Ui.Click(setting, "buttonOK");
            }))
            {
                Ui.Click(main, "buttonSetting");
            }
            Assert.Equal("1028", Sandbox.ReadSettings().lcid);
        }

        [Fact]
        public void OptionsAreCheckedThenSavedAndCancelKeepsTheOldOnes()
        {
            Form1 main = Ui.ShowMainWindow();
            // Kept in a variable so the message box texts collected during the steps can be
            // checked after the dialog has closed.
            Dialogs dialogs = new Dialogs();
            using (dialogs.Then<FormSetting>(setting =>
            {
                // 31 is one past the accepted 30. Each refused OK shows a message box and leaves
                // the dialog open, so the step can go on typing.
                Ui.Type(setting, "textBoxWaitTime", "31");
                Ui.Click(setting, "buttonOK");
                // Text that is not a number gets the same message as a value out of range.
                Ui.Type(setting, "textBoxWaitTime", "5a");
                Ui.Click(setting, "buttonOK");
                Ui.Type(setting, "textBoxWaitTime", "30");
                // 300 is not a valid IPv4 part, so Add shows an error and the list stays as it
                // was.
                Ui.Type(setting, "textBoxIP", "300.1.1.1");
                Ui.Click(setting, "buttonIPAdd");
                Ui.Type(setting, "textBoxIP", "127.0.0.9");
                Ui.Click(setting, "buttonIPAdd");
                Ui.Type(setting, "textBoxIP", "127.0.0.8");
                Ui.Click(setting, "buttonIPAdd");
                Ui.Click(setting, "buttonIPDel");
                // 9 and 6x are refused as time periods and 300 is kept, which matches the 10 to
                // 300 range that ReLinkMonitor.GetSuitalbeAutoReLinkTime accepts.
                Ui.Type(setting, "textBoxAutoReLinkTime", "9");
                Ui.Click(setting, "buttonOK");
                Ui.Type(setting, "textBoxAutoReLinkTime", "6x");
                Ui.Click(setting, "buttonOK");
                Ui.Type(setting, "textBoxAutoReLinkTime", "300");
                // Unticking both host and name is refused with its own message. Ticking name again
                // and giving a specified name lets the last OK save.
                Ui.Get<CheckBox>(setting, "checkBoxHostName").Checked = false;
                Ui.Get<CheckBox>(setting, "checkBoxName").Checked = false;
                Ui.Click(setting, "buttonOK");
                Ui.Get<CheckBox>(setting, "checkBoxName").Checked = true;
                Ui.Get<RadioButton>(setting, "radioButtonSpecified").Checked = true;
                Ui.Type(setting, "textBoxSpecified", "scan1");
                Ui.Get<CheckBox>(setting, "checkBoxAllowSwitchScanner").Checked = false;
                Ui.Click(setting, "buttonOK");
            }))
            {
                Ui.Click(main, "buttonSetting");
            }
            // One message for each refused OK or Add, in the order they were raised; the OK that
            // succeeded adds none.
            Assert.Equal(new[] { "Unsuitable searching time.", "Unsuitable searching time.", "Invalid IP address.", "Unsuitable time period.", "Unsuitable time period.", "The host or the name should be selected." }, dialogs.Messages);

            MySettingStruct saved = Sandbox.ReadSettings();
            Assert.Equal(30, saved.timeout);
            Assert.Equal(new[] { "127.0.0.9" }, saved.ipList);
            Assert.Equal(300, saved.autoReLinkTime);
            Assert.False(saved.includeHostName);
            Assert.True(saved.includeName);
            Assert.False(saved.allowSwitchDeivce);
            Assert.Equal("scan1", saved.name);

            // A new window reads settings.xml again, so the dialog must show the saved values.
            main.Close();
            main = Ui.ShowMainWindow();
            using (new Dialogs().Then<FormSetting>(setting =>
            {
                Assert.Equal("30", Ui.Get<TextBox>(setting, "textBoxWaitTime").Text);
                Assert.Equal("scan1", Ui.Get<TextBox>(setting, "textBoxSpecified").Text);
                Assert.False(Ui.Get<CheckBox>(setting, "checkBoxAllowSwitchScanner").Checked);
                // Cancel must throw away the typed 20: both the window's value and the file stay
                // at 30.
                Ui.Type(setting, "textBoxWaitTime", "20");
                Ui.Click(setting, "buttonCancel");
            }))
            {
                Ui.Click(main, "buttonSetting");
            }
            Assert.Equal(30, main.m_WaitTime);
            Assert.Equal(30, Sandbox.ReadSettings().timeout);
        }

        [Theory]
        [InlineData("Melrovik")]
        [InlineData("iris")]
        public void AboutShowsImageVersionAndCopyright(string brand)
        {
            // LocalPackage.ini beside the program sets the brand, and the About view is checked
            // for each of the two brand values.
            m_Sandbox.WriteBesideProgram("LocalPackage.ini", "[LocalPackage]\nBrandName=" + brand + "\n");
            Form1 main = Ui.ShowMainWindow();
            using (new Dialogs().Then<FormSetting>(setting =>
            {
                LinkLabel about = Ui.Get<LinkLabel>(setting, "linkLabelAbout");
                Assert.True(about.Visible && about.Enabled);
                // The click handler is called directly with a null event argument, so it must not
                // read its event arguments.
                Ui.Call(setting, "linkLabelAbout_LinkClicked", about, null);
                // The image shown after the click is 456 by 116 pixels for both brands.
                Assert.Equal(new Size(456, 116), Ui.Get<PictureBox>(setting, "pictureBox1").Image.Size);
                // The text starts with the product name, two spaces, the assembly version and a
                // separator; nothing after that is checked.
                Assert.StartsWith("Virtual Scanner Link,  " + typeof(Form1).Assembly.GetName().Version + ",  ", Ui.Get<Label>(setting, "labelVersion").Text);
                string copyright = Ui.Get<Label>(setting, "labelWarnning").Text;
                Assert.Contains("Copyright © Melrovik Inc. All rights reserved.", copyright);
                Assert.Equal(brand == "iris", copyright.Contains("Copyright © Example Imaging S.A. All rights reserved."));
                setting.Close();
            }))
            {
                Ui.Click(main, "buttonSetting");
            }
        }

        [Fact]
        public void FactoryDefaultsAsksPasswordAndConfirmationThenRestoresTheDefaults()
        {
            // A changed timeout and locale give the reset something to undo, and locale 1028 makes
            // the password and confirmation messages appear in that locale.
            Sandbox.SaveSettings((ref MySettingStruct s) => { s.timeout = 20; s.lcid = "1028"; });
            Form1 main = Ui.ShowMainWindow();
            using (new Dialogs().Then<FormSetting>(setting =>
            {
                // Without a brand file the factory-defaults link stays hidden.
                Assert.False(Ui.Get<LinkLabel>(setting, "linkLabelFactoryDefaults").Visible);
                setting.Close();
            }))
            {
                Ui.Click(main, "buttonSetting");
            }

            // With this brand in LocalPackage.ini the link becomes visible.
            m_Sandbox.WriteBesideProgram("LocalPackage.ini", "[LocalPackage]\nBrandName=IRIS\n");
            Dialogs dialogs = new Dialogs();
            using (dialogs.Then<FormSetting>(setting =>
            {
                LinkLabel factoryDefaults = Ui.Get<LinkLabel>(setting, "linkLabelFactoryDefaults");
                Assert.True(factoryDefaults.Visible);
                Ui.Press(setting, Keys.Control | Keys.Shift | Keys.Alt | Keys.S);
                // The link opens the password dialog that the next queued steps handle. After a
                // correct password and an OK to the confirmation box, the fields show the defaults
                // again: wait time 5 and locale 1033.
                Ui.Call(setting, "linkLabelFactoryDefaults_LinkClicked", factoryDefaults, null);
                Assert.Equal("5", Ui.Get<TextBox>(setting, "textBoxWaitTime").Text);
                Assert.Equal("1033", Ui.Get<ComboBox>(setting, "comboBoxLanguage").SelectedValue);
                setting.Close();
            })
            .Then<FormPassword>(password =>
            {
                // A wrong password shows an error and keeps the password dialog open. The same
                // form then goes to the second FormPassword step once this step has finished.
                Ui.Type(password, "textBoxPassword", "wrong");
                Ui.Click(password, "buttonOK");
                Assert.True(password.Visible);
            })
            .Then<FormPassword>(password =>
            {
                Ui.Type(password, "textBoxPassword", "VslAdmin");
                Ui.Click(password, "buttonOK");
            }))
            {
                Ui.Click(main, "buttonSetting");
            }
            // The error and the confirmation are still in the saved locale 1028, but the
            // completion message is in English, so the reset changes the language before it
            // reports.
            Assert.Equal(new[] { "密碼錯誤。", "請注意，這將清除您現有的設定並恢復為原廠預設值。", "Factory reset completed." }, dialogs.Messages);
            // The reset deletes settings.xml rather than writing defaults into it, and the main
            // window goes back to wait time 5 and English captions.
            Assert.False(File.Exists(Sandbox.ConfigFile));
            Assert.Equal(5, main.m_WaitTime);
            Assert.Equal("Search", Ui.Get<Button>(main, "buttonSearch").Text);
        }

        [Fact]
        public void KeysOpenSettingsXmlAndCloseTheDialog()
        {
            // A stand-in for the system's opener records the file it is asked to open.
            string bin = Path.Combine(Path.GetTempPath(), "vsl-opener");
            // The script appends each argument it gets as one line, so the line count tells how
            // many times it ran.
            string opened = Path.Combine(bin, "opened.txt");
            Directory.CreateDirectory(bin);
            // Cleared first so that lines from an earlier run are not counted.
            File.Delete(opened);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nprintf '%s\\n' \"$1\" >> " + opened + "\n");
            // Made executable so the shell can run it when it is found through PATH.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            // Put at the front of PATH so this xdg-open is found first for the rest of the test
            // process.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            // The settings path as the opener gets it, with forward slashes.
            string expected = Sandbox.ConfigFile.Replace('\\', '/');

            Form1 main = Ui.ShowMainWindow();
            using (new Dialogs().Then<FormSetting>(setting =>
            {
                // Ctrl+Q opens settings.xml through the opener, which runs as its own process, so
                // the test waits up to 10 s for its output.
                Ui.Press(setting, Keys.Control | Keys.Q);
                Assert.True(Ui.WaitFor(() => File.Exists(opened), 10));
                // Ctrl+E closes the options dialog.
                Ui.Press(setting, Keys.Control | Keys.E);
                Assert.False(setting.Visible);
            }))
            {
                Ui.Click(main, "buttonSetting");
            }
            // Exactly one line: one open request, and it is for the settings file.
            Assert.Equal(new[] { expected }, File.ReadAllLines(opened));

            // With this brand, plain Ctrl+Q and Ctrl+E do nothing, and the same actions need
            // Ctrl+Shift+Alt.
            m_Sandbox.WriteBesideProgram("LocalPackage.ini", "[LocalPackage]\nBrandName=iris\n");
            using (new Dialogs().Then<FormSetting>(setting =>
            {
                Ui.Press(setting, Keys.Control | Keys.Q);
                Ui.Press(setting, Keys.Control | Keys.E);
                Assert.True(setting.Visible);
                Ui.Press(setting, Keys.Control | Keys.Shift | Keys.Alt | Keys.Q);
                // A second line in the file shows that the Ctrl+Shift+Alt+Q request reached the
                // opener.
                Assert.True(Ui.WaitFor(() => File.ReadAllLines(opened).Length == 2, 10));
                // This closes the dialog, which lets the click that opened it return.
                Ui.Press(setting, Keys.Control | Keys.Shift | Keys.Alt | Keys.E);
            }))
            {
                Ui.Click(main, "buttonSetting");
            }
        }
    }
}
