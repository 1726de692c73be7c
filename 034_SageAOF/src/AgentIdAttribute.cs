using System;

namespace Sage.AOF
{
	/// <summary>
	///  Associates an agent id with a method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
    public sealed class AgentIdAttribute : Attribute
    {
        /// <summary>
        /// Stored as given. Null and empty values are not rejected.
        /// </summary>
        private string _agentId;

		/// <summary>
		///  Constructs a new AgentIdAttribute.
		/// </summary>
        /// <param name="agentId">The agent id to use.</param>
        public AgentIdAttribute(string agentId)
		{
            _agentId = agentId;
        }

		/// <summary>
		///  Gets the agent id associated with the method.
		/// </summary>
		public string AgentId
		{
			get
			{
                return _agentId;
			}
		}
	}
}
