/*
 * Serializes an object by passing it to Serializer.SerializeWithSize.
 */
using Serialization;

namespace Gateway.Common
{
	public static class slEncode
	{
		public static byte[] Encode(object o)
		{
			return Serialization.Serializer.SerializeWithSize(o);
		}
	}


}
