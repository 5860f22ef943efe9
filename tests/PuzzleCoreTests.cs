/*
 * Checks the word lexicons, and the puzzles built from them, without the scene. LexiconTests packs
 * each word list with LexiconPacker and requires the shipped .bytes files to match it. It then
 * loads those files with WSLex and compares pattern searches with a regex over the same list.
 * PuzzleTests builds rect puzzles from the English lexicon and flat-hex puzzles from the Spanish
 * one, and checks every word against the list and the grid's neighbours. It then marks words found
 * and round-trips puzzles through the ES2 save and a bit-packed base state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Gamelogic.Grids;
using PelnoNor.WordSearch;
using UnityEngine;
using Xunit;
using ZallaRix.Core.Utils;

public class LexiconTests
{
	public static WSLex Load(string language)
	{
		var path = Path.Combine(AppContext.BaseDirectory, "Resources", "Lexicons", language + ".bytes");
		using var reader = new BinaryReader(File.OpenRead(path));
		return new WSLex(language, reader);
	}

	[Fact]
	public void Lexicons_AreBuiltFromWordLists()
	{
		// WRITE_LEXICONS=1 rewrites src/Resources/Lexicons from tests/Data.
		foreach (var (language, extended) in new[] { ("en", false), ("es", true) })
		{
			var bytes = LexiconPacker.Pack(LexiconPacker.Words(language), extended);
			// The committed copy under src, found relative to this source file; the test fails
			// when it differs byte for byte from a fresh pack.
			var path = Path.Combine(LexiconPacker.Dir(), "..", "src", "Resources", "Lexicons", language + ".bytes");
			if (Environment.GetEnvironmentVariable("WRITE_LEXICONS") == "1")
				File.WriteAllBytes(path, bytes);
			Assert.Equal(bytes, File.ReadAllBytes(path));
		}
	}

	[Theory]
	[InlineData("en", false, ".A.")]
	[InlineData("en", false, "S..P")]
	[InlineData("es", true, ".IÑ.")]
	[InlineData("es", true, "C...")]
	public void FindRandomPattern_FindsTheMatchingWords(string language, bool extended, string pattern)
	{
		var lex = Load(language);
		var regex = new Regex("^" + pattern + "$");
		// The expected answer comes straight from the word list, with each dot in the pattern
		// matching any one letter.
		var expected = LexiconPacker.Words(language).Where(w => regex.IsMatch(w)).OrderBy(w => w).ToList();

		Assert.Equal(extended, lex.IsExtendedCharset);
		// The pattern must match at least two words and fewer than WSLex.MaxWords for the
		// comparison to count.
		Assert.InRange(expected.Count, 2, WSLex.MaxWords - 1);
		Assert.Equal(expected, lex.FindRandomPattern(pattern).OrderBy(w => w));
	}

	[Fact]
	public void BadHeader_IsRefused()
	{
		var bytes = LexiconPacker.Pack(new[] { "CAT" }, false);
		// Changes the header's second byte from R to X; Assert.Throws needs exactly Exception, not
		// a subclass.
		bytes[1] = (byte)'X';
		Assert.Throws<Exception>(() => new WSLex("en", new BinaryReader(new MemoryStream(bytes))));
	}
}

public class PuzzleTests
{
	static readonly Dictionary<string, WSLex> Lexicons = new Dictionary<string, WSLex>
	{
		["en"] = LexiconTests.Load("en"),
		["es"] = LexiconTests.Load("es"),
	};

	static WSPuzzle Make(string kind)
	{
		WSPuzzle puzzle = kind switch
		{
			"rect" => new RectPuzzle(9, 7),
			"rounded" => new FlatHexPuzzle(8, 5, 2),
			"hexagon" => new FlatHexPuzzle(4),
			_ => new FlatHexPuzzle(6, 5, 0),
		};
		// Bent words are allowed on every kind but rect, and only rect uses the English lexicon;
		// the default arm covers "fat".
		puzzle.Info.AllowBendedWords = kind != "rect";
		puzzle.Create(kind == "rect" ? "en" : "es", Lexicons[kind == "rect" ? "en" : "es"]);
		return puzzle;
	}

	static WSPuzzle<TPoint> Check<TPoint>(WSPuzzle<TPoint> puzzle, int cellCount)
		where TPoint : IGridPoint<TPoint>, IVectorPoint<TPoint>
	{
		var words = new HashSet<string>(LexiconPacker.Words(puzzle.Language));
		Assert.Equal(cellCount, puzzle.CellCount);
		Assert.Equal(puzzle.Language == "es", puzzle.IsExtendedCharset);
		Assert.All(puzzle.Grid, p => Assert.True(puzzle.Grid[p].IsBlock || char.IsLetter(puzzle.Grid[p].Letter)));
		Assert.True(puzzle.Words.Count >= 3);
		foreach (var word in puzzle.Words)
		{
			Assert.Contains(word.ToString(), words);
			Assert.Equal(word.ToString(), string.Concat(word.Cells.Select(c => c.Letter)));
			for (int i = 1; i < word.Length; i++)
			{
				var from = (TPoint)word.Cells[i - 1].Point;
				// Neighbouring cells of a word must be neighbours on the grid: some neighbour
				// direction from one cell lands on the next.
				Assert.Contains(puzzle.Grid.NeighborDirections, d => from.Translate(d).Equals((TPoint)word.Cells[i].Point));
			}
		}
		return puzzle;
	}

	// The letters, then each word with its cells and, when asked, its found state and colour.
	static string Dump(WSPuzzle puzzle, bool state)
	{
		var letters = puzzle is RectPuzzle r ? r.SaveLetters() : ((FlatHexPuzzle)puzzle).SaveLetters();
		return puzzle.Language + " " + letters + string.Concat(puzzle.Words.Select(w =>
			" " + w + string.Concat(w.Cells.Select(c => c.Point)) + (state ? w.Found + " " + w.Color : "")));
	}

	[Theory]
	[InlineData("rect", 63)]
	[InlineData("rounded", 38)]
	[InlineData("hexagon", 37)]
	[InlineData("fat", 33)]
	public void Create_FillsTheGridWithLexiconWords(string kind, int cellCount)
	{
		var puzzle = Make(kind);
		if (puzzle is RectPuzzle rect)
			Check(rect, cellCount);
		else
			Check((FlatHexPuzzle)puzzle, cellCount);
	}

	[Fact]
	public void Selection_FindsAndMarksWords()
	{
		var puzzle = (RectPuzzle)Make("rect");
		Assert.False(puzzle.IsCompleted);
		foreach (var word in puzzle.Words.ToList())
		{
			// The direction is the step from the first cell to the second. GetWord by length and
			// GetWord by end cell must give the same cells, and a word one letter short is not
			// valid.
			RectPoint a = (RectPoint)word.FirstCell.Point, b = (RectPoint)word.Cells[1].Point;
			var direction = new RectPoint(b.X - a.X, b.Y - a.Y);
			var bySize = puzzle.GetWord(word.FirstCell, direction, word.Length);
			var byEnd = puzzle.GetWord(word.FirstCell, direction, word.LastCell);
			Assert.Equal(word.Cells, bySize.Cells);
			Assert.Equal(word.Cells, byEnd.Cells);
			Assert.Null(puzzle.IsValid(puzzle.GetWord(word.FirstCell, direction, word.Length - 1)));

			Assert.Same(word, puzzle.IsValid(byEnd));
			puzzle.MarkFound(word, byEnd, Color.white);
			Assert.True(byEnd.Found);
			// Once found, the same cells are no longer valid, so a word cannot be found twice.
			Assert.Null(puzzle.IsValid(bySize));
		}
		Assert.True(puzzle.IsCompleted);
	}

	[Theory]
	[InlineData("rect")]
	[InlineData("rounded")]
	[InlineData("hexagon")]
	public void SaveGame_RoundTrips(string kind)
	{
		var puzzle = Make(kind);
		// Unlike any puzzle's default, so only reading Info back restores it.
		puzzle.Info.WordCurliness = 0.7f;
		// Word 1 is marked with an unusual colour so that both Found and Color have to come back
		// from the file.
		puzzle.MarkFound(puzzle.Words[1], puzzle.Words[1], new Color(0.5f, 0.25f, 1f, 0.75f));
		var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".es2");
		using (var writer = ES2Writer.Create(path))
		{
			puzzle.SaveGame(writer);
			writer.Save();
		}
		using (var reader = ES2Reader.Create(path))
		{
			var restored = WSPuzzle.RestoreSavedGame(reader, puzzle.GetType());
			Assert.Equal(Dump(puzzle, true), Dump(restored, true));
			Assert.Equal(puzzle.Info.WordCurliness, restored.Info.WordCurliness);
			Assert.True(restored.IsExtendedCharset == puzzle.IsExtendedCharset);
		}
		ES2.Delete(path);
	}

	[Theory]
	[InlineData("rect")]
	[InlineData("rounded")]
	[InlineData("hexagon")]
	public void BaseState_RoundTrips(string kind)
	{
		var puzzle = Make(kind);
		var writer = new BitWriter();
		puzzle.SaveBaseState_NoMetadata(writer);
		// The base state holds no found state or colours, so only letters, words and cells are
		// compared.
		var restored = WSPuzzle.LoadFromBaseState_NoMetadata(new BitReader(writer.ToArray()), puzzle.GetType());
		Assert.Equal(Dump(puzzle, false), Dump(restored, false));
	}

	[Fact]
	public void RectPuzzle_ToString_PrintsRows()
	{
		var puzzle = (RectPuzzle)Make("rect");
		var rows = puzzle.ToString().Split(Environment.NewLine);
		// Seven rows split into eight pieces, so the text has seven line breaks; only the first
		// seven pieces are checked, each against one row of nine letters.
		Assert.Equal(8, rows.Length);
		for (int y = 0; y < 7; y++)
			Assert.Equal(string.Concat(Enumerable.Range(0, 9).Select(x => puzzle.GetLetter(new RectPoint(x, y)))), rows[y]);
	}
}
