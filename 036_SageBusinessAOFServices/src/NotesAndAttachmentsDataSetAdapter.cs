using System.Data;
using System;
using System.Globalization;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    /// <summary>
    /// This class contains methods for converting a pervasive style data set containing columns of lists
    /// to a non pervasive data set that will work for the generic listview.  It also converts a non-
    /// pervasive style data set to a pervasive style one to be updated with EP.
    /// </summary>  
    public static class NotesAndAttachmentsDataSetAdapter
    {
        /// <summary>
        /// Returns a canonical data table built from a column containing a pervasive list.
        /// </summary>
        /// <param name="dsPervasive">Pervasive data set been converted.</param>
        /// <param name="fieldName">Column name in the pervasive data set which is being converted.</param>
        public static DataSet GetCanonicalDataSetFromPervasiveDataSet(DataSet dsPervasive, string fieldName)
        {
            ArgumentValidator.ValidateNonNullReference(dsPervasive, "dsPervasive", "NotesAndAttachmentsDataSetAdapter.GetCanonicalDataSetFromPervasiveDataSet");
            ArgumentValidator.ValidateNonEmptyString(fieldName, "fieldName","NotesAndAttachmentsDataSetAdapter.GetCanonicalDataSetFromPervasiveDataSet");

            DataSet dsCanonical = dsPervasive.Clone();

            UpdateCanonicalFromPervasive(dsPervasive, dsCanonical, fieldName);

            return dsCanonical;
        }

        /// <summary>
        /// Refills an existing canonical set in place. Its first table is emptied first so the rows
        /// are not added twice.
        /// </summary>
        public static void UpdateCanonicalDataSetFromPervasiveDataSet(DataSet dsPervasive, DataSet dsCanonical, string fieldName)
        {
            ArgumentValidator.ValidateNonNullReference(dsPervasive, "dsPervasive", "NotesAndAttachmentsDataSetAdapter.UpdateCanonicalDataSetFromPervasiveDataSet");
            ArgumentValidator.ValidateNonNullReference(dsCanonical, "dsCanonical", "NotesAndAttachmentsDataSetAdapter.UpdateCanonicalDataSetFromPervasiveDataSet");
            ArgumentValidator.ValidateNonEmptyString(fieldName, "fieldName", "NotesAndAttachmentsDataSetAdapter.UpdateCanonicalDataSetFromPervasiveDataSet");

            dsCanonical.Tables[0].Rows.Clear();
            UpdateCanonicalFromPervasive(dsPervasive, dsCanonical, fieldName);
        }

        /// <summary>
        /// Build a pervasive data table from a canonical data table.
        /// </summary>
        /// <param name="dsCanonical">Non pervasive data set.</param>
        /// <param name="fieldName">Column name in the canonical data set which is being converted to a pervasive data set.</param>
        /// <returns></returns>
        public static DataSet GetPervasiveDataSetFromCanonicalDataSet(DataSet dsCanonical, string fieldName)
        {
            ArgumentValidator.ValidateNonNullReference(dsCanonical, "dsCanonical", "NotesAndAttachmentsDataSetAdapter.GetPervasiveDataSetFromCanonicalDataSet");
            ArgumentValidator.ValidateNonEmptyString(fieldName, "fieldName", "NotesAndAttachmentsDataSetAdapter.GetPervasiveDataSetFromCanonicalDataSet");

            // Clone copies only the schema, so the pervasive set starts out with no rows.
            DataSet dsPervasive = dsCanonical.Clone(); //init the DataSet
            if (dsCanonical.Tables.Count > 0)
            {
                //build the pervasive note string
                string fldVal = "";
                foreach (DataRow dr in dsCanonical.Tables[0].Rows)
                {
                    // A deleted row's values can't be read through the default version, so it is
                    // skipped and drops out of the joined list.
                    object canonicalNote = dr.RowState == DataRowState.Deleted ? null :  dr[fieldName];
                    if (canonicalNote != null)
                    {
                        String canonicalNoteStr = canonicalNote.ToString();
                        if (string.IsNullOrEmpty(fldVal))
                        {
                            fldVal = canonicalNoteStr;
                        }
                        else
                        {
                            // Values are joined with the delimiter, so "a", "b" and "c" give
                            // "a|b|c". An empty value directly after an empty result is dropped
                            // rather than giving a leading delimiter, and a value that already
                            // contains '|' splits into extra items on the next read.
                            fldVal = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", fldVal, NotesAndAttachmentsBase.PervasiveNotesAndAttachsDelim, canonicalNoteStr);
                        }
                    }
                }
                
                //the note value could be blank if the user deletes everything
                if (dsCanonical.Tables[0].Rows.Count > 0) //add it
                {
                    DataRow drNewRow = dsPervasive.Tables[0].NewRow();
                    drNewRow[fieldName] = fldVal;

                    //now move over the rest
                    CopyAllColumnValuesExcluding(dsCanonical.Tables[0].Columns, dsCanonical.Tables[0].Rows[0], drNewRow, fieldName);

                    dsPervasive.Tables[0].Rows.Add(drNewRow);
                    // AcceptChanges and then SetModified give a Modified row rather than an Added
                    // one, so the update runs as an update of the existing record.
                    drNewRow.AcceptChanges();
                    //we need to fake this to make EP happy
                    drNewRow.SetModified();
                }
            }
            return dsPervasive;
        }

        public static void AddExtraAttachmentColumnAndData(DataSet dsAttachments)
        {
            // A set with no tables is left untouched.
            if (dsAttachments.Tables != null && dsAttachments.Tables.Count > 0)
            {
                DataTable dtTable = dsAttachments.Tables[0];
                
                // The columns must exist before AddExtraAttachmentsData writes to them.
                AddExtraAttachmentsColumns(dtTable);
                AddExtraAttachmentsData(dtTable);
            }
        }

        private static void AddExtraAttachmentsData(DataTable dtTable)
        {
            ArgumentValidator.ValidateNonNullReference(dtTable, "dtTable", "NotesAndAttachmentsDataSetAdapter.AddExtraAttachmentsData");
           

            foreach (DataRow dataRow in dtTable.Rows)
            {
                object location = dataRow["Location"]; //location is the location on disk for the attachment
                if (location != null)
                {
                    string sLocation = location.ToString();
                    if (!string.IsNullOrEmpty(sLocation))
                    {
                        // BeginEdit and EndEdit batch both assignments into one edit. When the
                        // file is missing, info still holds an empty name and DateTime's default
                        // value.
                        dataRow.BeginEdit();
                        AttachmentInfo info = AttachmentInfoHelper.GetAttachmentInfo(sLocation);
                        if (info != null)
                        {
                            dataRow["FileModifiedTime"] = info.FileModifiedDateTime;
                            dataRow["Name"] = info.FileName;
                        }
                        dataRow.EndEdit();
                        // Only rows with a non-empty location are accepted here, and accepting
                        // commits every pending change on that row, not just the two file columns.
                        dataRow.AcceptChanges(); //the extra data is not a change to the data returned from the server
                    }
                }
            }
        }

        private static void AddExtraAttachmentsColumns(DataTable dtTable)
        {
            ArgumentValidator.ValidateNonNullReference(dtTable, "dtTable", "NotesAndAttachmentsDataSetAdapter.AddExtraAttachmentsColumns");
            if (!dtTable.Columns.Contains("FileModifiedTime"))
            {
                // Both columns disallow nulls, which is why every row with a location gets a
                // value, even if only the defaults.
                DataColumn dtm = new DataColumn("FileModifiedTime");
                dtm.AllowDBNull = false;
                dtm.DataType = typeof(DateTime);
                dtTable.Columns.Add(dtm);
            }

            if (!dtTable.Columns.Contains("Name"))
            {
                DataColumn name = new DataColumn("Name");
                name.AllowDBNull = false;
                // The 260-character limit on "Name" is applied to the file name only.
                name.MaxLength = 260;
                name.DataType = typeof(string);
                dtTable.Columns.Add(name);
            }
        }

        /// <summary>
        /// Build a canonical dataset based on info retrieved from the database as a pervasive dataset.
        /// </summary>
        /// <param name="dsCanonical">DataSet to contain the canonical dataset.</param>
        /// <param name="fieldName">Name of column in pervasive dataset to be converted to a canonical dataset.</param>
        /// <param name="dsPervasive">DataSet returned from the service containing the pervasive dataset.</param>
        private static void UpdateCanonicalFromPervasive(DataSet dsPervasive, DataSet dsCanonical, string fieldName)
        {
            //a canonical data set has 1 column per field
            //a pervasive one has 1 column of a list of field records

            //the general algorithm for converting from a pervasive set to a canonical set 
            //is to use the column count of the pervasive set to determine the number of 
            //pervasive rows there are.  Then we loop over the number of rows building and 
            //filling a canonical rows as we go.
            if (dsPervasive.Tables.Count > 0)
            {
                DataTable pervasiveNoteTable = dsPervasive.Tables[0];
                if (pervasiveNoteTable.Rows != null && pervasiveNoteTable.Rows.Count > 0)
                {
                    // Only the first pervasive row is read, so any further rows in the table are
                    // ignored.
                    DataRow drPervasive = pervasiveNoteTable.Rows[0];

                    // A deleted row's list is only readable through the Original version.
                    string rowValue = (drPervasive.RowState == DataRowState.Deleted ? drPervasive[fieldName, DataRowVersion.Original] : drPervasive[fieldName]).ToString();
                    // A null or empty list field produces no canonical rows, so an empty list
                    // never shows up as one blank row.
                    if (!String.IsNullOrEmpty(rowValue))
                    {
                        //note separators here indicate new note line
                        //dtPervasive only has one column the canonical Notes data set has many
                        string[] notes = rowValue.Split(new char[] { NotesAndAttachmentsBase.PervasiveNotesAndAttachsDelim });
                        foreach (string s in notes)
                        {
                            //copy over the non note stuff first
                            DataRow drNewRow = dsCanonical.Tables[0].NewRow();
                            drNewRow[fieldName] = s;
                            // Every canonical row copies the non-list columns from the single
                            // pervasive row.
                            CopyAllColumnValuesExcluding(pervasiveNoteTable.Columns, drPervasive, drNewRow, fieldName);
                            //the row been deleted AFTER the columns been copied
                            dsCanonical.Tables[0].Rows.Add(drNewRow);
                            // Each canonical row takes on the pervasive row's state. The row just
                            // added is accepted first: deleting a row that is only added would
                            // remove it, and SetModified() only has an effect on an Unchanged row.
                            drNewRow.AcceptChanges();
                            switch (drPervasive.RowState)
                            {
                                case DataRowState.Deleted:
                                    drNewRow.Delete();
                                    break;
                                case DataRowState.Modified:
                                    drNewRow.SetModified();
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private static void CopyAllColumnValuesExcluding(DataColumnCollection cols, DataRow drSrc, DataRow drDest, string fldNameToExclude)
        {
            //copy over all the other columns
            foreach (DataColumn col in cols)
            {
                if (col.ColumnName != fldNameToExclude)
                {
                    // The values of a deleted source row are only readable through the Original
                    // version.
                    drDest[col.ColumnName] = 
                        drSrc.RowState == DataRowState.Deleted ? drSrc[col.ColumnName, DataRowVersion.Original] : drSrc[col.ColumnName];
                }
            }
        }
    }
}
