// Stands in for the accounting data files (the transactional Xio layer) of a data folder, in the
// same file database as FileDataBridge: XIO_FILES.xml lists the data files (FILE_NUM, FILE_NAME,
// APP_ABBR, FILE_TYPE); each data file is one table <FILE_NAME>.xml whose RECORD_NUM column holds
// the record type of a row and whose columns are the file's fields, numbered in column order.
// The record of a type that the application has open is the one last fetched in this process
// (the first of that type until then).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Sage.Data.CRE.Transactional
{
    public enum CursorMode
    {
        Browse,
        Read
    }

    /// <summary>A data folder opened for a user.</summary>
    public interface IVirtualDataFolder
    {
        string Path { get; }
        DataTable ReadDataFile(int fileNum);
        DataRow FileEntry(int fileNum);
    }

    /// <summary>The dictionary of one data file.</summary>
    public interface IVirtualDictionary
    {
        int GetFieldNum(string fieldName);
        FileDef GetFileDef();
    }

    /// <summary>What the dictionary says of a data file.</summary>
    public class FileDef
    {
        public string AppAbbr { get; set; }
        public char FileType { get; set; }
    }

    public class DataFolder : IVirtualDataFolder
    {
        private readonly FileDataBridge _bridge;

        public DataFolder(string path, CursorMode mode, string userId, string password)
        {
            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException("Data folder not found: " + path);
            }
            Path = path;
            _bridge = new FileDataBridge(path);
        }

        public string Path { get; private set; }

        public DataRow FileEntry(int fileNum)
        {
            DataRow[] rows = _bridge.ReadTable("XIO_FILES").Select("FILE_NUM = " + fileNum);
            if (rows.Length == 0)
            {
                throw new StoredProcedureException("Data file " + fileNum + " not found in " + Path);
            }
            return rows[0];
        }

        public DataTable ReadDataFile(int fileNum)
        {
            return _bridge.ReadTable((string)FileEntry(fileNum)["FILE_NAME"]);
        }
    }

    public class XioDictionary : IVirtualDictionary
    {
        private readonly IVirtualDataFolder _folder;
        private readonly int _fileNum;

        public XioDictionary(IVirtualDataFolder folder, int fileNum)
        {
            _folder = folder;
            _fileNum = fileNum;
        }

        public int GetFieldNum(string fieldName)
        {
            DataColumn column = _folder.ReadDataFile(_fileNum).Columns[fieldName];
            if (column == null)
            {
                throw new StoredProcedureException("Field " + fieldName + " not in data file " + _fileNum);
            }
            return column.Ordinal;
        }

        public FileDef GetFileDef()
        {
            DataRow entry = _folder.FileEntry(_fileNum);
            return new FileDef { AppAbbr = (string)entry["APP_ABBR"], FileType = Convert.ToChar(entry["FILE_TYPE"]) };
        }
    }

    /// <summary>The open record of one record type of a data file.</summary>
    public class XioRecord
    {
        private static readonly Dictionary<string, int> s_current = new Dictionary<string, int>();
        private readonly IVirtualDataFolder _folder;
        private readonly int _fileNum;
        private readonly int _recordNum;

        public XioRecord(IVirtualDataFolder folder, int fileNum, int recordNum, IVirtualDictionary dictionary)
        {
            _folder = folder;
            _fileNum = fileNum;
            _recordNum = recordNum;
        }

        private string Key
        {
            get { return System.IO.Path.GetFullPath(_folder.Path) + "|" + _fileNum + "|" + _recordNum; }
        }

        private DataRow[] Rows
        {
            get { return _folder.ReadDataFile(_fileNum).Select("RECORD_NUM = " + _recordNum); }
        }

        /// <summary>Makes the first record of the type the open one; false when there is none.</summary>
        public bool FetchFirst(int key, bool lockRecord)
        {
            lock (s_current)
            {
                s_current[Key] = 0;
            }
            return Rows.Length > 0;
        }

        public object GetField(int fieldNum)
        {
            DataRow[] rows = Rows;
            int current;
            lock (s_current)
            {
                s_current.TryGetValue(Key, out current);
            }
            if (current >= rows.Length)
            {
                throw new StoredProcedureException("No record of type " + _recordNum + " in data file " + _fileNum);
            }
            return rows[current][fieldNum];
        }
    }
}
