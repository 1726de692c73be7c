using System;
using System.Collections;
using System.ComponentModel;
using Sage.AOF;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF.Design
{
    /// <summary>
    /// Activates a pipeline of grid agents on one grid with a working set: the grid is put into the working set under
    /// GridName and each agent is activated in order, at EndInit unless DelayActivation is set (then by Activate()).
    /// </summary>
    public class GridAgentOrganizer : Component, ISupportInitialize
    {
        private readonly ArrayList _pipeline = new ArrayList();

        public GridAgentOrganizer() { }
        public GridAgentOrganizer(IContainer container) { if (container != null) container.Add(this); }

        public IList ActivationPipeline { get { return _pipeline; } }
        public string BucketName { get; set; }
        public string ControlColumnsName { get; set; }
        public string RequiredColumnsName { get; set; }
        public string SettingsCoordinatorName { get; set; }
        public bool DelayActivation { get; set; }
        public GridControlBase Grid { get; set; }
        public string GridName { get; set; }
        public WorkingSet workingSet { get; set; }

        public void BeginInit() { }

        public void EndInit()
        {
            if (!DelayActivation) Activate();
        }

        public void Activate()
        {
            if (Grid == null) return;
            WorkingSet set = workingSet ?? new WorkingSet();
            string key = string.IsNullOrEmpty(GridName) ? Grid.Name : GridName;
            set.SetValue(key, Grid, WorkingSetScope.Local);
            foreach (Agent agent in _pipeline)
            {
                GridAgent gridAgent = agent as GridAgent;
                if (gridAgent != null) { gridAgent.Grid = Grid; gridAgent.GridName = key; }
                agent.Activate(set);
            }
        }
    }
}
