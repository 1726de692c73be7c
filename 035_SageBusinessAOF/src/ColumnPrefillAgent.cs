using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;

using Sage.AOF;

namespace Sage.Business.AOF
{
	/// <summary>
	/// Handles the dirty work of calling the Prefill() method.
	/// </summary>
	public class ColumnPrefillAgent : EntityRulesAgent
	{
		/// <summary>
		/// Registers the event handlers with the columns specified
		/// </summary>
		protected override void OnActivate()
		{
			// Prefill needs a TaskSession, so any other working set is rejected at activation.
			if (workingSet is TaskSession)
			{
				SetParameters(this);
				_prefillService = SageEntityService.CreateComponentFromName(_componentName) as IPrefillColumns;
				if (_prefillService == null)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.InvalidComponentName, _componentName, typeof(IPrefillColumns).Name));
				}
				foreach (string columnName in _columnNames)
				{
					if (!dataTable.Columns.Contains(columnName))
					{
						// Every trigger column must exist on the table; one missing name stops
						// activation.
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.SpecifiedColumnDoesNotExistOnTable, columnName, dataTable.TableName, this.GetType().Name));
					}
				}
				// ColumnChanged is used rather than ColumnChanging so Prefill sees the new value
				// already stored in the row.
				dataTable.ColumnChanged += new System.Data.DataColumnChangeEventHandler(dataTable_ColumnChanged);
			}
			else
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.TaskSessionRequired, this.GetType().Name));
			}
		}

		private void dataTable_ColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			// Prefill may itself set trigger columns; this flag stops those changes from calling
			// Prefill again recursively.
			if (_prefilling) return;

			if (_columnNames.Contains(e.Column.ColumnName))
			{
				_prefilling = true;
				// The flag is cleared even if Prefill throws, so later changes still trigger
				// prefill.
				try
				{
					_prefillService.Prefill((TaskSession)workingSet, e.Row, e.Column);
				}
				finally
				{
					_prefilling = false;
				}
			}
		}

		#region properties
		/// <summary>
		/// Gets/sets the name of the component.
		/// </summary>
		[Description("This is the name of the component (as listed in the metadata table 'Components') that implements the IPrefillColumns interface")]
		public string ComponentName
		{
			get { return _componentName; }
			set { _componentName = value; }
		}
		private string _componentName;

		/// <summary>
		/// Gets/sets the collection of column names to check.
		/// </summary>
		[Description("This is the set of columns that when changED will trigger the call to the prefill method")]
		public Collection<string> TriggerColumns
		{
			get
			{
				// A copy is returned so edits to it leave the trigger list unchanged.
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

		#region data members
		private bool _prefilling;
		private IPrefillColumns _prefillService;
		#endregion
	}
}
