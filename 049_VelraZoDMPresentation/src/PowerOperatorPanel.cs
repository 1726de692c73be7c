using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Resources;

//Exceptions
using VelraZo.DMCommon;
using Sage.Diagnostics;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for PowerOperatorPanel.
	/// </summary>
	public class PowerOperatorPanel : DMSettingsWizardPanelBase
	{
		#region Member Variables

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// InitPowerOperList and RefreshSelectedPowerOperators fill this list with DMOperator
		/// objects. UpdatePowerOperators matches operators against it with Contains.
		/// </summary>
		private System.Collections.ArrayList _SelectedPowerOperList;
		private AddRemoveControl AddRemovePowerOper;
		/// <summary>
		/// Stays null until InitReferenceCache runs, and every public method returns early while it
		/// is null.
		/// </summary>
		OperatorList _operatorListCache= null;
		private System.Windows.Forms.Label lblHeader;
		#endregion

		public event EventHandler<EventArgs> UpdateObjectEvent;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PowerOperatorPanel()
		{
			// This call is required by the Windows Form Designer.=
			InitializeComponent();

			InitializeContextHelp();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.lblHeader = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.AddRemovePowerOper = new VelraZo.DMPresentation.AddRemoveControl();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Location = new System.Drawing.Point(0, 0);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(600, 40);
			this.lblHeader.TabIndex = 1;
			this.lblHeader.Text = "        Power Operator";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(30, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(528, 32);
			this.label1.TabIndex = 2;
			this.label1.Text = "Power operators have limited rights to document management settings. They can man" +
				"age operators and document types, but are restricted from managing operator and" +
				" document security.";
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(30, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(400, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "Select Document Management power operators.";
			// 
			// AddRemovePowerOper
			// 
			this.AddRemovePowerOper.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.AddRemovePowerOper.AutoScroll = true;
			this.AddRemovePowerOper.AutoScrollMinSize = new System.Drawing.Size(450, 170);
			this.AddRemovePowerOper.AvailableListLabel = "D&ocument Management operators:";
			this.AddRemovePowerOper.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AddRemovePowerOper.Location = new System.Drawing.Point(30, 120);
			this.AddRemovePowerOper.MaxSelectedItems = 49;
			this.AddRemovePowerOper.Name = "AddRemovePowerOper";
			this.AddRemovePowerOper.SelectedListLabel = "Po&wer operators:";
			this.AddRemovePowerOper.Size = new System.Drawing.Size(544, 216);
			this.AddRemovePowerOper.TabIndex = 0;
			this.AddRemovePowerOper.UpdateObjectsEvent += new System.EventHandler<EventArgs>(this.OnUpdateObjects);
			this.AddRemovePowerOper.RemovingItemEvent += new System.EventHandler<OnRemoveEventArgs>(this.AddRemovePowerOper_RemovingItemEvent);
			// 
			// PowerOperatorPanel
			// 
			this.Controls.Add(this.AddRemovePowerOper);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblHeader);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "PowerOperatorPanel";
			this.Size = new System.Drawing.Size(600, 384);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods

		/// <summary>
		/// Binds to our master list. 
		/// </summary>
		/// <param name="dm">the document manager containing a UserList</param>
		public void InitReferenceCache( DocumentManager dm )
		{
			ArgumentValidator.ValidateNonNullReference(dm, "dm", "PowerOperatorPanel.InitReferenceCache");
			_operatorListCache = dm.Settings.OperatorList;

            SetPowerOperators();
		}


		/// <summary>
		/// Binds the power operators to the add/remove control.
		/// </summary>
		public void SetPowerOperators()
		{
			// Rebuilds the selection from the IsPowerOp flags before binding. Selections not yet
			// written back with UpdatePowerOperators are lost each time this runs, including
			// whenever the panel becomes visible.
			if (_operatorListCache == null)
				return;

			// Initialize the selected list of user ids
			InitPowerOperList(_operatorListCache);
			// Bind the control.
			IList operatorIdList = _operatorListCache.OperatorIdList();
			if (operatorIdList != null)
			{
				AddRemovePowerOper.SetListItems(SelectedPowerOperators, operatorIdList);
				// Add [Privileged Op] to the cannot remove list
				AddRemovePowerOper.CannotRemoveList.Clear();
				// The cannot-remove list is cleared and rebuilt on every bind. Privileged
				// operators are added to it so the control refuses to remove them.
				foreach (DMOperator op in _operatorListCache)
				{
					if (op.IsPrivileged)
					{
						AddRemovePowerOper.CannotRemoveList.Add(new CannotRemoveItem(op.SageUserId, DMResources.msgCannotRemovePowerOperator, op.SageUserName));
					}
				}
			}
		}

		/// <summary>
		/// Updates the master list with the selected operators as power operators
		/// </summary>
		public void UpdatePowerOperators()
		{
			if (_operatorListCache == null)
				return;

			AddRemovePowerOper.CannotRemoveList.Clear();
			DMOperator currentOperator;
			// Set all operators to not power operator.
			IEnumerator opEnumerator = _operatorListCache.GetEnumerator();
			while (opEnumerator.MoveNext())
			{
				currentOperator = opEnumerator.Current as DMOperator;
				// Every operator is reset first, so an operator missing from the selection loses
				// power status. The cannot-remove list is rebuilt in the same pass.
				currentOperator.IsPowerOp = false;
				if (this.SelectedPowerOperators.Contains(currentOperator))
				{
					currentOperator.IsPowerOp = true;
				}
				if (currentOperator.IsPrivileged)
				{
					AddRemovePowerOper.CannotRemoveList.Add(new CannotRemoveItem(currentOperator.SageUserId, DMResources.msgCannotRemovePowerOperator, currentOperator.SageUserName));
				}
			}
		}

		/// <summary>
		/// Refreshes the list of selected power operators
		/// </summary>
		public void RefreshSelectedPowerOperators()
		{
			// Same rebuild as InitPowerOperList, but the add/remove control is not rebound.
			if (_operatorListCache == null)
				return;

			// reinit the list
			this.SelectedPowerOperators.Clear();

			DMOperator op;
			IEnumerator opEnumerator= _operatorListCache.GetEnumerator();
			while (opEnumerator.MoveNext())
			{
				op = opEnumerator.Current as DMOperator;
				if (op.IsPowerOp)
				{
					this.SelectedPowerOperators.Add(op);
				}
			}
		}
		#endregion

		#region eventhandlers

        /// <summary>
        /// Instead of sending the removed DMOperator object, just send the SageUserId string.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">EventArgs of the event</param>
        private void AddRemovePowerOper_RemovingItemEvent(object sender, OnRemoveEventArgs e)
        {
            DMOperator op = e.RemoveKey as DMOperator;
            if (op != null)
            {
                // The operator is replaced by its SageUserId string, which is the same key the
                // CannotRemoveItem entries use.
                e.RemoveKey = (((DMOperator)e.RemoveKey).SageUserId);
            }
        }

		private void OnUpdateObjects(object sender, EventArgs e)
		{
			// The control's selection is copied into SelectedPowerOperators before
			// UpdateObjectEvent fires, so listeners read the new selection.
			AddRemovePowerOper.GetUserSelectedList(this.SelectedPowerOperators);
			if (UpdateObjectEvent != null)
				UpdateObjectEvent(this, new EventArgs());
		}


		private void OnVisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				// Rebinding on every show picks up changes made to the cached operator list while
				// the panel was hidden.
				this.SetPowerOperators();
				// Make sure user can see the header.
				this.ScrollControlIntoView(lblHeader);
			}
		}

		#endregion

		#region private methods
		/// <summary>
		/// Traverses the supplied OperatorList and adds any power operators to
		/// this user control's list of power operators.
		/// </summary>
		/// <param name="lstOperatorList">The master list of operators</param>
		private void InitPowerOperList(OperatorList lstOperatorList)
		{
			// Empty out the list.
			this.SelectedPowerOperators.Clear();
			DMOperator op;
			IEnumerator opEnumerator= lstOperatorList.GetEnumerator();
			while (opEnumerator.MoveNext())
			{
				op = opEnumerator.Current as DMOperator;
				if (op.IsPowerOp)
				{
					this.SelectedPowerOperators.Add(op);
				}
			}
		}

		#endregion

		#region Context Help

		/// <summary>
		/// load a specified help file
		/// </summary>
		private void InitializeContextHelp()
		{	
            // Help topic files for the available list and the selected list of the control.
            this.AddRemovePowerOper.AvailableListContextHelp = "SettingsPowerOperators_DocumentManagementOperatorsBox.htm";
            this.AddRemovePowerOper.SelectedListContextHelp = "SettingsPowerOperators_PowerOperatorsBox.htm";
		}
		#endregion

		#region properties
		public System.Collections.ArrayList SelectedPowerOperators
		{
			get
			{
				if (this._SelectedPowerOperList == null)
				{
					this._SelectedPowerOperList = new ArrayList();
				}
				return this._SelectedPowerOperList;
			}
			set
			{
				// A null assignment is ignored and the getter creates the list on demand, so
				// SelectedPowerOperators never returns null.
				if (value != null)
				{
					this._SelectedPowerOperList = value;
				}
			}
		}
		#endregion

	}
}
