/*
 * Describes a user in a share session, with credentials and room.
 */
namespace Gateway.Common.DesktopShare
{
	public class ShareUser
	{
		public string Name;
		public string Computer;
		public string Password;
		public string UniqueID;
		public string ClientID;
		public Room Room;
	}
}
