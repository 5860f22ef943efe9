/*
 * Loads a binary word list into a trie and answers wildcard pattern queries with random picks. The
 * constructor reads a header whose flag byte selects SimpleHandler or ExtendedHandler.
 * SimpleHandler uses int nodes with letters counted from 'A', and ExtendedHandler uses long nodes
 * that index a stored UTF-8 character table. The chosen handler then reads the rest of the stream,
 * so the reader must be positioned at the header. Each handler keeps nodes in one array and edges
 * in another, with node 0 as the root. FindRandomPattern and RandomLetter delegate to the handler,
 * and both handlers draw from one shared static Random.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelnoNor.Utils;
using Gamelogic;
using UnityEngine;

namespace PelnoNor.WordSearch {

	public class WSLex {
		/// <summary>
		/// Cap on the results of a wildcard search; the '.' branches of Find return as soon as the
		/// list reaches it.
		/// </summary>
		public const int MaxWords = 12;

		public readonly string Language;


		IHandler _handler;

		/// <summary>
		/// The stream is parsed at once, so a malformed header makes the constructor throw.
		/// </summary>
		public WSLex(string language, BinaryReader reader) {
			Language = language;
			Load(reader);
		}

		public bool IsExtendedCharset { get; private set; }

		void Load(BinaryReader reader) {
			// The first three bytes must be 'L', 'R', '-'. The two bytes after them are read and
			// ignored, and the next byte is the charset flag.
			if (reader.ReadByte() != 'L' || reader.ReadByte() != 'R' || reader.ReadByte() != '-') {
				throw new Exception("Invalid WSLEX");
			}
			reader.ReadByte();
			reader.ReadByte();

			// Any nonzero flag byte selects the extended handler.
			IsExtendedCharset = reader.ReadByte() > 0;
			_handler = IsExtendedCharset ? (IHandler) new ExtendedHandler() : new SimpleHandler();
			_handler.Load(reader);
		}

		public List<string> FindRandomPattern(string pattern) {
			return _handler.FindRandomPattern(pattern);
		}

		/// <summary>
		/// Filler letter chosen by the handler; WSPuzzle uses it for cells that no word covers.
		/// </summary>
		public char RandomLetter {
			get { return _handler.GenerateRandomLetter(); }
		}

		#region static members

		/// <summary>
		/// Every random choice in both handlers comes from this single instance.
		/// </summary>
		private static readonly System.Random Random = new System.Random();

		#endregion

		#region subclass

		class SimpleHandler : IHandler {
			/// <summary>
			/// _rands[k] is a shuffled permutation of 0..k-1 for k from 1 to 26, used at load time
			/// to scatter a node's k edges into slots; _rands[0] stays null.
			/// </summary>
			int[][] _rands;

			int[] _edges,
				_nodes;

			/// <summary>
			/// _start is the root index. It is -1 until AddPackedWords finishes and again after
			/// Clear, and -1 makes Find return nothing.
			/// </summary>
			int _numNodes,
				_start = -1;
			
			public SimpleHandler() {
			}

			public void Load(BinaryReader reader) {
				_rands = new int[27][];
				for (int i = 1; i < 27; i++) {
					_rands[i] = new int[i];
					for (int j = 0; j < i; j++) {
						_rands[i][j] = j;
					}
					_rands[i].Shuffle();
				}
				AddPackedWords(reader);
			}


			/// <summary>
			/// Each '.' in the pattern matches any letter and every other character must match
			/// exactly; the returned list may be empty.
			/// </summary>
			public List<string> FindRandomPattern(string pattern) {
				var words = new List<string>();
				Find(_start, pattern, string.Empty, words);
				return words;
			}

			public void Clear() {
				_edges = null;
				_nodes = null;
				_start = -1;
			}

			/// <summary>
			/// Depth-first walk that consumes one pattern character per level while word
			/// accumulates the letters so far. Example with "C.T": the root's 'C' child is followed
			/// with ".T" and "C". The wildcard then tries each child of that node, say 'A', calling
			/// Find with "T" and "CA". If that node has a 'T' child flagged as a word end, "CAT" is
			/// added.
			/// </summary>
			void Find(int node, string pattern, string word, List<string> words) {
				if (node < 0 || string.IsNullOrEmpty(pattern)) {
					return;
				}
				
				if (pattern[0] == '.') {
					int edgeCount = Node.GetEdgeCount(_nodes[node]);
					if (edgeCount == 0) {
						return;
					}

					// A random starting offset wrapped with % edgeCount visits every child exactly
					// once, but in rotated order, so repeated queries surface different words.
					// E.g. with edgeCount 3 and random 2, the positions visited are 2, 0, 1.
					int random = Random.Next(0, edgeCount);
					// On the last pattern character, each word-end child completes a match
					// directly; the recursion below then returns at once because the remaining
					// pattern is empty.
					if (pattern.Length == 1) {
						for (int i = 0; i < edgeCount; i++) {
							int child = GetChildAt(node, (i + random) % edgeCount);
							if (Node.IsWord(_nodes[child])) {
								words.Add(word + Node.GetLetter(_nodes[child]));
								
								// Fix for lengthy lexicians
								if (words.Count >= MaxWords) {
									return;
								}
							}
						}
					}

					for (int i = 0; i < edgeCount; i++) {
						int child = GetChildAt(node, (i + random) % edgeCount);
						Find(child, pattern.Substring(1), word + Node.GetLetter(_nodes[child]), words);
						
						// Fix for lengthy lexicians
						if (words.Count >= MaxWords) {
							return;
						}
					}
				}

				// A literal character follows the single child that matches it and adds the word
				// when this is the last character and that child ends a word.
				int n = GetChild(node, pattern[0]);
				if (n != -1) {
					if (pattern.Length == 1 && Node.IsWord(_nodes[n])) {
						words.Add(word + pattern[0]);
					}
					Find(n, pattern.Substring(1), word + pattern[0], words);
				}
			}


			/// <summary>
			/// Linear scan of the node's edges for a child whose letter equals ch, returning -1
			/// when none matches; edges that point at or past _numNodes are skipped.
			/// </summary>
			int
				GetChild(int node, char ch) {
				int edgeCount = Node.GetEdgeCount(_nodes[node]),
					firstEdgeIndex = Node.GetFirstEdgeIndex(_nodes[node]);

				for (int i = 0; i < edgeCount; i++) {
					int child = Edge.GetNodeIndex(_edges[firstEdgeIndex + i]);
					if (child < _numNodes && Node.GetLetter(_nodes[child]) == ch) {
						return child;
					}
				}
				return -1;
			}

			/// <summary>
			/// position must be below the node's edge count; callers pass (i + random) % edgeCount.
			/// </summary>
			int GetChildAt(int nodeIndex, int position) {
				// no boundary checking
				int firstEdgeIndex = Node.GetFirstEdgeIndex(_nodes[nodeIndex]);
				return Edge.GetNodeIndex(_edges[firstEdgeIndex + position]);
			}

			/// <summary>
			/// Exact lookup of str below node. A child index of 0 (the root) counts as not found,
			/// and a match needs the word flag on the last node.
			/// </summary>
			bool Search(int node, string str) {
				if (node < 0 || string.IsNullOrEmpty(str)) {
					return false;
				}

				int child = GetChild(node, str[0]);
				if (child <= 0) {
					return false;
				}
				return str.Length == 1 ? (child > 0 && Node.IsWord(_nodes[child])) : Search(child, str.Substring(1));
			}

			bool ContainsWord(string word) {
				return Search(_start, word);
			}

			/// <summary>
			/// Stream layout: the node count as 16 bits, the edge count as 32 bits, then for each
			/// node one 16-bit node word followed by its 16-bit edge words, all big-endian.
			/// </summary>
			void AddPackedWords(BinaryReader reader) {
				// The mask reads the count as unsigned, so a value read as -1 becomes 65535.
				_numNodes = reader.ReadInt16_BigEndian() & 0xffff;
				int numEdges = reader.ReadInt32_BigEndian();

				if (_numNodes <= 0 || numEdges <= 0) {
					throw new Exception("WSLEX corrupted: nn=" + _numNodes + ", ne=" + numEdges);
				}
				
				_nodes = new int[_numNodes];
				_edges = new int[numEdges + 1];

				int firstEdgeIndex = 0;

				for (int i = 0; i < _numNodes; i++) {
					_nodes[i] = reader.ReadInt16_BigEndian();
					int edgeCount = Node.GetEdgeCount(_nodes[i]);
					// A node's edges start where the previous node's edges ended, so first edge
					// indexes are running totals of edge counts, stored from bit 13 up. E.g. nodes
					// with 3 and 2 edges get first edge indexes 0 and 3.
					_nodes[i] |= firstEdgeIndex << 13;

					for (int j = 0; j < edgeCount; j++) {
						// Each edge lands in a shuffled slot within its node's own range, so
						// GetChildAt positions follow the _rands permutation rather than the order
						// in the file.
						_edges[firstEdgeIndex + _rands[edgeCount][j]] = reader.ReadInt16_BigEndian();
					}
					firstEdgeIndex += edgeCount;
				}
				_start = 0;
			}
			
			/// <summary>
			/// Uniform over 'A' to 'Z', whatever letters the lexicon actually contains.
			/// </summary>
			public char GenerateRandomLetter() {
				return (char)('A' + Random.Next(0, 26));
			}
			
			// node
			public static class Node {
				public static void
					Print(int n, int nNum) {
					Debug.Log(string.Format("Node #{0} (Edges={1}, FirstEdge={2}, Letter={3}, IsWord={4})", nNum,
					                        GetEdgeCount(n), GetFirstEdgeIndex(n), GetLetter(n), IsWord(n)));
				}

				/// <summary>
				/// Node int layout: bits 0-4 hold the letter offset from 'A', bit 6 the word end,
				/// bits 7-11 the edge count and bits 13 and up the first edge index. E.g. 322 = (2
				/// &lt;&lt; 7) | 0x40 | 2 decodes to 2 edges, a word end and 'C'.
				/// </summary>
				public static int
					GetEdgeCount(int n) {
					return (n >> 7) & 0x1f;
				}

				public static int
					GetFirstEdgeIndex(int n) {
					return (n >> 13) & 0xffffff;
				}

				public static char
					GetLetter(int n) {
					return (char) ('A' + (n & 0x1f));
				}

				public static bool
					IsWord(int n) {
					return ((n >> 6) & 0x1) == 1;
				}

				/// <summary>
				/// These setters OR their field in and never clear it, so each one works only on a
				/// field that is still zero.
				/// </summary>
				public static int
					SetEdgeCount(int n, int count) {
					return n | (count << 7);
				}

				public static int
					SetFirstEdgeIndex(int n, int edge) {
					return n | (edge << 13);
				}

				public static int
					SetLetter(int n, char letter) {
					return n | (letter - 'A');
				}

				public static int
					SetIsWord(int n, bool isWord) {
					return isWord ? n | 0x40 : n;
				}
			}
		}

		/// <summary>
		/// Reads letters from a stored character table. Unlike SimpleHandler, it keeps edges in
		/// file order, and a node can have up to 2047 children.
		/// </summary>
		public class ExtendedHandler : IHandler {
			int[] _edges;
			long[] _nodes;

			int _numNodes,
				_start = -1;

			/// <summary>
			/// Maps a node's 16-bit index to its letter and also supplies the random filler
			/// letters.
			/// </summary>
			char[] _charTable;

			public ExtendedHandler() {
			}

			public void Load(BinaryReader reader) {
				AddPackedWords(reader);
			}
			
			public List<string> FindRandomPattern(string pattern) {
				var words = new List<string>();
				Find(_start, pattern, string.Empty, words);
				return words;
			}
			
			public void Clear() {
				_edges = null;
				_nodes = null;
				_start = -1;
			}
			
			void Find(int node, string pattern, string word, List<string> words) {
				if (node < 0 || string.IsNullOrEmpty(pattern)) {
					return;
				}
				
				if (pattern[0] == '.') {
					int edgeCount = Node.GetEdgeCount(_nodes[node]);
					if (edgeCount == 0) {
						return;
					}
					
					int random = Random.Next(0, edgeCount);
					if (pattern.Length == 1) {
						for (int i = 0; i < edgeCount; i++) {
							int child = GetChildAt(node, (i + random) % edgeCount);
							if (Node.IsWord(_nodes[child])) {
								words.Add(word + GetLetter(_nodes[child]));
								
								// Fix for lengthy lexicians
								if (words.Count >= MaxWords) {
									return;
								}
							}
						}
					}
					
					for (int i = 0; i < edgeCount; i++) {
						int child = GetChildAt(node, (i + random) % edgeCount);
						Find(child, pattern.Substring(1), word + GetLetter(_nodes[child]), words);
						
						// Fix for lengthy lexicians
						if (words.Count >= MaxWords) {
							return;
						}
					}
				}
				
				int n = GetChild(node, pattern[0]);
				if (n != -1) {
					if (pattern.Length == 1 && Node.IsWord(_nodes[n])) {
						words.Add(word + pattern[0]);
					}
					Find(n, pattern.Substring(1), word + pattern[0], words);
				}
			}


			int
				GetChild(int node, char ch) {
				int edgeCount = Node.GetEdgeCount(_nodes[node]),
					firstEdgeIndex = Node.GetFirstEdgeIndex(_nodes[node]);
				
				for (int i = 0; i < edgeCount; i++) {
					int child = Edge.GetNodeIndex(_edges[firstEdgeIndex + i]);
					if (child < _numNodes && GetLetter(_nodes[child]) == ch) {
						return child;
					}
				}
				return -1;
			}
			
			int GetChildAt(int nodeIndex, int position) {
				// no boundary checking
				int firstEdgeIndex = Node.GetFirstEdgeIndex(_nodes[nodeIndex]);
				return Edge.GetNodeIndex(_edges[firstEdgeIndex + position]);
			}
			
			bool Search(int node, string str) {
				if (node < 0 || string.IsNullOrEmpty(str)) {
					return false;
				}
				
				int child = GetChild(node, str[0]);
				if (child <= 0) {
					return false;
				}
				if (str.Length == 1) {
					return child > 0 && Node.IsWord(_nodes[child]);
				}
				return Search(child, str.Substring(1));
			}
			
			bool ContainsWord(string word) {
				return Search(_start, word);
			}
			
			void AddPackedWords(BinaryReader reader) {
				// The length prefix counts bytes, not characters, so multi-byte UTF-8 letters
				// leave fewer table entries than charTableSize.
				short charTableSize = reader.ReadInt16_BigEndian();
				byte[] buffer = reader.ReadBytes(charTableSize);
				string s = System.Text.Encoding.UTF8.GetString(buffer);

				_charTable = s.ToCharArray();
				_numNodes = reader.ReadInt16_BigEndian() & 0xffff;
				int numEdges = reader.ReadInt32_BigEndian();
				
				if (_numNodes <= 0 || numEdges <= 0) {
					throw new Exception("WSLEX corrupted: nn=" + _numNodes + ", ne=" + numEdges);
				}
				
				_nodes = new long[_numNodes];
				_edges = new int[numEdges + 1];
				
				int firstEdgeIndex = 0;
				
				for (int i = 0; i < _numNodes; i++) {
					// Each node is a big-endian 64-bit word. Its first edge index is ORed in at
					// bits 32-55, so those bits must be zero in the stream.
					long node = reader.ReadInt64_BigEndian();
					int edgeCount = Node.GetEdgeCount(node);
					node = Node.SetFirstEdgeIndex(node, firstEdgeIndex);
					_nodes[i] = node;
					
					for (int j = 0; j < edgeCount; j++) {
						// Edge words are 16-bit, and GetNodeIndex masks with 0xffff, so a value
						// read as -2 still means node 65534.
						_edges[firstEdgeIndex + j] = reader.ReadInt16_BigEndian();
					}
					firstEdgeIndex += edgeCount;
				}
				_start = 0;
			}

			/// <summary>
			/// An out-of-range index logs the index and the table length; the array access that
			/// follows then throws IndexOutOfRangeException.
			/// </summary>
			char GetLetter(long node) {
				if (Node.GetCharTableIndex(node) >= _charTable.Length) {
					Debug.Log(Node.GetCharTableIndex(node) + ", len=" + _charTable.Length);
				}
				return _charTable[Node.GetCharTableIndex(node)];
			}

			public char GenerateRandomLetter() {
				return _charTable[Random.Next(0, _charTable.Length)];
			}

			// node
			public static class Node {
				public static void
					Print(long n, int nNum) {
					Debug.Log(string.Format("Node #{0} (Edges={1}, FirstEdge={2}, CharTableIndex={3}, IsWord={4})", nNum,
					                        GetEdgeCount(n), GetFirstEdgeIndex(n), GetCharTableIndex(n), IsWord(n)));
				}

				/// <summary>
				/// Node long layout: bits 0-15 hold the character table index, bit 16 the word end,
				/// bits 17-27 the edge count and bits 32-55 the first edge index.
				/// </summary>
				public static int GetEdgeCount(long n) { return (int) (n >> 17) & 2047; }
				public static int GetFirstEdgeIndex(long n) { return (int) (n >> 32) & 0xffffff; }

				public static int GetCharTableIndex(long n) { return (int) (n & 0xffff); }

				public static bool IsWord(long n) {
					return (n & (1L << 16)) > 0;
				}

				/// <summary>
				/// These setters mask the value to its field width and OR it in without clearing,
				/// so a count of 2048 would be stored as 0.
				/// </summary>
				public static long SetEdgeCount(long n, int count) { return n | ((long)(2047 & count) << 17); }

				public static long SetFirstEdgeIndex(long n, int edge) { return n | ((long)(0xffffff & edge) << 32); }

				public static long SetCharTableIndex(long n, int index) { return n | (index & 0xffff); }

				public static long SetIsWord(long n, bool isWord) {
					return isWord ? n | (1L << 16) : n;
				}
			}
		}

		/// <summary>
		/// An edge is an int whose low 16 bits name the target node; higher bits are ignored.
		/// </summary>
		static class Edge {
			public static int GetNodeIndex(int e) { return e & 0xffff; }
		}

		/// <summary>
		/// Load must run before FindRandomPattern or GenerateRandomLetter can give results.
		/// </summary>
		interface IHandler {
			void Load(BinaryReader reader);

			List<string> FindRandomPattern(string pattern);
			
			char GenerateRandomLetter();
		}

		#endregion
	}
}
