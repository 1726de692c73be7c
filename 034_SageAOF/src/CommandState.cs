/*
 * Holds three flags for a command's state. A new instance is enabled and visible but unchecked,
 * and each property reads and writes its own field.
 */
namespace Sage.AOF
{
    /// <summary>
    /// Describes whether a command is enabled, visible and checked.
    /// </summary>
    public class CommandState
    {
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
            }
        }

        /// <summary>
        /// These initializers set the defaults, so a caller that wants a disabled, hidden state
        /// must clear both flags, as the extractor does.
        /// </summary>
        private bool _enabled = true;
        private bool _visible = true;
        private bool _checked;
    }
}
