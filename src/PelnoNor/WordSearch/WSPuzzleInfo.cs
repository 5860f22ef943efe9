/*
 * Serializable generation settings read by WSPuzzle: bend and used-cell chances, empty-cell
 * targets, word length cap, loop cap and per-length weights.
 */
using PelnoNor.Utils.InspectorDictionaries;

namespace PelnoNor.WordSearch {
	[System.Serializable]
	public sealed class WSPuzzleInfo {
		public bool AllowBendedWords;
		public float WordCurliness;
		public float AvoidUsedCellsChance;

		public float MaxEmptyCellsRatio = 0.07f;
		public int FixedMaxEmptyCells = 5;
		public int MaxWordLength = 12;
		public int MaxLoopCount = 100;

		public IntFloatDictionary WordLengthWeights = new IntFloatDictionary();
	}
}
