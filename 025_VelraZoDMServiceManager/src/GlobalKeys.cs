namespace VelraZo.DMServiceManager
{
	/// <summary>
	/// GlobalKeys, deprecated...  These keys and properties should be implemented
	/// with concrete dependancies within their immediate context. There is a difference
	/// between logically deviding code within an application and globalizing dependancies
	/// within a black box framework.
	/// GlobalKeys are only applicable within an SDK/Framework that uses the Service Manager
	/// as a decoupled middle wear for black box objects that need to communcate globally, outside
	/// the domain of the application.
	/// </summary>
	public sealed class GlobalKeys 
    {
        /// <summary>
        /// Each value is a key into the shared state or message board, so renaming a string breaks
        /// lookups by other components that use the literal.
        /// </summary>
        public const string RMConnection = "RMConnection";
        public const string SMMessageBoard = "SMMessageBoard";
        public const string NewNamedFile = "NewNamedFile";
        public const string HistoryNamedFile= "HistoryNamedFile";
        public const string DataFolderId = "DataFolderID";
        public const string DocManager = "DocumentManager";
    }
}
