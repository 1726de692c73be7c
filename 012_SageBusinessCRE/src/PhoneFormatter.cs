using System;
using System.Text;
using System.Globalization;

namespace Sage.Business.CRE
{
	/// <summary>
	/// Summary description for PhoneFormatter.
	/// </summary>
	internal class PhoneFormatter : StringFormatter
	{
		private int _countryCode;
		/// <summary>
		/// Locale identifier compared with the current culture's LCID; under this culture no number
		/// is formatted.
		/// </summary>
		private readonly int Australia = 3081;

		internal PhoneFormatter()
		{
			CultureInfo ci = CultureInfo.CurrentCulture;
			// Captured once; later culture changes on the thread are not seen.
			_countryCode = ci.LCID;
		}

		/// <summary>
		/// Determines if a string should be formatted.
		/// </summary>
		/// <param name="s">Value to be formatted than can be converted to a string.</param>
		/// <returns>True if value should be converted otherwise false.</returns>
		internal override bool ShouldFormat(string s)
		{
			// Counts digits only, as Format does, so separators do not stop the formatting.
			int digits = System.Linq.Enumerable.Count(s, Char.IsDigit);
			return ((digits == 7) || (digits == 10)) && !(_countryCode == Australia);
		}

		/// <summary>
		/// Formats a string passed to it based on the rules of the phone formatter.
		/// </summary>
		/// <param name="phone">phone number to convert in string form.</param>
		/// <returns>Formatted phone number string.</returns>
		internal override string Format(string phone)
		{
			StringBuilder bldr = new StringBuilder();

			// Extract all numbers from the string.
			char[] chars = phone.ToCharArray();
			// Keeps digits only, so "555 1234" would become "5551234".
			foreach (char c in chars)
			{
				if (Char.IsDigit(c))
				{
					bldr.Append(c);
				}
			}

			// Format on specific lengths.
			if (bldr.Length == 7)
			{
				// Contains enough for just first part of phone.
				bldr.Insert(3, "-");
			}
			else if (bldr.Length == 10)
			{
				// Enough for area code also.
				bldr.Insert(6, "-");
				// Inserts run right to left so earlier positions stay valid: 5551234567 gives
				// 555123-4567, then 555)123-4567, then (555)123-4567.
				bldr.Insert(3, ")");
				bldr.Insert(0, "(");
			}
			else
			{
				// The string does not match any valid patterns that
				// can be formatted so I will just return a copy of the 
				// passed in string instead and see what happens.
				bldr = new StringBuilder(phone);
			}

			// Input whose digit count is neither 7 nor 10 comes back as the original string,
			// separators included.
			return bldr.ToString();
		}
	}
}
