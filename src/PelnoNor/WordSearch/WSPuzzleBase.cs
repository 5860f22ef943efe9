/*
 * Defines the shared core of a word-search puzzle: the word list, puzzle info, language and
 * completion state, while subclasses supply cell lookup, adjacency and serialization. Words are
 * built by walking from a cell through GetAdjacentCell, matched against the word list by text, and
 * swapped in place when found. There are two save paths: an ES2 save that writes Info and then
 * subclass state, and a bit-packed base state that writes Language and then subclass base state.
 * Both loaders create the puzzle through Activator, so each concrete type needs a parameterless
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Gamelogic.Grids;
using ZallaRix.Core.Utils;
using UnityEngine;

namespace PelnoNor.WordSearch
{
	public abstract class WSPuzzle
	{
		protected static readonly System.Random Random = new System.Random();

		protected WSPuzzle() : this(new WSPuzzleInfo())
		{
		}

		protected WSPuzzle(WSPuzzleInfo info)
		{
			Info = info;
		}

		public abstract WSCell GetCell(IGridPoint point);
		public abstract char GetLetter(IGridPoint point);
		public abstract void Create(string language, WSLex lex);
		public abstract void Initialize();
		protected abstract void DoSaveBaseState(BitWriter writer);
		protected abstract void DoLoadBaseState(BitReader reader);
		protected abstract void DoSaveState(ES2Writer writer);
		protected abstract void DoLoadState(ES2Reader reader);
		protected abstract WSCell GetAdjacentCell(WSCell cell, IGridPoint direction);

		public WSPuzzleInfo Info;
		public List<Word> Words { get; protected set; }
		public string Language;
		public bool IsExtendedCharset { get; protected set; }

		private bool _isCompleted;

		/// <summary>
		/// Caches only a true result, so once every word is found it never rescans; Words must be
		/// set before the first read.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				if (!_isCompleted)
				{
					_isCompleted = Words.All(word => word.Found);
				}

				return _isCompleted;
			}
		}

		/// <summary>
		/// Always includes the start cell; a null direction yields one cell, otherwise it stops at
		/// the grid edge or at size cells (size 0 still gives one).
		/// </summary>
		public Word GetWord(WSCell cell, IGridPoint direction, int size)
		{
			var word = new Word();
			do
			{
				word.AddCell(cell);
				if (direction == null)
				{
					break;
				}

				cell = GetAdjacentCell(cell, direction);
			} while (cell != null && word.Length < size);

			return word;
		}

		/// <summary>
		/// Includes toCell; if toCell is not on this line, the walk continues to the grid edge.
		/// </summary>
		public Word GetWord(WSCell cell, IGridPoint direction, WSCell toCell)
		{
			Word word = new Word();
			for (; cell != null; cell = GetAdjacentCell(cell, direction))
			{
				word.AddCell(cell);
				if (direction == null || cell == toCell)
				{
					break;
				}
			}

			return word;
		}

		/// <summary>
		/// Matches by text, returning the first unfound word with equal letters, or null.
		/// </summary>
		public Word IsValid(Word testWord)
		{
			return Words.FirstOrDefault(word => !word.Found && word.ToString() == testWord.ToString());
		}

		/// <summary>
		/// Keeps list order by putting found at word's index; word must be in Words, since an index
		/// of -1 makes RemoveAt throw.
		/// </summary>
		public void MarkFound(Word word, Word found, Color color)
		{
			found.SetFound(color);
			var index = Words.IndexOf(word);
			Words.RemoveAt(index);
			Words.Insert(index, found);
		}

		public void SaveGame(ES2Writer writer)
		{
			writer.Write(Info);
			DoSaveState(writer);
		}

		public static WSPuzzle RestoreSavedGame(ES2Reader reader, Type puzzleType)
		{
			var puzzle = (WSPuzzle)Activator.CreateInstance(puzzleType);
			puzzle.Info = reader.Read<WSPuzzleInfo>();
			puzzle.DoLoadState(reader);
			return puzzle;
		}

		public void SaveBaseState_NoMetadata(BitWriter writer)
		{
			writer.Write(Language, Encoding.UTF8, 16);
			DoSaveBaseState(writer);
		}

		public static WSPuzzle LoadFromBaseState_NoMetadata(BitReader reader, Type puzzleType)
		{
			var puzzle = (WSPuzzle)Activator.CreateInstance(puzzleType);
			// Initialize runs before any data is read, and the reads follow the same order as
			// SaveBaseState_NoMetadata: Language first, then subclass state.
			puzzle.Initialize();
			puzzle.Language = reader.ReadString(Encoding.UTF8, 16);

			puzzle.DoLoadBaseState(reader);
			return puzzle;
		}
	}
}
