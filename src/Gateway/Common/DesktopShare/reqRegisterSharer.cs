/*
 * Request and response shapes for registering a sharer and returning authentication.
 */
using System.Windows.Forms;

namespace Gateway.Common.DesktopShare
{
	public class reqRegisterSharer
	{
		public ShareUser Sharer;
	}

	public class resRegisterSharer
	{
		public GatewayAuthentication Authentication;
	}
}
