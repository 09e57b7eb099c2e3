// Stand-in: the Twofish cipher that Encryption uses, which no served package provides as such a
// class. The cipher itself is BouncyCastle's TwofishEngine in CBC mode; blocks are padded with
// zeros, and the decryptor hands out every whole block at once.
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace System.Security.Cryptography
{
	public class Twofish
	{
		public CipherMode CMode = CipherMode.CBC;

		public ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
		{
			return new TwofishTransform(true, key, iv);
		}

		public ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
		{
			return new TwofishTransform(false, key, iv);
		}

		class TwofishTransform : ICryptoTransform
		{
			readonly IBlockCipher cipher = new CbcBlockCipher(new TwofishEngine());

			public TwofishTransform(bool encrypt, byte[] key, byte[] iv)
			{
				cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(key), iv, 0, 16));
			}

			public int InputBlockSize { get { return 16; } }
			public int OutputBlockSize { get { return 16; } }
			public bool CanTransformMultipleBlocks { get { return true; } }
			public bool CanReuseTransform { get { return false; } }

			public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
			{
				for (int i = 0; i < count; i += 16)
					cipher.ProcessBlock(input, offset + i, output, outputOffset + i);
				return count;
			}

			public byte[] TransformFinalBlock(byte[] input, int offset, int count)
			{
				byte[] padded = new byte[(count + 15) / 16 * 16];
				Buffer.BlockCopy(input, offset, padded, 0, count);
				TransformBlock(padded, 0, padded.Length, padded, 0);
				return padded;
			}

			public void Dispose()
			{
			}
		}
	}
}
