/*
 * Tests that call the desktop-sharing Windows wrappers, then read the native side's recorded state
 * back through three exported functions. The resolution tests share the current display mode and
 * registry values, so each sets or restores the mode it depends on.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace DesktopShare.Tests
{
	/// <summary>
	/// Through the native stand-in for the Windows DLLs (stubs/winapi.c), whose state a test reads back
	/// </summary>
	public class WindowsApiTests
	{
		[DllImport("winapi")]
		static extern int StubLastInput(ref MOUSEINPUTWRAPPER input, int size);

		[DllImport("winapi")]
		static extern int StubSasCalls(out int asUser);

		[DllImport("winapi")]
		static extern int StubCurrentMode(out int width, out int height);

		/// <summary>
		/// Formats the native current mode as width and height, for example 800x600.
		/// </summary>
		static string Current()
		{
			StubCurrentMode(out int width, out int height);
			return width + "x" + height;
		}

		[Fact]
		public void SendMouseReachesSendInputInTheInputLayout()
		{
			// Flags, dx, dy and mouseData must reach the INPUT record unchanged, with dwExtraInfo
			// reading 0x5A5A.
			SendInputMouse.SendMouse(0x8001, 120, -45, 3);
			var got = new MOUSEINPUTWRAPPER();
			Assert.True(StubLastInput(ref got, Marshal.SizeOf(typeof(MOUSEINPUTWRAPPER))) > 0);
			Assert.Equal(MOUSEINPUTWRAPPER.INPUT_MOUSE, got.type);
			Assert.Equal(0x8001u, got.mi.dwFlags);
			Assert.Equal(new[] { 120, -45, 3 }, new[] { got.mi.dx, got.mi.dy, got.mi.mouseData });
			Assert.Equal((IntPtr)0x5A5A, got.mi.dwExtraInfo);
		}

		[Fact]
		public void ResolutionIsChangedAndRestoredOnce()
		{
			Assert.Equal(new[] { "640x480", "800x600", "1024x768", "1280x1024" },
				ScreenResolution.AvailableResolutions.Select(r => r.Width + "x" + r.Height));
			Resolution screen = ScreenResolution.CurrentResolution;
			// Clearing the flag makes the first change below save the current mode as the one to
			// return to.
			dsRegistry.Write("SwitchBackResolution", false);

			Assert.True(ScreenResolution.ChangeResolution(Resolution.Create(800, 600)));
			Assert.Equal("800x600", Current());
			Assert.Equal(screen.Width, dsRegistry.ReadInt("ScreenResolutionWidth"));
			Assert.Equal(screen.Height, dsRegistry.ReadInt("ScreenResolutionHeight"));
			Assert.True(dsRegistry.ReadBool("SwitchBackResolution"));

			// Restore goes back to the saved mode once; a second call has nothing to undo and
			// returns false.
			Assert.True(ScreenResolution.Restore());
			Assert.Equal(screen.Width + "x" + screen.Height, Current());
			Assert.False(ScreenResolution.Restore());

			// 700x500 is not among the available modes, so the change is refused.
			Assert.False(ScreenResolution.ChangeResolution(Resolution.Create(700, 500)));

			// an earlier change from 800x600 is still to be undone: a second change keeps that size
			dsRegistry.Write("ScreenResolutionWidth", 800);
			dsRegistry.Write("ScreenResolutionHeight", 600);
			dsRegistry.Write("SwitchBackResolution", true);
			// With the flag already set, the saved 800x600 is kept, not replaced by the current
			// mode, so Restore returns to 800x600.
			Assert.True(ScreenResolution.ChangeResolution(Resolution.Create(640, 480)));
			Assert.True(ScreenResolution.Restore());
			Assert.Equal("800x600", Current());
		}

		[Fact]
		public void MatchKeepsOrChangesTheResolution()
		{
			// the screen under test is 1024x768, one of the stand-in's modes
			ScreenResolution.ChangeResolution(Resolution.Create(1024, 768));
			Assert.True(ScreenResolution.Match(Resolution.Create(1024, 768)));
			// A request larger than the screen still matches and leaves the mode at 1024x768.
			Assert.True(ScreenResolution.Match(Resolution.Create(1600, 1200)));
			Assert.Equal("1024x768", Current());

			Assert.True(ScreenResolution.Match(Resolution.Create(800, 600)));
			Assert.Equal("800x600", Current());

			// unlisted: the closest smaller one is taken, and Match still answers false
			Assert.False(ScreenResolution.Match(Resolution.Create(700, 500)));
			Assert.Equal("640x480", Current());
			// Sets 1024x768 back for the other resolution tests.
			ScreenResolution.ChangeResolution(Resolution.Create(1024, 768));
		}

		[Fact]
		public void SessionMessagesTellLockAndUnlock()
		{
			var handler = new SessionChangeHandler();
			string seen = "";
			handler.MachineLocked += (s, e) => seen += "locked ";
			handler.MachineUnlocked += (s, e) => seen += "unlocked ";
			handler.Start();
			// 0x2B1 is WM_WTSSESSION_CHANGE; wParam 7 is a lock, 8 an unlock, and 5 a logon, which
			// raises no event.
			foreach (int w in new[] { 7, 8, 5 })
			{
				Message m = Message.Create(IntPtr.Zero, 0x2B1, (IntPtr)w, IntPtr.Zero);
				handler.HandleMessage(ref m);
			}
			// A different message number carrying the lock code must be ignored.
			Message other = Message.Create(IntPtr.Zero, 0x2B0, (IntPtr)7, IntPtr.Zero);
			handler.HandleMessage(ref other);
			handler.Stop();
			Assert.Equal("locked unlocked ", seen);
		}

		[Fact]
		public void OnlyTheStandInsAccountSignsIn()
		{
			Environment.SetEnvironmentVariable("DS_STUB_USER", "ann");
			Environment.SetEnvironmentVariable("DS_STUB_PASSWORD", "secret");
			// An empty domain and the domain HOME are both accepted for the account named in the
			// environment.
			Assert.True(UserSecurity.isValidUser("ann", "", "secret"));
			Assert.True(UserSecurity.isValidUser("ann", "HOME", "secret"));
			Assert.False(UserSecurity.isValidUser("ann", "", "wrong"));
			// A wrong password leaves LastError holding 1326, the Win32 logon-failure code.
			Assert.Contains("1326", UserSecurity.LastError);

			// Reading the count first keeps the check independent of SAS calls made elsewhere in
			// the run.
			int before = StubSasCalls(out int asUser);
			UserSecurity.SendSAS();
			// One call is expected only on OS version 6.1 or later; older versions must add none.
			int expected = Environment.OSVersion.Version >= new Version(6, 1) ? 1 : 0;
			Assert.Equal(before + expected, StubSasCalls(out asUser));
			Assert.Equal(0, asUser);
		}
	}
}
