using System.Collections.Generic;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;

namespace VelraZo.DMQuery
{
    /// <summary>
    /// Evaluates whether the supplied indexvalues meet the criteria defined in a supplied query (filter)
    /// </summary>
    public class QueryFilterEngine
    {
        /// <summary>
        /// Field for index list
        /// </summary>
        private IndexList _indexList = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFilterEngine"/> class.
        /// </summary>
        public QueryFilterEngine()
        {
        }

        /// <summary>
        /// IndexList Reference
        /// </summary>
        public IndexList IndexListReference
        {
            get { return this._indexList; }
            set { this._indexList = value; }
        }

        /// <summary>
        /// Runs the Query Filter Engine over the supplied Xml (QueryFilterXml)
        /// </summary>
        /// <param name="queryFilterXml">Query Filter as Xml</param>
        /// <param name="indexValues">Collection of Index Values that were extracted from a document</param>
        /// <returns>TRUE if the index values meet the query's criteria, otherwise FALSE</returns>
        public bool EvaluateCriteria(string queryFilterXml, DMIndexesCollection indexValues)
        {
            // An empty or missing filter imposes no restriction, so every document passes.
            if (string.IsNullOrEmpty(queryFilterXml))
                return true;

            Query docQuery = new Query();
            docQuery.IndexListReference = this._indexList;

            // Throws DMBaseException when the XML does not hold a valid query.
            docQuery.PopulateByXmlString(queryFilterXml);


            //Need to process the conditions into a C# logic structure that respects IndexValue's multiples.
            //e.g. if Index = 1, 2, 3 then comparing to COMPARE_EQ (==) would be true, 
            // if Index = 1, 2, RUSH then COMPARE_NE (!= or <>) would be FALSE

            //For evaluation, a QueryCondition is equivalent to a Query Evaluator Predicate
            //It is enclosed by a ConditionsEvaluator 
            //A ConditionsEvaluator can be nested within another ConditionsEvaluator
            //When all Conditions are processed then it is evaluated for TRUE or FALSE

            //Sequence:
            //Push a New ConditionsEvaluator onto the stack, this is our Container: S
            Stack<ConditionsEvaluator> evalStack = new Stack<ConditionsEvaluator>();
            // The bottom container is the whole query, and its result is the one returned.
            evalStack.Push(new ConditionsEvaluator());

            //Visit each Query Condition QC: evaluate how many right and left parens are on the condition
            bool criteriaMet = false;
            foreach (QueryCondition qc in docQuery.Conditions)
            {
                //If Parentheses Left is greater than right parentheses:
                int diffInParensCount = qc.NumLeftParends - qc.NumRightParends;
                // Each opening bracket gets its own container, and the condition goes into the
                // innermost one; for example, a condition with "((" ends up two levels deep.
                if (diffInParensCount > 0)
                {
                    //A. Make a new ConditionsEvaluator SubC for each
                    for (int i = 0; i < diffInParensCount; i++)
                        evalStack.Push(new ConditionsEvaluator());

                    //B. Add a Condition Evaluator Pred to the top of the stack for QueryCondition
                    evalStack.Peek().Add(new ConditionEvaluator(qc));
                }
                else if (diffInParensCount < 0)
                {
                    //Else if Parentheses Right is greater than left parentheses:
                    //Add a Condition Evaluator Pred in QC to top, once
                    evalStack.Peek().Add(new ConditionEvaluator(qc));

                    //A. for each of the difference:
                    for (int i = 0; i > diffInParensCount; i--)
                    {
                        //Pop container C
                        ConditionsEvaluator poppedContainer = evalStack.Pop();

                        //Add SubC to C
                        ConditionEvaluator newConditionEval = new ConditionEvaluator(poppedContainer);
                        // More closing than opening brackets would pop the base container and make
                        // this Peek throw, so the query must be balanced.
                        evalStack.Peek().Add(newConditionEval);
                    }
                }
                else
                {
                    //Parens Left is equal to Parens Right:
                    //Add a Condition Evaluator Pred in QC to top
                    evalStack.Peek().Add(new ConditionEvaluator(qc));
                }
            }
            // Groups still open when the conditions run out are never added to the container below
            // them, so their conditions are not evaluated.
            criteriaMet = evalStack.Peek().Evaluate(indexValues);
            return criteriaMet;
        }
    }

    /// <summary>
    /// Container of condition evaluators, corresponding to a parenthesized group of query conditions.
    /// </summary>
    internal class ConditionsEvaluator
    {
        /// <summary>Defines the list of conditions to evaluate.</summary> 
        private List<ConditionEvaluator> conditionsToEvaluate = new List<ConditionEvaluator>();

        public ConditionsEvaluator()
        {
        }

        /// <summary>Adds a condition evaluator to this container.</summary> 
        public void Add(ConditionEvaluator ce)
        {
            this.conditionsToEvaluate.Add(ce);
        }

