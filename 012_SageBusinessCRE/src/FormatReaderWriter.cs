using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Sage.Data.CRE;
using Sage.Diagnostics;
using Sage.Messaging;

namespace Sage.Business.CRE
{
	internal delegate void DataRefreshedHandler(object sender, EventArgs args);

	/// <summary>
	/// Handles the reading and writing of the format settings to the database.
	/// </summary>
	sealed internal class FormatReaderWriter : IDisposable
	{
		#region Local class

		/// <summary>
		/// GL field codes.
		/// </summary>
		class GL
		{
			#region variables
			/// <summary>
			/// Field code 9 is the segmented GL account. Section numbers 0 to 5 are single
			/// segments, and 6 to 11 name combinations of those segments.
			/// </summary>
			internal const int GL_Field = 9;
			internal const int GL9_ENTIRE = 0;
			internal const int GL9_PREFIX_A = 1;
			internal const int GL9_PREFIX_B = 2;
			internal const int GL9_PREFIX_C = 3;
			internal const int GL9_BASE = 4;
			internal const int GL9_SUFFIX = 5;
			internal const int GL9_FULL_PREFIX = 6;
			internal const int GL9_BASE_SUFFIX = 7;
			internal const int GL9_ENTIRE_BASE = 8;
			internal const int GL9_PREFIX_AB = 9;
			internal const int GL9_PREFIX_ABC = 10;
			internal const int GL9_PREFIX_BC = 11;

			internal const int GL_FIRST = 1;
			internal const int GL_LAST = 11;
			#endregion
		}

		#endregion

		#region variables

		private SectionImpl _section;
		private ReadCache _readCache;
		private ConnectionManager _connectionManager;

		#endregion

		#region Constructor

		/// <summary>
		/// FormatReaderWriter Constructor
		/// </summary>
		/// <param name="connectionManager"></param>
		/// <param name="isCurrentConnection"></param>
		internal FormatReaderWriter(ConnectionManager connectionManager, bool isCurrentConnection)
		{
			_connectionManager = connectionManager;
			Initialize(isCurrentConnection);
		}

		/// <summary>
		/// All of the constructors call this to sets thing up in a uniform way.
		/// </summary>
		private void Initialize(bool isCurrentConnection)
		{	
			_readCache = new ReadCache(_connectionManager);
			_section = new SectionImpl(_connectionManager);
			_connectionManager.AccountingDataRefreshed += new DataRefreshedHandler(_connectionManager_AccountingDataRefreshed);
			if (isCurrentConnection)
			{
				// Only the instance for the current connection follows connection changes. Other
				// instances keep their accessor until AccountingDataRefreshed is raised.
				CurrentConnectionInfo.CurrentConnectionInfoChanged += new CurrentConnectionInfoChangedHandler(CurrentConnectionInfo_CurrentConnectionInfoChanged);
			}
		}
		#endregion
		#region Section combinations
		/// <summary>
		/// Used to handle the combinations of sections for GL.
		/// </summary>
		internal SectionImpl Section
		{
			get { return _section; }
		}
		#endregion
		#region Tables for custom lists and custom sections
		/// <summary>
		/// Returns a DataTable of custom list values for the given FieldCode.
		/// The DataTable has the following columns:  FieldCode, Id, and Description.
		/// </summary>
		internal DataTable CustomListTable(int field)
		{
			DataTable dt = null;
			string filter = string.Format(CultureInfo.CurrentCulture, "{0}={1}", Fields.FieldCode, field);

			// The key fields are not in the COMAPI_AO_CustomLists table so they will
			// have to be injected into the DataTable.
			DataRow[] rows = _readCache.AccountingCustomListsDataTable.Select(filter);
			// Company-defined lists replace the system list completely. The system defaults are
			// used only when the company has no rows for this field.
			if (rows.Length > 0)
			{
				dt = ImportUserDefinedTable("CustomLists", rows[0].Table.Columns, rows);
			}
			else
			{
				rows = _readCache.SystemCustomListsDataTable.Select(filter);
				if (rows.Length > 0)
				{
					dt = BuildUserDefinedTable("CustomLists", _readCache.AccountingCustomListsDataTable.Columns);
					// The system row flagged Default is added first as a copy with Id 0. The full
					// loop below adds that row again with Default false, so the default value
					// appears twice.
					foreach (DataRow row in rows)
					{
						if ((bool)row["Default"])
						{
							DataRow dr = dt.NewRow();
							dr["FieldCode"] = row["FieldCode"];
							dr["Id"] = 0;
							dr["Description"] = row["Description"];
							dr["Default"] = true;
							dt.Rows.Add(dr);
							break;
						}
					}
					foreach (DataRow row in rows)
					{
						DataRow dr = dt.NewRow();
						dr["FieldCode"] = row["FieldCode"];
						dr["Id"] = row["Id"];
						dr["Description"] = row["Description"];
						dr["Default"] = false;
						dt.Rows.Add(dr);
					}
				}
			}
			// Returns null when neither the company nor the system has any rows for this field.
			return dt;
		}

