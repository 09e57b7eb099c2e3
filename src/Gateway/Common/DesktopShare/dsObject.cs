/*
 * Holds a typed data blob and a palette of colors. The palette serializes to a 4-byte color count
 * followed by three bytes per color (r, g, b). FromStream reads the same layout back and replaces
 * any existing colors.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Gateway.Common.DesktopShare
{

	public class dsObject
	{
		public ObjectType ObjectType;
		public byte[] Data; 
	}

	public class RGB
	{
		public byte r,g,b;
	}

	public class SerializablePalette
	{
		List<RGB> _colors  = new List<RGB>();
		public List<RGB> Colors
		{
			get {return _colors;}
			set {_colors = value;}
		}

		/// <summary>
		/// Two colors give 4 + 6 = 10 bytes.
		/// </summary>
		public byte[] AsArray
		{
			get
			{
				System.IO.MemoryStream s = new System.IO.MemoryStream();
				s.Write(BitConverter.GetBytes(Colors.Count),0,4);
				foreach (RGB c in _colors) 
				{
					s.WriteByte(c.r);
					s.WriteByte(c.g);
					s.WriteByte(c.b);
				}
				s.Position =0;
				byte[] b = new byte[s.Length];
				s.Read(b,0,b.Length);
				return b;
			}
		}

		public void FromStream(System.IO.Stream s)
		{
			_colors.Clear();
			byte[] x = new byte[4];
			s.Read(x,0,x.Length);
			int count = BitConverter.ToInt32(x, 0);
			for (int i=0;i < count;i++)
			{
				RGB c = new RGB();
				c.r = (byte)s.ReadByte();
				c.g = (byte)s.ReadByte();
				c.b = (byte)s.ReadByte();
				_colors.Add(c);
			}
		}
	}
}
