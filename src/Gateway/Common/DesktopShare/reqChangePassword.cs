/*
 * Request and response shapes for changing the gateway password.
 */
namespace Gateway.Common.DesktopShare
{
	public class reqChangePassword
	{
		public string GatewayPassword;
		public string NewPassword;
	}
	public class resChangePassword
	{
		public bool Result;
	}
}