        /// <summary>Gets the join operator of this container, taken from the first query condition within this container. If there are no conditions in this container, returns the default value.</summary> 
        public JoinOperators GetJoinOperator()
        {
            // With no items the container reports the join operator's default value.
            JoinOperators joinOperator = default(JoinOperators);
            if (this.conditionsToEvaluate.Count > 0)
                joinOperator = this.conditionsToEvaluate[0].GetJoinOperator();
            return joinOperator;
        }

        /// <summary>Evaluates the list of query conditions held by this container, adhering to parentheses and join operators.</summary>
        public bool Evaluate(DMIndexesCollection indexValues)
        {
            // An empty container evaluates to false.
            bool containerConditionsMet = false;

            // Joins are applied strictly left to right with no precedence, so "A or B and C"
            // evaluates as "(A or B) and C".
            for (int i = 0; i < conditionsToEvaluate.Count; i++)
            {
                bool evaluatorIsTrue = conditionsToEvaluate[i].Evaluate(indexValues);
                // The first item's join operator is ignored; it only starts the running result.
                if (i == 0)
                {
                    containerConditionsMet = evaluatorIsTrue;
                }
                else
                {
                    // A group's join comes from its first inner condition, which also serves as
                    // the join to whatever came before the group.
                    if (conditionsToEvaluate[i].GetJoinOperator() == JoinOperators.JOIN_OR)
                        containerConditionsMet = evaluatorIsTrue ? true : containerConditionsMet;
                    else
                        containerConditionsMet = !evaluatorIsTrue ? false : containerConditionsMet;
                }
            }
            return containerConditionsMet;
        }
    }


    /// <summary>
    /// Predicate to evaluate if a condition within a query  is met.
    /// </summary>
    internal class ConditionEvaluator
    {
        /// <summary>
        /// Field for a concrete query condition as predicate
        /// </summary>
        private QueryCondition _qc = null;
        /// <summary>
        /// Field for a concrete set of conditions, as a predicate,  wrapped in a container
        /// </summary>
        private ConditionsEvaluator _ce = null;

        /// <summary>
        /// Initializes a new instance of a QueryCondition Evaluator, by assigning a _qc
        /// </summary>
        /// <param name="qc">Query Condition (filter)</param>
        public ConditionEvaluator(QueryCondition qc)
        {
            this._qc = qc;
        }

        /// <summary>
        /// Initializes a new instance of a QueryCondition Evaluator, by assigning a _ce
        /// </summary>
        /// <param name="ce">Conditions Evaluator (container)</param>
        public ConditionEvaluator(ConditionsEvaluator ce)
        {
            this._ce = ce;
        }

        /// <summary>
        /// Returns the Joind Operator, either from _qc or if within a container  it return the join operator
        /// of the container.
        /// </summary>
        /// <returns>Join Operator of the QueryCondition if a QueryCondition, otherwise
        /// the join condition of a ConditionsEvaluate if a container</returns>
        public JoinOperators GetJoinOperator()
        {
            //Evaluates the join operator on a container (if is a container)
            if (this._qc != null)
                return this._qc.JoinOperator;

            if (this._ce != null)
                return this._ce.GetJoinOperator();

            // Reached only when this evaluator wraps neither a condition nor a container.
            return 0;
        }

        /// <summary>
        /// Evaluates either a query condition or a container of query conditions and returns
        /// TRUE if the criteria are met.
        /// </summary>
        /// <param name="indexValues">Collection of Index Values extracted from a document</param>
        /// <returns>TRUE if the criteria are met, otherwise FALSE</returns>
        public bool Evaluate(VelraZo.DMCommon.DMIndexesCollection indexValues)
        {
            //If it is based on a query condition, than evaluate the condition (criteria)
            //otherwise check if it is based on a container then evaluate container
            bool criteriaMet = false;

            if (this._qc != null)
            {
                criteriaMet = IsCriteriaMet(this._qc, indexValues);
            }
            else if (this._ce != null)
            {
                criteriaMet = this._ce.Evaluate(indexValues);
            }

            return criteriaMet;
        }

