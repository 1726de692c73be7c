/*
 * Common base for the tokens that address working-set data: a table name, an optional column, and
 * query tokens for a row filter. Subclasses emit the C# expression that reaches the data and
 * report a column's CLR type name for casts. EmitQuery turns the query tokens into the argument
 * text of a Select call.
 */
using System;
using System.Collections.Generic;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Base class for the different types of data tokens available
    /// </summary>
    public abstract class DataToken : Token
    {
        private string _tableName;
        private string _columnName;
        /// <summary>
        /// Callers check this list for null and for Count &gt; 0 before calling EmitQuery, which
        /// iterates it directly.
        /// </summary>
        private List<IToken> _queryTokens;

        public string tableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public string columnName
        {
            get { return _columnName; }
            set { _columnName = value; }
        }

        public List<IToken> queryTokens
        {
            get { return _queryTokens; }
            set { _queryTokens = value; }
        }

        /// <summary>
        /// The generator sets columnName to an empty string when no column was written, so empty
        /// means table level. A null name would throw here.
        /// </summary>
        public bool HasColumn
        {
            get { return _columnName.Length > 0; }
        }

        public abstract string GetColumnType(IEnvironment env, string columnName);

        /// <summary>
        /// Emits each query token followed by a space, then walks the text one character at a time
        /// and rewrites single quotes into double-quoted C# string pieces joined with '+'.
        /// </summary>
        protected string EmitQuery(IEnvironment env)
        {
            string output = "";

            foreach (IToken token in _queryTokens)
            {
                output += token.Emit(env) + " ";
            }

            string tmp = "";
            bool bFoundBound = false;
            bool bInString = false;
            bool bLastWasBackslash = false;
            // A quote at the very start becomes a plain opening ". A later opening quote becomes
            // +", and a closing quote becomes "; the character after a closing quote is preceded
            // by +. Every quote toggles the in-string state.
            foreach (char val in output.ToCharArray())
            {
                if (val == '\'' && bFoundBound != false && bInString == false)
                {
                    bInString = true;
                    tmp = tmp + "+\"";
                    continue;
                }
                else if (val == '\'' && bFoundBound != false && bInString != false)
                {
                    tmp = tmp + "\"";
                    bInString = false;
                    bLastWasBackslash = true;
                    continue;
                }
                else if (bLastWasBackslash)
                {
                    bLastWasBackslash = false;
                    bFoundBound = true;
                    tmp = tmp + "+" + Convert.ToString(val);
                    continue;
                }
                else if (val != '\'')
                {
                    bFoundBound = true;
                    tmp = tmp + Convert.ToString(val);
                    continue;
                }
                else if (val == '\'')
                {
                    bInString = true;
                    bFoundBound = true;
                    tmp = tmp + "\"";
                    continue;
                }
            }

            return tmp;
        }
    }
}
