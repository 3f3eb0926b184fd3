using System;
using System.Net.NetworkInformation;

namespace MySystem
{
    public static class MyComputer
    {
        /// <summary>
        /// The full DNS name of this computer: host name and, when there is one, its domain.
        /// </summary>
        public static string GetCompleteComputerName()
        {
            try
            {
                IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
                if (string.IsNullOrEmpty(properties.DomainName) || properties.DomainName == "(none)")
                {
                    return properties.HostName;
                }
                return properties.HostName + "." + properties.DomainName;
            }
            catch
            {
                return Environment.MachineName;
            }
        }
    }
}
