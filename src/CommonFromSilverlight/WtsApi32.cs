/*
 * Imports the calls that subscribe a window to session-change messages and end that subscription.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonFromSilverlight
{
    public static class WtsApi32
    {
        [DllImport("wtsapi32.dll")]
        public static extern bool WTSRegisterSessionNotification(IntPtr hWnd, int flags);

        [DllImport("wtsapi32.dll")]
        public static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);
    }
}
