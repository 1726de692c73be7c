using System;
using System.Collections;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Strongly typed collection of Document Types.
	/// </summary>
	public class DocumentTypeCollection : CollectionBase
	{
		#region Constructors...
		public DocumentTypeCollection()
		{
		}
		
		#endregion

		#region Indexers ...
		/// <summary>
		/// Gets or sets a Document Type in the collection.
		/// </summary>
		/// <param name="index">
		/// Index (zero-based) specifying the Document Type to get or set.
		/// </param>
		public DocumentType this[int index]
		{
			get
			{
				// Reads use InnerList directly, while writes go through List so the CollectionBase
				// hooks still run.
				return (DocumentType)this.InnerList[index];
			}
			set
			{
				// Verify that the collection does not already
				// contain an Document Type with the same DocumentTypeId property.
				this.VerifyUnique(value);

				// Set the item.
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Gets a Document Type with a specified ID.
		/// </summary>
		/// <param name="id">
		/// ID of the Document Type to find in the collection.
		/// </param>
		/// <returns>
		/// The DocumentType instance if it exists. Otherwise, NULL.
		/// </returns>
		public DocumentType this[string id]
		{
			get
			{
				// A null ID throws here, while Contains(string) passes null on to the search
				// without a check.
				ArgumentValidator.ValidateNonNullReference(id, "id", "DocumentTypeCollection.get_this[]");
				return this.InternalFindDocumentTypeById(id);
			}
		}

		public DocumentType GetDocumentTypeByDescription(string desc)
		{
			ArgumentValidator.ValidateNonNullReference(desc, "desc", "DocumentTypeCollection.GetDocumentTypeByDescription");


			DocumentType docType = null;
			foreach (DocumentType dt in this.List)
			{
				// Description matching ignores case under the current thread culture, and the
				// first match in list order wins.
				if ( string.Compare(dt.Description, desc, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
				{
					docType = dt;
					break;
				}
			}
			return docType;
		}
		#endregion

		#region Public methods...
		/// <summary>
		/// Adds an instance of DocumentType to the collection.
		/// </summary>
		/// <param name="docType">
		/// DocumentType instance to add to the collection.
		/// </param>
		public int Add(DocumentType docType)
		{
			// Verify that the collection does not already
			// contain an Document Type with the same DocumentTypeId property.
			this.VerifyUnique(docType);

			// Add the item.
			return this.List.Add(docType);
		}

		/// <summary>
		/// Determines whether the collection contains a 
		/// specified instance of DocumentType.
		/// </summary>
		/// <param name="docType">
		/// DocumentType that you want to find.
		/// </param>
		/// <returns>
		/// True if the specified instance of DocumentType is found in the collection;
		/// otherwise, false.
		/// </returns>
		public bool Contains(DocumentType docType)
		{
			return this.List.Contains(docType);
		}

		/// <summary>
		/// Determines whether the collection contains a Document Type 
		/// with a specified ID.
		/// </summary>
		/// <param name="docTypeId">
		/// ID of the Document Type that you want to find.
		/// </param>
		/// <returns>
		/// True if a Document Type with the specified ID is found in the collection;
		/// otherwise, false.
		/// </returns>
		public bool Contains(string docTypeId)
		{
			return this.InternalFindDocumentTypeById(docTypeId) != null;
		}

		public int IndexOf(DocumentType docType)
		{
			return this.List.IndexOf(docType);
		}

		public void Insert(int index, DocumentType docType)
		{
			// Verify that the collection does not already
			// contain an Document Type with the same DocumentTypeId property.
			this.VerifyUnique(docType);

			// Add the item.
			this.List.Insert(index, docType);
		}

		public void Remove(DocumentType docType)
		{
			this.List.Remove(docType);
		}
		#endregion

		#region Private methods...
		private void VerifyUnique(DocumentType docType)
		{
			// Because this uses DocumentType.Equals, IDs that differ only in case, such as "Inv"
			// and "INV", both pass, yet InternalFindDocumentTypeById, which ignores case, would
			// return only the first.
			if (this.List.Contains(docType))
			{
				throw new DMBaseException(Resources.msgDocTypeCollectionAlreadyContainsItem);
			}
		}

		private DocumentType InternalFindDocumentTypeById(string docTypeId)
		{
			DocumentType docType = null;

			foreach (DocumentType dt in this.List)
			{
				// The ID search ignores case under the current culture, which is not the same rule
				// that Equals applies.
				if (string.Compare(dt.DocumentTypeId, docTypeId, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
				{
					docType = dt;
					break;
				}
			}

			return docType;
		}
		#endregion
	}
}
