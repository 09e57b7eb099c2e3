namespace Gateway.Common.DesktopShare
{
	/// <summary>
	/// The kinds of data that a dsObject carries: encoded screen chunks and palettes
	/// </summary>
	public enum ObjectType
	{
		Screen,
		Palette
	}
}
