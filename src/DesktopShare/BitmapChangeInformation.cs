using System;

namespace DesktopShare
{
	/// <summary>
	/// The rows and columns that changed between two frames, filled by Quantizer.BitmapsSame
	/// </summary>
	public class BitmapChangeInformation
	{
		// one entry a row, for any height that the ushort frame header can carry
		const int MaxRows = ushort.MaxValue + 1;

		public int FirstY;
		public int LastY;
		public int[] FirstX = new int[MaxRows];
		public int[] LastX = new int[MaxRows];

		/// <summary>
		/// Clears the change data, so that the next frame is coded whole
		/// </summary>
		public void Initialize()
		{
			FirstY = 0;
			LastY = 0;
			Array.Clear(FirstX, 0, FirstX.Length);
			Array.Clear(LastX, 0, LastX.Length);
		}
	}
}
