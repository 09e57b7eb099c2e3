/*
 * Request and response shapes for a password-checked gateway login.
 */
namespace Gateway.Common.DesktopShare
{
	public class reqGatewayLogin
	{
		public string Password;
	}
	public class resGatewayLogin
	{
		public bool Allowed;
	}
}
