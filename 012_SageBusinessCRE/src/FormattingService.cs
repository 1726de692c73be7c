#region Namespace references
using System;
using System.Data;

using Sage.Messaging;
using VelraZo.Services;
using Sage.Data.CRE;
using Sage.Data.AOF;
using Sage.Data.MetaData;
#endregion

namespace Sage.Business.CRE
{
	#region FormatterImpl Class
	/// <summary>
	/// FormatterImpl holds all the logic related to formatting/unformatting a field value.
	/// </summary>
	internal sealed class FormatterImpl : StoredProcBase, IDisposable
	{
		#region Private attributes

		/// <summary>
		/// Shared by every FormatterImpl instance and created lazily on first phone format, so the
		/// culture read in its constructor is the one current at that first use.
		/// </summary>
		private static PhoneFormatter _phoneFormatter;
		private FormatReaderWriter _reader;

		#endregion

		#region constructors

		/// <summary>
		/// Creates a stored proc for manipulating Data Field and Stored Proc instances.
		/// </summary>
		/// <param name="manager">Current Connection Manager.</param>
		/// <param name="reader">Format reader/Writer object.</param>
		internal FormatterImpl(ConnectionManager manager, FormatReaderWriter reader)
			: base(manager)
		{
			// May be null; FormatChoice then leaves choice values unchanged. This instance owns
			// the reader and disposes it.
			_reader = reader;
		}

		#endregion

		#region internal methods

		/// <summary>
		/// Formats a piece of text based on the information conveyed by the table and field name.
		/// </summary>
		/// <param name="tableName">Name of table that has field that is to be formatted.</param>
		/// <param name="fieldName">Name of field to format on.</param>
		/// <param name="text">Text to format.</param>
		/// <returns>Formatted string by a set of business rules.</returns>
		internal string FormatText(string tableName, string fieldName, string text, int sectionNumber)
		{
			string formattedValue = text;

			// An unknown table or field yields null, and the original text is returned untrimmed
			// and unchecked.
			IDataField dataField = GetMetaField(tableName, fieldName);
			if (dataField != null)
			{
				// Remove trailing spaces
				string sTrimmedText = TrimText(dataField, text);

				// Determine type of field this is.
				if ((dataField.CorrespondenceCode != 0) && dataField.AlphaChoice == true)
				{
					// We are dealing with an AlphaChoice field.
					formattedValue = FormatChoice(dataField, sTrimmedText);
				}
					// If column requires unique interpretation, handle it.
				else if (dataField.Formatted)
				{
					// Call SP to format text.
                    if (sectionNumber >= 0)
                        formattedValue = ExecuteScalar(
                            StoredProcs.FormatTextWithSection,
                            new string[] { ParamNames.TableName, ParamNames.FieldName, ParamNames.Text, ParamNames.Section },
                            new object[] { tableName, fieldName, sTrimmedText, sectionNumber }) as string;
                    else
                        formattedValue = ExecuteScalar(
							StoredProcs.FormatText,
							new string[] { ParamNames.TableName, ParamNames.FieldName, ParamNames.Text },
							new object[] { tableName, fieldName, sTrimmedText }) as string;
				}
				else if (dataField.FieldType == FieldTypes.Phone)
				{
					// Handle number formatting.
					formattedValue = FormatPhone(sTrimmedText);
				}
			}

			// Choice lookup takes precedence over stored-procedure formatting, which takes
			// precedence over phone formatting; a field matching none returns the trimmed-free
			// original text.
			return formattedValue;
		}

		/// <summary>
		/// Formats by field code and section without metadata lookup, so no length check or choice
		/// and phone handling is applied. A null text throws on Trim.
		/// </summary>
		internal string FormatText(int code, int section, string text)
		{
			string formattedValue;

			// Remove trailing spaces
			string sTrimmedText = text.Trim();

			// A null result from the procedure, or a non-string result, comes back as null because
			// of the as cast.
			formattedValue = ExecuteScalar(StoredProcs.FormatTextByCode, new string[] { ParamNames.FieldCode, ParamNames.Section, ParamNames.Text }, new object[] { code, section, sTrimmedText }) as string;

			return formattedValue;
		}