		internal DataTable SanitizedCustomListTable(int field)
		{
			DataTable dt=CustomListTable(field);
			SanitizeTable(dt);
			return dt;

		}

		/// <summary>
		/// Removes rows whose Description repeats. Because the scan runs from the end, the last
		/// occurrence of each description is kept and earlier ones are removed. For example, the Id
		/// 0 default copy made by CustomListTable is dropped in favour of its later duplicate.
		/// </summary>
		internal void SanitizeTable(DataTable table)
		{
			if (table == null)
				return;

			ArrayList rowsToBeDeleted = new ArrayList();
			ArrayList hash = new ArrayList();
			DataRowCollection rows = table.Rows;
			//crawl backwards so we can delete on the fly
			for (int i = rows.Count-1; i >= 0; i--)
			{
				DataRow dr = rows[i];
				// ArrayList.Contains compares by Equals, so matching is exact and case-sensitive.
				if (hash.Contains(dr["Description"]))
					rowsToBeDeleted.Add(dr);
				else
					hash.Add(dr["Description"]);
			}
			foreach (DataRow drd in rowsToBeDeleted)
			{
				table.Rows.Remove(drd);
			}

		}

		/// <summary>
		/// Returns a DataTable of custom list values.
		/// The DataTable has the following columns: FieldCode, Id, and Description.
		/// </summary>
		internal DataTable CustomListTable()
		{
			return _readCache.AccountingCustomListsDataTable;
		}

		/// <summary>
		/// Returns a DataTable of all custom sections.
		/// The DataTable has the following columns: FieldCode, Section, Description, Length, and Custom.
		/// </summary>
		internal DataTable SectionsTable(int fieldCode, int section)
		{
			DataTable dt;
			if (fieldCode != 0)
			{
				string filter = string.Format("FieldCode = {0}", fieldCode);
				if (section != 0)
				{
					// Section numbers for the GL field can stand for a group of segments, so they
					// are expanded to an OR of the single sections. Other fields match the section
					// number exactly.
					if (fieldCode == GL.GL_Field)
					{
						string gl9filter = GL9SectionFilter(section);
						if (gl9filter.Length > 0)
							filter = string.Format("{0} AND ({1})", filter, gl9filter);
					}
					else
					{
						filter = string.Format("{0} AND {1} = {2}", filter, Fields.Section, section);
					}
				}
				DataRow[] rows = _readCache.AccountingSectionsDataTable.Select(filter);
				// When the company has no section rows, the system key field rows are returned in
				// the accounting schema. They carry Section 0, so callers can tell they are the
				// system defaults.
				if (rows.Length == 0)
				{
					rows = _readCache.SystemKeyFieldsDataTable.Select(filter);
					dt = BuildUserDefinedTable("Sections", _readCache.AccountingSectionsDataTable.Columns);
					if (rows.Length > 0)
					{
						foreach (DataRow row in rows)
						{
							DataRow dr = dt.NewRow();
							dr["FieldCode"] = row["FieldCode"];
							dr["Section"] = 0;
							dr["Description"] = row["Description"];
							dr["Length"] = row["Length"];
							dt.Rows.Add(dr);
						}
					}
				}
				else
				{
					dt = ImportUserDefinedTable("Sections", _readCache.AccountingSectionsDataTable.Columns, rows);
				}
			}
			else
				dt = _readCache.AccountingSectionsDataTable;
			return dt;
		}

		#endregion

		#region Save changes to accounting db

		/// <summary>
		/// Updates custom list data in the database for the COMAPI_AO_CustomLists table.
		/// </summary>
		/// <param name="table">Table with custom list data. The DataTable needs to have the follwoing columns:  FieldCode, Id, and Description.</param>
		internal void SaveCustomLists(DataTable table)
		{
			UpdateFromDataTable("spCustomLists", table);
			// Posting the broadcast is what refreshes this cache as well; the local reset is only
			// a fallback when no broadcast channel is available, so a missing channel must still
			// leave the cache stale-free.
			if (!SendCustomDescriptionsChangedMessage())
			{
				_readCache.ResetAccountingCustomListsDataTable();
			}
		}

