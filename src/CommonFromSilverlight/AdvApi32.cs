/*
 * Imports LogonUser from advapi32.dll with its logon-type and provider constants. Strings are
 * passed as ANSI, and the Win32 error is kept for Marshal.GetLastWin32Error.
 */
using System.Runtime.InteropServices;

namespace CommonFromSilverlight
{
    public static class AdvApi32
    {
        public const int LOGON_INTERACTIVE = 2;
        public const int LOGON_NETWORK = 3;
        public const int LOGON_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out int token);
    }
}
