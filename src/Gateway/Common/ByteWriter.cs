using System;
using System.Collections.Generic;
using System.Text;

namespace Gateway.Common {

    /// <summary>
    /// Writes bytes and int to a list that can be merged
    /// </summary>
    public class ByteWriter
    {
        private List<byte[]> list = new List<byte[]>(); // contains bytes

        /// <summary>
        /// Merge all list items into one list
        /// </summary>
        /// <returns></returns>
        public byte[] Merge()
        {
            // The total size is found in a first pass so the result is allocated once; an empty
            // writer gives an empty array, and a null item makes this throw.
            int length = 0;
            foreach (byte[] item in list)
            {
                length += item.Length;
            }
            int pos = 0;
            byte[] result = new byte[length];
            foreach (byte[] item in list)
            {
                System.Buffer.BlockCopy(item, 0, result, pos, item.Length);
                pos += item.Length;
            }
            return result;
        }

        /// <summary>
        /// Add a int to the list
        /// </summary>
        /// <param name="value"></param>
        public void Add(int value)
        {
            // Four bytes in machine byte order, as ByteReader.ReadInt expects.
            list.Add(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Add a byte[] to the list
        /// </summary>
        /// <param name="value"></param>
        public void Add(byte[] value)
        {
            // The array is kept by reference, so changing it before Merge changes the output.
            list.Add(value);
        }

        /// <summary>
        /// Add a byte to the list
        /// </summary>
        /// <param name="value"></param>
        public void Add(byte value)
        {
            byte[] b = new byte[1];
            b[0] = value;
            list.Add(b);
        }
    }
}
