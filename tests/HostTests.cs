/*
 * Runs ScreenCapture and Remoting on the test machine. The captured size must match the first
 * monitor, GetBitmap must give BMP file bytes, and Remoting must hand back the objects given to
 * SetCallers.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DesktopShare.Tests
{
	public class HostTests
	{
		[Fact]
		public void ScreenCaptureTakesTheWholeScreen()
		{
			using (var capture = new ScreenCapture())
			{
				using (var bitmap = capture.GetAsBitmap(0))
					Assert.Equal(Screen.AllScreens[0].Bounds.Size, bitmap.Size);
				byte[] bmp = capture.GetBitmap(0);
				Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(bmp, 0, 2));
				capture.Reset(0);
				capture.Switch(IntPtr.Zero, 0);
				Assert.False(capture.ResolutionChanged);
			}
		}

		[Fact]
		public void RemotingHandsOutTheCallersAndLogsWhatTheHostRefuses()
		{
			var app = new RemoteApp();
			var ui = new RemoteUI();
			Remoting.Instance.SetCallers(app, ui);
			// AppInitialized turns true only once the callers have been read.
			Assert.False(Remoting.Instance.AppInitialized);
			Assert.Same(app, Remoting.Instance.CallApp);
			Assert.Same(ui, Remoting.Instance.CallUI);
			Assert.True(Remoting.Instance.AppInitialized);

			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				Remoting.Instance.ActAsApp();
				Remoting.Instance.ActAsUI();
			}
			finally
			{
				Console.SetOut(console);
			}
			// Either the registration message or the error prefix passes, so the test holds
			// whether or not the host allows the channels.
			Assert.Matches("(ActAsApp : |Channel registered for App)", log.ToString());
			Assert.Matches("(ActAsUI : |Channel registered for UI)", log.ToString());
		}
	}
}
