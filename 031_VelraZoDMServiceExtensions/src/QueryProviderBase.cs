/*
 * Base for query providers. BuildQuery makes a generic Query using the DocumentManager's query
 * index list, then has the subclass add its conditions. Subclasses read record fields through
 * GetField, or a single stored-procedure result through GetScalarData. Connection details and the
 * file and record numbers are fixed at construction.
 */
namespace VelraZo.DMServiceExtensions
{
  using System;
  using System.Globalization;

  using Sage.AOF;
  using Sage.Data.AOF;
  using Sage.Data.CRE;
  using Sage.Data.CRE.Transactional;
  using VelraZo.DMBusiness;
  using VelraZo.DMQuery;
  using VelraZo.DMServiceManager;

  public abstract class QueryProviderBase : IQueryProvider
  {
    private string _dataFolder;
    private string _userId;
    private string _passwd;
    private short _fileNum;
    private short _recordNum;
    private DocumentManager _dm;

    protected QueryProviderBase(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
    {
      _dataFolder = dataFolder;
      _userId = uid;
      _passwd = pwd;
      _fileNum = fileNum;
      _recordNum = recordNum;
      _dm = dm;
    }

    public abstract void AddQueryConditions(Query q);

    /// <summary>
    /// A null or empty name returns an empty string. Otherwise each call opens a new data folder,
    /// dictionary and record, maps the name to a field number, and returns its value as text.
    /// </summary>
    protected string GetField(string fieldName)
    {
      string result = string.Empty;

      if (!string.IsNullOrEmpty(fieldName))
      {
        IVirtualDataFolder dataFolderObj = new DataFolder(_dataFolder, CursorMode.Browse, _userId, _passwd);
        IVirtualDictionary dict = new XioDictionary(dataFolderObj, _fileNum);
        XioRecord rec = new XioRecord(dataFolderObj, _fileNum, _recordNum, dict);

        int fieldNum = dict.GetFieldNum(fieldName);
        object val = rec.GetField(fieldNum);
        result = val.ToString();
      }

      return result;
    }

    protected static object GetScalarData(string sp, WorkingSet ws)
    {
      DataAccessor dataAccessor = new DataAccessor(CurrentConnectionInfo.GetAccountingInfo());
      // A procedure name p becomes the command "Call " followed by the accounting name resolved
      // for p.
      string cmd = string.Format(CultureInfo.InvariantCulture, "Call {0}", StoredProcsNameResolver.AccountingName(sp));
      return dataAccessor.ExecuteScalarCommand(DataAccessor.RawCommandsGroup, cmd, ws);
    }

    public Query BuildQuery()
    {
      Query q = new Query();
      q.IndexListReference = _dm.Settings.IndexList.QueryIndexes;
      q.Type = Query.QueryType.Generic;
      // Runs after the index list and type are set, so subclasses see both.
      AddQueryConditions(q);

      return q;
    }
  }
}
