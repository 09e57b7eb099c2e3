/*
 * Two result codes, Ok (0) and Failed (1).
 */
namespace Gateway.Common.DesktopShare
{
	public enum GatewayCodes
	{
		Ok,
		Failed
	}
}