		/// <summary>
		/// Updates section data in the database for the COMAPI_AO_Sections table.
		/// </summary>
		/// <param name="table">DataTable of format data to save. The DataTable needs to have the follwoing columns:  FieldCode,
		/// Section, Description, and Length.</param>
		internal void SaveSections(DataTable table)
		{
			PerfTimer pt = new PerfTimer(PerfTimer.OutputType.Console);
			// The delay flag is raised before the update and lowered only after FlushCache, so
			// connected sessions see the new sections at once rather than half-written rows. If
			// UpdateFromDataTable throws, the flag is still lowered.
			DelayCacheFlush(true);
			try
			{
				pt.Start();
				UpdateFromDataTable("spSections", table);
				pt.Total("UpdateFromDataTable sections {0}");
				FlushCache();
			}
			finally
			{
				DelayCacheFlush(false);
			}
			// As in SaveCustomLists, the sections cache is reset here only when the broadcast
			// could not be posted.
			if (!SendCustomDescriptionsChangedMessage())
			{
				_readCache.ResetAccountingSectionsDataTable();
			}
		}

		#endregion

		#region Description and Length
		/// <summary>
		/// Pretty name of Section/Element field.
		/// </summary>
		internal string Description(int field, int section)
		{
			// The GL field ignores the override lookup used below and builds its description from
			// section combinations.
			if (field == GL.GL_Field)
				return DescriptionGL9(section);
			else
			{
				DataRow row = LookupField(field);
				if (row != null)
				{
					string ret = (string)row[Fields.Description];

					// Look for an override entry.
					DataRow rowOverride = LookupFieldSection(field, section);
					if (rowOverride != null)
					{
						string desc = (string)rowOverride[Fields.Description];
						if (!string.IsNullOrEmpty(desc))
							ret = desc;
					}
					return ret;
				}
				else
				{
					string msg = string.Format("Unable to find description for field code {0}.", field);
					throw new ArgumentException(msg, "field");
				}
			}
		}

		/// <summary>
		/// Number of max characters.
		/// </summary>
		internal int Length(int field, int section)
		{
			return Length(field, section, false);
		}

		internal int Length(int field, int section, bool customOnly)
		{
			if (field == GL.GL_Field)
				return LengthGL9(section);
			else
			{
				int length = 0;
				DataRow row = LookupFieldSection(field, section);
				if (row != null)
				{
					object t = row[Fields.Length];
					// The override length column is unboxed as ushort, while the system field
					// length is read as int below. A column of any other type makes the cast
					// throw.
					length = (ushort)t;
					return length;
				}
				
				// If we did not find an override length for the field then use the length of the default Field Code.
				if (customOnly)
					return length;

				row = LookupField(field);
				if (row != null)
				{
					length = (int)row[Fields.Length];
					return length;
				}
				else
				{
					string msg = string.Format("Unable to find length for field code {0}.", field);
					throw new ArgumentException(msg, "field");
				}
			}
		}

		#endregion

		#region Misc

		/// <summary>
		/// Caches are reset only when the connection string actually changes. Accounting and common
		/// connections each clear only their own tables.
		/// </summary>
		void CurrentConnectionInfo_CurrentConnectionInfoChanged(object sender, CurrentConnectionInfoChangedEventArgs args)
		{
			// Notification of a connection change always requires that the current data in the date table be refreshed.
			if (_connectionManager.ConnectionChanged(args.ConnectionInfoType, args.ConnectionInfo.ConnectionString))
			{
				_connectionManager.ResetAccessor(args.ConnectionInfoType);
				if (args.ConnectionInfoType == ConnectionInfoType.Accounting)
				{
					_readCache.ResetAccountingCustomListsDataTable();
					_readCache.ResetAccountingSectionsDataTable();
				}
				else if (args.ConnectionInfoType == ConnectionInfoType.Common)
				{
					_readCache.ResetSystemCustomListsDataTable();
					_readCache.ResetSystemKeyFieldsDataTable();
					_readCache.ResetSystemSectionsDataTable();
				}
			}
		}

		void _connectionManager_AccountingDataRefreshed(object sender, EventArgs args)
		{
			_readCache.ResetAll();
		}

