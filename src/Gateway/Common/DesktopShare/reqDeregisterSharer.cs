/*
 * Request and response shapes for removing a sharer's registration.
 */
namespace Gateway.Common.DesktopShare
{
	public class reqDeregisterSharer
	{
		public ShareUser Sharer;
	}
	public class resDeregisterSharer
	{
		public bool Success;
	}
}
