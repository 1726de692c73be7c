namespace VelraZo.DMCommon
{
  /// <summary>
  /// Defines the Active Vals for a Stamp Object
  /// </summary>
  public enum StampActiveVals
  {
    Inactive = 0,
    Active = 1
  }
}
