/*
 * Sets up a Syncfusion date picker with a fixed look and behaviour. The constructor calls
 * SetProperties once. That method sets the picker's own colours, size, format, date range and
 * null-date handling. It also styles the drop-down calendar with Tahoma fonts, header colours and
 * localized Today and None buttons, so each new instance starts from the same settings.
 */
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Adds no public members, so everything beyond these preset values comes from
    /// DateTimePickerAdv.
    /// </summary>
    public class DateTimePickerExt2 : Syncfusion.Windows.Forms.Tools.DateTimePickerAdv
    {
        #region Constructor

        public DateTimePickerExt2()
        {
            // Runs during construction, so any property assigned to an instance afterwards
            // replaces the value set here.
            SetProperties();
        }

        #endregion


        #region Properties

        /// <summary>
        /// sets the properties of the DateTimePicker
        /// </summary>
        private void SetProperties()
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderColor = System.Drawing.Color.Black;
            this.UseCurrentCulture = true;
            this.Calendar.AllowMultipleSelection = false;
            // Copies the picker's Culture into the calendar so both show dates the same way; it
            // reads the value as it stands after the line above.
            this.Calendar.Culture = this.Culture;
            this.Calendar.DayNamesFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Calendar.DaysFont = new System.Drawing.Font("Tahoma", 7F);
            Syncfusion.Drawing.BrushInfo dayHeadColor = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.FromArgb(212, 220, 238));
            this.Calendar.DaysHeaderInterior = dayHeadColor;
            this.Calendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Calendar.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Calendar.HeadForeColor = System.Drawing.SystemColors.ControlText;
            // This range matches the picker's own MaxValue and MinValue set further down; keep
            // both pairs equal when changing either, so the calendar and the text box cover the
            // same dates.
            this.Calendar.MaxValue = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.Calendar.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.Calendar.Name = "monthCalendar";
            this.Calendar.ScrollButtonSize = new System.Drawing.Size(15, 15);
            this.Calendar.Size = new System.Drawing.Size(266, 174);
            this.Calendar.SizeToFit = true;
            this.Calendar.TabIndex = 0;
            // The None and Today buttons share the calendar's 266-pixel width: None takes 72
            // pixels docked right from x = 194, and Today fills the remaining 194.
            this.Calendar.NoneButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.Calendar.NoneButton.Location = new System.Drawing.Point(194, 0);
            this.Calendar.NoneButton.Name = "nullButton";
            this.Calendar.NoneButton.Size = new System.Drawing.Size(72, 20);
            this.Calendar.NoneButton.TabIndex = 1;
            this.Calendar.NoneButton.Text = VelraZo.DMPresentation.Resources.DMResources.dtNone;
            this.Calendar.TodayButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Calendar.TodayButton.Name = "todayButton";
            this.Calendar.TodayButton.Size = new System.Drawing.Size(194, 20);
            this.Calendar.TodayButton.TabIndex = 0;
            this.Calendar.TodayButton.Text = VelraZo.DMPresentation.Resources.DMResources.dtToday;
            this.CalendarFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.CalendarForeColor = System.Drawing.SystemColors.ControlText;
            this.CalendarMonthBackground = System.Drawing.SystemColors.Window;
            this.CalendarSize = new System.Drawing.Size(176, 176);
            this.CalendarTitleBackColor = System.Drawing.Color.FromArgb(156, 173, 214);
            this.CalendarTitleForeColor = System.Drawing.SystemColors.ControlText;
            this.CalendarTrailingForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.CustomDrop = false;
            // With CustomFormat empty and Format set to Short, the text follows the culture's
            // short date pattern.
            this.CustomFormat = "";
            this.CustomPopupWindow = null;
            this.DigitYear = 2000;
            this.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
            // With null dates enabled, an empty value displays NullString, a single space, so the
            // box looks blank instead of showing a date.
            this.EnableNullDate = true;
            this.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.Location = new System.Drawing.Point(88, 120);
            this.MaxValue = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.MonthImageList = null;
            this.NullModeKeyReset = Syncfusion.Windows.Forms.Tools.NullModeKeyReset.None;
            this.NullString = " ";
            this.ShowCheckBox = false;
            this.Size = new System.Drawing.Size(88, 20);
            this.TabForwarding = true;
            this.TabLeave = true;
            this.TabStop = true;

	    }
        
        
        #endregion

    }
}
