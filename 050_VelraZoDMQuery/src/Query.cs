using System;
using System.Collections.Specialized;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMInterfaces;
using VelraZo.DMData;
using VelraZo.DMQuery;
using VelraZo.DMItemLists;

namespace VelraZo.DMQuery
{
    /// <summary>
    /// A document query made up of query conditions.
    /// </summary>
    public class Query
    {
        /// <summary>
        /// The query type: system, user, or programmatic.
        /// </summary>
        [ComVisible(false)]
        public enum QueryType
        {
            None = 0,
            SystemQuery = 1,
            UserQuery = 2,
            ProgrammaticQuery = 3,
            // the kinds the callers (031, 049, 052) give their queries
            Generic, Prebuilt, Local, XML, Default, XmlQueryEx, ProgrammaticQueryEx
        }

        private string _queryName;
        private QueryType _queryType;
        private DateTime _timeStamp;
        private QueryConditionCollection _conditions;
        private IndexList _indexList;
        private bool _modified;
        private StringCollection _LoadFailures = new StringCollection();
        private CypressDocType _queryTarget;

        /// <summary>Constructs a new query without specifying any constraints.</summary>
        public Query()
        {
            _conditions = new QueryConditionCollection();
        }

        /// <summary>Gets or sets the name of this query</summary>
        public string QueryName
        {
            get
            {
                return _queryName;
            }
            set
            {
                _queryName = value;
            }
        }

        /// <summary>Gets or sets the type of this query.</summary>
        public QueryType Type
        {
            get
            {
                return _queryType;
            }
            set
            {
                _queryType = value;
            }
        }

