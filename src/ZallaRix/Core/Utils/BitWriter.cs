using System.Collections.Generic;
using System.Text;

namespace ZallaRix.Core.Utils
{
	/// <summary>Packs values of any bit width, most significant bit first.</summary>
	public class BitWriter
	{
		readonly List<byte> _bytes = new List<byte>();
		int _bitCount;

		/// <summary>Writes the low bits of value.</summary>
		public void Write(long value, int bits)
		{
			for (int i = bits - 1; i >= 0; i--)
			{
				if (_bitCount % 8 == 0)
					_bytes.Add(0);
				if (((value >> i) & 1) != 0)
					_bytes[_bytes.Count - 1] |= (byte)(0x80 >> (_bitCount % 8));
				_bitCount++;
			}
		}

		/// <summary>The byte length in lengthBits, then the bytes.</summary>
		public void Write(string text, Encoding encoding, int lengthBits)
		{
			byte[] bytes = encoding.GetBytes(text);
			Write(bytes.Length, lengthBits);
			foreach (byte b in bytes)
				Write(b, 8);
		}

		/// <summary>The bytes written so far, the last one padded with zero bits.</summary>
		public byte[] ToArray() { return _bytes.ToArray(); }
	}
}
