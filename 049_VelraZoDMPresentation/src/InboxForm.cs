/*
 * Runs the inbox classification screen as a borderless form. The constructor keeps the
 * DocumentManager, builds the designer controls, then wires an inbox user control, a coding pane,
 * a docking layout over both and a ClassificationMediator that joins the inbox's adapter, the dock
 * and the manager. On load the mediator makes classification available, and each time the form
 * turns visible the mediator's documents are refreshed. CanClose and CanHide let the screen go
 * only when no modal child is showing and saving the classification does not fail.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using Sage.Windows.Forms.Controls;
using VelraZo.DMData;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;

using VelraZo.DMPresentation.Resources;
using VelraZo.DMItems;
using VelraZo.CypressUIAdapters;

namespace VelraZo.DMPresentation {
	/// <summary>
	/// Inbox Classification screen
  /// </summary>
	public class InboxForm : System.Windows.Forms.Form, INeedAppShell {
    private DocumentManager _dm;
    private ClassificationMediator _classificationMediator;
    private Sage.UI.AppShell.IAppShell _appShell;

    //InboxUserControl instantiated from constructor
    CodingPane codingPane;
    InboxUserControl ucInbox;
    DMClassifyDocking _classifyDock;
    private System.Windows.Forms.Button btnCheckFocus;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// InitializeComponent must run first, because InitializeControls calls SendToBack on the
    /// button that the designer code creates.
    /// </summary>
    public InboxForm(VelraZo.DMBusiness.DocumentManager dm)
    {
      _dm = dm;

      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      InitializeControls();

    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        // The mediator is disposed only if it was created.
        if (_classificationMediator != null)
          _classificationMediator.Dispose();
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }


		#region Windows Form Designer generated code

    private void InitializeComponent() {
      this.btnCheckFocus = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // btnCheckFocus
      // 
      this.btnCheckFocus.Location = new System.Drawing.Point(0, 712);
      this.btnCheckFocus.Name = "btnCheckFocus";
      this.btnCheckFocus.Size = new System.Drawing.Size(8, 8);
      this.btnCheckFocus.TabIndex = 0;
      // 
      // InboxForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(964, 724);
      this.Controls.Add(this.btnCheckFocus);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "InboxForm";
      this.Text = VelraZo.DMPresentation.Resources.DMResources.frmInbox;
      this.Load += new System.EventHandler(this.InboxForm_Load);
      this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
      this.ResumeLayout(false);

    }

		#endregion

    private void InboxForm_Load(object sender, System.EventArgs e) {
      _classificationMediator.MakeClassificationAvailable(true);
    }

    private void InitializeControls() {
      ucInbox = new InboxUserControl();

      System.Windows.Forms.Application.DoEvents();

      // _appShell is still null at this point, so the pane gets the real shell later through the
      // AppShell setter.
      codingPane = new CodingPane(AppShell);

      _classifyDock = new DMClassifyDocking(this, ucInbox, codingPane);

      // The mediator is built last because it needs the inbox's adapter and the finished dock.
      _classificationMediator = new ClassificationMediator(ucInbox.CypressAdapter, _classifyDock, _dm);

      // The tiny button is kept behind the other controls; CanClose passes it to
      // IsModalChildShowing.
      btnCheckFocus.SendToBack();
    }

    public bool CanClose() {
      // Returning here stops a save from being tried while a modal child is open.
      if (VelraZo.DMPresentation.Utils.Validations.IsModalChildShowing(btnCheckFocus)) {
        return false;
      }

      // On a failed save, focus goes back to the form and the close is refused.
      if (_classificationMediator.SaveClassification() == CypressAdapter.CypressReturnCodes.Failure) {
        Focus();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Hiding follows the same rules as closing, including the save.
    /// </summary>
    public bool CanHide() {
      return CanClose();
    }

    private void OnVisibleChanged(object sender, EventArgs e) {
      if (Visible) {
        try {
          // The collection may be null. If the refresh throws an adapter exception, the message is
          // shown to the user rather than left to escape the event handler.
          DMDocumentsCollection docs = this._classificationMediator.DocumentsReference;
          if (docs != null) {
            docs.Refresh(false);
          }
        } catch (DMCypressAdapterException ex) {
          VelraZo.DMPresentation.Utils.CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
        }
      }
    }

    #region INeedAppShell Implementation
    public Sage.UI.AppShell.IAppShell AppShell {
      get{ return _appShell; }
      set{ 
          // The setter relies on codingPane, which the constructor always creates, so a shell set
          // at any later point reaches the pane.
          _appShell = value; 
          codingPane.AppShell = _appShell;
      }
    }
    #endregion
  }
}
