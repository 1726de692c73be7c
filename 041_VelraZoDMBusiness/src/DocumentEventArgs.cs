using System;
using System.Windows.Forms;

namespace VelraZo.DMBusiness
{
    /// <summary>Raised by DMDocumentsCollection when a document's IsDirty changes.</summary>
    public class OnDocumentDirtyChangeEventArgs : EventArgs
    {
        public OnDocumentDirtyChangeEventArgs(DMDocument document, bool isDirty)
        {
            Document = document;
            IsDirty = isDirty;
        }

        public DMDocument Document { get; private set; }
        public bool IsDirty { get; private set; }
    }

    /// <summary>
    /// Raised by a Save that finds the document's index values in the vault changed by someone else
    /// since they were read. UserResponse tells Save what to do: Yes writes over them, No drops the
    /// unsaved changes and takes the vault's values, Cancel keeps the changes unsaved.
    /// </summary>
    public class OnDataHasChangedBeforeSaveEventArgs : EventArgs
    {
        public OnDataHasChangedBeforeSaveEventArgs(DMDocument document)
        {
            Document = document;
            UserResponse = DialogResult.Yes;
        }

        public DMDocument Document { get; private set; }
        public DialogResult UserResponse { get; set; }
    }

    /// <summary>Raised by DMDocumentsCollection.Refresh after the open documents were read again.</summary>
    public class AfterDocumentRefreshedEventArgs : EventArgs
    {
        public AfterDocumentRefreshedEventArgs(DMDocument activeDocument)
        {
            ActiveDocument = activeDocument;
        }

        public DMDocument ActiveDocument { get; private set; }
    }

    /// <summary>Raised when a viewer-control call made in an event handler of the collection fails (no caller to throw to).</summary>
    public class OnCypressAdapterExceptionEventArgs : EventArgs
    {
        public OnCypressAdapterExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
