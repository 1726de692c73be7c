namespace VelraZo.DMCommon
{
  /// <summary>
  /// Defines IconSizes for Types
  /// </summary>
  public enum IconSizes
  {
    SixteenX = 0,
    ThirtyTwoX = 1,
    Large = ThirtyTwoX,
  }

  /// <summary>
  /// Defines the Transparency Vals for a Stamp Object
  /// </summary>
  public enum TransparencyVals
  {
    Opaque = 0,
    Transparent = 1,
    /// The standard level the server stamps documents with.
    StandardLevel = 2
  }
}
