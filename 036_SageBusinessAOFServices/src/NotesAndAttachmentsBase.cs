using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Collections.Specialized;
using System.Threading;

using Sage.AOF;
using Sage.Diagnostics;
namespace Sage.Business.AOF.Services
{
    //This base class is intended to be used to maintain notes and attachments (these have common operations)
    public class NotesAndAttachmentsBase
    {
        //the stuff passed to the services 
        private const string _namedFileParam = "@NamedFile";

        //This pervasive field delimiter is defined here (instead of having its own type) to encapsulate related data functionality
        public const char PervasiveNotesAndAttachsDelim = '|';
        //This extended property indicates if a data set is from a pervasive or non pervasive source
        public const string ExtPropNameIsPervasiveData = "IsPervasiveData"; //bool
        
        //instance of the service that should be used to retrieve data (must be set prior to use)
        private SageEntityService _service = null;

        //properties *must be* set prior to use
        private string _entityName = null;
        private string _operationName = null;
        private string _namedFile = null;

        //support for passing a separate named service to pervasive handlers
        protected string EntityName
        {
            get { return _entityName; }
            set { _entityName = value; }
        }

        protected string OperationName
        {
            get { return _operationName; }
            set { _operationName = value; }
        }

        protected string NamedFile
        {
            get { return _namedFile; }
            set { _namedFile = value; }
        }

        protected SageEntityService EntityService
        {
            get { return _service; }
        }

        /// <summary>
        /// Returns 0 when there is no table. The count includes rows in any state, deleted ones
        /// too.
        /// </summary>
        protected static int GetNumberOfRows(DataSet items)
        {
            if (items.Tables.Count == 0 || items.Tables[0].Rows == null)
            {
                return 0;
            }
            return items.Tables[0].Rows.Count;
        }

        /// <summary>
        /// Initialize the entity service used by this service.
        /// </summary>
        /// <param name="operationName">Operation name in ApplicationServices.xml.</param>
        /// <param name="namedFileName">Name of the named file in ApplicationServices.xml.</param>
        /// <param name="session">Session used to create the entity service when none is passed.</param>
        /// <param name="entityService">EntityService to use.</param>
        protected void InitializeService(string operationName, string namedFileName, ISession session, IEntityService entityService)
        {
            this.OperationName = operationName;
            this.NamedFile = namedFileName;

            if (entityService != null)
            {
                _service = (SageEntityService) entityService;
            }
            else
            {
                _service = (SageEntityService) EntityServiceFactory.Create(session);
            }

            EntityName = _service.GetEntityNameForOperationName(operationName);
        }

        protected Hashtable GetParameters(DataRow stoEntity)
        {
            Hashtable parameters = new Hashtable();

            if (stoEntity != null)
            {
                // Omitted when stoEntity is null, which is how InternalUpdateNotes sends its
                // update.
                parameters[Constants.ParameterRow] = stoEntity;		// our current item
            }

            // The named-file parameter is only sent when one was configured; constructors without
            // one pass "".
            if (!string.IsNullOrEmpty(_namedFile))
            {
                parameters[_namedFileParam] = _namedFile;	// .sage file
            }

            return parameters;
        }

        ///<summary>
        /// Return a description of the non special columns in a sto item.
        /// </summary>
        /// <param name="drStoItem"></param>
        /// <param name="colNamesToExclude">Column names to exclude</param>
        ///<returns></returns>
        protected static string GetStoItemDescription(DataRow drStoItem, StringCollection colNamesToExclude)
        {
            ArgumentValidator.ValidateNonNullReference(drStoItem, "drStoItem", "NotesAndAttachmentsBase.GetStoItemDescription");
            ArgumentValidator.ValidateNonNullReference(colNamesToExclude, "colNamesToExclude", "NotesAndAttachmentsBase.GetStoItemDescription");

            StringBuilder sbItemDesc = new StringBuilder();
            foreach (DataColumn dataColumn in drStoItem.Table.Columns)
            {
                if (!colNamesToExclude.Contains(dataColumn.ColumnName))
                {
                    // The output looks like: Col1 'v1', Col2 'v2'. Values are formatted with the
                    // current thread's culture.
                    string delimeter = sbItemDesc.Length == 0 ? "" : ", ";
                    sbItemDesc.AppendFormat(Thread.CurrentThread.CurrentCulture, "{0}{1} '{2}'", delimeter, dataColumn.ColumnName, drStoItem[dataColumn].ToString());
                }
            }

            return sbItemDesc.ToString();
        }

