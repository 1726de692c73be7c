/*
 * Shows a dialog for editing the index fields laid out on a stamp, either the "Received" stamp or
 * any other stamp, which gets the classification texts. The constructor starts a temporary backup
 * of the active document's index values and sets up context help. OnLoad measures one character
 * cell in the form font, sizes the form so the index panel matches the layout's grid, and builds
 * one StampDialogElement per visible text field. Panel layout events then rescale those elements
 * horizontally. On close, a Cancel result calls CancelTmpIdxsBackup, and the child controls of
 * each element are disposed.
 */
namespace VelraZo.DMPresentation
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using VelraZo.CypressUIAdapters;
    using VelraZo.DMBusiness;
    using VelraZo.DMCommon;
    using VelraZo.DMIndex;
    using VelraZo.DMItemLists;
    using VelraZo.DMPresentation;
    using VelraZo.DMPresentation.Resources;
    using VelraZo.DMPresentation.Utils;

    public class StampDialog : WindowStatePersistForm
    {

        #region Properties

        /// <summary>
        /// One glyph of this string, measured in the form font, gives the pixel size of one layout
        /// grid cell.
        /// </summary>
        private const string MeasureString = @"M";
        private VelraZo.DMBusiness.DocumentManager _dm;
        private string _stampId;
        /// <summary>
        /// Set by SetGraphicsUnit and zero until OnLoad calls it; every layout coordinate and field
        /// length is multiplied by these.
        /// </summary>
        private short _heightPixel;
        private short _widthPixel;
        private Panel buttonPanel1;
        private Button okButton;
        private Button cancelButton;
        private Button helpButton;
        private Panel indexPanel;
        /// <summary>
        /// Last seen width of indexPanel, used as the base of the resize ratio; while it is zero,
        /// layout events do nothing.
        /// </summary>
        private int indexPanelWidth;
        /// <summary>
        /// Holds the StampDialogElement panels built in AddStampElementsToPanel, which the resize
        /// and close handlers later walk.
        /// </summary>
        private ArrayList stampElements;
        private Sage.UI.Help.HelpProvider _helpProvider = null;
        private System.ComponentModel.Container components = null;
        private const int HorizontalSpacing = 5;
        /// <summary>
        /// Stamp id compared against _stampId to choose titles and help pages; any other id takes
        /// the classification branch.
        /// </summary>
        private const string ReceivedStampId = "Received";

        #endregion


        #region Constructor
        public StampDialog(string stampId, VelraZo.DMBusiness.DocumentManager dm)
        {
            _dm = dm;
            _stampId = stampId;

            InitializeComponent();
            stampElements = new ArrayList();

            // Must follow InitializeComponent, because it registers help pages on okButton,
            // cancelButton and helpButton, which exist only after that call.
            this.InitializeContextHelp();
            // Stamping may update the index values and this new indexvalues must be saved
            // for the later save operations make a copy.

            try
            {
                DMDocument document = _dm.ActiveDocument;
                if (document != null)
                {
                    // Paired with CancelTmpIdxsBackup in StampDialog_Close, which runs when the
                    // dialog ends with Cancel.
                    document.StartTempIdxsBackup();
                }
            }
            catch (DMCypressAdapterException ex)
            {
                // The error is only shown to the user, so the dialog is still built without a
                // backup.
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Set the title of this dialog
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            this.Text = title;
        }
        #endregion 

        #region Protected Method overrides
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>


        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StampDialog));
            this.buttonPanel1 = new System.Windows.Forms.Panel();
            this.helpButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.indexPanel = new System.Windows.Forms.Panel();
            this.buttonPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel1
            // 
            this.buttonPanel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                        this.helpButton,
                                                                                        this.cancelButton,
                                                                                        this.okButton});
            this.buttonPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel1.Location = new System.Drawing.Point(5, 289);
            this.buttonPanel1.Name = "buttonPanel1";
            this.buttonPanel1.Size = new System.Drawing.Size(558, 35);
            this.buttonPanel1.TabIndex = 5;
            // 
            // helpButton
            // 
            this.helpButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.helpButton.Location = new System.Drawing.Point(440, 11);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(104, 23);
            this.helpButton.TabIndex = 2;
            this.helpButton.Text = DMResources.cmdStampDlgHelp;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Location = new System.Drawing.Point(320, 11);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(104, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = DMResources.cmdStampDlgCancel;
            // 
            // okButton
            // 
            this.okButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(200, 11);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(104, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = DMResources.cmdStampDlgSave;
            // 
            // indexPanel
            // 
            this.indexPanel.AutoScroll = true;
            this.indexPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.indexPanel.Location = new System.Drawing.Point(5, 5);
            this.indexPanel.Name = "indexPanel";
            this.indexPanel.Size = new System.Drawing.Size(558, 284);
            this.indexPanel.TabIndex = 6;
            this.indexPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnIndexPanelResize);
            // 
            // StampDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(568, 334);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.indexPanel,
                                                                          this.buttonPanel1});
            this.DockPadding.Bottom = 10;
            this.DockPadding.Left = 5;
            this.DockPadding.Right = 5;
            this.DockPadding.Top = 5;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(380, 5);
            this.Name = "StampDialog";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.StampDialog_Close);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.buttonPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            StampLayoutManager stampLayoutManager = new StampLayoutManager();
            StampLayout stampLayout = stampLayoutManager.GetStampById(_stampId);
            if (_stampId == ReceivedStampId)
            {
                this.Text = DMResources.dlgStampRecStamp;
                this.Name = ReceivedStampId;
            }
            else
            {
                this.Text = DMResources.dlgStampClassStamp;
                this.Name = DMResources.lblClassification;
            }

            // Must run before the size math below, since _widthPixel is zero until this call.
            SetGraphicsUnit(MeasureString, this.Font.ToString(), this.Font.Size, this.Font.Style);
            Size size = this.indexPanel.Size;
            // Both the width and the height are multiplied by _widthPixel; a 40 by 10 layout with
            // an 8-pixel-wide cell gives 320 by 80.
            Size stampSize = new Size(stampLayout.Width * _widthPixel, stampLayout.Height * _widthPixel);
            // Changes the form by the gap between the wanted and current panel size, so the
            // Fill-docked panel ends at stampSize; for a 558x284 panel and a 320x80 stamp, the
            // form shrinks by 238x204.
            Size += stampSize - size;
            // Recorded before the elements are added, so layout events raised while adding them
            // see a ratio of 1.
            this.indexPanelWidth = this.indexPanel.Width;
            this.AddStampElementsToPanel(stampLayout, indexPanel);
            base.OnLoad (e);
        }

        /// <summary>
        /// Sets pixel height and width of char based on the size of the measuring string.
        /// </summary>
        /// <returns></returns>
        private void SetGraphicsUnit(string measureString, string font, float fontSize, FontStyle fontStyle)
        {
            // The Graphics object is disposed at the end; the measured size is truncated to short,
            // so 8.6 pixels becomes 8.
            Graphics graphics = this.CreateGraphics();
            Font mFont = new Font(font, fontSize, fontStyle);
            System.Drawing.SizeF size = graphics.MeasureString(measureString, mFont);
            _heightPixel = (short) size.Height;
            _widthPixel = (short) size.Width;
            graphics.Dispose();
        }

        private void AddStampElementsToPanel(StampLayout stamp, Panel panel)
        {
            try
            {
                // Create the view controls in a manner consistent with the index form,
                // with the prompt label to the left of the control.

                // Create an index control factory to create the view controls.  We need to
                // do this outside the actual creation loop so we reuse the query list panel the
                // first time and create and reuse the "browse only" query picker the second time.

                IndexControlFactory controlFactory = new IndexControlFactory(_dm);
                DocumentTypeList docTypeList = _dm.Settings.DocumentTypeList;
                IndexList indexList = _dm.Settings.IndexList;
                foreach (StampElement element in stamp.Elements)
                {
                    // Elements whose id has no entry in the index list, or for which IsIndexActive
                    // returns false, are skipped.
                    Index stampIndex = indexList[element.Id];
                    if (stampIndex != null && docTypeList.IsIndexActive(element.Id))
                    {
                        TextFieldElement fieldElement = element as TextFieldElement;
                        // Only text field elements flagged ShowOnDialog get a control; other
                        // element types produce nothing.
                        if (fieldElement != null && fieldElement.ShowOnDialog)
                        {
                            StampDialogElement stampElement = new StampDialogElement();
                            // Converts grid cells to pixels; Xposition 10 and Yposition 2 with an
                            // 8x15 cell place the element at (80, 30).
                            stampElement.Location = new Point(element.Xposition * _widthPixel, element.Yposition * _heightPixel);

                            var label = new Label();
                            label.Text = stampIndex.Description;
                            label.Dock = DockStyle.Left;
                            label.Location = new Point(0, 0);
                            label.TextAlign = ContentAlignment.TopRight;
                          
                            // The label and its input control get the same context help page,
                            // picked by stamp id.
                            this._helpProvider.SetHelpFile(label, null);
                            if (_stampId == ReceivedStampId)
                            {
                                this._helpProvider.SetHelpPage(label, "ReceivedStamp_DateReceivedDropDownBox.htm");
                            }
                            else
                            {
                                this._helpProvider.SetHelpPage(label, "ClassificationStamp_ClassificationField.htm");
                            }

                            IIndexControl indexControl = controlFactory.CreateIndexControl(stampIndex);
                            // The input control sits to the right of the label, with
                            // HorizontalSpacing pixels between them.
                            indexControl.InnerControl.Location = new Point(label.Location.X + label.Size.Width + HorizontalSpacing, 0);
                            // The field length in cells, minus the label's width, gives the
                            // control width; FieldLength 30 with an 8-pixel cell and a 100-pixel
                            // label gives 140.
                            indexControl.InnerControl.Size = new Size(fieldElement.FieldLength * _widthPixel - label.Size.Width, indexControl.InnerControl.Size.Height);
                            indexControl.InnerControl.Anchor = (AnchorStyles.Left | AnchorStyles.Right);

                            var control = indexControl.InnerControl;
                            this._helpProvider.SetHelpFile(control, null);
                            if (_stampId == ReceivedStampId)
                            {
                                this._helpProvider.SetHelpPage(control, "ReceivedStamp_DateReceivedDropDownBox.htm");
                            }
                            else
                            {
                                this._helpProvider.SetHelpPage(control, "ClassificationStamp_ClassificationField.htm");
                            }

                            int height = Math.Max(label.Size.Height, indexControl.InnerControl.Size.Height);
                            // Takes whichever is wider, the field span or the label plus control,
                            // so neither is clipped; the height fits the taller of the two.
                            int width = Math.Max(fieldElement.FieldLength * _widthPixel, label.Width + indexControl.InnerControl.Width);
                            stampElement.Size = new Size(width + HorizontalSpacing, height);
                            stampElement.Controls.AddRange(new Control[] { label, indexControl.InnerControl });
                            // XPosition, YPosition and ElementWidth keep the values
                            // OnIndexPanelResize scales from, separately from Location and Width.
                            stampElement.XPosition = stampElement.Location.X;
                            stampElement.YPosition = stampElement.Location.Y;
                            stampElement.ElementWidth = stampElement.Width;
                            stampElements.Add(stampElement);
                            
                        }
                    }
                }

                // The elements are added in one suspended layout pass, after all of them are
                // built.
                panel.SuspendLayout();
                foreach (StampDialogElement stampElement in stampElements)
                {
                    panel.Controls.Add(stampElement);
                }
                panel.ResumeLayout();
                
            }
            catch (DMCypressAdapterException ex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
            }
        }

        /// <summary>
        /// On Resize event the Index Panel
        /// </summary>
        /// <param name="sender">Index Panel</param>
        /// <param name="e">Event Args</param>
        private void OnIndexPanelResize(object sender, LayoutEventArgs e)
        {
           // Skips events raised before OnLoad records a width, which also avoids dividing by
           // zero.
           if (this.indexPanelWidth > 0)
            {
                // A panel going from 558 to 620 gives a ratio of about 1.111, so an element at X
                // 80 moves to 89. Convert.ToInt32 rounds half to even.
                double widthRatio = (double)indexPanel.Width/ (double)indexPanelWidth;
                // The base width moves to the current width, so the next event scales relative to
                // this one.
                indexPanelWidth = indexPanel.Width;
                indexPanel.SuspendLayout();
                foreach (StampDialogElement stampElement in this.stampElements)
                {
                    stampElement.SuspendLayout();
                    stampElement.XPosition = Convert.ToInt32( stampElement.XPosition * widthRatio);
                    // Only the X position and width scale; YPosition stays as set at load.
                    stampElement.Location = new Point(stampElement.XPosition, stampElement.YPosition);
                    stampElement.Width =  Convert.ToInt32(stampElement.ElementWidth * widthRatio);
                    // The stored width follows the new width, so the next event scales from this
                    // rounded value.
                    stampElement.ElementWidth = stampElement.Width;
                    stampElement.ResumeLayout();
                }
                indexPanel.ResumeLayout();
            }

        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            // The help button opens DM.chm from the configured help folder, separate from the
            // context help file set on the provider.
            string helpFile = String.Format(CultureInfo.InvariantCulture, "{0}\\DM.chm", Sage.Configuration.Paths.HelpFolder);
            string HelpPage;

            if (this._stampId == ReceivedStampId)
            {
                HelpPage = "ReceivedStampWindow_HelpButton.htm";
            }
            else
            {
                HelpPage = "ClassificationStampWindow_HelpButton.htm";
            }
            this._helpProvider.ShowHelpPage(this, helpFile, HelpPage);
        }

        /// <summary>
        /// Method to initialize context sensitive help
        /// </summary>
        private void InitializeContextHelp()
        {
            // The provider is parented to this form and supplies both the per-control pages and
            // ShowHelpPage for the help button.
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.Parent = this;

            // Set Help File
            this._helpProvider.FormHelpFile = @"tsPath://Help/DMContext.chm"; 


            //OK Button
            this._helpProvider.SetHelpFile(okButton, null);
            // Only the save button's page depends on the stamp id; the cancel and help buttons use
            // common pages.
            if (_stampId == ReceivedStampId)
            {
                this._helpProvider.SetHelpPage(okButton, "ReceivedStamp_SaveAndCloseButton.htm");
            }
            else
            {
                this._helpProvider.SetHelpPage(okButton, "ClassificationStamp_SaveAndCloseButton.htm");
            }


            // Cancel Button
            this._helpProvider.SetHelpFile(cancelButton, null);
            this._helpProvider.SetHelpPage(cancelButton, "Common_CancelButton.htm");


            // Help Button
            this._helpProvider.SetHelpFile(helpButton, null);
            this._helpProvider.SetHelpPage(helpButton, "Common_HelpButton.htm");
        }

        private void StampDialog_Close(object sender, CancelEventArgs e)
        {
            // Closing is raised by this form, so sender is this dialog.
            StampDialog dialog = sender as StampDialog;
            // The backup is dropped only when the result is Cancel, from the Cancel button or from
            // Escape through CancelButton; an OK result leaves it alone.
            if (dialog.DialogResult == DialogResult.Cancel)
            {
                if (_stampId == ReceivedStampId)
                {
                    this.cancelButton.Focus();
                }
                
                try
                {
                    DMDocument document = _dm.ActiveDocument;
                    if (document != null)
                    {
                        // The stamp id is passed along with the cancel request.
                        document.CancelTmpIdxsBackup(_stampId);
                    }
                }
                catch (DMCypressAdapterException ex)
                {
                    // A failure here is only reported, and the loop below still runs.
                    CommonUIFunctions.ShowMessageOnCypressAdapterException(this, ex.Message);
                }
            }

            // Runs on every close, whatever the result, and disposes the label and index control
            // inside each stamp element.
            foreach (StampDialogElement element in this.stampElements)
            {

                foreach (Control control in element.Controls)
                {
                    if (control != null )
                    {
                        control.Dispose();
                    }
                }
            }

        }

    }
}