        /// <summary>Gets or sets the query timestamp.</summary>
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                _timeStamp = value;
            }
        }

        /// <summary>Gets or sets the index list reference.</summary>
        public IndexList IndexListReference
        {
            set
            {
                _indexList = value;
            }
            get
            {
                return _indexList;
            }
        }

        /// <summary>Gets or sets a value indicating whether this query has been modified.</summary>
        public bool Modified
        {
            get
            {
                return _modified;
            }
            set
            {
                _modified = value;
            }
        }

        /// <summary>Gets error strings encountered during last load.</summary>
        public StringCollection LoadFailures
        {
            get
            {
                return _LoadFailures;
            }
        }

        public CypressDocType QueryTarget
        {
            get
            {
                return _queryTarget;
            }
        }

        /// <summary>Returns the conditions collection.</summary>
        public QueryConditionCollection Conditions
        {
            get
            {
                return _conditions;
            }
        }

        /// <summary>Adds the doc id condition.</summary>
        /// <param name="docId">The doc id.</param>
        public void AddDocIdCondition(string docId)
        {
            AddCondition("Document ID", ComparisonOperators.COMPARE_EQ, docId);
        }

        /// <summary>Adds the condition.</summary>
        /// <param name="qc">The qc.</param>
        public void AddCondition(QueryCondition qc)
        {
            ArgumentValidator.ValidateNonNullReference(qc, "qc", "Query.AddCondition");
            // Sets the owner before adding so the condition can reach its query's index list.
            qc.QueryContainer = this;
            _conditions.Add(qc);
            _modified = true;
        }

        /// <summary>Add a query condition.</summary>
        /// <param name="comparisonIndex">The condition.</param>
        /// <param name="comparisonOperator">The comparison operator.</param>
        /// <param name="comparisonValue">The comparison value.</param>
        public void AddCondition(string comparisonIndex, ComparisonOperators comparisonOperator,
                                 string comparisonValue)
        {
            // Uses no join operator and no brackets, so this form suits the first or only
            // condition.
            AddCondition(JoinOperators.JOIN_NONE, 0, comparisonIndex, comparisonOperator, comparisonValue, 0);
        }

        /// <summary>Add a query condition.</summary>
        /// <param name="numLeftParends">The num left parends.</param>
        /// <param name="comparisonIndex">The condition.</param>
        /// <param name="comparisonOperator">The comparison operator.</param>
        /// <param name="comparisonValue">The comparison value.</param>
        /// <param name="numRightParends">The num right parends.</param>
        public void AddCondition(short numLeftParends, string comparisonIndex, ComparisonOperators comparisonOperator,
                                 string comparisonValue, short numRightParends)
        {
            AddCondition(JoinOperators.JOIN_NONE, numLeftParends, comparisonIndex, comparisonOperator,
                         comparisonValue, numRightParends);
        }

        /// <summary>Add a query condition.</summary>
        /// <param name="joinOperator">The join operator.</param>
        /// <param name="comparisonIndex">The condition.</param>
        /// <param name="comparisonOperator">The comparison operator.</param>
        /// <param name="comparisonValue">The comparison value.</param>
        public void AddCondition(JoinOperators joinOperator, string comparisonIndex,
                                 ComparisonOperators comparisonOperator, string comparisonValue)
        {
            AddCondition(joinOperator, 0, comparisonIndex, comparisonOperator, comparisonValue, 0);
        }

        /// <summary>Add a query condition.</summary>
        /// <param name="joinOperator">The join operator.</param>
        /// <param name="numLeftParends">The num left parends.</param>
        /// <param name="comparisonIndex">The condition.</param>
        /// <param name="comparisonOperator">The comparison operator.</param>
        /// <param name="comparisonValue">The comparison value.</param>
        /// <param name="numRightParends">The num right parends.</param>
        public void AddCondition(JoinOperators joinOperator, short numLeftParends, string comparisonIndex,
                                 ComparisonOperators comparisonOperator, string comparisonValue, short numRightParends)
        {
            QueryCondition newCondition = new QueryCondition(this, joinOperator, numLeftParends, comparisonIndex,
                                                             comparisonOperator, comparisonValue, numRightParends);
            _conditions.Add(newCondition);

            _modified = true;
        }

        /// <summary>Removes a query condition.</summary>
        /// <param name="index">The index.</param>
        public void RemoveCondition(int index)
        {
            // Throws when the index is out of range.
            _conditions.RemoveAt(index);

            //get first condition if one exists and validate it's join operator
            if (index == 0 && NumConditions() > 0)
            {
                if (_conditions[0].JoinOperator != JoinOperators.JOIN_NONE)
                {
                    _conditions[0].JoinOperator = JoinOperators.JOIN_NONE;
                }
            }

            _modified = true;
        }

        /// <summary>Clear all literals.</summary>
        public void Clear()
        {
            // Only the comparison values are cleared, so every condition becomes one that always
            // matches. Modified is set only when at least one condition exists.
            foreach (QueryCondition cond in _conditions)
            {
                cond.ComparisonValue = string.Empty;
                _modified = true;
            }
        }

        /// <summary>Removes all conditions.</summary>
        public void RemoveAllConditions()
        {
            _conditions.Clear();
            _modified = true;
        }

        /// <summary>Returns the requested condition.</summary>
        /// <param name="index">The zero based index of the condition.</param>
        public QueryCondition GetCondition(int index)
        {
            return _conditions[index];
        }

        /// <summary>Gets the conditions collection count.</summary>
        public int NumConditions()
        {
            return _conditions.Count;
        }

        /// <summary>Returns the index of the specified condition belonging to this collection.</summary>
        /// <param name="qc">The QueryCondition.</param>
        public int IndexOfCondition(QueryCondition qc)
        {
            return _conditions.IndexOf(qc);
        }

        /// <summary>Returns if the specified condition is the first in this collection.</summary>
        /// <param name="qc">The QueryCondition.</param>
        public bool IsFirstCondition(QueryCondition qc)
        {
            return IndexOfCondition(qc) == 0;
        }

        /// <summary>Returns if the specified condition is the first active condition in this collection [i.e., one with some search text entered.]</summary>
        /// <param name="qc">The QueryCondition.</param>
        public bool IsFirstActiveCondition(QueryCondition qc)
        {
            // Stops at the first condition whose value is non-empty. If none has text, the result
            // is -1, so this returns true only for a condition that is not in the list.
            int firstActiveCondition = -1;
            for (int i = 0; (firstActiveCondition == -1) && (i < NumConditions()); i++)
            {
                // Throws if any comparison value checked here is null.
                if (_conditions[i].ComparisonValue.Length > 0)
                {
                    firstActiveCondition = i;
                }
            }
            return IndexOfCondition(qc) == firstActiveCondition;
        }

        /// <summary>Creates the query by reading it from an XML string defined by the query.xsd schema.</summary>
        /// <param name="xml">an XML string conforming to the schema guidelines, describing the query.</param>
        public void PopulateByXmlString(string xml)
        {
            try
            {
                XPathDocument doc;
                using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
                {
                    doc = new XPathDocument(stringReader);
                }
                XPathNavigator tempNav = doc.CreateNavigator();

                XPathNodeIterator it;

                // Searches the whole document, so DMQuery does not have to be the root element.
                it = tempNav.Select("//DMQuery");
                if (!it.MoveNext())
                {
                    throw new XmlException(Resources.msgNoQueryDefinedInXml, null);
                }
                tempNav = it.Current;

                //Evaluate the Query Target
                it = tempNav.SelectChildren("QueryTarget", "");
                // QueryTarget is optional; if it is absent, the previous target is kept.
                if (it.MoveNext())
                {
                    this._queryTarget = CypressDocId.TypeFromString(it.Current.Value);
                }

                //Evaluate the Query Name

                it = tempNav.SelectChildren("QueryName", "");
                if (it.MoveNext())
                {
                    QueryName = it.Current.Value;
                }
                else
                {
                    throw new XmlException(Resources.msgQueryNameUndefinedInXml, null);
                }

                //Evalutre QueryType
                it = tempNav.SelectChildren("QueryType", "");
                string errString;
                if (it.MoveNext())
                {
                    // Case-insensitive; an unknown name makes Enum.Parse throw, which is wrapped
                    // like every other error below.
                    Type = (QueryType)Enum.Parse(typeof(QueryType), it.Current.Value, true);
                }
                else
                {
                    errString = String.Format(Thread.CurrentThread.CurrentCulture, Resources.msgQueryTypeUndefined, QueryName);
                    throw new XmlException(errString, null);
                }

                //Finally, evaluate the conditions

                it = tempNav.Select(".//QueryCondition");
                while (it.MoveNext())
                {
                    QueryCondition condition = new QueryCondition(this);
                    condition.PopulateByXml(it.Current.Clone());
                    AddCondition(condition);
                }
            }
            catch (Exception e)
            {
                // Every failure, including the XmlExceptions above, is rethrown as DMBaseException
                // with the original as the inner exception.
                throw new DMBaseException(Resources.msgSystemException, e);
            }
            // Skipped when loading fails, so Modified then keeps whatever value the partial load
            // left.
            _modified = false;
        }

        /// <summary>Validates the query and sets parameters to specify error indicators.</summary>
        /// <remarks> Validation Issues:
        /// 1.	Empty Condition filter
        /// 2.	Invalid Condition filter
        /// 3.	Mismatch in Parentheses</remarks>
        public bool Validate(out int errorIndex, out string errorString)
        {
            bool retValue = true;

            errorIndex = 0;
            errorString = String.Empty;

            //At least one query condition must be supplied and have an associated Comparison value
            //Nothing to do if there are no conditions
            if (NumConditions() <= 0)
            {
                errorIndex = 0;
                errorString = Resources.msgNoQueryConditions; //Localize for UI msg
                return false;
            }
            //Determine if any of the conditions are empty
            for (int i = 0; (retValue) && (i < NumConditions()); i++)
            {
                // Stops at the first condition that fails, and errorIndex reports that condition.
                retValue = _conditions[i].Validate(ref errorString);
                if (!retValue)
                {
                    errorIndex = i;
                }
            }

            //Validate that the parentheses match
            //Invalid arrangement: a closing parenthesis without an opening parenthesis,
            //or an opening parenthesis that is never closed
            if (retValue)
            {
                int nestLevel = 0;
                int lastParenProblem = -1;
                // For example, brackets of (2,0), (0,1), (0,1) give depths 2, 1, 0 and are valid,
                // while (0,1) first gives -1 and fails at index 0.
                for (int i = 0; (retValue) && (i < NumConditions()); i++)
                {
                    nestLevel += _conditions[i].NumLeftParends;
                    nestLevel -= _conditions[i].NumRightParends;
                    // This remembers the last point where the depth was zero, so an unclosed
                    // bracket is reported at the condition after it.
                    if (nestLevel == 0)
                    {
                        lastParenProblem = i;
                    }

                    if (nestLevel < 0)
                    {
                        retValue = false;
                        errorIndex = i;
                        errorString = Resources.msgQueryUnmatchedClosingParen; ; // Localize for UI msg
                    }
                }
                if (nestLevel > 0)
                {
                    retValue = false;
                    errorIndex = lastParenProblem + 1;
                    errorString = Resources.msgQueryUnmatchedOpeningParen;
                }
            }
            return retValue;
        }

        /// <summary>Returns an xml representation of this DMQuery.</summary>
        public string ToXmlString()
        {
            // Produces the same layout as QueryDocumentPersist, so both can be read back by
            // PopulateByXmlString.
            System.IO.StringWriter stringWriter = new System.IO.StringWriter((IFormatProvider)(CultureInfo.InvariantCulture));
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            xmlWriter.WriteStartDocument(true);
            xmlWriter.WriteStartElement("DMQuery");
            xmlWriter.WriteElementString("QueryName", QueryName);
            xmlWriter.WriteElementString("QueryType", Type.ToString());
            {
                foreach (QueryCondition qc in this._conditions)
                {
                    qc.ToXmlString(xmlWriter);
                }
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            xmlWriter.Close();
            return stringWriter.ToString();
        }

        /// <summary>Render the query as a Cypress search expression.</summary>
        public string ToCypressExpression(bool formatAsDouble)
        {
            int errorIndex;
            string errorReason;
            string msg;

            // Throws on an invalid query instead of producing a malformed expression.
            if (!Validate(out errorIndex, out errorReason))
            {
                msg = String.Format(Thread.CurrentThread.CurrentCulture, Resources.msgErrorQueryValidation, errorIndex, errorReason);
                throw new VelraZo.DMCommon.DMBaseException(msg);
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this._conditions.Count; i++)
            {
                // Tells the condition whether text already exists, so it can decide whether to
                // write its join operator.
                bool haveText = sb.Length > 0;
                string subCypressExpr = this._conditions[i].ToCypressExpression(haveText, formatAsDouble);
                if (subCypressExpr.Length > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(subCypressExpr);
                }
            }
            // If every condition produced empty text, the expression falls back to matching all
            // documents.
            if (sb.Length == 0)
            {
                sb.Append(CypressQueryExprHelper.AllDocs());
            }
            return sb.ToString();
        }

        /// <summary>Returns a simplified, human readable version of the query for use with auditing.</summary>
        public string ToEnglishSentenceExpression()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this._conditions.Count; i++)
            {
                bool haveText = sb.Length > 0;
                string subCypressExpr = this._conditions[i].ToEnglishSentenceExpression(haveText);
                if (subCypressExpr.Length > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(subCypressExpr);
                }
            }

            string s = sb.ToString();
            // Repeats the strip until the length stops changing, because one removal can create a
            // new match, for example "and ( )" left behind inside outer brackets.
            for (int initLength = 0; initLength != s.Length; initLength = s.Length, s = stripUnwantedEnglishSentenceCharacters(s)) { }

            s = s.Trim();
            // Conditions skipped in front can leave a join word at the start, so it is removed
            // here.
            if (s.StartsWith("and "))
                s = s.Substring(4, s.Length - 4); //remove and at start
            if (s.StartsWith("or "))
                s = s.Substring(3, s.Length - 3); //remove or at start

            return s.ToString();
        }

        /// <summary>Removes characters that don't make sense, such as and ()</summary>
        private string stripUnwantedEnglishSentenceCharacters(string original)
        {
            string s = original.Replace("( and", "(");
            s = s.Replace("( or", "(");
            s = s.Replace("and )", ")");
            s = s.Replace("or )", ")");
            // The forms with one and two spaces cover groups whose contents were removed by the
            // replacements above.
            s = s.Replace("and ( )", "");
            s = s.Replace("or ( )", "");
            s = s.Replace("and (  )", "");
            s = s.Replace("or (  )", "");
            s = s.Replace("()", "");
            s = s.Replace("( )", "");
            s = s.Replace("(  )", "");
            return s;
        }
    }
}
