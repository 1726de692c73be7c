/*
 * Presents a boolean index as a check box inside the base index control. Value converts between
 * the checked state and the text "true" or "false", and CypressValue passes that text to
 * CypressTypeConverter. Each click on the box calls the base's OnSetActiveDocumentDirty handler,
 * and Dispose detaches that handler before base disposal.
 */
using System;
using System.Windows.Forms;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using  System.Globalization;
using VelraZo.DMCommon;

using Sage.Diagnostics;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for BooleanIndexControl.
	/// </summary>
	public class BooleanIndexControl : IndexControlBase
	{
		#region Constructors
		/// <summary>
		/// Constructs a new BooleanIndexControl
		/// </summary>
		/// <param name="index"></param>
		/// <param name="dm"></param>
		public BooleanIndexControl(Index index, DocumentManager dm) : base(index, dm)
		{
			ArgumentValidator.ValidateNonNullReference(index, "index", "BooleanIndexControl.BooleanIndexControl");
			CheckBox boolBox = new CheckBox();
			boolBox.Click +=new EventHandler(this.OnSetActiveDocumentDirty);
			this.SetInnerControl(boolBox);
			this.InnerControl.Name = index.Id;
		}
		#endregion	// Constructors

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CheckBox boolBox = InnerControl as CheckBox;
				if (boolBox != null)
				{
					// A new EventHandler for the same target and method compares equal to the one
					// added in the constructor, so this removes it.
					boolBox.Click -= new EventHandler(this.OnSetActiveDocumentDirty);
				}
			}
			base.Dispose(disposing);
		}
		#endregion	// Dispose

		#region Properties - override
		/// <summary>
		/// Gets the value of the BooleanTextBox object as a Cypress readable string
		/// </summary>
		public override string Value
		{
			get
			{
				// The direct cast assumes InnerControl is still the CheckBox set in the
				// constructor.
				if (((CheckBox) InnerControl).Checked == false)
				{
					return "false";
				}
				else
				{
					return "true";
				}
			}
			set
			{
				// The match ignores case, so "TRUE", "True" or "1" check the box; anything else,
				// including null, "yes" or "0", clears it.
				if (String.Compare(value, "true", true, CultureInfo.InvariantCulture) == 0 ||
					String.Compare(value, "1", true, CultureInfo.InvariantCulture) == 0)
				{
					((CheckBox) InnerControl).Checked = true;
				}
				else
				{
					((CheckBox) InnerControl).Checked = false;
				}
			}
		}

		public override object CypressValue
		{
			get
			{
				// Value is always "true" or "false" here, so the converter only ever sees those
				// two strings.
				return CypressTypeConverter.GetCypressBoolean(this.Value);
			}
		}
		#endregion	//Properties - override
	}
}
