/*
 * Accepts TCP connections on one port and reads each as a stream of fixed-size host messages,
 * passing every complete message to the callback given to the constructor. Start binds the
 * listener on all interfaces and runs Listen on a background thread, which serves one connection
 * at a time until the listener is stopped. Stop ends the blocking accept, which makes the thread
 * return.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VirtualScannerLink;

namespace DraleNex.Wos
{
    /// <summary>
    /// Receives host messages, packed HostMessage structs sent by TCP, and hands each to the
    /// HostBackFunc on the listener's own thread.
    /// </summary>
    public class HostMessageListener
    {
        private readonly int m_Port;
        private readonly HostBackFunc m_HostBackFunc;
        private TcpListener m_Listener;

        public HostMessageListener(int port, HostBackFunc hostBackFunc)
        {
            m_Port = port;
            m_HostBackFunc = hostBackFunc;
        }

        public bool Start(out string errMessage)
        {
            errMessage = "";
            try
            {
                // IPAddress.Any accepts senders on every local interface; a port already in use
                // makes Start return false with the exception's message.
                m_Listener = new TcpListener(IPAddress.Any, m_Port);
                m_Listener.Start();
            }
            catch (Exception ex)
            {
                m_Listener = null;
                errMessage = ex.Message;
                return false;
            }
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            // The listener goes to the thread as an argument, so Stop clearing m_Listener leaves
            // the thread's reference alone. As a background thread it does not keep the process
            // alive.
            thread.Start(m_Listener);
            return true;
        }

        public void Stop()
        {
            if (m_Listener != null)
            {
                // Stopping makes the pending AcceptTcpClient throw, which ends the listen thread.
                m_Listener.Stop();
                m_Listener = null;
            }
        }

        /// <summary>
        /// One sender at a time; each sends whole messages and closes.
        /// </summary>
        private void Listen(object listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = ((TcpListener)listener).AcceptTcpClient();
                }
                catch
                {
                    return; // stopped
                }
                try
                {
                    using (client)
                    using (NetworkStream stream = client.GetStream())
                    {
                        // A sender that stalls for 5 seconds makes Read throw; the catch below
                        // drops that connection and the loop accepts the next one.
                        client.ReceiveTimeout = 5000;
                        byte[] data = new byte[HostMessageHelper.HostMessageSize];
                        while (ReadMessage(stream, data))
                        {
                            // The callback runs on this thread, and an exception from it also
                            // closes the connection.
                            m_HostBackFunc(HostMessageHelper.GetHostMessage(data));
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// False when the sender closes before a whole message.
        /// </summary>
        private static bool ReadMessage(NetworkStream stream, byte[] data)
        {
            int count = 0;
            while (count < data.Length)
            {
                // Read may return fewer bytes than asked: a 100-byte message arriving as 60 and 40
                // takes two passes. Zero means the sender closed, and a partial message is then
                // dropped.
                int read = stream.Read(data, count, data.Length - count);
                if (read <= 0)
                {
                    return false;
                }
                count += read;
            }
            return true;
        }
    }
}
