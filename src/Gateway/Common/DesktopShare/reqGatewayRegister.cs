/*
 * An empty registration request; its response carries invitation code, version and gateway code.
 */
using System;
using System.Windows.Forms;

namespace Gateway.Common.DesktopShare
{
	public class reqGatewayRegister
	{
	}

	public class resGatewayRegister
	{
		public int InvitationCode;
		public string Version;
		public GatewayCodes GatewayCode;
	}

}