		/// <summary>
		/// Counterpart of FormatText by code; the text is trimmed before it is sent to the
		/// procedure.
		/// </summary>
		internal string UnformatText(int code, int section, string text)
		{

			string unformattedValue;

			// Remove trailing spaces
            string sTrimmedText = text.Trim();

			unformattedValue = ExecuteScalar(StoredProcs.UnformatTextByCode, new string[] { ParamNames.FieldCode, ParamNames.Section, ParamNames.Text }, new object[] { code, section, sTrimmedText }) as string;

			return unformattedValue;
		}



		/// <summary>
		/// Formats a piece of text based on the information conveyed by the table and field name.
		/// </summary>
		/// <param name="tableName">Name of table that has field that is to be formatted.</param>
		/// <param name="fieldName">Name of field to format on.</param>
		/// <param name="text">Text to format.</param>
		/// <returns>Formatted string by a set of business rules.</returns>
		internal string FormatText(string tableName, string fieldName, string text)
		{
			// A section of -1 selects the procedure variant without a section parameter.
			return FormatText( tableName, fieldName, text, -1);
		}

		/// <summary>
		/// Unformats a piece of text based on the information conveyed by the table and field name.
		/// </summary>
		/// <param name="tableName">Name of table that has field that is to be formatted.</param>
		/// <param name="fieldName">Name of field to format on.</param>
		/// <param name="text">Text to format.</param>
		/// <returns>Unformatted string by a set of business rules.</returns>
		internal string UnformatText(string tableName, string fieldName, string text)
		{
			// Unlike FormatText, the text is not trimmed or length-checked before the procedure
			// call.
			string unformattedValue = text;
			if (IsFormatted(tableName, fieldName))
			{
				// Call SP to unformat text.
				unformattedValue = ExecuteScalar(StoredProcs.UnformatText, new string[] { ParamNames.TableName, ParamNames.FieldName, ParamNames.Text }, new object[] { tableName, fieldName, text }) as string;
			}

			return unformattedValue;
		}

		/// <summary>
		/// Returns a boolean value if field needs to be formatted/unformatted.
		/// </summary>
		/// <param name="tableName">Name of table associated with field being inquired about.</param>
		/// <param name="fieldName">Name of field being inquired about.</param>
		/// <returns>True if field needs formatting otherwise false.</returns>
		internal bool NeedsFormatting(string tableName, string fieldName)
		{
			IDataField dataField = GetMetaField(tableName, fieldName);
			// Mirrors the three branches of FormatText, so both must change together.
			return (dataField != null && (dataField.Formatted || dataField.FieldType == FieldTypes.Phone || (dataField.CorrespondenceCode != 0 && dataField.AlphaChoice == true)));
		}

		#endregion

		#region private formatting methods

		/// <summary>
		/// Performs the logic necessary to format a phone number.
		/// </summary>
		/// <param name="phone">Phone to format.</param>
		/// <returns>Formatted phone number.</returns>
		private string FormatPhone(string phone)
		{
			string formattedValue = phone;

			// Throws if phone is null, since ShouldFormat reads its Length.
			if (this.PhoneFormatter.ShouldFormat(phone))
			{
				formattedValue = this.PhoneFormatter.Format(phone);
			}

			return formattedValue; 
		}

		private string FormatChoice(IDataField dataField, string choice)
		{
			string formattedValue = choice;

			// Empty values skip the lookup.
			if (_reader != null && choice.Length > 0)
			{
				DataTable customListTable = _reader.CustomListTable(dataField.CorrespondenceCode);

				if (customListTable != null)
				{
					// Quotes are doubled so the value can sit inside the filter literal, e.g.
					// O'Neil becomes O''Neil; only rows whose Default column is FALSE are matched.
					DataRow[] foundRows = customListTable.Select(string.Format("{0}='{1}' AND {2}='FALSE'", Fields.Description, choice.Replace("'","''"), Fields.Default));

					// If exactly one row is found, use its description.
					if (foundRows != null && foundRows.Length == 1)
					{
						// Zero or several matches leave the value unchanged.
						formattedValue = foundRows[0][Fields.Description].ToString();
					}
				}
			}

			return formattedValue;
		}

		#endregion

		#region private properties

