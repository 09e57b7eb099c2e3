using System;
using System.Runtime.InteropServices;
using CommonFromSilverlight;
using System.Runtime.InteropServices.ComTypes;

namespace DesktopShare
{
    public class SendInputMouse
    {
        [DllImport("user32.dll", EntryPoint = "SendInput", SetLastError = true)]
        public static extern uint SendMouseInput(
            uint nInputs,
            ref MOUSEINPUTWRAPPER pInputs,
            int cbSize);

        public static void SendMouse(uint Flags, int dx, int dy)
        {
            SendMouse(Flags, dx, dy, 0);

        }
        /// <summary>
        /// delta goes to mouseData, which carries the wheel amount. Flags decide how dx and dy are
        /// read. One input is sent and the result is ignored.
        /// </summary>
        public static void SendMouse(uint Flags, int dx, int dy,int delta)
        {

            MOUSEINPUTWRAPPER m = new MOUSEINPUTWRAPPER();
            m.type = DesktopShare.MOUSEINPUTWRAPPER.INPUT_MOUSE;
            m.mi.dwFlags = Flags;
            m.mi.dx = dx;
            m.mi.dy = dy;
            m.mi.mouseData = delta;
            m.mi.dwExtraInfo = User32.GetMessageExtraInfo();

            // cbSize must be the size of the whole INPUT structure, or SendInput rejects the call.
            SendMouseInput(1, ref m, Marshal.SizeOf(typeof(MOUSEINPUTWRAPPER)));

        }
    }
}
