using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OMN3Cross;

namespace TelreTra.Helpers
{
	public static class CharHelper
	{
		/// <summary>
		/// Maps accented Latin letters to plain ASCII letters and keeps the case; 'ß' becomes the
		/// single character 's', not "ss".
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
		/// Whole-word substitutions that put an accent back or keep it; the AÑO and NIÑO entries
		/// map each word to itself.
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

	}
}
