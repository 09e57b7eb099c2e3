/*
 * Request and response shapes for disconnecting a sharer, returning an id.
 */
namespace Gateway.Common.DesktopShare
{
	public class reqDisconnectSharer
	{
		public ShareUser Sharer;
	}
	public class resDisconnectSharer
	{
		public bool Success;
		public string IdToDelete;
	}
}
