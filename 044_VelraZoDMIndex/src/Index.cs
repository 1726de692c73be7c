using System;
using System.Xml;

namespace VelraZo.DMIndex
{
  /// <summary>
  /// A document index defined in the settings' IndexDefinitions section:
  /// &lt;Index IndexID=".."&gt;&lt;DisplaySpecification Type=".."&gt;..&lt;/DisplaySpecification&gt;
  /// [&lt;CustomDisplaySpecification Name=".." Type=".."&gt;]&lt;/Index&gt;. Its display type is the
  /// IndexDisplayType named by the Type attribute.
  /// </summary>
  public class Index
  {
    /// <summary>
    /// The kinds of control an index is shown and edited with; the names are those the settings
    /// and the screens use.
    /// </summary>
    public enum IndexDisplayType
    {
      NullDisplayType,
      None,
      Hide,
      Text,
      TextBox,
      MaskedTextBox,
      MultilineField,
      Alphanumeric,
      Number,
      NumericField,
      Integer,
      Decimal,
      FloatingPoint,
      Date,
      DateTime = Date, // one date type under both names its callers use
      DATEPICKER,
      Boolean,
      CheckBox,
      ComboBox,
      SubTypeComboBox,
      ComboList,
      SelectList,
      SimpleList = SelectList, // one pick-list type under the names its callers use
      NonForeign = SelectList,
      ComplexList,
      PredefinedList,
      DataList,
      Data,
      DataNoEdit,
      DataCombo,
      DataComboNoEdit,
      ProfileStamp,
      ForeignWindow,
      FREEFORM,
      EXISTING_VALUES_COMBO,
      single,
      multiple
    }

    private readonly string _id;
    private readonly XmlNode _indexXml;
    private readonly CustomDisplaySpecification _customDisplaySpecification = new CustomDisplaySpecification();
    private IndexDisplayType _displayType = IndexDisplayType.NullDisplayType;
    private string _description = string.Empty;
    private int _length;
    private bool _hasUserPermission = true;
    private bool _readOnlyAfterReceivedStamped;
    private bool _readOnlyAfterReviewedStamped;
    private bool _readOnlyAfterApprovedStamped;
    private bool _isCustom;
    private bool _isHidden;
    private bool _hideInQuery;
    private bool _hideInCoding;
    private bool _hideInMaintenance;
    private bool _inDVUse;
    private bool _deleteIndex;
    private string _overrideDocType = string.Empty;
    private int _overrideLength;
    private readonly DisplayItemCollection _selectList = new DisplayItemCollection();
    private readonly ColumnMap _columnMap = new ColumnMap();
    private string _displayMember = string.Empty;
    private string _valueMember = string.Empty;
    private bool _noCache;

    public Index(string id) : this(id, null) { }

    public Index(string id, XmlNode indexXml)
    {
      _id = id;
      _indexXml = indexXml;
    }

    public string Id
    {
      get { return _id; }
    }