		private PhoneFormatter PhoneFormatter
		{
			get
			{
				if (_phoneFormatter == null)
				{
					_phoneFormatter = new PhoneFormatter();
				}
				return _phoneFormatter; 
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Removes leading and trailing blanks.
		/// </summary>
		/// <param name="dataField">Data field being worked on.</param>
		/// <param name="text">Field value.</param>
		/// <returns>String trimmed of blanks.</returns>
		private string TrimText(IDataField dataField, string text)
		{
			string sTrimmedText = text.Trim();
			// Formatted fields are measured against their display width, other fields against the
			// stored column size.
			int maxLen = dataField.Formatted ? dataField.DefaultWidth : dataField.ColumnSize;
			if (maxLen < sTrimmedText.Length)
			{
				// Oversized input fails here, before any formatting or procedure call.
				throw new DataException("Data field cannot be greater than " + maxLen.ToString() + " characters in length.");
			}

			return sTrimmedText;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Not virtual; the class is sealed and has no finalizer, so disposing is always true in
		/// practice.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_reader != null)
				{
					_reader.Dispose();
					_reader = null;
				}
			}
		}

		#endregion
	}

	#endregion

	#region SectionImpl Class
	internal sealed class SectionImpl : StoredProcBase
	{
		#region constructors

		private SectionImpl()
		{
		}

		/// <summary>
		/// Creates a stored proc for manipulating Data Field and Stored Proc instances.
		/// </summary>
		/// <param name="manager">Current Connection Manager.</param>
		internal SectionImpl(ConnectionManager manager) : base(manager)
		{
		}

		#endregion

		#region internal methods

		/// <summary>
		/// Unformatted fields return the text as given; formatted ones are first unformatted, since
		/// the section procedure works on the raw value.
		/// </summary>
		internal string GetSection(string tableName, string fieldName, int sectionNum, string text)
		{
			string sectionValue = text;

			if (IsFormatted(tableName, fieldName))
			{
				// First we need to unformat the data.
				string unformattedText = ExecuteScalar(StoredProcs.UnformatText, new string[] { ParamNames.TableName, ParamNames.FieldName, ParamNames.Text }, new object[] { tableName, fieldName, text }) as string;
				// Then we get our section.
				sectionValue = ExecuteScalar(StoredProcs.GetSection, new string[] { ParamNames.TableName, ParamNames.FieldName, ParamNames.Section, ParamNames.Text }, new object[] { tableName, fieldName, sectionNum, unformattedText }) as string;
			}

			return sectionValue;
		}

		#region MAS90 Code
		
		/// <summary>
		/// Gets a section based on field code and section number.
		/// </summary>
		/// <param name="fieldCode">Field code.</param>
		/// <param name="sectionNumber">Section on the field definition.</param>
		/// <param name="section">Section user is looking to retrieve.</param>
		/// <param name="text">Section value.</param>
		/// <returns>Section string.</returns>
		internal string GetSectionByFieldCodeAndSectionNumber(int fieldCode, int sectionNumber, int section, string text)
		{
			// The initial value is overwritten by the procedure result, which may be null.
			string sectionValue = text;

			sectionValue = ExecuteScalar(StoredProcs.GetSectionByFieldCodeAndSectionNumber, new string[] { ParamNames.FieldCode, ParamNames.SectionNumber, ParamNames.Section, ParamNames.Text }, new object[] { fieldCode, sectionNumber, section, text }) as string;
			return sectionValue;
		}

		#endregion

		internal int GetSectionCount(string tableName, string fieldName)
		{
			int count = 0;

			// Fields that are not formatted report zero sections.
			if (IsFormatted(tableName, fieldName))
			{
				// We get our section count.
				count = Convert.ToInt32(ExecuteScalar(StoredProcs.GetSectionCount, new string[] { ParamNames.TableName, ParamNames.FieldName }, new object[] { tableName, fieldName }));
			}

			return count;
		}

		#endregion
	}

	#endregion

	#region FormattingService Class
	/// <summary>
	/// Formats the values and describes the fields of one company's accounting data. Tokens name a
	/// field code, an optional section and optional modifiers: {9}, {9.4}, {9.4:P}; ReplaceDescriptions
	/// puts the field's (custom) description in their place, applying the modifiers P (plural),
	/// I (initial caps) and F (first cap), ReplaceRawDescriptions the description as it is.
	/// </summary>
	public class FormattingService : Sage.Formatting.IFormattingService
	{
		private static readonly System.Text.RegularExpressions.Regex Token = new System.Text.RegularExpressions.Regex(
			@"\{(?<Field>\d+)(\.(?<Section>\d+))?(:(?<Modifiers>[PIF]+))?\}");

