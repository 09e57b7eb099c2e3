using System;

namespace DesktopShare
{
	/// <summary>
	/// Moves the codes of a scanned line into the scan buffer
	/// </summary>
	public class BitCache : IDisposable
	{
		/// <summary>
		/// Puts line[from..to) into buffer at position and moves position on
		/// </summary>
		public void WriteLine(ref byte[] line, ref byte[] buffer, ref int position, int from, int to)
		{
			int count = to - from;
			System.Buffer.BlockCopy(line, from, buffer, position, count);
			position += count;
		}

		public void Dispose()
		{
		}
	}
}
