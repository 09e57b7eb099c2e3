/*
 * Request and response shapes for fetching gateway connection information by password.
 */
namespace Gateway.Common.DesktopShare
{
	public class reqGatewayConnectionInformation
	{
		public string GatewayPassword;
	}
	public class resGatewayConnectionInformation
	{
		public string result;
	}
}
