/*
 * Checks the chunks Quantizer hands to OnScreenReady, using PaletteQuantizer's fixed 216-colour
 * cube, where a channel's level is (value + 25) / 51. Chunks inflates every chunk and checks it
 * against the reported size, so each test compares plain bytes. Those bytes are a lead byte, five
 * ushorts (width, height, frame count and two row bounds), a tick count, then one code per pixel.
 * The tests fix the codes for unchanged and repeated pixels, the 251 escape, how large frames
 * split, and how a serialized palette starts the next chunk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DesktopShare.Palette;
using Gateway.Common.DesktopShare;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Xunit;

namespace DesktopShare.Tests
{
	public class QuantizerTests
	{
		const int HeaderEnd = 1 + 5 * 2 + 4; // lead byte, five ushorts, tick count

		static Bitmap Filled(int width, int height, Color color)
		{
			var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(color);
			return bitmap;
		}

		static List<byte[]> Chunks(Quantizer q)
		{
			var chunks = new List<byte[]>();
			// Frame count 9 shows up as the third header ushort.
			q.OnGetFrameCount += () => 9;
			q.OnScreenReady += (data, size) =>
			{
				var inflated = new MemoryStream();
				new InflaterInputStream(new MemoryStream(data)).CopyTo(inflated);
				Assert.Equal(size, inflated.Length);
				chunks.Add(inflated.ToArray());
			};
			return chunks;
		}

		static ushort[] Header(byte[] chunk)
		{
			return Enumerable.Range(0, 5).Select(i => BitConverter.ToUInt16(chunk, 1 + 2 * i)).ToArray();
		}

		[Fact]
		public void OneChangedPixelGivesItsRowsCodes()
		{
			var q = new PaletteQuantizer();
			var chunks = Chunks(q);
			Bitmap last = Filled(40, 3, Color.Black), current = Filled(40, 3, Color.Black);
			// (250, 3, 2) quantizes to levels 5, 0, 0, so its index is 5 × 36 = 180.
			current.SetPixel(5, 1, Color.FromArgb(250, 3, 2));

			Assert.True(q.BitmapsSame(last, (Bitmap)last.Clone()));
			Assert.False(q.BitmapsSame(current, last));
			q.Quantize(current, last);

			byte[] chunk = Assert.Single(chunks);
			Assert.Equal(0, chunk[0]);
			// Unchanged pixels code as 255, and the row bounds 1 and 2 take in only the changed
			// row 1.
			Assert.Equal(new ushort[] { 40, 3, 9, 1, 2 }, Header(chunk));
			// row 1 up to the next 32-pixel block, with the red of the cube (index 5*36), then the
			// escape; row 2 is past toY
			byte[] row1 = Enumerable.Repeat((byte)255, 32).ToArray();
			row1[5] = 180;
			Assert.Equal(row1.Concat(new byte[] { 251, 4 }), chunk.Skip(HeaderEnd));
		}

		[Fact]
		public void RepeatsAreCodedAgainstTheLastPixelAndTheRowAbove()
		{
			var q = new PaletteQuantizer();
			var chunks = Chunks(q);
			Bitmap last = Filled(32, 2, Color.Black), current = Filled(32, 2, Color.Black);
			current.SetPixel(0, 0, Color.Red);
			current.SetPixel(1, 0, Color.Lime);
			// (0, 250, 0) lands on the same index 30 as lime, since (250 + 25) / 51 = 5, so it is
			// coded as a repeat, not a literal.
			current.SetPixel(2, 0, Color.FromArgb(0, 250, 0));
			current.SetPixel(0, 1, Color.Red);
			current.SetPixel(1, 1, Color.Lime);
			q.Quantize(current, last); // no comparison yet: the whole frame

			byte[] codes = Assert.Single(chunks).Skip(HeaderEnd).ToArray();
			Assert.Equal(new ushort[] { 32, 2, 9, 0, 2 }, Header(chunks[0]));
			Assert.Equal(new byte[] { 180, 30, 253, 255 }, codes.Take(4));
			Assert.Equal(new byte[] { 254, 253, 255 }, codes.Skip(32).Take(3));
			Assert.Equal(64, codes.Length);
		}

		[Fact]
		public void LargeFramesAreSplitIntoChunksThatGoOnWhereTheLastEnded()
		{
			var q = new PaletteQuantizer();
			var chunks = Chunks(q);
			var current = new Bitmap(320, 400, PixelFormat.Format32bppArgb);
			var random = new Random(1);
			for (int y = 0; y < 400; y++)
				for (int x = 0; x < 320; x++)
					current.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
			q.Quantize(current, Filled(320, 400, Color.Black));

			Assert.True(chunks.Count > 1);
			int rows = 0;
			foreach (byte[] chunk in chunks)
			{
				// Each chunk's start row must equal the number of rows the chunks before it
				// carried.
				Assert.Equal(rows, Header(chunk)[3]);
				bool last = chunk == chunks.Last();
				// Every chunk but the last ends with the two-byte escape 251, 0. What remains must
				// be whole 320-pixel rows.
				int codes = chunk.Length - HeaderEnd - (last ? 0 : 2);
				Assert.Equal(0, codes % 320);
				if (!last)
					Assert.Equal(new byte[] { 251, 0 }, chunk.Skip(chunk.Length - 2));
				rows += codes / 320;
			}
			Assert.Equal(400, rows);
		}

		[Fact]
		public void PalettePassSerializesThePaletteAndSeedsTheNextChunk()
		{
			var q = new PaletteQuantizer();
			var chunks = Chunks(q);
			Bitmap last = Filled(32, 1, Color.Black), current = Filled(32, 1, Color.White);
			q.SerializePalette = true;
			q.Quantize(current, last);

			byte[] palette = q.PaletteStream.ToArray();
			Assert.Equal(0, palette[0]);
			var read = new SerializablePalette();
			read.FromStream(new MemoryStream(palette, 1, palette.Length - 1));
			// Index 180 is levels 5, 0, 0, so red is 5 × 51 = 255.
			Assert.Equal(new byte[] { 255, 0, 0 }, new[] { read.Colors[180].r, read.Colors[180].g, read.Colors[180].b });
			Assert.Equal(216, q.GeneratedPalette.Count);
			Assert.Equal(1, chunks[0][0]);

			q.SerializePalette = false;
			q.InitializeWith(q.PaletteStream);
			q.Quantize(current, last);
			// The seeded chunk starts with the palette bytes, and width and height follow right
			// after them.
			Assert.Equal(palette, chunks[1].Take(palette.Length));
			Assert.Equal(new ushort[] { 32, 1 }, Enumerable.Range(0, 2).Select(i => BitConverter.ToUInt16(chunks[1], palette.Length + 2 * i)));
		}
	}
}
