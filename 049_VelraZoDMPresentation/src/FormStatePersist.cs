using System;
using System.Drawing;
using System.Windows.Forms;
using Sage.Diagnostics;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Configuration/state persistent for managing a form's position
    /// </summary>
    public static class FormStatePersist
    {
        /// <summary>
        /// Sets the window position as last persisted, if any
        /// </summary>
        /// <param name="form">The form whose position we want to set</param>
        public static void LoadWindowPosition(Form form)
        {
            LoadWindowPosition(form, null);
        }

        /// <summary>
        /// Sets the window position as last persisted, if any
        /// </summary>
        /// <param name="form">The form whose position we want to set</param>
        /// <param name="instanceId">An overriden instance ID for more advanced persistence</param>
        public static void LoadWindowPosition(Form form, String instanceId)
        {
            ArgumentValidator.ValidateNonNullReference(form, "form", "FormStatePersist.LoadWindowPosition");

            StateSerializer serializer = new StateSerializer(form.Name, instanceId);
            FormPos pos = new FormPos();

            // A null result, such as when nothing has been saved for this form, leaves the form's
            // own start position and size unchanged.
            pos = serializer.Deserialize() as FormPos;

            if (pos != null)
            {
                // Manual start position is required, otherwise Windows Forms ignores the assigned
                // Location when the form is shown.
                form.StartPosition = FormStartPosition.Manual;
                // The state is reset to Normal before sizing because size and location apply to
                // the normal window bounds.
                form.WindowState = FormWindowState.Normal;
                // Client size, not outer size, is restored, matching what SaveWindowPosition
                // stores.
                form.ClientSize = pos.ClientSize;
                form.Location = pos.Location;
            }
        }

        /// <summary>
        /// Delegate for persisting the window position when closing, if needed
        /// </summary>
        /// <param name="form">The form whose position we want to persist</param>
        public static void SaveWindowPosition(Form form)
        {
            SaveWindowPosition(form, null);
        }

        /// <summary>
        /// Delegate for persisting the window position when closing, if needed
        /// </summary>
        /// <param name="form">The form whose position we want to persist</param>
        /// <param name="instanceId">An overriden instance ID for more advanced persistence</param>
        public static void SaveWindowPosition(Form form, String instanceId)
        {
            ArgumentValidator.ValidateNonNullReference(form, "form", "FormStatePersist.SaveWindowPosition");
            // Minimized or maximized bounds are not saved, so the last normal-state position stays
            // on record.
            if (form.WindowState == FormWindowState.Normal)
            {
                FormPos pos = new FormPos();
                pos.ClientSize = form.ClientSize;
                pos.Location = form.Location;

                // The form name plus instance ID form the storage key; two forms with the same
                // name and no instance ID share one saved position.
                StateSerializer serializer = new StateSerializer(form.Name, instanceId);
                serializer.Serialize(pos);
            }
        }

        /// <summary>
        /// Serializable is needed because StateSerializer persists this object and reads it back as
        /// FormPos.
        /// </summary>
        [Serializable()]
        private class FormPos
        {
            // We can populate this holder class with more, or other, information
            // about the form state, as needed

            internal Point Location;
            internal Size ClientSize;

            internal FormPos()
            {
            }
        }
    }
}
