namespace VelraZo.DMCommon
{
  /// <summary>
  /// Enumeration of the data types supported by the server to manage DMIndex values
  /// </summary>
  public enum DVIndexType
  {
    None = 0,
    Text = 1,
    Numeric = 2,
    // The names 039 uses: the vault's own (built-in) index and a user-defined one.
    IndexingSoftware = None,
    UserDefinedFields = Text
  }
}
