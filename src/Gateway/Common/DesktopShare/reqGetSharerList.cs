/*
 * Requests a room's sharers; the response adds remaining trial days and a version.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Gateway.Common.DesktopShare
{
	public class reqGetSharerList
	{
		public Room Room;
	}

	public class resGetSharerList
	{
		public List<Sharer> Sharers;
		public int TrialDaysLeft;
		public string Version;
	}
}
