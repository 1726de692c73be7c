using System;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections.Specialized;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMIndex;
using VelraZo.DMCommon;
using VelraZo.DMInterfaces;
using VelraZo.DMItems;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Document Type class
	/// </summary>
	public class DocumentType
	{
		#region Private variables
		/// <summary>
		/// Active index list collection
		/// </summary>
		private ActiveIndexListCollection _activeIndexList = new ActiveIndexListCollection();

		/// <summary>
		/// Document list collection
		/// </summary>
		private StringCollection _docGroupList = new StringCollection();

		/// <summary>
		/// Security item reference
		/// </summary>
		private SecurityItem _security = new SecurityItem();

		/// <summary>
		/// Document type xml
		/// </summary>
		private string _docTypeXml = null;

		/// <summary>
		/// Conditional display xml
		/// </summary>
		private string _displayConditionsXml = null;

		/// <summary>
		/// Conditional display meet status
		/// </summary>
		private bool _displayConditionsMet;

		/// <summary>
		/// DMSecurity collection
		/// </summary>
		private ArrayList _dmSecurityColl = null;

		/// <summary>
		/// Custom spec name
		/// </summary>
		private const string _defaultCustomDisplaySpecName = "";

		/// <summary>
		/// Custom spec XML
		/// </summary>
		private const string _defaultCustomDisplaySpecXml = null;

		/// <summary>
		/// Default conditional spec XML
		/// </summary>
		private const string _defaultDisplayConditionsXml = null;

		/// <summary>
		/// Read-only in settings value
		/// </summary>
		public const bool DefaultReadOnlyInSettings = false;

		/// <summary>
		/// Visual state
		/// </summary>
		public const bool DefaultVisible = true;

		/// <summary>
		/// Query option
		/// </summary>
		public const bool DefaultAlwaysShowInQuery = false;

		/// <summary>
		/// Linked document type flag
		/// </summary>
		public const bool DefaultLinkedDocType = false;

		/// <summary>
		/// Document type Id
		/// </summary>
		private string _id;

		/// <summary>
		/// Active status of the document type
		/// </summary>
		private bool _isActive;

		/// <summary>
		/// Is document type is deleted
		/// </summary>
		private bool _isDeleted;

		/// <summary>
		/// Document type description
		/// </summary>
		private string _description;

		/// <summary>
		/// Stamp Id associated with "received" string
		/// </summary>
		private string _receivedStampId;

		/// <summary>
		/// Stamp Id associated with "coded" string
		/// </summary>
		private string _codingStampId;

		/// <summary>
		/// Stamp Id associated with "reviewed" string
		/// </summary>
		private string _reviewedStampId;

		/// <summary>
		/// Stamp Id associated with "approved" string
		/// </summary>
		private string _approvedStampId;

		/// <summary>
		/// Index list reference
		/// </summary>
		private IndexList _indexRefList;

		/// <summary>
		/// Flag for read-only mode in settings
		/// </summary>
		private bool _readOnlyInSettings;

		/// <summary>
		/// Visual mode
		/// </summary>
		private bool _visible;

		/// <summary>
		/// Custom specification XML
		/// </summary>
		private string _customDisplaySpecXml;

		/// <summary>
		/// Custom specification name
		/// </summary>
		private string _customDisplaySpecName;

		/// <summary>
		/// Indicates the document type state for document query.
		/// </summary>
		private bool _alwaysShowInQuery;

		/// <summary>
		/// Indicates the document type state for linked document type
		/// </summary>
		private bool _linkedDocType;
		#endregion

		#region Constructors...
		/// <summary>
		/// This constructor is private, so outside code must supply an ID through one of the public
		/// constructors.
		/// </summary>
		private DocumentType()
		{
			// Initializes with default values
		}

		/// <summary>
		/// Constructs an instance of a DocumentType
		/// </summary>
		/// <param name="id">Required. Unique string identifier for this doc type</param>
		/// <param name="indexRefList">Required. The master list of all supporting indices
		/// available for this doc type (to get info on the index that the DocumentType
		/// references).</param>
		public DocumentType(string id, IndexList indexRefList)
			: this(id, indexRefList, null)
		{
			// Initialize defaults.
		}
		public DocumentType(string id, IndexList indexRefList, string xmlDef)
		{
			ArgumentValidator.ValidateNonEmptyString(id, "id", "DocumentType.DocumentType");

			// The XML is cached only when it is supplied; otherwise DocTypeXml stays null.
			if (xmlDef != null) // cached from the file
			{
				_docTypeXml = xmlDef;
			}

			_id = id;
			_description = "";
			_receivedStampId = "";
			_codingStampId = "";
			_reviewedStampId = "";
			_approvedStampId = "";
			// The index reference list may be null, and InitializeDefaultIndexes then adds
			// nothing.
			_indexRefList = indexRefList;
			_visible = DefaultVisible;
			_customDisplaySpecName = "";
			// A new type counts as meeting its display conditions until something clears this
			// flag.
			_displayConditionsMet = true;
		}
		#endregion

		#region Properties - Public
		/// <summary>
		/// Document type ID
		/// </summary>
		public string DocumentTypeId
		{
			get { return _id; }
		}

		/// <summary>
		/// Indicates whether the document type is active or not
		/// </summary>
		public bool IsActive
		{
			get { return _isActive; }
			set { _isActive = value; }
		}

		/// <summary>
		/// Indicates whether the document type is deleted or not
		/// </summary>
		public bool IsDeleted
		{
			get { return _isDeleted; }
			set	{ _isDeleted = value; }
		}

		/// <summary>
		/// Description for good UI
		/// </summary>
		public string Description
		{
			get { return _description; }
			set	{ _description = value; }
		}

		/// <summary>
		/// ReceivedStampId - string identifier for the "received" stamp
		/// </summary>
		public string ReceivedStampId
		{
			get { return _receivedStampId; }
			set	{ _receivedStampId = value; }
		}

		/// <summary>
		/// CodingStampId - string identifier for the "coded" stamp
		/// </summary>
		public string CodingStampId
		{
			get { return _codingStampId; }
			set	{ _codingStampId = value; }
		}

		/// <summary>
		/// ReviewedStampId - string identifier for the "reviewed" stamp
		/// </summary>
		public string ReviewedStampId
		{
			get { return _reviewedStampId; }
			set	{ _reviewedStampId = value; }
		}

		/// <summary>
		/// ApprovedStampId - string identifier for the "approved" stamp
		/// </summary>
		public string ApprovedStampId
		{
			get { return _approvedStampId; }
			set	{ _approvedStampId = value; }
		}

		/// <summary>
		/// Document group collection
		/// </summary>
		public StringCollection DocGroups
		{
			get { return _docGroupList; }
		}

		/// <summary>
		/// Security Item
		/// </summary>
		public SecurityItem Security
		{
			get { return _security; }
			set	{ _security = value; }
		}

		/// <summary>
		/// Active indexes collection
		/// </summary>
		public ActiveIndexListCollection ActiveIndexes
		{
			get { return _activeIndexList; }
		}

		/// <summary>
		/// Active indices collection in use
		/// </summary>
		public ArrayList CodingIndexesInUse
		{
			// A new list is built on every read, so adding to or removing from the result does not
			// change the document type.
			get
			{
				ArrayList retList = new ArrayList();

				foreach (ActiveIndex idx in _activeIndexList)
				{
					// An index is included only when its parent is not hidden in coding and the
					// index is in use, so Parent must not be null.
					if (!idx.Parent.HideInCoding && idx.InUse)
					{
						retList.Add(idx);
					}
				}

				return retList;
			}
		}

		/// <summary>
		/// Maintenance index collection
		/// </summary>
		public ActiveIndexListCollection MaintenanceIndexes
		{
			get
			{
				// A new collection is built on every call, so changes to it are not kept on the
				// document type.
				ActiveIndexListCollection retList = new ActiveIndexListCollection();

				foreach (ActiveIndex idx in _activeIndexList)
				{
					if (!idx.Parent.HideInMaintenance)
					{
						retList.Add(idx);
					}
				}

				return retList;
			}
		}

		
		/// <summary>
		/// Indicates whether the document type is read only or not
		/// </summary>
		public bool ReadOnlyInSettings
		{
			get	{ return _readOnlyInSettings; }
			set	{ _readOnlyInSettings = value; }
		}

		/// <summary>
		/// Indicates whether the document type is visible or not
		/// </summary>
		public bool Visible
		{
			get	{ return _visible; }
			set	{ _visible = value; }
		}

		/// <summary>
		/// XML object that controls the visual look of the document type
		/// </summary>
		public string CustomDisplaySpecificationXml
		{
			get	{ return _customDisplaySpecXml; }
			set {_customDisplaySpecXml = value;	}
		}

		/// <summary>
		/// Custom specification name
		/// </summary>
		public string CustomDisplaySpecificationName
		{
			get { return _customDisplaySpecName; }
			set {_customDisplaySpecName = value; }
		}

		/// <summary>
		/// Document type XML
		/// </summary>
		public string DocTypeXml
		{
			get { return _docTypeXml; }
		}

		/// <summary>
		/// Conditional display specification XML 
		/// </summary>
		public string DisplayConditionsXml
		{
			get { return _displayConditionsXml; }
			set { _displayConditionsXml = value; }
		}

		/// <summary>
		/// Is conditional display is disabled.
		/// </summary>
		public bool DisplayConditionsMet
		{
			get { return _displayConditionsMet; }
			set { _displayConditionsMet = value; }
		}

		/// <summary>
		/// DM Security object reference
		/// </summary>
		public ArrayList DMSecurityColl
		{
			get
			{
				// The list is created on first read, so this property never returns null.
				if (_dmSecurityColl == null)
				{
					_dmSecurityColl = new ArrayList();
				}
				return _dmSecurityColl;
			}
		}

		/// <summary>
		/// Indicates whether the document type is always show/hide option in document search
		/// </summary>
		public bool AlwaysShowInQuery
		{
			get { return _alwaysShowInQuery; }
			set { _alwaysShowInQuery = value; }
		}

		/// <summary>
		/// Linked document type option property
		/// </summary>
		public bool LinkedDocType
		{
			get { return _linkedDocType; }
			set { _linkedDocType = value; }
		}
		#endregion

		#region Public methods...
		/// <summary>
		/// Adds the given index to the active index collection
		/// </summary>
		/// <param name="index">Index object reference</param>
		public void AddActiveIndex(ActiveIndex index)
		{
			_activeIndexList.Add(index);
		}

		public void AddActiveIndex(
			string indexId,
			bool inUse,
			bool readOnlyInSettings,
			bool readOnlyInCodingPane,
			bool hideInMaintenance,
			bool hideInQuery,
			bool hideInCoding,
			string customDisplaySpecification,
			string fieldName,
			string dbTableName)
		{
			// The current Description is passed as the first argument, so set Description before
			// adding indexes.
			AddActiveIndex(
				new ActiveIndex(Description, indexId, inUse, _indexRefList, readOnlyInSettings,
				readOnlyInCodingPane, hideInMaintenance, hideInQuery, hideInCoding,
				customDisplaySpecification, fieldName, dbTableName));
		}

		/// <summary>
		/// Adds an active index to the document type but marks it as NOT in use.
		/// </summary>
		/// <param name="indexId">
		/// ID of the index to put into the document type's active index collection.
		/// </param>
		public void AddCustomIndex(string indexId)
		{
			// A custom index starts out not in use, not read-only and not hidden, with empty
			// display specification, field and table names.
			AddActiveIndex(indexId, false, false, false, false, false, false, "", "", "");
		}

		/// <summary>
		/// Removes a custom index from this document type. Only removes the
		/// index if it is a custom index (Parent.IsCustom = true).
		/// </summary>
		/// <param name="indexId">
		/// The ID of the index that is to be removed.
		/// </param>
		public void RemoveCustomIndex(string indexId)
		{
			InternalRemoveIndex(indexId, true);
		}

		/// <summary>
		/// Removes a system level index from this document type. This is identical
		/// to the RemoveCustomIndex, but happens to also remove system level indexes.
		/// </summary>
		/// <param name="indexId">
		/// The ID of the index that is to be removed.
		/// </param>
		public void RemoveSystemIndex(string indexId)
		{
			InternalRemoveIndex(indexId, false);
		}

		public override bool Equals(object obj)
		{
			DocumentType objDocumentType = obj as DocumentType;
			if (objDocumentType == null)
			{
				return false;
			}
			// Equality compares IDs exactly and by case, which is the rule collection Contains and
			// Remove go by.
			if (_id == objDocumentType._id)
			{
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// The ID is required to be non-empty in every public constructor, so this call never
			// sees a null.
			return (_id.GetHashCode());
		}
		#endregion

		#region Public methods - Document Type Activeation...
		/// <summary>
		/// Initializes the Document Type's ActiveIndexes collection with
		/// indexes from the doc type's indexreflist
		/// </summary>
		public void InitializeDefaultIndexes()
		{
			if (_indexRefList != null)
			{
				// Each index becomes active but not in use; calling this again adds the same
				// indexes a second time.
				foreach (Index item in _indexRefList.InnerList)
				{
					_activeIndexList.Add(new ActiveIndex(Description, item.Id, false, _indexRefList, false, false, false, false, false, "", "", ""));
				}
			}
		}
		#endregion

		#region Private methods...

		/// <summary>
		/// Removes the specified index but only allows custom indexes to be removed.
		/// </summary>
		/// <param name="indexId">
		/// ID of the index to remove.
		/// </param>
		/// <param name="restrictToCustomIdxs">
		/// True if the Parent's IsCustom property must indicate that
		///	the index is custom, otherwise remove the index if found
		///	and it is a system index.
		/// </param>
		private void InternalRemoveIndex(string indexId, bool restrictToCustomIdxs)
		{
			ActiveIndex idx = _activeIndexList[indexId];

			if (idx != null && idx.Parent != null)
			{
				// When restricted, only indexes whose parent is custom are removed; otherwise any
				// index found is removed.
				bool removeIfCustom = restrictToCustomIdxs ? idx.Parent.IsCustom : true;

				if (removeIfCustom)
				{
					_activeIndexList.Remove(idx);
				}
			}
		}
		#endregion
	}
}
