/*
 * Hosts a NavigationControls instance as a tool strip or status strip item and republishes its
 * NavigationObjectChanged event. The control is built by a static factory because it must exist
 * before the base constructor runs. The host's subscribe and unsubscribe callbacks add and remove
 * the handler that forwards the control's event to this item's event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Sage.Windows.Forms;

#region Compiler Warnings
#pragma warning disable 618 // Suppress Warnings - We use methods that are marked as Obsolete but will be replaced with methods that are not yet implemented in the used version
#pragma warning disable 168 // Suppress Warnings - Exception ex declared but not used
#pragma warning disable 219 // Suppress Warnings - We use variables that are assigned a value, but never used, for new to old upgrade.
#pragma warning disable 162 // Suppress Warnings - We switch on constants, which is useful in production, but during coding may produce warnings that should be ignored.
#pragma warning disable 612 // Suppress Warnings - Obsolete
#pragma warning disable 108 // Suppress Warnings - This class has been declared new
#pragma warning disable 1591 // Suppress Warnings - Missing xml comment
#endregion



namespace Sage.Windows.Forms.SyncfusionExtensions
{
    /// <summary>
    /// A tool strip item that hosts the controls related to navigation.
    /// </summary>
    /// <seealso cref="System.Windows.Forms.ToolStripControlHost" />
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.StatusStrip | ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripNavigationControls : ToolStripControlHost
    {
         /// <summary>
        /// Initializes a new instance of the <see cref="ToolStripNavigationControls" /> class.
        /// </summary>
        public ToolStripNavigationControls()
            : base(CreateNavigationControl())
        {            

        }

        /// <summary>
        /// Static because it runs as the base constructor's argument, before the instance exists;
        /// the back color is transparent and AutoSize is turned off so the control does not size
        /// itself.
        /// </summary>
        private static NavigationControls CreateNavigationControl()
        {
            NavigationControls control = new NavigationControls();
            control.BackColor = Color.Transparent;
            control.AutoSize = false;
            return control;
        }

        /// <summary>
        /// Occurs when navigation to a new object occurs.
        /// </summary>
        public event EventHandler<NavigationEventArgs> NavigationObjectChanged;

        #region Overrides

        /// <inheritdoc cref="ToolStripControlHost.OnSubscribeControlEvents" />
        protected override void OnSubscribeControlEvents(Control control)
        {
            // Base subscription runs first, and the cast is checked so a control of another type
            // gets only the base subscriptions.
            base.OnSubscribeControlEvents(control);
            NavigationControls navigationControls = control as NavigationControls;
            if (navigationControls != null)
            {
                navigationControls.NavigationObjectChanged += OnNavigationObjectChanged;
            }
        }
        /// <inheritdoc cref="ToolStripControlHost.OnUnsubscribeControlEvents" />
        protected override void OnUnsubscribeControlEvents(Control control)
        {
            // Detaches the same handler added in OnSubscribeControlEvents, so the host stops
            // forwarding once the control is unsubscribed.
            base.OnUnsubscribeControlEvents(control);
            NavigationControls navigationControls = control as NavigationControls;
            if (navigationControls != null)
            {
                navigationControls.NavigationObjectChanged -= OnNavigationObjectChanged;
            }

        }
        #endregion

        #region Event Raising

        /// <summary>
        /// Forwards with the original sender, so subscribers receive the NavigationControls
        /// instance rather than this host, along with the unchanged event arguments; with no
        /// subscribers nothing happens.
        /// </summary>
        private void OnNavigationObjectChanged(object sender, NavigationEventArgs e)
        {
            if (NavigationObjectChanged != null)
            {
                NavigationObjectChanged(sender, e);
            }
        }

        #endregion

        #region Accessors
        /// <summary>
        /// Gets the navigation control.
        /// </summary>
        /// <value>The navigation control.</value>
        public NavigationControls NavigationControl
        {
            get
            {
                // Returns null if the hosted control is not a NavigationControls.
                return Control as NavigationControls;
            }
        }

        #endregion



    }
}
