using System;
using System.Windows.Forms;
using VelraZo.DMItemLists;
using VelraZo.DMItems;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Base of the pages of the settings wizard (ConfigFrame): a user control that knows whether
    /// the wizard runs the first-time setup (SetupMode) or edits existing settings.
    /// </summary>
    public class DMSettingsWizardPanelBase : UserControl
    {
        private bool _setupMode;

        /// <summary>True while the wizard runs the first-time setup.</summary>
        public bool SetupMode
        {
            get { return _setupMode; }
            set { _setupMode = value; }
        }

        /// <summary>
        /// The current operator cannot take himself out of the control's selected list; reason is
        /// shown when he tries.
        /// </summary>
        protected void UpdateCannotRemoveListForCurrentOperator(AddRemoveControl control, OperatorList operators, string reason)
        {
            control.CannotRemoveList.Clear();
            DMOperator current = operators.CurrentUser;
            if (current != null)
                control.CannotRemoveList.Add(new CannotRemoveItem(current.SageUserId, reason, current.SageUserName));
        }
    }
}
