using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RulesBasedRoutingSupport;

namespace VelraZo.DMPresentation.Utils
{
    /// <summary>
    /// The routing-setting helper for screens: a failure to reach the routing settings is shown
    /// to the user over the owning control (unless ShowMessage is off) instead of ending the screen.
    /// </summary>
    public class RoutingSettingHelperPresentation : RoutingSettingHelper
    {
        private readonly Control _owner;
        private bool _showMessage = true;

        public RoutingSettingHelperPresentation(Control owner)
        {
            _owner = owner;
        }

        /// <summary>Whether a failure is shown to the user.</summary>
        public bool ShowMessage
        {
            get { return _showMessage; }
            set { _showMessage = value; }
        }

        public new void Initialize(string key)
        {
            try
            {
                base.Initialize(key);
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        /// <summary>All routing settings; an empty list when they cannot be read.</summary>
        public new List<RoutingSettingListData> GetAllRoutingSettings()
        {
            try
            {
                return base.GetAllRoutingSettings();
            }
            catch (Exception ex)
            {
                Report(ex);
                return new List<RoutingSettingListData>();
            }
        }

        private void Report(Exception ex)
        {
            if (_showMessage)
            {
                CommonUIFunctions.DMMessageBox(_owner, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
