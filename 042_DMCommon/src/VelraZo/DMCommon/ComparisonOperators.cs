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
    DoesNotContain = 10,
    // The same operators under the names 050 uses (search conditions and the filter engine);
    // the filter engine's numeric GREATERTHAN/LESSTHAN compare dates (day numbers).
    IsGreaterThanOrEqual = IsGreaterThanOrEqualTo, IsLessThanOrEqual = IsLessThanOrEqualTo,
    ContainsComparison = Contains, DoesNotContainComparison = DoesNotContain,
    COMPARE_EQ = Is, COMPARE_NE = IsNot, COMPARE_GT = IsGreaterThan, COMPARE_GE = IsGreaterThanOrEqualTo,
    COMPARE_LT = IsLessThan, COMPARE_LE = IsLessThanOrEqualTo, COMPARE_GREATERTHAN = IsAfter, COMPARE_LESSTHAN = IsBefore,
    // the names the query providers (010...029) use
    Equal = Is, EqualTo = Is, EqualTerm = Is, EQUAL = Is, Equals = Is,
    // the names the DM screens (049) use; DMSearch is the text search of the default condition
    NotEqual = IsNot, GreaterThan = IsGreaterThan, GreaterThanOrEqual = IsGreaterThanOrEqualTo, LessThan = IsLessThan,
    LessThanOrEqual = IsLessThanOrEqualTo, Before = IsBefore, After = IsAfter, NotContains = DoesNotContain, DMSearch = Contains
  }
}
