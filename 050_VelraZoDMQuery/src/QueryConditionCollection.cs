using System.Collections;

namespace VelraZo.DMQuery
{
    /// <summary>
    /// A collection of QueryCondition objects.
    /// </summary>
    public class QueryConditionCollection : CollectionBase
    {
        /// <summary>
        /// Initializes a new instance of the QueryConditionCollection class.
        /// </summary>
        public QueryConditionCollection()
            : base()
        {
        }

        /// <summary>
        /// Gets the Indexer method.
        /// </summary>
        /// <param name="index">The index of the QueryCondition.</param>
        /// <returns>the QueryCondition at the specified index.</returns>
        public QueryCondition this[int index]
        {
            get
            {
                // Throws ArgumentOutOfRangeException when the index is outside 0 to Count-1.
                return ((QueryCondition)(this.List[index]));
            }
        }

        /// <summary>
        /// Adds a QueryCondition to the list.
        /// </summary>
        /// <param name="queryCondition">The new QueryCondition to add.</param>
        /// <returns>The index of the newly added object.</returns>
        public int Add(QueryCondition queryCondition)
        {
            // Duplicates and nulls are not rejected, so the same condition can appear more than
            // once.
            return this.List.Add(queryCondition);
        }

        /// <summary>
        /// Retrieves the index of the specified QueryCondition.
        /// </summary>
        /// <param name="queryCondition">The QueryCondition for which to search.</param>
        /// <returns>The index of the specified QueryCondition, or -1 if the QueryCondition is not found.</returns>
        public int IndexOf(QueryCondition queryCondition)
        {
            // Finds the first occurrence only, using Equals.
            return this.List.IndexOf(queryCondition);
        }
    }
}
