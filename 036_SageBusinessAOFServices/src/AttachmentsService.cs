using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    /// <summary>
	/// This class implements the IAttachmentsService
	/// </summary>
    public class AttachmentsService : NotesAndAttachmentsBase
	{
        /// <summary>
        /// The name of the attachment string field in the attachments dataset.
        /// </summary>
        public const string SqlAttachmentsFldName = "Name";

        /// <summary>
        /// The name of the attachment Description field in the attachments dataset.
        /// </summary>
        public const string SqlAttachmentsFldDesc = "Description";

        /// <summary>
        /// The name of the attachment Location field in the attachments dataset.
        /// </summary>
        public const string SqlAttachmentsFldLocation = "Location";

        /// <summary>
        /// The name of the attachment FileModifiedTime field in the attachments dataset.
        /// </summary>
        public const string SqlAttachmentsFileModifiedTime = "FileModifiedTime";

        /// <summary>
        /// The name of the attachment Owner field in the attachments dataset.
        /// </summary>
        public const string SqlAttachmentsFldOwner = "Owner";

        /// <summary>
        /// The name of the attachment ID field in the attachments dataset.
        /// </summary>
        public const string SqlAttachmentsFldId = "AttachmentId";

        /// <summary>
        /// The name of the attachment Timestamp field in the attachments dataset.
        /// </summary>
        public const string SqlAttachmentFldTimestamp = "AttachmentTimestamp";

        /// <summary>
		/// Constructs a new AttachmentsService. This is not a valid constructor.
		/// </summary>
        private AttachmentsService() : base() {}

        /// <summary>
        /// Constructs a new AttachmentsService.
        /// </summary>
        /// <param name="operationName">The name of the OperationSet to use, typically
        /// this will be the name of the OperationSet.</param>
        public AttachmentsService(string operationName)
        {
            // The name is checked before InitializeService, so an empty operation name throws
            // before any service state is set.
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "AttachmentsService.AttachmentsService");
            // Passes an empty named file name and no entity service, and uses the inherited
            // Session as the connection.
            InitializeService(operationName, "", Session, null);
        }

        /// <summary>
        /// Constructs a new AttachmentsService.
        /// </summary>
        /// <param name="operationName">The name of the OperationSet to use, typically
        /// this will be the name of the OperationSet.</param> 
        /// <param name="entityService">An entity service associated with the given session.
        /// This is needed for those users (such as document management,) who may have
        /// a session which is not the default session which can be retrieved using
        /// the EntityService property.  A good example is document management, where
        /// the document browser has a completely different session; it does however need
        /// to open the document manager, and hence needs to create all these objects.</param>
        public AttachmentsService(string operationName, IEntityService entityService)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "AttachmentsService.AttachmentsService");
            ArgumentValidator.ValidateNonNullReference(entityService, "entityService", "AttachmentsService.AttachmentsService");
            // The caller's entity service goes to InitializeService; no session is needed.
            InitializeService(operationName, "", null, entityService);
        }

        /// <summary>
        /// Constructs a new AttachmentsService.
        /// </summary>
        /// <param name="operationName">The name of the OperationSet to use, typically
        /// this will be the name of the OperationSet.</param>
        /// <param name="connectionInfo">The ISession to use for connection with the AOF.</param>
        public AttachmentsService(string operationName, ISession connectionInfo)
        {
		    ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "AttachmentsService.AttachmentsService");
            ArgumentValidator.ValidateNonNullReference(connectionInfo, "connectionInfo", "AttachmentsService.AttachmentsService");
            InitializeService(operationName, "", connectionInfo, null);
        }

		/// <summary>
		/// Constructs a new AttachmentsService.
		/// </summary>
		/// <param name="operationName">The name of the OperationSet to use, typically
		/// this will be the name of the OperationSet.</param>
		/// <param name="namedFileName">The name of the OperationSet to use. This can be null,
		/// if so, the run-time argument for --service is used.</param>
        public AttachmentsService(string operationName, string namedFileName)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "AttachmentsService.AttachmentsService");
            ArgumentValidator.ValidateNonEmptyString(namedFileName, "namedFileName", "AttachmentsService.AttachmentsService");
            // Uses the inherited Session, as the overloads without an ISession argument do.
            InitializeService(operationName, namedFileName, Session, null);
        }

        /// <summary>
        /// Constructs a new AttachmentsService.
        /// </summary>
        /// <param name="operationName">The name of the OperationSet to use, typically
        /// this will be the name of the OperationSet.</param>
        /// <param name="namedFileName">The name of the OperationSet to use. This can be null,
        /// if so, the run-time argument for --service is used.</param>
        /// <param name="connectionInfo">The ISession to use for connection with the AOF.</param>
        public AttachmentsService(string operationName, string namedFileName, ISession connectionInfo)
        {
            ArgumentValidator.ValidateNonEmptyString(operationName, "operationName", "AttachmentsService.AttachmentsService");
            ArgumentValidator.ValidateNonEmptyString(namedFileName, "namedFileName", "AttachmentsService.AttachmentsService");
            ArgumentValidator.ValidateNonNullReference(connectionInfo, "connectionInfo", "AttachmentsService.AttachmentsService");
            InitializeService(operationName, namedFileName, connectionInfo, null);
        }

		/// <summary>
        /// Retrieves the attachments for the specified stoEntity.
		/// </summary>
        /// <param name="stoEntity">The DataRow representing this STO item.</param>
		/// <returns>A DataSet of Attachments for this STO item.</returns>
		public DataSet GetAttachments(DataRow stoEntity)
		{
            ArgumentValidator.ValidateNonNullReference(stoEntity, "stoEntity", "AttachmentsService.GetAttachments");
            // The parameters that select the attachments come from this STO row, so a different
            // row reads a different attachment set.
            Hashtable parameters = GetParameters(stoEntity);
			return EntityService.GetEntity(EntityName, OperationName, parameters, false);
		}

		/// <summary>
		/// Gets the number of attachments in the attachments DataSet.
		/// </summary>
        /// <param name="attachments">A DataSet from a previous call to GetAttachments.</param>
        /// <returns>The number of Attachments in the parameter.</returns>
        public static int GetNumberOfAttachments(DataSet attachments)
        {
            // ValidateAttachmentsDataSet also rejects null, but this check names the public method
            // in the error.
            ArgumentValidator.ValidateNonNullReference(attachments, "attachments", "AttachmentsService.GetNumberOfAttachments");
            // A DataSet with no tables throws ArgumentException here, so the row count is only
            // taken when at least one table exists.
            ValidateAttachmentsDataSet(attachments);
            return GetNumberOfRows(attachments);
		}

		/// <summary>
		/// This method provides update capabilities to the attachments service (adds, updates, deletes).
		/// <para>
		/// The simple scenario would be to call GetAttachments, then add, update, inert or delete
		/// attachments from the dataset returned from the Get. Then finally call update to update the
		/// AOF with the changes.
		/// </para>
		/// <para>
		/// More complex scenarios are possible, however. For example, the list of attachments could
		/// be cached and not updated until later, so as to preserve server resources. In addition,
		/// this method can be called multiple times as well. Basically, once can can create, populate,
		/// and change the dataset, and then call this method anytime it needs to be updated in the AOF.
		/// Or, update can be called infrequently compared to Get are reliquishing the server's session.
		/// Basically the programmer has full control over when the AOF is hit and in what way. The only
		/// thing to keep in mind is that an Update signifies a server update. So Get's and Update are
		/// somewhat close to read and write financial apis.
		/// </para>
		/// </summary>
        /// <param name="stoEntity">The DataRow representing the STO item the attachments
        /// are for</param>
		/// <param name="attachments">
		/// A DataSet that represents what is to be updated on the AOF. This DataSet
		/// can be created anytime a call is made to gather attachments, i.e., it is returned as part
		/// of GetAttachments, but can also be returned via CreateEmptyAttachmentsDataSet.
		/// The Attachments section (table) of THIS component contains a DataRow for each attachment.
		/// A corresponding DataRowState indicates the actions:
		/// <list type="bullet">
		/// <item><term> System.Data.DataRowState.Added</term></item>
		/// <item><term> System.Data.DataRowState.Unchanged (which effectively means no change)</term></item>
		/// <item><term> System.Data.DataRowState.Deleted</term></item>
		/// <item><term> System.Data.DataRowState.Modified</term></item>
		/// </list>
		/// </param>
        public void UpdateAttachments(DataRow stoEntity, DataSet attachments)
        {
            ArgumentValidator.ValidateNonNullReference(stoEntity, "stoEntity", "AttachmentsService.UpdateAttachments");
            ArgumentValidator.ValidateNonNullReference(attachments, "attachments", "AttachmentsService.UpdateAttachments");
            // The DataSet is validated before the concurrency check or the server call, so a
            // DataSet with no tables never reaches the server.
            ValidateAttachmentsDataSet(attachments);
            // This overload always runs the concurrency check against stoEntity; use the
            // three-argument overload to skip it.
            InternalUpdateAttachments(stoEntity, attachments, true);
        }

        /// <summary>
        /// This method provides update capabilities to the attachments service (adds, updates, deletes).
        /// <para>
        /// The simple scenario would be to call GetAttachments, then add, update, inert or delete
        /// attachments from the dataset returned from the Get. Then finally call update to update the
        /// AOF with the changes.
        /// </para>
        /// <para>
        /// More complex scenarios are possible, however. For example, the list of attachments could
        /// be cached and not updated until later, so as to preserve server resources. In addition,
        /// this method can be called multiple times as well. Basically, once can can create, populate,
        /// and change the dataset, and then call this method anytime it needs to be updated in the AOF.
        /// Or, update can be called infrequently compared to Get are reliquishing the server's session.
        /// Basically the programmer has full control over when the AOF is hit and in what way. The only
        /// thing to keep in mind is that an Update signifies a server update. So Get's and Update are
        /// somewhat close to read and write financial apis.
        /// </para>
        /// </summary>
        /// <param name="stoEntity">The DataRow representing the STO item the attachments
        /// are for</param>
        /// <param name="attachments">
        /// A DataSet that represents what is to be updated on the AOF. This DataSet
        /// can be created anytime a call is made to gather attachments, i.e., it is returned as part
        /// of GetAttachments, but can also be returned via CreateEmptyAttachmentsDataSet.
        /// The Attachments section (table) of THIS component contains a DataRow for each attachment.
        /// A corresponding DataRowState indicates the actions:
        /// <list type="bullet">
        /// <item><term> System.Data.DataRowState.Added</term></item>
        /// <item><term> System.Data.DataRowState.Unchanged (which effectively means no change)</term></item>
        /// <item><term> System.Data.DataRowState.Deleted</term></item>
        /// <item><term> System.Data.DataRowState.Modified</term></item>
        /// </list>
        /// </param>
        /// <param name="doPervasiveConcurrencyCheck">If TRUE, this will check the attachments
        /// for modifications to the STO Entity; this is needed when the
        /// attachments are to be updated separately from the STO entity.</param>
        public void UpdateAttachments(DataRow stoEntity, DataSet attachments, bool doPervasiveConcurrencyCheck)
        {
            ArgumentValidator.ValidateNonNullReference(stoEntity, "stoEntity", "AttachmentsService.UpdateAttachments");
            ArgumentValidator.ValidateNonNullReference(attachments, "attachments", "AttachmentsService.UpdateAttachments");
            ValidateAttachmentsDataSet(attachments);
            // With doPervasiveConcurrencyCheck false, stoEntity is checked for null but otherwise
            // unused, because the update parameters do not come from it.
            InternalUpdateAttachments(stoEntity, attachments, doPervasiveConcurrencyCheck);
        }

        /// <summary>
        /// Validates the Attachments DataSet. Currently, this simply checks that it is
        /// non-null, and that there is at least one DataTable in Tables collection.
        /// </summary>
        /// <param name="attachments">The DataSet to validate.</param>
        /// <exception cref="System.ArgumentException">Thrown if there aren't enough tables in the DataSet.</exception>
        public static void ValidateAttachmentsDataSet(DataSet attachments)
        {
            ArgumentValidator.ValidateNonNullReference(attachments, "attachments", "AttachmentsService.ValidateAttachmentsDataSet");
            // Only the table count is checked; column names are not. A DataSet with one empty
            // table passes.
            if (attachments.Tables.Count < 1)
            {
                throw new System.ArgumentException(Sage.Business.AOF.Services.Resources.errMsgInvalidTableCount);
            }
        }

        /// <summary>
        /// This method adds a new row to an attachment DataTable.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">One of the parameters to the function is null.</exception>
        /// <param name="isPervasive">TRUE if the attachments are to be updated by calling the STO entity's update
        /// function; this is required if you are going to save the STO entity along with the attachments. FALSE
        /// if you want to save the attachments but not update the STO item.</param>
        /// <param name="drStoItem">The DataRow to the which the attachment will be added; this is a "Row" in
        /// a Sales, Service, or other Sage.LS1 module.</param>
        /// <param name="dtAttachment">The DataTable to modify.</param>
        /// <param name="name">The name of the attachment.</param>
        /// <param name="desc">The description of the attachment.</param>
        /// <param name="location">The location of the attachment.</param>
        /// <param name="fileModifiedDateTime">The time the attached file was last modified.</param>
        /// <param name="owner">The owner of the attachment.</param>
        public static void AddNewAttachment(bool isPervasive, DataRow drStoItem, DataTable dtAttachment, string name,
                                            string desc, string location, DateTime fileModifiedDateTime, string owner)
        {
            ArgumentValidator.ValidateNonNullReference(drStoItem, "drStoItem", "AttachmentsService.AddNewAttachment");
            ArgumentValidator.ValidateNonNullReference(dtAttachment, "dtAttachment", "AttachmentsService.AddNewAttachment");
            ArgumentValidator.ValidateNonNullReference(name, "name", "AttachmentsService.AddNewAttachment");
            ArgumentValidator.ValidateNonNullReference(location, "location", "AttachmentsService.AddNewAttachment");
            // Owner must be non-null even when isPervasive is true and the value is never written.
            ArgumentValidator.ValidateNonNullReference(owner, "owner", "AttachmentsService.AddNewAttachment");
            // The row is filled in full before Rows.Add, so constraints are checked against
            // complete values.
            DataRow drNew = dtAttachment.NewRow();
            drNew[SqlAttachmentsFldName] = name;
            drNew[SqlAttachmentsFldLocation] = location;
            drNew[SqlAttachmentsFileModifiedTime] = fileModifiedDateTime;
            // In pervasive mode, Description and Owner are left at the column defaults. The copy
            // from the STO row skips those two columns, so they stay unset.
            if (!isPervasive)
            {
                drNew[SqlAttachmentsFldDesc] = desc;
                drNew[SqlAttachmentsFldOwner] = owner;
            }
            // This runs after the attachment fields are set. FileModifiedTime, AttachmentId and
            // AttachmentTimestamp are not in its skip list, so a same-named column on the STO row
            // overwrites them; the value set just above is replaced.
            FillNonAttachmentRowValuesFromStoItem(drNew, dtAttachment.Columns, drStoItem);
            // Adding the row marks it as Added, and the next UpdateAttachments sends it as an
            // insert.
            dtAttachment.Rows.Add(drNew);
        }

        /// <summary>
        /// This method extracts various pieces of information that can be used in an attachment description.
        /// </summary>
        /// <param name="drStoItem">The DataRow in some Sage.LS1 module DataTable.</param>
        /// <returns>A formatted string containing relevant attachment data.</returns>
        public static string GetStoItemDescription(DataRow drStoItem)
        {
            // These are the attachment table's own column names. They are passed with the row to
            // the base overload that builds the text.
            StringCollection strings = new StringCollection();
            strings.Add(SqlAttachmentsFldName);
            strings.Add(SqlAttachmentsFldDesc);
            strings.Add(SqlAttachmentsFldLocation);
            strings.Add(SqlAttachmentsFldOwner);
            strings.Add(SqlAttachmentFldTimestamp);
            strings.Add(SqlAttachmentsFileModifiedTime);
            strings.Add(SqlAttachmentsFldId);
            return GetStoItemDescription(drStoItem, strings);
        }
		
        private void InternalUpdateAttachments(DataRow stoEntity, DataSet attachments, bool doPervasiveConcurrencyCheck)
        {
            // The check runs before the update, so if it throws, nothing is sent to the server.
            if (doPervasiveConcurrencyCheck)
            {
                CheckForPervasiveConcurrencyError(stoEntity, attachments);
            }
            // Null means the update parameters are built without the STO row; the row only reaches
            // the concurrency check.
            Hashtable parameters = GetParameters(null);
            // The whole DataSet is sent. Each row's DataRowState decides whether it is added,
            // changed or deleted, and unchanged rows have no effect.
            EntityService.UpdateEntity(attachments, parameters, (WorkingSet)null, false);
        }

        /// <summary>
        /// This method fills a set of DataColumns, from a DataRow, with the relevant data.
        /// </summary>
        /// <param name="drNewRow">The row to the added or modified.</param>
        /// <param name="columns">The columns of the new row's table.</param>
        /// <param name="drStoItem">The row from which the data is to be drawn.</param>
        private static void FillNonAttachmentRowValuesFromStoItem(DataRow drNewRow, DataColumnCollection columns, DataRow drStoItem)
        {
            // The outer loop runs once per attachment column and the inner loop once per STO
            // column, so cost is the product of the two column counts. For example, 10 columns by
            // 40 columns is at most 400 comparisons.
            foreach (DataColumn col in columns)
            {
                // Name, Description, Location and Owner belong to the attachment itself and are
                // never taken from the STO row. Every other column is copied when the STO row has
                // a column with the same name.
                if (col.ColumnName != SqlAttachmentsFldName &&
                    col.ColumnName != SqlAttachmentsFldDesc &&
                    col.ColumnName != SqlAttachmentsFldLocation &&
                    col.ColumnName != SqlAttachmentsFldOwner)
                {
                    // this copies values from the drStoItem into the appropriate columns
                    // in the attachment table
                    foreach (DataColumn testCol in drStoItem.Table.Columns)
                    {
                        // The name comparison is ordinal and case-sensitive, so "ItemId" and
                        // "ItemID" do not match and the column is left unset.
                        if (testCol.ColumnName == col.ColumnName)
                        {
                            // The value is copied as is, including DBNull.
                            drNewRow[testCol.ColumnName] = drStoItem[testCol];
                            // Only the first matching STO column is used.
                            break;
                        }
                    }
                }
            }
        }
    }
}
