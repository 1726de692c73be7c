/*
 * Makes chosen columns of a table read-only, with the rules coming from a component looked up by
 * name. Activation requires a TaskSession, creates the component, stores it in each listed
 * column's extended properties and subscribes to ColumnChanging. Before a listed column changes,
 * the handler fetches that stored component, and if it reports the column or row read-only, it
 * reports a validation error to the session and throws, so the change is not applied.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;

using Sage.AOF;
using Sage.Data.AOF;

namespace Sage.Business.AOF
{
	/// <summary>
	/// When attached, checks for read-only columns.
	/// </summary>
	public class ColumnReadOnlyAgent : EntityRulesAgent
	{
		/// <summary>
		/// Registers the event handlers with the columns specified
		/// </summary>
		protected override void OnActivate()
		{
			if (workingSet is TaskSession)
			{
				SetParameters(this);

				IReadOnlyColumnCheck columnCheck = SageEntityService.CreateComponentFromName(_componentName) as IReadOnlyColumnCheck;
				if (columnCheck == null)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.InvalidComponentName, _componentName, typeof(IReadOnlyColumnCheck).Name));
				}
				foreach (string columnName in _columnNames)
				{
					if (dataTable.Columns.Contains(columnName))
					{
						// The extended properties collection rejects a key that is already
						// present, so a column listed twice makes activation throw here.
						dataTable.Columns[columnName].ExtendedProperties.Add(typeof(IReadOnlyColumnCheck).Name, columnCheck);
					}
					else
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.SpecifiedColumnDoesNotExistOnTable, columnName, dataTable.TableName, this.GetType().Name));
					}
				}
				dataTable.ColumnChanging += new System.Data.DataColumnChangeEventHandler(dataTable_ColumnChanging);
			}
			else
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.TaskSessionRequired, this.GetType().Name));
			}
		}

		private void dataTable_ColumnChanging(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			// Both tests are needed: the column must be listed, and it must carry the component
			// stored at activation.
			if (_columnNames.Contains(e.Column.ColumnName) && e.Column.ExtendedProperties.Contains(typeof(IReadOnlyColumnCheck).Name))
			{
				IReadOnlyColumnCheck readOnlyColumnCheck = e.Column.ExtendedProperties[typeof(IReadOnlyColumnCheck).Name] as IReadOnlyColumnCheck;
				// The column-wide check runs first; the per-row check runs only when the
				// column-wide check returns false.
				if (readOnlyColumnCheck.IsColumnReadOnly((TaskSession)workingSet, e.Column) || readOnlyColumnCheck.IsReadOnly((TaskSession)workingSet, e.Row, e.Column))
				{
					RowColumnException expt = new RowColumnException(e.Row, e.Column.ColumnName, string.Format(CultureInfo.CurrentCulture, Strings.ColumnIsReadOnly), DataRowAction.Change, RowColumnException.MessageType.Error);
					((TaskSession)workingSet).SendValidation(expt);
					throw expt;
				}
			}
		}

		#region properties
		/// <summary>
		/// Gets/sets the name of the component.
		/// </summary>
		[Description("This is the component that implements the IReadOnlyColumnCheck interface (as named in the 'Components' table)")]
		public string ComponentName
		{
			get { return _componentName; }
			set { _componentName = value; }
		}
		private string _componentName;

		/// <summary>
		/// Gets/sets the collection of column names to check.
		/// </summary>
		[Description("This is the collection of columns that need to be checked for read-only")]
		public Collection<string> ColumnNames
		{
			get
			{
				// Returns a copy, so changes a caller makes to the result leave the agent's list
				// as it is.
				Collection<String> copy = new Collection<String>(_columnNames);
				return copy;
			}
			set
			{
				_columnNames = new System.Collections.Generic.List<String>(value);
			}
		}
		private System.Collections.Generic.List<string> _columnNames = new System.Collections.Generic.List<string>();
		#endregion
	}
}
