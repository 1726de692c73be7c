/*
 * Lets the user choose which operators of a document manager are privileged, using an add/remove
 * control. InitReferenceCache caches the operator list; until then SetPrivOperators,
 * UpdatePrivOperators and RefreshSelectedPrivOperators return at once. SetPrivOperators runs again
 * each time the panel becomes visible; it rebuilds the selection from each operator's IsPrivileged
 * flag and loads the control. Edits in the control are copied into SelectedPrivilegedOperators and
 * announced through UpdateObjectEvent, and UpdatePrivOperators writes that selection back onto the
 * operators.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using VelraZo.DMQuery;
using VelraZo.DMBusiness;
using VelraZo.DMData;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.DMSecurityManager;
using VelraZo.DMServiceManager;

using Sage.Windows.Forms.Controls;

using Sage.Diagnostics;

namespace VelraZo.DMPresentation
{
	public class PrivilegedOperatorPanel : DMSettingsWizardPanelBase
	{
		//Memeber variables
		#region Memeber variables
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private ArrayList   _SelectedPrivOperList = null;
		private AddRemoveControl AddRemovePrivOper;
		private OperatorList    _operatorListCache  = null;
		private System.Windows.Forms.Label lblHeader;

		public event System.EventHandler<System.EventArgs> UpdateObjectEvent;

		private System.ComponentModel.Container components = null;
		#endregion

		public PrivilegedOperatorPanel() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			InitializeContextHelp();
		}


		protected override void Dispose(bool disposing)
		{
			if(disposing == true) 
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent() 
		{ 
			this.lblHeader = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.AddRemovePrivOper = new AddRemoveControl();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(600, 40);
			this.lblHeader.TabIndex = 1;
			this.lblHeader.Text = (string)VelraZo.DMPresentation.Resources.DMResources.lblPrivOpHeader;
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(30, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(528, 32);
			this.label1.TabIndex = 2;
			this.label1.Text = (string)VelraZo.DMPresentation.Resources.DMResources.lblPrivOpDesc;
			//
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(30, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(400, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = (string)VelraZo.DMPresentation.Resources.DMResources.lblPrivOpSelect;
			// 
			// AddRemovePrivOper
			// 
			this.AddRemovePrivOper.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.AddRemovePrivOper.AutoScroll = true;
			this.AddRemovePrivOper.AutoScrollMinSize = new System.Drawing.Size(450, 170);
			this.AddRemovePrivOper.AvailableListLabel = "D&ocument Management operators:";
			this.AddRemovePrivOper.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AddRemovePrivOper.Location = new System.Drawing.Point(30, 120);
			this.AddRemovePrivOper.MaxSelectedItems = 49;
			this.AddRemovePrivOper.Name = "AddRemovePrivOper";
			this.AddRemovePrivOper.SelectedListLabel = "Pri&vileged operators:";
			this.AddRemovePrivOper.Size = new System.Drawing.Size(544, 216);
			this.AddRemovePrivOper.TabIndex = 0;
			this.AddRemovePrivOper.UpdateObjectsEvent += new System.EventHandler<System.EventArgs>(this.OnUpdateObjects);
			this.AddRemovePrivOper.RemovingItemEvent+= new System.EventHandler<OnRemoveEventArgs>(this.AddRemovePrivOper_RemovingItemEvent);
			// 
			// PrivilegedOperatorPanel
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] 
								   {
									   this.AddRemovePrivOper,
									   this.label2,
									   this.label1,
									   this.lblHeader});
			this.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "PrivilegedOperatorPanel";
			this.Size = new System.Drawing.Size(600, 384);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The panel may only be left once at least one operator is in the privileged selection.
		/// </summary>
		public bool CanLeave()
		{
			return (this.SelectedPrivilegedOperators.Count > 0);
		}

		public void InitReferenceCache(DocumentManager dm)
		{
			ArgumentValidator.ValidateNonNullReference(dm,"dm","PrivilegedOperatorPanel.InitReferenceCache");
			//Cache dm.OperatorList for Add, Update and Remove operator calls
			this._operatorListCache = dm.Settings.OperatorList;

			// The cache must be assigned first, because SetPrivOperators does nothing while it is
			// null.
			SetPrivOperators();
			this.EnableOrDisableForCurrentOperator();
		}

		public void SetPrivOperators() 
		{
			if (this._operatorListCache == null) return;

			// The selection is rebuilt from the operators' flags, so any choices not yet written
			// back by UpdatePrivOperators are dropped, including whenever the panel is shown
			// again.
			this.InitPrivOperList(this._operatorListCache);
			
			// Add the remaining operators to the availabel list
			IList operatorIdList = this._operatorListCache.OperatorIdList();

			// If no id list comes back, the selection is still rebuilt but the control keeps its
			// old items.
			if( operatorIdList != null)
			{
				AddRemovePrivOper.SetListItems(this.SelectedPrivilegedOperators,operatorIdList);
				UpdateCannotRemoveListForCurrentOperator(AddRemovePrivOper,_operatorListCache,VelraZo.DMPresentation.Resources.DMResources.msgNoPermsToRemovePrivOp);
				this.EnableOrDisableForCurrentOperator();
			}
		}

		public void UpdatePrivOperators()
		{
			if (this._operatorListCache == null) return;
			
			// Update the operator object properties.
			foreach(DMOperator oper in this._operatorListCache)
			{
				// Each operator is first cleared, then marked privileged and power operator only
				// if it is in the selection, matched by ArrayList.Contains. Deselecting an
				// operator leaves its IsPowerOp as it was.
				oper.IsPrivileged = false;
				if(this.SelectedPrivilegedOperators.Contains(oper))
				{
					oper.IsPrivileged = true;
					oper.IsPowerOp = true;
				}
			}
			UpdateCannotRemoveListForCurrentOperator(AddRemovePrivOper,_operatorListCache,VelraZo.DMPresentation.Resources.DMResources.msgNoPermsToRemovePrivOp);
			this.EnableOrDisableForCurrentOperator();
		}

		public void RefreshSelectedPrivOperators()
		{
			if (this._operatorListCache == null) return;

			// Same rebuild as InitPrivOperList, but the add/remove control is left untouched.
			this.SelectedPrivilegedOperators.Clear();

			foreach(DMOperator oper in this._operatorListCache)
			{
				if(oper.IsPrivileged)
				{
					this.SelectedPrivilegedOperators.Add(oper);
				}
			}

		}

		private void AddRemovePrivOper_RemovingItemEvent(object sender, OnRemoveEventArgs e)
		{
			DMOperator oper = e.RemoveKey as DMOperator;
			if(oper != null)
			{
				// A DMOperator key is swapped for its SageUserId before the removal goes on; keys
				// of other types pass through unchanged.
				e.RemoveKey = oper.SageUserId;
			}

		}

		private void OnUpdateObjects(object sender, System.EventArgs e)
		{
			// The control's choices are copied in before listeners are told, so they read the
			// updated selection.
			this.AddRemovePrivOper.GetUserSelectedList(this.SelectedPrivilegedOperators);
			if (this.UpdateObjectEvent!=null)
			{
				this.UpdateObjectEvent(this, new EventArgs());
			}
		}


		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if(this.Visible)
			{
				this.SetPrivOperators();
				this.ScrollControlIntoView(this.lblHeader);
			}
		}

		private void InitPrivOperList(OperatorList lstOperatorList )
		{
			this.SelectedPrivilegedOperators.Clear();

			foreach(DMOperator oper in lstOperatorList)
			{
				if(oper.IsPrivileged)
				{
					this.SelectedPrivilegedOperators.Add(oper);
				}
			}


		}

		private void InitializeContextHelp()
		{
			AddRemovePrivOper.AvailableListContextHelp = "SettingsPrivilegedOperators_DocumentManagementOperatorsBox.htm";
			AddRemovePrivOper.SelectedListContextHelp = "SettingsPrivilegedOperators_PrivilegedOperatorsBox.htm";
		}

		private void EnableOrDisableForCurrentOperator()
		{
			// Since && binds tighter than ||, the control is disabled when the current user is
			// null, or when, outside setup mode, the current user is a power operator but not
			// privileged. For example, a privileged operator, or anyone in setup mode, can still
			// edit the list.
			if (((!this.SetupMode) && this._operatorListCache!=null) && 
				(this._operatorListCache.CurrentUser != null) &&  
				(this._operatorListCache.CurrentUser.IsPowerOp == true) &&
				(this._operatorListCache.CurrentUser.IsPrivileged == false)
				||
				(this._operatorListCache.CurrentUser == null ))
			{
				this.AddRemovePrivOper.Enabled = false;
			}
			else
				this.AddRemovePrivOper.Enabled = true;
		}

		/// <summary>
		/// The getter never returns null, creating an empty list on first use; the setter ignores
		/// null.
		/// </summary>
		public ArrayList SelectedPrivilegedOperators
		{
			get
			{
				if(this._SelectedPrivOperList == null)
				{
					this._SelectedPrivOperList = new ArrayList();
				}
				return this._SelectedPrivOperList;
			}
			set
			{
				if (value != null)
				{
					this._SelectedPrivOperList = value;
				}
			}
		}
	}
}
