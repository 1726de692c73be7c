using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    /// <summary>
    /// Provides services for entities associated with notes.
    /// </summary>
    public class NotesService : NotesAndAttachmentsBase
    {
        public const string SqlNotesTableName = "Notes_SQL";
        public const string SqlNotesFldName = "Notes";
        public const string SqlNotesFldId = "NoteId";
        public const string SqlNotesFldTimestamp = "NoteTimestamp";
        public const string SqlNotesFldGuid = "NoteGuid";


        //pervasive note schema literals
        public const string PervasiveNotesTableName = "Notes_Pervasive"; //note the format in which the pervasive notes 
        public const string PervasiveNotesFldName = "Notes"; //service returns notes is the same as that for sql

        /// <summary>
        /// Private, so every instance goes through InitializeService.
        /// </summary>
        private NotesService()
        {
            //This base class is intended to be used to maintain notes and attachments (these have common operations)
            //To insure that the caller does not assume that the constructor is complete without first setting
            //the base class properties we will only allow this default constructor to be private.
        }

        /// <summary>
        /// Gets an instance of the entity services from the EntityServiceFactory and Creates an instance of the NotesService
        /// for the named operation.
        /// </summary>
        /// <param name="operationName">The operation name as defined in the ApplicationServices.xml.</param>
        public NotesService(string operationName)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "NotesService.NotesService");

            // Reads Session, which throws when no global session is set, even though the entity
            // service is built from it.
            InitializeService(operationName, "", Session, null);
        }

        /// <summary>
        /// Create an instance of the NotesService for the specified operation and IEntityService provider.
        /// </summary>
        /// <param name="operationName">The operation name as defined in the ApplicationServices.xml.</param>
        /// <param name="entityService"></param>
        public NotesService(string operationName, IEntityService entityService)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "NotesService.NotesService");
            ArgumentValidator.ValidateNonNullReference(entityService, "entityService", "NotesService.NotesService");

            // The supplied service is used; no global Session is needed.
            InitializeService(operationName, "", null, entityService);
        }

        /// <summary>
        /// Gets an instance of the entity services using the passed ISession and Creates an instance of the NotesService
        /// for the named operation.
        /// </summary>
        /// <param name="operationName">The operation name as defined in the ApplicationServices.xml.</param>
        /// <param name="connectionInfo">The connection from which the entity service is created.</param>
        public NotesService(string operationName, ISession connectionInfo)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "NotesService.NotesService");
            ArgumentValidator.ValidateNonNullReference(connectionInfo, "connectionInfo", "NotesService.NotesService");

            InitializeService(operationName, "", connectionInfo, null);
        }

        /// <summary>
        /// Gets an instance of the entity services from the EntityServiceFactory and Creates an instance of the NotesService
        /// for the named operation.
        /// </summary>
        /// <param name="operationName">The operation name as defined in the ApplicationServices.xml.</param>
        /// <param name="namedFileName">The named  file string as defined in the ApplicationServices.xml.</param>
        public NotesService(string operationName, string namedFileName)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "NotesService.NotesService");
            ArgumentValidator.ValidateNonEmptyString(namedFileName, "namedFileName", "NotesService.NotesService");

            InitializeService(operationName, namedFileName, Session, null);
        }

        /// <summary>
        /// Gets an instance of the entity services using the passed ISession and Creates an instance of the NotesService
        /// for the named operation.
        /// </summary>
        /// <param name="operationName">The operation name as defined in the ApplicationServices.xml.</param>
        /// <param name="namedFileName">The named  file string as defined in the ApplicationServices.xml.</param>
        /// <param name="connectionInfo">The connection from which the entity service is created.</param>
        public NotesService(string operationName, string namedFileName, ISession connectionInfo)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "NotesService.NotesService");
            ArgumentValidator.ValidateNonEmptyString(namedFileName, "namedFileName", "NotesService.NotesService");
            ArgumentValidator.ValidateNonNullReference(connectionInfo, "connectionInfo", "NotesService.NotesService");

            InitializeService(operationName, namedFileName, connectionInfo, null);
        }

        public DataSet GetNotes(DataRow stoEntity)
        {
            ArgumentValidator.ValidateNonNullReference(stoEntity, "stoEntity", "NotesService.GetNotes");

            Hashtable parameters = GetParameters(stoEntity);
            return EntityService.GetEntity(EntityName, OperationName, parameters, false);
        }

        /// <summary>
        /// Pervasive sets count non-empty notes in rows that aren't deleted. Other sets count every
        /// row, deleted ones included.
        /// </summary>
        public static int GetNumberOfNotes(DataSet notes)
        {
            ArgumentValidator.ValidateNonNullReference(notes, "notes", "NotesService.GetNumberOfNotes");
            ValidateNotesDataSet(notes);
            bool isPervasiveDataSet = notes.ExtendedProperties.Contains(ExtPropNameIsPervasiveData);
            
            if (isPervasiveDataSet)
            {
                return GetNumberOfNotesPervasive(notes);
            }
            
            return GetNumberOfRows(notes);
        }

        /// <summary>
        /// Update Notes.  The concurrency check is turned on by default.
        /// </summary>
        /// <param name="stoEntity">Original DataRow for which Notes will be updated.</param>
        /// <param name="notes">Dataset with updated Notes</param>
        public void UpdateNotes(DataRow stoEntity, DataSet notes)
        {
            ArgumentValidator.ValidateNonNullReference(stoEntity, "stoEntity", "NotesService.UpdateNotes");
            ArgumentValidator.ValidateNonNullReference(notes, "notes", "NotesService.UpdateNotes");
            ValidateNotesDataSet(notes);

            // The two-argument overload always turns the concurrency check on.
            InternalUpdateNotes(stoEntity, notes, true);
        }

        /// <summary>
        /// Update Notes while enforcing a concurrency check.
        /// </summary>
        /// <param name="stoEntity">Original DataRow for which Notes will be updated.</param>
        /// <param name="notes">Dataset with updated Notes</param>
        /// <param name="doPervasiveConcurrencyCheck">A pervasive data set shows conflicts in settings across records.  This gets the values from the EP and compares it to
        /// what it currently in the business layer.  An exception is thrown if there are differences.
        ///     <b>Note that the check is only done for pervasive data sets.</b></param>
        public void UpdateNotes(DataRow stoEntity, DataSet notes, bool doPervasiveConcurrencyCheck)
        {
            ArgumentValidator.ValidateNonNullReference(stoEntity, "stoEntity", "NotesService.UpdateNotes");
            ArgumentValidator.ValidateNonNullReference(notes, "notes", "NotesService.UpdateNotes");
            ValidateNotesDataSet(notes);

            InternalUpdateNotes(stoEntity, notes, doPervasiveConcurrencyCheck);
        }

        /// <summary>
        /// Requires at least one table, because the callers only work with Tables[0].
        /// </summary>
        public static void ValidateNotesDataSet(DataSet notes)
        {
            ArgumentValidator.ValidateNonNullReference(notes, "notes", "NotesService.UpdateNotes");
            
            //we need to ensure that we have at least one table in the dataset
            if (notes.Tables.Count < 1)
            {
                throw new ArgumentException(Resources.errMsgInvalidTableCount);
            }
        }

        public static void AddNewNote(bool isPervasive, DataRow drStoItem, DataTable dtNote, string newNoteValue)
        {
            ArgumentValidator.ValidateNonNullReference(drStoItem, "drStoItem", "NotesService.AddNewNote");
            ArgumentValidator.ValidateNonNullReference(dtNote, "dtNote", "NotesService.AddNewNote");
            ArgumentValidator.ValidateNonNullReference(newNoteValue, "newNoteValue", "NotesService.AddNewNote");
            
            DataRow drNote = dtNote.NewRow();
            // The new note copies every other column with a matching name from the item row.
            drNote[SqlNotesFldName] = newNoteValue;
            FillNonNoteRowValuesFromStoItem(drNote, dtNote.Columns, drStoItem);

            //This is not a very good check but I don't have any other means of checking for a SQL style data set
            //short of table names and the like.
            if (!isPervasive)
            {
                // A non-pervasive note gets an empty Guid, as a placeholder the server is expected
                // to replace.
                drNote[SqlNotesFldGuid] = Guid.Empty;
            }

            dtNote.Rows.Add(drNote);
        }

        public static string GetStoItemDescription(DataRow drStoItem)
        {
            ArgumentValidator.ValidateNonNullReference(drStoItem, "drStoItem", "NotesService.GetStoItemDescription");

            //build the columns to excepts
            StringCollection excludeCols = new StringCollection();
            excludeCols.Add(SqlNotesFldName);
            excludeCols.Add(SqlNotesFldGuid);
            excludeCols.Add(SqlNotesFldId); 
            excludeCols.Add(SqlNotesFldTimestamp); 
            
            //call the base class to provide the functionality
            return NotesAndAttachmentsBase.GetStoItemDescription(drStoItem, excludeCols);
        }

        #region Private Method

        /// <summary>
        /// Get the number of pervasive notes contained in the pervasive dataset.
        /// </summary>
        private static int GetNumberOfNotesPervasive(DataSet notes)
        {
            // Tolerates null and empty input by returning 0 instead of throwing.
            if (notes == null || notes.Tables == null || notes.Tables.Count == 0 || notes.Tables[0].Rows == null)
            {
                return 0;
            }

            //let's count the notes
            int numNotes = 0;
            foreach (DataRow dr in notes.Tables[0].Rows)
            {
                if (dr.RowState != DataRowState.Deleted)
                {
                    string noteVal = dr[SqlNotesFldName].ToString();
                    // Empty note values, such as those from "a||b", aren't counted.
                    if (!String.IsNullOrEmpty(noteVal))
                    {
                        numNotes++;
                    }
                }
            }
            
            return numNotes;
        }

        private void InternalUpdateNotes(DataRow stoEntity, DataSet notes, bool doPervasiveConcurrencyCheck)
        {
            if (doPervasiveConcurrencyCheck)
            {
                // The check runs before the update, so a conflict throws and nothing is saved.
                CheckForPervasiveConcurrencyError(stoEntity, notes);
            }

            // Sends only the named-file parameter, with no entity row.
            Hashtable parameters = GetParameters(null);
            EntityService.UpdateEntity(notes, parameters);
        }

        private static void FillNonNoteRowValuesFromStoItem(DataRow drNewRow, DataColumnCollection columns, DataRow drStoItem)
        {
            //now move over all the other values
            foreach (DataColumn dcNew in columns)
            {
                // Columns with no match in the item row keep their default values.
                if (dcNew.ColumnName != SqlNotesFldName)
                {
                    foreach (DataColumn dcItem in drStoItem.Table.Columns)
                    {
                        if (dcItem.ColumnName == dcNew.ColumnName)
                        {
                            drNewRow[dcItem.ColumnName] = drStoItem[dcItem];
                            break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
