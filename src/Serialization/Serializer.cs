using System;
using System.Text;
using Newtonsoft.Json;

namespace Serialization
{
	/// <summary>
	/// Turns objects into payloads and back; the payload names the object's type
	/// </summary>
	public static class Serializer
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };

		/// <summary>
		/// Returns the payload's length as a 4-byte little-endian int followed by the payload
		/// </summary>
		public static byte[] SerializeWithSize(object o)
		{
			byte[] payload = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o, Settings));
			byte[] data = new byte[payload.Length + 4];
			System.Buffer.BlockCopy(BitConverter.GetBytes(payload.Length), 0, data, 0, 4);
			System.Buffer.BlockCopy(payload, 0, data, 4, payload.Length);
			return data;
		}

		public static object Deserialize(byte[] payload)
		{
			return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(payload), Settings);
		}
	}
}
