using System;
using System.Data;

using Sage.Data.CRE;
using Sage.Data.AOF;
using Sage.Data.MetaData;

namespace Sage.Business.CRE
{
	/// <summary>
	/// Manages the accounting, system and office connections. Returns data accessors for each of the connections.
	/// </summary>
	internal sealed class ConnectionManager
	{
		#region Private attributes

		private DataAccessor _acctAccessor;
		private DataAccessor _sysAccessor;
	    private DataAccessor _timberlineOfficeAccessor;
		private string _acctString;
		private string _sysString;
		private Sage.Data.CRE.AccountingConnectionInfo _acctConnection; 
		private Sage.Data.CRE.TimberlineOfficeConnectionInfo _timberlineOfficeConnectionInfo;
		/// <summary>
		/// Data path used by SetupWorkingSetForNUnit with an empty user name and password.
		/// </summary>
		private static readonly string NUnitTestPath = "tsPath://TestData/Construction";
		#endregion

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the ConnectionManager class.
		/// </summary>
		internal ConnectionManager()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ConnectionManager class.
		/// </summary>
		internal ConnectionManager(string accountingDataPath, string userId, string password)
		{
			// Opens core, system and company connections right away, so construction can fail on a
			// bad path or credentials.
			_acctConnection = SetAccountingConnectionInfoPath(accountingDataPath, userId, password);
		}

        /// <summary>
        /// Initializes a new instance of the ConnectionManager class for timberline office database.
        /// </summary>
        /// <param name="connectionInfo"></param>
        internal ConnectionManager(Sage.Data.CRE.TimberlineOfficeConnectionInfo connectionInfo)
        {
            _timberlineOfficeConnectionInfo = connectionInfo;
        }
		
		internal ConnectionManager(Sage.Data.CRE.AccountingConnectionInfo connectionInfo)
		{
			_acctConnection = connectionInfo;
		}

		#endregion

		#region Static Methods

		internal static void SetupWorkingSetForNUnit()
		{
			// Sets the process-wide accounting info rather than this instance's.
			CurrentConnectionInfo.SetAccountingInfo(SetAccountingConnectionInfoPath(NUnitTestPath,"", "")); 
		}

		private static AccountingConnectionInfo SetAccountingConnectionInfoPath(string dataPath, string userId, string password)
		{
			CRESession session = new CRESession();
			ConnectionProvider.EstablishCoreConnection(session);
			ConnectionProvider.EstablishSystemConnection(session);
			session.CompanyDataFolder = dataPath;
			session.UserName = userId;
			session.Password = password;			
			// Company connections are established only after folder, user and password are set on
			// the session.
			ConnectionProvider.EstablishCompanyConnections(session);	
			return session.CompanyDataFolderConnection;
		}

		#endregion Static Methods

		#region Connections, Accessors, and Connection Strings

		internal DataAccessor AccountingAccessor
		{
			get
			{
				// A Timberline Office connection serves both the accounting and system accessors.
				if(IsTimberlineOfficeConnection)
				{
					return CreateAccessor(ConnectionInfoType.TimberlineOffice) ? _timberlineOfficeAccessor : null;
				}
				else
				{
					if(_acctAccessor == null)
					{
					  
						// The connection string is recorded so ConnectionChanged can detect a
						// switch, and the refresh handler is attached once per accessor; after
						// ResetAccessor a new accessor gets its own handler.
						if(CreateAccessor(ConnectionInfoType.Accounting))
						{
							IDbConnection connection = _acctAccessor.Provider.GetConnection();
						

							_acctString = connection.ConnectionString;
							_acctAccessor.Provider.ReleaseConnection(connection);
							_acctAccessor.Provider.RefreshData += new RefreshDataHandler(AccountingProvider_RefreshData);
						}
					}
				}
				// Null when no accounting connection info is available.
				return _acctAccessor;
			}
		}

		internal bool AccountingConnectionExists
		{
			get
			{
				return AccountingAccessor != null;
			}
		}
        internal bool IsTimberlineOfficeConnection
        {
            get
            {
                return _timberlineOfficeConnectionInfo != null;
            }
        }

