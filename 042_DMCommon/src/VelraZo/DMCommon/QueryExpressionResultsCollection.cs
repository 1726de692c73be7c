using System.Collections.Generic;

namespace VelraZo.DMCommon
{
   /// <summary>
   /// Results of a single expression with the ability to and or or conditional
   /// together
   /// </summary>
   public class SingleExpressionResult
   {
      /// <summary>
      /// Default constructor to build a valid SingleExpressionResult
      /// </summary>
      public SingleExpressionResult()
      {
      }

      /// <summary>
      /// The join operator says how this result combines with the results evaluated before it.
      /// </summary>
      public SingleExpressionResult(bool valuesMatch, JoinOperators joinOp)
      {
         this._valuesMatch = valuesMatch;
         this._joinOp = joinOp;
      }
      
      private bool _valuesMatch;
      /// <summary>
      /// Whether the expression value was equal to the found document index value
      /// </summary>
      public bool ValuesMatch
      {
         get
         {
            return _valuesMatch;
         }
         set
         {
            _valuesMatch = value;
         }
      }
      
      /// <summary>
      /// Join operator to use when query expression is combined with another one
      /// </summary>
      private JoinOperators _joinOp;
      public JoinOperators JoinOperator
      {
         get
         {
            return _joinOp;
         }
         set
         {
            _joinOp = value;
         }
      }
   }

   /// <summary>
   /// A collection of query results used to evaluate a complex query expression
   /// where the expressions may be needed to be ANDed or ORed together
   /// </summary>
   public class QueryExpressionResultsCollection : List<SingleExpressionResult>
   {
      public QueryExpressionResultsCollection()
         : base()
      {
      }

      /// <summary>
      /// Walks the expression results, joining them with their and/or
      /// operators, and checks whether the combined conditions succeed
      /// </summary>
      /// <returns></returns>
      public bool AllConditionsSucceed()
      {
         // If there was just one query expression for this search then
         // just get the result and continue on
         if (this.Count == 1)
         {
            // A single result's own operator is ignored; only its match flag matters.
            SingleExpressionResult singleResult = this[0];
            if (singleResult == null)
            {
               // A null entry counts as a failed condition.
               return false;
            }
            return singleResult.ValuesMatch;

         }

         // This value never changes, so whenever the loop finishes, the method returns true.
         bool allConditionsSucceed = true;

         // Walk the intermixed operations joining expression results until
         // the and condition is exhausted
         bool previousOpResult = true;
         foreach (SingleExpressionResult expr in this)
         {
            // Evaluation runs strictly left to right with no operator precedence. An Or can only
            // turn a false result back to true before the early exit below is reached, so in
            // practice an Or item never rescues an earlier failure.
            switch (expr.JoinOperator)
            {
               case JoinOperators.None:
               case JoinOperators.And:
                  // An And item that does not match makes the running result false.
                  previousOpResult = (!expr.ValuesMatch ? false : previousOpResult);
                  break;
               // The method returns at the first false running result; with And, Or and And, a
               // non-matching first item returns false before the Or is ever seen.
               case JoinOperators.Or:
                  previousOpResult = (expr.ValuesMatch ? true : previousOpResult);
                  break;
            }

            if (!previousOpResult)
            {
               return false;
            }
         }

         // An empty collection also ends up here, and it returns true.
         return allConditionsSucceed;
      }
   } // end class
}
