namespace DesktopShare
{
	/// <summary>
	/// Hands out one deflated chunk of an encoded frame and its size before deflating
	/// </summary>
	public delegate void ScreenReadyDelegate(byte[] data, int size);

	/// <summary>
	/// Asks for the index of the frame being encoded
	/// </summary>
	public delegate ushort FrameCountHandler();
}