		private DataTable BuildUserDefinedTable(string tableName, DataColumnCollection srcColumns)
		{
			// Build a new DataTable from the Accounting database with the same schema as the system database one.
			DataTable dt = new DataTable(tableName);
			foreach (DataColumn srcColumn in srcColumns)
			{
				dt.Columns.Add(CloneColumn(srcColumn));
			}
			return dt;
		}

		private DataTable ImportUserDefinedTable(string tableName, DataColumnCollection srcColumns, DataRow[] srcRows)
		{
			DataTable dt = BuildUserDefinedTable(tableName, srcColumns);
			ImportRows(dt, srcRows);
			return dt;
		}

		private void ImportRows(DataTable dt, DataRow[] rows)
		{
			if (rows.Length > 0)
			{
				// Populate the new DataTable with formatting data from the Accounting database.
				foreach (DataRow row in rows)
				{
					dt.ImportRow(row);
				}
			}
		}

		private static DataColumn CloneColumn(DataColumn src)
		{
			// The column is copied property by property, so one column object is not added to two
			// tables. An exception is thrown if it were.
			DataColumn col = new DataColumn(src.ColumnName, src.DataType);
			col.AllowDBNull = src.AllowDBNull;
			col.AutoIncrement = src.AutoIncrement;
			col.AutoIncrementSeed = src.AutoIncrementSeed;
			col.AutoIncrementStep = src.AutoIncrementStep;
			col.Caption = src.Caption;
			col.ColumnMapping = src.ColumnMapping;
			col.DefaultValue = src.DefaultValue;
			col.Expression = src.Expression;
			col.MaxLength = src.MaxLength;
			col.Namespace = src.Namespace;
			col.Prefix = src.Prefix;
			col.ReadOnly = src.ReadOnly;
			col.Unique = src.Unique;
			return col;
		}


		private DataRow LookupField(int field)
		{
			string filter = string.Format("{0} = {1}", Fields.FieldCode, field);
			DataRow[] rows = _readCache.SystemKeyFieldsDataTable.Select(filter);
			// A missing field code and a field code with more than one row are both treated as not
			// found.
			if (rows.Length != 1)
				return null;
			return rows[0];
		}

		private DataRow LookupFieldSection(int field, int section)
		{
			string filter = string.Format("{0} = {1} AND {2} = {3}", Fields.FieldCode, field, Fields.Section, section);
			DataRow[] rows = null;
			// If reading the accounting section table throws for any reason, the lookup falls back
			// to the system sections.
			try//this is because we could be working with the system db when this is called and it doesnt have COMAPI_Sections
			{
				rows = _readCache.AccountingSectionsDataTable.Select(filter);
			}
			catch
			{
				rows = _readCache.SystemSectionsDataTable.Select(filter);
			}
			// Zero matches or more than one match both return null, so duplicate section rows
			// count as having no override.
			if (rows == null || rows != null && rows.Length != 1)
				return null;

			return rows[0];
		}

		/// <summary>
		/// Sends a STO flag to ensure that changes in the database for segment and custom list formatting
		/// are immediately visible to sessions that are connected while the format is being saved.
		/// </summary>
		/// <param name="doDelay"></param>
		private void DelayCacheFlush(bool doDelay)
		{
			StoredProcBase sp = new StoredProcBase(_connectionManager);
			sp.ExecuteScalar(
				StoredProcBase.StoredProcs.DelayCacheFlush,
				new string[] { StoredProcBase.ParamNames.Delay },
				new object[] { doDelay });
		}

		/// <summary>
		/// Refreshes stored sessions on the server that are using the custom list and section DataTable.
		/// </summary>
		private void FlushCache()
		{
			StoredProcBase sp = new StoredProcBase(_connectionManager);
			sp.ExecuteScalar(
				StoredProcBase.StoredProcs.FlushCache);
		}

		/// <summary>
		/// Broadcasts a message to desktop applications that the custom formatting descriptions have changed.
		/// </summary>
		/// <returns></returns>
		private bool SendCustomDescriptionsChangedMessage()
		{
			bool ret = false;
			// Transmit a broadcast message reporting that the custom descriptions have changed.
			IMessageBoard mb = DesktopChannelProvider.GetBroadcastChannel();
			if (mb != null)
			{
				mb.PostMessage(new MessageTypeDescriptor(Messages.CustomDescriptionsChanged).Xml, null, null);
				ret = true;
			}
			return ret;
		}


