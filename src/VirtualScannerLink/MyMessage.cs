/*
 * Looks up localized captions, messages and error texts in string.xml beside the executing
 * assembly. Each string is an item under /VirtualScanner/LocaleId[@id=N]/Caption, Message or
 * Error, and its value attribute is returned. N is the shared static m_CurrentLocaleId, so
 * SetLocaleId must run before reads for the language to switch. Lookups that find no file, node or
 * value fall back to the caller's default text. The overloads without a document reload the file
 * on every call, while those taking an XmlDocument reuse one the caller loaded through
 * GetXmlContent.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using MyXml;

namespace VirtualScannerLink
{
    class MyMessage
    {
        #region Message Query
        /// <summary>
        /// Starts with a backslash because it is appended directly to the directory path from
        /// GetDirectoryName.
        /// </summary>
        public const string m_MsgFile = @"\" + "string.xml";
        public const string m_TAG_Root = @"VirtualScanner";
        public const string m_TAG_LocaleID = @"LocaleId";
        public const string m_TAG_Message = @"Message";
        public const string m_TAG_Caption = @"Caption";
        public const string m_TAG_Error = @"Error";

        public const string m_Default_LocaleId = @"1033"; //Choose en-US by default

        ///<summary>Currently active lang ID, it should be a 4-digital LocaleID, for example, 1048 = ro-RO, but not 3 digital, such as "ro"</summary>
        public static string m_CurrentLocaleId = MyMessage.m_Default_LocaleId; //by default, we should use us-EN.

        public static string GetDirectoryName()
        {
            // Uses the executing assembly's location, so the file is found next to this code
            // rather than in the current working directory.
            return Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
        }

        public static bool GetXmlContent(out XmlDocument xmlDoc)
        {
            string fullFilePath = MyMessage.GetDirectoryName() + MyMessage.m_MsgFile;
            // A missing file is reported as false with a null document, not as an exception.
            if (!File.Exists(fullFilePath))
            {
                xmlDoc = null;
                return false;
            }

            return MyXmlHelper.GetXmlContent(fullFilePath, out xmlDoc);
        }

        ///<summary>If we cannot get legal LCID from settings.xml, default value is en-US. You should take these steps to switch language:</summary>
        ///<summary>1. MyMessage.SetLocaleId(lagID); 2. update settings.xml, set LocaleId value to lagID</summary>
        public static void SetLocaleId(string localeId)
        {
            //VirtualScanner.exe -lang=1048
            XmlDocument xmlDoc = null;
            if (!MyMessage.GetXmlContent(out xmlDoc))
            {
                // Without string.xml there is nothing to check against, so the requested id is
                // stored as given. Reads then return their defaults anyway, because the file
                // cannot be loaded.
                m_CurrentLocaleId = localeId;
                return;
            }
            // The id is written straight into the XPath unquoted, so only digits, such as 1048, are
            // looked up; any other text falls back to the default like an unknown id.
            int lcid;
            if (!Int32.TryParse(localeId, System.Globalization.NumberStyles.None, null, out lcid)
                || xmlDoc.SelectSingleNode("/VirtualScanner/LocaleId[@id=" + localeId + "]") == null)
            {
                //set to default value if the localeId cannot be found.
                m_CurrentLocaleId = m_Default_LocaleId;
                return;//No localeId tag found.
            }
            // Only an id that is numeric and present in string.xml reaches this point.
            m_CurrentLocaleId = localeId;
        }

        ///<summary>en-US</summary>
        public static void SetDefaultLocaleId()
        {
            SetLocaleId(m_Default_LocaleId);
        }

        ///<summary>return en-US</summary>
        public static string GetDefaultLocaleId()
        {
            return m_Default_LocaleId;
        }

        public static string GetOsLocaleId()
        {
            return System.Globalization.CultureInfo.InstalledUICulture.LCID.ToString();
        }

        ///<summary>switch to OS' language if supported. </summary>
        public static string GetLocaleIdByOsFirst()
        {
            string osLcid = MyMessage.GetOsLocaleId();
            // IsLegalLCID reloads string.xml and returns false when the file is missing, so in
            // that case the result is the default 1033.
            if (MyMessage.IsLegalLCID(osLcid))
            {
                return osLcid;
            }
            //zh-HK(3076) falls back to zh-TW(1028).
            if( osLcid == "3076" )
            {
                return "1028";
            }

            return MyMessage.GetDefaultLocaleId();
        }

        #region read string by specific tags

        /// <param name="xmlDoc">already read string.xml in memory</param>
        /// <param name="itemParent">specific item</param>
        /// <param name="idValue">item ID</param>
        /// <param name="attribute">node attribute</param>
        /// <param name="defaultStr">default value if read nothing</param>
        /// <param name="codeFlag">whether append code in the back. </param>
        private static string ReadString(XmlDocument xmlDoc, string itemParent, string idValue, string attribute, string defaultStr, bool codeFlag)
        {
            // defaultStr must not be null, because Trim is called on it. An empty id becomes
            // "Unknown", so with codeFlag set a fallback reads e.g. "Scan failed(Unknown)".
            defaultStr = defaultStr.Trim();
            idValue = string.IsNullOrEmpty(idValue) ? "Unknown" : idValue.Trim();
            if (xmlDoc == null || string.IsNullOrEmpty(itemParent) || string.IsNullOrEmpty(attribute))
            {
                return codeFlag ? (defaultStr + "(" + idValue + ")") : defaultStr;
            }

            //select LanguageID node first
            XmlNode nodeItem = xmlDoc.SelectSingleNode("/VirtualScanner/LocaleId[@id="
                + MyMessage.m_CurrentLocaleId
                + "]" + "/" + itemParent + "/item[@id='" + idValue.Trim() + "']");

            if (nodeItem == null)
            {
                return codeFlag ? (defaultStr + "(" + idValue + ")") : defaultStr;
            }

            string strTmp = MyXmlHelper.GetXNodeAttribute(ref nodeItem, attribute);
            // An item that is found but lacks the attribute, or holds an empty one, also falls
            // back to the default.
            if (string.IsNullOrEmpty(strTmp))
            {
                return codeFlag ? (defaultStr + "(" + idValue + ")") : defaultStr;
            }

            // codeFlag appends the id in parentheses; every public reader in this class passes
            // false.
            return codeFlag ? (strTmp + "(" + idValue + ")") : strTmp;
        }

        ///<summary>it should read file every time.</summary>
        private static string ReadString(string itemParent, string idValue, string attribute, string defaultStr, bool codeFlag)
        {
            defaultStr = defaultStr.Trim();
            idValue = string.IsNullOrEmpty(idValue) ? "Unknown" : idValue.Trim();

            if (string.IsNullOrEmpty(itemParent) || string.IsNullOrEmpty(attribute))
            {
                return codeFlag ? (defaultStr + "(" + idValue + ")") : defaultStr;
            }

            XmlDocument xmlDoc = null;
            // The file is parsed on each call, so edits to string.xml take effect on the next
            // lookup, at the cost of one parse per string.
            if (!MyMessage.GetXmlContent(out xmlDoc))
            {
                return codeFlag ? (defaultStr + "(" + idValue + ")") : defaultStr;
            }

            return MyMessage.ReadString(xmlDoc, itemParent, idValue, attribute, defaultStr, codeFlag);
        }

        ///<summary>用Caption解析已打开的string.xml的节点</summary>
        public static string ReadCaption(string idValue, string defaultStr)
        {
            return MyMessage.ReadString(m_TAG_Caption, idValue, "value", defaultStr, false);
        }

        ///<summary>用Caption解析已打开的string.xml的节点</summary>
        public static string ReadCaption(XmlDocument xmlDoc, string idValue, string defaultStr)
        {
            return MyMessage.ReadString(xmlDoc, m_TAG_Caption, idValue, "value", defaultStr, false);
        }

        ///<summary>用Message解析已打开的string.xml的节点</summary>
        public static string ReadMessage(string idValue, string defaultStr)
        {
            return MyMessage.ReadString(m_TAG_Message, idValue, "value", defaultStr, false);
        }

        ///<summary>用Error解析已打开的string.xml的节点</summary>
        public static string ReadErrorMsg(string idValue, string defaultStr)
        {
            return MyMessage.ReadString(m_TAG_Error, idValue, "value", defaultStr, false);
        }

        ///<summary>用Error解析已打开的string.xml的节点</summary>
        public static string ReadErrorMsg(XmlDocument xmlDoc, string idValue, string defaultStr)
        {
            return MyMessage.ReadString(xmlDoc, m_TAG_Error, idValue, "value", defaultStr, false);
        }

        ///<summary>if LCID is configured in string.xml</summary>
        public static bool IsLegalLCID(string localeId)
        {
            // localeId must not be null, because Trim is called before the empty check.
            if (string.IsNullOrEmpty(localeId.Trim()))
            {
                return false;
            }
            XmlDocument xmlDoc = null;
            if (!MyMessage.GetXmlContent(out xmlDoc))
            {
                return false;
            }
            // The id is placed in the XPath as is, so a numeric id such as 1048 matches the id
            // attribute by value.
            if (xmlDoc.SelectSingleNode("/VirtualScanner/LocaleId[@id=" + localeId + "]") == null)
            {
                return false;
            }
            return true;
        }

        ///<summary>显示vsl所支持的语言</summary>
        public static Dictionary<string, string> GetLanguage()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            XmlDocument xmlDoc = null;
            if (!MyMessage.GetXmlContent(out xmlDoc))
            {
                // When string.xml is missing, only the default English entry is offered.
                dict.Add("English", MyMessage.m_Default_LocaleId);
                return dict;
            }
                
            XmlNodeList nodes = xmlDoc.SelectNodes("/VirtualScanner/LocaleId");
            if (nodes == null || nodes.Count == 0)
            {
                dict.Add("English", MyMessage.m_Default_LocaleId);
                return dict;
            }

            foreach(XmlNode node in nodes)
            {
                XmlNode item = node;
                string strLanguage = MyXmlHelper.GetXNodeAttribute(ref item, "value");
                string strLocalId = MyXmlHelper.GetXNodeAttribute(ref item, "id");

                if (!string.IsNullOrEmpty(strLanguage) && !string.IsNullOrEmpty(strLocalId))
                {
                    // Maps display name to id. A later locale with the same display name is
                    // skipped, so the first one is kept.
                    if (!dict.ContainsKey(strLanguage))
                    {
                        dict.Add(strLanguage, strLocalId);
                    }
                }
            }

            if (dict.Count > 0)
            {
                return dict;
            }
            else
            {
                // Reached when LocaleId nodes exist but none has both a value and an id. Unlike
                // the missing-file cases, callers then get null rather than the English entry.
                return null;
            }
        }
        #endregion
        #endregion
    }
}
