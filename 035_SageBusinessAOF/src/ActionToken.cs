/*
 * Builds C# source that hooks a delegate onto a DataTable column or row change event for an "On
 * ... changed|changing|deleted," clause. Emit stores its data token as "currentDataToken" in the
 * environment, then emits the tokens of the "ActionClause" list, setting "nextToken" to each
 * token's successor, and joins their text into the handler body. The data token's own text chooses
 * the event: a column-level token gives a "Column" event filtered by column name, and any other
 * token gives a "Row" event, each named with the capitalised change kind. The body runs inside try
 * with an empty catch, and the changed kind also wraps it in BeginEdit/EndEdit.
 */
using System;
using System.Collections.Generic;

namespace Sage.Business.AOF
{
    public class ActionToken : Token
    {
        public enum ChangeType { changed, changing, deleted };

        #region IToken Members

        public override string Name
        {
            get { return "ActionToken"; }
        }

        public override string Emit(IEnvironment env)
        {
            string output = "";

            if (env != null)
            {
                AddCurrentTable(env);

                // The list must hold at least one token, because the last one is read by index
                // after the loop.
                List<IToken> tokens = (List<IToken>)env.GetValue("ActionClause");
                int i;
                // Token i-1 is emitted while token i is "nextToken". So in ct.Total = 5 the column
                // reference sees the AssignmentToken and emits itself as a target rather than a
                // cast read.
                for (i = 1; i < tokens.Count; i++)
                {
                    env.SetValue("nextToken", tokens[i]);
                    output += tokens[i - 1].Emit(env);
                }

                // The last token has no successor, so it always emits as an r-value.
                env.SetValue("nextToken", null);
                output += tokens[tokens.Count - 1].Emit(env);
            }

            if (_dataToken.HasColumn)
            {
                string colText = _dataToken.Emit(env);
                // For entity.Status|Type the data token emits "dataTable.Status|Type". colName
                // becomes "Status|Type" and colText is cut back to "dataTable", which gives
                // "dataTable.ColumnChanged += ...".
                string colName = colText.Substring(colText.LastIndexOf('.') + 1);
                string conditions = GetConditions(colName);
                colText = colText.Remove(colText.LastIndexOf('.'));
                return string.Format("{0}.Column{2} += delegate(object sender, DataColumnChangeEventArgs e) {{try{{{1}}}catch(Exception){{}}}};",
                    colText, string.Format("{0}{{{2}{1};{3}}}", conditions, output, _changeType == ChangeType.changed ? "e.Row.BeginEdit();" : "", 
                    _changeType == ChangeType.changed ? "e.Row.EndEdit();" : ""), InitCaps(_changeType.ToString()));
            }
            else
            {
                string tableText = _dataToken.Emit(env);
                return string.Format("{0}.Row{2} += delegate(object sender, DataRowChangeEventArgs e) {{try{{{1};}}catch(Exception){{}}}};",
                    tableText, output, InitCaps(_changeType.ToString()));
            }
            
        }

        #endregion

        /// <summary>
        /// The setter uses an as-cast, so a token that is not a DataToken is stored as null.
        /// </summary>
        private DataToken _dataToken;
        public IToken dataToken
        {
            get { return _dataToken; }
            set { _dataToken = value as DataToken; }
        }

        ChangeType _changeType;
        public ChangeType TypeOfChange
        {
            get { return _changeType; }
            set { _changeType = value; }
        }


        /// <summary>
        /// Splits on '|' and ORs one name test per part: "Status|Type" gives
        /// if(e.Column.ColumnName=="Status" || e.Column.ColumnName=="Type").
        /// </summary>
        string GetConditions(string column)
        {
            string[] columnNames = column.Split('|');
            var conditions = new List<string>();
            foreach (string colName in columnNames)
            {
                conditions.Add(string.Format("e.Column.ColumnName==\"{0}\"", colName));
            }
            return string.Format("if({0})", string.Join(" || ", conditions.ToArray()));
        }

        /// <summary>
        /// Uppercases the first letter and lowercases the rest, so the enum name "changing" becomes
        /// "Changing" in the event name. An empty string would throw.
        /// </summary>
        string InitCaps(string value)
        {
            return string.Format("{0}{1}", value.Substring(0, 1).ToUpper(), value.Substring(1).ToLower());
        }

        /// <summary>
        /// CurrentTableReferenceToken reads this value to look up column types, so it must be set
        /// before any body token is emitted.
        /// </summary>
        void AddCurrentTable(IEnvironment env)
        {
            env.SetValue("currentDataToken", _dataToken);
        }
    }
}
