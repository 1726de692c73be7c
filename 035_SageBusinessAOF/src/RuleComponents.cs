using System.Data;
using Sage.AOF;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Fills other columns of a row after one of the trigger columns changed (ColumnPrefillAgent).
    /// </summary>
    public interface IPrefillColumns
    {
        void Prefill(TaskSession taskSession, DataRow row, DataColumn column);
    }

    /// <summary>
    /// Tells whether a column, for all rows or for one row, may not be changed (ColumnReadOnlyAgent).
    /// </summary>
    public interface IReadOnlyColumnCheck
    {
        bool IsColumnReadOnly(TaskSession taskSession, DataColumn column);

        bool IsReadOnly(TaskSession taskSession, DataRow row, DataColumn column);
    }

    /// <summary>
    /// Tells whether a proposed value is one of the permitted values of a column (ColumnValidateValuesAgent).
    /// </summary>
    public interface IValidValueColumnCheck
    {
        bool ValidValue(TaskSession taskSession, DataRow row, DataColumn column, object value);
    }

    /// <summary>
    /// Validates column and row changes; rejects a change by throwing (ValidationAgent).
    /// </summary>
    public interface IValidate
    {
        void ValidateColumn(TaskSession taskSession, DataRow row, DataColumn column, object proposedValue);

        void ValidateRow(TaskSession taskSession, DataRow row);
    }

    /// <summary>
    /// A component that lets the user pick items for a list field.
    /// </summary>
    public interface IPicklist
    {
        DataTable GetItems();
    }
}
