using System;
using System.Text;
using System.Runtime.InteropServices;
using CommonFromSilverlight;

namespace DesktopShare
{
    public class UserSecurity
    {
        public static void SendSAS()
        {
            // send secure attention sequenece ctrl-alt-del
            // applies only to win7
            if (Environment.OSVersion.Version >= new Version(6, 1))
            {
                Sas32.SendSAS(false);
            }
        }

        public static string LastError
        {
            get
            {
                System.Text.StringBuilder str = new System.Text.StringBuilder(1024);
                // This must be read straight after the failing call. GetLastWin32Error returns the
                // last error saved by a SetLastError P/Invoke.
                Kernel32.FormatMessage(Kernel32.FORMAT_MESSAGE_FROM_SYSTEM, IntPtr.Zero, Marshal.GetLastWin32Error(), 0, str, str.Capacity, IntPtr.Zero);

                return str.ToString();
            }
        }
        public static bool isValidUser(string userName, string domainName, string passWord)
        {
            int Token;
            bool Result;


            // A null domain is not string.Empty, so it takes the network logon path.
            if (domainName != string.Empty)
            {
                Result = AdvApi32.LogonUser(userName, domainName, passWord, AdvApi32.LOGON_NETWORK, AdvApi32.LOGON_PROVIDER_DEFAULT, out Token);
            }
            else
            {
                Result = AdvApi32.LogonUser(userName, domainName, passWord, AdvApi32.LOGON_INTERACTIVE, AdvApi32.LOGON_PROVIDER_DEFAULT, out Token);
            }


            return Result;
        }

    }
}
