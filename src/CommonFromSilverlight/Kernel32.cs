/*
 * Imports FormatMessage. With FORMAT_MESSAGE_FROM_SYSTEM it writes a system error's text into the
 * StringBuilder and returns the length of that text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CommonFromSilverlight
{
    public static class Kernel32
    {
        public const int FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern int FormatMessage(int flags, IntPtr source, int messageId, int languageId, StringBuilder buffer, int size, IntPtr arguments);
    }
}
