/*
 * Presents a modal dialog for choosing which table type to repack and whether to ignore file
 * timestamps. When the dialog closes with OK, the Closing handler turns these choices into
 * command-line option strings in Options. Cancel leaves Options empty, and MainForm reads Options
 * after ShowDialog returns.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DocuVaultMaintain {
    
    public class RepackTableChoiceForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox chkIgnoreTimeStamp;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.GroupBox grpTableType;
        private System.Windows.Forms.RadioButton radioPageSegment;
        private System.Windows.Forms.RadioButton radioResourceLink;
        private System.Windows.Forms.RadioButton radioSysMsg;
        private System.Windows.Forms.RadioButton radioFontTables;
        private System.Windows.Forms.RadioButton radioDdocIdxTables;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Filled only by the Closing handler; each new form starts with an empty collection, so a
        /// canceled dialog yields no options.
        /// </summary>
        private StringCollection _options = new StringCollection();

        public RepackTableChoiceForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.chkIgnoreTimeStamp = new System.Windows.Forms.CheckBox();
            this.button2 = new System.Windows.Forms.Button();
            this.grpTableType = new System.Windows.Forms.GroupBox();
            this.radioDdocIdxTables = new System.Windows.Forms.RadioButton();
            this.radioFontTables = new System.Windows.Forms.RadioButton();
            this.radioSysMsg = new System.Windows.Forms.RadioButton();
            this.radioResourceLink = new System.Windows.Forms.RadioButton();
            this.radioPageSegment = new System.Windows.Forms.RadioButton();

            this.grpTableType.SuspendLayout();
            this.SuspendLayout();

            // button1
            // 
            this.button1.Location = new System.Drawing.Point(256, 104);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = Resources.DVMaintain.btnOkText;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // chkIgnoreTimeStamp
            // 
            this.chkIgnoreTimeStamp.Location = new System.Drawing.Point(24, 176);
            this.chkIgnoreTimeStamp.Name = "chkIgnoreTimeStamp";
            this.chkIgnoreTimeStamp.Size = new System.Drawing.Size(288, 24);
            this.chkIgnoreTimeStamp.TabIndex = 2;
            this.chkIgnoreTimeStamp.Text = Resources.DVMaintain.chkIgnoreFileTimeDuringRepack;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(256, 136);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = Resources.DVMaintain.btnCancelText;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // grpTableType
            // 
            this.grpTableType.Controls.Add(this.radioDdocIdxTables);
            this.grpTableType.Controls.Add(this.radioFontTables);
            this.grpTableType.Controls.Add(this.radioSysMsg);
            this.grpTableType.Controls.Add(this.radioResourceLink);
            this.grpTableType.Controls.Add(this.radioPageSegment);
            this.grpTableType.Location = new System.Drawing.Point(16, 16);
            this.grpTableType.Name = "grpTableType";
            this.grpTableType.Size = new System.Drawing.Size(232, 144);
            this.grpTableType.TabIndex = 4;
            this.grpTableType.TabStop = false;
            this.grpTableType.Text = Resources.DVMaintain.grpTableType;
            // 
            // radioDdocIdxTables
            // 
            this.radioDdocIdxTables.Location = new System.Drawing.Point(16, 112);
            this.radioDdocIdxTables.Name = "radioDdocIdxTables";
            this.radioDdocIdxTables.Size = new System.Drawing.Size(136, 24);
            this.radioDdocIdxTables.TabIndex = 4;
            this.radioDdocIdxTables.Text = Resources.DVMaintain.radioDdocIdxTables;
            // 
            // radioFontTables
            // 
            this.radioFontTables.Location = new System.Drawing.Point(16, 88);
            this.radioFontTables.Name = "radioFontTables";
            this.radioFontTables.Size = new System.Drawing.Size(104, 24);
            this.radioFontTables.TabIndex = 3;
            this.radioFontTables.Text = Resources.DVMaintain.radioFontTables;
            // 
            // radioSysMsg
            // 
            this.radioSysMsg.Location = new System.Drawing.Point(16, 64);
            this.radioSysMsg.Name = "radioSysMsg";
            this.radioSysMsg.Size = new System.Drawing.Size(168, 24);
            this.radioSysMsg.TabIndex = 2;
            this.radioSysMsg.Text = Resources.DVMaintain.radioSysMsg;
            // 
            // radioResourceLink
            // 
            this.radioResourceLink.Location = new System.Drawing.Point(16, 40);
            this.radioResourceLink.Name = "radioResourceLink";
            this.radioResourceLink.Size = new System.Drawing.Size(104, 24);
            this.radioResourceLink.TabIndex = 1;
            this.radioResourceLink.Text = Resources.DVMaintain.radioResourceLink;
            // 
            // radioPageSegment
            // 
            this.radioPageSegment.Checked = true;
            this.radioPageSegment.Location = new System.Drawing.Point(16, 16);
            this.radioPageSegment.Name = "radioPageSegment";
            this.radioPageSegment.Size = new System.Drawing.Size(104, 24);
            this.radioPageSegment.TabIndex = 0;
            this.radioPageSegment.TabStop = true;
            this.radioPageSegment.Text = Resources.DVMaintain.radioPageSegment;
            // 
            // RepackTableChoiceForm
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(344, 216);
            this.Controls.Add(this.grpTableType);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.chkIgnoreTimeStamp);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "RepackTableChoiceForm";
            this.ShowInTaskbar = false;
            this.Text = Resources.DVMaintain.formRepackTable;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.RepairTableChoiceForm_Closing);
            this.grpTableType.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public StringCollection Options {
            get { return _options; }
        }

        /// <summary>
        /// Adds options only when the dialog closes with OK: exactly one -repack_table entry for
        /// the checked table type, with DDOC_INX_TABLES as the fallback when none of the first four
        /// is checked. For example, Font tables with the checkbox ticked gives two entries,
        /// -repack_table FONT_TABLES and ignore_timestamp.
        /// </summary>
        private void RepairTableChoiceForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (DialogResult == DialogResult.OK) {
                if (radioPageSegment.Checked) {
                    _options.Add("-repack_table PAGE_SEGMENT");
                }
                else if (radioResourceLink.Checked) {
                    _options.Add("-repack_table RESOURCE_LINK");
                }
                else if (radioSysMsg.Checked) {
                    _options.Add("-repack_table SYSTEM_MSG");
                }
                else if (radioFontTables.Checked) {
                    _options.Add("-repack_table FONT_TABLES");
                }
                else {
                    _options.Add("-repack_table DDOC_INX_TABLES");
                }
                if (chkIgnoreTimeStamp.Checked) {
                    _options.Add(" ignore_timestamp");
                }
            }
        }

        /// <summary>
        /// DialogResult is set before Close so the Closing handler sees OK and adds the options.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e) {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button2_Click(object sender, System.EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
