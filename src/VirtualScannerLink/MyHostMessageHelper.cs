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
            // Fixed fields are read first. The free-form data block may only fill in ip, model or
            // sn when these came back empty.
            dictMessage.Add("ip", MyNetworkScanner.ParseStr(callbackInfo.szHostIP, 32));
            dictMessage.Add("model", MyNetworkScanner.ParseStr(callbackInfo.szModelName, 32));
            dictMessage.Add("sn", MyNetworkScanner.ParseStr(callbackInfo.szSN, 32));

            // Only the first 128 bytes are decoded as ASCII, so trailing zero bytes stay in the
            // string.
            string strIPv6MACAddress = System.Text.Encoding.ASCII.GetString(callbackInfo.bData, 0, 128);
            //abcd:cdef:iauyegagyyiao:auyegfugkjhl:abcd:cdef:3334:3345|Device_Answer1$abcd:cdef:iauyegagyyiao:auyegfugkjhl:abcd:cdef:3334:3345|Device_Answer3&00:19:81:a3:63:8f$11
            if (!string.IsNullOrEmpty(strIPv6MACAddress))
            {
                string[] keyValues = strIPv6MACAddress.Split("&".ToCharArray());
                foreach (string tmp in keyValues)
                {
                    string[] tmp2 = tmp.Split("=".ToCharArray());
                    if (tmp2.Length == 2)
                    {
                        // Pairs are split on "&" and "=". The first value for a key wins, and keys
                        // match case-sensitively here.
                        if(!dictMessage.ContainsKey(tmp2[0]))
                        {
                            dictMessage.Add(tmp2[0], tmp2[1]);//key, value
                        }
                        else if((string.Compare(tmp2[0], "ip", true)==0 && string.IsNullOrEmpty(dictMessage["ip"]))
                            || (string.Compare(tmp2[0], "model", true)==0 && string.IsNullOrEmpty(dictMessage["model"]))
                            || (string.Compare(tmp2[0], "sn", true)==0 && string.IsNullOrEmpty(dictMessage["sn"]))
                            )
                        {
                            dictMessage[tmp2[0]] = tmp2[1];
                        }
                    }
                }
            }

            return dictMessage;
        }

        /// <summary>
        /// Keys match case-insensitively after trimming, and only the first matching pair counts. A
        /// value containing "=" gives an empty string.
        /// </summary>
        public static string GetMessageValue(byte[] byteAry, string key)
        {
            if (byteAry == null || string.IsNullOrEmpty(key))
            {
                return "";
            }

            string strIPv6MACAddress = System.Text.Encoding.ASCII.GetString(byteAry);
            if (string.IsNullOrEmpty(strIPv6MACAddress))
            {
                return "";
            }

            string[] keyValues = strIPv6MACAddress.Split("&".ToCharArray());

            key = key.ToLower().Trim();
            string tmp2 = "";
            foreach (string tmp in keyValues)
            {
                if (tmp.Trim().ToLower().StartsWith(key+"="))
                {
                    string[] str = tmp.Split("=".ToCharArray());
                    tmp2 = (str.Length == 2)? str[1].Trim() : "";
                    break;
                }
            }

            return tmp2;
        }

        /// <summary>
        /// 以byte array的型態來解析, 若是ipv4, 回傳x.x.x.x格式, 若是ipv6, 回傳xx:xx:...:xx格式
        /// </summary>
        public static string ParseHostIp(char[] dataAry, int size)
        {
            string strIp = DraleNex.MyNetworkScanner.ParseStr(dataAry, size);
            // A dotted string is taken to be IPv4 and returned as-is.
            if (strIp.Contains("."))
            {
                return strIp;
            }

            if (size >= 16)
            {
                try
                {
                    string ipv6 = "";
                    // Otherwise the first 16 chars are read as raw bytes, in 8 groups of 4 hex
                    // digits, e.g. 20 08 AB 11 ... becomes "2008:AB11:...".
                    for (int i = 0; i < 16; i++)
                    {
                        ipv6 += ((byte)(dataAry[i])).ToString("X2");
                        if (((i + 1) % 2 == 0) && i != 15)
                        {
                            ipv6 += ":";
                        }
                    }

                    // If the hex text does not form a valid IPv6 address, the plain string is
                    // returned.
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