        /// <summary>
        /// Only runs for sets flagged as pervasive. Non-pervasive sets pass through without any
        /// check.
        /// </summary>
        protected void CheckForPervasiveConcurrencyError(DataRow stoEntity, DataSet dsNew)
        {
            ArgumentValidator.ValidateNonNullReference(stoEntity, "stoEntity", "NotesAndAttachmentsBase.CheckForPervasiveConcurrencyError");
            ArgumentValidator.ValidateNonNullReference(dsNew, "dsNew", "NotesAndAttachmentsBase.CheckForPervasiveConcurrencyError");

            bool hasPervasiveFunkyStuff = dsNew.ExtendedProperties.Contains(ExtPropNameIsPervasiveData);
            
            if (hasPervasiveFunkyStuff)
            {
                //for a pervasive concurrency check we get a current copy from the db and compare it with
                //the updated data set.  If anything is different we blow up.
                bool isEqual = true;

                Hashtable parameters = GetParameters(stoEntity);
                // Fresh server data, to compare with the original values of the edited set.
                DataSet currentDs = EntityService.GetEntity(EntityName, OperationName, parameters, false);

                //first compare the schemas just to make sure we're not comparing apples and oranges
                if (dsNew.GetXmlSchema() != currentDs.GetXmlSchema())
                {
                    isEqual = false;
                }
                else
                {
                    foreach (DataTable dtNew in dsNew.Tables)
                    {
                        //compare the row counts
                        if (GetNumberOfRowsNotNew(dtNew) != currentDs.Tables[dtNew.TableName].Rows.Count)
                        {
                            isEqual = false;
                            break;
                        }

                        //walk the number of rows comparing value for value
                        for (int iRow = 0; iRow < dtNew.Rows.Count; iRow++)
                        {
                            DataRow drNew = dtNew.Rows[iRow];

                            if (drNew.RowState != DataRowState.Added)
                            {
                                DataRow drCurrent = null;
                                if (iRow >= currentDs.Tables[dtNew.TableName].Rows.Count)
                                {
                                    isEqual = false;
                                    break;
                                }
                                
                                drCurrent = currentDs.Tables[dtNew.TableName].Rows[iRow];
                                if (drCurrent == null)
                                {
                                    isEqual = false;
                                    break;
                                }

                                //simple walk the columns and compare them
                                foreach (DataColumn col in dtNew.Columns)
                                {
                                    // The Original version is compared, so the user's own edits
                                    // don't count as conflicts. A DBNull original only matches a
                                    // DBNull current value.
                                    object origVal = drNew[col, DataRowVersion.Original];
                                    if (!origVal.Equals(drCurrent[col.ColumnName]))
                                    {
                                        isEqual = false;
                                        break;
                                    }
                                }
                            }

                            if (!isEqual) { break; }
                        }

                        if (!isEqual) { break; }
                    }
                }

                if (!isEqual)
                {
                    //fake that the concurrency error came from the xml provider
                    //This is so the refresh code has a chance to fix the problem on save
                    DBConcurrencyException dex = new DBConcurrencyException();
                    throw new DataUpdateException("", dex);
                }
            }
        }

        protected ISession Session
        {
            get
            {
                // The session is read from the global working set, and the getter throws when none
                // has been stored there.
                WorkingSet workingSet = new WorkingSet();

                if (workingSet.Contains(Constants.Session, WorkingSetScope.AppDomain))
                {
                    return (workingSet.GetValue(Constants.Session, WorkingSetScope.AppDomain) as ISession);
                }

                throw new DataException(Resources.errMsgConnectionNotSet);
            }
        }

        /// <summary>
        /// Counts every row except Added ones, which keeps deleted rows so the count matches the
        /// server's.
        /// </summary>
        private static int GetNumberOfRowsNotNew(DataTable tbl)
        {
            int i = 0;
            foreach (DataRow dr in tbl.Rows)
            {
                if (dr.RowState != DataRowState.Added)
                {
                    i++;
                }
            }
            return i;
        }

    }
}
