namespace VelraZo.DMCommon
{
  /// <summary>
  /// Defines Comparison Operators which are maintained as part of DocuVault's updated XML configuration file
  /// </summary>
  public enum ComparisonOperators
  {
    None = 0,
    Is = 1,
    IsNot = 2,
    IsGreaterThan = 3,
    IsGreaterThanOrEqualTo = 4,
    IsLessThan = 5,
    IsLessThanOrEqualTo = 6,
    IsBefore = 7,
    IsAfter = 8,
    Contains = 9,
    DoesNotContain = 10
  }
}
