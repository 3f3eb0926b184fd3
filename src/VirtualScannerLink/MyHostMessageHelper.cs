/*
 * Decodes the fields of a HostMessage callback into text. ParseHostMessage combines the fixed IP,
 * model and serial fields with key=value pairs read from the first 128 bytes of the data buffer.
 * GetMessageValue looks up one key in such a buffer. ParseHostIp turns a host address field into
 * dotted IPv4 text or colon-separated IPv6 text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraleNex;
using DraleNex.Wos;



namespace VirtualScannerLink
{
    class MyHostMessageHelper
    {
        public static Dictionary<string, string> ParseHostMessage(HostMessage callbackInfo)
        {
            Dictionary<string, string> dictMessage = new Dictionary<string, string>();
            dictMessage.Add("ip", MyNetworkScanner.ParseStr(callbackInfo.szHostIP, 32));
            dictMessage.Add("model", MyNetworkScanner.ParseStr(callbackInfo.szModelName, 32));
            dictMessage.Add("sn", MyNetworkScanner.ParseStr(callbackInfo.szSN, 32));

            // Only the first 128 bytes are read, so bData must hold at least that many or
            // GetString throws. Pairs are separated by '&' and split on '=', and a segment with
            // more than one '=' is skipped.
            string strData = System.Text.Encoding.ASCII.GetString(callbackInfo.bData, 0, 128);
            //abcd:cdef:iauyegagyyiao:auyegfugkjhl:abcd:cdef:3334:3345|Device_Answer1$abcd:cdef:iauyegagyyiao:auyegfugkjhl:abcd:cdef:3334:3345|Device_Answer3&00:19:81:a3:63:8f$11
            if (!string.IsNullOrEmpty(strData))
            {
                string[] keyValues = strData.Split("&".ToCharArray());
                foreach (string keyValue in keyValues)
                {
                    string[] pair = keyValue.Split("=".ToCharArray());
                    if (pair.Length == 2)
                    {
                        // A new key is added. A repeated key overwrites only ip, model or sn, and
                        // only when the fixed field left it empty. The dictionary is
                        // case-sensitive, so e.g. "IP" is added as a separate key rather than
                        // filling "ip".
                        if(!dictMessage.ContainsKey(pair[0]))
                        {
                            dictMessage.Add(pair[0], pair[1]);//key, value
                        }
                        else if((string.Compare(pair[0], "ip", true)==0 && string.IsNullOrEmpty(dictMessage["ip"]))
                            || (string.Compare(pair[0], "model", true)==0 && string.IsNullOrEmpty(dictMessage["model"]))
                            || (string.Compare(pair[0], "sn", true)==0 && string.IsNullOrEmpty(dictMessage["sn"]))
                            )
                        {
                            dictMessage[pair[0]] = pair[1];
                        }
                    }
                }
            }

            return dictMessage;
        }

        public static string GetMessageValue(byte[] byteAry, string key)
        {
            if (byteAry == null || string.IsNullOrEmpty(key))
            {
                return "";
            }

            string strData = System.Text.Encoding.ASCII.GetString(byteAry);
            if (string.IsNullOrEmpty(strData))
            {
                return "";
            }

            string[] keyValues = strData.Split("&".ToCharArray());

            key = key.ToLower().Trim();
            string value = "";
            foreach (string keyValue in keyValues)
            {
                // Matching ignores case and surrounding spaces in the key part, and the first
                // matching segment ends the search. E.g. key "SN" on "model=X&sn=123" returns
                // "123", while "sn=a=b" returns an empty string.
                if (keyValue.Trim().ToLower().StartsWith(key+"="))
                {
                    string[] pair = keyValue.Split("=".ToCharArray());
                    value = (pair.Length == 2)? pair[1].Trim() : "";
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// 以byte array的型態來解析, 若是ipv4, 回傳x.x.x.x格式, 若是ipv6, 回傳xx:xx:...:xx格式
        /// </summary>
        public static string ParseHostIp(char[] dataAry, int size)
        {
            string strIp = DraleNex.MyNetworkScanner.ParseStr(dataAry, size);
            // Text containing a dot is taken as readable IPv4 and returned unchanged.
            if (strIp.Contains("."))
            {
                return strIp;
            }

            if (size >= 16)
            {
                try
                {
                    string ipv6 = "";
                    // The first 16 chars are read as raw bytes, each cast keeping its low 8 bits,
                    // and written as two hex digits each. A colon follows every second byte except
                    // the last, giving eight 4-digit groups; e.g. 0x12, 0x34 start the text with
                    // "1234:".
                    for (int i = 0; i < 16; i++)
                    {
                        ipv6 += ((byte)(dataAry[i])).ToString("X2");
                        if (((i + 1) % 2 == 0) && i != 15)
                        {
                            ipv6 += ":";
                        }
                    }

                    // If the built text is not a valid IPv6 address, or reading the array throws,
                    // the ParseStr text is returned instead.
                    if (IxlaLio.MyNetHelper.IsIPv6Address(ipv6))
                    {
                        strIp = ipv6;
                    }
                }
                catch { }
            }

            return strIp;
        }
    }
}
