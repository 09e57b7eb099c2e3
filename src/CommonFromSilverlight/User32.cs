/*
 * Declares the user32 imports for reading and changing display modes, plus GetMessageExtraInfo,
 * with the DEVMODE structure they exchange. EnumDisplaySettings fills a DEVMODE for a device and a
 * mode number. ChangeDisplaySettings applies one: CDS_UPDATEREGISTRY also saves it to the
 * registry, and CDS_TEST only checks it. Its result is compared with the DISPCHANGE values.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonFromSilverlight
{
    public static class User32
    {
        public const int CDS_UPDATEREGISTRY = 0x01;
        public const int CDS_TEST = 0x02;
        public const int DISPCHANGE_SUCCESSFUL = 0;
        public const int DISPCHANGE_FAILED = -1;

        /// <summary>
        /// ANSI layout that matches the native DEVMODE. The field order and the 32-character
        /// strings fix every offset, so no field may be moved or resized.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            /// <summary>
            /// Windows reads dmSize to know which layout it got, so it must hold this struct's
            /// marshalled size.
            /// </summary>
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetMessageExtraInfo();
    }
}
