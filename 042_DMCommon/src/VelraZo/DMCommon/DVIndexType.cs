namespace VelraZo.DMCommon
{
  /// <summary>
  /// Enumeration of the data types supported by the server to manage DMIndex values
  /// </summary>
  public enum DVIndexType
  {
    None = 0,
    Text = 1,
    Numeric = 2
  }
}
