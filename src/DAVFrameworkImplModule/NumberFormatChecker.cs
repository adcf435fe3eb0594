using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls.Primitives;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Checks decimal input against the current culture's separator and caches one compiled regex
    /// per pattern string.
    /// </summary>
    public class NumberFormatChecker
    {
		#region Static Fields

		private static Dictionary<string, Regex> formatCache = new Dictionary<string, Regex>();

		#endregion Static Fields

		#region Methods

		/// <summary>
		/// Prüft einen String, ob er einer Zahl mit der maximalen
		/// Anzahl Nachkommastellen entspricht.
		/// </summary>
		/// <param name="input"> Eingabestring. </param>
		/// <param name="decimalPlaces"> Anzahl Nachkommastellen. </param>
		/// <returns> true wenn, der String der Zahl entspricht, sonst false. </returns>
		public static bool CheckNumberFormat(string input, int decimalPlaces)
		{
			var format = GetRegex(decimalPlaces);

			// The cache is a plain Dictionary shared by all callers, so both the lookup and the
			// insert must stay inside the lock.
			lock (formatCache)
			{
				// The key is the pattern text, not decimalPlaces, because the separator in the
				// pattern depends on the current culture.
				if (!formatCache.ContainsKey(format))
				{
					formatCache[format] = new Regex(format, RegexOptions.Compiled);
				}

				// Null or empty input is always rejected, even though the pattern allows a bare
				// separator with digits.
				return !string.IsNullOrEmpty(input) && formatCache[format].IsMatch(input);
			}
		}

		/// <summary>
		/// Ermittelt einen regulären Ausdruck der den gewünschten
		/// Zahlentypen (Fließkommazahl oder Ganzzahl) mit maximal
		/// <paramref name="decimalPlaces"/> Nachkommastellen entspricht.
		/// </summary>
		/// <param name="decimalPlaces"> Anzahl Nachkommastellen. </param>
		/// <returns> Ausdruck. </returns>
		private static string GetRegex(int decimalPlaces)
		{
			string result;

			// With 2 places and "," the pattern is
			// ^((-?)([0-9]*,[0-9][0-9]?)|((-[1-9][0-9]*)|[0-9]+))$, so "1,5", ",25" and "-3" match
			// but "1,234" does not.
			if (decimalPlaces != 0)
			{
				// The separator is escaped because "." would otherwise match any character.
				var decimalSeparator = Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				result = @"^((-?)([0-9]*" + decimalSeparator + @"[0-9]";

				if (decimalPlaces > 1)
				{
					for (var i = 1;
						 i < decimalPlaces;
						 i++)
					{
						result += "[0-9]?";
					}
				}

				result += @")|((-[1-9][0-9]*)|[0-9]+))$";
			}
			else
			{
				// Zero places allows integers only, including a leading minus sign.
				result = "^((-?)[0-9]+)$";
			}

			return result;
		}

		#endregion Methods

		/// <summary>
		/// Ersetzt alle "," und "." im String durch das aktuelle DecimalSeperator.
		/// </summary>
		/// <param name="input"> Eingabestring. </param>
		/// <returns> Ausgabestring. </returns>
		public static string ReplaceDecimalSeparator(string input)
		{
			var result = input;
			if (!string.IsNullOrEmpty(input))
			{
				var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				// Both '.' and ',' are replaced (the '|' inside the class is matched literally
				// too); thousands separators are also replaced, so "1.000,5" would end up with two
				// separators.
				result = Regex.Replace(input, @"[\.|,]", decimalSeparator);
			}
			return result;
		}
	}
}
