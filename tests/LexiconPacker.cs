// Builds the WSLex binary format WSLex reads from a word list (a trie, node 0 the root).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

public static class LexiconPacker
{
	class Node
	{
		public char Letter;
		public bool IsWord;
		public SortedDictionary<char, Node> Children = new SortedDictionary<char, Node>();
		public int Index;
	}

	/// <summary>
	/// CallerFilePath fills in this source file's path at compile time, so Data and src are found
	/// beside the sources, not beside the build output.
	/// </summary>
	public static string Dir([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

	public static string[] Words(string language) { return File.ReadAllLines(Path.Combine(Dir(), "Data", language + ".txt")); }

	/// <summary>Simple format: letters A-Z; extended: a UTF-8 table of every letter used.</summary>
	public static byte[] Pack(IEnumerable<string> words, bool extended)
	{
		var root = new Node();
		foreach (var word in words)
		{
			var node = root;
			foreach (char c in word)
			{
				if (!node.Children.TryGetValue(c, out var child))
					node.Children[c] = child = new Node { Letter = c };
				node = child;
			}
			node.IsWord = true;
		}

		// Breadth first, so the root gets index 0.
		var nodes = new List<Node> { root };
		for (int i = 0; i < nodes.Count; i++)
			foreach (var child in nodes[i].Children.Values)
			{
				child.Index = nodes.Count;
				nodes.Add(child);
			}

		string table = new string(nodes.Skip(1).Select(n => n.Letter).Distinct().OrderBy(c => c).ToArray());
		var stream = new MemoryStream();
		void Put(long value, int bytes)
		{
			// Big-endian: the highest of the given bytes comes first, so Put(300, 2) writes 1 and
			// then 44.
			for (int i = bytes - 1; i >= 0; i--)
				stream.WriteByte((byte)(value >> (8 * i)));
		}

		stream.Write(new byte[] { (byte)'L', (byte)'R', (byte)'-', 0, 0, (byte)(extended ? 1 : 0) });
		if (extended)
		{
			var tableBytes = Encoding.UTF8.GetBytes(table);
			Put(tableBytes.Length, 2);
			stream.Write(tableBytes);
		}
		Put(nodes.Count, 2);
		Put(nodes.Count - 1, 4);
		foreach (var node in nodes)
		{
			// Extended nodes take eight bytes: letter index in bits 0-15, word end at bit 16,
			// child count from bit 17. Simple nodes take two: letter minus 'A' in bits 0-5, word
			// end at bit 6, child count from bit 7. A word-ending C with 2 children gives 2 + 64 +
			// 256 = 322.
			if (extended)
				Put(Math.Max(0, table.IndexOf(node.Letter)) | (node.IsWord ? 1L << 16 : 0) | ((long)node.Children.Count << 17), 8);
			else
				Put(Math.Max(0, node.Letter - 'A') | (node.IsWord ? 1 << 6 : 0) | (node.Children.Count << 7), 2);
			foreach (var child in node.Children.Values)
				Put(child.Index, 2);
		}
		return stream.ToArray();
	}
}
