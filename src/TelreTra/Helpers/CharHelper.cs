/*
 * Folds accented Latin letters to plain ones a word at a time, using two lookup tables: a
 * whole-word table that is checked first and a per-letter map for all other words. FoldAccents
 * splits on single spaces, rewrites each word and joins the words back, so the spacing of the text
 * is kept.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TelreTra.Helpers
{
	public static class CharHelper
	{
		/// <summary>
		/// Maps each accented letter to its plain form; letters missing from it, such as 'Ç', pass
		/// through unchanged.
		/// </summary>
		private static readonly Dictionary<char, char> dictionary = new Dictionary<char, char>
		{
			{ 'Á', 'A' },
			{ 'á', 'a' },
			{ 'É', 'E' },
			{ 'é', 'e' },
			{ 'Í', 'I' },
			{ 'í', 'i' },
			{ 'Ö', 'O' },
			{ 'ö', 'o' },
			{ 'Ó', 'O' },
			{ 'ó', 'o' },
			{ 'Ü', 'U' },
			{ 'ü', 'u' },
			{ 'Ú', 'U' },
			{ 'ú', 'u' },
			{ 'Ñ', 'N' },
			{ 'ñ', 'n' },
			{ 'À', 'A' },
			{ 'à', 'a' },
			{ 'È', 'E' },
			{ 'è', 'e' },
			{ 'Ì', 'I' },
			{ 'ì', 'i' },
			{ 'Ò', 'O' },
			{ 'ò', 'o' },
			{ 'Ù', 'U' },
			{ 'ù', 'u' },
			{ 'Ä', 'A' },
			{ 'ä', 'a' },
			{ 'Ë', 'E' },
			{ 'ë', 'e' },
			{ 'Ï', 'I' },
			{ 'ï', 'i' },

			{ 'Â', 'A' },
			{ 'â', 'a' },
			{ 'Ê', 'E' },
			{ 'ê', 'e' },
			{ 'Î', 'I' },
			{ 'î', 'i' },
			{ 'Ô', 'O' },
			{ 'ô', 'o' },
			{ 'Û', 'U' },
			{ 'û', 'u' },
			{ 'ß', 's' }

		};
		/// <summary>
		/// Keys are upper case because FoldAccents looks up the upper-cased word; a hit returns the
		/// value as written, so "niño" comes back as "NIÑO" with its Ñ kept.
		/// </summary>
		private static readonly Dictionary<string, string> specialDictionary = new Dictionary<string, string>
		{
			{ "OÑNACHE", "ÓÑNACHE" },
			{ "OÑACHE", "ÓÑACHE" },
			{ "O?NACHE", "Ó?NACHE" },
			{ "O?ACHE", "Ó?ACHE" },
			{ "OYNACHE", "ÓYNACHE" },
			{ "OYACHE", "ÓYACHE" },
			{ "ONACHE", "ÓNACHE" },
			{ "OACHE", "ÓACHE" },
			{ "AÑO", "AÑO" },
			{ "NIÑO", "NIÑO" }
		};

		/// <summary>
		/// Folds the accented letters of a text to plain letters, word by word; a word found in the
		/// special dictionary (compared in upper case) is replaced by its entry instead.
		/// </summary>
		public static string FoldAccents(string text)
		{
			if (text == null)
				return null;

			// Splitting on single spaces turns a run of spaces into empty words, and the join puts
			// the spaces back.
			var words = text.Split(' ');
			for (int i = 0; i < words.Length; i++)
			{
				if (specialDictionary.TryGetValue(words[i].ToUpperInvariant(), out var special))
				{
					words[i] = special;
					continue;
				}

				var letters = words[i].ToCharArray();
				for (int j = 0; j < letters.Length; j++)
					if (dictionary.TryGetValue(letters[j], out var plain))
						letters[j] = plain;
				words[i] = new string(letters);
			}

			return string.Join(" ", words);
		}
	}
}
