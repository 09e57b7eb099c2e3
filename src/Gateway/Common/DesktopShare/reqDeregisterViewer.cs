/*
 * Request and response shapes for disconnecting a viewer by client id.
 */
namespace Gateway.Common.DesktopShare
{
	public class reqDeregisterViewer
	{
		public string ClientIdToDisconnect;
	}

	public class resDeregisterViewer
	{
		public bool Success;
	}
}
