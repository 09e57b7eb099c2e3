/*
 * Checks the wire-format pieces one by one: DataReceiver rebuilding length-prefixed payloads from
 * arbitrary chunks, the two ByteWriter classes against dsAction, and the two RLE classes. It also
 * checks Encryption against a known Twofish vector, slEncode framing read back through
 * DataReceiver and Serializer, and SerializablePalette's array form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gateway.Common;
using Gateway.Common.DesktopShare;
using Xunit;

namespace DesktopShare.Tests
{
	public class ProtocolTests
	{
		[Fact]
		public void DataReceiverHandsOutEachFramedPayloadWhateverTheChunks()
		{
			byte[] a = { 1, 2, 3 }, b = { 9, 8, 7, 6, 5 };
			var w = new Gateway.Common.ByteWriter();
			// Each payload follows its length as a 4-byte int, 16 bytes in all: 4 + 3 + 4 + 5.
			w.Add(a.Length); w.Add(a); w.Add(b.Length); w.Add(b);
			byte[] all = w.Merge();
			var got = new List<byte[]>();
			var receiver = new DataReceiver();
			receiver.OnDataArrived += got.Add;

			receiver.Add(all.Take(9).ToArray()); // the first message and half of the next size
			Assert.Single(got);
			// Bytes 9 to 12 finish b's size and start its data, and the last three bytes complete
			// it, so b arrives only after the third Add.
			receiver.Add(all.Skip(9).Take(4).ToArray());
			receiver.Add(all.Skip(13).ToArray());
			Assert.Equal(new[] { a, b }, got);
		}

		[Fact]
		public void dsActionReadsWhatBothByteWritersWrite()
		{
			// the action, two ints and the data
			var common = new Gateway.Common.ByteWriter();
			// Both writers must lay out the same 12 bytes: one action byte, two 4-byte ints and
			// the three data bytes.
			common.Add((byte)dsActionType.ViewerInformation); common.Add(-7); common.Add(3); common.Add(new byte[] { 5, 6, 7 });
			var ds = new Gateway.Common.DesktopShare.ByteWriter();
			ds.Add((byte)dsActionType.ViewerInformation); ds.Add(-7); ds.Add(3); ds.Add(new byte[] { 5, 6, 7 });
			byte[] data = common.Merge();
			Assert.Equal(data, ds.Merge());

			var action = new dsAction();
			Assert.True(action.Deserialize(data));
			Assert.Equal(dsActionType.ViewerInformation, action.ActionType);
			Assert.Equal(-7, action.Param1);
			Assert.Equal(3, action.Param2);
			Assert.Equal(new byte[] { 5, 6, 7 }, action.Data);

			// Param2 names more data than there is
			Assert.False(new dsAction().Deserialize(data.Take(data.Length - 1).ToArray()));
		}

		[Fact]
		public void BothRleClassesRoundTrip()
		{
			byte[] mixed = new byte[] { 1, 2, 2, 3, 3, 3, 4 }.Concat(Enumerable.Repeat((byte)5, 600)).Concat(new byte[] { 6, 6 }).ToArray();
			// The cases cover empty input, a single byte, runs of 257 and 258 zeros around the
			// longest run, and short runs mixed with a 600-byte run that needs several.
			foreach (byte[] data in new[] { new byte[0], new byte[] { 7 }, new byte[257], new byte[258], mixed })
			{
				Assert.Equal(data, Gateway.Common.RLE.Decode(Gateway.Common.RLE.Encode(data)));
				Assert.Equal(data, Gateway.Common.DesktopShare.RLE.Decode(Gateway.Common.DesktopShare.RLE.Encode(data)));
			}
			// a run is the byte twice and the count of extra repeats, 255 at most
			Assert.Equal(new byte[] { 0, 0, 255, 0 }, Gateway.Common.RLE.Encode(new byte[258]));
			// For 258 zeros, two bytes and 255 extra repeats cover 257, and the last zero stands
			// alone, giving four bytes.
			Assert.Equal(new byte[] { 0, 0, 255, 0 }, Gateway.Common.DesktopShare.RLE.Encode(new byte[258]));
		}

		[Fact]
		public void EncryptionRoundTripsAndNeedsTheKey()
		{
			byte[] key = Encryption.GetHashKey("password");
			Assert.Equal(16, key.Length);
			Assert.Equal("Hello, sharer", Encryption.DecryptString(key, Encryption.EncryptString(key, "Hello, sharer")));
			Assert.Equal("Hello, sharer", Encryption.Decrypt(key, Encryption.Encrypt(key, "Hello, sharer")));
			Assert.Equal("Grüße, 日本", Encryption.DecryptString(key, Encryption.EncryptString(key, "Grüße, 日本")));
			// A wrong key must still give some string, only not the original.
			Assert.NotEqual("Hello, sharer", Encryption.DecryptString(Encryption.GetHashKey("other"), Encryption.EncryptString(key, "Hello, sharer")));

			byte[] data = Enumerable.Range(0, 37).Select(i => (byte)i).ToArray();
			// 37 bytes and the length prefix fit in three 16-byte blocks, 48 bytes, and the prefix
			// lets Decrypt give back exactly 37.
			byte[] clipped = Encryption.Encrypt(key, data, true);
			Assert.Equal(48, clipped.Length); // the length prefix and the data, padded to whole blocks
			Assert.Equal(data, Encryption.Decrypt(key, clipped, true));

			// the Twofish-128 test vector: a zero key and a zero block (CBC with a zero IV)
			byte[] known = Encryption.Encrypt(new byte[16], new byte[16], false);
			// A zero IV leaves the first block unchanged before encryption, so the CBC output
			// equals the plain Twofish block of the vector.
			Assert.Equal("9F589F5CF6122C32B6BFEC2F2AE8C35A", BitConverter.ToString(known, 0, 16).Replace("-", ""));
		}

		[Fact]
		public void EncodedObjectsComeBackAsThemselves()
		{
			var request = new reqRegisterSharer { Sharer = new ShareUser { Name = "ann", Room = new Room { Name = "blue" } } };
			byte[] framed = slEncode.Encode(request);
			Assert.Equal(framed.Length - 4, BitConverter.ToInt32(framed, 0));

			object back = null;
			var receiver = new DataReceiver();
			// DataReceiver strips the 4-byte prefix, and Serializer rebuilds the right type
			// because its JSON carries the type names.
			receiver.OnDataArrived += d => back = Serialization.Serializer.Deserialize(d);
			receiver.Add(framed);
			var got = Assert.IsType<reqRegisterSharer>(back);
			Assert.Equal("ann", got.Sharer.Name);
			Assert.Equal("blue", got.Sharer.Room.Name);
		}

		[Fact]
		public void SerializablePaletteReadsBackItsArray()
		{
			var palette = new SerializablePalette();
			palette.Colors.Add(new RGB { r = 1, g = 2, b = 3 });
			palette.Colors.Add(new RGB { r = 250, g = 0, b = 9 });
			byte[] array = palette.AsArray;
			// Four bytes ahead of the colours, then three bytes, r, g and b, for each colour.
			Assert.Equal(4 + 6, array.Length);

			var back = new SerializablePalette();
			back.FromStream(new MemoryStream(array));
			Assert.Equal(new byte[] { 1, 2, 3, 250, 0, 9 }, back.Colors.SelectMany(c => new[] { c.r, c.g, c.b }));
		}
	}
}
