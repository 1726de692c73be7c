using System;
using System.Collections;
using System.ComponentModel;

namespace Sage.AOF
{
	/// <summary>
	/// A general purpose <see cref="Agent"/> that is used to combine
	/// one or more other <see cref="Agent"/>s.
	/// </summary>
	[Description("Used to combine and sequence a set of sub-agents")]
	[Category("Configuration")]
	public class CompositeAgent : Agent
	{
		/// <summary>
		/// Initializes a new instance of the CompositeAgent class.
		/// </summary>
		public CompositeAgent() : base()
		{
		}

		/// <summary>
		/// Destructor to ensure resources get cleaned when garbage collector runs.
		/// </summary>
		~CompositeAgent()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}

		/// <summary>
		/// Releases the resources used by the <see cref="Agent"/>.
		/// </summary>
		/// <param name="disposing">
		/// true if the the object is being directly or indirectly disposed by client code; false if the objec is in the process of being garbage collected.</param>
		protected override void Dispose(bool disposing)
		{
			// The base is disposed first. Sub-agents are disposed only on an explicit Dispose, not
			// from the finalizer, where they may already have been collected.
			base.Dispose(disposing);

			if (disposing)
			{
				// dispose of sub-agents
				foreach (IAgent subAgent in _subAgents)
				{
					((IDisposable)subAgent).Dispose();
				}
			}
		}

		/// <summary>
		/// Adds a sub-agent to the agent list.
		/// </summary>
		/// <param name="agent">The agent to be added.</param>
		public void AddAgent(IAgent agent)
		{	
			// Every added agent must also implement IDisposable, or disposing the composite throws
			// InvalidCastException.
			_subAgents.Add(agent);
		}

		/// <summary>
		/// Gets the collection of sub-agents.
		/// </summary>
		[Browsable(false)]
		public ArrayList SubAgents
		{
			// This returns the live list, so callers can add or remove sub-agents directly.
			get { return _subAgents; }
		}

		/// <summary>
		/// Does the activation work for the agent.
		/// </summary>
		protected override void OnActivate()
		{
			// Sub-agents run in the order they were added, all sharing this agent's working set.
			foreach (IAgent subAgent in _subAgents)
			{	
				subAgent.Activate(this.workingSet);
			}
		}

		internal readonly ArrayList _subAgents = new ArrayList();	
	}
}
