// Stands in for I2 Localization: terms from Resources/I2Languages.csv (a Key column, then one column per language code).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private static List<List<string>> _rows;
		private static Dictionary<string, List<string>> _terms;

		public static string CurrentLanguageCode { get; set; } = "en";

		// The term itself when it or its text in the current language is missing.
		public static string GetTermTranslation(string term)
		{
			if (_terms == null)
			{
				_rows = Parse(Resources.Load<TextAsset>("I2Languages").text);
				_terms = new Dictionary<string, List<string>>();
				foreach (List<string> row in _rows)
					_terms[row[0]] = row;
			}
			int column = _rows[0].IndexOf(CurrentLanguageCode);
			return column > 0 && _terms.TryGetValue(term, out List<string> r) && column < r.Count && r[column] != "" ? r[column] : term;
		}

		// Fields split on commas; a quoted field may hold commas, line breaks and doubled quotes.
		private static List<List<string>> Parse(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
						field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						field.Append(text[i++]);
					else
						quoted = false;
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',' || c == '\n')
				{
					row.Add(field.ToString());
					field.Clear();
					if (c == '\n')
					{
						rows.Add(row);
						row = new List<string>();
					}
				}
				else if (c != '\r' && c != '\uFEFF')
					field.Append(c);
			}
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}

	public static class ScriptLocalization
	{
		public static string Word_Search => Get("Word_Search");
		public static string Share_Message => Get("Share_Message");
		public static string New_Game_Confirm => Get("New_Game_Confirm");
		public static string Yes => Get("Yes");
		public static string No => Get("No");

		public static class Format
		{
			public static string Solved_Puzzle_In => Get("Format/Solved_Puzzle_In");
			public static string Seconds => Get("Format/Seconds");
			public static string Share_Score_Message => Get("Format/Share_Score_Message");
		}

		private static string Get(string term)
		{
			return LocalizationManager.GetTermTranslation(term);
		}
	}
}