        /// <summary>
        /// returns <code>criteriaMet</code> indicating whether or not the given query condition is met.
        /// </summary>
        /// <param name="qc">Query Condition</param>
        /// <param name="indexValues">Names Value Collection of Index Values</param>
        /// <returns>TRUE if the criteria are met, otherwise FALSE</returns>
        /// <remarks>
        /// Subtlety:
        /// 1. If NONE the values in this index collection satisfy the criteria then looping is not done.
        /// 2. If only ONE of them satisfies the criteria then, based on whether the LOOKING_FOR criteria is
        /// COMPARE_EQ or COMPARE_NE, boolean criteriaMet is set to true or false respectively.</remarks>
        private bool IsCriteriaMet(QueryCondition qc, DMIndexesCollection indexValues)
        {
            // The condition is met if the Comparison Value is not specified.
            // Therefore, assume the condition is met.
            // There is no data to be compared against
            bool criteriaMet = false;
            // A condition with no comparison value is treated as met, so blank rows in a query
            // filter nothing out.
            if (string.IsNullOrEmpty(qc.ComparisonValue))
            {
                criteriaMet = true;
            }
            else
            {
                string compIndexName = qc.ComparisonIndex.Id;
                DMIndexValuesCollection valCollection =
                    (DMIndexValuesCollection)indexValues[compIndexName];
                if ((valCollection != null) && (valCollection.Count > 0))
                {
                    // For NE, one matching value makes the condition fail. For other operators,
                    // one matching value makes it pass. The loop stops at the first value that
                    // decides the result either way.
                    bool looking4 = true; // this is how we'll handl != comparisons
                    // the criteriaMet variable is set to this at then end when we compare it to itself (diff compares=false)
                    if (qc.ComparisonOperator.Equals(ComparisonOperators.COMPARE_NE))
                        looking4 = false;

                    //In case of a Document has multiple Index Values, performs a comparison against the Query Condition
                    for (int i = 0; i < valCollection.Count; i++)
                    {
                        // A null entry is compared as an empty string.
                        if (valCollection[i] != null)
                            criteriaMet = PerformValueComparison(qc.ComparisonOperator,
                                                                 valCollection[i].ToString(),
                                                                 qc.GetCypressComparisonValue());
                        else
                            criteriaMet = PerformValueComparison(qc.ComparisonOperator,
                                                                 string.Empty,
                                                                 qc.GetCypressComparisonValue());

                        if (criteriaMet == looking4)
                            break;  // break out of the loop
                    }
                }
                else
                {
                    // A document without values is compared as if it held a single empty string,
                    // so NE against a non-empty value is true.
                    criteriaMet = PerformValueComparison(qc.ComparisonOperator, string.Empty, qc.GetCypressComparisonValue());
                }
            }
            return criteriaMet;
        }


        /// <summary>
        /// Performs the value comparison and sets the criteria met flag on this object.
        /// </summary>
        /// <param name="comparisonOperator">The DM_COMP_... operator constant.</param>
        /// <param name="value">The value to compare </param>
        /// <param name="criteriaValue">The LOOKING_FOR criteria.</param>
        /// <returns>TRUE if the comparisonis met, otherwise FALSE.</returns>
        private bool PerformValueComparison(ComparisonOperators comparisonOperator, string value, string criteriaValue)
        {
            bool criteriaMet = false;

            // Any operator not listed here, such as one for contains, leaves the result false.
            switch (comparisonOperator)
            {
                // This code is not trying to duplicate Cypress/DM search comparison operators.
                // Our SQL layer for the queries is using the actual Cypress search expression,
                // so the exact same search comparison operators are used. This code is comparing the
                // index values of an already existing document, so these comparisons are being done between the index
                // value and the criterion as if they are not wildcarded.
                case ComparisonOperators.COMPARE_EQ:
                    // Uses the current culture, so the result of a case-insensitive match can vary
                    // with the user's locale.
                    if (value.Equals(criteriaValue, System.StringComparison.CurrentCultureIgnoreCase))
                        criteriaMet = true;
                    break;

                case ComparisonOperators.COMPARE_NE:
                    if (!value.Equals(criteriaValue, System.StringComparison.CurrentCultureIgnoreCase))
                        criteriaMet = true;
                    break;

                case ComparisonOperators.COMPARE_GT:
                    // This is ordinal by text, not by number: "10" is less than "9". Use
                    // COMPARE_GREATERTHAN when values must be compared as numbers.
                    if (string.Compare(value, criteriaValue, true) > 0)
                        criteriaMet = true;
                    break;

                case ComparisonOperators.COMPARE_GE:
                    if (string.Compare(value, criteriaValue, true) >= 0)
                        criteriaMet = true;
                    break;

                case ComparisonOperators.COMPARE_LT:
                    if (string.Compare(value, criteriaValue, true) < 0)
                        criteriaMet = true;
                    break;

                case ComparisonOperators.COMPARE_LE:
                    if (string.Compare(value, criteriaValue, true) <= 0)
                        criteriaMet = true;
                    break;

                case ComparisonOperators.COMPARE_GREATERTHAN:
                    // A missing value counts as zero. A non-numeric value or criterion makes
                    // double.Parse throw, and that exception is not caught here.
                    if (string.IsNullOrEmpty(value))
                        value = "0"; //default to 0
                    double itemAmount = double.Parse(value);
                    double idxAmount = double.Parse(criteriaValue);
                    if (itemAmount > idxAmount)
                        criteriaMet = true;
                    break;
                case ComparisonOperators.COMPARE_LESSTHAN:
                    if (string.IsNullOrEmpty(value))
                        value = "0"; //default to 0
                    double itemAmt = double.Parse(value);
                    double indexAmt = double.Parse(criteriaValue);
                    if (itemAmt < indexAmt)
                        criteriaMet = true;
                    break;
            }
            return criteriaMet;
        }
    }
}
