/*
 * Builds a vertical list of link labels on a gradient panel and reports clicks on them through
 * LinkClickEvent. GenerateLinks must run first: it picks one of two ten-entry caption lists and
 * creates one label per caption, named lnkLabel1, lnkLabel2 and so on. EnableDisableLinks and
 * ChangeLinkBehavior take zero-based positions, add one to rebuild those names, and find the
 * labels by scanning navPanel's children. ChangeLinkBehavior also moves the white slider panel
 * behind the chosen label to mark it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Accessibility;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Drawing;

using VelraZo.CypressUIAdapters;
using VelraZo.DMSecurityManager;
using VelraZo.DMItems;
using VelraZo.DMBusiness;
using VelraZo.DMUIExtensions;

using VelraZo.DMIndex;

using VelraZo.DMInterfaces;

using Sage.UI.Help;

namespace VelraZo.DMPresentation
{
	public class NavigationPanel : DMSettingsWizardPanelBase
	{
		private System.ComponentModel.Container components = null;
		private const string _lnklabelname = "lnkLabel";
		private const string _Welcome = "Introduction";
		private const string _DocGroups = "Documents";
		private const string _Operators = "Operators";
		private const string _PrivOper = "Privileged Operators";
        private const string _PowerOper = "Power Operators";
		private const string _OperDetails = "Operator Details";
		private const string _Security = "Security";
		private const string _OperGroups = "Groups";
		private const string _Email = "E-mail";
		private const string _Finish = "End";
		private const string _DocType = "Document Types";
		private const string _CodeFld = "Classification Fields";
		private const string _DocRoute = "Document Routing";
		/// <summary>
		/// Link captions in display order, filled by InitLinkArray; a caption's index becomes the
		/// label's zero-based position and its AccessibleName.
		/// </summary>
		private string [] _strLink;

        /// <summary>
        /// Separates the step number from the caption in setup mode, giving for example "1
        /// Introduction".
        /// </summary>
        private const string TWO_SPACES = "  ";
        
        /// <summary>
		/// fires when navigation list clicked
		/// </summary>
		public event EventHandler<EventArgs> LinkClickEvent; 
        
		private Syncfusion.Windows.Forms.Tools.GradientPanel navPanel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel pnlSlider;
        private Sage.UI.Help.HelpProvider _helpProvider;

		public NavigationPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            InitializeContextHelp();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only when called from Dispose, not from a finalizer;
			// the base class is disposed in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.navPanel = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            this.pnlSlider = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.navPanel.SuspendLayout();
            this.pnlSlider.SuspendLayout();
            this.SuspendLayout();
            // 
            // navPanel
            // 
            this.navPanel.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.navPanel.BorderColor = System.Drawing.Color.Black;
            this.navPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.navPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.pnlSlider});
            this.navPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navPanel.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, new System.Drawing.Color[] {
            System.Drawing.Color.FromArgb(((System.Byte)(156)), ((System.Byte)(173)), ((System.Byte)(214))),
            System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(220)), ((System.Byte)(238)))});
            this.navPanel.Name = "navPanel";
            this.navPanel.Size = new System.Drawing.Size(200, 160);
            this.navPanel.TabIndex = 1;
            // 
            // pnlSlider
            // 
            this.pnlSlider.BackColor = System.Drawing.Color.White;
            this.pnlSlider.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.panel2});
            this.pnlSlider.Location = new System.Drawing.Point(0, 48);
            this.pnlSlider.Name = "pnlSlider";
            this.pnlSlider.Size = new System.Drawing.Size(192, 40);
            this.pnlSlider.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(117)), ((System.Byte)(138)), ((System.Byte)(183)));
            this.panel2.Location = new System.Drawing.Point(0, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(192, 36);
            this.panel2.TabIndex = 0;
            // 
            // NavigationPanel
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(164)), ((System.Byte)(155)), ((System.Byte)(146)));
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.navPanel});
            this.Name = "NavigationPanel";
            this.Size = new System.Drawing.Size(200, 160);
            this.navPanel.ResumeLayout(false);
            this.pnlSlider.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        #region Events
        /// <summary>
        /// Forwards the clicked LinkLabel as sender, so subscribers can read its AccessibleName to
        /// learn which zero-based position was clicked; the null check skips raising when nobody
        /// has subscribed.
        /// </summary>
        private void OnLink(Object sender, EventArgs e)
        {
            if (LinkClickEvent != null)
            {
                LinkClickEvent(sender, e);
            }
        }
        #endregion


		#region Private Methods
		/// <summary>
		/// initialize the link names in an array
		/// </summary>
		/// <param name="bSetup"></param>
		private void InitLinkArray(bool bSetup)
		{
			// Both lists hold ten captions; the non-setup list replaces the introduction,
			// documents and end entries with document types, classification fields and document
			// routing.
			if(!bSetup)
				_strLink = new string [] { _DocType, _CodeFld, _Operators, _PrivOper, _PowerOper, _OperDetails, _DocRoute, _Security, _OperGroups, _Email };
			else
				_strLink = new string [] { _Welcome, _DocGroups, _Operators, _PrivOper, _PowerOper, _OperDetails, _Security, _OperGroups, _Email, _Finish};
		}

        private void InitializeContextHelp()
        {
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
            _helpProvider.Parent = this.FindForm();

            _helpProvider.SetHelpFile( this, null ); 
            // The panel itself gets an empty help page; only the labels added by GenerateLinks
            // point at a specific page.
            _helpProvider.SetHelpPage( this, "" );

        }
		
		#endregion
		#region Public Methods

		/// <summary>
		/// called in the InitializeSetup and setup
		/// </summary>
		/// <param name="bSetup"></param>
		public void GenerateLinks(bool bSetup)
		{
			InitLinkArray(bSetup);
			LinkLabel lbl;
			int nDist = 27;
			// i indexes _strLink from zero, while id runs one ahead and numbers both the control
			// name and the setup caption.
			for(int i = 0 , id = 1; i < _strLink.Length; i++, id++)
			{
				lbl = new LinkLabel();
                // The name, for example lnkLabel3 for the third caption, is the key that
                // EnableDisableLinks and ChangeLinkBehavior rebuild to find this label.
                lbl.Name = _lnklabelname.ToString(System.Threading.Thread.CurrentThread.CurrentCulture) + id.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                navPanel.Controls.AddRange( new Control[] {lbl});
				if(bSetup)
				{
                    lbl.Text = id.ToString(System.Threading.Thread.CurrentThread.CurrentCulture) + TWO_SPACES + _strLink[i].ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
				}
				else
				{
                    lbl.Text = _strLink[i].ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
				}
                // Stores the zero-based position, one less than the number in the name, for use by
                // click handlers.
                lbl.AccessibleName = i.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
				lbl.Location = new Point(32, nDist);
				lbl.Size = new Size(160, 16);
				lbl.Font = new Font("Tahoma", 9.0F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
				lbl.Click += new EventHandler(OnLink);
				lbl.LinkColor = Color.Black;
				lbl.DisabledLinkColor = Color.FromArgb(102, 102, 102);
				lbl.ForeColor = Color.White;
				lbl.BackColor = Color.Transparent;
				lbl.LinkBehavior = LinkBehavior.NeverUnderline;
				lbl.FlatStyle = FlatStyle.System;
				// Keeps the label above pnlSlider, which is also a child of navPanel, so the
				// slider can sit behind it.
				lbl.BringToFront();

                _helpProvider.SetHelpFile(lbl, null);
                _helpProvider.SetHelpPage(lbl, "Settings_NavigationList.htm");

                // Labels sit 43 pixels apart: the first at y 27, the second at 70, the third at
                // 113.
                nDist = nDist + 43;
			}
		}
       /// <summary>
       /// To enable or mark as visited.
       /// </summary>
       /// <param name="nLinkId">naLinkBase index value</param>
       /// <param name="bEnable">Enable or Disable</param>
		public void EnableDisableLinks(int nLinkId, bool bEnable)
		{
            // Converts the zero-based position to the one-based name, so 0 finds lnkLabel1; an
            // unknown position matches nothing and changes nothing.
            string strcontrolName = (_lnklabelname.ToString(System.Threading.Thread.CurrentThread.CurrentCulture)) + ((nLinkId+1).ToString(System.Threading.Thread.CurrentThread.CurrentCulture)); 
            for(int i=0; i < navPanel.Controls.Count; i++)
            {
                if( navPanel.Controls[i].Name == strcontrolName)
                {
                    navPanel.Controls[i].Enabled = bEnable;
                    return;
                }
            }
		}
       /// <summary>
       /// Changes the active link
       /// </summary>
       /// <param name="nLinkIdNoLink">link that should be blank</param>
       /// <param name="nLinkIdLink">link that should be active page</param>
		public void ChangeLinkBehavior(int nLinkIdNoLink, int nLinkIdLink)
		{
            string strcontrolName1 = (_lnklabelname.ToString(System.Threading.Thread.CurrentThread.CurrentCulture)) + ((nLinkIdNoLink + 1).ToString(System.Threading.Thread.CurrentThread.CurrentCulture));
            string strcontrolName2 = (_lnklabelname.ToString(System.Threading.Thread.CurrentThread.CurrentCulture)) + ((nLinkIdLink + 1).ToString(System.Threading.Thread.CurrentThread.CurrentCulture));

            // One LinkArea starting at zero is reused for both labels. Its length is set before
            // each assignment, so a zero length removes the link and a full length makes the whole
            // caption clickable.
            LinkArea area = new LinkArea(0, 0);
            
            for (int i = 0; i < navPanel.Controls.Count; i++)
            {
                // If both positions are equal, only this branch runs, so that label ends up
                // without a link.
                if (navPanel.Controls[i].Name == strcontrolName1)
                {
                    area.Length = 0;
                    // Places the slider 14 pixels above the label: a label at y 70 puts the slider
                    // at 56, and its 40-pixel height spans 56 to 96, covering the 16-pixel label
                    // at 70 to 86.
                    pnlSlider.Location = new Point( 0, ((LinkLabel)navPanel.Controls[i]).Location.Y - 14);
                    // A clicked link holds the focus; it hands it to the slider while it still has
                    // its link (Mono's LinkLabel would look up the emptied link when it loses it).
                    if (navPanel.Controls[i].Focused) pnlSlider.Focus();
                    ((LinkLabel)(navPanel.Controls[i])).LinkArea = area;
                    ((LinkLabel)(navPanel.Controls[i])).BackColor = panel2.BackColor;
                }
                else if (navPanel.Controls[i].Name == strcontrolName2)
                {  
                    // In setup mode the text length includes the number and the two spaces, so the
                    // whole visible caption becomes the link again.
                    area.Length = ((LinkLabel)navPanel.Controls[i]).Text.Length;
                    ((LinkLabel)(navPanel.Controls[i])).BackColor = Color.Transparent;
                    ((LinkLabel)(navPanel.Controls[i])).LinkArea = area;
                }
            }
		}
		#endregion

	}


}
