/*
 * Action kinds stored in one byte; a serialized dsAction starts with one.
 */
namespace Gateway.Common.DesktopShare
{
	public enum dsActionType : byte
	{
		VerifyUser,
		RequestAuthentication,
		ViewerInformation
	}
}
