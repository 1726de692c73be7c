/*
 * Rejects proposed column values in the agent's DataTable by asking a named component that
 * implements IValidValueColumnCheck. OnActivate needs a TaskSession as working set. It creates the
 * component, stores it in the ExtendedProperties of each listed column under the interface name,
 * and subscribes to ColumnChanging. The handler fetches the component again from the changing
 * column; when the component refuses the value, the handler sends a RowColumnException to the
 * session and then throws that same exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using Sage.AOF;
using Sage.Business.AOF;
using Sage.Data.AOF;
using Sage.LS1.Core;

namespace Sage.Business.AOF
{
    /// <summary>
    /// This agent will check the new values of columns against a given component to validate that
    /// they are within permissible values
    /// </summary>
    public class ColumnValidateValuesAgent : EntityRulesAgent
    {
        #region Properties

        /// <summary>
        /// This is the component that implements the IValidValueColumnCheck interface
        /// </summary>
        [Description("This is the component that implements the IValidValueColumnCheck interface")]
        public string ComponentName
        {
            get { return _componentName; }
            set { _componentName = value; }
        }

        /// <summary>
        /// The setter copies the given items into a new list, so later changes to the passed
        /// collection do not reach the agent.
        /// </summary>
        List<string> _columnNames = new List<string>();
        /// <summary>
        /// This is the collection of columns whose values need to be checked
        /// </summary>
        [Description("This is the collection of columns whose values need to be checked")]
        public Collection<string> ColumnNames
        {
            get
            {
                // Collection<string> wraps this list instead of copying it, so items added through
                // the returned collection end up in the field.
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

        #endregion

        #region Overriden Functions
        protected override void OnActivate()
        {
            if (workingSet is TaskSession)
            {
                // Called before the component name and the column list are read below.
                SetParameters(this);

                var component = SageEntityService.CreateComponentFromName(_componentName) as IValidValueColumnCheck;
                // If the name cannot be created, or the object lacks the interface, activation
                // ends with an ArgumentException.
                if (component == null)
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Strings.InvalidComponentName, _componentName, typeof(IValidValueColumnCheck).Name));

                foreach (var columnName in _columnNames)
                {
                    // Every listed column must exist on the table; the first missing one throws.
                    // ExtendedProperties.Add also throws if the key is already present, for
                    // example when the same column name appears twice in the list.
                    if (dataTable.Columns.Contains(columnName))
                        dataTable.Columns[columnName].ExtendedProperties.Add(typeof(IValidValueColumnCheck).Name, component);
                    else
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            Strings.SpecifiedColumnDoesNotExistOnTable, columnName, dataTable.TableName, GetType().Name));
                }

                dataTable.ColumnChanging += new DataColumnChangeEventHandler(dataTable_ColumnChanging);
            }
            else
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.TaskSessionRequired, GetType().Name));
            }
        }
        #endregion

        #region Private Methods

        void dataTable_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            // Both checks are needed: the event fires for every column of the table, and only the
            // listed columns carry the component.
            if (_columnNames.Contains(e.Column.ColumnName) &&
                e.Column.ExtendedProperties.Contains(typeof(IValidValueColumnCheck).Name))
            {
                var component = e.Column.ExtendedProperties[typeof(IValidValueColumnCheck).Name] as IValidValueColumnCheck;
                // Throwing from ColumnChanging propagates to the code that set the value, so the
                // proposed value is not stored. The session receives the same exception before it
                // is thrown.
                if (!component.ValidValue((TaskSession)workingSet, e.Row, e.Column, e.ProposedValue))
                {
                    var exception = new RowColumnException(e.Row, e.Column.ColumnName, string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                        Strings.InvalidValueForColumn, e.ProposedValue), DataRowAction.Change, RowColumnException.MessageType.Error);
                    ((TaskSession)workingSet).SendValidation(exception);
                    throw exception;
                }
            }
        }
        #endregion
    }
}
