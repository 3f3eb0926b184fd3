/*
 * Persists the program's settings as one flat XML file in the VSL folder. Read fills a
 * MySettingStruct field by field, giving each field its own default. Write rebuilds the whole
 * document from the struct and saves it over the file. Both use the same element names, so a new
 * field needs a matching line in each. Numbers and booleans are written with XmlConvert and read
 * back with int/bool TryParse. ipList is one element whose entries are joined by ";".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using MyXml;

namespace VirtualScannerLink
{
    /// <summary>
    /// settings.xml in the VSL folder: one element under the root for each field of
    /// MySettingStruct; the search addresses are joined by KeyValueSeperator.
    /// </summary>
    public static class MySettingXml
    {
        /// <summary>
        /// Also used by Read to split ipList, so changing it makes files written with the old
        /// separator read as one address.
        /// </summary>
        public const string KeyValueSeperator = ";";
        private const string m_TAG_Root = "VirtualScannerLink";

        public static string GetConfigFile()
        {
            return MyVsl.GetVslPath() + @"\settings.xml";
        }

        /// <summary>
        /// Fills every field, with its default where the file or the field is missing or
        /// unreadable. False, with the reason, when the file could not be read.
        /// </summary>
        public static bool Read(ref MySettingStruct setting, out string errMsg)
        {
            errMsg = "";
            XmlDocument xmlDoc;
            // A failed load only sets the message. The code below still runs, and its null check
            // on xmlDoc gives every field its default.
            if (!MyXmlHelper.GetXmlContent(GetConfigFile(), out xmlDoc))
            {
                errMsg = "Cannot read " + GetConfigFile();
            }
            // A file whose root element has another name also gives a null root. Every field then
            // takes its default, while errMsg stays empty and Read returns true.
            XmlNode root = (xmlDoc == null) ? null : xmlDoc.SelectSingleNode("/" + m_TAG_Root);

            setting.lcid = ReadValue(root, "lcid", MyMessage.GetLocaleIdByOsFirst());
            setting.timeout = ReadInt(root, "timeout", 5);
            // RemoveEmptyEntries drops blanks, so "a;;b;" gives ["a","b"]. An element that exists
            // but is empty gives an empty list, not the two default addresses.
            setting.ipList = new List<string>(ReadValue(root, "ipList", "10.10.10.254" + KeyValueSeperator + "ff02::5549:5549")
                .Split(KeyValueSeperator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            // String fields keep an element's text as it is, even when empty; only a missing
            // element takes the default.
            setting.connectedScanner = ReadValue(root, "connectedScanner", "");
            setting.autoLink = ReadBool(root, "autoLink", false);
            setting.autoClose = ReadBool(root, "autoClose", false);
            setting.allowSwitchDeivce = ReadBool(root, "allowSwitchDeivce", true);
            setting.autoReLink = ReadBool(root, "autoReLink", true);
            setting.autoReLinkTime = ReadInt(root, "autoReLinkTime", 60);
            setting.includeHostName = ReadBool(root, "includeHostName", true);
            setting.includeName = ReadBool(root, "includeName", true);
            setting.name = ReadValue(root, "name", Environment.UserName);
            setting.username = ReadValue(root, "username", Environment.UserName);
            // True exactly when the file loaded, whether or not any field fell back to its
            // default.
            return errMsg.Length == 0;
        }

        public static bool Write(MySettingStruct setting, out string errMsg)
        {
            errMsg = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
                XmlElement root = xmlDoc.CreateElement(m_TAG_Root);
                xmlDoc.AppendChild(root);
                WriteValue(root, "lcid", setting.lcid);
                WriteValue(root, "timeout", XmlConvert.ToString(setting.timeout));
                // A null list is saved as an empty element, which Read turns into an empty list
                // rather than the default addresses.
                WriteValue(root, "ipList", (setting.ipList == null) ? "" : string.Join(KeyValueSeperator, setting.ipList));
                WriteValue(root, "connectedScanner", setting.connectedScanner);
                WriteValue(root, "autoLink", XmlConvert.ToString(setting.autoLink));
                WriteValue(root, "autoClose", XmlConvert.ToString(setting.autoClose));
                WriteValue(root, "allowSwitchDeivce", XmlConvert.ToString(setting.allowSwitchDeivce));
                WriteValue(root, "autoReLink", XmlConvert.ToString(setting.autoReLink));
                WriteValue(root, "autoReLinkTime", XmlConvert.ToString(setting.autoReLinkTime));
                WriteValue(root, "includeHostName", XmlConvert.ToString(setting.includeHostName));
                WriteValue(root, "includeName", XmlConvert.ToString(setting.includeName));
                WriteValue(root, "name", setting.name);
                WriteValue(root, "username", setting.username);
                // Save replaces the existing file. Any exception, such as a missing folder or no
                // write access, is caught below and its message returned.
                xmlDoc.Save(GetConfigFile());
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Opens settings.xml with the system's editor for the file type. Mono's shell execute
        /// starts no opener for a file that is not executable, so on Unix the system's opener,
        /// xdg-open, is started with the path in this system's form.
        /// </summary>
        public static void OpenConfigFile()
        {
            // If no opener can be started, the exception is swallowed and the caller is not told.
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    // The path is quoted so that spaces in it reach xdg-open as a single argument.
                    Process.Start("xdg-open", "\"" + GetConfigFile().Replace('\\', '/') + "\"");
                }
                else
                {
                    Process.Start(GetConfigFile());
                }
            }
            catch
            {
            }
        }

        private static string ReadValue(XmlNode root, string name, string defaultValue)
        {
            // A bare name in SelectSingleNode matches only a direct child element. The first of
            // several same-named children wins.
            XmlNode node = (root == null) ? null : root.SelectSingleNode(name);
            return (node == null) ? defaultValue : node.InnerText;
        }

        private static int ReadInt(XmlNode root, string name, int defaultValue)
        {
            int value;
            // A missing element reads as "", which TryParse rejects. For example, "abc" or
            // "99999999999" for timeout both give 5.
            return int.TryParse(ReadValue(root, name, ""), out value) ? value : defaultValue;
        }

        private static bool ReadBool(XmlNode root, string name, bool defaultValue)
        {
            bool value;
            // bool.TryParse accepts "true"/"false" in any letter case, as XmlConvert writes them.
            // "1" or "yes" is rejected and gives the default.
            return bool.TryParse(ReadValue(root, name, ""), out value) ? value : defaultValue;
        }

        private static void WriteValue(XmlElement root, string name, string value)
        {
            XmlElement element = root.OwnerDocument.CreateElement(name);
            // Null is stored as empty text, so Read later returns "" for that field rather than
            // its default.
            element.InnerText = value ?? "";
            root.AppendChild(element);
        }
    }
}
