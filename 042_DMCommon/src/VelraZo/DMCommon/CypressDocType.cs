namespace VelraZo.DMCommon
{
  /// <summary>
  /// The numbers are explicit, so reordering the members keeps each value.
  /// </summary>
  public enum CypressDocType
  {
    Document = 0,
    Batch = 1,
    Both = 2
  }
}
