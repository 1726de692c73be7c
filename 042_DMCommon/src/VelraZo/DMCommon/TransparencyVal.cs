namespace VelraZo.DMCommon
{
  /// <summary>
  /// Defines IconSizes for Types
  /// </summary>
  public enum IconSizes
  {
    SixteenX = 0,
    ThirtyTwoX = 1,
  }

  /// <summary>
  /// Defines the Transparency Vals for a Stamp Object
  /// </summary>
  public enum TransparencyVals
  {
    Opaque = 0,
    Transparent = 1
  }
}