		internal DataAccessor SystemAccessor
		{
			get
			{
			    if(IsTimberlineOfficeConnection)
			    {
			        return CreateAccessor(ConnectionInfoType.TimberlineOffice) ? _timberlineOfficeAccessor : null;
			    }
			    // Unlike the accounting path, the result of CreateAccessor is not checked here.
			    if(_sysAccessor == null)
				{
					CreateAccessor(ConnectionInfoType.System);
					IDbConnection connection = _sysAccessor.Provider.GetConnection();

					_sysString = connection.ConnectionString;
					_sysAccessor.Provider.ReleaseConnection(connection);
				}
				return _sysAccessor;
			}
		}

		internal bool ConnectionChanged(ConnectionInfoType connInfoType, string connString)
		{
			// Timberline Office connections are never reported as changed.
			return (connInfoType == ConnectionInfoType.Accounting && connString != _acctString) ||
				(connInfoType == ConnectionInfoType.System && connString != _sysString);
		}

		/// <summary>
		/// The next accessor read rebuilds the accessor and records its connection string again.
		/// </summary>
		internal void ResetAccessor(ConnectionInfoType connInfoType)
		{
			if (connInfoType == ConnectionInfoType.Accounting)
			{
				_acctAccessor = null;
			}
			else if (connInfoType == ConnectionInfoType.System)
			{
				_sysAccessor = null;
			}
		}

		#endregion

		#region private

		/// <summary>
		/// Returns false only when no accounting info is found; the system and Timberline Office
		/// branches always report true.
		/// </summary>
		private bool CreateAccessor(ConnectionInfoType connInfoType)
		{
			bool ret = true;
			if (connInfoType == ConnectionInfoType.Accounting)
			{
				IConnectionInfo info = GetAccountingConnection();
				if (info != null)
				{
				    _acctAccessor = new DataAccessor(info);
					ret = _acctAccessor != null;
				}
                else
                {
                    ret = false; 
                }
			}
			else if (connInfoType == ConnectionInfoType.System)
			{
				IConnectionInfo info = CurrentConnectionInfo.GetSystemInfo();
				_sysAccessor = new DataAccessor(info);
			}
            else if (connInfoType == ConnectionInfoType.TimberlineOffice && _timberlineOfficeAccessor == null)
            {
                //The timberline office connection is passed in through the constructor,
                //during a Background Service AOF connection.  If it is null, this is
                //AppDomain initialization of the ConnectionManager as a static instance
                //within DatabaseControlLoader.  At that time the connection string is the
                //default empty value.  For AppDomain initialization, set the connection info
                //to the CurrentConnectionInfo (mostly empty), and later a Fill() or
                //Load() will have a valid ConnectionInfo passed in as a parameter.
                if (_timberlineOfficeConnectionInfo == null)
                {
                    _timberlineOfficeConnectionInfo =
                        CurrentConnectionInfo.GetTimberlineOfficeInfo() as
                        Sage.Data.CRE.TimberlineOfficeConnectionInfo;
                }
                
                // Built once; later calls keep the existing accessor even if the connection info
                // changes.
                _timberlineOfficeAccessor = new DataAccessor(_timberlineOfficeConnectionInfo);
            }
			return ret; 
		}

		private IConnectionInfo GetAccountingConnection()
		{
			// Info passed to the constructor wins over the process-wide current info.
			IConnectionInfo connInfo = _acctConnection;
			if (connInfo == null)
			{
				connInfo = CurrentConnectionInfo.GetAccountingInfo();
			}
			return connInfo;
		}
		
		#endregion

		#region Accounting connection events

		internal event DataRefreshedHandler AccountingDataRefreshed;

		private void AccountingProvider_RefreshData(object sender)
		{
			if (AccountingDataRefreshed != null)
			{
				// Raised with null arguments whenever the accounting provider refreshes.
				AccountingDataRefreshed(this, null);
			}
		}

		#endregion
	}
}
