/*
 * Rebuilds length-prefixed messages from byte chunks that may be split anywhere. Add queues a
 * chunk and runs Process, which reads a 4-byte size in BitConverter's machine byte order and waits
 * until that many bytes are buffered. Fill then copies the payload out, and OnDataArrived is
 * raised once per message. Size and readSize persist between calls, so a header and its payload
 * may arrive through separate Add calls.
 */
using System;
using System.Collections.Generic;

namespace Gateway.Common
{
	public delegate void DataArrivedHandler(byte[] b);

	public class DataReceiver
	{
		/// <summary>
		/// Unread chunks in arrival order; pos is the read offset into chunks[0], and
		/// TotalChunkSize counts all bytes not yet consumed.
		/// </summary>
		List<byte[]> chunks =  new List<byte[]>();
		
		int pos = 0;

		bool readSize = false;

		int Size = 0;

		public event DataArrivedHandler OnDataArrived;

		int TotalChunkSize = 0;

		public int Add(byte[] data)
		{
			chunks.Add(data);
			TotalChunkSize += data.Length;
			return Process();
		}

		byte ReadNextByte()
		{
			if (chunks.Count == 0) return 0;
			if (pos > chunks[0].Length - 1) return 0;
			byte b = chunks[0][pos];
			pos++;
			if (pos >= chunks[0].Length)
			{
				pos =0;
				chunks.RemoveAt(0);
			}
			TotalChunkSize--;
			return b;
		}

		/// <summary>
		/// Needs TotalChunkSize &gt;= Size. For example, chunks of 3 and 5 bytes with pos 1 and
		/// Size 4: it copies 2 bytes, drops the first chunk, copies 2 more and leaves pos at 2.
		/// </summary>
		byte[] Fill()
		{
			int a = Size;
			int i = 0;
			byte[] d = new byte[Size];

			while (a > 0)
			{
				if (a >= chunks[0].Length - pos)
				{
					System.Buffer.BlockCopy(chunks[0], pos, d, i, chunks[0].Length-pos);
					i += chunks[0].Length - pos;
					a -= chunks[0].Length - pos;
					pos = 0;
					chunks.RemoveAt(0);
				} else
				{
					System.Buffer.BlockCopy(chunks[0], pos, d, i, a);
					pos += a;
					i+= a;
					a =0;
				}
			}
			TotalChunkSize -= d.Length;
			return d;
		}

		int Process()
		{
			int bytesReadThisCycle = 0;
			if (chunks.Count == 0) return bytesReadThisCycle;

			while (true)
			{
				if (!readSize)
				{
					//try to read size
					if (TotalChunkSize < 4)
					{
						return bytesReadThisCycle;
					}

					byte[] s = new byte[4];
					s[0] = ReadNextByte();
					s[1] = ReadNextByte();
					s[2] = ReadNextByte();
					s[3] = ReadNextByte();

					Size = BitConverter.ToInt32(s,0);
					bytesReadThisCycle = Size;
					readSize = true;
				}
				if (readSize)
				{
					//try to read data
					if (TotalChunkSize < Size)
					{
						return bytesReadThisCycle;
					}
					readSize = false;
					byte[] d = Fill();
					if (OnDataArrived !=null)
					{
					    OnDataArrived(d);
					}

					bytesReadThisCycle = 2;
				}
			}
			
		}

	}
}