		/// <summary>
		/// Provides the description for the Gl field code.  
		/// </summary>
		/// <param name="section">The section filter that is being applied</param>
		/// <returns></returns>
		private string DescriptionGL9(int section)
		{
			int theSection = section;
			// Combined sections take the description of their last segment, and Entire Base uses
			// Entire. Sections not listed here, including Full Prefix and Base/Suffix, are looked
			// up under their own number.
			switch (section)
			{
				case GL.GL9_ENTIRE_BASE:
					theSection = GL.GL9_ENTIRE;
					break;
				case GL.GL9_PREFIX_AB:
					theSection = GL.GL9_PREFIX_B;
					break;
				case GL.GL9_PREFIX_ABC:
				case GL.GL9_PREFIX_BC:
					theSection = GL.GL9_PREFIX_C;
					break;
			}
			String desc = null;

			DataRow row = LookupFieldSection(GL.GL_Field, theSection);
			if (row != null)
			{
				desc = (string)row[Fields.Description];
			}
			// An empty override counts as missing, so the field code description plus a suffix
			// naming the section is used instead.
			if (desc == null || desc == string.Empty)
			{
				// Look for an entry in the field codes table.
				DataRow row2 = LookupField(GL.GL_Field);
				if (row2 != null)
				{
					desc = (string)row2[Fields.Description];

					switch (section)
					{
						case GL.GL9_ENTIRE:
						case GL.GL9_ENTIRE_BASE:
							break;

						case GL.GL9_PREFIX_A:
							desc += " Prefix A";
							break;
						case GL.GL9_PREFIX_B:
							desc += " Prefix B";
							break;
						case GL.GL9_PREFIX_C:
							desc += " Prefix C";
							break;
						case GL.GL9_PREFIX_AB:
							desc += " Prefix AB";
							break;
						case GL.GL9_PREFIX_ABC:
							desc += " Prefix ABC";
							break;
						case GL.GL9_PREFIX_BC:
							desc += " Prefix BC";
							break;
						// Sections with no fixed suffix text, such as Base or Suffix, get their
						// number appended, for example " 4".
						default:
							desc = desc + " " + section.ToString();
							break;
					}

				}
				else
				{
					string msg = string.Format("Unable to find description for field code {0}.", GL.GL_Field);
					throw new ArgumentException(msg, "field");
				}
			}

			return desc;
		}

		/// <summary>
		/// Provides the length for the Gl field code.  
		/// This is used by GL_Translator.BuildGLDelimiter to build a delimiter segment with the proper length.
		/// The RecordEntry business logic for segmented GL account entry was also changed to be length sensitive.
		/// </summary>
		/// <param name="section">The section filter that is being applied</param>
		/// <returns></returns>
		private int LengthGL9(int section)
		{
			int len1, len2, len3;
			switch (section)
			{
				case GL.GL9_PREFIX_AB:	// Prefix AB
					len1 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_A);
					if (len1 <= 0)
						return 0;
					len2 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_B);
					if (len2 <= 0)
						return 0;
					// One separator character joins each pair of segments. Example: Prefix A of 2
					// and Prefix B of 3 give 2 + 3 + 1 = 6. A missing or zero-length segment makes
					// the whole combination 0.
					return len1 + len2 + 1;