    /// <summary>
    /// The Index element this index was read from (null for one made in code).
    /// </summary>
    public XmlNode IndexXml
    {
      get { return _indexXml; }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    /// <summary>
    /// The description shown where no document type is chosen: the index's own.
    /// </summary>
    public string DescriptionForUnspecifiedDocType
    {
      get { return _description; }
    }

    public int Length
    {
      get { return _length; }
      set { _length = value; }
    }

    public IndexDisplayType DisplayType
    {
      get { return _displayType; }
    }

    /// <summary>
    /// The value the document vault stores for text written in culture: numbers as doubles, dates as
    /// OLE automation dates, check boxes as 1/0, anything else (and an empty text) as the text.
    /// </summary>
    public object ParseToCypressValue(string value, System.Globalization.CultureInfo culture)
    {
      if (string.IsNullOrEmpty(value))
        return string.Empty;
      switch (_displayType)
      {
        case IndexDisplayType.Number: case IndexDisplayType.NumericField: case IndexDisplayType.Integer:
        case IndexDisplayType.Decimal: case IndexDisplayType.FloatingPoint:
          return double.Parse(value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, culture);
        case IndexDisplayType.Date: case IndexDisplayType.DATEPICKER:
          return DateTime.Parse(value, culture).ToOADate();
        case IndexDisplayType.Boolean: case IndexDisplayType.CheckBox:
          bool flag;
          return bool.TryParse(value, out flag) ? (flag ? 1 : 0) : (double.Parse(value, culture) != 0 ? 1 : 0);
        default:
          return value;
      }
    }

    /// <summary>
    /// The Type attribute of the display specification: the name of an IndexDisplayType.
    /// </summary>
    public string DisplayTypeDescription
    {
      get { return _displayType.ToString(); }
      set { _displayType = ParseDisplayType(value); }
    }

    public CustomDisplaySpecification CustomDisplaySpecification
    {
      get { return _customDisplaySpecification; }
    }

    /// <summary>
    /// Whether the current user may edit the index; true unless set otherwise.
    /// </summary>
    public bool HasUserPermission
    {
      get { return _hasUserPermission; }
      set { _hasUserPermission = value; }
    }

    public bool ReadOnlyAfterReceivedStamped
    {
      get { return _readOnlyAfterReceivedStamped; }
    }

    public bool ReadOnlyAfterReviewedStamped
    {
      get { return _readOnlyAfterReviewedStamped; }
    }

    public bool ReadOnlyAfterApprovedStamped
    {
      get { return _readOnlyAfterApprovedStamped; }
    }

    public void SetReadOnlyAfterReceivedStamped(bool readOnly)
    {
      _readOnlyAfterReceivedStamped = readOnly;
    }

    public void SetReadOnlyAfterReviewedStamped(bool readOnly)
    {
      _readOnlyAfterReviewedStamped = readOnly;
    }

    public void SetReadOnlyAfterApprovedStamped(bool readOnly)
    {
      _readOnlyAfterApprovedStamped = readOnly;
    }

    /// <summary>
    /// A custom index (defined by the user, written back to the settings); the others are built in.
    /// </summary>
    public bool IsCustom
    {
      get { return _isCustom; }
    }

    public void SetCustom(bool isCustom)
    {
      _isCustom = isCustom;
    }

    /// <summary>
    /// The settings' IsHidden flag: hidden everywhere.
    /// </summary>
    public bool IsHidden
    {
      get { return _isHidden; }
    }

    public void SetHidden(bool isHidden)
    {
      _isHidden = isHidden;
    }

    public bool HideInQuery
    {
      get { return _hideInQuery; }
    }

    public void SetHideInQuery(bool hide)
    {
      _hideInQuery = hide;
    }

    public bool HideInCoding
    {
      get { return _hideInCoding; }
    }

    public void SetHideInCoding(bool hide)
    {
      _hideInCoding = hide;
    }

    public bool HideInMaintenance
    {
      get { return _hideInMaintenance; }
    }

    public void SetHideInMaintenance(bool hide)
    {
      _hideInMaintenance = hide;
    }

    /// <summary>
    /// Whether the document vault already holds values of this (custom) index.
    /// </summary>
    public bool InDVUse
    {
      get { return _inDVUse; }
      set { _inDVUse = value; }
    }

    /// <summary>
    /// Marks the index for removal from the settings on the next save.
    /// </summary>
    public bool DeleteIndex
    {
      get { return _deleteIndex; }
      set { _deleteIndex = value; }
    }

    /// <summary>
    /// The document type whose length (OverrideLength) replaces this index's length.
    /// </summary>
    public string OverrideDocType
    {
      get { return _overrideDocType; }
      set { _overrideDocType = value; }
    }

    public int OverrideLength
    {
      get { return _overrideLength; }
      set { _overrideLength = value; }
    }

    /// <summary>
    /// The items of a simple or complex list index.
    /// </summary>
    public DisplayItemCollection SelectList
    {
      get { return _selectList; }
    }

    public void AddListItem(DisplayItem item)
    {
      _selectList.Add(item);
    }

    /// <summary>
    /// Data list indexes: the member shown, the member saved, their column map and whether the
    /// list may be cached.
    /// </summary>
    public ColumnMap ColumnMap
    {
      get { return _columnMap; }
    }

    public string DisplayMember
    {
      get { return _displayMember; }
    }

    public void SetDisplayMember(string displayMember)
    {
      _displayMember = displayMember;
    }

    public string ValueMember
    {
      get { return _valueMember; }
    }

    public void SetValueMember(string valueMember)
    {
      _valueMember = valueMember;
    }

    public bool NoCache
    {
      get { return _noCache; }
    }

    public void SetNoCache(bool noCache)
    {
      _noCache = noCache;
    }

    internal static IndexDisplayType ParseDisplayType(string typeName)
    {
      return (IndexDisplayType)Enum.Parse(typeof(IndexDisplayType), typeName, false);
    }
  }

  /// <summary>
  /// The display an accounting application gives a custom index: its name, type, description
  /// and length; empty until read from the settings.
  /// </summary>
  public class CustomDisplaySpecification
  {
    private string _name = string.Empty;
    private Index.IndexDisplayType _displayType = Index.IndexDisplayType.NullDisplayType;
    private string _description = string.Empty;
    private int _length;

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public Index.IndexDisplayType DisplayType
    {
      get { return _displayType; }
    }

    public string DisplayTypeDescription
    {
      get { return _displayType.ToString(); }
      set { _displayType = Index.ParseDisplayType(value); }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    public int Length
    {
      get { return _length; }
      set { _length = value; }
    }
  }
}
