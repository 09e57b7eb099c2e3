using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using Gateway.Common;
using Gateway.Common.Communication;

namespace DesktopShare
{
    public class wsHelper : CommunicationLayer
    {

        SocketClient _senderClient, _receiverClient;

        public event SocketMessageHandler OnMessage;

        /// <summary>
        /// The constructor replaces this with the last host address made only of digits and dots,
        /// or "localhost" if none is found or the lookup throws.
        /// </summary>
        public string WebServiceURL = "localhost";

        public void Close()
        {
            try
            {
                // Any exception, including one from an unset client, skips the remaining steps
                // silently.
                _senderClient.Disconnect();
                _senderClient.Dispose();
                _senderClient = null;

                _receiverClient.Disconnect();
                _receiverClient.Dispose();
                _receiverClient = null;
            }
            catch { }
        }
        /// <summary>
        /// Only digits and dots are allowed. IPv6 addresses fail because of colons, while "1..2"
        /// passes.
        /// </summary>
        bool validIP(string ip)
        {
            foreach (char c in ip)
            {
                if (Array.IndexOf(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' }, c)
                    == -1)
                {
                    return false;
                }
            }
            return true;
        }
        public wsHelper()
        {
                WebServiceURL = "localhost";

                try
                {
                    System.Net.IPAddress[] addresslist = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());

                    foreach (var ipaddress in addresslist)
                    {
                        // Every match overwrites the previous one, so the last IPv4-looking
                        // address wins.
                        if (validIP(ipaddress.ToString()))
                        {
                            WebServiceURL = ipaddress.ToString();
                        }
                    }
                }
                catch
                {
                    WebServiceURL = "localhost";
                }
        }
        void _senderClient_OnMessage(string message)
        {
            if (OnMessage != null)
                OnMessage(message);

        }

        void WriteShort(UInt16 value, Stream m)
        {
            // BitConverter uses machine byte order, which is little-endian on x86.
            m.Write(BitConverter.GetBytes(value), 0, 2);
        }

        public void CloseClient()
        {
        }
    }
}
