/*
 * A settings wizard pane that shows one checkbox per document group and writes each toggle back to
 * that group's IsActive flag. InitReferenceCache takes the group list from the DocumentManager's
 * settings and calls GenerateDocGroups, which stacks the checkboxes below the hidden marker label
 * and tags each one with its group Id through AccessibleName. OnClickDocGroup uses that Id to find
 * the group to update. The help provider is created in the constructor, before any checkboxes
 * exist, because GenerateDocGroups registers a help page on each checkbox.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMItemLists;

namespace VelraZo.DMPresentation
{
  /// <summary>
  /// Settings wizard pane that lets the user activate or deactivate document groups.
  /// </summary>
  public class DocumentGroups : DMSettingsWizardPanelBase
  {
    #region Private data

    /// <summary>
    /// Prefix for the generated checkbox names, numbered from 1, such as chkBox1 and chkBox2.
    /// </summary>
    private const string _chkBox = "chkBox";

    private VelraZo.DMItemLists.DocumentGroupList _docGroupListCache;
    private Sage.UI.Help.HelpProvider _helpProvider;

    #endregion

    #region Constructor
    public DocumentGroups()
    {
      InitializeComponent();

      // This has to run before InitReferenceCache, since GenerateDocGroups uses _helpProvider.
      InitializeContextHelp();
    }
    #endregion

    #region Methods

    #region Public Methods

    /// <summary>
    /// Initialize the DocumentGroups pane with the DocumentManager cache.
    /// </summary>
    /// <param name="dm">The DocumentManager for the application</param>
    public void InitReferenceCache(DocumentManager dm)
    {
      ArgumentValidator.ValidateNonNullReference(dm, "dm", "DocumentGroups.InitReferenceCache");
      _docGroupListCache = dm.Settings.DocumentGroupList;

      // Each call adds a new set of checkboxes and removes none added earlier.
      GenerateDocGroups();
    }
    
    #endregion
    #region Event Handlers

    /// <summary>
    /// When a DocumentGroup is toggled, update the state of DocumentGroupList.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClickDocGroup(Object sender, EventArgs e)
    {
      CheckBox chkBoxDocGroup = (CheckBox)sender;

      // Linear search by Id. The first match is updated and the loop stops there; if no group
      // matches, nothing changes.
      for (int i = 0; i < _docGroupListCache.Count; i++)
      {
        if (chkBoxDocGroup.AccessibleName == _docGroupListCache[i].Id)
        {
          _docGroupListCache[i].IsActive = chkBoxDocGroup.Checked;
          break;
        }
      }
    }


    private void OnVisible_Changed(object sender, EventArgs e)
    {
      if (this.Visible == true)
      {
        // Scrolls back to the header each time the pane is shown, so it opens at the top.
        this.ScrollControlIntoView(lblHeader);
      }
    }
    #endregion

    #endregion
	#region Windows Designer Code

    private System.Windows.Forms.Label markerlabel;
    private System.Windows.Forms.Label label25;
    private System.Windows.Forms.Label label24;
    private System.Windows.Forms.Label EndText;
    private System.Windows.Forms.Label lblHeader;

    private System.ComponentModel.Container components = null;

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent() 
    {
      this.markerlabel = new System.Windows.Forms.Label();
      this.label25 = new System.Windows.Forms.Label();
      this.label24 = new System.Windows.Forms.Label();
      this.lblHeader = new System.Windows.Forms.Label();
      this.EndText = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // markerlabel
      // 
      this.markerlabel.Location = new System.Drawing.Point(29, 160);
      this.markerlabel.Name = "markerlabel";
      this.markerlabel.Size = new System.Drawing.Size(424, 16);
      this.markerlabel.TabIndex = 7;
      this.markerlabel.Text = VelraZo.DMPresentation.Resources.DMResources.lblDocGroupChkBoxMarker;
      this.markerlabel.Visible = false;
      // 
      // label25
      // 
      this.label25.Location = new System.Drawing.Point(29, 80);
      this.label25.Name = "label25";
      this.label25.Size = new System.Drawing.Size(416, 40);
      this.label25.TabIndex = 6;
      this.label25.Text = VelraZo.DMPresentation.Resources.DMResources.lblDocGroupInstructions;
      // 
      // label24
      // 
      this.label24.Location = new System.Drawing.Point(29, 40);
      this.label24.Name = "label24";
      this.label24.Size = new System.Drawing.Size(448, 23);
      this.label24.TabIndex = 5;
      this.label24.Text = VelraZo.DMPresentation.Resources.DMResources.lblDocGroupSelect;
      // 
      // lblHeader
      // 
      this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblHeader.Name = "lblHeader";
      this.lblHeader.Size = new System.Drawing.Size(472, 40);
      this.lblHeader.TabIndex = 4;
      this.lblHeader.Text = VelraZo.DMPresentation.Resources.DMResources.lblDocGroupHeader;
      this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // EndText
      // 
      this.EndText.Location = new System.Drawing.Point(29, 304);
      this.EndText.Name = "EndText";
      this.EndText.Size = new System.Drawing.Size(416, 32);
      this.EndText.TabIndex = 9;
      this.EndText.Text = VelraZo.DMPresentation.Resources.DMResources.lblDocGroupEndText;
      // 
      // DocumentGroups
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.EndText,
                                                                  this.markerlabel,
                                                                  this.label25,
                                                                  this.label24,
                                                                  this.lblHeader});
      this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Name = "DocumentGroups";
      this.Size = new System.Drawing.Size(472, 352);
      this.VisibleChanged += new System.EventHandler(this.OnVisible_Changed);
      this.ResumeLayout(false);

    }
    #endregion

    #region Context Help
    /// <summary>
    /// Initialize the context help provider and help file for this control
    /// </summary>
    private void InitializeContextHelp()
    {
      _helpProvider = new Sage.UI.Help.HelpProvider();

      _helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
      _helpProvider.Parent       = this.FindForm();
      
      // Need to set the control's help file and page to "" so that context help provider is
      // available but does not fire.
      _helpProvider.SetHelpFile(this, null);
		  _helpProvider.SetHelpPage(this, "");
      
    }

    /// <summary>
    /// Create a checkbox for each document group and associate it with the correct help page
    /// </summary>
    private void GenerateDocGroups()
    {
      // With no list, only the static labels are shown and EndText keeps its designer position.
      if (_docGroupListCache == null)
      {
        return;
      }

      CheckBox chkbox;
      int locationOffset;
      int j;
      // Checkboxes start at the marker's Y of 160 and sit 36 pixels apart. With three groups they
      // land at 160, 196 and 232, and EndText moves to 268 + 36 = 304. With zero groups, EndText
      // moves to 196.
      locationOffset = markerlabel.Location.Y;
      j = 1;
      for (int i = 0; i < _docGroupListCache.Count; i++)
      {
        chkbox = new CheckBox();
        chkbox.Name = _chkBox.ToString(CultureInfo.CurrentCulture) + j.ToString(CultureInfo.CurrentCulture);
        chkbox.AccessibleName = _docGroupListCache[i].Id;
        this.Controls.AddRange(new System.Windows.Forms.Control[] {chkbox});
        chkbox.Text = _docGroupListCache[i].Description;
        chkbox.Checked = _docGroupListCache[i].IsActive;
        chkbox.Location = new System.Drawing.Point(29, locationOffset);
        chkbox.Size = new System.Drawing.Size(500, 23); // try to avoid horizantal scroll.
        chkbox.Click +=new EventHandler(this.OnClickDocGroup);
        // A null file with a specific page links this checkbox's context help to the group
        // checkbox topic.
        _helpProvider.SetHelpFile(chkbox, null);
        _helpProvider.SetHelpPage(chkbox, "SettingsDocumentGroups_DocumentGroupCheckBox.htm");
        locationOffset = locationOffset + 36; j++; // each cbx must be 36 pixes apart (tall)
      }
      EndText.Location = new System.Drawing.Point(29, locationOffset+36);
    }
    #endregion
  }
}
