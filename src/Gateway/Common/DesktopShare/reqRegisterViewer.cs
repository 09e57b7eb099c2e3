/*
 * Request and response shapes for a viewer joining a client, returning authentication.
 */
namespace Gateway.Common.DesktopShare
{
	public class reqRegisterViewer
	{
		public string ConnectToClientId;
	}
	public class resRegisterViewer
	{
		public bool Success;
		public GatewayAuthentication Authentication;
		public string SharerId;
	}
}
