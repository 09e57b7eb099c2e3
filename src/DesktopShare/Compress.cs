using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace DesktopShare
{
	/// <summary>
	/// Collects the bytes of a chunk and hands them out deflated
	/// </summary>
	public class Compress
	{
		MemoryStream output;
		DeflaterOutputStream deflater;

		/// <summary>
		/// Bytes written since the last Finalize
		/// </summary>
		public int Written;

		public Compress()
		{
			Start();
		}

		void Start()
		{
			output = new MemoryStream();
			deflater = new DeflaterOutputStream(output);
			deflater.IsStreamOwner = false;
			Written = 0;
		}

		public void Write(byte[] data)
		{
			Write(data, 0, data.Length);
		}

		public void Write(byte[] data, int offset, int count)
		{
			deflater.Write(data, offset, count);
			Written += count;
		}

		public void WriteByte(byte value)
		{
			deflater.WriteByte(value);
			Written++;
		}

		/// <summary>
		/// Returns what was written since the last call as one whole deflated stream and starts the next
		/// </summary>
		public byte[] Finalize()
		{
			deflater.Finish();
			byte[] data = output.ToArray();
			Start();
			return data;
		}
	}
}
