/*
 * DocumentTypeList holds a list of DocumentType items in a DocumentTypeCollection and passes its
 * index list, setup flag and group list on to the persistence object it creates. Lookups scan the
 * items in order: by id, ignoring case, or by description, ignoring case under the current
 * culture. Adding or removing a custom index is passed on to every document type in the list, and
 * IsIndexActive checks each type's ActiveIndexes for an in-use entry.
 */
using System.Threading;
using Sage.Diagnostics;
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Implements a collection of DocumentTypes.
	/// </summary>
	public class DocumentTypeList : ListBase
	{
		#region Private Members

		/// <summary>
		/// These three values are not used by the list itself; they are only handed on to
		/// DocumentTypePersist.
		/// </summary>
		private IndexList _indexList;
		private bool _setupMode;
		private DocumentGroupList _docGroupList;

		#endregion	// Private Members

		#region Public Members

		/// <summary>
		/// Constructs a new document type list.
		/// </summary>
		/// <param name="serviceManager">ServiceManager reference</param>
		/// <param name="indexList">List of available indexes <see cref="IndexList"/></param>
		/// <param name="setupMode">Sets whether or not this document type is known to be in setup mode.</param>
		/// <param name="docGroupList">List of document groups (document groups exist in DocuShare '6.0 and above).</param>
		public DocumentTypeList(ServiceManager serviceManager, IndexList indexList, bool setupMode, DocumentGroupList docGroupList) : base(serviceManager, new DocumentTypeCollection())
		{
			// No null checks happen here, so whatever is passed goes unchanged to
			// DocumentTypePersist.
			_indexList = indexList;
			_setupMode = setupMode;
			_docGroupList = docGroupList;
		}

		/// <summary>
		/// Creates a concrete document type persistence object singleton instance that represents this object.
		/// </summary>
		/// <returns>Concrete document type persistence class instance.</returns>
		public override ListPersist CreateListPersist()
		{
			// A new DocumentTypePersist is built on every call, each one bound to this list and
			// the values captured by the constructor.
			return new DocumentTypePersist(this, ServiceManagerRef, _indexList, _setupMode, _docGroupList);
		}

		/// <summary>
		/// Returns a document type collection.
		/// </summary>
		public DocumentTypeCollection DocTypeCollection
		{
			// The cast holds because the constructor always passes a DocumentTypeCollection as the
			// inner list to ListBase.
			get { return (DocumentTypeCollection)InnerList; }
		}

		/// <summary>
		/// Determines whether the passed in document type id exists in the list.
		/// </summary>
		/// <param name="docTypeId">Id of the document type</param>
		/// <returns>True if the document type if found, or false if the document type is not found</returns>
		public bool Contains(string docTypeId)
		{
			foreach (DocumentType docType in DocTypeCollection)
			{
				// The comparison ignores case, so "INV" matches a DocumentTypeId of "inv". The
				// loop returns at the first match, which also makes duplicate ids harmless here.
				if (string.Compare(docTypeId, docType.DocumentTypeId, true) == 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Gets a document type from a description (description is the localized display name of the document type).
		/// </summary>
		/// <param name="description">Description of the document type</param>
		/// <returns>An indeed of type <see cref="DocumentType"/>, or null if the document type is not found</returns>
		public DocumentType FindFromDescription(string description)
		{
			// Only description goes through ArgumentValidator; the comparison below uses the
			// current thread's culture and ignores case.
			ArgumentValidator.ValidateNonNullReference(description, "description", "DocumentTypeList.FindFromDescription");
			DocumentType result = null;

			foreach (DocumentType docType in DocTypeCollection)
			{
				if (string.Compare(docType.Description, description, true, Thread.CurrentThread.CurrentCulture) == 0)
				{
					// The first match in collection order wins; if two types share a description
					// up to case, the later one is never returned.
					result = docType;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Adds a custom index to document types that use that index.
		/// </summary>
		/// <param name="indexId">Index id of the custom index.</param>
		public void AddCustomIndex(string indexId)
		{
			// Every document type receives the call; whether it actually adds the index is decided
			// inside DocumentType.AddCustomIndex.
			foreach (DocumentType docType in DocTypeCollection)
			{
				docType.AddCustomIndex(indexId);
			}
		}

		/// <summary>
		/// Removes a custom index from document types that use that index.
		/// </summary>
		/// <param name="indexId">Index id of the custom index.</param>
		public void RemoveCustomIndex(string indexId)
		{
			// As with AddCustomIndex, every document type is asked to remove the id, and each one
			// decides for itself.
			foreach (DocumentType docType in DocTypeCollection)
			{
				docType.RemoveCustomIndex(indexId);
			}
		}

		/// <summary>
		/// Returns true if the specified index Id belongs to a checked-on (in use) index activation in the context of any document type (there could be more than one index activation of the specified index across the document types)
		/// </summary>
		/// <param name="indexId">Index id of index to check.</param>
		public bool IsIndexActive(string indexId)
		{
			foreach (DocumentType docType in DocTypeCollection)
			{
				// The "as" cast returns null when the indexer gives null or an object that is not
				// an ActiveIndex, and such entries are skipped.
				ActiveIndex theIndex = docType.ActiveIndexes[indexId] as ActiveIndex;
				if (theIndex != null && theIndex.InUse)
				{
					// This stops at the first document type with the index in use. For example,
					// with types A (InUse false) and B (InUse true), the result is true once B is
					// reached.
					return true;
				}
			}

			return false;
		}


		#endregion	// Public Members
	}
}
