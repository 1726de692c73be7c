/*
 * Carries the security item chosen in an event together with a cancel flag; both properties have
 * setters, so a handler can replace the item or set Cancel after construction.
 */
using System;

using VelraZo.DMItems;

namespace VelraZo.DMPresentation
{
    public class SelectedSecurityItemsEventArgs : EventArgs
    {
        private ISecurityItem _selectedItem;
        private bool _bCancel;

        #region Constructor

        public SelectedSecurityItemsEventArgs( ISecurityItem selectedItem, bool bCancel )
        {
            _selectedItem = selectedItem;
            _bCancel = bCancel;
        }

        #endregion

        #region Properties

        public ISecurityItem SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; }
        }

        public bool Cancel
        {
            get { return _bCancel; }
            set { _bCancel = value; }
        }

        #endregion
    }
}
