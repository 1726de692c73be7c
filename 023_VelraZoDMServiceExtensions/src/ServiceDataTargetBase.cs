/*
 * Answers data requests from the message service with values and tables drawn from the accounting
 * database or a shared message board. ServiceDataTargetBase reads the accounting credentials and
 * the shared service objects. TSCustomDataTarget routes each message either to a scalar
 * stored-procedure call or to GetData, and GetData runs only when every "Active" condition in the
 * context parameters holds. The derived targets override GetData and DataListActive to build
 * location lists and job-cost lists, and they fall back to "standard" procedures when no job
 * applies or no rows come back. Every database call goes through Execute or ExecuteScalar, and
 * results reach the caller through ReturnValue.
 */
using System;
using System.Xml;
using System.Data;

using Sage.AOF;
using Sage.Business.CRE;
using Sage.Data.AOF;
using Sage.Data.CRE;
using Sage.Messaging;
using Sage.Xml;

using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMServiceManager;
using System.Data.SqlClient;
using System.Globalization;

using VelraZo.DMServiceExtensions.Resources;

namespace VelraZo.DMServiceExtensions
    {
    #region Service Data Target Base
    public abstract class ServiceDataTargetBase : ServiceTargetBase
        {
        #region Protected Properties
        /// <summary>
        /// Reads the Database of the current accounting connection; if GetAccountingInfo returns
        /// another connection type, the "as" cast gives null and this access throws
        /// NullReferenceException.
        /// </summary>
        protected string AccountingDataFolder
            {
            get
                {
                AccountingConnectionInfo connectionInfo = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
                return connectionInfo.Database;
                }
            }

        protected string AccountingUid
            {
            get
                {
                AccountingConnectionInfo connectionInfo = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
                return connectionInfo.UserId;
                }
            }

        /// <summary>
        /// Decrypts the stored password only when it is non-empty, so an empty value is returned
        /// unchanged and never reaches Crypto.
        /// </summary>
        protected string AccountingPwd
            {
            get
                {
                string result;
                AccountingConnectionInfo connectionInfo = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
                string encryptedData = connectionInfo.EncryptedPassword;
                if (encryptedData.Length > 0)
                    result = Crypto.GetDecryptedString( encryptedData );
                else
                    result = encryptedData;

                return result;
                }
            }

		/// <summary>
		/// Message board kept in service state under "SMMessageBoard"; null when it is absent or of
		/// another type, which SMLocationTarget uses to switch its list off.
		/// </summary>
		protected Sage.Messaging.IMessageBoard SM
			{
			get { return ServiceState[ "SMMessageBoard" ] as Sage.Messaging.IMessageBoard; }
			}


		/// <summary>
		/// SqlConnection kept in service state under "RMConnection", or null when absent or of
		/// another type.
		/// </summary>
		protected SqlConnection RM
			{
			get { return ServiceState[ "RMConnection" ] as SqlConnection; }
			}
		#endregion
		/// <summary>
		/// True only for a string that is non-null and has at least one character.
		/// </summary>
		protected static bool IsStringValid(string x)
			{
			return ((x != null ) && (x.Length > 0));
			}
		};
#endregion

#region Target Classes
class TSCustomDataTarget : ServiceDataTargetBase
	{
	/// <summary>
	/// The id "TS_ScalarDataTarget" returns a single value; every other id is treated as a table
	/// request that is gated by the Active conditions.
	/// </summary>
	protected override IMessageResponse HandleMessage(MessageTypeDescriptorReader reader, ServiceState serviceState)
		{
		IMessageResponse response = null;
		DataTable data = null;

		try
			{
			switch (reader.MessageId)
				//
				// by request
				//
				{
				case "TS_ScalarDataTarget":
					ReturnValue = GetScalarData();
					break;

				default:
					//
					// by datalist...
					//
					if (DataListActive())
						{
						data = GetData();
						// An empty table becomes null, so callers see an inactive list and an
						// empty list the same way; only non-empty tables have their columns passed
						// to Index.ColumnMap.
						if (data != null && data.Rows.Count == 0)
							data = null;
						if (data != null)
							Index.ColumnMap.UpdateColumns( data );

						ReturnValue = data;
						}
					else
						ReturnValue = null;

					break;
				}

			response = new SuccessResponse();
			}
		catch (System.Security.SecurityException)
			{
			// A security exception counts as "no data" rather than as a failure: ReturnValue is
			// cleared and success is still reported.
			ReturnValue = null;
			response = new SuccessResponse();
			}
		catch (Exception e)
			{
			// Any other exception becomes an ErrorResponse, and ReturnValue keeps whatever it held
			// before.
			response = new ErrorResponse(e);
			}

		return response;
		}

	/// <summary>
	/// The Active children of the context parameters are all ANDed together; with no Active nodes
	/// at all the list counts as active.
	/// </summary>
	protected virtual bool DataListActive()
		{
		XmlNode contextNodeParams = ContextNodeParams;
		XmlNodeList activeNodes = contextNodeParams.SelectNodes( "./Active" );

		return EvalActiveNodes(activeNodes);
		}

	/// <summary>
	/// Logical AND that stops at the first false node; for example, with [true, false, true] the
	/// third node is never evaluated. An empty list yields true.
	/// </summary>
	bool EvalActiveNodes(XmlNodeList activeNodes)
		{
		bool evalResult = true;

		foreach (XmlNode node in activeNodes)
			{
			evalResult = EvalActiveNode(node);
			if (false == evalResult)
				break;
			}

		return evalResult;
		}




	/// <summary>
	/// A node without a Type attribute throws here, because GetNamedItem returns null; any
	/// unrecognised Type falls through to false at the end.
	/// </summary>
	bool EvalActiveNode(XmlNode activeNode)
		{
		string typeValue = activeNode.Attributes.GetNamedItem( "Type" ).Value;

		switch (typeValue)
			{
			case "AppExists":
				{
				bool appExists = InstalledAppsTarget.IsInstalled( activeNode.InnerText, ServiceState );
				return appExists;
				}

			case "FileExists":
				{
				bool fileExists = InstalledAppsTarget.FileExists( activeNode.InnerText, ServiceState );
				return fileExists;
				}

			case "Or":
				{
				bool orExists = EvalActiveOrNode( activeNode );
				return orExists;
				}

			//
			//  And Targets...
			//
			case "And":
				{
				//
				//  This is only used in a cond block, all children must eval to true...
				//
				bool evalResult = EvalActiveNodes( activeNode.SelectNodes( "./Active" ) );
				return evalResult;
				}

			case "Cond":
				{
				//
				//  This is only used for selecting a result block, see if all of the 
				//  active blocks (And, Or) evaluate to true and the extract that
				//  block's list of active conditions to evaluate.
				//
				bool condResult = false;
				// A Cond whose own conditions hold but whose Result fails does not end the search,
				// so later Cond blocks are still tried, and false is returned when none succeeds.
				foreach (XmlNode node in activeNode.SelectNodes( "./Cond" ))
					{
					if (EvalActiveNodes( node.SelectNodes( "./Active" ) ))
						{
						//
						// load the result and evaluate the active blocks of it
						//
						XmlNode result = node.SelectSingleNode( "./Result" );
						condResult = EvalActiveNodes( result.SelectNodes( "./Active" ) );
						if (condResult)
							break;
						}
					}

				return condResult;
				}
			
			case "AccountingTableExists":
				{
				bool tableExists = false;
				using (WorkingSet ws = new WorkingSet())
					{
					// The node text is passed as @tableName; any non-empty string returned counts
					// as an existing table, while a null or non-string result counts as missing.
					ws.AddValue( "@tableName", activeNode.InnerText );

					string existingTableName = ExecuteScalar( CurrentConnectionInfo.GetAccountingInfo(),
						StoredProcsNameResolver.AccountingName( "spAccountingTableName" ),
						ws ) as string;

					if (!string.IsNullOrEmpty( existingTableName ))
						tableExists = true;
					}

				return tableExists;
				}

			case "SectionActive":
				{
				bool isActive = false;
				// Without a FormattingService in service state the section is reported inactive.
				FormattingService formatService = ServiceState[ "FormattingService" ] as FormattingService;
				if (null != formatService)
					{
					int location, length;
					formatService.Parse( activeNode.InnerText, out location, out length );
					// A location of 0 from Parse is taken as "no section"; otherwise the section
					// is active when its length is non-zero.
					if (0 != location)
						isActive = (0 != formatService.GetSectionLength( location, length ));
					}

				return isActive;
				}

			case "IndexHasValue":
				{
				// Defaults to true when no Document is present, so this condition fails only when
				// a document exists and the named index is null, empty or not a string.
				bool hasvalue = true;
				if ( Document != null )
					{
					string name = Document.GetIndexValue( activeNode.InnerText ) as string;
					hasvalue = !string.IsNullOrEmpty( name );
					}
				return hasvalue;
				}
			}

		return false;
		}

	/// <summary>
	/// Logical OR that stops at the first true node; an Or with no Active children yields false.
	/// </summary>
	private bool EvalActiveOrNode(XmlNode orNode)
		{
		bool orResult = false;
		foreach (XmlNode node in orNode.SelectNodes( "./Active" ))
			{
			orResult = EvalActiveNode( node );
			if (orResult)
				break;
			}

		return orResult;
		}


	/// <summary>
	/// Takes the procedure name from the Name attribute of the StoredProc child; without that child
	/// it returns null, so HandleMessage reports no data. The procedure runs without parameters.
	/// </summary>
	protected virtual DataTable GetData()
		{
		XmlNode contextParams = ContextNodeParams;
		XmlNode sp = contextParams.SelectSingleNode( "./StoredProc" );
		string storedProc = GetStoredProcName(sp);

		if (string.IsNullOrEmpty(storedProc))
			return null;

		return Execute(
			CurrentConnectionInfo.GetAccountingInfo(),
			StoredProcsNameResolver.AccountingName(storedProc),
			null);
		}


	/// <summary>
	/// When Parameters exists, its value wins even if it is null; Document is consulted only when
	/// Parameters itself is null.
	/// </summary>
	protected virtual object GetParameterValue(string indexName)
		{
		object value = null;
		if (Parameters != null)
			value = Parameters.GetSingleValue(indexName);
		else if (Document != null)
			value = Document.GetIndexValue(indexName);
		return value;
		}


	/// <summary>
	/// Uses the same StoredProc lookup as GetData but returns only the single value from
	/// ExecuteScalar.
	/// </summary>
	protected virtual object GetScalarData()
		{
		XmlNode contextParams = ContextNodeParams;
		XmlNode sp = contextParams.SelectSingleNode( "./StoredProc" );
		string storedProc = GetStoredProcName(sp);

		if (string.IsNullOrEmpty(storedProc))
			return null;

		return ExecuteScalar(
			CurrentConnectionInfo.GetAccountingInfo(),
			StoredProcsNameResolver.AccountingName(storedProc),
			null);
		}



   /// <summary>
   /// A StoredProc node that has no Name attribute throws here rather than returning null.
   /// </summary>
   protected static string GetStoredProcName(XmlNode node)
		{
		if (node == null)
			return null;
		return node.Attributes.GetNamedItem("Name").Value;
		}


   /// <summary>
   /// Builds the command text in the invariant culture, so an sp of "spX" becomes "Call spX", and
   /// runs it in the raw-command group with the optional parameter set.
   /// </summary>
   protected static DataTable Execute(IConnectionInfo connectionInfo, string sp, WorkingSet ws)
		{
		if (connectionInfo == null)
			{
			throw new ArgumentNullException("con", Resources.DMServiceExtensions.msgValidDbConnRequired);
			}

		DataAccessor da = new DataAccessor(connectionInfo);
		string commandText = string.Format(CultureInfo.InvariantCulture, "Call {0}", sp);
		return da.GetDataTable(DataAccessor.RawCommandsGroup, commandText, ws);
		}


	/// <summary>
	/// Same command form as Execute, returning the first value instead of a table; a null
	/// connection info throws ArgumentNullException.
	/// </summary>
	protected static object ExecuteScalar( IConnectionInfo connectionInfo, string sp, WorkingSet ws )
		{
		if (connectionInfo == null)
			{
			throw new ArgumentNullException("connectionInfo", Resources.DMServiceExtensions.msgValidDbConnRequired);
			}

		DataAccessor da = new DataAccessor(connectionInfo);
		string commandText = string.Format(CultureInfo.InvariantCulture, "Call {0}", sp);
		return da.ExecuteScalarCommand(DataAccessor.RawCommandsGroup, commandText, ws);
		}
	}
#endregion

#region Location target
/// <summary>
/// Lists message-board locations as ALIAS/NAME rows; the list is active only when the Active
/// conditions hold and a message board is present.
/// </summary>
class SMLocationTarget : TSCustomDataTarget
	{
	/// <summary>
	/// Placeholders {0} to {2} are filled with the escaped data folder, user id and password.
	/// </summary>
	public const string SMCommCenterRequestFormat = "<DataConnection URL=\"{0}\"/>" +
		"<Security UID=\"{1}\" Password=\"{2}\"/>" +
		"<LibraryLicense Name=\"SMCommCenter\" ID=\"00000000-0000-0000-0000-000000000000\"/>";

	/// <summary>
	/// Asks for the Alias and Name of every Location entity.
	/// </summary>
	const string LocationsRequest = "<Message><Get Entity=\"Location\">" +
		"<Properties><Property Name=\"Alias\"/><Property Name=\"Name\"/></Properties>" +
		"</Get></Message>";

	#region SM request
	/// <summary>
	/// Escaping keeps quotes or ampersands in the credentials from breaking the attribute XML; each
	/// read decrypts the password again.
	/// </summary>
	string SMCommCenterRequest
		{
		get
			{
			MessageTypeDescriptor fd = new MessageTypeDescriptor( "SMCommCenterRequest" ); 
			fd.ExtendedXml = string.Format(System.Globalization.CultureInfo.InvariantCulture,
				SMCommCenterRequestFormat,
				XmlStringEscape.Escape( this.AccountingDataFolder ),
				XmlStringEscape.Escape( this.AccountingUid ),
				XmlStringEscape.Escape( this.AccountingPwd ));

			return fd.Xml;
			}
		}
	#endregion

	bool IsActiveTarget()
		{
		if (SM == null)
			return false;

		return true;
		}

	protected override bool DataListActive()
		{
		// The base conditions are evaluated first, and the board check runs only if they pass.
		return base.DataListActive() && IsActiveTarget();
		}

	#region Data processing
	/// <summary>
	/// The invariant locale makes the sorting and comparisons on this table independent of the
	/// server's culture.
	/// </summary>
	static DataTable CreateTable()
		{
		// create a datatable to return location aliases and names.
		DataTable data = new DataTable( "SM_LOCATIONS" );
		data.Locale = System.Globalization.CultureInfo.InvariantCulture;
		data.Columns.Add( "ALIAS", typeof( string ) );
		data.Columns.Add( "NAME", typeof( string ) );

		return data;
		}

	private XmlDocument GetSMLocations()
		{
		string response = SM.SendMessage( SMCommCenterRequest, LocationsRequest );
		MessageResponseCollection col = new MessageResponseCollection( response );

		// Any error in the board's reply is raised as an exception, which HandleMessage turns into
		// an ErrorResponse.
		col.ThrowExceptionIfErrorExists();

		ISuccessResponse imresponse = col.Successes.Item( 0 );
		XmlDocument result = new XmlDocument();
		// The first return parameter of the first success carries the XML holding the locations.
		result.LoadXml( imresponse.ReturnParams.Item( 0 ).Xml);
		return result;
		}


	protected override DataTable GetData()
		{
		DataTable result = CreateTable();
		XmlDocument smLocations = GetSMLocations();

		// The "//Location" path matches Location elements at any depth in the reply.
		XmlNodeList locations = smLocations.SelectNodes( "//Location" );

		foreach (XmlNode location in locations)
			{
			DataRow dr = result.NewRow();
			dr[ "ALIAS" ] = XmlHelper.GetRequiredAttribute( location, "Alias" );
			dr[ "NAME" ] = XmlHelper.GetRequiredAttribute( location, "Name" );
			result.Rows.Add( dr );
			}

		// The sort applies only to DefaultView; the rows in the table itself stay in reply order.
		result.DefaultView.Sort = "ALIAS";
		return result;
		}
	#endregion
	}
#endregion

#region Job List target
/// <summary>
/// Prefers the PJ job procedure. If that call throws and JC is installed, it falls back to the JC
/// procedure; if JC is not installed, the original exception is rethrown. With neither application
/// installed the result is null.
/// </summary>
class JobListTarget : TSCustomDataTarget
	{
	protected override DataTable GetData()
		{
		if (InstalledAppsTarget.IsInstalled("PJ", ServiceState))
			{
			try
				{
				DataTable list = Execute( CurrentConnectionInfo.GetAccountingInfo(),
					StoredProcsNameResolver.AccountingName( "spPJJob" ), null );
				return list;
				}
			catch (Exception)
				{
				if (InstalledAppsTarget.IsInstalled("JC", ServiceState))
					return Execute( CurrentConnectionInfo.GetAccountingInfo(),
						StoredProcsNameResolver.AccountingName( "spJCJob" ), null );
				else
					throw;
				}
			}
		else if (InstalledAppsTarget.IsInstalled("JC", ServiceState))
			return Execute( CurrentConnectionInfo.GetAccountingInfo(),
				StoredProcsNameResolver.AccountingName( "spJCJob" ), null );
		else
			return null;
		}
	}
#endregion

#region Extra Number list target
class JCExtraListTarget : TSCustomDataTarget
	{
	#region Support
	/// <summary>
	/// Unboxes the scalar as a short, so a result of another type or a null result throws; only a
	/// value of 2 means extras are tracked.
	/// </summary>
	protected static bool TrackingExtras()
		{
		short trackingExtras = (short)ExecuteScalar( CurrentConnectionInfo.GetAccountingInfo(),
			StoredProcsNameResolver.AccountingName( "spJCTrackingExtras" ), null );

		return (trackingExtras == 2);
		}

	/// <summary>
	/// Reads TS_JC_Job as a string; a value that is not a string gives null.
	/// </summary>
	protected string Job()
		{
		string job = GetParameterValue("TS_JC_Job") as string;
		return job;
		}

	protected bool HasJob()
		{
		string job = Job();
		return !string.IsNullOrEmpty(job);
		}

	/// <summary>
	/// An empty job returns false without querying; otherwise the job exists only when the first
	/// cell of spJCJobExists's result is the int 1.
	/// </summary>
	protected bool IsJobValid()
		{
		int jobExists = 0;
		string job = Job();
		if ((job != null) && (job.Length > 0 ))
			{
			using (WorkingSet ws = new WorkingSet())
				{
				ws.AddValue("@job", Job());

				// Validate job
				DataTable jobTable = Execute(CurrentConnectionInfo.GetAccountingInfo(),
					StoredProcsNameResolver.AccountingName("spJCJobExists"), ws);

				if (null != jobTable)
					jobExists = (int)jobTable.Rows[ 0 ][ 0 ];
				}
			}

		return (jobExists == 1);
		}
	
	/// <summary>
	/// Requires both the Active conditions and JCListActive, which for this class means extras
	/// tracking is on.
	/// </summary>
	protected override bool DataListActive()
		{
		return base.DataListActive() && JCListActive();
		}

	protected virtual bool JCListActive()
		{
		return TrackingExtras();
		}
	#endregion

	protected override DataTable GetData()
		{
		DataTable result;
		if (HasJob() && IsJobValid())
			{
			using (WorkingSet ws = new WorkingSet())
				{
				ws.AddValue("@job", Job());
				result = Execute(CurrentConnectionInfo.GetAccountingInfo(),
					StoredProcsNameResolver.AccountingName("spJCExtra"), ws);
				}
			}
		else 
			return Execute(CurrentConnectionInfo.GetAccountingInfo(),
				StoredProcsNameResolver.AccountingName("spJCExtraNoJob"), null);

		return result;
		}
	}
#endregion

#region Cost Code list target
class JCCostCodeListTarget : JCExtraListTarget
	{
	/// <summary>
	/// Cost codes are listed whether or not extras are tracked.
	/// </summary>
	protected override bool JCListActive()
		{
		return true;
		}

	protected string Extra()
		{
		string extra = GetParameterValue("TS_JC_Extra") as string;
		return extra;
		}

	
	protected override DataTable GetData()
		{
		DataTable costCodes = null;
		bool noCosts = true;
		if (HasJob() && IsJobValid())
			{
			if (JCExtraListTarget.TrackingExtras())
				{
				string extra = Extra();
				if (IsStringValid(extra))
					{
					using (WorkingSet ws = new WorkingSet())
						{
						ws.AddValue("@job", Job());
						ws.AddValue("@extra", extra);
						costCodes = Execute(CurrentConnectionInfo.GetAccountingInfo(),
							StoredProcsNameResolver.AccountingName("spJCCostCode"), ws);
						}
					}
				else
					{
					using (WorkingSet ws = new WorkingSet())
						{
						ws.AddValue("@job", Job());
						costCodes = Execute(CurrentConnectionInfo.GetAccountingInfo(),
							StoredProcsNameResolver.AccountingName("spJCCostCodeNoExtra"), ws);
						}
					}
				}
			else
				{
				using (WorkingSet ws = new WorkingSet())
					{
					ws.AddValue("@job", Job());
					costCodes = Execute(CurrentConnectionInfo.GetAccountingInfo(),
						StoredProcsNameResolver.AccountingName("spJCCostCodeWJob"), ws);
					}
				}

			// Only a non-empty job-specific result keeps noCosts false; an empty result falls
			// through to the standard list.
			if (costCodes.Rows.Count > 0)
				noCosts = false;
			}

		if (noCosts)
			costCodes = Execute(CurrentConnectionInfo.GetAccountingInfo(),
				StoredProcsNameResolver.AccountingName("spJCStandardCostCode"), null);

		return costCodes;
		}
	}
#endregion

#region Category list target
class JCCategoryListTarget : JCCostCodeListTarget
	{
	#region Support
	protected string CostCode()
		{
		string costcode = GetParameterValue("TS_JC_CostCode") as string;
		return costcode;
		}

	protected bool HasCostCode()
		{
		string costcode = CostCode();
		return !string.IsNullOrEmpty(costcode);
		}

	static bool UsingCategories()
		{
		short usingCateogries = (short)ExecuteScalar( CurrentConnectionInfo.GetAccountingInfo(),
			StoredProcsNameResolver.AccountingName( "spJCUsingCategories" ), null );

		return (usingCateogries == 1);
		}

	/// <summary>
	/// The category list is active only when spJCUsingCategories returns 1.
	/// </summary>
	protected override bool JCListActive()
		{
		return UsingCategories();
		}
	#endregion
	
	/// <summary>
	/// Unlike cost codes, the job is not validated and extras tracking is not checked here; whether
	/// an extra is present alone chooses between spJCCategory and spJCCategoryNoExtra. A missing
	/// job or cost code, or an empty result, falls back to spJCStandardCategory.
	/// </summary>
	protected override DataTable GetData()
		{
		DataTable categories = null;
		bool noCategories = true;
		if (HasJob() && HasCostCode())
			{
			string extra = Extra();
			if (IsStringValid(extra))
				{
				using (WorkingSet ws = new WorkingSet())
					{
					ws.AddValue("@job", Job());
					ws.AddValue("@extra", extra);
					ws.AddValue("@costcode", CostCode());
					categories = Execute(CurrentConnectionInfo.GetAccountingInfo(),
						StoredProcsNameResolver.AccountingName("spJCCategory"), ws);
					}
				}
			else
				{
				using (WorkingSet ws = new WorkingSet())
					 {
					ws.AddValue("@job", Job());
					ws.AddValue("@costcode", CostCode());
					categories = Execute(CurrentConnectionInfo.GetAccountingInfo(),
						 StoredProcsNameResolver.AccountingName("spJCCategoryNoExtra"), ws);
					 }
				}

			if (categories.Rows.Count > 0)
				noCategories = false;
			}

		if (noCategories)
			categories = Execute(CurrentConnectionInfo.GetAccountingInfo(),
				StoredProcsNameResolver.AccountingName("spJCStandardCategory"), null);

		return categories;
		}
	}
#endregion

#region Commitment list target

class JCCommitmentTarget : JCCategoryListTarget
 	{
	/// <summary>
	/// Overrides the category gate, so commitments are listed whether or not categories are used.
	/// </summary>
	protected override bool JCListActive()
		{
		return true;
		}
	
	/// <summary>
	/// A valid job selects spJCCommitment; otherwise spJCStandardCommitment runs. An empty
	/// job-specific result is returned as is and is not replaced by the standard list.
	/// </summary>
	protected override DataTable GetData()
		{
		DataTable commitments;
		if (HasJob() && IsJobValid())
			{
			using (WorkingSet ws = new WorkingSet())
				{
				ws.AddValue("@job", Job());
				commitments = Execute(CurrentConnectionInfo.GetAccountingInfo(),
					StoredProcsNameResolver.AccountingName("spJCCommitment"), ws);
				}
			}
		else 
			return Execute(CurrentConnectionInfo.GetAccountingInfo(),
				StoredProcsNameResolver.AccountingName("spJCStandardCommitment"), null );

		return commitments;
		}
	}
#endregion
}
