// Stand-in for the grid suite's editors and panels (Syncfusion.Windows.Forms.ButtonAdv; Tools: DateTimePickerAdv,
// MonthCalendarAdv, GradientPanel): built on the plain WinForms DateTimePicker, Button and Panel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms
{
    public enum ButtonAppearance { Classic, Office2003, Office2007, Metro }

    public class ButtonAdv : Button
    {
        /// <summary>
        /// Appearance and UseVisualStyle are only stored, so the button draws as a plain WinForms
        /// Button, unlike the suite's ButtonAdv, which paints in the chosen style.
        /// </summary>
        public ButtonAppearance Appearance { get; set; }
        public bool UseVisualStyle { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Accessibility
{
    /// <summary>Accessible-object helper of the suite's controls (only the namespace is imported by callers).</summary>
    public static class AccessibilityHelper
    {
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>Panel with a gradient background and a coloured border.</summary>
    public class GradientPanel : Panel
    {
        private BrushInfo _background;
        public GradientPanel() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }
        public BrushInfo BackgroundColor { get { return _background; } set { _background = value; Invalidate(); } }
        /// <summary>
        /// Border3DStyle and BorderColor are only stored in this stub, and no border is drawn,
        /// unlike the suite's GradientPanel.
        /// </summary>
        public Border3DStyle Border3DStyle { get; set; }
        public Color BorderColor { get; set; }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (_background == null) base.OnPaintBackground(e); else _background.Fill(e.Graphics, ClientRectangle);
        }
    }

    /// <summary>The calendar settings of a DateTimePickerAdv (the drop-down itself is the plain picker's).</summary>
    public class MonthCalendarAdv : Control
    {
        public MonthCalendarAdv()
        {
            NoneButton = new ButtonAdv();
            TodayButton = new ButtonAdv();
        }
        public bool AllowMultipleSelection { get; set; }
        public CultureInfo Culture { get; set; }
        public Font DayNamesFont { get; set; }
        public Font DaysFont { get; set; }
        public BrushInfo DaysHeaderInterior { get; set; }
        public Color HeadForeColor { get; set; }
        public DateTime MaxValue { get; set; } = DateTimePicker.MaximumDateTime;
        public DateTime MinValue { get; set; } = DateTimePicker.MinimumDateTime;
        public Size ScrollButtonSize { get; set; }
        public bool SizeToFit { get; set; }
        public DateTime Value { get; set; } = DateTime.Today;
        public ButtonAdv NoneButton { get; private set; }
        public ButtonAdv TodayButton { get; private set; }
    }

    /// <summary>Date picker with a null date (shown as NullString) over the plain DateTimePicker.</summary>
    public class DateTimePickerAdv : UserControl
    {
        private readonly DateTimePicker _picker = new DateTimePicker { Dock = DockStyle.Fill };
        private bool _isNullDate;
        private string _nullString = "";

        public DateTimePickerAdv()
        {
            Calendar = new MonthCalendarAdv();
            Controls.Add(_picker);
            _picker.ValueChanged += delegate { if (!_updating) { IsNullDate = false; OnValueChanged(EventArgs.Empty); } };
            _picker.CloseUp += delegate
            {
                Calendar.Value = _picker.Value;
                // PopupClosed always reports Done here, even when the drop-down was dismissed
                // without a choice.
                if (PopupClosed != null) PopupClosed(this, new PopupClosedEventArgs(PopupCloseType.Done));
            };
            _picker.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (EnableNullDate && ((e.KeyCode == Keys.Delete && NullModeKeyReset == NullModeKeyReset.Delete) || (e.KeyCode == Keys.Back && NullModeKeyReset == NullModeKeyReset.Back)))
                { IsNullDate = true; e.Handled = true; }
            };
        }

        private bool _updating;

        public MonthCalendarAdv Calendar { get; private set; }
        public event EventHandler ValueChanged;
        public event PopupClosedEventHandler PopupClosed;

        public DateTime Value
        {
            get { return _picker.Value; }
            set { _picker.Value = value; }
        }

        /// <summary>True while no date is chosen; the box then shows NullString.</summary>
        public bool IsNullDate
        {
            get { return _isNullDate; }
            set
            {
                if (_isNullDate == value) return;
                _isNullDate = value;
                _updating = true;
                _picker.Format = value ? DateTimePickerFormat.Custom : Format;
                _picker.CustomFormat = value ? "'" + _nullString + "'" : CustomFormat;
                _updating = false;
                OnValueChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnValueChanged(EventArgs e) { if (ValueChanged != null) ValueChanged(this, e); }

        public bool EnableNullDate { get; set; }
        public string NullString { get { return _nullString; } set { _nullString = value ?? ""; } }
        public NullModeKeyReset NullModeKeyReset { get; set; }
        /// <summary>
        /// Culture, UseCurrentCulture, CalendarSize, BorderColor, CustomDrop, CustomPopupWindow,
        /// DigitYear, MonthImageList, TabForwarding and TabLeave have no matching member on the
        /// plain picker, so they are only stored and change nothing.
        /// </summary>
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public bool UseCurrentCulture { get; set; }
        public DateTimePickerFormat Format { get { return _format; } set { _format = value; if (!_isNullDate) _picker.Format = value; } }
        private DateTimePickerFormat _format = DateTimePickerFormat.Long;
        public string CustomFormat { get { return _customFormat; } set { _customFormat = value; if (!_isNullDate) _picker.CustomFormat = value; } }
        private string _customFormat;
        public DateTime MaxValue { get { return _picker.MaxDate; } set { _picker.MaxDate = value > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : value; } }
        public DateTime MinValue { get { return _picker.MinDate; } set { _picker.MinDate = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value; } }
        public bool ShowCheckBox { get { return _picker.ShowCheckBox; } set { _picker.ShowCheckBox = value; } }
        public LeftRightAlignment DropDownAlign { get { return _picker.DropDownAlign; } set { _picker.DropDownAlign = value; } }
        public Font CalendarFont { get { return _picker.CalendarFont; } set { _picker.CalendarFont = value; } }
        public Color CalendarForeColor { get { return _picker.CalendarForeColor; } set { _picker.CalendarForeColor = value; } }
        public Color CalendarMonthBackground { get { return _picker.CalendarMonthBackground; } set { _picker.CalendarMonthBackground = value; } }
        public Color CalendarTitleBackColor { get { return _picker.CalendarTitleBackColor; } set { _picker.CalendarTitleBackColor = value; } }
        public Color CalendarTitleForeColor { get { return _picker.CalendarTitleForeColor; } set { _picker.CalendarTitleForeColor = value; } }
        public Color CalendarTrailingForeColor { get { return _picker.CalendarTrailingForeColor; } set { _picker.CalendarTrailingForeColor = value; } }
        public Size CalendarSize { get; set; }
        public Color BorderColor { get; set; }
        public bool CustomDrop { get; set; }
        public Control CustomPopupWindow { get; set; }
        public int DigitYear { get; set; }
        public ImageList MonthImageList { get; set; }
        public bool TabForwarding { get; set; }
        public bool TabLeave { get; set; }
    }
}
