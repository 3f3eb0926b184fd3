/*
 * Static helpers for local network checks. They validate host, port and IP strings, resolve host
 * names, list this machine's non-loopback unicast addresses, and find a free TCP or UDP port by
 * probing upward from a start value. They also ping gateways and probe an HTTP endpoint with a
 * HEAD request. GetAllUnicastAddresses feeds IsSelfIp, HostContsinsIPv4 and IsNetworkAvailable;
 * IsSelfIp keeps its first non-null result in the shared m_IpAddressAry field for later calls. The
 * port finders combine IsValidPort with the Is*PortAvailable checks, and PingDefaultGateway sends
 * each gateway through PingAddress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace IxlaLio {
    /// <summary>
    /// offer some net helper methods
    ///  local address, ping test
    /// </summary>
    public static class MyNetHelper {
        
        /// <summary>
        /// return true if it is same with local one
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static Boolean IsSelfIp(string ip) {
            // The address list is fetched on the first call and cached in m_IpAddressAry. A null
            // result (no network) is not cached, so the fetch is retried on the next call. Once a
            // list is cached, it is not refreshed.
            if (m_IpAddressAry == null) {
                m_IpAddressAry = GetAllUnicastAddresses();
            }
            if (m_IpAddressAry == null) {
                return false;
            }
            Boolean ret = false;
            foreach (IPAddress ipAddr in m_IpAddressAry) {
                if (string.Compare(ip, ipAddr.ToString(), true) == 0) {
                    ret = true; break;
                }
            }
            return ret;
        }        

        /// <summary>
        /// indicate whether given tcp port being listened by others on this machine
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static Boolean IsTcpPortAvailable(int port) {
            bool portUsed = false;

            // A port counts as used if any active TCP listener holds it, on whatever local
            // address. The result is a snapshot taken at call time and reserves nothing.
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] arrListenerArray = ipGlobalProperties.GetActiveTcpListeners();

            foreach (IPEndPoint p in arrListenerArray) {
                if (p.Port == port) {
                    portUsed = true;
                    break;
                }
            }
            return !portUsed;
        }

        /// <summary>
        /// indicate whether given udp port being listened by others on this machine
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static Boolean IsUdpPortAvailable(int port) {
            bool portUsed = false;

            // Same check as IsTcpPortAvailable, against the active UDP listeners.
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] arrListenerArray = ipGlobalProperties.GetActiveUdpListeners();

            foreach (IPEndPoint p in arrListenerArray) {
                if (p.Port == port) {
                    portUsed = true;
                    break;
                }
            }
            return !portUsed;
        }

        public static Boolean GetAvailableTcpPort(int startPort,out int availablePort) {
            availablePort = -1;

            // Probes upward one port at a time until a port is both in 1..65535 and has no
            // listener. For example, startPort 0 is first moved to 1; with 8080 taken and 8081
            // free, a start of 8080 gives true with availablePort 8081. Each probe takes a fresh
            // listener snapshot.
            while ((!IsValidPort(startPort) || !IsTcpPortAvailable(startPort))) {
                startPort++;
            }
            if (IsValidPort(startPort) && IsTcpPortAvailable(startPort)) {
                availablePort = startPort;
                return true;
            }
            availablePort = -1;
            return false;
        }

        public static Boolean GetAvailableUdpPort(int startPort, out int availablePort) {
            availablePort = -1;

            // Same upward probe as GetAvailableTcpPort, checked against UDP listeners.
            while ((!IsValidPort(startPort) || !IsUdpPortAvailable(startPort))) {
                startPort++;
            }

            if (IsValidPort(startPort) && IsUdpPortAvailable(startPort)) {
                availablePort = startPort;
                return true;
            }
            availablePort = -1;
            return false;
        }

        #region Validation Tools

        /// <summary>
        /// validate host, two cases: ip address or host name
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public static Boolean IsValidHost(string host) {
            if (string.IsNullOrEmpty(host)) {
                return false;
            }
            IPAddress ipAddr = System.Net.IPAddress.Any;
            // An IP literal is accepted without any lookup. Anything else must resolve through DNS
            // to at least one address, which can block while the resolver answers. Resolver
            // exceptions, such as an unknown host, give false.
            if (!System.Net.IPAddress.TryParse(host, out ipAddr)) {//not an ip address
                //is host name
                try {
                    IPAddress[] ipAryAddress = Dns.GetHostAddresses(host);
                    if (ipAryAddress == null || ipAryAddress.Length == 0) {
                        return false;
                    }
                    else {
                        return true;
                    }
                }
                catch {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// valid port number
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static Boolean IsValidPort(int port) {
            // Accepts 1 through 65535; 0 and negative values are rejected.
            if (port <= 0 || port > 65535) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// valid port number
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static Boolean IsValidPort(string portStr) {
            if (string.IsNullOrEmpty(portStr)) {
                return false;
            }

            Boolean ret = true;
            try {
                // Int32.Parse tolerates surrounding whitespace, so " 80 " passes. "80a" throws,
                // and "99999" parses but is out of range; both give false.
                ret = IsValidPort(Int32.Parse(portStr));
            }
            catch {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// returns true if there is at least one ipv4 address on this machine
        /// </summary>
        /// <returns></returns>
        public static Boolean HostContsinsIPv4(){
            IPAddress[] ipAddr = GetAllUnicastAddresses();
            Boolean b = false;
            if(ipAddr !=null && ipAddr.Length >0){
                foreach(IPAddress addr in ipAddr){
                    if(IsIPv4Address(addr.ToString())){
                        b = true;break;
                    }
                }
            }
            return b;
        }

        public static Boolean IsValidHostPort(string server) {
            // Splits on every colon and checks only the first two parts, as host and port.
            // "server:8080" passes, while a string with no colon returns false.
            string[] arrayHostPort = server.Split(new Char[] {':'});
            if (arrayHostPort.Length < 2) {
                return false;
            }

            if (!IsValidHost(arrayHostPort[0])) {
                return false;
            }
            if (!IsValidPort(arrayHostPort[1])) {
                return false;
            }
            return true;
        }

        public static Boolean IsValidIPAddress(string str) {
            if (string.IsNullOrEmpty(str) || str == "0.0.0.0") {
                return false;
            }
            
            IPAddress ipAddr = System.Net.IPAddress.Any;

            Boolean ret = false;
            if (System.Net.IPAddress.TryParse(str, out ipAddr)) {
                System.Net.Sockets.AddressFamily sAF = ipAddr.AddressFamily;
                if (sAF == System.Net.Sockets.AddressFamily.InterNetwork ||
                    sAF == System.Net.Sockets.AddressFamily.InterNetworkV6) {
                    ret = true;
                }
            }

            return ret;
        }

        public static Boolean IsIPv4Address(string str) {
            // Same screening as IsValidIPAddress, but only the InterNetwork family passes.
            if (string.IsNullOrEmpty(str) || str == "0.0.0.0") {
                return false;
            }

            IPAddress ipAddr = System.Net.IPAddress.Any;
            Boolean ret = false;

            if (System.Net.IPAddress.TryParse(str, out ipAddr)) {
                if (ipAddr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                    ret = true; 
                }
            }
            return ret;
        }

        public static Boolean IsIPv6Address(string str) {
            if (string.IsNullOrEmpty(str) || str == "0.0.0.0") {
                return false;
            }

            IPAddress ipAddr = System.Net.IPAddress.Any;

            Boolean ret = false;
            // Any string that TryParse reads as InterNetworkV6 passes, including "::".
            if (System.Net.IPAddress.TryParse(str, out ipAddr) && ipAddr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) {
                ret = true; 
            }
            return ret;
        }
        #endregion

        public static IPAddress GetAddress(string host){
            IPAddress retAddr = null;
            try{
                // An IP literal is returned as parsed, with no DNS lookup. Otherwise the first
                // resolved address is returned, which may be IPv4 or IPv6 depending on resolver
                // order. Any exception, including a null host reaching the resolver, gives null.
                if(!System.Net.IPAddress.TryParse(host,out retAddr)){
                    IPAddress[] arrayIP = Dns.GetHostAddresses(host);
                    if (arrayIP != null && arrayIP.Length !=0) {
                        retAddr = arrayIP[0];
                    }else{
                        return null;
                    }
                }
                return retAddr;
            }catch{
                return null;
            }
        }

        public static Boolean GetAddress(string host,out string ip) {
            ip = "";
            Boolean ret = true;
            try {
                // Only IPv4 results are kept, so a host with no IPv4 address gives false.
                IPAddress[] arrayIP = Array.FindAll(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork);
                if (arrayIP != null && arrayIP.Length !=0) {
                    // Unlike the other overload, this always goes through the resolver, even for
                    // literals. The four bytes b0..b3 are written in decimal as "b0.b1.b2.b3".
                    byte [] arrayByte  = arrayIP[0].GetAddressBytes();
                    ip = string.Format("{0}.{1}.{2}.{3}", arrayByte[0], arrayByte[1], arrayByte[2], arrayByte[3]);
                    ret = true;
                }else {
                    ip = "";
                    ret = false;
                }
            }
            catch {
                ret = false; ip = "";

            }
            return ret;
        }
        /// <summary>
        /// Cache filled only by IsSelfIp, from its first non-null GetAllUnicastAddresses result.
        /// </summary>
        private static IPAddress[] m_IpAddressAry = null;

        /// <summary>
        ///   return all unicast addresses of adapter interfaces that are UP
        /// </summary>
        /// <param name="ignoreNpcapLoopbackAdapter"></param>
        /// <returns></returns>
        public static IPAddress[] GetAllUnicastAddresses(bool ignoreNpcapLoopbackAdapter = false) {
            // Returns null when no interface is usable at all. It returns an empty array when
            // interfaces are up but carry only loopback addresses; IsNetworkAvailable treats both
            // cases as -2.
            if (!NetworkInterface.GetIsNetworkAvailable()) {
                return null;
            }

            List<IPAddress> retLst = new List<IPAddress>();
            NetworkInterface[] niAry = NetworkInterface.GetAllNetworkInterfaces();
        
            foreach (NetworkInterface n in niAry) {
                // The Npcap match is a lowercased substring search in the interface description.
                // With the flag unset, every interface is considered.
                if(ignoreNpcapLoopbackAdapter && n.Description.ToLower().Contains("npcap loopback adapter")) {
                    continue;
                }
                // Only interfaces reported Up contribute. Both IPv4 and IPv6 unicast addresses are
                // kept, minus loopback ones.
                if (n.OperationalStatus == OperationalStatus.Up) {
                    IPInterfaceProperties ipp = n.GetIPProperties();
                    foreach (IPAddressInformation ipInfo in ipp.UnicastAddresses) {
                       if(!IPAddress.IsLoopback(ipInfo.Address)){
                            retLst.Add(ipInfo.Address);
                       }
                    }
                }
            }
            return retLst.ToArray();
        }

        public static string GetMachineName(){
            string name ="";
            try{
                // The DNS host name is preferred and Environment.MachineName is the fallback. If
                // both fail or are empty, "" is returned.
                name = Dns.GetHostName();
            }catch{}
            if(string.IsNullOrEmpty(name)){
                try{
                    name = System.Environment.MachineName;
                }catch{}
            }
            return name;
        }

        /// <summary>
        /// indicate whether network is available
        /// </summary>
        /// <returns>
        /// -1:no network available
        /// -2:network interface exists, but IP address unavailable
        /// 0: network available
        /// </returns>
        public static Int32 IsNetworkAvailable() {
            
            //check whether network is available
            if (!NetworkInterface.GetIsNetworkAvailable()) {
                return -1;
            }

            //check if ip address is available
            IPAddress[] addrs = GetAllUnicastAddresses();
            // -2 here covers interfaces that are up but have no non-loopback unicast address.
            if (addrs == null || addrs.Length == 0) {
                return -2;
            }

            Int32 iRet = -2;
            NetworkInterface[] niAry = NetworkInterface.GetAllNetworkInterfaces();

            // With addresses present, the result is 0 only if some Up interface is neither Tunnel
            // nor Loopback. For example, an address held only by an up tunnel adapter still gives
            // -2.
            foreach (NetworkInterface n in niAry) {
                if (n.OperationalStatus == OperationalStatus.Up)
                {
                    //is not virtual
                    if(n.NetworkInterfaceType != NetworkInterfaceType.Tunnel && n.NetworkInterfaceType != NetworkInterfaceType.Loopback){
                        iRet = 0;
                    }                    
                }
            }
            return iRet;
        }

        /// <summary>
        /// ping all gateway addresses on this machine
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool PingDefaultGateway(out string message){
            message = "";
            bool isOK=false;
            try {
                foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces()) {
                    if (n.OperationalStatus == OperationalStatus.Up)
                    {
                        IPInterfaceProperties ipp = n.GetIPProperties();                        
                        // Stops at the first gateway that answers, on any interface; message holds
                        // the failure text of the last gateway tried when none answer, or "" when
                        // there are no gateways.
                        if(ipp.GatewayAddresses.Count >0){
                            foreach(var g in ipp.GatewayAddresses){
                                isOK = PingAddress(g.Address, out message);
                                if(isOK){
                                    return true;
                                }
                            }
                            
                        }
                    }
                }
            }
            catch (Exception exc) {
                // An exception from interface enumeration or property reading ends the walk with
                // false and puts the exception's message in message.
                message = exc.Message;
                isOK = false;
            }
            return isOK;
        }

        /// <summary>
        /// ping given address, timeout is 1000 milliseconds
        /// </summary>
        /// <param name="address"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool PingAddress(IPAddress address,out string message){
            message = "";
            bool isOK=false;
            try{                
                // Sends one echo request with DontFragment set and a fixed 32-byte ASCII payload,
                // waiting up to 1000 ms for the reply.
                Ping pingSender = new Ping();
                // Create a buffer of 32 bytes of data to be transmitted.
                PingOptions po = new PingOptions();
                po.DontFragment = true;
                string str = "aaaaabbbbbcccccdddddeeeeefffffaa";// 32 bytes
                byte[] buffer = Encoding.ASCII.GetBytes(str);
 
                // Wait 1000 milliseconds for a reply.
                Int32 timeout = 1000;

                PingReply reply = pingSender.Send(address, timeout, buffer, po);
                pingSender.Dispose();
                if (reply.Status == IPStatus.Success) {
                    isOK = true;
                }
                // On failure the message carries the reply status, e.g. "Failed to ping <address>.
                // Status: TimedOut". On success it is empty, and an exception from Send puts its
                // own text in message instead.
                message = isOK ? "" : "Failed to ping " + address + ". Status: " + reply.Status;
            }
            catch (Exception exc) {
                message = exc.Message;
                isOK = false;
            }
            return isOK;
        }

        /// <summary>
        /// return true if Response OK
        /// e.g. http://192.168.1.200:80/getxmlcapability.xml
        /// </summary>
        /// <returns></returns>
        public static bool MiBoxExists(string ip,out string message){
            message = "";                
            try{
                // The header name and value are built from the current time, down to five
                // fractional-second digits, plus a random 0-9999. The name is "Vsl" plus the
                // timestamp, and the value is "q=" plus the timestamp and the number, so each
                // request carries a distinct header.
                string seq = System.DateTime.Now.ToString("yyyyMMddTHHmmssfffff");
                int randomNumber = new Random().Next(0, 10000);
                string paramName = "Vsl"+seq;
                string paramVal = "q="+seq+randomNumber.ToString();
                // ip must include the scheme, e.g. "http://host" gives "http://host/getxmlcapability.xml".
                string url = string.Format("{0}/{1}", ip.TrimEnd(new[] {'/'}), "getxmlcapability.xml");

                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                request.Headers.Add(paramName,paramVal);
                // HEAD avoids a response body; the 5000 ms timeout bounds the wait, and the null
                // proxy makes the request go directly to the endpoint.
                request.Method = "HEAD";
                request.Timeout = 5000;
                request.Proxy = null;
                
                // A response that does not throw but is not 200, such as 204, returns false.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream())) {
                    streamReader.ReadToEnd();
                }
                //Returns: Enum. "OK" if OK, error otherwise
                return response.StatusCode == HttpStatusCode.OK;                
            }catch(WebException webEx){                
                 // OK is used here to mean "no HTTP status received". Only a ProtocolError carries
                 // a response, so timeouts and name failures keep OK, skip the 404 branch, and
                 // return false with the exception message.
                 HttpStatusCode status = HttpStatusCode.OK;
                 if(webEx.Status ==  WebExceptionStatus.ProtocolError){
                    status = ((HttpWebResponse)webEx.Response).StatusCode;
                    webEx.Response.Close();
                 }               
                 // A 404 still shows that an HTTP server answered at that address, so it counts as
                 // existing, with an empty message. Other error codes, such as 500, return false.
                 if(status == HttpStatusCode.NotFound){
                    message = "";
                    return true; // server can access
                 }
                 message = webEx.Message;
                 return false;
            }
            catch(Exception exc){
                message = exc.Message;
                return false;
            }                   
        }
    }
}
