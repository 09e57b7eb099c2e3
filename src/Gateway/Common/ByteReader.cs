using System;

namespace Gateway.Common{

    /// <summary>
    /// same as ByteWriter for reading
    /// </summary>
    public class ByteReader
    {
        private byte[] _data;
        /// <summary>
        /// Setting new data restarts reading at the first byte; there is no getter, so the array
        /// can only be replaced.
        /// </summary>
        public byte[] Data
        {
            set
            {
                _data = value;
                pos = 0;
            }
        }
        private int pos = 0; // current position of pointer

        /// <summary>
        /// reads one byte from data
        /// </summary>
        /// <returns></returns>
        public byte ReadByte()
        {
            return _data[pos++];
        }

        /// <summary>
        /// reads a int
        /// </summary>
        /// <returns></returns>
        public int ReadInt()
        {
            // Uses machine byte order, matching ByteWriter.Add(int), and always consumes four
            // bytes.
            int i = BitConverter.ToInt32(_data, pos);
            pos += 4;
            return i;
        }

        /// <summary>
        /// reads a byte[] from data
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] ReadData(int length)
        {
            byte[] d = new byte[length];
            // Throws if fewer than length bytes remain, and the position then stays unchanged.
            System.Buffer.BlockCopy(_data, pos, d, 0, length);
            pos += length;
            return d;
        }
    }
}
