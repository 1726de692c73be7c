/*
 * Hands the working set of a finished activation to handlers of the agent's Activated event, and
 * refuses a null set when constructed.
 */
using System;
using Sage.Diagnostics;

namespace Sage.AOF
{
    /// <summary>
    /// Provides data for the <see cref="Agent.Activated"/> event.
    /// </summary>
    public sealed class AgentActivatedEventArgs : EventArgs
    {
        public AgentActivatedEventArgs(WorkingSet workingSet)
        {
            // A null working set fails here, so handlers never receive a missing one.
            ArgumentValidator.ValidateNonNullReference(workingSet, "workingSet", "AfterActivateAgentHandler");
            _workingSet = workingSet;
        }

        public WorkingSet WorkingSet
        {
            get {return _workingSet;}
        }

        private readonly WorkingSet _workingSet;
    }
}
