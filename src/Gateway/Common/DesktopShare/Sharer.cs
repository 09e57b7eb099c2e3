/*
 * Data holders for a room's credentials and a sharer's identity.
 */
namespace Gateway.Common.DesktopShare
{
	public class Room
	{
		public string Name;
		public string Password;
	}
	public class Sharer
	{
		public string Computer;
		public string InvitationCode;
		public string ClientId;
		public string Name;
	}
}
