using System;
using System.Runtime.InteropServices;

namespace DesktopShare
{
    /// <summary>
    /// The Win32 INPUT structure holding a mouse input, as SendInput takes it
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEINPUTWRAPPER
    {
        public const int INPUT_MOUSE = 0;

        public int type;
        public MOUSEINPUT mi;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public int mouseData;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }
}
