// Stands in for the format stored procedures of the accounting database. A field with sections
// (rows of COMAPI_AO_Sections for its field code, Section > 0 and Length > 0, in section order) is
// stored unformatted and shown with its sections joined by "-": sections of 4 and 3 give
// "1020300" -> "1020-300". The field code of a table's field comes from the dictionary (the
// table's schema). The file database keeps no server cache, so the cache procedures do nothing.
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Sage.Data.MetaData;

namespace Sage.Data.CRE
{
    /// <summary>
    /// Every public static method here is a procedure that Execute can reach by name. Each takes
    /// the bridge first, then parameters whose names must equal the caller's parameter names once
    /// the "@" is removed.
    /// </summary>
    internal static class FormatProcedures
    {
        /// <summary>
        /// Format inserts this between sections, and unformat removes every occurrence, so a "-" in
        /// the raw text of a sectioned field is stripped as well.
        /// </summary>
        private const string Separator = "-";

        /// <summary>Calls the procedure of that name, passing values by parameter name ("@Text" is text).</summary>
        internal static object Execute(FileDataBridge bridge, string procedure, string[] paramNames, object[] values)
        {
            // The lookup ignores case, so "formattext" reaches FormatText. Only public static
            // members qualify, which keeps FieldCode and SectionLengths out of reach.
            MethodInfo method = typeof(FormatProcedures).GetMethod(procedure, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (method == null)
            {
                throw new StoredProcedureException("Stored procedure " + procedure + " not found");
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            // Slot 0 is always the bridge, so every procedure must declare it first; the caller's
            // names are matched only from slot 1 onward.
            args[0] = bridge;
            for (int i = 1; i < parameters.Length; i++)
            {
                // Each of the caller's names has its leading "@" trimmed and is compared without
                // regard to case, so "@Text" binds to text. When a name appears twice, FindIndex
                // takes the first.
                int index = paramNames == null ? -1 : Array.FindIndex(paramNames,
                    n => string.Equals(n.TrimStart('@'), parameters[i].Name, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    throw new StoredProcedureException("Parameter " + parameters[i].Name + " missing for " + procedure);
                }
                // The value is converted to the declared type, so the string "0" can feed the int
                // section; a value that cannot be converted makes Convert.ChangeType throw before
                // the procedure runs.
                args[i] = Convert.ChangeType(values[index], parameters[i].ParameterType);
            }
            try
            {
                return method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Only section 0 produces the joined value; any other section, and any field with no
        /// section rows, returns the text unchanged. With lengths 4 and 3, "1020300" becomes
        /// "1020-300" and "10203005" becomes "1020-300-5".
        /// </summary>
        public static string FormatTextByCode(FileDataBridge bridge, int fieldCode, int section, string text)
        {
            List<int> lengths = SectionLengths(bridge, fieldCode, null);
            if (lengths.Count == 0 || section != 0)
            {
                return text;
            }
            List<string> parts = new List<string>();
            int position = 0;
            foreach (int length in lengths)
            {
                // The loop stops once the text is used up, so no empty parts are added: with
                // lengths 4 and 3, "10203" gives "1020-3" and "10" gives "10".
                if (position >= text.Length)
                {
                    break;
                }
                int take = Math.Min(length, text.Length - position);
                parts.Add(text.Substring(position, take));
                position += take;
            }
            // Characters past the end of the last section are kept as one extra part rather than
            // dropped.
            if (position < text.Length)
            {
                parts.Add(text.Substring(position));
            }
            return string.Join(Separator, parts.ToArray());
        }

        /// <summary>
        /// This reverses the format by deleting every separator; a field without sections keeps its
        /// text exactly, separators included.
        /// </summary>
        public static string UnformatTextByCode(FileDataBridge bridge, int fieldCode, int section, string text)
        {
            return SectionLengths(bridge, fieldCode, null).Count == 0 ? text : text.Replace(Separator, string.Empty);
        }

        public static string FormatText(FileDataBridge bridge, string tableName, string fieldName, string text)
        {
            // The dictionary field is resolved to its field code, and section 0 is passed so the
            // whole value is formatted.
            return FormatTextByCode(bridge, FieldCode(bridge, tableName, fieldName), 0, text);
        }

        public static string FormatTextWithSection(FileDataBridge bridge, string tableName, string fieldName, string text, int section)
        {
            // The section goes straight to FormatTextByCode, so only 0 formats; any other section
            // returns the text as given.
            return FormatTextByCode(bridge, FieldCode(bridge, tableName, fieldName), section, text);
        }

        public static string UnformatText(FileDataBridge bridge, string tableName, string fieldName, string text)
        {
            return UnformatTextByCode(bridge, FieldCode(bridge, tableName, fieldName), 0, text);
        }

        /// <summary>The part of the unformatted text that falls in the section; "" beyond the text.</summary>
        public static string GetSection(FileDataBridge bridge, string tableName, string fieldName, int section, string text)
        {
            // SectionLengths fills sections alongside lengths, so index i pairs a section number
            // with its length, and position adds up the lengths of the earlier sections. With
            // sections 1 (length 4) and 2 (length 3), section 2 of "1020300" starts at 4 and gives
            // "300", of "10203" gives "3", and of "10" gives "". A section number not in the rows,
            // 0 among them, also gives "".
            List<int> sections = new List<int>();
            List<int> lengths = SectionLengths(bridge, FieldCode(bridge, tableName, fieldName), sections);
            int position = 0;
            for (int i = 0; i < sections.Count; i++)
            {
                if (sections[i] == section)
                {
                    return position >= text.Length ? string.Empty : text.Substring(position, Math.Min(lengths[i], text.Length - position));
                }
                position += lengths[i];
            }
            return string.Empty;
        }

        public static int GetSectionCount(FileDataBridge bridge, string tableName, string fieldName)
        {
            // This counts only rows with a positive section and length; 0 means the field is
            // stored and shown as it is.
            return SectionLengths(bridge, FieldCode(bridge, tableName, fieldName), null).Count;
        }

        /// <summary>
        /// Callable through Execute like the other procedures; both return null.
        /// </summary>
        public static object DelayCacheFlush(FileDataBridge bridge, bool delay)
        {
            return null;
        }

        public static object FlushCache(FileDataBridge bridge)
        {
            return null;
        }

        private static int FieldCode(FileDataBridge bridge, string tableName, string fieldName)
        {
            // CorrespondenceCode is the code the sections table is keyed by; an unknown table or
            // field throws StoredProcedureException instead of producing a code.
            IDataField field = bridge.GetDataField(tableName, fieldName);
            if (field == null)
            {
                throw new StoredProcedureException("Field " + tableName + "." + fieldName + " not found");
            }
            return field.CorrespondenceCode;
        }

        private static List<int> SectionLengths(FileDataBridge bridge, int fieldCode, List<int> sections)
        {
            List<int> lengths = new List<int>();
            // The sections table is read again on every call, so each format, unformat and section
            // query does its own read.
            DataTable table = bridge.ReadTable("COMAPI_AO_Sections");
            // The filter drops rows with section or length 0 and sorts by Section, so the lengths
            // come out in display order. The int field code is concatenated into the filter as a
            // number.
            foreach (DataRow row in table.Select("FieldCode = " + fieldCode + " AND Section > 0 AND Length > 0", "Section"))
            {
                lengths.Add(Convert.ToInt32(row["Length"]));
                if (sections != null)
                {
                    sections.Add(Convert.ToInt32(row["Section"]));
                }
            }
            return lengths;
        }
    }
}
