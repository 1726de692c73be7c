using System;
using System.Windows.Forms;

using VelraZo.DMBusiness;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Custom coding-pane control of AP documents (named in the document type's
    /// CustomCodingPaneControl): the AP invoice box with its Invoice details and Unlink buttons.
    /// Unlink is off while the document is in routing; the invoice amount can serve as the
    /// routing threshold.
    /// </summary>
    public class APCustomCodingPaneControl : CustomCodingPaneControlBase
    {
        private Control _innerControl;

        public APCustomCodingPaneControl(CodingPane parent, DocumentManager docManager)
            : base(parent, docManager)
        {
            _innerControl = new APCustomUserControl();
        }

        public override Control InnerControl
        {
            get { return _innerControl; }
            set { _innerControl = value; }
        }

        /// <summary>
        /// Places the invoice box at the given position on the coding pane; returns the y
        /// position below it.
        /// </summary>
        public override int DrawControl(int xPos, int yPos)
        {
            APCustomUserControl control = (APCustomUserControl)_innerControl;
            control.Location = new System.Drawing.Point(xPos, yPos);
            if (ParentCodingPane != null && !ParentCodingPane.Controls.Contains(control))
                ParentCodingPane.Controls.Add(control);
            return yPos + control.InitialHeight;
        }

        /// <summary>A document in routing cannot be unlinked from its invoice.</summary>
        public void RefreshUnlinkButtonStatus(bool isDocInProgress)
        {
            ((APCustomUserControl)_innerControl).CmdUnlink.Enabled = !isDocInProgress;
        }

        /// <summary>
        /// Adds the document's numeric value of the threshold field to total; true when it did.
        /// </summary>
        public bool GetThresholdValue(string thresholdField, ref bool doesThresholdValueNeedToBeSet, ref double total)
        {
            object value = (Document == null) ? null : Document.GetIndexValue(thresholdField);
            double number;
            if (value == null || !double.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture), out number))
                return false;
            total += number;
            doesThresholdValueNeedToBeSet = false;
            return true;
        }
    }
}
