using System;
using System.Windows.Forms;
using Sage.Diagnostics;
using VelraZo.DMBusiness;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Abstract base class for all custom-coding controls.  This  class provides a data source and a placeholder for the host
    /// coding pane used to access the custom-coded control.
    /// </summary>
    /// <remarks>
    /// This class serves as an intermediate step for distributed applications and is not intended for public consumption within user code.
    /// </remarks>
    public abstract class CustomCodingPaneControlBase : MarshalByRefObject, ICustomCodingPaneControl
    {
        #region Constructors

        /// <summary>ctor</summary>
        protected CustomCodingPaneControlBase(CodingPane parent, DocumentManager docManager)
        {
            // validate method arguments
            ArgumentValidator.ValidateNonNullReference(docManager, "docManager", "CustomCodingPaneControlBase.CustomCodingPaneControlBase");

            _parentWindow = parent;
            // The document is captured when the control is built; a later change of the manager's
            // active document does not update it unless Document is set.
            _ownerDoc = docManager.ActiveDocument;
        }
        
        /// <summary>
        /// The private parameterless constructor means derived classes must go through the
        /// validating constructor.
        /// </summary>
        private CustomCodingPaneControlBase() {}
        #endregion
        
        #region Abstract methods

        /// <summary>
        /// Draws appropiate GUI for a control
        /// </summary>
        public abstract int DrawControl(int xPos, int yPos);
       
        public abstract System.Windows.Forms.Control InnerControl{set; get;}

		#endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value of the custom control's host coding pane.
        /// </summary>
        /// <value>A VelraZo.DMPresentation.CodingPane object representing the custom control's host coding pane.</value>
        /// <remarks>
        /// <p>If you have stored a CustomCodingPaneControlBase as part of the Document Manager coding rule, Document Manager will provide the host coding pane for the custom-coded control
        /// as it loads the document.  If you dynamically create a custom-coded control at run-time, you are responsible for setting the host coding pane for the custom-coded
        /// control and drawing the control itself.
        /// </p>
        /// <p>If you are developing a distributed application (i.e., the host application starts multiple Windows Forms threads to handle the UI), you must provide a 
        /// descendant of the pane report for your own application domain.
        /// </p>
        /// </remarks>
        /// <seealso cref="VelraZo.DMPresentation.Document.SetCustomCoding">SetCustomCoding</seealso>
        /// <seealso cref="VelraZo.DMPresentation.CodingPaneCollection.AddCustomCodingPaneControl">CodingPaneCollection.AddCustomCodingPaneControl</seealso>
        public virtual CodingPane ParentCodingPane
        {
            get
            {
                return _parentWindow;
            }
            set
            {
                _parentWindow = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of a DMDocument, which serves as the data source for the custom-coded control.
        /// </summary>
        /// <value>A VelraZo.DMBusiness.DMDocument object that provides the underlying data source for the custom-coded control.</value>
        /// <remarks>
        ///  If you are developing a distributed application (i.e., the host application starts multiple Windows Forms threads to handle the UI), you must provide a 
        ///  descendant of DMDocument from which the custom control can retrieve and update index and text values.
        /// </remarks>
        public virtual DMDocument Document
        {
            get
            {
                return _ownerDoc;
            }
            set
            {
                _ownerDoc = value;
            }
        }
        #endregion
    
        /// <summary>
        /// Disables lease-based activation indefinitely.  Do not change this.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand,
             Flags=System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // infinite lease time
            return null;
        }

        private CodingPane _parentWindow;
        private DMDocument _ownerDoc;
    }
}
