namespace VelraZo.DMCommon
{
  /// <summary>
  /// Describes the Stamp Types identified by DocumentManagement for usage white updating the configuratoin file.  
  /// If this goes somewhere else it is deprecated.
  /// </summary>
  public enum StampTypes
  {
    Received,   /// Tells DocuVault to Stamp with the system supplied date, e.g. "Received: 2/5/2007"
    Coding,     /// Tells DocuVault to Stamp with an Operator/System supplied date as an index (i.e. DMMetaData)
    Reviewed,   /// Tells DocuVault to Stamp with an Operator/System supplied date as an index (i.e. DMMetaData)
    Approved    /// Tells DocuVault to Stamp with an Operator/System supplied date as an index (i.e. DMMetaData)
  }
}
