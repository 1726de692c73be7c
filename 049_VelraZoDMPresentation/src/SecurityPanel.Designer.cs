namespace VelraZo.DMPresentation
{
   partial class SecurityPanel
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.lblSecurableObjects = new System.Windows.Forms.Label();
         this.lstSecurableObjects = new System.Windows.Forms.ListBox();
         this.cboSecurableObjectTypes = new System.Windows.Forms.ComboBox();
         this.label1 = new System.Windows.Forms.Label();
         this.label26 = new System.Windows.Forms.Label();
         this.lblHeader = new System.Windows.Forms.Label();
         this.securityControl = new SecurityControl();
         this.SuspendLayout();
         // 
         // lblSecurableObjects
         // 
         this.lblSecurableObjects.AutoSize = true;
         this.lblSecurableObjects.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblSecurableObjects.Location = new System.Drawing.Point(31, 130);
         this.lblSecurableObjects.Name = "lblSecurableObjects";
         this.lblSecurableObjects.Size = new System.Drawing.Size(98, 13);
         this.lblSecurableObjects.TabIndex = 25;
         this.lblSecurableObjects.Text = "Securable Objects:";
         // 
         // lstSecurableObjects
         // 
         this.lstSecurableObjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
         this.lstSecurableObjects.FormattingEnabled = true;
         this.lstSecurableObjects.HorizontalScrollbar = true;
         this.lstSecurableObjects.IntegralHeight = false;
         this.lstSecurableObjects.Location = new System.Drawing.Point(33, 174);
         this.lstSecurableObjects.Name = "lstSecurableObjects";
         this.lstSecurableObjects.Size = new System.Drawing.Size(188, 184);
         this.lstSecurableObjects.Sorted = true;
         this.lstSecurableObjects.TabIndex = 24;
         this.lstSecurableObjects.SelectedIndexChanged += new System.EventHandler(this.lstSecurableObjects_OnSelectedIndexChanged);
         // 
         // cboSecurableObjectTypes
         // 
         this.cboSecurableObjectTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboSecurableObjectTypes.FormattingEnabled = true;
         this.cboSecurableObjectTypes.Location = new System.Drawing.Point(33, 148);
         this.cboSecurableObjectTypes.Name = "cboSecurableObjectTypes";
         this.cboSecurableObjectTypes.Size = new System.Drawing.Size(188, 21);
         this.cboSecurableObjectTypes.TabIndex = 23;
         this.cboSecurableObjectTypes.SelectedIndexChanged += new System.EventHandler(this.cboSecurableObjectTypes_SelectedIndexChanged);
         // 
         // label1
         // 
         this.label1.Location = new System.Drawing.Point(30, 82);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(560, 31);
         this.label1.TabIndex = 21;
         this.label1.Text = "Use Document Management security settings to assign operator permissions for docum" +
             "ent types, and to specify whether an operator can modify security for a document " +
             "or batch. ";
         // 
         // label26
         // 
         this.label26.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.label26.Location = new System.Drawing.Point(31, 42);
         this.label26.Name = "label26";
         this.label26.Size = new System.Drawing.Size(368, 24);
         this.label26.TabIndex = 20;
         this.label26.Text = "Set up Document Management security.";
         // 
         // lblHeader
         // 
         this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
         this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblHeader.Location = new System.Drawing.Point(0, 0);
         this.lblHeader.Name = "lblHeader";
         this.lblHeader.Size = new System.Drawing.Size(661, 40);
         this.lblHeader.TabIndex = 19;
         this.lblHeader.Text = "        Security";
         this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
         // 
         // securityControl
         // 
         this.securityControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
         this.securityControl.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.securityControl.Location = new System.Drawing.Point(236, 130);
         this.securityControl.Name = "securityControl";
         this.securityControl.SecurableObjectType = VelraZo.DMItems.SecurableObjectType.SecurableUnspecified;
         this.securityControl.Security = null;
         this.securityControl.Size = new System.Drawing.Size(354, 228);
         this.securityControl.TabIndex = 26;
         this.securityControl.UserListLabel = "Operators and Roles:";
         this.securityControl.SelectedItemsChangedEvent += new System.EventHandler<SelectedSecurityItemsEventArgs>(this.SecurityControl_SelectedItemsChangedEvent);
         // 
         // SecurityPanel
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         this.Controls.Add(securityControl);
         this.Controls.Add(this.lblSecurableObjects);
         this.Controls.Add(this.lstSecurableObjects);
         this.Controls.Add(this.cboSecurableObjectTypes);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.label26);
         this.Controls.Add(this.lblHeader);
         this.Name = "SecurityPanel";
         this.Size = new System.Drawing.Size(661, 407);
         this.VisibleChanged += new System.EventHandler(this.On_VisibleChanged);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.Label lblSecurableObjects;
      private System.Windows.Forms.ListBox lstSecurableObjects;
      private System.Windows.Forms.ComboBox cboSecurableObjectTypes;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label26;
      private System.Windows.Forms.Label lblHeader;
      private SecurityControl securityControl;

   }
}
