using System;
using System.Collections;

namespace Sage.AOF
{
	/// <summary>
	///  Associates the target types that the agent applies to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    public sealed class AgentTargetsAttribute : Attribute
    {
        private ArrayList _targets;
        private WorkingSetScope _scope;

        /// <summary>
        /// Each comma-separated entry is trimmed, so "A, B" gives "A" and "B". Empty entries are
        /// kept, so "A,,B" gives three items with an empty middle one.
        /// </summary>
        public AgentTargetsAttribute(string targetList, WorkingSetScope scope)
        {
            if (targetList == null)
            {
                throw new ArgumentNullException("targetList");
            }

            // store the scope
            _scope = scope;

            _targets = new ArrayList();

            // parse the targetList
            if (targetList != null)
            {
                string[] targets = targetList.Split(',');

                foreach (string target in targets)
                {
                    _targets.Add(target.Trim());
                }
            }
        }

        /// <summary>
        /// Unlike the scoped overload, null is accepted and gives an empty list. Scope is then left
        /// at the enum's zero value.
        /// </summary>
        public AgentTargetsAttribute(string targetList)
        {
            _targets = new ArrayList();

            // parse the targetList
            if (targetList != null)
            {
                string[] targets = targetList.Split(',');

                foreach (string target in targets)
                {
                    _targets.Add(target.Trim());
                }
            }
        }

		/// <summary>
		///  Gets the list of targets supported.
		/// </summary>
		public ArrayList TargetList
		{
			get
			{
                // Returns the live list, so changes made by a caller are seen by everyone reading
                // this attribute.
                return _targets;
			}
		}

        /// <summary>
        ///  Gets the scope of the agent.
        /// </summary>
        public WorkingSetScope Scope
        {
            get
            {
                return _scope;
            }
        }

    }
}
