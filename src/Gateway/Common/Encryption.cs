/*
 * Derives 16-byte keys from passwords and encrypts with Twofish in CBC mode through a
 * CryptoStream. String calls go from text to UTF-8, then to ciphertext, then to Base64.
 * Encrypt(key, string) also turns that Base64 text into UTF-8 bytes, and Decrypt(key, byte[])
 * reverses this. The clip flag puts the plaintext's 4-byte length in front of it, so decryption
 * can return exactly the original bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography; 
using System.Text;

using Serialization;

namespace Gateway.Common
{
	public static class Encryption
	{
		/// <summary>
		/// Uses PBKDF2 through Rfc2898DeriveBytes with a fixed salt, so the same password always
		/// yields the same 16 bytes.
		/// </summary>
		public static byte[] GetHashKey(string hashKey)
		{
			System.Text.UTF8Encoding encoder = new UTF8Encoding();
			string n= "Er. Pass the salt please";
			byte[] saltBytes = encoder.GetBytes(n);
			Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(hashKey, saltBytes);
			return rfc.GetBytes(16);
		}

		public static byte[] Encrypt(byte[] key, string s)
		{
			string enc = EncryptString(key, s);
			return ToArray(enc);
		}
		public static string Decrypt(byte[] key, byte[] data)
		{
			return DecryptString(key, ToString(data));
		}
		public static byte[] ToArray(string s)
		{
			System.Text.UTF8Encoding encoder = new UTF8Encoding();
			return encoder.GetBytes(s);
		}

		/// <summary>
		/// Keeps only the low 8 bits of each char, so "Hi" gives {72, 105}. ToString2 maps each
		/// byte back to a char from 0 to 255 and trims trailing NULs.
		/// </summary>
		public static byte[] ToArray2(string s)
		{
			if (s.Length ==0) return new byte[0];
			byte[] d = new byte[s.Length];
			int p=0;
			foreach (char c in s) 
			{
				d[p] = (byte)c;
				p++;
			}
			return d;
		}

		public static string ToString2(byte[] s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte d in s) 
			{
				sb.Append(Convert.ToChar(d));
			}
			return sb.ToString().TrimEnd(new char[]{'\0'});
		}

		public static string ToString(byte[] d)
		{
			if (d==null) d = new byte[0];
			System.Text.UTF8Encoding encoder = new UTF8Encoding();
			return encoder.GetString(d, 0, d.Length);
		}

		public static byte[] Decrypt(byte[] key, byte[] data, bool clip) { return Decrypt(key, data, clip, 0); }
		/// <summary>
		/// offset skips that many leading bytes of data. With clip, the first 4 decrypted bytes
		/// give a length, and only that many of the following bytes are returned; anything after
		/// them is dropped.
		/// </summary>
		public static byte[] Decrypt(byte[] key, byte[] data, bool clip, int offset) 
		{ 
			Twofish crypto = new Twofish();
			crypto.CMode = CipherMode.CBC;

			System.Security.Cryptography.ICryptoTransform de = crypto.CreateDecryptor(key, key);
			System.IO.MemoryStream ms2 = new System.IO.MemoryStream();
			CryptoStream cs = new CryptoStream(ms2, de, CryptoStreamMode.Write);
			cs.Write(data, offset, data.Length - offset);
			if (clip)
			{
				cs.FlushFinalBlock();
				ms2.Position =0;
				byte[] bb = new byte[4];
				if (ms2.Read(bb, 0, 4) != 4)
				{

				}
				int length = BitConverter.ToInt32(bb, 0);
				byte[] b = new byte[length];
				ms2.Read(b, 0, b.Length);
				cs.Close();
				return b;
			} else
			{
				cs.Close();
				byte[] bz = ms2.ToArray();
				ms2.Dispose();
				return bz;
			}
		}

		public static string EncryptString(byte[] key, string data)
		{
			if (string.IsNullOrEmpty(data))
				data = "";
			byte[] b = Encrypt(key, ToArray(data), false);
			return Convert.ToBase64String(b);
		}
		/// <summary>
		/// Null or empty input gives an empty string without decrypting; trailing NULs are trimmed
		/// from the decoded text.
		/// </summary>
		public static string DecryptString(byte[] key, string data)
		{
			if (string.IsNullOrEmpty(data)) return string.Empty;
			byte[] b = Convert.FromBase64String(data);
			byte[] p = Decrypt(key, b, false);
			return ToString(p).TrimEnd('\0');
		}

		/// <summary>
		/// With clip, 5 bytes of data become 9 plaintext bytes: the length 5 as 4 bytes, then the
		/// data.
		/// </summary>
		public static byte[] Encrypt(byte[] key, byte[] data, bool clip) 
		{   
			Twofish crypto = new Twofish();
			crypto.CMode = CipherMode.CBC;

			System.Security.Cryptography.ICryptoTransform de = crypto.CreateEncryptor(key, key);
			System.IO.MemoryStream ms2 = new System.IO.MemoryStream();
			CryptoStream cs = new CryptoStream(ms2, de, CryptoStreamMode.Write);
			if (clip)
			{
				byte[] tosend = BitConverter.GetBytes(data.Length);
				cs.Write(tosend, 0, tosend.Length);
			}
			cs.Write(data, 0, data.Length);
			cs.Flush();
			cs.Close();
			byte[] b = ms2.ToArray();
			ms2.Dispose();
			return b;
	
			
		}

	}

}
