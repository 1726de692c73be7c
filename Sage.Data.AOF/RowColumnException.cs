using System;
using System.Data;

namespace Sage.Data.AOF
{
    /// <summary>
    /// A rule's verdict on one column of one row: the row, the column, what was being done to the
    /// row and how serious it is. Sent to the session's validation targets and thrown to cancel a change.
    /// </summary>
    public class RowColumnException : Exception
    {
        public enum MessageType
        {
            Error,
            Warning
        }

        private readonly DataRow _row;
        private readonly string _columnName;
        private readonly DataRowAction _action;
        private readonly MessageType _type;

        public RowColumnException(DataRow row, string columnName, string message, DataRowAction action, MessageType type)
            : base(message)
        {
            _row = row;
            _columnName = columnName;
            _action = action;
            _type = type;
        }

        public DataRow Row
        {
            get { return _row; }
        }

        public string ColumnName
        {
            get { return _columnName; }
        }

        public DataRowAction Action
        {
            get { return _action; }
        }

        public MessageType Type
        {
            get { return _type; }
        }
    }
}
