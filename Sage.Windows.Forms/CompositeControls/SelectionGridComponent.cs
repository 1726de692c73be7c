using System;
using System.ComponentModel;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Windows.Forms.AOF;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.CompositeControls
{
    /// <summary>What a selection grid's owner supplies when the grid asks for its agents.</summary>
    public class SelectionGridAgentInfoEventArgs : EventArgs
    {
        private readonly GridAgentCollection _agents = new GridAgentCollection();
        public RowSelectionModes RowSelectionMode { get; set; } = RowSelectionModes.SingleSelect;
        public string BucketName { get; set; }
        public string SettingsCoordinatorName { get; set; }
        public GridAgentCollection GridAgentCollection { get { return _agents; } }
    }

    /// <summary>
    /// Sets up a read-only selection grid: on Activate asks its owner (RequestedInformationForAgents) for the row
    /// selection mode and extra agents, applies the mode, puts the grid into the task session under its name, and
    /// activates the agents with the task session.
    /// </summary>
    public class SelectionGridComponent : Component
    {
        public SelectionGridComponent() { }
        public SelectionGridComponent(IContainer container) { if (container != null) container.Add(this); }

        public GridDataBoundGrid GridControl { get; set; }
        public TaskSession TaskSession { get; set; }
        public string BucketName { get; private set; }
        public string SettingsCoordinatorName { get; private set; }

        public event EventHandler<SelectionGridAgentInfoEventArgs> RequestedInformationForAgents;

        public void Activate()
        {
            if (GridControl == null) throw new InvalidOperationException("SelectionGridComponent: GridControl is not set.");
            SelectionGridAgentInfoEventArgs info = new SelectionGridAgentInfoEventArgs();
            if (RequestedInformationForAgents != null) RequestedInformationForAgents(this, info);
            BucketName = info.BucketName;
            SettingsCoordinatorName = info.SettingsCoordinatorName;

            GridControl.ReadOnly = true;
            GridControl.EnableAddNew = GridControl.EnableEdit = GridControl.EnableRemove = false;
            GridControl.ListBoxSelectionMode = info.RowSelectionMode == RowSelectionModes.MultiSelect ? SelectionMode.MultiExtended
                : info.RowSelectionMode == RowSelectionModes.SingleSelect ? SelectionMode.One : SelectionMode.None;

            WorkingSet set = (WorkingSet)TaskSession ?? new WorkingSet();
            set.SetValue(GridControl.Name, GridControl, WorkingSetScope.Local);
            foreach (Agent agent in info.GridAgentCollection)
            {
                GridAgent gridAgent = agent as GridAgent;
                if (gridAgent != null) { gridAgent.Grid = GridControl; gridAgent.GridName = GridControl.Name; }
                agent.Activate(set);
            }
        }
    }
}
