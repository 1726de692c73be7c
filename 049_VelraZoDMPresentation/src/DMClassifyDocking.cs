/*
 * Docks a supplied control on the right edge of a parent form through a Syncfusion DockingManager,
 * and keeps a user control sized to the client area that is left over. The constructor places both
 * controls on the form, configures the manager and hooks the manager's and the form's events.
 * Docking-state, activation, visibility, paint and active-control resize events all lead to
 * AdjustSize. SetVisibility toggles the pane and moves the work to the UI thread, and every
 * visibility change from the manager is passed on through VisibilityUpdateEvent. Dispose unhooks
 * the handlers and disposes the manager, which leaves DockMan returning null.
 */
using System;
using System.Windows.Forms;
using VelraZo.DMPresentation.Utils;
using Syncfusion.Windows.Forms.Tools;

using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
    public class DMClassifyDocking : IDisposable
    {
        /// <summary>
        /// Both offsets apply only while the pane is visible. Example: a 960-wide client with a
        /// 272-wide docked control gives a user control width of 960 - (272 + 8) = 680, and a
        /// 504-high docked control gives a height of 504 + 22 = 526.
        /// </summary>
        private const int _HEIGHT_OFFSET = 22;
        private const int _WIDTH_OFFSET = 8;

        private Form                   _parentForm;
        private Syncfusion.Windows.Forms.Tools.DockingManager _dockMngr;

        private Control                _controlToDock;
        private UserControl            _userControl;

        /// <summary>
        /// Set once a Resize handler has been attached to the manager's active control. It stops a
        /// second attachment, and from then on paint events no longer trigger AdjustSize.
        /// </summary>
        private bool _bResizeEventAdded = false;
		
        #region "OCX Events"
        // Used to notify any interested entity when visibility of the dockable control is updated.
        public event EventHandler<EventArgs> VisibilityUpdateEvent;
        #endregion


        #region "Constructor/ Destructor/ Function"
        /// <summary>
        /// Initialize runs at once and uses all three arguments, so none may be null. Both controls
        /// are added to the parent form's Controls.
        /// </summary>
        public DMClassifyDocking(Form parentForm, UserControl userControl, Control controlToDock)
        {
            _parentForm   = parentForm;
            _userControl  = userControl;
            _controlToDock= controlToDock;

            Initialize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the manager and the event hookups are released here. The form, the user control and
        /// the docked control are not disposed. A second call skips the manager because it is
        /// already null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnRegisterEvents();

                if (null != _dockMngr)
                {
                    _dockMngr.Dispose();
                    _dockMngr = null;
                }
            }
        }

        /// <summary>
        /// Toggles the pane by reading its current dock visibility and setting both Visible and
        /// dock visibility to the opposite. It runs on whatever thread calls it, and SetVisibility
        /// makes that the UI thread.
        /// </summary>
        private void SetVisibilityOnSeparateThread()
        {
            bool visible = GetVisibility();
            _controlToDock.Visible = !visible;
            _dockMngr.SetDockVisibility(_controlToDock, !visible);
        }

        private void OnSetVisibility(object o, EventArgs e)
        {
            SetVisibilityOnSeparateThread();
        }

        /// <summary>
        /// This toggles rather than sets. When called off the UI thread, BeginInvoke returns before
        /// the toggle has happened.
        /// </summary>
        public void SetVisibility()
        {
            // If we are not on UI thread, schedule it there.
            if (_controlToDock.InvokeRequired)
            {
                _controlToDock.BeginInvoke(new EventHandler(OnSetVisibility), new object[] { this, new EventArgs() });
            }
            else
            {
                SetVisibilityOnSeparateThread();
            }
        }

        public bool GetVisibility()
        {
            return _dockMngr.GetDockVisibility(_controlToDock);
        }

        public void Hide()
        {
            _controlToDock.Visible = false;
            _dockMngr.SetDockVisibility(_controlToDock, false);
        }
		
        public void Show()
        {
            _controlToDock.Visible = true;
            _dockMngr.SetDockVisibility(_controlToDock, true);
        }

        /// <summary>
        /// With the pane hidden, the user control takes the full width and runs from its Top to the
        /// bottom. Example: a 960x700 client with Top 40 gives 960x660. With the pane visible, the
        /// size follows the docked control and its children are refreshed.
        /// </summary>
        public void AdjustSize()
        {
            if (!GetVisibility())               
            {
                _userControl.Width = _parentForm.ClientSize.Width;
                _userControl.Height = _parentForm.ClientSize.Height - _userControl.Top;
                return;
            }

            _userControl.Width = _parentForm.ClientSize.Width - (_controlToDock.Width + _WIDTH_OFFSET);
            _userControl.Height = _controlToDock.Height + _HEIGHT_OFFSET;
            CommonUIFunctions.RefreshControls(_controlToDock.Controls);
        }

        #endregion

        #region "Private function"

        private void Initialize()
        {
            InitializeDockingControl();
            InitializeUserControl();
            RegisterEvents();
        }

        private void InitializeDockingControl()
        {
            // These are only starting values. DockControl below docks the control to the right
            // with 350 as its size.
            _controlToDock.Location  = new System.Drawing.Point(688, 16);
            _controlToDock.Size      = new System.Drawing.Size(272, 504);
            _controlToDock.TabIndex  = 0;

            _parentForm.Controls.AddRange(new Control[] {_controlToDock});

            _dockMngr                   = new DockingManager();

            // Floating, auto-hide, the menu button and the context menu are all turned off, so the
            // pane stays in a fixed right-side dock.
            _dockMngr.DisallowFloating  = true;
            _dockMngr.AutoHideEnabled   = false;
            _dockMngr.HostForm     = _parentForm;
            _dockMngr.PersistState      = true;
            _dockMngr.MenuButtonEnabled = false;
            _dockMngr.EnableContextMenu = false;

            _dockMngr.DockControl(_controlToDock, _parentForm, DockingStyle.Right, 350);
            _dockMngr.SetDockLabel(_controlToDock, DMResources.msgClassificationTitle);
        }

        private void InitializeUserControl()
        {
            _userControl.Enabled    = true;
            _userControl.Size       = new System.Drawing.Size(664, 724);
            _userControl.TabIndex   = 0;

            _parentForm.Controls.Add(_userControl);
            // Location is read before Dock and Anchor change it, so that it can be put back
            // afterwards.
            System.Drawing.Point location = _userControl.Location;

            _userControl.Dock    = DockStyle.Left;
            _userControl.Anchor  = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            // Anchoring undocks the view; it goes back to where it was placed (the query view below the form's
            // header), which Mono does not do by itself.
            _userControl.Location = location;
            _userControl.Width   = _parentForm.ClientSize.Width;
            // This height is provisional. AdjustSize replaces it once docking events arrive.
            _userControl.Height  = _controlToDock.Height;
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnRegisterEvents. The Resize handler
        /// that OnActivationChanged attaches to the active control is not part of this set and is
        /// never removed.
        /// </summary>
        private void RegisterEvents()
        {
            _dockMngr.DragAllow += new DragAllowEventHandler(OnDragAllow_DocClassifyMngr);
            _dockMngr.DockStateChanged += new DockStateChangeEventHandler(OnDockChanged_DocClassifyMngr);

            _dockMngr.DockControlActivated += new DockActivationChangedEventHandler(OnActivationChanged_DockClassifyMngr);
            _dockMngr.DockVisibilityChanged += new DockVisibilityChangedEventHandler(OnVisibilityChanged_DockClassifyMngr);

            _dockMngr.ProvideGraphicsItems += new ProvideGraphicsItemsEventHandler(ProvideGraphicsItems_DockClassifyMngr);

            _parentForm.Paint += new PaintEventHandler(OnPaint_Parent);
        }

        private void UnRegisterEvents()
        {
            // The null check covers a repeated Dispose, because the manager is cleared after the
            // first one.
            if (null != _dockMngr)
            {
                _dockMngr.DragAllow -= new DragAllowEventHandler(OnDragAllow_DocClassifyMngr);
                _dockMngr.DockStateChanged -= new DockStateChangeEventHandler(OnDockChanged_DocClassifyMngr);
                _dockMngr.DockControlActivated -= new DockActivationChangedEventHandler(OnActivationChanged_DockClassifyMngr);
                _dockMngr.DockVisibilityChanged -= new DockVisibilityChangedEventHandler(OnVisibilityChanged_DockClassifyMngr);
                _dockMngr.ProvideGraphicsItems -= new ProvideGraphicsItemsEventHandler(ProvideGraphicsItems_DockClassifyMngr);
            }

            if (_parentForm != null)
            {
                _parentForm.Paint -= new PaintEventHandler(OnPaint_Parent);
            }
        }

        #endregion

        #region "Event Handlers"

        /// <summary>
        /// Cancels every drag request, so the user cannot move the pane away from the right edge.
        /// </summary>
        private void OnDragAllow_DocClassifyMngr(object sender, DragAllowEventArgs e)
        {
            e.Cancel = true;
        }

        private void OnDockChanged_DocClassifyMngr(object sender, DockStateChangeEventArgs e)
        {
            AdjustSize();
        }

        private void OnResize_DockClassifyMngr(object sender, EventArgs e)
        {
            AdjustSize();
        }

        /// <summary>
        /// Paint keeps the layout correct until a Resize handler exists. After that, sizing follows
        /// the active control's Resize events.
        /// </summary>
        private void OnPaint_Parent(object sender, PaintEventArgs e)
        {
            if (!_bResizeEventAdded)
            {
                AdjustSize();
            }
        }

        private void OnActivationChanged_DockClassifyMngr(object sender, DockActivationChangedEventArgs e)
        {
            // The handler is attached only once, to whichever control is active first. Later
            // active controls do not get one.
            if (_dockMngr.ActiveControl != null)
            {
                if (!_bResizeEventAdded)
                {
                    _dockMngr.ActiveControl.Resize += new EventHandler(OnResize_DockClassifyMngr);
                    _bResizeEventAdded = true;
                }

                AdjustSize();
            }
        }
		
        private void OnVisibilityChanged_DockClassifyMngr(object sender, DockVisibilityChangedEventArgs e)
        {
            //notify to override classification title
            if (VisibilityUpdateEvent != null)
            {
                VisibilityUpdateEvent(this, new EventArgs());
            }

            AdjustSize();
        }
		
        private void ProvideGraphicsItems_DockClassifyMngr(object sender, ProvideGraphicsItemsEventArgs arg)
        {
            // A new font and new brushes are created on every call.
            arg.CaptionFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);

            // A focused pane gets white text on a light blue caption. Otherwise the caption shows
            // BlanchedAlmond text on dark gray.
            if (arg.Control.ContainsFocus)
            {
                arg.CaptionForeground = System.Drawing.Color.White;
                arg.CaptionBackground = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(156 , 173 , 214));
            }
            else
            {
                arg.CaptionBackground = new System.Drawing.SolidBrush(System.Drawing.Color.DarkGray);
                arg.CaptionForeground = System.Drawing.Color.BlanchedAlmond;
            }
        }
		
        #endregion

        #region "Properties"

        public Control DockedControl
        {
            get { return _controlToDock; }
        }

        /// <summary>
        /// Returns null after Dispose.
        /// </summary>
        public DockingManager DockMan
        {
            get { return _dockMngr; }
        }

        public UserControl UserControlOcx
        {
            get { return _userControl; }
        }

        #endregion
    }
}
