/*
 * Helpers for shuffling lists in place, reading big-endian integers through a BinaryReader and
 * building vectors with one component changed.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PelnoNor.Utils
{
	public static class Extensions
	{
		static readonly System.Random Random = new System.Random();

		/// <summary>Fisher-Yates shuffle in place.</summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				// j runs from 0 to i inclusive, so an element may stay where it is; for i = 3, j
				// is 0, 1, 2 or 3.
				int j = Random.Next(0, i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}

		public static short ReadInt16_BigEndian(this BinaryReader reader)
		{
			// Bytes 0x01 0x02 give 258; near the end of the stream ReadBytes returns fewer bytes
			// and the BinaryPrimitives call then throws.
			return BinaryPrimitives.ReadInt16BigEndian(reader.ReadBytes(2));
		}

		public static int ReadInt32_BigEndian(this BinaryReader reader)
		{
			return BinaryPrimitives.ReadInt32BigEndian(reader.ReadBytes(4));
		}

		public static long ReadInt64_BigEndian(this BinaryReader reader)
		{
			return BinaryPrimitives.ReadInt64BigEndian(reader.ReadBytes(8));
		}

		public static Vector3 AddX(this Vector3 v, float x) { return new Vector3(v.x + x, v.y, v.z); }
		public static Vector3 AddY(this Vector3 v, float y) { return new Vector3(v.x, v.y + y, v.z); }
		public static Vector3 SetZ(this Vector3 v, float z) { return new Vector3(v.x, v.y, z); }

		/// <summary>Component-wise product.</summary>
		public static Vector2 HadamardMul(this Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
	}
}