				case GL.GL9_PREFIX_ABC:	// Prefix ABC
					len1 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_A);
					if (len1 <= 0)
						return 0;
					len2 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_B);
					if (len2 <= 0)
						return 0;
					len3 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_C);
					if (len3 <= 0)
						return 0;
					// Three segments need two separators. Example: 2, 3 and 4 give 2 + 3 + 4 + 2 =
					// 11.
					return len1 + len2 + len3 + 2;
				case GL.GL9_PREFIX_BC:  // Prefix BC
					len2 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_B);
					if (len2 <= 0)
						return 0;
					len3 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_C);
					if (len3 <= 0)
						return 0;
					return len2 + len3 + 1;
				// Unlike the Prefix AB and ABC cases, Full Prefix stops at the first missing
				// segment after A and returns what has been built so far. Example: A of 2, B of 3
				// and no C give 2 + 3 + 1 = 6.
				case GL.GL9_FULL_PREFIX:  // Full Prefix                    
					len1 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_A);
					if (len1 <= 0)
						return 0;
					len2 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_B);
					if (len2 <= 0)
						return len1;
					len3 = SectionLength(GL.GL_Field, GL.GL9_PREFIX_C);
					if (len3 <= 0)
						return len1 + len2 + 1;
					return len1 + len2 + len3 + 2;
				// Base alone is returned when there is no suffix, so a missing suffix does not
				// zero the length.
				case GL.GL9_BASE_SUFFIX:  // Base/Suffix                     
					len1 = SectionLength(GL.GL_Field, GL.GL9_BASE);
					if (len1 <= 0)
						return 0;
					len2 = SectionLength(GL.GL_Field, GL.GL9_SUFFIX);
					if (len2 <= 0)
						return len1;
					return len1 + len2 + 1;
				// Entire Base is sized as Entire, matching DescriptionGL9, which also maps it to
				// the Entire section.
				case GL.GL9_ENTIRE_BASE: // Everything after the Prefix
					return SectionLength(GL.GL_Field, GL.GL9_ENTIRE);
				// Single segments, and any unknown section number, are read directly. A section
				// with no row yields 0 rather than an error.
				default:
					{
						return SectionLength(GL.GL_Field, section);
					}
			}
		}


		/// <summary>
		/// Returns the sql to filter DataTables for the given Gl field code.  
		/// </summary>
		/// <param name="section"></param>
		/// <returns></returns>
		private string GL9SectionFilter(int section)
		{
			string filter = "";
			switch (section)
			{
				case GL.GL9_BASE:
				case GL.GL9_SUFFIX:
				case GL.GL9_PREFIX_A:
				case GL.GL9_PREFIX_B:
				case GL.GL9_PREFIX_C:
					filter = string.Format("{0} = {1}", Fields.Section, section);
					break;

				case GL.GL9_FULL_PREFIX:
				case GL.GL9_PREFIX_ABC:
					// Full Prefix and Prefix ABC produce the same filter and so select the same
					// three prefix rows.
					filter = string.Format("{0} OR {1} OR {2}", GL9SectionFilter(GL.GL9_PREFIX_A),
						 GL9SectionFilter(GL.GL9_PREFIX_B),
						 GL9SectionFilter(GL.GL9_PREFIX_C));
					break;

				case GL.GL9_BASE_SUFFIX:
					filter = string.Format("{0} OR {1}", GL9SectionFilter(GL.GL9_BASE),
						 GL9SectionFilter(GL.GL9_SUFFIX));
					break;

				case GL.GL9_PREFIX_AB:
					filter = string.Format("{0} OR {1}", GL9SectionFilter(GL.GL9_PREFIX_A),
						 GL9SectionFilter(GL.GL9_PREFIX_B));
					break;

				case GL.GL9_PREFIX_BC:
					filter = string.Format("{0} OR {1}", GL9SectionFilter(GL.GL9_PREFIX_B),
						 GL9SectionFilter(GL.GL9_PREFIX_C));
					break;
				// An unknown section gives an empty filter, and SectionsTable then returns every
				// section row for the field.
				default:
					// do nothing.
					break;
			}

			return filter;
		}

		/// <summary>
		/// Returns the length for any given combination of gl segments.  
		/// </summary>
		/// <param name="field"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		private int SectionLength(int field, int section)
		{
			int length = 0;
			DataRow row = LookupFieldSection(field, section);
			if (row != null)
			{
				length = System.Convert.ToInt32(row[Fields.Length]);
			}
			return length;
		}
		#endregion

		#region Updates

		private void UpdateFromDataTable(string spName, DataTable table)
		{
			PerfTimer pt = new PerfTimer(PerfTimer.OutputType.Console);
			pt.Start();
			_connectionManager.AccountingAccessor.UpdateFromDataTable("CRE_Format_DbCommands", spName, table);
			pt.Total("Accessors UpdateFromDataTable is {0}");
		}
		#endregion

		#region IDispose implementation
		/// <summary>
		/// IDispose implementation
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Called on Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected void Dispose(bool disposing)
		{
			// The event handlers added in Initialize are removed here, so the connection
			// manager and CurrentConnectionInfo no longer keep this instance reachable after Dispose.
			if (disposing && _readCache != null)
			{
				_connectionManager.AccountingDataRefreshed -= new DataRefreshedHandler(_connectionManager_AccountingDataRefreshed);
				CurrentConnectionInfo.CurrentConnectionInfoChanged -= new CurrentConnectionInfoChangedHandler(CurrentConnectionInfo_CurrentConnectionInfoChanged);
				_readCache.Dispose();
				_readCache = null;
			}
		}
		#endregion
	}
}
