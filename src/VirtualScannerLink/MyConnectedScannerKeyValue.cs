/*
 * Converts a network scanner's connection details to and from one settings string of key=value
 * fields joined by MySettingXml.KeyValueSeperator. ComposeScannerInfoAsKeyValue writes the
 * address, port, vendor and product IDs, model and serial number. ParseScannerKeyValue reads them
 * back, treating missing, malformed or duplicate fields as 0 or an empty string. It reads IDs
 * through ConvertToUshort, so both hex and decimal IDs are accepted.
 */
using System;
using System.Collections.Generic;
using IxlaLio;

namespace VirtualScannerLink
{
    class MyConnectedScannerKeyValue
    {
        /// <summary>
        /// 將當前有效且已連線的網路設備組成key-value的格式。例如:
        /// 適用於單台掃描器情形:ip=10.10.10.10;port=5549;vID=1592;pID=11185;model=L5745;sn=AU57450801517800004
        /// </summary>
        public static string ComposeScannerInfoAsKeyValue(string ipAddress, int port, ushort vID, ushort pID, string model, string serialNo)
        {
            string ipStr = "";
            // An address that is neither IPv4 nor IPv6 is left out entirely rather than stored
            // under either key.
            if (!string.IsNullOrEmpty(ipAddress) && MyNetHelper.IsIPv4Address(ipAddress))
            {
                ipStr = MySettingXml.KeyValueSeperator + "ip=" + ipAddress;
            }
            else if (!string.IsNullOrEmpty(ipAddress) && MyNetHelper.IsIPv6Address(ipAddress))
            {
                ipStr = MySettingXml.KeyValueSeperator + "ipv6=" + ipAddress;
            }

            // IDs are written as 0x plus four uppercase hex digits, e.g. vID 1592 becomes 0x0638
            // and pID 11185 becomes 0x2BB1. Trim strips separator characters from both ends, which
            // removes the leading separator left when the address part is empty.
            return (ipStr + MySettingXml.KeyValueSeperator + "port=" + port +
              MySettingXml.KeyValueSeperator + "vID=0x" + vID.ToString("X4") +
              MySettingXml.KeyValueSeperator + "pID=0x" + pID.ToString("X4") +
              MySettingXml.KeyValueSeperator + "model=" + model +
              MySettingXml.KeyValueSeperator + "sn=" + serialNo
              ).Trim(MySettingXml.KeyValueSeperator.ToCharArray()); 
        }

        public static UInt16 ConvertToUshort(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }

            UInt16 result = 0;
            try
            {
                // The prefix check ignores case, so 0X0638 and 0x0638 both parse as hex to 1592.
                // Text without the prefix is read as decimal, the form used in the example above.
                if (str.StartsWith("0X", StringComparison.InvariantCultureIgnoreCase))
                {
                    result = UInt16.Parse(((str.ToLower()).Remove(0, 2)), System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    result = UInt16.Parse(str);
                }
            }
            catch
            {
                // Anything unparsable or outside 0 to 65535, such as "70000" or "0xZZ", yields 0,
                // the same value a missing field gives.
                result = 0;
            }
            return result;
        }

        public static void ParseScannerKeyValue(string scannerKeyValue, out UInt16 pID, out UInt16 vID,
            out int port, out string ipAddress, out string serialNo, out string model)
        {
            /*
             * Support 2 IP format: legacy for IP, extandable for ipv6.
             * ip=10.10.10.10;port=5549;vID=1592;pID=11185;model=L5745;sn=AU57450801517800004
             * ipv6=2008:ab11::11:23ff:fe54:abcd;port=5549;vID=1592;pID=11185;model=L5745;sn=AU57450801517800004
             */
            string[] allParameterArray = scannerKeyValue.Split(MySettingXml.KeyValueSeperator.ToCharArray());
            // Keys match regardless of case, so "PID=" and "pid=" are the same field.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (string oneParameter in allParameterArray)
            {
                string[] arrayOneParameter = oneParameter.Split("=".ToCharArray());
                // Segments with no '=', more than one '=', or an empty side are dropped. An IPv6
                // value contains no '=', so it survives this split.
                if ((arrayOneParameter.Length == 2) && (!string.IsNullOrEmpty(arrayOneParameter[0])) && (!string.IsNullOrEmpty(arrayOneParameter[1])))
                {
                    try
                    {
                        // A repeated key throws here and is ignored, so the first occurrence wins.
                        keyValuePairs.Add(arrayOneParameter[0], arrayOneParameter[1]);
                    }
                    catch
                    {
                    }//Do nothing
                }
            }

            int tmpPort = 0;
            pID = keyValuePairs.ContainsKey("pID") ? ConvertToUshort(keyValuePairs["pID"]) : (UInt16)0;
            vID = keyValuePairs.ContainsKey("vID") ? ConvertToUshort(keyValuePairs["vID"]) : (UInt16)0;
            port = keyValuePairs.ContainsKey("port") && (int.TryParse(keyValuePairs["port"], out tmpPort)) ? tmpPort : 0;

            // The "ip" field is preferred over "ipv6" and may itself hold either address form. A
            // field that fails validation counts as absent.
            if (keyValuePairs.ContainsKey("ip") && !string.IsNullOrEmpty("ip")
                && (MyNetHelper.IsIPv4Address(keyValuePairs["ip"].Trim()) || MyNetHelper.IsIPv6Address(keyValuePairs["ip"].Trim())))
            {
                ipAddress = keyValuePairs["ip"].Trim();
            }
            else if (keyValuePairs.ContainsKey("ipv6") && !string.IsNullOrEmpty("ipv6") && MyNetHelper.IsIPv6Address(keyValuePairs["ipv6"].Trim()))
            {
                ipAddress = keyValuePairs["ipv6"].Trim();
            }
            else
            {
                ipAddress = "";
            }

            serialNo = (keyValuePairs.ContainsKey("sn") && !string.IsNullOrEmpty("sn")) ? keyValuePairs["sn"].Trim() : "";
            model = (keyValuePairs.ContainsKey("model") && !string.IsNullOrEmpty("model")) ? keyValuePairs["model"].Trim() : "";
        }
    }
}
