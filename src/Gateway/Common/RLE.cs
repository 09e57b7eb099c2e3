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
            int ii = _data.Length;
            if (ii == 0)
                return new byte[0];
            byte[] dataset = new byte[ii*86]; // maximum expansion of the input
            int li = 0;
            byte lc = _data[0];
            int i = 1;
            while (i < _data.Length )
            {
                byte c = _data[i++];
                if (lc != c)
                {
                    dataset[li++] = lc;
                    if (i == _data.Length)
                    {
                        dataset[li++] = c;
                    }
                    lc = c;
                }
                else
                {
                    dataset[li++] = c;
                    dataset[li++] = c;
                    if (i >= _data.Length)
                        break;
                    c = _data[i++];
                    for (int x = 0; x < c; x++)
                    {
                        dataset[li++] = lc;
                    }
                    if (i < _data.Length)
                    {
                        lc = _data[i++];
                        if (i == _data.Length)
                        {
                            dataset[li++] = lc;
                        }
                    }
                }
            }
            if (ii == 1)
                dataset[li++] = lc;
            byte[] ret = new byte[li];
            Array.Copy(dataset, ret, li);
            return ret;
        }

        /// <summary>
        /// static function to encode a byte array
        /// </summary>
        /// <param name="_data"></param>
        /// <returns></returns>
        public static byte[] Encode(byte[] _data)
        {
            int MAX_COUNT = 255;
            int ii = _data.Length;
            if (ii == 0)
                return new byte[0];
            byte[] dataset = new byte[ii*2]; // dubble max
            int li = 0;
            byte lc = _data[0];
            int i = 1;
            while (i < _data.Length )
            {
                byte c = _data[i++];
                int count = 0;
                while (i < _data.Length && lc == c && count <= MAX_COUNT)
                {
                    count++;
                    lc = c;
                    c = _data[i++];
                }
                // the last byte is left when it differs or when the run is already full
                bool writeLast = i == _data.Length && (lc != c || count > MAX_COUNT);
                if (i == _data.Length && lc == c && count <= MAX_COUNT)
                    count++;
                if (count > 0)
                {
                    dataset[li++] = lc;
                    dataset[li++] = lc;
                    dataset[li++] = (byte)(count-1);
                } else {
                    dataset[li++] = lc;
                }
                if (writeLast)
                {
                    dataset[li++] = c;
                }
                lc = c;
            }
            if (ii == 1)
                dataset[li++] = lc;

            byte[] ret = new byte[li];
            Array.Copy(dataset, ret, li);
            return ret;
        }
    }
}
