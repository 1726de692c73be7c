// Stand-in for the grid suite's cell styles and grid enums (Syncfusion.Windows.Forms.Grid): plain property bags.
using System;
using System.Collections;
using System.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Styles;

namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridHorizontalAlignment { Left, Center, Right }
    public enum GridVerticalAlignment { Top, Middle, Bottom }
    public enum GridBorderStyle { None, Standard, Solid, Dotted, Dashed }
    public enum GridShowCurrentCellBorder { AlwaysVisible, HideAlways, GrayWhenLostFocus, HideFocusIfNotInControl, Focus, WhenGridActive }
    public enum GridSortBehavior { None, SingleClick, DoubleClick }
    public enum GridCellActivateAction { None, SetCurrent, SelectAll, DblClickOnCell, ClickOnCell, PositionCaret }
    public enum GridDropDownStyle { Editable, Exclusive, AutoComplete }

    [Flags]
    public enum GridSelectionFlags
    {
        None = 0, Row = 1, Column = 2, Table = 4, Cell = 8, Multiple = 16, Shift = 32, Keyboard = 64, AlphaBlend = 128, MixRangeType = 256,
        Any = Row | Column | Table | Cell | Multiple | Shift | Keyboard | AlphaBlend
    }

    public class GridBorder
    {
        public GridBorder() : this(GridBorderStyle.Standard) { }
        public GridBorder(GridBorderStyle style) { Style = style; Color = SystemColors.ControlDark; }
        public GridBorder(GridBorderStyle style, Color color) { Style = style; Color = color; }
        public GridBorderStyle Style { get; private set; }
        public Color Color { get; private set; }
    }

    public class GridBordersInfo
    {
        public GridBorder Top { get; set; }
        public GridBorder Bottom { get; set; }
        public GridBorder Left { get; set; }
        public GridBorder Right { get; set; }
        public GridBorder All { set { Top = Bottom = Left = Right = value; } }
    }

    public class GridFontInfo
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public string Facename { get; set; }
        public float Size { get; set; }
    }

    public class GridCheckBoxCellInfo
    {
        public string CheckedValue { get; set; }
        public string UncheckedValue { get; set; }
    }

    /// <summary>Style of a cell, column or base style; unset values read as null/defaults.</summary>
    public class GridStyleInfo
    {
        private GridFontInfo _font;
        private GridBordersInfo _borders;
        private GridCheckBoxCellInfo _checkBoxOptions;

        public object CellValue { get; set; }
        public Type CellValueType { get; set; }
        public string Format { get; set; }
        public string BaseStyle { get; set; }
        public string CellType { get; set; }
        public bool Enabled { get; set; } = true;
        public bool ReadOnly { get; set; }
        public string Description { get; set; }
        public string CellTipText { get; set; }
        public object Tag { get; set; }
        public GridHorizontalAlignment HorizontalAlignment { get; set; }
        public GridVerticalAlignment VerticalAlignment { get; set; }
        public BrushInfo Interior { get; set; }
        public Color BackColor { get { return Interior == null ? Color.Empty : Interior.BackColor; } set { Interior = new BrushInfo(value); } }
        public Color TextColor { get; set; }
        public bool WrapText { get; set; } = true;
        public StringTrimming Trimming { get; set; }
        public bool Clickable { get; set; } = true;
        public bool AutoSize { get; set; }
        public int MaxLength { get; set; }
        public GridCellAppearance CellAppearance { get; set; }
        public GridTextAlign TextAlign { get; set; }
        public GridShowButtons ShowButtons { get; set; }
        public System.Drawing.Text.HotkeyPrefix HotkeyPrefix { get; set; }
        public GridDropDownStyle DropDownStyle { get; set; }
        public System.Collections.Specialized.StringCollection ChoiceList { get; set; }
        public System.Windows.Forms.CharacterCasing CharacterCasing { get; set; }
        public GridFontInfo Font { get { return _font ?? (_font = new GridFontInfo()); } }
        public GridBordersInfo Borders { get { return _borders ?? (_borders = new GridBordersInfo()); } }
        public GridCheckBoxCellInfo CheckBoxOptions { get { return _checkBoxOptions ?? (_checkBoxOptions = new GridCheckBoxCellInfo()); } }

        /// <summary>The cell value as text, formatted with <see cref="Format"/> when it is formattable.</summary>
        public string Text
        {
            get
            {
                if (CellValue == null || CellValue is DBNull) return "";
                IFormattable f = CellValue as IFormattable;
                return (f != null && !string.IsNullOrEmpty(Format)) ? f.ToString(Format, null) : CellValue.ToString();
            }
            set { CellValue = value; }
        }

        /// <summary>Applies another style: Override copies its set values over these, ApplyNew only fills unset ones.</summary>
        public void ModifyStyle(GridStyleInfo other, StyleModifyType type)
        {
            if (other == null) return;
            if (type != StyleModifyType.Override) { ModifyStyle(other); return; }
            // The Override branch copies only Format, CellValueType, Interior, TextColor,
            // alignment and Bold here, and it copies HorizontalAlignment even when the other style
            // left it unset. The suite's ModifyStyle applies every property set on the other
            // style.
            if (other.Format != null) Format = other.Format;
            if (other.CellValueType != null) CellValueType = other.CellValueType;
            if (other.Interior != null) Interior = other.Interior;
            if (!other.TextColor.IsEmpty) TextColor = other.TextColor;
            HorizontalAlignment = other.HorizontalAlignment;
            if (other._font != null) Font.Bold = other._font.Bold;
        }

        /// <summary>Copies the values set on <paramref name="other"/> that this style leaves unset.</summary>
        public void ModifyStyle(GridStyleInfo other)
        {
            if (other == null) return;
            // This stub fills only the properties listed below, while the suite's ApplyNew covers
            // every style property.
            if (Format == null) Format = other.Format;
            if (CellValueType == null) CellValueType = other.CellValueType;
            if (Interior == null) Interior = other.Interior;
            if (TextColor.IsEmpty) TextColor = other.TextColor;
            if (HorizontalAlignment == GridHorizontalAlignment.Left) HorizontalAlignment = other.HorizontalAlignment;
            if (other._font != null && other._font.Bold) Font.Bold = true;
            if (CellType == null) CellType = other.CellType;
            if (ChoiceList == null) ChoiceList = other.ChoiceList;
            if (MaxLength == 0) MaxLength = other.MaxLength;
            if (CharacterCasing == System.Windows.Forms.CharacterCasing.Normal) CharacterCasing = other.CharacterCasing;
            if (DropDownStyle == GridDropDownStyle.Editable) DropDownStyle = other.DropDownStyle;
            ReadOnly |= other.ReadOnly;
            Enabled &= other.Enabled;
        }
    }

    public class GridBaseStyle
    {
        private readonly GridStyleInfo _style = new GridStyleInfo();
        public GridBaseStyle() { }
        /// <summary>
        /// The system argument is ignored in this stub, while the suite uses it to mark a style as
        /// a system base style.
        /// </summary>
        public GridBaseStyle(string name, bool system) { Name = name; }
        public string Name { get; set; }
        public GridStyleInfo StyleInfo { get { return _style; } }
    }

    public class GridBaseStylesMap : CollectionBase
    {
        public void AddRange(GridBaseStyle[] styles) { foreach (GridBaseStyle s in styles) List.Add(s); }
        public void Add(GridBaseStyle style) { List.Add(style); }
        public GridBaseStyle this[string name]
        {
            get { foreach (GridBaseStyle s in List) if (s.Name == name) return s; return null; }
        }
    }
}
