/*
 * Two authentication modes, None (0) and Password (1).
 */
namespace Gateway.Common.DesktopShare
{
	public enum GatewayAuthentication
	{
		None,
		Password
	}
}
