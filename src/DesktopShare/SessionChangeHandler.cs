using System;
using System.Windows.Forms;
using System.IO;
using CommonFromSilverlight;

namespace DesktopShare
{
    /// <summary>
    /// Raises MachineLocked and MachineUnlocked from session messages that the main form passes to
    /// HandleMessage. The sender is always null.
    /// </summary>
    public class SessionChangeHandler: Control
    {
        const int NOTIFY_FOR_ALL_SESSIONS = 1;

        IntPtr _handle;

        public event EventHandler MachineLocked;
        public event EventHandler MachineUnlocked;        

        protected virtual void OnMachineLocked(EventArgs e)
        {
            if (MachineLocked != null) MachineLocked(null, e);
        }

        protected virtual void OnMachineUnlocked(EventArgs e)
        {
            if (MachineUnlocked != null) MachineUnlocked(null, e);
        }
        public IntPtr SessionHandle
        {
            set {
                _handle = value;
            }
        }

        /// <summary>
        /// Non-NT platforms and NT 5.0 or below give true. For example, 5.0 gives true, while 5.1
        /// and 6.x give false.
        /// </summary>
        bool IsWin2kOrBelow
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;

                if (os.Platform == PlatformID.Win32NT)
                {
                    if (os.Version.Major > 5)
                        return false;

                    if (os.Version.Major == 5 && os.Version.Minor != 0)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// SessionHandle must be set first, because that window receives the notifications.
        /// NOTIFY_FOR_ALL_SESSIONS includes other sessions. Failures are only logged.
        /// </summary>
        public void Start()
        {
            try
            {
                if (IsWin2kOrBelow) return;

                if (!WtsApi32.WTSRegisterSessionNotification(_handle, NOTIFY_FOR_ALL_SESSIONS))
                {
                    Logger.Log("Error: Unable to register for session notification changes on handle " + _handle.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error: Unable to register for session notification changes: " + ex.Message);
            }
        }

        public void Stop()
        {
            // This runs even when Start skipped registration, and it has no OS check or try.
            WtsApi32.WTSUnRegisterSessionNotification(_handle);
        }



        // we be called from the main form that has been created before
        // to app run message loop doesnt receive machine lock messages
        // but main form (created using Application.Create) receieves and can call this function
        public void HandleMessage(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x2B1) //WM_WTSSESSION
            {
                IntPtr wparam = m.WParam;
                int w = wparam.ToInt32();

                if (w == 0x7)  // Lock session
                {
                    OnMachineLocked(EventArgs.Empty);
                }
                else if (w == 0x08)  // unLock session
                {
                    OnMachineUnlocked(EventArgs.Empty);
                }
            }
        }


    }

}
