/*
 * Emits a reference, written as ct.Column in rule text, to a column of the row raised in an
 * ActionToken's generated event handler. As an r-value it casts e.Row["Column"] to the column's
 * type, which it finds through the "currentDataToken" that ActionToken stores. Before an
 * assignment it emits the bare indexer.
 */
using System.Data;

namespace Sage.Business.AOF
{
    public class CurrentTableReferenceToken : Token
    {
        #region Propertoes
        private string _columnName;
        public string columnName
        {
            get { return _columnName; }
            set { _columnName = value; }
        }
        #endregion

        #region IToken Members

        public override string Name
        {
            get { return "CurrentTableReferenceToken"; }
        }

        public override string Emit(IEnvironment env)
        {
            DataToken currentDataToken = env.GetValue("currentDataToken") as DataToken;
            string output = "";
            // For example, reading ct.Amount of a decimal column gives
            // (((System.Decimal)e.Row["Amount"])). If "currentDataToken" is not a DataToken, the
            // as-cast yields null and the GetColumnType call throws.
            if (RValue(env))
                output = string.Format("((({1})e.Row[\"{0}\"]))", columnName, currentDataToken.GetColumnType(env, columnName));
            else
                output = string.Format("e.Row[\"{0}\"]", columnName);
            return output;
        }

        #endregion
    }
}
