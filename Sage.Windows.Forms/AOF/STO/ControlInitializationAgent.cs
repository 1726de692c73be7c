using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sage.AOF;

namespace Sage.Windows.Forms.AOF.STO
{
    /// <summary>
    /// Initializes the controls of a container from field metadata: the controls are found in the working set under
    /// ControlContainer, their table/column names through the AgentControlExtender under ControlExtender. Only controls
    /// given a table and column name take part; field metadata comes from the source named by MetaDataConnectionType.
    /// </summary>
    public class ControlInitializationAgent : Agent
    {
        public enum MetaDataSource
        {
            Database
        }

        public string ControlContainer { get; set; }
        public string ControlExtender { get; set; }
        public MetaDataSource MetaDataConnectionType { get; set; }

        protected override void OnActivate()
        {
            Control.ControlCollection controls = workingSet.GetValue(ControlContainer) as Control.ControlCollection;
            AgentControlExtender extender = workingSet.GetValue(ControlExtender) as AgentControlExtender;
            if (controls == null || extender == null) return;
            List<Control> mapped = new List<Control>();
            Collect(controls, extender, mapped);
            if (mapped.Count > 0)
                throw new NotSupportedException(string.Format("Field metadata ({0}) for {1} mapped control(s) is not available here.", MetaDataConnectionType, mapped.Count));
        }

        private static void Collect(Control.ControlCollection controls, AgentControlExtender extender, List<Control> mapped)
        {
            foreach (Control c in controls)
            {
                if (!string.IsNullOrEmpty(extender.GetTableName(c)) && !string.IsNullOrEmpty(extender.GetColumnName(c))) mapped.Add(c);
                Collect(c.Controls, extender, mapped);
            }
        }
    }
}
