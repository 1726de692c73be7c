using System.Windows.Forms;

using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMData;
namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Contract for plug-in panels placed on the document classification pane next to its index
    /// controls.
    /// </summary>
    public interface ICustomCodingPaneControl
    {
        /// <summary>
        /// A Method that takes an x, y location and draws it's controls from that point.
        /// the 'Classification Pane' is expected to be laying these controls out;
        /// therefore all of the controls have to set their own docking, anchoring, and/or
        /// location.  It's suggested that the custom control should lay itself out in the
        /// method.  When DrawControl is called, the width and height of the custom control
        /// will be '0'.
        /// </summary>
        /// <param name="xPos">Start X position</param>
        /// <param name="yPos">Start Y position</param>
        /// <returns>The new Y position since it's last update.</returns>
        int DrawControl(int xPos, int yPos);

        /// <summary>
        /// The coding pane hosting this control, assigned by the pane.
        /// </summary>
        CodingPane ParentCodingPane
        {
            get; set;

        }

        /// <summary>
        /// A reference to the document that will most likely be the owner of this control.
        /// It's recommended that if you want to classify the document you use the 
        /// AssignIndexesAndSave method.
        /// </summary>
        DMDocument Document
        {
            get; set;
        }

        /// <summary>
        /// The Windows Forms control the pane adds to its layout.
        /// </summary>
        Control InnerControl
        {
            get;set;
        }
    }
}
