// The README's example: a sharer captures the screen, encodes it and sends it through the relay
// to a viewer, which prints what it gets. Usage: Example.exe [relay host, 127.0.0.1 by default]
using System;
using System.Drawing;
using System.Threading;
using DesktopShare;
using DesktopShare.Palette;
using Gateway.Common.Communication;
using Gateway.Common.DesktopShare;

namespace Example
{
	static class Program
	{
		/// <summary>
		/// Returns an event that is set only when the layer logs exactly "Send connect to found
		/// id", which Main takes as the sign that this side has joined its partner. Failures are
		/// printed with the given name.
		/// </summary>
		static ManualResetEventSlim Joined(CommunicationLayer layer, string name)
		{
			var joined = new ManualResetEventSlim();
			layer.OnLog += m => { if (m == "Send connect to found id") joined.Set(); };
			layer.OnFailure += e => Console.WriteLine(name + " failure: " + e);
			return joined;
		}

		static int Main(string[] args)
		{
			string host = args.Length > 0 ? args[0] : "127.0.0.1";
			// Each side's OtherID is the other's ID, so the two ends name one another.
			var sharer = new wsHelper { ID = "example-sharer", OtherID = "example-viewer" };
			var viewer = new CommunicationLayer { ID = "example-viewer", OtherID = "example-sharer" };
			ManualResetEventSlim sharerJoined = Joined(sharer, "Sharer"), viewerJoined = Joined(viewer, "Viewer");
			int received = 0;
			// Attached before Start so no early object is missed. Objects that are not a dsObject
			// are ignored, and received is bumped with Interlocked because the wait loop below
			// reads it from the main thread.
			viewer.OnObject += o =>
			{
				dsObject ds = o as dsObject;
				if (ds == null) return;
				Console.WriteLine("Viewer got " + ds.ObjectType + ": " + ds.Data.Length + " bytes");
				Interlocked.Increment(ref received);
			};
			sharer.Start(host);
			viewer.Start(host);
			if (!sharerJoined.Wait(10000) || !viewerJoined.Wait(10000))
			{
				Console.WriteLine("Sharer and viewer could not join through the relay at " + host);
				return 1;
			}

			int sent = 0;
			using (var capture = new ScreenCapture())
			using (Bitmap screen = capture.GetAsBitmap(0))
			using (var blank = new Bitmap(screen.Width, screen.Height, screen.PixelFormat))
			using (var quantizer = new PaletteQuantizer())
			{
				Console.WriteLine("Sharer captured " + screen.Width + "x" + screen.Height);
				// Frame index 0 goes into each chunk's header.
				quantizer.OnGetFrameCount += () => 0;
				quantizer.OnScreenReady += (data, size) =>
				{
					Console.WriteLine("Sharer sends a chunk: " + size + " bytes deflated to " + data.Length);
					if (sharer.Send(ObjectType.Screen, data)) sent++;
				};
				// Comparing with the all-zero bitmap first records the changed rows, so Quantize
				// codes only those rows.
				quantizer.BitmapsSame(screen, blank);
				quantizer.Quantize(screen, blank);
			}

			// Waits at most 100 × 100 ms, about 10 s, for the viewer to catch up.
			for (int wait = 0; wait < 100 && received < sent; wait++)
				Thread.Sleep(100);
			Console.WriteLine("Sent " + sent + " chunks (" + sharer.Sent + " bytes), viewer got " + received + " (" + viewer.Received + " bytes)");
			sharer.Stop();
			viewer.Stop();
			return sent > 0 && received == sent ? 0 : 1;
		}
	}
}
