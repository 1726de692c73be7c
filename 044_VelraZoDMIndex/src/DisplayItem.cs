using System;

namespace VelraZo.DMIndex
{
  /// <summary>
  /// One entry of an index's pick list: the text shown and the value saved.
  /// </summary>
  public class DisplayItem : IComparable
  {
    private readonly string _display;
    private readonly string _value;

    /// <summary>
    /// An entry whose saved value is its text.
    /// </summary>
    public DisplayItem(string display) : this(display, display) { }

    public DisplayItem(string display, string value)
    {
      _display = display;
      _value = value;
    }

    public string Display
    {
      get { return _display; }
    }

    public string Value
    {
      get { return _value; }
    }

    /// <summary>
    /// List controls show the entry by this text.
    /// </summary>
    public override string ToString()
    {
      return _display;
    }

    /// <summary>
    /// Pick lists sort by the text shown.
    /// </summary>
    public int CompareTo(object obj)
    {
      return string.Compare(_display, ((DisplayItem)obj).Display, StringComparison.CurrentCulture);
    }
  }
}
