/*
 * Shows a date index as a date picker that is reused across instances. The constructor takes a
 * picker from a static pool, or creates one, installs it as the inner control, sets its calendar
 * value and hooks its events. Value converts between the picker and an invariant M/d/yyyy string.
 * The setter also accepts "null", blank text, other parseable dates and numbers that
 * CypressTypeConverter turns into dates. CypressValue gives the numeric form, with 0 meaning no
 * date. Dispose unhooks the handlers and pushes the picker back onto the pool for the next
 * instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Principal;
using System.Resources;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMBusiness;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using System.Collections;
using VelraZo.DMPresentation.Utils;

namespace VelraZo.DMPresentation
{
	public class DateIndexControl : IndexControlBase
	{
        /// <summary>
        /// Pool shared by every instance: Dispose pushes released pickers here and CreateControl
        /// pops them before it builds a new one.
        /// </summary>
        static Stack ControlStack = new Stack();
        /// <summary>
        /// Set only when the Value setter applied a nonzero numeric value; CustomizeDateProperties
        /// reads it to pick which value the calendar gets.
        /// </summary>
        private bool _ValueSet = false;

        #region Constructor
        public DateIndexControl(Index index, DocumentManager dm)  : 
            base(index, dm)
		{
            // SetInnerControl must run before CustomizeDateProperties, because that method casts
            // InnerControl.
            DateTimePickerExt2 ctrl = CreateControl();
            SetInnerControl(ctrl);

            CustomizeDateProperties(ctrl);
            RegisterEvents(ctrl);
        }
        #endregion

        #region Value
        public override string Value
        {
            get
            {
                if(((DateTimePickerExt2)InnerControl).IsNullDate)
                {
                    return string.Empty;
                }

                DateTime dt = ((DateTimePickerExt2)InnerControl).Value;

                //To be consistent with storage, the formatted value
                //of the index must match the index format of this control, M/d/yyyy
                return dt.Date.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // The literal "null" only raises the null flag and keeps the current date. Blank
                // or null text first resets the date to today and then marks it null.
                if(value == "null")
                {
                    ((DateTimePickerExt2)InnerControl).IsNullDate = true;
                }
                else if(value == null || value.Trim().Length == 0)
                {
                    ((DateTimePickerExt2)InnerControl).Value = DateTime.Today;
                    ((DateTimePickerExt2)InnerControl).IsNullDate = true;
                }
                else
                {
                    //If the value is a date (the stored M/d/yyyy first), then use the date, otherwise get the cypress date
                    DateTime dt;
                    // The exact invariant M/d/yyyy form, which the getter produces, is tried
                    // first. Only if it fails does the culture-dependent TryParse get a chance.
                    if(DateTime.TryParseExact(value, "M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt) || DateTime.TryParse(value, out dt))
                    {
                        ((DateTimePickerExt2)InnerControl).Value = dt;
                    }
                    else
                    {
                        double cypValue = System.Convert.ToDouble(value, System.Threading.Thread.CurrentThread.CurrentCulture);
                        if(cypValue == 0.0)
                            ((DateTimePickerExt2)InnerControl).IsNullDate = true;
                        else
                        {
                            ((DateTimePickerExt2)InnerControl).Value = CypressTypeConverter.GetDateFromCypressDate(cypValue);

                            _ValueSet = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region CypressValue
        [Description("Specifies the index value.")]
        [Category("Data")]
        public override object CypressValue
        {
            get
            {
                if(((DateTimePickerExt2)InnerControl).IsNullDate)
                {
                    // A boxed zero, matching the setter, which also treats 0 as a null date, so
                    // the numeric form round-trips.
                    return (double)0;
                }
                else
                {
                    return CypressTypeConverter.GetCypressDate(((DateTimePickerExt2)InnerControl).Value.Date);
                }
            }
       }

        #endregion CypressValue

        #region Methods

        #region CustomizeDateProperties
        private void CustomizeDateProperties(DateTimePickerExt2 ctlDT)
        {
            ctlDT.Name = this.IndexRef.Id;

            // For a picker from the pool, CreateControl has already cleared IsNullDate, so the
            // else branch sets today unless the picker itself reports a null date.
            if(_ValueSet)
            {
                ctlDT.Calendar.Value = ((DateTimePickerExt2)InnerControl).Value;
            }
            else
            {
                //If the document is new, the value of the control varies
                //based upon the Value format property - e.g. need to manually
                //set the value for new documents with no format property.
                if(!(ctlDT.IsNullDate))
                    ctlDT.Calendar.Value = DateTime.Today;
            }

        }
        #endregion CustomizeDateProperties

        #region OnPopup_Closed
        /// <summary>
        /// Wait for the calendar to close before refreshing
        /// </summary>
        private void OnPopup_Closed(object sender, PopupClosedEventArgs e)
        {
            // Fixes redundant RecomputeIF calls that were causing an wait cursor
            // to stay on the screen.
            CommonUIFunctions.RefreshControls(InnerControl.Parent.Controls);
        }
        #endregion OnPopup_Closed

        #endregion Methods

        #region Events

        #region RegisterEvents
        void RegisterEvents(DateTimePickerExt2 ctlDT)
        {
            ctlDT.PopupClosed += new PopupClosedEventHandler(OnPopup_Closed);
            // Every change to the picker's value goes to the base handler that marks the active
            // document dirty.
            ctlDT.ValueChanged += new EventHandler(OnSetActiveDocumentDirty);
        }
        #endregion RegisterEvents

        #region UnregisterEvents
        void UnregisterEvents(DateTimePickerExt2 ctlDT)
        {
            if (ctlDT != null)
            {
                // Removing through a new delegate still detaches the handler, because delegates
                // compare equal by target and method.
                ctlDT.PopupClosed -= new PopupClosedEventHandler(OnPopup_Closed);
                ctlDT.ValueChanged -= new EventHandler(OnSetActiveDocumentDirty); 
            }
        }
        #endregion UnregisterEvents

        #endregion Events
        
        #region private helper methods

        static private DateTimePickerExt2 CreateControl()
        {
            // A pooled picker may have been left disabled or null by its last owner, so both are
            // reset before reuse.
            if (ControlStack.Count > 0)
            {
                DateTimePickerExt2 ctrl = (DateTimePickerExt2)ControlStack.Pop();
                ctrl.Enabled = true;
                ctrl.IsNullDate = false;
                return ctrl;
            }
            else
            {
                return new DateTimePickerExt2();
            }
        }

        #endregion

        #region IDisposable Members

        override protected void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Handlers are removed before the picker goes back to the pool, so that it
                    // never calls into this disposed instance once another control reuses it.
                    UnregisterEvents((DateTimePickerExt2)(this.InnerControl));
                    UnregisterEvents2();
                    if (ControlToolTip != null)
                    {
                        ControlToolTip.RemoveAll();
                        ControlToolTip.Dispose();
                    }

                    ControlStack.Push(InnerControl);
                    InnerControl = null;
                }
            }
            finally
            {
                // Runs in finally so that base cleanup still happens if unhooking or disposing the
                // tooltip throws.
                base.Dispose(disposing);
            }
        }

        #endregion
	}
}
