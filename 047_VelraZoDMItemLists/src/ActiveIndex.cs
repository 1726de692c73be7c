/*
 * ActiveIndex holds the settings one document type gives to one index, together with the Index
 * object that those settings refer to. The constructor copies the settings into fields and then
 * resolves the index id against the supplied IndexList. If that lookup fails, construction stops
 * with an exception, so every instance that exists points at a resolved Index. After construction,
 * most settings can be read and written as plain properties. Description is worked out on each
 * read from the parent index's description and the document type's description.
 */
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMIndex;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// ActiveIndex provides access to index and document type specific information.
	/// 
	/// This class contains an Index object and information about usage and document
	/// type specific settings.  Information about an index and how it should be
	/// presented depends on how it is used in a document type.  This is modeled after the
	/// OLE Document Object's Index object, which includes index object information
	/// and the list of document types that contain an index object.
	/// 
	/// Dirty Flag:
	///  This class does not have a dirty flag.
	///  
	/// Persistence:
	///  ActiveIndex does not directly store any of it's ivars.  Instead, these ivars are
	///  stored by the persistence class for DocumentType.  All of the accessors provided
	///  by this class simply retrieve ivars that have been assigned by the class DocumentType.
	///  
	/// Setup Mode:
	///  Many of these variables have meaning only in the context of updating settings.
	///  For this reason, these variables should be ignored if DocuSetup should become
	///  a consumer class for these methods.
	///  
	///  Setup Mode can only be used to determine if an index is active or not.  No other
	///  properties are relevant and as such should not be checked by a consumer class in
	///  setup mode.
	/// </summary>
	public class ActiveIndex
	{
		#region Constants

		/// <summary>
		/// The default value for the index's "ReadOnlyInSettings" attribute.
		/// </summary>
		public const bool DefaultReadOnlyInSettings = false;

		/// <summary>
		/// The default value for the index's "ReadOnlyInCodingPane" attribute.
		/// </summary>
		public const bool DefaultReadOnlyInCodingPane = false;

		/// <summary>
		/// The default value for the index's "HideInMaintenance" attribute.
		/// </summary>
		public const bool DefaultHideInMaintenance = false;

		/// <summary>
		/// The default value for the index's "HideInQuery" attribute.
		/// </summary>
		public const bool DefaultHideInQuery = false;

		/// <summary>
		/// The default value for the index's "HideInCoding" attribute.
		/// </summary>
		public const bool DefaultHideInCoding = false;

		/// <summary>
		/// The default value for the index's "CustomDisplaySpecification" attribute.
		/// </summary>
		public const string DefaultCustomDisplaySpecification = "";

		/// <summary>
		/// The default value for the index's "FieldName" attribute.
		/// </summary>
		public const string DefaultFieldName = "";

		/// <summary>
		/// The default value for the index's "DBTableName" attribute.
		/// </summary>
		public const string DefaultDBTableName = "";

		#endregion // Constants
		#region Private Members

		/// <summary>
		/// Key used to look up the parent Index in the IndexList; it is fixed once the constructor
		/// runs.
		/// </summary>
		private string _indexId; // id of the index on document type
		/// <summary>
		/// Read by DocumentTypeList.IsIndexActive to decide whether any document type currently
		/// uses an index.
		/// </summary>
		private bool _inUse;
		/// <summary>
		/// Kept only to fill in the [DocType] token when Description is read; it has no public
		/// getter.
		/// </summary>
		private string _docTypeDesc; // Description  of document type - used to create Description member below
		private bool _readOnlyInSettings;
		private bool _readOnlyInCodingPane;
		private bool _hideInMaintenance;
		private bool _hideInQuery;
		private bool _hideInCoding;
		private string _customDisplaySpecification;
		private string _fieldName;
		private string _dbTableName;
		/// <summary>
		/// Set once, by the constructor's lookup in indexList, and never reassigned; every other
		/// index-level value is read through it.
		/// </summary>
		private Index _parentIndex;

		#endregion	// Private Members

		#region Constructors

		/// <summary>
		/// Private ctor to prevent default ctor usage.
		/// </summary>
		private ActiveIndex()
		{
		}

		/// <summary>
		/// Constructs an active index from a document type description and the index settings for that document type.
		/// </summary>
		/// <param name="docTypeDesc">The document type description.</param>
		/// <param name="indexId">The index Id.</param>
		/// <param name="inUse">Determines if this index is in use or not.</param>
		/// <param name="indexList">List of indexes where the index with 'indexId' can be found.</param>
		/// <param name="readOnlyInSettings">Whether the client should display this index Read Only in the Settings dialog.</param>
		/// <param name="readOnlyInCodingPane">Whether the client should display this index Read Only in the Coding Pane.</param>
		/// <param name="hideInMaintenance">Whether the client should display this index in the Maintenance dialogs.</param>
		/// <param name="hideInQuery">Whether the client should display this index in query dialogs.</param>
		/// <param name="hideInCoding">Whether the client should display this index in the document's Coding Pane.</param>
		/// <param name="customDisplaySpecification">Holds the formatting the client should show this index in, if needed.</param>
		/// <param name="fieldName">Name of the field in the Operator Tab of the Document eXtensions, that holds the operator's localized name.</param>
		/// <param name="dbTableName">Holds the database table name when building the dialog box.</param>
		public ActiveIndex(string docTypeDesc, string indexId, bool inUse, IndexList indexList,
			bool readOnlyInSettings, bool readOnlyInCodingPane, bool hideInMaintenance,
			bool hideInQuery, bool hideInCoding, string customDisplaySpecification,
			string fieldName, string dbTableName)
		{
			// Sanity check
			ArgumentValidator.ValidateNonNullReference(indexList, "indexList", "ActiveIndex.ActiveIndex");
			// Every value is stored as passed, with no checks; only indexList goes through
			// ArgumentValidator, so null strings are kept as they are.
			_docTypeDesc = docTypeDesc;
			_indexId = indexId;
			_inUse = inUse;
			_readOnlyInSettings = readOnlyInSettings;
			_readOnlyInCodingPane = readOnlyInCodingPane;
			_hideInMaintenance = hideInMaintenance;
			_hideInQuery= hideInQuery;
			_hideInCoding = hideInCoding;
			_customDisplaySpecification = customDisplaySpecification;
			_fieldName = fieldName;
			_dbTableName = dbTableName;
			// This lookup must run after _indexId is assigned, because the indexer is passed the
			// field and not the parameter.
			_parentIndex = indexList[_indexId];
			// A null result means the id is not in the supplied list; throwing here keeps the rest
			// of the class free to read _parentIndex without null checks.
			if (_parentIndex == null) // this should never happen but if it does, better to throw here if we're unable to look up the index in the collection
			{
				// The message comes from a resource string formatted with the current thread's
				// culture, and it includes the id that could not be found.
				throw new DMBaseException(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.msgCannotFindIndex, _indexId));
			}
		}

		#endregion	// Constructors

		#region Public Members

		/// <summary>
		/// Get the index id of the index from the index collection.
		/// </summary>
		public string IndexId
		{
			get { return _indexId; }
		}

		/// <summary>
		/// Returns whether the index is selected (in use) or not.  This can be set based on
		/// whether or not an index has been selected.
		/// </summary>
		public bool InUse
		{
			// A plain setter with no checks; changing it changes what
			// DocumentTypeList.IsIndexActive reports straight away.
			get { return _inUse; }
            set { _inUse = value; }
		}

		/// <summary>
		/// Retrieves the description of the index.
		/// </summary>
		/// <returns>Index's description substituting document type description where index's
		/// description contains the [DocType] token.</returns>
		public string Description
		{
			// Nothing is cached: the text is built again on every read, so a change to the parent
			// index's description shows up the next time this is read.
			get { return ReplaceDocTypeToken(); }
		}

		/// <summary>
		/// Returns the original index object.
		/// <p>
		/// Note that the index object uses a default implementation of clone to define
		/// a copy constructor.  This is a less than ideal methodology but should not be a problem since
		/// copies are only stored in memory.</p>
		/// </summary>
		public Index Parent
		{
			// Read-only, and it returns the same object the constructor found, never a copy, so
			// callers that change it are changing the shared Index.
			get { return _parentIndex; }
		}

		/// <summary>
		/// Whether the client thin client should display this index as read-only in the setup dialog.
		/// </summary>
		public bool ReadOnlyInSettings
		{
			// The remaining settings are plain fields with no validation; a setter only overwrites
			// the value the constructor received.
			get { return _readOnlyInSettings; }
            set { _readOnlyInSettings = value; }
		}

		/// <summary>
		/// Whether the client should display this index in the coding pane as read-only.
		/// </summary>
		public bool ReadOnlyInCodingPane
		{
			get { return _readOnlyInCodingPane; }
		    set { _readOnlyInCodingPane = value; }
		}

		/// <summary>
		/// Whether the client thin client should display this index in the maintenance dialogs.
		/// </summary>
		public bool HideInMaintenance
		{
			get { return _hideInMaintenance; }
            set { _hideInMaintenance = value; }
		}

		/// <summary>
		/// Whether the query screen should hide this index.
		/// </summary>
		public bool HideInQuery
		{
			get { return _hideInQuery; }
			set
			{
				_hideInQuery = value;
			}
		}

		/// <summary>
		/// Whether the client should display this index in the document's coding pane.
		/// </summary>
		public bool HideInCoding
		{
			get { return _hideInCoding; }
			set { _hideInCoding = value; }
		}

		/// <summary>
		/// Holds the formatting the client should show this index in, if needed.
		/// <p>
		/// Note: this is currently used for showing the user/operator format in the coding pane.</p>
		/// </summary>
		public string CustomDisplaySpecification
		{
			// May be null or empty when a caller passes no format; nothing in this class
			// substitutes DefaultCustomDisplaySpecification.
			get { return _customDisplaySpecification; }
			set { _customDisplaySpecification = value; }
		}

		/// <summary>
		/// Holds the name of the field in the Operator Tab of the DocumentExtension, that holds the operator's localized name.
		/// </summary>
		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		/// <summary>
		/// Holds the database table name used when building the dialog box.
		/// </summary>
		public string DBTableName
		{
			get { return _dbTableName; }
			set { _dbTableName = value; }
		}

		#endregion	// Public Members

		#region Private Helper Methods

		/// <summary>
		/// The work behind Description: custom indexes return their description untouched, and all
		/// others have the [DocType] token replaced with the document type's description.
		/// </summary>
		private string ReplaceDocTypeToken()
		{
			string description;

			// For a custom index the text is returned as is, so a literal [DocType] in its
			// description stays in place.
			if (_parentIndex.IsCustom)
				description = _parentIndex.Description;
			else
				description = _parentIndex.Description.Replace("[DocType]", _docTypeDesc);

			// For example, "[DocType] Date" with a document type description of "Invoice" becomes
			// "Invoice Date". The match is exact and case-sensitive, so "[doctype]" is left alone.
			// If _docTypeDesc is null, string.Replace removes the token.
			return description;
		}

		#endregion	// Private Helper Methods
	}
}
