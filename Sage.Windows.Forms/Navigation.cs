/*
 * Keeps a back and forward history of objects of any type. Navigate records an object as the new
 * current entry without raising anything. The buttons call Move, which shifts the position and
 * raises NavigationObjectChanged with the entry reached. _position indexes _history and is -1
 * while the history is empty. FindItemEventArgs carries a combo item search that a handler can
 * answer, with FindIndex at -1 until it does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sage.Windows.Forms
{
    /// <summary>Carries the object navigated to.</summary>
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object navigationObject) { NavigationObject = navigationObject; }
        public object NavigationObject { get; private set; }
    }

    /// <summary>
    /// Back/forward buttons over a history of navigated objects; raises NavigationObjectChanged when the user
    /// moves back or forward.
    /// </summary>
    public class NavigationControls : UserControl
    {
        private readonly List<object> _history = new List<object>();
        private int _position = -1;
        private readonly Button _back = new Button { Text = "<", Width = 24, Dock = DockStyle.Left, FlatStyle = FlatStyle.Flat };
        private readonly Button _forward = new Button { Text = ">", Width = 24, Dock = DockStyle.Left, FlatStyle = FlatStyle.Flat };

        public NavigationControls()
        {
            Size = new Size(50, 22);
            // Docked controls are laid out from the last one added, so adding _forward first puts
            // _back at the left edge.
            Controls.Add(_forward);
            Controls.Add(_back);
            _back.Click += delegate { Move(-1); };
            _forward.Click += delegate { Move(1); };
            UpdateButtons();
        }

        public event EventHandler<NavigationEventArgs> NavigationObjectChanged;

        /// <summary>Records a new object to navigate to; forward history is dropped.</summary>
        public void Navigate(object navigationObject)
        {
            // Everything after the current entry is dropped. For example, history A, B, C at
            // position 0 followed by Navigate(D) gives A, D at position 1. On an empty history the
            // range is empty, and equal objects are not merged.
            _history.RemoveRange(_position + 1, _history.Count - _position - 1);
            _history.Add(navigationObject);
            _position = _history.Count - 1;
            UpdateButtons();
        }

        private void Move(int step)
        {
            int target = _position + step;
            if (target < 0 || target >= _history.Count) return;
            _position = target;
            // The buttons are updated before the event is raised, so handlers see the new enabled
            // states.
            UpdateButtons();
            if (NavigationObjectChanged != null) NavigationObjectChanged(this, new NavigationEventArgs(_history[_position]));
        }

        private void UpdateButtons()
        {
            _back.Enabled = _position > 0;
            _forward.Enabled = _position < _history.Count - 1;
        }
    }

    /// <summary>How a list-provider combo offers its items.</summary>
    public enum ListProviderStyle
    {
        DropDown,
        PickList
    }

    public delegate void FindItemEventHandler(object sender, FindItemEventArgs e);

    /// <summary>A combo's item search, which a handler may answer itself (FindHandled, FindIndex, Prefix).</summary>
    public class FindItemEventArgs : EventArgs
    {
        public FindItemEventArgs(string prefix, bool select, int start, bool ignoreCase)
        {
            Prefix = prefix;
            Select = select;
            Start = start;
            IgnoreCase = ignoreCase;
            FindIndex = -1;
        }

        public string Prefix { get; set; }
        public bool Select { get; private set; }
        public int Start { get; private set; }
        public bool IgnoreCase { get; private set; }
        public bool FindHandled { get; set; }
        public int FindIndex { get; set; }
    }
}
