/*
 * Forwards changes in the agent's DataTable to a named component that implements IValidate.
 * OnActivate needs a TaskSession working set. It creates the component once into _validateService,
 * checks that every listed column exists, and subscribes to ColumnChanging, plus RowChanging
 * unless ValidateRow is false. Column changes reach ValidateColumn only for listed columns, while
 * every row change reaches ValidateRow. Any exception the component throws propagates out of the
 * table event to the code making the change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using Sage.AOF;
using Sage.Data.AOF;
using Sage.LS1.Core;

namespace Sage.Business.AOF
{
    /// <summary>
    /// This agent passes column and row changes to a given component so that it can validate them
    /// </summary>
    public class ValidationAgent : EntityRulesAgent
    {
        #region Properties

        /// <summary>
        /// This is the component that performs the validation
        /// </summary>
        [Description("This is the component that implements the IValidateColumn interface (as named in the 'Components' table)")]
        public string ComponentName
        {
            get { return _componentName; }
            set { _componentName = value; }
        }

        [Description("Specify true if you want to validate the enture row or false if you just want to validate the columns.")]
        public bool ValidateRow
        {
            get { return _validateRow; }
            set { _validateRow = value; }
        }

        /// <summary>
        /// The setter copies the given items into a new list. The getter's Collection wraps this
        /// list, so items added through it reach the field.
        /// </summary>
        List<string> _columnNames = new List<string>();
        /// <summary>
        /// This is the collection of columns that need to be validated
        /// </summary>
        [Description("This is the collection of columns that need to be validated")]
        public Collection<string> ColumnNames
        {
            get
            {
                return new Collection<string>(_columnNames);
            }
            set
            {
                _columnNames = new List<string>(value);
            }
        }
        #endregion

        #region Private Members

        string _componentName;
        /// <summary>
        /// Defaults to true, so row validation stays on unless it is configured off.
        /// </summary>
        bool _validateRow = true;
        IValidate _validateService;

        #endregion

        #region Overriden Functions
        protected override void OnActivate()
        {
            if (workingSet is TaskSession)
            {
                SetParameters(this);

                // Null when the name cannot be created or the object lacks IValidate; activation
                // then throws.
                _validateService = SageEntityService.CreateComponentFromName(_componentName) as IValidate;
                if (_validateService == null)
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Strings.InvalidComponentName, _componentName, typeof(IValidate).Name));

                // Only checks that each column exists; nothing is stored on the columns. The
                // handler filters by this name list instead.
                foreach (var columnName in _columnNames)
                {
                    if (!dataTable.Columns.Contains(columnName))
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            Strings.SpecifiedColumnDoesNotExistOnTable, columnName, dataTable.TableName, GetType().Name));
                }

                dataTable.ColumnChanging += new DataColumnChangeEventHandler(dataTable_ColumnChanging);
                // Row changes are forwarded unless ValidateRow is set to false.
                if (_validateRow)
                    dataTable.RowChanging += new DataRowChangeEventHandler(dataTable_RowChanging);
            }
            else
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.TaskSessionRequired, GetType().Name));
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Not filtered by column: every row change in the table is passed on.
        /// </summary>
        void dataTable_RowChanging(object sender, DataRowChangeEventArgs e)
        {
            _validateService.ValidateRow((TaskSession)workingSet, e.Row);
        }

        /// <summary>
        /// The event fires for every column of the table, so the name list is searched on each
        /// change.
        /// </summary>
        void dataTable_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            if (_columnNames.Contains(e.Column.ColumnName))
                _validateService.ValidateColumn((TaskSession)workingSet, e.Row, e.Column, e.ProposedValue);
        }
        #endregion
    }
}
