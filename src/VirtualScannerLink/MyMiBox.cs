/*
 * Helpers for a network device described by DraleNex device-info records and reached over HTTP.
 * GetTestScanner builds a list of identical sample device records. EnableMiBoxDebug sends one form
 * POST to the device at a given IP and logs any failure without rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using DraleNex;

namespace VirtualScannerLink
{
    class MyMiBox
    {
        public List<NS_DEVICE_INFO_081> GetTestScanner()
        {
            List<NS_DEVICE_INFO_081> listScanners = new List<NS_DEVICE_INFO_081>();
            // The outer loop runs once and the inner loop 100 times, so the list holds 100
            // identical records with the same address, MAC, serial number and IDs.
            for (byte i = 0; i < 1; i++)
            {
                for (byte j = 0; j < 100; j++)
                {
                    try
                    {
                        // PID 0x2bb1 and VID 0x0638 equal decimal 11185 and 1592, the IDs in the
                        // key-value example in MyConnectedScannerKeyValue.
                        NS_DEVICE_INFO_081 ss2 = new NS_DEVICE_INFO_081
                        {
                            QR = 1,
                            Type = 0x03,
                            Option = 0,
                            Code = 0x00,
                            Length = 118,
                            IpAddr = new byte[] { 10, 1, 23, 201 },
                            MacAddr = new byte[] { 0x2c, 0x18, 0xae, 0x02, 0x44, 0xdd },
                            DeviceName = "Sample-Test".ToCharArray(),
                            VendorName = "Sample".ToCharArray(),
                            ProductName = "AD260".ToCharArray(),
                            SerialNo = ("A08080664C090034").ToCharArray(),
                            signature = ("av2000").ToCharArray(),
                            Capability = 0,
                            DeviceType = 1,
                            PID = 0x2bb1,
                            VID = 0x0638,
                            ScsiPort = 5549,
                        };
                        listScanners.Add(ss2);
                    }
                    catch (Exception)
                    {
                        listScanners = null;
                    }
                }
            }
            return listScanners;
        }

        public void EnableMiBoxDebug(string ip)
        {
            MyDiagnosis.MyDebug.Write("Set MiBox in debug mode");
            string data = "destURL=10.10.10.254&port=5549&debugLog=ON";
            byte[] dataStream = System.Text.Encoding.ASCII.GetBytes(data);

            HttpWebRequest webRequest = null;
            try
            {
                // This sets a process-wide ServicePointManager flag, so it also affects later HTTP
                // requests made elsewhere in the process. Here it makes the body go out without
                // waiting for a 100-Continue reply.
                ServicePointManager.Expect100Continue = false;
                webRequest = (HttpWebRequest)WebRequest.Create(String.Format("http://{0}/{1}", ip, @"AWIP.html"));
                webRequest.Method = "POST";
                webRequest.Timeout = 5000;
                webRequest.Proxy = null;
                // With write buffering off, ContentLength must be set before GetRequestStream is
                // called, which the lines below do.
                webRequest.AllowWriteStreamBuffering = false;
                webRequest.KeepAlive = false;
                webRequest.ContentLength = dataStream.Length;
                webRequest.ContentType = @"application/x-www-form-urlencoded ";

                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(dataStream, 0, dataStream.Length);
                    requestStream.Flush();
                }

                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    using (StreamReader responseStreamReader = new StreamReader(webResponse.GetResponseStream()))
                    {
                        // The response body is read and discarded; reaching this point without an
                        // exception is the only sign of success.
                        responseStreamReader.ReadToEnd();
                    }
                }
            }
            catch (Exception err)
            {
                MyDiagnosis.MyDebug.Write("Set MiBox in debug mode error: " + err.Message);
            }
        }
    }
}
