using System;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Gateway.Common.DesktopShare
{
	/// <summary>
	/// A doubled byte is followed by a count of further copies. AAAA encodes as A A 2, AA as A A 0,
	/// and a lone byte as itself.
	/// </summary>
	public class RLE
	{

		public static byte[] Decode(byte[] _data)
		{

			int len = _data.Length;
			if (len == 0)
				return new byte[0];
			// a run of three encoded bytes expands to at most 257 bytes
			byte[] _buffer = new byte[len*86];
			int pos =0;
			byte last = _data[0];

			int cch =1;

			// Each pass takes one literal or one three-byte run. The final byte is written inside
			// the loop because it never becomes last.
			while (cch<_data.Length)
			{
				byte cur = _data[cch++];
		
				if (last == cur)
				{
					_buffer[pos++] = cur;
					_buffer[pos++] = cur;
					int count = _data[cch++];
					for (int j =0; j< count; j++)
					{
						_buffer[pos++] = cur;
					}
					if (cch < _data.Length)
					{
						cur = _data[cch++];
						if (cch == _data.Length)
						{
							_buffer[pos++] = cur;
						}
					}



				}else
				{
					_buffer[pos++] = last;
					if (cch == _data.Length)
					{
						_buffer[pos++] = cur;
					}
				}
				last = cur;
			}
			// A one-byte input never enters the loop.
			if (len == 1)
				_buffer[pos++] = last;
			byte[] d = new byte[pos];
			Array.Copy(_buffer, d, pos);
			return d;

		}

		public static byte[] Encode(byte[] _data)
		{
			// when a run is just 3 bytes long, RLE actually grows the data,
			// so make sure the buffer is long enough to handle that.

	
			int MAX_RUN = 255;

			int len = _data.Length;
			if (len == 0)
				return new byte[0];
			byte[] _buffer = new byte[len*2];
			int pos =0;

			byte last = _data[0];

			int cch = 1;

			while (cch < _data.Length)
			{
				byte cur = _data[cch++];
				int count = 0;
				// Count reaches at most 256, so count-1 still fits in a byte.
				while ((cch < _data.Length) && (last == cur) && (count <= MAX_RUN))
				{
					count++;
					last = cur;
					cur = _data[cch++];
				}

				// the last byte is left when it differs or when the run is already full
				bool writeLast = cch == _data.Length && (last != cur || count > MAX_RUN);
				if (cch == _data.Length && last == cur && count <= MAX_RUN)
				{
					count++;
				}
				if (count > 0)
				{
					_buffer[pos++] = last;
					_buffer[pos++] = last;
					// A run of n equal bytes has count n-1. The pair covers two of them, so n-2 is
					// stored.
					_buffer[pos++] = (byte)(count-1);
				}else
				{
					_buffer[pos++] = last;
				}
		
				if (writeLast)
				{
					_buffer[pos++] = cur;
				}
				last = cur;
			}
			// A one-byte input never enters the loop.
			if (len == 1)
				_buffer[pos++] = last;
		
			byte[] d =  new byte[pos];
			Array.Copy(_buffer,d, pos);
			return d;
		}
	}
}
