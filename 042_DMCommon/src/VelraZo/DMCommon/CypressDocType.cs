namespace VelraZo.DMCommon
{
  /// <summary>
  /// The numbers are explicit, so reordering the members keeps each value.
  /// </summary>
  public enum CypressDocType
  {
    Document = 0,
    Batch = 1,
    Both = 2,
    /// A document as DM files it in the vault (the server's name for Document).
    DMDocument = Document,
    // the names the DM screens (049) use
    DOCUMENT = Document, BATCH = Batch, Any = Both
  }
}
