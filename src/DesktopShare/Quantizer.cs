/*
 * Encodes a screen frame as its difference from the previous frame. BitmapsSame compares the two
 * bitmaps as 32-bit words and records, for each row, the first and last changed word, plus the
 * first and last changed rows. Quantize then locks both bitmaps and has SecondPass walk only that
 * region. SecondPass gives each pixel a byte code (same as the last frame, as the previous pixel,
 * as the pixel above, or a palette index), has a BitCache pack each row into ScanBuffer, and
 * flushes ScanBuffer into a Compress stream. Finished chunks go to OnScreenReady subscribers, and
 * a chunk is cut early, with a new frame header, once it has taken over 100000 bytes.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Collections;
using DesktopShare.Palette;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Gateway.Common.DesktopShare;

namespace DesktopShare
{
	/// <summary>
	/// Reduces 24-bit RGB image so that it contains only a limited number of colors.
	/// </summary>
	public abstract class Quantizer : IDisposable
	{
		/// <summary>
		/// Stores pixel data in a 32bit wide value to align memory (and speed up performance on modern systems
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
		public struct Color32
		{
			/// <summary>
			/// The explicit layout puts ARGB over the four channel bytes, so on a little-endian
			/// machine Blue is the low byte and Alpha the high byte, matching 32-bit pixels read
			/// straight from locked bitmap memory.
			/// </summary>
			[System.Runtime.InteropServices.FieldOffset(0)]
			public byte Blue;
			[System.Runtime.InteropServices.FieldOffset(1)]
			public byte Green;
			[System.Runtime.InteropServices.FieldOffset(2)]
			public byte Red;
			[System.Runtime.InteropServices.FieldOffset(3)]
			public byte Alpha;
			[System.Runtime.InteropServices.FieldOffset(0)]
			public int ARGB;
		}
		/// <summary>
		/// ScanBuffer holds 32768 bytes and is flushed into compress only after a row leaves more
		/// than 20000 in it, so one row's encoded bytes must fit in the 12768 above that threshold.
		/// </summary>
		const int MaxBufferSize = 32768;
		const int MinBufferSize = 20000;
		const int MaxUncompressedSize = 100000;
		byte[] ScanBuffer = new byte[MaxBufferSize];
		int ScanPosition;
		public byte DecoderVersion = 0;
		bool Initialized = false;
		Color32 dummyColor;
		int CurrentWidth;
		int CurrentHeight;
		/// <summary>
		/// Filled by BitmapsSame and read by SecondPass to choose the rows and column spans to
		/// encode.
		/// </summary>
		BitmapChangeInformation change = new BitmapChangeInformation();
		protected int[] _reds;
		protected int[] _blues;
		protected int[] _greens;
		/// <summary>
		/// Each channel is cut to 6 bits (value &gt;&gt; 2), giving 64 levels per axis and 262144
		/// cube cells.
		/// </summary>
		const int mxRange = 64;
		ScreenReadyDelegate screenReadyHandler;
		/// <summary>
		/// Lock-free subscribe: the combined delegate is swapped in by CompareExchange only if the
		/// field still holds the value read, otherwise the loop retries.
		/// </summary>
		public event ScreenReadyDelegate OnScreenReady
		{
			add
			{
				ScreenReadyDelegate ori;
				ScreenReadyDelegate newDelegate;
				do
				{
					ori = screenReadyHandler;
					newDelegate = (ScreenReadyDelegate)Delegate.Combine(ori, value);
				} while (ori != System.Threading.Interlocked.CompareExchange(ref screenReadyHandler, newDelegate, ori));
			}
			remove
			{
				ScreenReadyDelegate ori;
				ScreenReadyDelegate newDelegate;
				do
				{
					ori = screenReadyHandler;
					newDelegate = (ScreenReadyDelegate)Delegate.Remove(ori, value);
				} while (ori != System.Threading.Interlocked.CompareExchange(ref screenReadyHandler, newDelegate, ori));
			}
		}
		/// <summary>
		/// Invoked directly for the frame index of every header, so a subscriber must be attached
		/// before encoding starts.
		/// </summary>
		FrameCountHandler frameCountHandler;
		public event FrameCountHandler OnGetFrameCount
		{
			add
			{
				FrameCountHandler ori;
				FrameCountHandler newDelegate;
				do
				{
					ori = frameCountHandler;
					newDelegate = (FrameCountHandler)Delegate.Combine(ori, value);
				} while (ori != System.Threading.Interlocked.CompareExchange(ref frameCountHandler, newDelegate, ori));
			}
			remove
			{
				FrameCountHandler ori;
				FrameCountHandler newDelegate;
				do
				{
					ori = frameCountHandler;
					newDelegate = (FrameCountHandler)Delegate.Remove(ori, value);
				} while (ori != System.Threading.Interlocked.CompareExchange(ref frameCountHandler, newDelegate, ori));
			}
		}
		BitCache cache = new BitCache();
		/// <summary>
		/// SecondPass indexes this as R + G*64 + B*4096 on the 6-bit values; for example R 200, G
		/// 100, B 40 gives 50 + 1600 + 40960 = 42610.
		/// </summary>
		protected byte[] colorCube = new byte[mxRange * mxRange * mxRange];
		/// <summary>
		/// Indexed by a palette channel minus a source channel; three entries are summed, and a sum
		/// above MinimumDistance drops the cube's choice in favour of ColorMap or QuantizePixel.
		/// </summary>
		protected int[] squares = new int[514];
		protected const int cMult = 2;
		protected const int gMult = 6;
		protected const int bMult = 12;
		protected const int MinimumDistance = 1500;
		/// <summary>
		/// Exact ARGB-to-index matches, consulted before QuantizePixel when the cube entry is too
		/// far off; this class only reads it.
		/// </summary>
		public Dictionary<int, byte> ColorMap = new Dictionary<int, byte>();
		Compress compress = new Compress();
		/// <summary>
		/// Receives FirstByteToWrite and the serialized palette when SerializePalette is set on a
		/// multi-pass quantizer.
		/// </summary>
		public MemoryStream PaletteStream = new MemoryStream();
		/// <summary>
		/// Nulls the working buffers and disposes the cache, so the instance cannot encode
		/// afterwards.
		/// </summary>
		public void Dispose()
		{
			compress = null;
			PaletteStream.Close();
			PaletteStream = null;
			ScanBuffer = null;

			cache.Dispose();
			cache = null;
			colorCube = null;
			ColorMap.Clear();
			ColorMap = null;
		}
		/// <summary>
		/// The four byte assignments cover all of ARGB and overwrite the earlier value; the
		/// resulting color seeds PreviousPixel at the start of each SecondPass.
		/// </summary>
		public Quantizer(bool singlePass)
		{
			this._singlePass = singlePass;
			change.Initialize();
			dummyColor.ARGB = 123;
			dummyColor.Red = 254;
			dummyColor.Blue = 254;
			dummyColor.Green = 128;
			dummyColor.Alpha = 50;
		}
		public bool SerializePalette = false;
		public bool SkipSecondPass = false;
		/// <summary>
		/// Leads every compressed chunk; it is set to 1 once a palette has been serialized.
		/// </summary>
		public byte FirstByteToWrite = 0;
		protected System.Collections.ArrayList _generatedPalette;
		public ArrayList GeneratedPalette { get { return _generatedPalette; } }
		/// <summary>
		/// Both bitmaps are locked with the source's pixel format and must share its size. The
		/// finally block resets Initialized, so a stream preloaded by InitializeWith serves one
		/// call only.
		/// </summary>
		public void Quantize(Bitmap source, Bitmap last)
		{
			if (!Initialized)
				compress = new Compress();

			int height = source.Height;
			int width = source.Width;
			CurrentWidth = width;
			CurrentHeight = height;

			Rectangle bounds = new Rectangle(0, 0, width, height);
			BitmapData sourceData = null;
			BitmapData lastFrameData = null;

			try
			{
				sourceData = source.LockBits(bounds, ImageLockMode.ReadOnly, source.PixelFormat);
				lastFrameData = last.LockBits(bounds, ImageLockMode.ReadOnly, source.PixelFormat);


				if (this.SerializePalette && !_singlePass)
				{
					this.FirstPass(sourceData, width, height);
					this.PaletteStream.WriteByte(this.FirstByteToWrite);
					Gateway.Common.DesktopShare.SerializablePalette cp = new Gateway.Common.DesktopShare.SerializablePalette();
					// The 8bpp bitmap only supplies a ColorPalette instance for GetPalette to
					// fill; its entries are then copied out as RGB values.
					Bitmap conversion = new Bitmap(16, 16, PixelFormat.Format8bppIndexed);
					conversion.Palette = this.GetPalette(conversion.Palette);
					foreach (Color c in conversion.Palette.Entries)
					{
						cp.Colors.Add(this.FromColor(c));
					}
					byte[] ba = cp.AsArray;
					this.PaletteStream.Write(ba, 0, ba.Length);

					// Requires _maxColors to be no larger than the palette's entry count.
					this._generatedPalette = new System.Collections.ArrayList(this._maxColors);
					for (int i = 0; i < this._maxColors; i++)
						this._generatedPalette.Add(conversion.Palette.Entries[i]);
					conversion.Dispose();

					FirstByteToWrite = 1;
				}

				if (!this.SkipSecondPass)
					SecondPass(sourceData, lastFrameData, width, height, bounds);
			}
			finally
			{
				Initialized = false;
				source.UnlockBits(sourceData);
				last.UnlockBits(lastFrameData);
			}
		}
		/// <summary>
		/// Subclasses map a color to a palette index when the cube entry is rejected.
		/// </summary>
		protected abstract byte QuantizePixel(Color32 pixel);
		protected abstract System.Drawing.Imaging.ColorPalette GetPalette(System.Drawing.Imaging.ColorPalette original);
		Gateway.Common.DesktopShare.RGB FromColor(Color c)
		{
			return new Gateway.Common.DesktopShare.RGB()
			{
				r = c.R,
				g = c.G,
				b = c.B
			};
		}

		protected virtual void FirstPass(BitmapData sourceData, int width, int height)
		{
			FirstPassProcess(sourceData, width, height);
		}

		/// <summary>
		/// Copies the whole stream into compress ahead of the next frame, so Quantize keeps this
		/// Compress and SecondPass writes no leading byte.
		/// </summary>
		public void InitializeWith(MemoryStream m)
		{
			m.Position = 0;
			compress.Write(m.ToArray());
			Initialized = true;
		}

		#region Serialization Routines

		/// <summary>
		/// The header is 14 bytes in BitConverter's machine byte order: width, height, frame index,
		/// first row and end row (exclusive) as 16-bit values, then the tick count.
		/// </summary>
		private void WriteFrameHeader(ushort width, ushort height, ushort index, ushort fromY, ushort toY, int tickCount)
		{
			WriteShort(width);
			WriteShort(height);
			WriteShort(index);
			WriteShort(fromY);
			WriteShort(toY);
			WriteInt(tickCount);
		}

		/// <summary>
		/// Sets pixelValue for one color: the cube entry, unless its distance exceeds
		/// MinimumDistance, in which case ColorMap or QuantizePixel decides.
		/// </summary>
		private void SlowQuantize(Color32 color)
		{
			pixelValue = colorCube[(color.Red >> 2) + ((color.Green >> 2) << 6) + ((color.Blue >> 2) * bMult)];

			if (squares[_reds[pixelValue] - color.Red] + squares[_greens[pixelValue] - color.Green] + squares[_blues[pixelValue] - color.Blue] > MinimumDistance)
			{
				if (ColorMap.ContainsKey(color.ARGB))
				{
					pixelValue = ColorMap[color.ARGB];
				}
				else
				{
					pixelValue = QuantizePixel(color);
				}
			}
		}

		/// <summary>
		/// Pixel codes: 255 same as the last frame, 253 same as the last literal pixel or a repeat
		/// of the last index, 254 same as the pixel above, otherwise a palette index. Escapes
		/// written after 251: 1 for a negative FirstX, 255 per skipped 32-pixel block, 6 plus a
		/// count under DecoderVersion 1, 4 when the row ends early, 0 at a chunk break.
		/// </summary>
		protected unsafe virtual void SecondPass(BitmapData sourceData, BitmapData LastData, int width, int height, Rectangle bounds)
		{
			ScanPosition = 0;

			if (!Initialized)
				compress.WriteByte(FirstByteToWrite);

			// We'll access the shared memory segment
			IntPtr p = sourceData.Scan0;
			byte* buffer = (byte*)p.ToPointer();
			byte* firstLine = buffer;
			int i = 0;

			int bufferOffset;

			int jEnd = height;

			// Indexed by pixel column; a width of 1000 gives 1000 % 32 = 8 and a 1008-byte buffer.
			byte[] lineBuffer = new byte[width];
			if (width % 32 != 0)
			{
				lineBuffer = new byte[width + (width % 32)];
			}

			// We'll access the shared memory segment of the comparison bitmap
			IntPtr p2 = LastData.Scan0;
			byte* buffer2 = (byte*)p2.ToPointer();

			// To store the bitmap data
			pSourcePixel = (int*)buffer;
			PreviousPixel = dummyColor.ARGB;
			pAbovePixel = (int*)buffer;
			int* pComparisonPixel = (int*)buffer2;
			// Scan through the bitmap
			bool hasTrailingFill = false;

			SlowQuantize(*(Color32*)pSourcePixel);
			lastPixel = 255;

			i = change.FirstY;
			// A LastY of 0 is read as "to the bottom", so a change only in row 0 also scans every
			// row.
			jEnd = change.LastY != 0 ? change.LastY + 1 : height;

			// The stride is widened to long before multiplying, so the byte offset is computed in
			// 64 bits.
			buffer2 += (long)LastData.Stride * i;
			buffer += (long)sourceData.Stride * i;
			if (i > 0)
				firstLine += (long)sourceData.Stride * (i - 1);

			WriteFrameHeader((ushort)width, (ushort)height, frameCountHandler(), (ushort)i, (ushort)jEnd, Environment.TickCount);

			for (int j = i; j < jEnd; j++)
			{
				this.pSourcePixel = (int*)buffer;
				pComparisonPixel = (int*)buffer2;
				// The region's first row has no encoded row above it, so the last frame's pixel
				// stands in; later rows use the previous source row.
				pAbovePixel = (int*)(j != i ? firstLine : (byte*)pComparisonPixel);
				// lastPixel resets each row, while PreviousPixel carries over from row to row.
				lastPixel = 255;

				int* pSourcePixelEnd = pSourcePixel + width;

				bufferOffset = change.FirstX[j];

				int endBufferOffset = change.LastX[j];

				hasTrailingFill = false;
				// LastX is rounded up past the next multiple of 32 and capped at width. With width
				// 1000, LastX 990 becomes 992 and leaves a trailing fill, while 999 becomes 1024,
				// capped to 1000. A LastX of 0 scans the whole row.
				if (endBufferOffset > 0)
				{
					endBufferOffset = endBufferOffset + (32 - (endBufferOffset % 32));

					if (endBufferOffset < width)
						hasTrailingFill = true;

					if (endBufferOffset >= width)
						endBufferOffset = width;

					pSourcePixelEnd = pSourcePixel + endBufferOffset;
				}

				// Moves the scan pointer to the end so the loop does nothing; firstOffset stays
				// negative, which skips cache.WriteLine.
				if (bufferOffset < 0)
				{
					ScanBuffer[ScanPosition++] = 251;
					ScanBuffer[ScanPosition++] = 1;
					pSourcePixel = pSourcePixelEnd;
				}

				if (bufferOffset > 0)
				{
					// FirstX is rounded down to whole 32-pixel blocks; 70 gives two blocks and a
					// start of 64. Convert.ToByte throws above 255 blocks.
					int numSkips = bufferOffset / 32;
					bufferOffset = 32 * numSkips;
					pSourcePixel += (long)bufferOffset;
					pComparisonPixel += (long)bufferOffset;
					pAbovePixel += (long)bufferOffset;

					if (numSkips == 1)
					{
						ScanBuffer[ScanPosition++] = 251;
						ScanBuffer[ScanPosition++] = 255;
					}
					else if (numSkips > 1)
					{
						if (DecoderVersion == 1)
						{
							ScanBuffer[ScanPosition++] = 251;
							ScanBuffer[ScanPosition++] = 6;
							ScanBuffer[ScanPosition++] = Convert.ToByte(numSkips);

						}
						else
							for (int skipper = 0; skipper < numSkips; skipper++)
							{
								ScanBuffer[ScanPosition++] = 251;
								ScanBuffer[ScanPosition++] = 255;
							}
					}
				}
				int firstOffset = bufferOffset;
				for (; pSourcePixel < pSourcePixelEnd; pSourcePixel++, pComparisonPixel++, pAbovePixel++)
				{
					SourcePixel = *pSourcePixel;

					// The checks run in this order, so a match with the last frame wins over a
					// match with the previous or above pixel.
					if (SourcePixel == *pComparisonPixel)
					{
						lineBuffer[bufferOffset] = 255;
					}
					else if (SourcePixel == PreviousPixel)
					{
						lineBuffer[bufferOffset] = 253;
					}
					else if (SourcePixel == *pAbovePixel)
					{
						lineBuffer[bufferOffset] = 254;
					}
					else
					{
						Color32* sourceColor = (Color32*)pSourcePixel;
						pixelValue = colorCube[(sourceColor->Red >> 2) + ((sourceColor->Green >> 2) << 6) + ((sourceColor->Blue >> 2) << bMult)];

						if (squares[_reds[pixelValue] - sourceColor->Red] + squares[_greens[pixelValue] - sourceColor->Green] + squares[_blues[pixelValue] - sourceColor->Blue] > MinimumDistance)
						{
							if (ColorMap.ContainsKey(SourcePixel))
							{
								pixelValue = ColorMap[SourcePixel];
							}
							else
							{
								pixelValue = QuantizePixel(*sourceColor);
							}
						}

						// A repeated index is also coded 253, and PreviousPixel moves only when a
						// literal index is written.
						if (pixelValue == lastPixel)
						{
							lineBuffer[bufferOffset] = 253;
						}
						else
						{
							lineBuffer[bufferOffset] = pixelValue;
							lastPixel = pixelValue;
							PreviousPixel = SourcePixel;
						}
					}
					bufferOffset++;

				}
				if (firstOffset > -1)
				{
					// The cache packs columns firstOffset up to bufferOffset into ScanBuffer and
					// advances ScanPosition.
					cache.WriteLine(ref lineBuffer, ref ScanBuffer, ref ScanPosition, firstOffset, bufferOffset);
				}
				if (hasTrailingFill)
				{
					ScanBuffer[ScanPosition++] = 251;
					ScanBuffer[ScanPosition++] = 4;
				}
				// We'll need to go down a line

				if (PurgeBuffer(MinBufferSize))
					StartNewStream(j, jEnd);

				// After the purge check, this row becomes the "above" row for the next one.
				firstLine = buffer;

				buffer += sourceData.Stride;
				buffer2 += LastData.Stride;
			}
			// A final flush, then the chunk goes to subscribers only if compress holds bytes.
			PurgeBuffer(0);
			Thread.Sleep(1);
			if (screenReadyHandler != null)
				if (compress.Written > 0)
				{
					int size = compress.Written;
					screenReadyHandler(compress.Finalize(), size);
				}
		}

		/// <summary>
		/// Ends the chunk with 251, 0, flushes and finalizes it, then opens the next chunk with a
		/// header from row y + 1 to the same end row.
		/// </summary>
		private void StartNewStream(int y, int ToY)
		{
			ScanBuffer[ScanPosition++] = 251;
			ScanBuffer[ScanPosition++] = 0;
			PurgeBuffer(0);
			if (screenReadyHandler != null)
			{
				int size = compress.Written;
				screenReadyHandler(compress.Finalize(), size);
			}
			compress.WriteByte(FirstByteToWrite);
			WriteFrameHeader((ushort)CurrentWidth, (ushort)CurrentHeight, frameCountHandler(), (ushort)(y + 1), (ushort)ToY, Environment.TickCount);
		}

		/// <summary>
		/// Flushes when more than minBuffered bytes are waiting or compress is over 100000, and
		/// returns only the latter, tested before this write; 0 flushes anything buffered.
		/// </summary>
		private bool PurgeBuffer(int minBuffered)
		{
			bool uncompressedMaxed = (compress.Written > MaxUncompressedSize);
			if (ScanPosition > minBuffered || uncompressedMaxed)
			{
				compress.Write(ScanBuffer, 0, ScanPosition);
				ScanPosition = 0;
			}
			return uncompressedMaxed;
		}

		private void WriteShort(ushort value)
		{
			compress.Write(System.BitConverter.GetBytes(value));
		}

		private void WriteInt(int value)
		{
			compress.Write(System.BitConverter.GetBytes(value));
		}
		#endregion

		protected virtual unsafe void FirstPassProcess(BitmapData bitmap, int width, int height)
		{
			//override to get first pass data and do something with
		}

		#region Bitmap Comparison Routines
		/// <summary>
		/// The bitmap argument is unused; only the change data is reset.
		/// </summary>
		public void ResetComparisonData(Bitmap a)
		{
			change.Initialize();
		}

		// Compare contents of bitmaps 'a' and 'b' and return whether they contain the same image
		public unsafe bool BitmapsSame(Bitmap a, Bitmap b)
		{
			// The FirstX and LastX arrays in change must have at least height entries.
			if (b == null || a == null)
				return false;

			int height = a.Height;
			int width = a.Width;

			if (a.Width != b.Width || a.Height != b.Height || a.PixelFormat != b.PixelFormat)
			{
				ResetComparisonData(a);
				return false;
			}

			Rectangle bounds = new Rectangle(0, 0, width, height);
			BitmapData firstBitmap = a.LockBits(bounds, ImageLockMode.ReadOnly, a.PixelFormat);
			BitmapData secondBitmap = b.LockBits(bounds, ImageLockMode.ReadOnly, b.PixelFormat);

			bool identical = true;

			IntPtr p = firstBitmap.Scan0;
			byte* buffer = (byte*)p.ToPointer();

			IntPtr p2 = secondBitmap.Scan0;
			byte* buffer2 = (byte*)p2.ToPointer();

			int firstStride = firstBitmap.Stride;
			int secondStride = secondBitmap.Stride;

			// Number of 32-bit words per row, including any stride padding.
			int intSize = Math.Abs(firstStride) >> 2;

			change.FirstY = -1;
			change.LastY = a.Height;

			int* firstBuffer = (int*)buffer;
			int i;

			for (i = 0; i < height; i++)
			{
				int* pBufferLine = (int*)buffer;
				int* pBufferLine2 = (int*)buffer2;

				int* pBufferEnd = pBufferLine + intSize - 1;
				int* pBufferEnd2 = pBufferLine2 + intSize - 1;
				change.FirstX[i] = 0;
				change.LastX[i] = 0;
				int j;
				for (j = 0; j <= pBufferEnd - pBufferLine; j++)
				{
					if (*(pBufferLine + j) != *(pBufferLine2 + j))
					{
						change.FirstX[i] = j;
						firstBuffer = pBufferLine + j;

						// Moves firstBuffer to the last differing word; differences at words 3 and
						// 7 of 10 give FirstX 3 and LastX 7, and a single difference leaves both
						// equal.
						pBufferLine2 = FindLastDifference(pBufferEnd, pBufferEnd2, ref firstBuffer);

						identical = false;
						change.LastX[i] = (int)(firstBuffer - pBufferLine);
						if (change.FirstY == -1)
							change.FirstY = i;
						change.LastY = i;
						break;
					}
				}

				buffer += firstStride;
				buffer2 += secondStride;
			}

			// When nothing differs, FirstY becomes 0 while LastY stays at the height.
			if (change.FirstY == -1)
				change.FirstY = 0;

			a.UnlockBits(firstBitmap);
			b.UnlockBits(secondBitmap);

			return identical;
		}

		/// <summary>
		/// Walks both row ends back in step and stops above firstBuffer, leaving it in place if no
		/// later difference is found.
		/// </summary>
		private static unsafe int* FindLastDifference(int* pBufferEnd, int* pBufferEnd2, ref int* firstBuffer)
		{
			while (pBufferEnd > firstBuffer)
			{
				if (*pBufferEnd != *pBufferEnd2)
				{
					firstBuffer = pBufferEnd;
					break;
				}
				pBufferEnd--;
				pBufferEnd2--;
			}
			return pBufferEnd2;
		}
		#endregion

		bool _singlePass;

		protected int _maxColors;

		/// <summary>
		/// Per-pixel state is held in fields that SecondPass and SlowQuantize share, so one
		/// instance runs only one encode at a time.
		/// </summary>
		private int SourcePixel;
		private unsafe int* pSourcePixel;
		private unsafe int* pAbovePixel;
		private byte pixelValue;
		private byte lastPixel;
		private int PreviousPixel;
	}
}
