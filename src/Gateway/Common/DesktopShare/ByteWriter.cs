/*
 * Collects ints, single bytes and byte arrays in order, and Merge concatenates them into one
 * array; ints take 4 bytes in BitConverter's machine byte order.
 */
using System;
using System.Collections.Generic;


namespace Gateway.Common.DesktopShare
{
	public class ByteWriter
	{
		List<byte[]> list = new List<byte[]>();

		public byte[] Merge()
		{
			int size=0;
			foreach (byte[] b in list) size+=b.Length;
			int i=0;
			byte[] buf = new byte[size];
			foreach (byte[] b in list) 
			{
				System.Buffer.BlockCopy(b,0,buf,i,b.Length);
				i+=b.Length;
			}
			return buf;
		}

		public void Add(int value)
		{
			list.Add(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// The array is stored by reference, so changes made to it before Merge show up in the
		/// output.
		/// </summary>
		public void Add(byte[] value)
		{
			list.Add(value);
		}

		public void Add(byte value)
		{
			byte[] b = new byte[]{value};
			list.Add(b);
		}
	}
}
