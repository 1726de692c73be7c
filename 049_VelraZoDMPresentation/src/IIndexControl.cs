using System;
using System.Windows.Forms;
using System.Drawing;

using VelraZo.DMIndex;
using VelraZo.DMCommon;

namespace VelraZo.DMPresentation
{

    /// <summary>
    /// Interface for a windows form control that represents an index for a form
    /// </summary>
    public interface IIndexControl
    {
        #region Properties
        /// <summary>
        /// Position of the control on the form that lays out index controls.
        /// </summary>
        Point Location
        {
            get;
            set;
        }

        /// <summary>
        /// The actual Windows Forms control that users type into.
        /// </summary>
        Control InnerControl
        {
            get;
        }
 
        /// <summary>
        /// Gets the  DM index that the control is wrapping.
        /// </summary>
        Index IndexRef
        {
            get;
        }

        /// <summary>
        /// Gets and Sets the value of the underlying DM index.
        /// </summary>
        string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the value of the underlying DM index as an appropriate Cypress value
        /// </summary>
        object CypressValue
        {
            get;
        }

        /// <summary>
        /// Other indexes this control's value depends on; may be replaced after construction.
        /// </summary>
        DMIndexesCollection ParameterIndexes
        {
            get;
            set;
        }

        #endregion


    }
}
