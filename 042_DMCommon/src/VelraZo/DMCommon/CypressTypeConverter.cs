using System;
using System.Globalization;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Converts index values to and from the document vault's forms: a date is stored as its
    /// OLE automation day number, a boolean as 1 or 0.
    /// </summary>
    public static class CypressTypeConverter
    {
        public static double GetCypressDate(DateTime date)
        {
            return date.ToOADate();
        }

        /// <summary>
        /// The stored number (invariant text) of a date written in the current culture.
        /// </summary>
        public static string GetCypressDate(string formattedDate)
        {
            DateTime date = DateTime.Parse(formattedDate, CultureInfo.CurrentCulture);
            return GetCypressDate(date).ToString(CultureInfo.InvariantCulture);
        }

        public static DateTime GetDateFromCypressDate(double cypressDate)
        {
            return DateTime.FromOADate(cypressDate);
        }

        /// <summary>
        /// The stored date as a short date in the current culture.
        /// </summary>
        public static string GetFormattedDateFromCypressDate(double cypressDate)
        {
            return GetDateFromCypressDate(cypressDate).ToString("d", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 1 for "true" or a non-zero number, else 0.
        /// </summary>
        public static int GetCypressBoolean(string value)
        {
            bool flag;
            double number;
            if (bool.TryParse(value, out flag))
                return flag ? 1 : 0;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number != 0 ? 1 : 0;
        }
    }
}
