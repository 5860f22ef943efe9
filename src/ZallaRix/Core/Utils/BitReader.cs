/*
 * Reads values of any bit width from a byte array, most significant bit first, keeping one running
 * bit position across calls.
 */
using System.Text;

namespace ZallaRix.Core.Utils
{
	/// <summary>Reads what BitWriter wrote, in the same order and widths.</summary>
	public class BitReader
	{
		readonly byte[] _bytes;
		int _position;

		public BitReader(byte[] bytes) { _bytes = bytes; }

		public ulong Read(int bits)
		{
			ulong value = 0;
			// Bit position 10 reads byte 1 shifted right by 7 - 2 = 5.
			for (int i = 0; i < bits; i++, _position++)
				value = (value << 1) | (ulong)((_bytes[_position / 8] >> (7 - _position % 8)) & 1);
			return value;
		}

		public string ReadString(Encoding encoding, int lengthBits)
		{
			// The byte count comes first, then that many 8-bit values.
			var bytes = new byte[Read(lengthBits)];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = (byte)Read(8);
			return encoding.GetString(bytes);
		}
	}
}
