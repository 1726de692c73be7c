using System;
using System.Collections;
using System.Globalization;

using Sage.Diagnostics;

namespace VelraZo.DMQuery
{
    /// <summary>
    /// Strongly typed collection of Query objects.
    /// </summary>
    public class QueryCollection : CollectionBase
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public QueryCollection() : base() { }

        public Query this[int index]
        {
            get { return (Query)List[index]; }
            set { List[index] = value; }
        }

        public Query this[string name]
        {
            get
            {
                ArgumentValidator.ValidateNonNullReference(name, "name", "QueryCollection.get_this[]");
                Query result = null;

                foreach (Query q in List)
                {
                    // The first query whose name matches, ignoring case under the invariant
                    // culture, wins; null is returned when none matches.
                    if (string.Compare(q.QueryName, name, true, CultureInfo.InvariantCulture) == 0)
                    {
                        result = q;
                        break;
                    }
                }

                return result;
            }
            set
            {
                ArgumentValidator.ValidateNonNullReference(name, "name", "QueryCollection.set_this[]");
                bool found = false;

                for (int i = 0; i < List.Count; i++)
                {
                    string n = ((Query)List[i]).QueryName;
                    if (string.Compare(n, name, true, CultureInfo.InvariantCulture) == 0)
                    {
                        // Replacing in place keeps the query's position; only the first match is
                        // replaced. The assigned query's own QueryName is not checked against
                        // name.
                        List[i] = value;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // With no match, the query is appended at the end.
                    List.Add(value);
                }
            }
        }

        /// <summary>
        /// Add a Query to the collection.
        /// </summary>
        public int Add(Query query)
        {
            return List.Add(query);
        }

        /// <summary>
        /// Determines whether the collection contains a specific Query.
        /// </summary>
        public bool Contains(Query query)
        {
            // Matches by Equals on the query, not by name.
            return List.Contains(query);
        }

        /// <summary>
        /// Search for the index of a specific Query.
        /// </summary>
        public int IndexOf(Query query)
        {
            return List.IndexOf(query);
        }

        /// <summary>
        /// Insert a Query into the collection at a specific index.
        /// </summary>
        public void Insert(int index, Query query)
        {
            List.Insert(index, query);
        }

        /// <summary>
        /// Remove the specific Query from this collection.
        /// </summary>
        public void Remove(Query query)
        {
            // CollectionBase throws ArgumentException when the query is not in the collection.
            List.Remove(query);
        }
    }
}