		private ConnectionManager _manager;
		private FormatReaderWriter _reader;
		private FormatterImpl _formatter;

		public FormattingService(string dataFolder, string userId, string password)
		{
			RefreshWithPath(dataFolder, userId, password);
		}

		/// <summary>The first token of the text (Groups "Field", "Section", "Modifiers").</summary>
		public System.Text.RegularExpressions.Match TokenMatch(string input)
		{
			return Token.Match(input);
		}

		/// <summary>Field code and section of the first token; 0 and 0 when there is none.</summary>
		public void Parse(string input, out int field, out int section)
		{
			System.Text.RegularExpressions.Match match = TokenMatch(input);
			field = match.Success ? int.Parse(match.Groups["Field"].Value) : 0;
			section = match.Groups["Section"].Success ? int.Parse(match.Groups["Section"].Value) : 0;
		}

		public string ReplaceDescriptions(string input)
		{
			return Replace(input, true);
		}

		public string ReplaceRawDescriptions(string input)
		{
			return Replace(input, false);
		}

		public void Refresh()
		{
			Open(_manager);
		}

		public void RefreshWithPath(string accountingDataPath, string userId, string password)
		{
			Open(new ConnectionManager(accountingDataPath, userId, password));
		}

		public string FormatText(string tableName, string fieldName, string input)
		{
			return _formatter.FormatText(tableName, fieldName, input);
		}

		public string FormatText(string tableName, string fieldName, string input, int sectionNumber)
		{
			return _formatter.FormatText(tableName, fieldName, input, sectionNumber);
		}

		public string UnformatText(string tableName, string fieldName, string input)
		{
			return _formatter.UnformatText(tableName, fieldName, input);
		}

		public string GetSection(string tableName, string fieldName, int sectionNum, string text)
		{
			return _reader.Section.GetSection(tableName, fieldName, sectionNum, text);
		}

		public int GetSectionCount(string tableName, string fieldName)
		{
			return _reader.Section.GetSectionCount(tableName, fieldName);
		}

		public int GetSectionLength(int field, int section)
		{
			return _reader.Length(field, section);
		}

		/// <summary>The company's own length of the section; 0 when it has none.</summary>
		public int GetCustomLength(int field, int section)
		{
			return _reader.Length(field, section, true);
		}

		public DataTable GetCustomListForFieldCode(int fieldCode)
		{
			return _reader.CustomListTable(fieldCode);
		}

		public DataTable GetSanitizedCustomListForFieldCode(int fieldCode)
		{
			return _reader.SanitizedCustomListTable(fieldCode);
		}

		public Sage.Formatting.ICustomListInformation GetCustomListInformation(DataRow customListRow)
		{
			return new CustomListInformation(customListRow);
		}

		private void Open(ConnectionManager manager)
		{
			if (_formatter != null)
			{
				_formatter.Dispose();
			}
			_manager = manager;
			_reader = new FormatReaderWriter(manager, false);
			_formatter = new FormatterImpl(manager, _reader);
		}

		private string Replace(string input, bool applyModifiers)
		{
			return Token.Replace(input, delegate(System.Text.RegularExpressions.Match match)
			{
				int field, section;
				Parse(match.Value, out field, out section);
				string description = _reader.Description(field, section);
				if (applyModifiers)
				{
					foreach (char modifier in match.Groups["Modifiers"].Value)
					{
						description = modifier == 'P' ? Sage.Formatting.StringFormatHelper.Pluralize(description)
							: modifier == 'I' ? Sage.Formatting.StringFormatHelper.InitialCaps(description)
							: Sage.Formatting.StringFormatHelper.FirstCaps(description);
					}
				}
				return description;
			});
		}

		/// <summary>One row of a custom list table.</summary>
		private sealed class CustomListInformation : Sage.Formatting.ICustomListInformation
		{
			private readonly DataRow _row;

			internal CustomListInformation(DataRow row)
			{
				_row = row;
			}

			public int Id
			{
				get { return Convert.ToInt32(_row[IdFieldName]); }
			}

			public string Description
			{
				get { return _row[DescriptionFieldName].ToString(); }
			}

			public string IdFieldName
			{
				get { return "Id"; }
			}

			public string DescriptionFieldName
			{
				get { return Fields.Description; }
			}
		}
	}
	#endregion
}
