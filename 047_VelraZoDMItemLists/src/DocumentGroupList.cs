using System.Xml.XPath;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMInterfaces;
using VelraZo.DMCommon;
using VelraZo.DMServiceManager;
using VelraZo.DMItems;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Document group list class
	/// </summary>
	public class DocumentGroupList : ListBase
	{
		#region Constructors...
		/// <summary>
		/// Constructor for the class
		/// </summary>
		/// <param name="serviceManager">Service manager object reference</param>
		public DocumentGroupList(ServiceManager serviceManager) : base(serviceManager)
		{
		}
		#endregion

		#region Overrides...
		/// <summary>
		/// Creates a list persist helper object that can read and load data
		/// from system xml configuration file.
		/// </summary>
		/// <returns>
		/// Returns created DocumentGroupPersist
		/// </returns>
		public override ListPersist CreateListPersist()
		{
			return new DocumentGroupPersist(this, this.ServiceManagerRef);
		}
		#endregion
		
		#region Indexers...
		/// <summary>
		/// Indexer for document group list and gets/sets the document group
		/// </summary>
		public DocumentGroup this[int index]
		{
			// An index that does not hold a DocumentGroup returns null through the as cast rather
			// than throwing.
			get { return this.InnerList[index] as DocumentGroup; }
			// The setter writes to InnerList with no duplicate check, so it can store a group
			// whose Id is already in the list, which Add would refuse.
			set	{ this.InnerList[index] = value; }
		}

		/// <summary>
		/// Indexer for the document group list and gets the document group object based
		/// on the given id.
		/// </summary>
		public DocumentGroup this[string id]
		{
			get
			{
				DocumentGroup docGroup = null;

				foreach (DocumentGroup group in this.InnerList)
				{
					// Lookup by Id ignores case under the current culture, but Add compares Ids
					// exactly, so "A" and "a" can both be added.
					if (string.Compare(group.Id, id, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
					{
						docGroup = group;
						break;
					}
				}

				return docGroup;
			}
		}
		#endregion

		#region Public methods...
		/// <summary>
		/// Adds the given document group object to the list.
		/// </summary>
		/// <param name="docGroup">Document group object reference</param>
		public void Add(DocumentGroup docGroup)
		{
			ArgumentValidator.ValidateNonNullReference(docGroup, "docGroup", "DocumentGroupList.Add");

			// Checks for already add document group to the list
			foreach ( DocumentGroup group in this.InnerList)
			{
				if (group.Id == docGroup.Id)
				{
					throw new DMBaseException(Resources.msgItemAlreadyInDocTypeCollection);
				}
			}

			this.InnerList.Add(docGroup);
		}
		#endregion
	}
}
