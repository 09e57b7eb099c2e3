using System;
using System.IO;
using System.Windows;
using DesktopMirrorLib.Helpers;
using System.Drawing;

namespace DesktopShare
{
    /// <summary>
    /// CaptureScreen is created once. Later monitor arguments to GetBitmap, GetAsBitmap or
    /// Initialize are ignored, and only Switch or Reset changes the monitor.
    /// </summary>
    public class ScreenCapture : IDisposable
    {
        CaptureScreen cs;

        public byte[] GetBitmap(int monitor)
        {
            // save it as bitmap in memory and return it as array

            MemoryStream outStream = new MemoryStream();
            using (Image image =GetAsBitmap(monitor))
            {
                image.Save(outStream, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            byte[] buf = outStream.ToArray();
            outStream.Dispose();

            // A full collection is forced on every call, and it costs time on each frame.
            GC.Collect();

            return buf;

        }

        public bool ResolutionChanged
        {
            get
            {
                if (cs == null)
                    return false;

                return cs.ResolutionChanged;
            }
        }
        public Bitmap GetAsBitmap(int monitor)
        {
            Initialize(monitor);
            return cs.Capture();
        }

        /// <summary>
        /// Initialize must run first, because cs is used without a null check.
        /// </summary>
        public void Switch(IntPtr desktop, int monitor)
        {
            Finish();
            cs.Initialize(monitor, desktop);
        }
        public void Initialize(int monitor)
        {
            if (cs == null)
            {
                cs = new CaptureScreen();
                cs.Initialize(monitor);
            }
        }
        public void Finish()
        {
            if (cs != null)
                cs.Finish();
        }

        public void Reset(int monitor)
        {
            Initialize(monitor);
            cs.Reset(monitor);            
        }

        public void Dispose()
        {
            if (cs != null)
            {
                cs.Dispose();
            }
            Finish();
        }

    }
}
