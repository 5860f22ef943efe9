using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Gamelogic.Grids;
using UnityEngine;

namespace PelnoNor.WordSearch {

	/// <summary>
	/// Generate a word search puzzle according to the given language (.lex) file.
	/// WSPuzzleInfo is a configuration info object configures how to make a puzzle.
	/// </summary>
	public abstract class WSPuzzle<TPoint> : WSPuzzle where TPoint : IGridPoint<TPoint> , IVectorPoint<TPoint> {
		/// <summary>
		/// Chance that a found word must cover at least two cells no earlier word uses; otherwise
		/// one is enough.
		/// </summary>
		public const float NeedsMoreThan1UnusedCellChance = 0.92f;

		protected WSLex Lex;
		protected List<WSCell> EmptyCells;
		protected IList<TPoint> GridDirections;
		protected float[] lengthWeights;

		public bool IsReady { get; private set; }
		public AbstractUniformGrid<WSCell, TPoint> Grid { get; protected set; }
		public int CellCount { get; private set; }

		protected abstract void InitializeGrid();

		protected virtual void InitializeCells() { }
		protected TPoint RandomGridDirection { get { return GridDirections[Random.Next(0, GridDirections.Count)]; } }

		/// <summary>
		/// True when test holds a placed word, forwards or reversed, or is part of one, so no word
		/// is placed twice or inside another.
		/// </summary>
		public bool Exists(string test) {
			foreach (Word word in Words) {
				if (test.Contains(word.ToString()) ||
				    test.Contains(word.ToReverseString()) ||
				    word.ToString().Contains(test) ||
				    word.ToReverseString().Contains(test)) {

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Create a new grid
		/// </summary>
		public override void Initialize() {
			IsReady = false;
			
			// Create words list
			Words = new List<Word>();
			
			// Create grid
			InitializeGrid();

			// Add cells
			CellCount = 0;
			// Every grid point gets a fresh cell, so CellCount counts block cells too.
			foreach (var point in Grid) {
				Grid[point] = new WSCell(point);
				CellCount++;
			}
			
			// Set cells specifics
			InitializeCells();
		}

		/// <summary>
		/// Create a new puzzle grid with the given info and language.
		/// </summary>
		/// <param name="language">Language code.</param>
		/// <param name="lex">The language file.</param>
		public override void Create(string language, WSLex lex) {
			Language = language;
			Lex = lex;

			// Initialize
			Initialize();
			// Indexed by proposition length, from 0 to MaxWordLength; lengths with no configured
			// weight default to 1, which always keeps them.
			lengthWeights = new float[Info.MaxWordLength + 1];
			for (int i = 0; i < lengthWeights.Length; i++) {
				int index = Info.WordLengthWeights.Keys.IndexOf(i);
				lengthWeights[i] = index >= 0 ? Info.WordLengthWeights.Values[index] : 1f;
			}

			// Korean exception :/
			if (language == "ko") {
				// Korean overrides the configured weights for lengths 2 to 6, so MaxWordLength
				// must be at least 6 for this language.
				lengthWeights[2] = 0.7f;
				lengthWeights[3] = 0.85f;
				lengthWeights[4] = 1f;
				lengthWeights[5] = 1f;
				lengthWeights[6] = 1f;
			}


			// Collect all free cells up
			EmptyCells = new List<WSCell>();
			foreach (var point in Grid) {
				var cell = Grid[point];
				if (!cell.IsBlock)
					EmptyCells.Add(cell);
			}

			// Find words from these cells
			GridDirections = Grid.NeighborDirections.ToList();
			int countDirections = GridDirections.Count;

			int initialEmptyCellsCount = EmptyCells.Count;
			// The loop stops once free cells fall to this floor, e.g. 100 free cells with ratio
			// 0.07 and fixed 5 give 7 + 5 = 12.
			int minEmptyCellCount = Mathf.RoundToInt(initialEmptyCellsCount * Info.MaxEmptyCellsRatio) + Info.FixedMaxEmptyCells;

			// One less letter of maximum length per hundred free cells; 250 cells give 2, so max
			// length drops by 0 or 1 at random.
			int maxLengthReduction = initialEmptyCellsCount / 100;

			int loopCount = 0;
			// The loop also ends after MaxLoopCount tries, so a grid that cannot be filled still
			// finishes.
			do {
				// Take one random gridPoint
				int randEmptyIndex = Random.Next(0, EmptyCells.Count);
				WSCell cell = EmptyCells[randEmptyIndex];
				int directionIndex = Random.Next(0, countDirections);
				// Tries every direction, starting from a random one, until one yields a word.
				for (int i = 0; i < countDirections; i++) {
					var dir = GridDirections[(i + directionIndex) % countDirections];
					if (FindWordForCell(cell, dir, maxLengthReduction)) {
						break;
					}
				}
			} while (loopCount++ < Info.MaxLoopCount && EmptyCells.Count > minEmptyCellCount);

			// Set random letters for empty cells
			foreach (var cell in EmptyCells) {
				// Cells left with no word get filler letters from the same language.
				cell.Letter = lex.RandomLetter;
			}

			// Sort words
			Words.Sort();

			EmptyCells.Clear();
			// Lex is dropped here; calling FindWordForCell after Create would fail.
			Lex = null;

			// Set charset
			IsExtendedCharset = lex.IsExtendedCharset;

			IsReady = true;
		}

		/// <summary>
		/// Grows a path of up to maxLength cells from cell, then shortens it from the end until
		/// some lexicon word fits it; true once a word has been placed.
		/// </summary>
		private bool FindWordForCell(WSCell cell, TPoint direction, int maxReduction) {
			// maxReduction is positive only on grids of 100 or more free cells.
			int maxLength = maxReduction > 0 ? Info.MaxWordLength - Random.Next(0, maxReduction) : Info.MaxWordLength;
			
			Proposition proposition = new Proposition();
			while (cell != null && proposition.Length < maxLength) {
				proposition.AddCell(cell);
				// A bend picks any neighbour not already on the path, so a bent word never crosses
				// itself.
				bool change = Info.AllowBendedWords && Random.NextDouble() < Info.WordCurliness;
				bool avoidUsedCells = Random.NextDouble() < Info.AvoidUsedCellsChance;
				if (change) {
					List<TPoint> possibleDirections = GridDirections.Where(d => {
						WSCell adj = GetAdjacentCell(cell, d);
						return adj != null && !proposition.Cells.Contains(adj) && (!avoidUsedCells || adj.UsedCount == 0);
					}).ToList();
					if (possibleDirections.Count == 0)
						break;
					var choice = Random.Next(0, possibleDirections.Count);
					direction = possibleDirections[choice];
					cell = GetAdjacentCell(cell, direction);
				}
				else {
					cell = GetAdjacentCell(cell, direction);
					if (cell == null || 
					    (avoidUsedCells && cell.UsedCount > 0) ||
					    (Info.AllowBendedWords && proposition.Cells.Contains(cell))) {
						break;
					}
				}
			}
			
			// Lex: from longer to shorter
			while (proposition.EmptyCellsCount > 0) {
				// try to keep some of the bigger propositions, or ignore them entirely.
				float weight = lengthWeights[proposition.Length];
				// Weights below 0.999 drop this length with chance 1 - weight and try one cell
				// shorter.
				if (weight < 0.999f && Random.NextDouble() > weight) {
					proposition.PopCell();
					continue;
				}
				
				// The proposition text is a pattern; presumably '.' marks a cell with no letter
				// yet, which the lexicon treats as a wildcard.
				var list = Lex.FindRandomPattern(proposition.ToString());
				int count = list.Count;
				if (count > 0) {
					int choice = Random.Next(0, count);
					for (int i = 0; i < count; i++) {
						var str = list[(i + choice) % count];
						// try to avoid replacing words with an equal one (that has no empty cells and nothing new)
						int minUnused = (Random.NextDouble() < NeedsMoreThan1UnusedCellChance) ? 2 : 1;
						// Skips words already placed and words that would add too few new cells.
						if (Exists(str) || proposition.UnusedCellsCount < minUnused)
							continue;
						// Writes the letters and updates EmptyCells, then every cell of the word
						// counts one more use.
						proposition.Apply(str, EmptyCells);
						Words.Add(proposition);
						foreach (var c in proposition.Cells) {
							c.UsedCount++;
						}
						return true;
					}
				}
				proposition.PopCell();
			}
			return false;
		}
						
		/// <summary>
		/// Returns the letter composing the given grid point.
		/// </summary>
		/// <param name="point">A point in the grid.</param>
		/// <returns>Letter of corresponding cell.</returns>
		public override char GetLetter(IGridPoint point) {
			return Grid[(TPoint) point].Letter;
		}

		/// <summary>
		/// Returns the grid cell for the specified point.
		/// </summary>
		/// <param name="point">The point in the grid.</param>
		/// <returns>The corresponding cell.</returns>
		public override WSCell GetCell(IGridPoint point) {
			return Grid[(TPoint) point];
		}

		/// <summary>
		/// Null when the neighbour is off the grid or a block cell.
		/// </summary>
		protected override WSCell GetAdjacentCell(WSCell cell, IGridPoint direction) {
			var adjacent = ((TPoint)cell.Point).Translate((TPoint)direction);
			if (Grid.Contains(adjacent)) {
				var adj = Grid[adjacent];
				if (!adj.IsBlock) {
					return adj;
				}
			}
			return null;
		}

		/// <summary>
		/// One letter per grid point in grid iteration order; RestoreLetters reads them back in the
		/// same order.
		/// </summary>
		public string SaveLetters() {
			StringBuilder sb = new StringBuilder();
			foreach (var point in Grid) {
				sb.Append(Grid[point].Letter);
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// letters must hold at least one char per grid point, as made by SaveLetters on a grid of
		/// the same shape.
		/// </summary>
		public void RestoreLetters(string letters) {
			int i = 0;
			foreach (var point in Grid) {
				Grid[point].Letter = letters[i++];
			}
		}
	}
}
