/*
 * Parses an action message: one type byte, then two ints, then for three action types a payload
 * whose length is Param2.
 */
namespace Gateway.Common.DesktopShare
{
	public class dsAction
	{
		public dsActionType ActionType;
		public int Param1;
		public int Param2;
		public byte[] Data;

		public bool Deserialize(byte[] data)
		{
			try
			{
				ByteReader b = new ByteReader();
				b.Data = data;
				ActionType =  (dsActionType)b.ReadByte();
				Param1 = b.ReadInt();
				Param2 = b.ReadInt();
				if (ActionType == dsActionType.VerifyUser || ActionType == dsActionType.RequestAuthentication || ActionType == dsActionType.ViewerInformation)
				{
					Data = b.ReadData(Param2);
				}
				return true;
			}catch
			{
				// Any fields assigned before the failure keep their new values.
				return false;
			}
		}

	}
}
