namespace VelraZo.DMIndexUpdater
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using VelraZo.DMIndexUpdater.Resources;

    /// <summary>
    /// The modeless progress window of a re-indexing run: a text line, a progress bar and, when
    /// cancelling is allowed, a Cancel button that asks for confirmation. The run works on the UI
    /// thread, so each update lets the window paint and take the button's click.
    /// </summary>
    internal sealed class SimpleProgressDialog : Form
    {
        private readonly Label _text = new Label();
        private readonly ProgressBar _progress = new ProgressBar();
        private bool _cancelled;

        public SimpleProgressDialog(bool allowCancel)
        {
            Text = DMIndexUpdater.dlgTitleLabel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 110);
            _text.SetBounds(12, 12, 396, 20);
            _progress.SetBounds(12, 40, 396, 20);
            Controls.Add(_text);
            Controls.Add(_progress);
            if (allowCancel)
            {
                Button cancel = new Button();
                cancel.Text = DMIndexUpdater.btnCancelLabel;
                cancel.SetBounds(333, 72, 75, 26);
                cancel.Click += delegate
                {
                    _cancelled = UIHelpers.DMMessageBox(this, DMIndexUpdater.msgConfirmCancel, DMIndexUpdater.msgAppTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                };
                Controls.Add(cancel);
            }
        }

        public int ProgressMaximum
        {
            set { _progress.Maximum = Math.Max(value, 1); }
        }

        public string ProgressText
        {
            set
            {
                _text.Text = value;
                Application.DoEvents();
            }
        }

        /// <summary>True once the user has confirmed Cancel.</summary>
        public bool Cancelled
        {
            get { return _cancelled; }
        }

        /// <summary>Moves the bar on (it stops at its maximum: a run may take more steps than counted).</summary>
        public void IncrementCounter(int increment)
        {
            _progress.Value = Math.Min(_progress.Value + increment, _progress.Maximum);
            Application.DoEvents();
        }
    }
}
