using Serialization;

namespace Gateway.Common
{
	public static class slEncode
	{
		public static byte[] Encode(object o)
		{
			byte[] data =  Serialization.Serializer.SerializeWithSize(o);
			return data;
		}
	}


}
