using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CommonFromSilverlight;

namespace DesktopShare
{
    public class Resolution
    {
        public int Width;
        public int Height;

        public static Resolution Create(int Width, int Height)
        {
            return new Resolution() { Width = Width, Height = Height };
        }

        public bool SameAs(Resolution r)
        {
            return r.Width == Width && r.Height == Height;
        }

        /// <summary>
        /// This is true if either dimension is larger, so it is not an ordering. 1280x1024 and
        /// 1600x900 are each GreaterThan the other.
        /// </summary>
        public bool GreaterThan(Resolution r)
        {
            return this.Width > r.Width || this.Height > r.Height;
        }
        public bool GreaterThanEqual(Resolution r)
        {
            // The same either-dimension rule applies. !GreaterThanEqual means both dimensions are
            // strictly smaller.
            return this.Width >= r.Width || this.Height >= r.Height;
        }
    }

    public class ScreenResolution
    {
        static bool HasResolution(Resolution res, List<Resolution> list)
        {
            foreach (Resolution rr in list)
            {
                if (rr.Width == res.Width && rr.Height == res.Height) 
                    return true;
            }

            return false;
        }

        public static List<Resolution> AvailableResolutions
        {
            get
            {
                List<Resolution> list = new List<Resolution>();

                User32.DEVMODE vDevMode = new User32.DEVMODE();
                // The mode index counts up until EnumDisplaySettings returns false. Modes that
                // differ only in depth or refresh rate collapse to one entry.
                for (int i = 0; User32.EnumDisplaySettings(null, i, ref vDevMode); i++)
                {
                    Resolution r = new Resolution();
                    r.Width = vDevMode.dmPelsWidth;
                    r.Height = vDevMode.dmPelsHeight;

                    if (!HasResolution(r, list))
                    {
                        list.Add(r);
                    }
                }

                return list;
            }
        }


        /// <summary>
        /// It reverts only if the saved size is in the current mode list. Otherwise the flag stays
        /// set and false is returned.
        /// </summary>
        public static bool Restore()
        {
            if (dsRegistry.ReadBool("SwitchBackResolution"))
            {
                Resolution r = new Resolution();
                r.Width = dsRegistry.ReadInt("ScreenResolutionWidth");
                r.Height = dsRegistry.ReadInt("ScreenResolutionHeight");

                List<Resolution> res = AvailableResolutions;

                if (HasResolution(r, res))
                {
                    bool changed = ChangeResolution(r);
                    dsRegistry.Write("SwitchBackResolution", false);
                    return changed;
                }
            }

            return false;

        }

        public static bool ChangeResolution(Resolution resolution)
        {
            // The original size is saved only before the first switch. Repeated changes keep that
            // size, so Restore returns to it.
            if (!dsRegistry.ReadBool("SwitchBackResolution"))
            {
                dsRegistry.Write("ScreenResolutionWidth", CurrentResolution.Width);
                dsRegistry.Write("ScreenResolutionHeight", CurrentResolution.Height);
            }
            // The flag is set before any attempt, so it stays true even if the change fails.
            dsRegistry.Write("SwitchBackResolution", true);

            User32.DEVMODE dm = new User32.DEVMODE();

            dm.dmDeviceName = new String(new char[32]);
            dm.dmFormName = new String(new char[32]);
            // dmSize must be set before the call. The -1 (ENUM_CURRENT_SETTINGS) reads the current
            // mode, so only width and height change.
            dm.dmSize = (short)Marshal.SizeOf(dm);

            if (User32.EnumDisplaySettings(null, -1, ref dm))
            {

                dm.dmPelsWidth = resolution.Width;
                dm.dmPelsHeight = resolution.Height;

                // CDS_TEST checks the mode without applying it. Only DISPCHANGE_FAILED stops here,
                // and other test results still go on to the real change.
                int iRet = User32.ChangeDisplaySettings(ref dm, User32.CDS_TEST);

                if (iRet == User32.DISPCHANGE_FAILED)
                {
                }
                else
                {
                    // CDS_UPDATEREGISTRY applies the mode and keeps it for later sessions.
                    iRet = User32.ChangeDisplaySettings(ref dm, User32.CDS_UPDATEREGISTRY);
                    switch (iRet)
                    {
                        case User32.DISPCHANGE_SUCCESSFUL:
                            return true;
                        default:
                            return false;
                    }
                }
            }

            return false;

        }

        public static Resolution CurrentResolution
        {
            get
            {
                return new Resolution() { Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height };
            }
        }

        /// <summary>
        /// It returns true unchanged when the current size is equal or not larger in either
        /// dimension. Otherwise it switches to the exact mode or the closest smaller one.
        /// </summary>
        public static bool Match(Resolution resolution)
        {
            if (resolution.SameAs(CurrentResolution)) return true;

            if (!CurrentResolution.GreaterThan(resolution)) return true;

            List<Resolution> list = AvailableResolutions;

            if (HasResolution(resolution, list))
                return ChangeResolution(resolution);

            return ChooseClosestResolution(list, resolution);

        }

        /// <summary>
        /// It only considers modes smaller in both dimensions. It always returns false, even after
        /// a change was applied.
        /// </summary>
        private static bool ChooseClosestResolution(List<Resolution> list, Resolution resolution)
        {
            Resolution best = null;

            foreach (Resolution r in list)
            {
                if (!r.GreaterThanEqual(resolution))
                {
                    if (best == null)
                        best = r;

                    // r replaces best when best is no larger in any dimension, so the pick moves
                    // toward the largest candidate.
                    if(!best.GreaterThan(r))
                        best = r;
                }
            }

            if(best!=null)
                ChangeResolution(best);

            return false;
        }
    }
}
