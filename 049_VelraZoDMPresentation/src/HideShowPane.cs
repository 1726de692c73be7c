using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for HideShowPane.
	/// </summary>
	/// 
	public class HideShowPane : System.Windows.Forms.UserControl
	{
		#region Controls, Members

		private System.Windows.Forms.Button cmdHideShow;
		private System.Windows.Forms.Panel pnlHideShow;
		private System.Windows.Forms.ToolTip _HideShowToolTip;
		/// <summary>
		/// Starts true to match the hide symbol and tooltip set in the constructor. Each click
		/// flips it.
		/// </summary>
		private bool _ShowCodingPane = true;
		
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Raised after every button click with the new visibility. This control itself only
		/// changes its button text and tooltip, so subscribers must do the actual hiding or
		/// showing.
		/// </summary>
		public event EventHandler<HideShowEventArgs> HideShowEvent;

		public HideShowPane()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
			cmdHideShow.Text = VelraZo.DMPresentation.Resources.DMResources.symHide;

			InitToolTips();
		}

		private void InitToolTips()
		{
			this._HideShowToolTip = new ToolTip();
			// Delays are in milliseconds: the tooltip appears after 1 s, stays for 2.5 s, and
			// waits 0.5 s between tooltips.
			_HideShowToolTip.AutoPopDelay = 2500;
			_HideShowToolTip.InitialDelay = 1000;
			_HideShowToolTip.ReshowDelay = 500;
			_HideShowToolTip.SetToolTip(cmdHideShow, VelraZo.DMPresentation.Resources.DMResources.lblHideCodingPane);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.pnlHideShow = new System.Windows.Forms.Panel();
			this.cmdHideShow = new System.Windows.Forms.Button();
			this.pnlHideShow.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlHideShow
			// 
			this.pnlHideShow.Controls.AddRange(new System.Windows.Forms.Control[] {
																																							this.cmdHideShow});
			this.pnlHideShow.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlHideShow.Location = new System.Drawing.Point(4, 0);
			this.pnlHideShow.Name = "pnlHideShow";
			this.pnlHideShow.Size = new System.Drawing.Size(32, 244);
			this.pnlHideShow.TabIndex = 21;
			// 
			// cmdHideShow
			// 
			this.cmdHideShow.Name = "cmdHideShow";
			this.cmdHideShow.Size = new System.Drawing.Size(32, 20);
			this.cmdHideShow.TabIndex = 5;
			this.cmdHideShow.Click += new System.EventHandler(this.cmdHideShow_Click);
			// 
			// HideShowPane
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.pnlHideShow});
			this.Name = "HideShowPane";
			this.Size = new System.Drawing.Size(36, 244);
			this.pnlHideShow.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Event handler for this class
		/// </summary>
		public virtual void OnHideShowEvent(HideShowEventArgs e)
		{
			// The event stays null until someone subscribes.
			if (HideShowEvent != null)
			{
				HideShowEvent( this, e );
			}
		}

		private void cmdHideShow_Click(object sender, System.EventArgs e)
		{
			if (this._ShowCodingPane)
			{
				this._ShowCodingPane = false;
				cmdHideShow.Text = VelraZo.DMPresentation.Resources.DMResources.symShow;
				this._HideShowToolTip.SetToolTip(this.cmdHideShow, VelraZo.DMPresentation.Resources.DMResources.lblShowCodingPane); 
			}
			else
			{
				this._ShowCodingPane = true;
				cmdHideShow.Text = VelraZo.DMPresentation.Resources.DMResources.symHide;
				this._HideShowToolTip.SetToolTip(this.cmdHideShow, VelraZo.DMPresentation.Resources.DMResources.lblHideCodingPane);
			}


			// Raised after the text and tooltip are updated, so handlers see the button in its new
			// state.
			this.OnHideShowEvent(new HideShowEventArgs(this._ShowCodingPane));
		}


	}

	/// <summary>
	/// Event arguments for this class
	/// </summary>
	public class HideShowEventArgs : EventArgs
	{
		//data/member variables
		private bool m_ShowCodingPane;

		/// <summary>
		/// Constructor
		/// </summary>
		public HideShowEventArgs( bool showCodingPane )
		{
			 m_ShowCodingPane = showCodingPane;
		}

		/// <summary>
		/// Returns if the arguments value 
		/// </summary>
		public bool ShowCodingPane
		{
			get { return m_ShowCodingPane; }
		}
	} // HideShowEventArgs class
}
