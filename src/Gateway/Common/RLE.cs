using System;

namespace Gateway.Common{

    /// <summary>
    /// Class for a run length encoding on a byte array.
    /// A run of equal bytes is written as the byte twice followed by the number of
    /// extra repeats; single bytes are written as they are.
    /// </summary>
    public class RLE
    {
        /// <summary>
        /// static function to decode a byte array
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public static byte[] Decode(byte[] _data)
        {
            int len = _data.Length;
            if (len == 0)
                return new byte[0];
            // A triple of value, value, count yields at most 2 + 255 = 257 bytes, about 85.7 per
            // input byte, so 86 per byte fits.
            byte[] dataset = new byte[len*86]; // maximum expansion of the input
            int pos = 0;
            byte last = _data[0];
            int i = 1;
            while (i < _data.Length )
            {
                byte c = _data[i++];
                if (last != c)
                {
                    dataset[pos++] = last;
                    if (i == _data.Length)
                    {
                        dataset[pos++] = c;
                    }
                    last = c;
                }
                else
                {
                    // Two equal bytes mark a run and the next byte holds the extra repeats, so
                    // 7,7,1 decodes to 7,7,7.
                    dataset[pos++] = c;
                    dataset[pos++] = c;
                    if (i >= _data.Length)
                        break;
                    c = _data[i++];
                    for (int x = 0; x < c; x++)
                    {
                        dataset[pos++] = last;
                    }
                    if (i < _data.Length)
                    {
                        last = _data[i++];
                        if (i == _data.Length)
                        {
                            dataset[pos++] = last;
                        }
                    }
                }
            }
            // A one-byte input never enters the loop, so it is copied here.
            if (len == 1)
                dataset[pos++] = last;
            byte[] ret = new byte[pos];
            Array.Copy(dataset, ret, pos);
            return ret;
        }

        /// <summary>
        /// static function to encode a byte array
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public static byte[] Encode(byte[] _data)
        {
            // The count is stored in one byte, so one run covers at most 257 equal bytes, written
            // as value, value, 255.
            int MAX_COUNT = 255;
            int len = _data.Length;
            if (len == 0)
                return new byte[0];
            // Example: 7,7,7,8 encodes as 7,7,1,8.
            byte[] dataset = new byte[len*2]; // dubble max
            int pos = 0;
            byte last = _data[0];
            int i = 1;
            while (i < _data.Length )
            {
                byte c = _data[i++];
                int count = 0;
                while (i < _data.Length && last == c && count <= MAX_COUNT)
                {
                    count++;
                    last = c;
                    c = _data[i++];
                }
                // the last byte is left when it differs or when the run is already full
                bool writeLast = i == _data.Length && (last != c || count > MAX_COUNT);
                if (i == _data.Length && last == c && count <= MAX_COUNT)
                    count++;
                if (count > 0)
                {
                    dataset[pos++] = last;
                    dataset[pos++] = last;
                    dataset[pos++] = (byte)(count-1);
                } else {
                    dataset[pos++] = last;
                }
                if (writeLast)
                {
                    dataset[pos++] = c;
                }
                last = c;
            }
            // A single input byte never enters the loop and is written here.
            if (len == 1)
                dataset[pos++] = last;

            byte[] ret = new byte[pos];
            Array.Copy(dataset, ret, pos);
            return ret;
        }
    }
}
