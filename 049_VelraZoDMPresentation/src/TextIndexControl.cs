using System;
using System.Windows.Forms;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Plain text box for an index field; its MaxLength comes from the index, optionally overridden
	/// per document type.
	/// </summary>
	public class TextIndexControl : IndexControlBase
	{
		public TextIndexControl( Index index, DocumentManager dm) : base( index, dm)
		{
      // Without a document type, GetControlLength always falls back to index.Length.
      InitControl(index, null);
		}

    public TextIndexControl( Index index, DocumentManager dm, DocumentType docType)
      : base( index, dm)
    {
      
      // This is the FIRST time (in the life of this code)
      // that we have been given a documentType as a parameter.
      // Most importantly, this is also at the time that
      // we know the length of the edit control to be set.

      this.InitControl( index, docType);
    }

    /// <summary>
    /// OverrideLength wins only when a docType is given, OverrideLength is 0 or more, and
    /// OverrideDocType differs from docType.DocumentTypeId. Example: Length 40 and OverrideLength
    /// 10 with different types give 10. Otherwise the result is index.Length.
    /// </summary>
    private
    static int GetControlLength( Index index, DocumentType docType)
    {
      //
      //  HARD BOUND.  These values are FACT!  We can't keep track
      //  in DM.  we must always use these values.  However, we only
      //  want to use them in cases when DM doesn't have a small
      //  value  that must be used instead.  This means some other
      //  application wants more freedom to see more data (because
      //  of some params that are "set" etc) than is available on
      //  the task pane.
      int ic = -1;

      // Sanity check the values we have been given...

      if
      ( ( null != docType) &&
        ( index.OverrideLength > -1) &&
        ( index.OverrideDocType != docType.DocumentTypeId)
      )
      {
        ic = index.OverrideLength;
      }

      if ( ic > -1)
      {
        return ic;
      }

      return index.Length;
    }

    private
    void InitControl( Index index, DocumentType docType)
    {
      TextBox tb = new TextBox();
      tb.KeyPress += new KeyPressEventHandler( this.OnKeyPress);
      tb.KeyDown += new KeyEventHandler( this.OnKeyDown);
      SetInnerControl( tb);
      tb.Name = index.Id;
      // For a TextBox, a MaxLength of 0 removes the limit, and a negative value throws
      // ArgumentOutOfRangeException.
      tb.MaxLength = GetControlLength( index, docType);
    }

    #region IDisposable

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if ( InnerControl is System.Windows.Forms.TextBox) 
        {
          TextBox tb = (System.Windows.Forms.TextBox)InnerControl;
          tb.KeyPress -= new KeyPressEventHandler( this.OnKeyPress);
        }
      }
      base.Dispose (disposing);
    }

    #endregion IDisposable

    #region Private Methods

    /// <summary>
    /// A read-only box never raises the focus change event.
    /// </summary>
    protected override void OnFocusChangeEvent()
    {
      TextBox tb = (TextBox) InnerControl;
      if (!tb.ReadOnly)
        base.OnFocusChangeEvent();
    }

    #endregion Private Methods

    #region Public Properties

    public override string Value
    {
      get
      {
        return InnerControl.Text;
      }
      set
      {
        InnerControl.Text = value;
      }
    }

    public override object CypressValue
    {
      get
      {
        // Should this be necessary?  Depends on null values causing stack errors.
        if (null == Value || Value.Length == 0)
          return String.Empty;
        return Value;
      }
    }

    #endregion Public Properties

    #region Event Handlers

    /// <summary>
    /// Delete raises no KeyPress, so it is caught here to mark the document changed.
    /// </summary>
    private void OnKeyDown(object sender, KeyEventArgs args)
    {
      TextBox tb = sender as TextBox;
      if (tb != null && !tb.ReadOnly && args.KeyCode == Keys.Delete)
      {
        SetActiveDocumentDirty();
      }
    }

    /// <summary>
    /// Any character key, including Backspace, marks the document changed, but only while the box
    /// is editable.
    /// </summary>
    private void OnKeyPress(object sender, KeyPressEventArgs args)
    {
      TextBox tb = sender as TextBox;
      if (tb != null && !tb.ReadOnly)
      {
        SetActiveDocumentDirty();
      }
    }

    #endregion Event Handlers
  }
}
