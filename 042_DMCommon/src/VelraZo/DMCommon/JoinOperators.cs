namespace VelraZo.DMCommon
{
  /// <summary>
  /// Defines Logical JoinOperators which are maintained as part of DocuVault's updated 
  /// XML configuration file
  /// </summary>
  public enum JoinOperators
  {
    None,
    And,
    Or,
    JOIN_NONE = None, JOIN_OR = Or // the names 050 uses
  }
}
