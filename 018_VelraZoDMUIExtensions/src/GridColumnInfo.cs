/*
 * Holds one grid column definition: its header text, the data column it maps to, whether it is
 * shown by default, and whether it gets a total. DistributionDetailDialog turns each definition
 * into a bound column, hides it when IsDefault is false, and totals it when AddTotal is set.
 */
namespace VelraZo.DMUIExtensions
{
  public class GridColumnInfo
  {
    private string _headerText;
    private string _mappingName;
    private bool _isDefault;
    private bool _addTotal;

    public string HeaderText
    {
      get { return _headerText; }
      set { _headerText = value; }
    }

    public string MappingName
    {
      get { return _mappingName; }
      set { _mappingName = value; }
    }

    public bool IsDefault
    {
      get { return _isDefault; }
      set { _isDefault = value; }
    }

    public bool AddTotal
    {
      get { return _addTotal; }
      set { _addTotal = value; }
    }

    public GridColumnInfo(string header, string mapping, bool isDefault, bool addTotal)
    {
      _headerText = header;
      _mappingName = mapping;
      _isDefault = isDefault;
      _addTotal = addTotal;
    }
  }
}
