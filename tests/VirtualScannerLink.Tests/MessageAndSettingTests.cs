/*
 * Checks how MyMessage picks locales and captions, and how MySettingXml reads and writes
 * settings.xml. MyMessage keeps its current locale in static state, so each locale test sets the
 * locale it needs before it reads captions. The settings tests run inside a Sandbox, so
 * settings.xml starts out missing and is put back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace VirtualScannerLink.Tests
{
    public class MyMessageTests
    {
        [Fact]
        public void UnknownLocaleFallsBackToEnglish()
        {
            // Locale 1028 has a caption for C003, so the default given as the second argument is
            // not used.
            MyMessage.SetLocaleId("1028");
            Assert.Equal("選項", MyMessage.ReadCaption("C003", "Options"));
            // An id the string table lacks is replaced by 1033, and captions then come from that
            // locale. The second argument is returned only when the key is missing, as it is for
            // X999.
            MyMessage.SetLocaleId("9999");
            Assert.Equal("1033", MyMessage.m_CurrentLocaleId);
            Assert.Equal("Options", MyMessage.ReadCaption("C003", "?"));
            Assert.Equal("fallback", MyMessage.ReadCaption("X999", "fallback"));
        }

        [Fact]
        public void GetLanguageListsEachLocaleOfStringXml()
        {
            // The keys are the display names and the values are the locale ids as strings.
            Assert.Equal(new Dictionary<string, string> { { "English", "1033" }, { "繁體中文", "1028" } }, MyMessage.GetLanguage());
        }

        [Fact]
        public void GetLocaleIdByOsFirstTakesTheOsLanguageOnlyWhenStringXmlHasIt()
        {
            string os = MyMessage.GetOsLocaleId();
            // Follows the rule under test: the OS locale if the string table has it, 3076 mapped
            // to 1028, and 1033 for anything else.
            string expected = MyMessage.IsLegalLCID(os) ? os : (os == "3076" ? "1028" : "1033");
            Assert.Equal(expected, MyMessage.GetLocaleIdByOsFirst());
            Assert.True(MyMessage.IsLegalLCID("1028"));
            Assert.False(MyMessage.IsLegalLCID("3076"));
        }
    }

    public class MySettingXmlTests : IDisposable
    {
        /// <summary>
        /// settings.xml is removed before each test and put back after it.
        /// </summary>
        private readonly Sandbox m_Sandbox = new Sandbox();

        public void Dispose()
        {
            m_Sandbox.Dispose();
        }

        [Fact]
        public void MissingFileOrFieldsGiveTheDefaults()
        {
            // With no file, every field takes its default: lcid comes from the OS locale, and both
            // name fields come from the current user name.
            MySettingStruct setting = Sandbox.ReadSettings();
            Assert.Equal(MyMessage.GetLocaleIdByOsFirst(), setting.lcid);
            Assert.Equal(5, setting.timeout);
            Assert.Equal(new[] { "10.10.10.254", "ff02::5549:5549" }, setting.ipList);
            Assert.True(setting.autoReLink);
            Assert.Equal(60, setting.autoReLinkTime);
            Assert.True(setting.allowSwitchDeivce && setting.includeHostName && setting.includeName);
            Assert.False(setting.autoLink || setting.autoClose);
            Assert.Equal(Environment.UserName, setting.name);
            Assert.Equal(Environment.UserName, setting.username);
            Assert.Equal("", setting.connectedScanner);

            // A bad timeout falls back to 5. The empty ipList stays empty and does not take the
            // default addresses. autoLink is read, and the fields that are left out keep their
            // defaults.
            File.WriteAllText(Sandbox.ConfigFile, "<VirtualScannerLink><timeout>abc</timeout><ipList /><autoLink>true</autoLink></VirtualScannerLink>");
            setting = Sandbox.ReadSettings();
            Assert.Equal(5, setting.timeout);
            Assert.Empty(setting.ipList);
            Assert.True(setting.autoLink);
            Assert.Equal(60, setting.autoReLinkTime);
        }

        [Fact]
        public void EveryFieldRoundTrips()
        {
            // Every field is set away from its default, so a field that is not written or not read
            // shows up as a difference.
            MySettingStruct written = new MySettingStruct
            {
                lcid = "1028", timeout = 17, ipList = new List<string> { "127.0.0.1", "::1" },
                connectedScanner = "ip=127.0.0.1;port=5549;vID=0x0638;pID=0x2BB1;model=SI-1000;sn=SIM0001",
                autoLink = true, autoClose = true, allowSwitchDeivce = false, autoReLink = false, autoReLinkTime = 250,
                includeHostName = false, includeName = false, name = "scan1", username = "user1"
            };
            string errMsg;
            Assert.True(MySettingXml.Write(written, out errMsg), errMsg);
            MySettingStruct read = new MySettingStruct();
            Assert.True(MySettingXml.Read(ref read, out errMsg), errMsg);
            // Every public field is compared by reflection, so a field added to MySettingStruct is
            // checked too; Assert.Equal compares the lists by their contents.
            foreach (System.Reflection.FieldInfo field in typeof(MySettingStruct).GetFields())
            {
                Assert.Equal(field.GetValue(written), field.GetValue(read));
            }
        }
    }
}
