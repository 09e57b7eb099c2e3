using System.Drawing;
using System.Drawing.Imaging;

namespace DesktopShare.Palette
{
	/// <summary>
	/// Quantizes to a fixed palette: the 216 colours of a 6x6x6 cube. Every index stays below
	/// 251, which SecondPass keeps for its codes.
	/// </summary>
	public class PaletteQuantizer : Quantizer
	{
		const int Levels = 6;
		const int Step = 255 / (Levels - 1);

		public PaletteQuantizer() : base(false)
		{
			_maxColors = Levels * Levels * Levels;
			_reds = new int[_maxColors];
			_greens = new int[_maxColors];
			_blues = new int[_maxColors];
			// palette channels are stored 255 higher, so that squares[channel - value] never
			// takes a negative index
			for (int i = 0; i < _maxColors; i++)
			{
				_reds[i] = (i / (Levels * Levels)) * Step + 255;
				_greens[i] = (i / Levels % Levels) * Step + 255;
				_blues[i] = (i % Levels) * Step + 255;
			}
			for (int d = 0; d < squares.Length; d++)
				squares[d] = (d - 255) * (d - 255);
			// each cell of the 64x64x64 cube holds the index nearest to its centre
			for (int r = 0; r < 64; r++)
				for (int g = 0; g < 64; g++)
					for (int b = 0; b < 64; b++)
						colorCube[r + (g << 6) + (b << 12)] = Nearest((r << 2) + 2, (g << 2) + 2, (b << 2) + 2);
		}

		static byte Nearest(int red, int green, int blue)
		{
			int r = (red + Step / 2) / Step;
			int g = (green + Step / 2) / Step;
			int b = (blue + Step / 2) / Step;
			return (byte)(r * Levels * Levels + g * Levels + b);
		}

		protected override byte QuantizePixel(Color32 pixel)
		{
			return Nearest(pixel.Red, pixel.Green, pixel.Blue);
		}

		protected override ColorPalette GetPalette(ColorPalette original)
		{
			for (int i = 0; i < _maxColors; i++)
				original.Entries[i] = Color.FromArgb(_reds[i] - 255, _greens[i] - 255, _blues[i] - 255);
			return original;
		}
	}
}
