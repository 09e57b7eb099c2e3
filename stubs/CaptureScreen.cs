// Stand-in: the mirror driver's screen capture. It copies the monitor with
// Graphics.CopyFromScreen into a 32bpp bitmap, which works on Xvfb under Mono.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DesktopMirrorLib.Helpers
{
	public class CaptureScreen : IDisposable
	{
		Rectangle bounds;
		int monitor;

		public void Initialize(int monitor)
		{
			this.monitor = monitor;
			bounds = Screen.AllScreens[monitor].Bounds;
		}

		public void Initialize(int monitor, IntPtr desktop)
		{
			Initialize(monitor);
		}

		/// <summary>
		/// True when the monitor's size is not the one it had at Initialize
		/// </summary>
		public bool ResolutionChanged
		{
			get { return Screen.AllScreens[monitor].Bounds != bounds; }
		}

		public Bitmap Capture()
		{
			Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
			}
			return bitmap;
		}

		public void Reset(int monitor)
		{
			Initialize(monitor);
		}

		public void Finish()
		{
		}

		public void Dispose()
		{
		}
	}
}
