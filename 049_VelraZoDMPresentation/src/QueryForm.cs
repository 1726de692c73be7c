/*
 * Hosts a document query in a form that switches between a condition-design panel and a results
 * view, and also runs as a standalone window or as embedded desktop content. ShowDesign and
 * ShowResults swap the header texts and the right-hand buttons, and each call asks the
 * classification mediator to save pending coding first. DoQuery runs the loaded query through the
 * query control's adapter, while DoSave and DoDelete prompt the user, raise the saved or deleted
 * events and broadcast a catalog refresh. A message hook intercepts TAB, SHIFT+TAB and ENTER so
 * that focus moves through nested controls by TabIndex. For standalone windows, closing goes
 * through CanClose, which can veto it.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Sage.PInvoke ;
using Sage.Configuration ;
using Sage.Diagnostics;
using Sage.UI.AppShell;
using Sage.UI.WindowsAPI;
using Sage.Windows.Forms.SyncfusionExtensions ;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMQuery ;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMItems;
using VelraZo.DMServiceManager;
using VelraZo.DMSecurityManager;
using VelraZo.DMUIExtensions;
using VelraZo.DMPresentation.Resources;
using VelraZo.CypressUIAdapters;
using Sage.UI.Help;
using Sage.Business.CRE.Entities;
using Sage.Data.CRE;
using Sage.Data.AOF;



namespace VelraZo.DMPresentation
{
    public class QueryForm : GetMessageHookForm, INeedAppShell
    {
        /// <summary>
        /// Only StandaloneWindow is treated specially; None and DesktopContentWindow both take the
        /// embedded path with a borderless form and no persisted window state.
        /// </summary>
        public enum QueryWindowStyle { None, DesktopContentWindow, StandaloneWindow }

        private IContainer components;

        /// <summary>
        /// Fill-docked panel for editing conditions; it is visible in design mode and hidden in
        /// results mode, and other handlers check its Visible flag to tell the two modes apart.
        /// </summary>
        private QueryDesignPanel _queryDesignPanel;
        private DMClassifyDocking _classifyDock ;

        #region Query Saved event

        // Event handler
        public event EventHandler<QuerySavedEventArgs> QuerySavedEvent;

        #endregion

        #region Query Deleted event
        
        // Event handler
        public event EventHandler<QueryDeletedEventArgs> QueryDeletedEvent;

        #endregion


        #region Parent Form

        /// <summary>
        /// Owner override for the message boxes and the save dialog raised by this form.
        /// </summary>
        private Form _parentForm;
        /// <summary>
        /// By default, when the QueryForm is a child of another form, 
        /// it will make that other form the parent of any dialog boxes that it spawns.
        /// Caller should set this property to override that behavior.
        /// </summary>
        public Form ParentForm
        {
            // Falls back to this form itself when no override has been assigned.
            get
            {
                if (_parentForm != null)
                {
                    return _parentForm;
                }

                return this;
            }

            set
            {
                _parentForm = value;
            }
        }

        #endregion
 
        #region Constructor/Overrides

        /// <summary>
        /// Starts with no query object, an empty name and the Local type, so LoadQuery tries to
        /// read that name and type from the query folder when the form loads.
        /// </summary>
        public QueryForm(DocumentManager dm, QueryWindowStyle windowStyle)
            : base( windowStyle == QueryWindowStyle.StandaloneWindow )
        {
            _windowStyle = windowStyle;
            _queryName = "";
            _queryType = Query.QueryType.Local;
            _dmCache = dm;

            Initialize();
        }

        //Edit an existing query
        public QueryForm(Query query, DocumentManager dm, QueryWindowStyle windowStyle) : base( windowStyle == QueryWindowStyle.StandaloneWindow )
        {
            ArgumentValidator.ValidateNonNullReference((object)query, "query", "QueryForm.QueryForm");
            
            _windowStyle = windowStyle;
            // With a query supplied, _query is already set, so LoadQuery skips the folder read and
            // the given object is edited in place.
            _query = query;
            _queryName = query.QueryName;
            _queryType = query.Type;
            _dmCache = dm;

            Initialize();
        }

        //Edit an existing query
        public QueryForm(String queryName, Query.QueryType queryType, DocumentManager dm, QueryWindowStyle windowStyle)
            : base( windowStyle == QueryWindowStyle.StandaloneWindow)
        {
            // Only the name and type are kept here; the query itself is read lazily by LoadQuery
            // during OnLoad.
            _windowStyle = windowStyle;
            _queryName = queryName;
            _queryType = queryType;
            _dmCache = dm;

            Initialize();
        }

        /// <summary>
        /// Shared by all three constructors; it must run before AppShell is assigned, because that
        /// setter dereferences codingPane, which is created here.
        /// </summary>
        private void Initialize()
        {
            // Adding the design panel before InitializeComponent places it ahead of the two
            // top-docked panels in Controls, so those are docked first and the fill panel takes
            // the space left below them.
            _queryDesignPanel = new QueryDesignPanel();
            _queryDesignPanel.Dock = DockStyle.Fill;
            Controls.Add(_queryDesignPanel);

            InitializeComponent();

            // The designer builds a borderless form with persistence on; only standalone windows
            // get a sizable frame, a help button, a real caption and saved window state.
            if (_windowStyle == QueryWindowStyle.StandaloneWindow)
            {
                this.FormBorderStyle = FormBorderStyle.Sizable;
                this.HelpButton = true;

                this.Text = DMResources.frmQuery;

                persistWindowStateComponent.PersistenceEnabled = true;
            }
            else
            {
                this.persistWindowStateComponent.PersistenceEnabled = false;
            }
            // Placing the control at panelHSpacer.Bottom depends on InitializeComponent having
            // created that panel first.
            ucQuery = new QueryUserControl();
            ucQuery.Top = panelHSpacer.Bottom;
            // Need to init coding pane before using it in DMClassifyDocking
            codingPane = new CodingPane(this.AppShell);
            // The docking helper receives both the query control and the coding pane, and the
            // mediator wraps the query control's adapter, so all three must exist in this order.
            _classifyDock = new DMClassifyDocking(this , ucQuery ,codingPane) ;
            _classificationMediator = new ClassificationMediator(this.ucQuery.CypressAdapter, 
                _classifyDock,_dmCache);
        }

        /// <summary>
        /// Disposes the design panel, the classification mediator and the designer components
        /// before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //
                // Dispose any open dialogs
                //

                if (_queryDesignPanel != null)
                {
                    _queryDesignPanel.Dispose();
                }

                if ( _classificationMediator != null)
                {
                    _classificationMediator.Dispose();
                }

                //
                // Call Forms' Components' Dispose
                //

                if (components != null)
                {
                    components.Dispose();
                }
            }
            // After disposal, the resolved shared folder is appended to the process Path variable
            // unless a case-insensitive substring check finds it already present, so repeated
            // disposals do not append it twice.
            base.Dispose(disposing);
            //The WP and G2 library loads Syncfusion dlls which embeds 10.6 -> fiddles with the path
            //string to make sure 10.7 is appended at least
            string v107Path = Sage.Configuration.Paths.ResolveUrl("tsPath://Shared");
            string sOldPathEnvVariable = Environment.GetEnvironmentVariable("Path");
            if (!sOldPathEnvVariable.ToUpper().Contains(v107Path.ToUpper()))
            {
                string sNewPathEnvVariable = sOldPathEnvVariable + ";" + v107Path;
                System.Environment.SetEnvironmentVariable("Path", sNewPathEnvVariable);
            }
        }

        /// <summary>
        /// Runs for messages seen by the base form's hook; setting doNotPropagateKeystroke keeps
        /// the base handler from processing a key that has already been handled here.
        /// </summary>
        protected override void OnGetMessageHookEvent(Object sender, GetMessageHookEventArgs args)
        {
            Boolean doNotPropagateKeystroke = false;

            //
            // Looking for the following keystrokes:
            // - TAB and SHIFT+TAB in aggregate: Fix up the tab order
            // - ENTER: Executes form.AcceptButton
            // Not looking for:
            // - F1: Use F1 context help. Instead of TrapF1Key
            //

            if ( args.HookCode >= 0 && args.RemoveFromMsgQueue)
            {
                IntPtr            pMSG;
                MSG                msg;
                
                // LParam points at the native MSG structure, which is copied into a managed struct
                // before its message and wParam are read.
                pMSG = args.LParam;
                msg = (MSG)Marshal.PtrToStructure(pMSG, typeof(MSG));
                
                if ( msg.message == (UInt32)Msgs.KEYDOWN )
                {
                    //
                    // must test the bit at 0x8000, so can't compare directly
                    //
                    if ( msg.wParam.ToInt32() == (int)VirtualKeys.TAB )
                    {
                        Control nextControl = null;

                        // GetKeyState returns a negative value while the high bit is set, which
                        // means SHIFT is held down, so SHIFT+TAB walks backwards.
                        if ( User32.GetKeyState((Int32) VirtualKeys.SHIFT) < 0 )
                        {
                            nextControl = PrevControlInTabOrder(this.ActiveControl);
                        }
                        else
                        {
                            nextControl = NextControlInTabOrder(this.ActiveControl);
                        }

                        // When no target is found, the keystroke is passed on so that the default
                        // tab handling applies.
                        if ( nextControl != null )
                        {
                            MoveFocusToControl(nextControl);
                            doNotPropagateKeystroke = true;
                        }
                    }
                    else if (msg.wParam.ToInt32() == (int)VirtualKeys.RETURN &&
                            this.AcceptButton != null)
                    {
                        //Gating rule
                        //because of the nature of RETURN, we try to deep dive to the most active 
                        //leaf control that would be activated when the user presses RETURN.
                        //Then we check to see if that leaf control is a button. If not, then 
                        //we execute AcceptButton. 
                        Control leafControl = ActiveLeafControl(this.ActiveControl);
                        // If the innermost focused control is itself a button, ENTER is left to
                        // that button; otherwise AcceptButton is clicked. ShowResults clears
                        // AcceptButton, so in results mode ENTER always passes through.
                        Button leafControlAsButton = leafControl as Button;
                        if (leafControl == null || leafControlAsButton == null )
                        {
                            this.AcceptButton.PerformClick();
                            doNotPropagateKeystroke = true;
                        }
                    }
                }
            }

            // TAB and ENTER are swallowed only after they have been acted on; every other key, and
            // every unmatched case, reaches the base handler.
            if ( doNotPropagateKeystroke == false )
            {
                base.OnGetMessageHookEvent(sender, args);
            }
        }



        /// <summary>
        /// Climbs from the focused leaf through its ancestors until one of them has a later
        /// sibling, then descends into that sibling to its first tab stop.
        /// </summary>
        protected Control NextControlInTabOrder(Control currentControl)
        {
            Control nextControl = null;
            Control control;

            // The increment computes the sibling of the current level before moving up, so the
            // loop ends at the first ancestor level that yields a non-null sibling.
            for ( control = ActiveLeafControl(currentControl);
                nextControl == null && control != null;
                nextControl = NextSiblingControl(control), control = control.Parent)
            {
                ;
            }

            // Should never have a parent that has no children, but handle it gracefully anyway.
            // ie, don't crush on discovering a bad tab order.

            if ( nextControl != null && nextControl.Controls.Count > 0 )
            {
                // A container target is not focused directly; FirstLeafControl descends to its
                // lowest-TabIndex visible tab stop.
                nextControl = FirstLeafControl(nextControl);
            }

            return nextControl;
        }

        /// <summary>
        /// Mirror of NextControlInTabOrder, using previous siblings, with LastLeafControl
        /// descending into a container target.
        /// </summary>
        protected Control PrevControlInTabOrder(Control currentControl)
        {
            Control prevControl = null;
            Control control;

            for ( control = ActiveLeafControl(currentControl);
                prevControl == null && control != null;
                prevControl = PrevSiblingControl(control), control = control.Parent)
            {
                ;
            }

            // Should never have a parent that has no children, but handle it gracefully anyway.
            // ie, don't crush on discovering a bad tab order.

            if ( prevControl != null && prevControl.Controls.Count > 0 )
            {
                // Entering a container backwards lands on its last tab stop, so SHIFT+TAB reverses
                // the order that TAB takes.
                prevControl = LastLeafControl(prevControl);
            }

            return prevControl;
        }

        /// <summary>
        /// Follows ActiveControl through nested ContainerControls until it reaches a control that
        /// is not a container, which is the one that really holds focus; a null active control
        /// yields null.
        /// </summary>
        protected Control ActiveLeafControl(Control activeControl)
        {
            ContainerControl container = activeControl as ContainerControl ;

            if ( container != null )
            {
                return ActiveLeafControl(container.ActiveControl);
            }
            else
            {
                return activeControl;
            }
        }

        /// <summary>
        /// Returns the visible tab stop with the smallest TabIndex among the direct children,
        /// recursing while the winner has children of its own; it returns null if no child
        /// qualifies.
        /// </summary>
        protected Control FirstLeafControl(Control parentControl)
        {
            ArgumentValidator.ValidateNonNullReference(
                (object)parentControl, "parentControl", "QueryForm.FirstLeafControl");

            Control result = null;

            foreach ( Control child in parentControl.Controls )
            {
                if ( child.TabStop && child.Visible )
                {
                    // The strict comparison keeps the earlier child in the Controls order when two
                    // children share a TabIndex.
                    if ( result == null ||
                        result.TabIndex > child.TabIndex )
                    {
                        result = child;
                    }
                }
            }

            // Should never have a parent that has no children, but handle it gracefully anyway.
            // ie, don't crush on discovering a bad tab order.

            if ( result != null && result.Controls.Count > 0 )
            {
                // For example, a panel whose tab-stop children have TabIndex 3 and 1 resolves to
                // the child with index 1, or to that child's own first leaf.
                result = FirstLeafControl(result);
            }

            return result;
        }

        /// <summary>
        /// Same walk as FirstLeafControl but keeps the largest TabIndex, so it finds the final tab
        /// stop inside a container.
        /// </summary>
        protected Control LastLeafControl(Control parentControl)
        {
            ArgumentValidator.ValidateNonNullReference(
                (object)parentControl, "parentControl", "QueryForm.LastLeafControl");

            Control result = null;

            foreach ( Control child in parentControl.Controls )
            {
                if ( child.TabStop && child.Visible )
                {
                    if ( result == null ||
                        result.TabIndex < child.TabIndex )
                    {
                        result = child;
                    }
                }
            }

            // Should never have a parent that has no children, but handle it gracefully anyway.
            // ie, don't crush on discovering a bad tab order.

            if ( result != null && result.Controls.Count > 0 )
            {
                result = LastLeafControl(result);
            }

            return result;
        }

        /// <summary>
        /// Picks, among c's visible tab-stop siblings, the one with the smallest TabIndex greater
        /// than c's. For example, with siblings at 0, 2 and 5 and c at 2, it returns 5.
        /// </summary>
        protected Control NextSiblingControl(Control c)
        {
            ArgumentValidator.ValidateNonNullReference(
                (object)c, "c", "QueryForm.NextSiblingControl");

            Control result = null;
            // Wrap-around is allowed only at the form's top level; deeper levels return null so
            // that the caller climbs one parent higher.
            bool cIsOnForm = (c.Parent == this);
            Control cParent = c.Parent;

            foreach ( Control child in cParent.Controls )
            {
                // Siblings with the same TabIndex as c are never chosen, because the comparison is
                // strict.
                if ( child.TabStop && child.Visible && child.TabIndex > c.TabIndex )
                {
                    if ( result == null || 
                        child.TabIndex < result.TabIndex )
                    {
                        result = child;
                    }
                }
            }

            // When c is last at form level, the first leaf of the whole form is returned, so TAB
            // cycles back to the start.
            if ( result == null )
            {
                if ( cIsOnForm )
                {
                    // wrap around
                    result = FirstLeafControl(c.Parent);
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the visible tab-stop sibling with the largest TabIndex below c's. With siblings at
        /// 0, 2 and 5 and c at 2, it returns 0; at form level it wraps to the form's last leaf.
        /// </summary>
        protected Control PrevSiblingControl(Control c)
        {
            ArgumentValidator.ValidateNonNullReference(
                (object)c, "c", "QueryForm.PrevSiblingControl");

            Control result = null;
            bool cIsOnForm = (c.Parent == this);
            Control cParent = c.Parent;

            foreach ( Control child in cParent.Controls )
            {
                if ( child.TabStop && child.Visible && child.TabIndex < c.TabIndex )
                {
                    if ( result == null || 
                        child.TabIndex > result.TabIndex )
                    {
                        result = child;
                    }
                }
            }

            if ( result == null )
            {
                if ( cIsOnForm )
                {
                    // wrap around
                    result = LastLeafControl(c.Parent);
                }
            }

            return result;
        }

        /// <summary>
        /// Moves windows focus to the specified control.  Attempts to burrow in to the target control
        /// to the point that it has true focus, and not just condescending focus.
        /// </summary>
        /// <param name="c"></param>
        protected static void MoveFocusToControl(Control c)
        {
            ArgumentValidator.ValidateNonNullReference(
                (object)c, "c", "QueryForm.MoveFocusToControl");

            // Builds the chain from the target up to the outermost ancestor, with c at index 0 and
            // the top-level parent last.
            ArrayList keepFocusList = new ArrayList();
            keepFocusList.Add(c);

            Control parent = c.Parent;
            while ( parent != null )
            {
                keepFocusList.Add(parent);
                parent = parent.Parent;
            }

            int nLast = keepFocusList.Count;

            // walk down ancestor list, which gives control precedence on focus
            for ( int i = nLast - 1; i >= 0; --i )
            {
                Control control = keepFocusList[i] as Control;
                ContainerControl containerControl = control as ContainerControl;

                if ( containerControl != null )
                {
                    // The entry just below a container in the list is its child on the path to the
                    // target, so each container's ActiveControl is pointed one step closer to c.
                    Control activeControl = keepFocusList[i - 1] as Control;

                    containerControl.ActiveControl = activeControl;

                    // Posting NEXTDLGCTL with lParam 1 tells the container window to focus the
                    // given handle directly rather than step to the next control.
                    Win32Window containerWindow = new Win32Window(containerControl.Handle);
                    containerWindow.PostMessage(
                        (int)Msgs.NEXTDLGCTL, activeControl.Handle.ToInt32(), 1);
                }

                // Focus and Select run on every level from the top down, ending on c itself so
                // that it holds focus.
                control.Focus();
                control.Select();
            }
        }

        #endregion

        #region Windows Designer Code/Dispose

        /// <summary>
        /// Results control created in Initialize; its adapter runs queries and is shared with the
        /// classification mediator.
        /// </summary>
        private QueryUserControl ucQuery;
        private Panel panelTop;
        private Button buttonSave;
        private Label labelHeaderTitle;
        private Label labelHint2;
        private Label labelHint1;
        private Panel panelHSpacer;
        private Button buttonHelp;
        private Button buttonReturn;
        private Panel panelButton;
        /// <summary>
        /// The designer enables persistence to the "DM" folder under "WindowState_DM_QueryForm",
        /// and Initialize then keeps it on only for standalone windows.
        /// </summary>
        private Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent persistWindowStateComponent;
        private CodingPane codingPane ;


        /// <summary>
        /// panelButton docks right inside the header: Return sits on the top row, Save and Help on
        /// the bottom row, and their TabIndex values 0 to 2 set the order used by the custom TAB
        /// handling.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryForm));
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelButton = new System.Windows.Forms.Panel();
            this.buttonReturn = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.labelHeaderTitle = new System.Windows.Forms.Label();
            this.labelHint2 = new System.Windows.Forms.Label();
            this.labelHint1 = new System.Windows.Forms.Label();
            this.panelHSpacer = new System.Windows.Forms.Panel();
            this.persistWindowStateComponent = new Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent(this.components);
            this.panelTop.SuspendLayout();
            this.panelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(138)))), ((int)(((byte)(183)))));
            this.panelTop.Controls.Add(this.panelButton);
            this.panelTop.Controls.Add(this.labelHeaderTitle);
            this.panelTop.Controls.Add(this.labelHint2);
            this.panelTop.Controls.Add(this.labelHint1);
            this.panelTop.Dock = DockStyle.Top ;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(7);
            this.panelTop.Size = new System.Drawing.Size(792, 70);
            this.panelTop.TabIndex = 1;
            // 
            // panelButton
            // 
            this.panelButton.Controls.Add(this.buttonReturn);
            this.panelButton.Controls.Add(this.buttonSave);
            this.panelButton.Controls.Add(this.buttonHelp);
            this.panelButton.Location = new System.Drawing.Point(623, 7);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(162, 56);
            this.panelButton.TabIndex = 6;
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Right;
            // 
            // buttonReturn
            // 
            this.buttonReturn.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonReturn.BackColor = System.Drawing.SystemColors.Control;
            this.buttonReturn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonReturn.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReturn.Location = new System.Drawing.Point(6, 2);
            this.buttonReturn.Name = "buttonReturn";
            this.buttonReturn.Size = new System.Drawing.Size(154, 23);
            this.buttonReturn.TabIndex = 0;
            this.buttonReturn.Text = DMResources.cmdQueryFrmReturnToConditions;
            this.buttonReturn.UseVisualStyleBackColor = false;
            this.buttonReturn.Click += new System.EventHandler(this.buttonReturn_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonSave.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSave.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSave.Location = new System.Drawing.Point(6, 32);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 1;
            this.buttonSave.Text = DMResources.cmdQueryFrmSave;
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonHelp.BackColor = System.Drawing.SystemColors.Control;
            this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonHelp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonHelp.Location = new System.Drawing.Point(86, 32);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.buttonHelp.TabIndex = 2;
            this.buttonHelp.Text = DMResources.cmdQueryFrmHelp;
            this.buttonHelp.UseVisualStyleBackColor = false;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // labelHeaderTitle
            // 
            this.labelHeaderTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelHeaderTitle.ForeColor = System.Drawing.Color.White;
            this.labelHeaderTitle.Location = new System.Drawing.Point(10, 7);
            this.labelHeaderTitle.Name = "labelHeaderTitle";
            this.labelHeaderTitle.Size = new System.Drawing.Size(112, 18);
            this.labelHeaderTitle.TabIndex = 3;
            this.labelHeaderTitle.Text = DMResources.lblQueryFrmResults;
            // 
            // labelHint2
            // 
            this.labelHint2.AutoSize = true;
            this.labelHint2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHint2.ForeColor = System.Drawing.Color.White;
            this.labelHint2.Location = new System.Drawing.Point(10, 48);
            this.labelHint2.Name = "labelHint2";
            this.labelHint2.Size = new System.Drawing.Size(283, 13);
            this.labelHint2.TabIndex = 5;
            this.labelHint2.Text = DMResources.lblQueryFrmSelectDocs;
            // 
            // labelHint1
            // 
            this.labelHint1.AutoSize = true;
            this.labelHint1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHint1.ForeColor = System.Drawing.Color.White;
            this.labelHint1.Location = new System.Drawing.Point(10, 30);
            this.labelHint1.Name = "labelHint1";
            this.labelHint1.Size = new System.Drawing.Size(450, 13);
            this.labelHint1.TabIndex = 4;
            this.labelHint1.Text = DMResources.lblQueryFrmSelectDoc;
            // 
            // panelHSpacer
            // 
            this.panelHSpacer.BackColor = System.Drawing.SystemColors.Window;
            this.panelHSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHSpacer.Location = new System.Drawing.Point(0, 70);
            this.panelHSpacer.Name = "panelHSpacer";
            this.panelHSpacer.Size = new System.Drawing.Size(792, 7);
            this.panelHSpacer.TabIndex = 4;
            // 
            // persistWindowStateComponent
            // 
            this.persistWindowStateComponent.Form = this;
            this.persistWindowStateComponent.PersistenceEnabled = true;
            this.persistWindowStateComponent.SettingsFileName = "WindowState_DM_QueryForm";
            this.persistWindowStateComponent.SettingsFolderName = "DM";
            // 
            // QueryForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 528);
            this.Controls.Add(this.panelHSpacer);
            this.Controls.Add(this.panelTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None ;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QueryForm";
            this.Text = "QueryParentForm";
            this.Load += new System.EventHandler(this.OnLoad);
            this.VisibleChanged +=new EventHandler(OnVisibleChanged);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);

            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelButton.ResumeLayout( false );

            this.ResumeLayout(false);
        }

        #endregion


        #region Query

        /// <summary>
        /// Fixed by the constructor; it decides the frame style in Initialize and whether OnClosing
        /// consults CanClose.
        /// </summary>
        private QueryWindowStyle _windowStyle;

        // Original query to be edited.
        private Query _query;
        public Query Query
        {
            get
            {
                return _query;
            }
        }

        // Name of the original query. May be an existing query or a new one.
        private String _queryName;
        /// <summary>
        /// When a query object exists, its current name overwrites the cached field, so the result
        /// follows any later renames of that object.
        /// </summary>
        public String QueryName
        {
            get
            {
                if (_query != null)
                {
                    _queryName = _query.QueryName;
                }
                return _queryName;
            }
        }
        // Query type 
        private Query.QueryType _queryType;
        #endregion

        #region Document Manager

        /// <summary>
        /// Supplies the settings and index list for LoadQuery and is passed into the classification
        /// mediator.
        /// </summary>
        private DocumentManager _dmCache;

        /// <summary>
        /// The Document Manager instance being used by classification.
        /// </summary>
        public DocumentManager CachedDocumentManager
        {
            get { return _dmCache; }
        }

        #endregion



        #region Classification
        //Instead of exposing the mediator property, we simply expose the 
        //specific methods and property we need here.
        private ClassificationMediator _classificationMediator;
        /// <summary>
        /// Set once the first load has read the query and prepared the design panel, so that a
        /// repeated Load does not redo that work.
        /// </summary>
        private Boolean _loaded;
        /// <summary>
        /// Applied to the coding pane's EnabledOverride each time DoQuery runs.
        /// </summary>
        private bool _enableCodingPane = true;
        /// <summary>
        /// In the shown code this flag hides the Save and Return buttons on load and suppresses the
        /// unsaved-changes prompt in CanClose.
        /// </summary>
        private bool _allowHiddenIndexesInQuery;

        public bool EnableCodingPane
        {
            get
            {
                return _enableCodingPane;
            }

            set
            {
                _enableCodingPane = value;
            }
        }

        public bool AllowHiddenFromQueryIndexes
        {
            get { return _allowHiddenIndexesInQuery; }
            set { _allowHiddenIndexesInQuery = value; }
        }

        #endregion
        
        #region AppShell interfaces

        private IAppShell _appShell ;
        #region INeedAppShell Members

        public IAppShell AppShell
        {
            get
            {
                return _appShell ;
            }
            set
            {
                _appShell = value ;
                // Also passes the shell to the coding pane, which therefore must already exist.
                codingPane.AppShell = _appShell ;
            }
        }

        #endregion
        #endregion
        #region API

        /// <summary>
        /// Used here only as a flag: a nonzero value makes OnLoad run the query immediately.
        /// </summary>
        private int _modalParentWindow = (int) ( 0 ) ;
        public int ModalParentWindow
        {
            get
            {
                return _modalParentWindow ;
            }
            set
            {
                _modalParentWindow = value ;
            }
        }

        /// <summary>
        /// Called to check the form's status before auto-closing.
        /// Will put up a prompt asking for save, no, cancel if there 
        /// are unsaved changes.
        /// </summary>
        /// <returns></returns>
        public bool CanClose()
        {
            // While a modal child of this form is open in results mode, closing is refused
            // outright, before any save is attempted.
            if ( panelButton.Visible && Utils.Validations.IsModalChildShowing( buttonHelp ))
            {
                return false;
            }

            // Commits the condition being edited before any save check, so that the Modified test
            // below sees the latest edits.
            _queryDesignPanel.ForceSaveOnCurrentCondition();

            bool bReturnValue = true;
            // Save Classification if needed and return if an error occurred.
            if (_classificationMediator.SaveClassification() == CypressUIAdapters.CypressAdapter.CypressReturnCodes.FAILURE)
            {
                // Give the Query Form the focus again.
                this.Focus();
                return false;
            }

            //default indexes (custom number) also do not count as updating query.
            if (!_allowHiddenIndexesInQuery &&
                _query != null && _query.Modified &&
                _query.Type != Query.QueryType.Default)
            {
                // The prompt appears only for a loaded, modified, non-Default query, and only when
                // the hidden-index mode is off; in every other case the form may close after a
                // successful classification save.
                string strMessage = String.Format(CultureInfo.CurrentCulture,
                                               DMResources.msgQueryModified,
                                               _query.QueryName);

                DialogResult convertResult = CommonUIFunctions.DMMessageBox(ParentForm, strMessage, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

                // Dialog Window will close this automatically when it returns, 
                // however we need to keep the client from proceeding to close.

                switch (convertResult)
                {
                    case DialogResult.Yes:
                        // Yes saves only a query that passes validation; a cancelled save dialog
                        // makes DoSave return false, so the form stays open.
                        if (_queryDesignPanel.ValidateQuery())
                        {
                            bReturnValue = DoSave();
                        }
                        else
                        {
                            bReturnValue = false; //do not close.
                        }

                        break;

                    case DialogResult.No:
                        bReturnValue = true;
                        break;

                    case DialogResult.Cancel:
                        bReturnValue = false;
                        break;
                } // * End Switch DialogResult
            }

            // Any refusal returns focus to this form, so the user is back where they were editing.
            if ( bReturnValue == false )
            {
                this.Focus();
            }

            return bReturnValue;
        }

        /// <summary>
        /// Called to check if QueryForm may be hidden.
        /// </summary>
        /// <returns></returns>
        public bool CanHide()
        {
            // Hiding needs only a successful classification save; unlike CanClose, there is no
            // unsaved-query prompt here.
            if (_classificationMediator.SaveClassification() == CypressUIAdapters.CypressAdapter.CypressReturnCodes.FAILURE)
            {
                // Give the Query Form the focus again.
                this.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the query, sets all evidence parags on.
        /// </summary>
        public void DoQuery()
        {
            // Switches to the results view first, which also clears the active documents, before
            // the new search runs.
            ShowResults();

            try
            {
                // Requires _query to be loaded; adapter failures are shown as a message, and the
                // coding pane is still refreshed afterwards.
                ucQuery.CypressAdapter.DoQuery(_query.ToCypressExpression(true));
            }
            catch (DMCypressAdapterException doQueryex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, doQueryex.Message);
            }
            _classificationMediator.CodingPane.EnabledOverride = _enableCodingPane;
            _classificationMediator.CodingPane.UpdateUI();
            this.panelTop.Focus();

        }

        /// <summary>
        /// Prompts for query name, type and saves the query.
        /// </summary>
        /// <returns> true if saved </returns>
        public bool DoSave()
        {
            // The name and type are captured before the dialog so that the saved event can report
            // both the old and the new values.
            bool bResult = false;
            Query.QueryType oldType = this._query.Type;
            String oldName = this._query.QueryName;

            QuerySaveDialog saveDialog = new QuerySaveDialog( this._query );

            // The dialog edits the same query object, so its name and type may have changed when
            // it returns.
            saveDialog.ShowDialog( ParentForm );

            if (saveDialog.DialogResult == DialogResult.OK)
            {
                bResult = true;

                // The saved event is raised only on OK and only when there are subscribers; the
                // catalog refresh still happens on every OK.
                if (QuerySavedEvent != null)
                {
                    // Raise Query Saved Event
                    QuerySavedEventArgs eventArgs = new QuerySavedEventArgs(oldType, oldName,
                        _query.Type, _query.QueryName);
                    QuerySavedEvent(this, eventArgs);
                }

                RefreshQueryFolders();
            }

            // Whatever the dialog's result, the in-memory query's name and type are restored to
            // the values captured before it opened.
            _query.QueryName = oldName;
            _query.Type = oldType;
            return bResult;
        }

        /// <summary>
        /// Deletes the current query.
        /// </summary>
        /// <returns> true if deleted </returns>
        public bool DoDelete()
        {
            bool bResult = false;

            String strMessage = String.Format(CultureInfo.CurrentCulture,
                DMResources.msgAskDeleteQuery,
                _query.QueryName);

            DialogResult convertResult = CommonUIFunctions.DMMessageBox(ParentForm, strMessage, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            if (convertResult == DialogResult.Yes)
            {
                try
                {
                    // The writer removes the query's stored file; any exception in this block is
                    // reported as a cannot-delete message, and the result stays false.
                    QueryFileWriter writer = new QueryFileWriter( _query);

                    writer.Delete();
                    bResult = true;

                    // The deleted event and the catalog refresh happen only when there are
                    // subscribers to the event.
                    if (QueryDeletedEvent != null)
                    {
                        // Raise Query Deleted Event
                        QueryDeletedEventArgs eventArgs = new QueryDeletedEventArgs(_query.Type, _query.QueryName);
                        QueryDeletedEvent(this, eventArgs);
                        RefreshQueryFolders();
                    }
                }
                catch (Exception)
                {
                    strMessage = String.Format(CultureInfo.CurrentCulture,
                        DMResources.msgQueryCannotBeDeleted,
                        _query.QueryName);
                    CommonUIFunctions.DMMessageBox(ParentForm, strMessage, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

            // Focus returns to this form whether the user confirmed, declined or the delete
            // failed.
            this.Focus();
            return bResult;
        }

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Sets up help and the design view on every load; the query read, the button hiding and
        /// the design-panel setup run only on the first load.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            try
            {
                InitializeContextHelp();

                ShowDesign();

                this.Focus();
                _queryDesignPanel.buttonFindNow.Focus();

                // The wait cursor covers the query read, and the finally block restores it even if
                // loading throws.
                this.Cursor = Cursors.WaitCursor;

                if (!_loaded)
                {
                    LoadQuery();

                    // In hidden-index mode the results view has no Save or Return-to-conditions
                    // buttons, so the user cannot leave the results.
                    if (_allowHiddenIndexesInQuery)
                    {
                        //make 5.2 buttons invisible
                        buttonSave.Visible = false;
                        buttonSave.Enabled = false;
                        buttonReturn.Visible = false;
                        buttonReturn.Enabled = false;
                    }

                    // Classification starts unavailable, and only the results path later acts on
                    // the documents.
                    _classificationMediator.MakeClassificationAvailable(false);
                    _queryDesignPanel.OnLoad(this);
                    _loaded = true;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            // A nonzero modal parent window runs the search at once, so the form opens on results
            // rather than on the conditions. A query that failed to load is not run: the design
            // panel shows its load error and disables Find Now instead.
            if( _modalParentWindow != 0 && _query != null )
            {
                DoQuery() ;
            }
        }
        
        private void OnClosing(object sender, CancelEventArgs e)
        {
            //
            // Because of the Image Picker, etc, there may be other windows opened by modeless
            // dialogs that are not children to this form, and will hide behind the main window
            // if not dealt with.  Our BaseForm class will implement the 
            // proper CanClose/Closing methods to address this.
            //
            // This is also called when DocumentManager.Closing()
            // is called which is causing an exception deep in the Cypress code.
            //
            // TS46872:  In some cases, the QueryForm will close during objects being 
            //           disposed while locating docs.  Subsequent methods will cause
            //           an unrecoverable crash.  A call to CanClose has been added 
            //           below to attempt to eliminate this problem.
            if ( _windowStyle == QueryWindowStyle.StandaloneWindow &&
                CanClose() == false )
            {
                // Cancelling keeps a standalone window open when CanClose refuses; an embedded
                // window closes without being asked.
                e.Cancel = true;
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // Builds the help file path as the help folder followed by "\DM.chm" and opens the
            // results help page from it.
            string url = String.Format(CultureInfo.InvariantCulture,
                "{0}\\DM.chm", Paths.HelpFolder);
            _helpProvider.ShowHelpPage(null, url, "QueryResults_HelpButton.htm");
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            DoSave();
        }

        private void buttonReturn_Click(object sender, EventArgs e)
        {
            ShowDesign();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Refreshes the query folders after a query has been deleted or changed
        /// </summary>
        private static void RefreshQueryFolders()
        {
            // Posts a refresh notice on the desktop broadcast board for any part of the desktop
            // that lists saved queries; no reply is expected.
            Sage.Messaging.IMessageTypeDescriptor mtd = new Sage.Messaging.MessageTypeDescriptor("DM_REFRESH_QUERY_CATALOG");
            Sage.Messaging.IMessageBoardProvider mbProvider = new Sage.Messaging.MessageBoardProvider();
            Sage.Messaging.IMessageBoard desktopBoard = mbProvider.GetMessageBoard("DESKTOP_BROADCAST");
            //It is fine to set sender sequence and CallBack = null as this is always not a feedback (its just a refresh) message 
            desktopBoard.PostMessage(mtd.Xml, null, null);
        }

        //Initialize the ContextSensitive Help provider
        Sage.UI.Help.HelpProvider _helpProvider = null;
        /// <summary>
        /// Runs on each load, replacing the help provider; the form-wide help file is the context
        /// help file, and each button gets its own page.
        /// </summary>
        private void InitializeContextHelp()
        {
            //Initialize Help Provider for New Area web
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
            _helpProvider.Parent = this;

            //buttonSave
            _helpProvider.SetHelpFile(buttonSave, null);
            _helpProvider.SetHelpPage(buttonSave, "Query_SaveButton.htm");

            //buttonReturn
            _helpProvider.SetHelpFile(buttonReturn, null);
            _helpProvider.SetHelpPage(buttonReturn, "Query_ReturnToConditionsButton.htm");

            //buttonHelp
            _helpProvider.SetHelpFile(buttonHelp, null);
            _helpProvider.SetHelpPage(buttonHelp, "Common_HelpButton.htm");
        }

        private void LoadQuery()
        {
            // A query passed to the constructor is never re-read; otherwise settings are reloaded
            // so that the reader gets the current query index list.
            if (_query == null)
            {
                _dmCache.Settings.Load();
                QueryFolderReader reader = new QueryFolderReader();

                reader.IndexList = _dmCache.Settings.IndexList.QueryIndexes;
                try
                {
                    // Any read failure leaves _query null, which also stops OnLoad from running
                    // the query automatically.
                    _query = reader.ReadQuery(_queryType, _queryName);
                }
                catch (Exception)
                {
                    //no query with this name - don't do anything
                }
            }
        }

        private void ShowDesign()
        {
            // If pending classification cannot be saved, the form stays in results mode and focus
            // returns to it.
            if (_classificationMediator.SaveClassification() == CypressUIAdapters.CypressAdapter.CypressReturnCodes.FAILURE)
            {
                // Give the Query Form the focus again.
                this.Focus();
                return;
            }

            // Design mode shows the conditions panel with Find Now as the default button and hides
            // the results buttons, whose visibility CanClose checks.
            _classificationMediator.MakeClassificationAvailable(false);
            _queryDesignPanel.Show();
            this._queryDesignPanel.SetAcceptButton(_queryDesignPanel.FindNow);
            panelButton.Hide();
            labelHeaderTitle.Text = DMResources.lblQueryDesignHeader;
            labelHint1.Text = DMResources.lblQueryDesignHint1;
            labelHint2.Text = DMResources.lblQueryDesignHint2;

            // Leaves no condition in edit mode when the design panel comes back into view.
            _queryDesignPanel.DeactivateCurrentCondition();

            _queryDesignPanel.Focus() ;
        }

        private void ShowResults()
        {
            // The hidden design panel is also the signal that OnVisibleChanged uses to refresh
            // results.
            _queryDesignPanel.Hide();
            // make sure the parent form doesn't hold on to the AcceptButton
            this.AcceptButton = null;
            panelButton.Show();
            labelHeaderTitle.Text = DMResources.lblQueryResultsHeader;
            labelHint1.Text = DMResources.lblQueryResultsHint1;
            labelHint2.Text = DMResources.lblQueryResultsHint2;
            // Adapter errors while clearing the active documents are shown to the user but do not
            // stop the switch to results mode.
            _classificationMediator.MakeClassificationAvailable(false);
            try
            {
                DMDocumentsCollection documents = _classificationMediator.DocumentsReference;
                documents.ClearActiveDocuments();
            }
            catch (DMCypressAdapterException caex)
            {
                CommonUIFunctions.ShowMessageOnCypressAdapterException(this, caex.Message);
            }

        }

        /// <summary>
        /// Refreshes the document list only while the results view is showing.
        /// </summary>
        private void OnVisibleChanged(Object sender, EventArgs e)
        {
            //Whenever we become visible, force a refresh, provided the design panel was not
            //visible - else we would interfere with the query creation  in progress between
            // SaveQuery and GetQuery
            if (Visible && !_queryDesignPanel.Visible)
            {
                try
                {
                    // A null document collection is skipped, and adapter errors are reported in a
                    // message box instead of being thrown.
                    DMDocumentsCollection documents = _classificationMediator.DocumentsReference;
                    if (documents != null)
                    {
                        documents.Refresh(false);
                    }
                }
                catch (DMCypressAdapterException caex)
                {
                    CommonUIFunctions.ShowMessageOnCypressAdapterException(this, caex.Message);
                }
            }
        }
        #endregion

    }
}
