using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;

using VelraZo.DMIndex;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// List class containing all of the index entries.
	/// </summary>
	public class IndexList : ListBase
	{
		#region constructors

		/// <param name="serviceManager"></param>
		/// <param name="operatorList"></param>
		public IndexList(ServiceManager serviceManager, OperatorList operatorList)
			: base(serviceManager)
		{
			_operatorList = operatorList;
		}

		#endregion constructors

		#region ListBase overrides

		/// <returns></returns>
		public override ListPersist CreateListPersist()
		{
			return new IndexPersist(this, this.ServiceManagerRef, _operatorList);
		}

		#endregion ListBase overrides

		#region index overrides

		public Index this[Int32 index]
		{
			get{return this.InnerList[index] as Index;}
			set {this.InnerList[index] = value;}
		}

		public Index this[String indexId]
		{
			get
			{
				Int32 i = 0;
				// Returns null for an unknown id, but the setter below passes -1 to the list for
				// an unknown id, which throws.
				if ( (i = FindIndex(indexId)) >= 0)
				{
					return this[i];
				}
				return null;
			}

			set
			{
				this.InnerList[this.FindIndex(indexId)] = value;
			}
		}

		#endregion index overrides

		#region IndexList members

		/// <summary>
		/// Static, so ids recorded here are shared by every IndexList in the process, and each
		/// custom index is written at most once per process.
		/// </summary>
		private static StringCollection _idxTypesInDVUse = new StringCollection();

		public Int32 FindIndex(String indexId)
		{
			for (Int32 i = 0; i < this.InnerList.Count; i++)
			{
				if (this[i].Id == indexId)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Retrieves the list of indexes that this type holds 
		/// (that are used for queries & can be indexed)
		/// </summary>
		/// <value></value>
		public IndexList QueryIndexes
		{
			get
			{
				// Each filtered view is a new list sharing the same Index instances, so edits to
				// an index show in both lists, while adding or removing in the view does not.
				IndexList retIndexList = new IndexList
					(this.ServiceManagerRef, _operatorList);

				foreach (Index index in this.InnerList)
				{
					if (index.HideInQuery == false)
					{
						retIndexList.InnerList.Add(index);
					}
				}
				return retIndexList;
			}
		}

		/// <summary>
		/// Retrieves a collection of indexes to be used and displayed during 
		/// the 'PostRetrieval' action in the System Maintenance module
		/// </summary>
		public IndexList MaintenanceIndexes
		{
			get
			{
				IndexList retIndexList = new IndexList
					(this.ServiceManagerRef, _operatorList);

				foreach (Index index in this.InnerList)
				{
					if (index.HideInMaintenance == false)
					{
						retIndexList.InnerList.Add(index);
					}
				}
				return retIndexList;
			}
		}

		/// <summary>
		/// Retrieves a collection of indexes that are supported during 
		/// document coding
		/// </summary>
		public IndexList CodingIndexes
		{
			get
			{
				IndexList retIndexList = new IndexList
					(this.ServiceManagerRef, _operatorList);

				foreach (Index index in this.InnerList)
				{
					if (index.HideInCoding == false)
					{
						retIndexList.InnerList.Add(index);
					}
				}
				return retIndexList;
			}
		}
		public IndexList CustomIndexes
		{
			get
			{
				IndexList customIndexList = new IndexList
					(this.ServiceManagerRef, _operatorList);

				foreach (Index index in this.InnerList)
				{
					if (index.IsCustom)
					{
						customIndexList.InnerList.Add(index);
					}
				}

				return customIndexList;
			}
		}

		/// <summary>
		/// Adds a new index to the list after making sure the 
		/// indexId isn't already taken up by the list.
		/// </summary>
		/// <param name="index">the instance of the index object to add</param>
		public void Add(Index index)
		{
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(index, "index", "IndexList.Add");
			
			// Ids must be unique; a duplicate throws instead of replacing the existing entry.
			CheckIndex(index.Id);
			this.InnerList.Add(index);
		}

		/// <param name="index"></param>
		public void AddCustomIndex(Index index)
		{
			// Unlike Add, a null index fails on index.Id with a NullReferenceException.
			CheckIndex(index.Id);
			index.SetCustom(true);
			this.InnerList.Add(index);
		}

		/// <param name="indexId"></param>
		public void RemoveCustomIndex(String indexId)
		{
			Index index = this[indexId];
			// Only custom indexes can be removed this way; standard or unknown ids are silently
			// ignored.
			if ( (index != null) && index.IsCustom)
			{
				this.InnerList.Remove(index);
			}
		}

		/// <param name="indexId"></param>
		private void CheckIndex(String indexId)
		{
			foreach (Index index in this.InnerList)
			{
				if (index.Id == indexId)
				{
					// Make a client message so the developer 
					// knows to change it...
					throw new DMBaseException
						("Index collection already contains element");
				}
			}
		}

		/// <param name="indexDescription"></param>
		/// <returns></returns>
		public Index FindIndexFromDescription(String indexDescription)
		{
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(indexDescription, "indexDescription", "IndexList.FindIndexFromDescription");

			foreach (Index index in this.InnerList)
			{
				// Descriptions are matched case-insensitively in the current thread culture, and
				// the first match wins.
				if (String.Compare(index.Description, indexDescription, true, 
					Thread.CurrentThread.CurrentCulture) == 0)
				{
					return index;
				}
			}
			return null;
		}

		/// <param name="indexId"></param>
		public void SetCustomIndexUsed(String indexId)
		{
			Index customIndex = this[indexId];
			if ( (customIndex != null) &&
				customIndex.IsCustom &&
				!customIndex.InDVUse &&
				!_idxTypesInDVUse.Contains(indexId) )
			{
				// The id is recorded before the settings write, so if the write fails it is not
				// retried in this process.
				_idxTypesInDVUse.Add(indexId);

				// The id is inserted into the XPath without escaping, so an id containing a double
				// quote breaks the query.
				String nodePath = String.Format(
					CultureInfo.InvariantCulture,
					"//IndexDefinitions/Index[@IndexID=\"{0}\"]/@InDVUse",	// 13.0.0 - Reverted to changes made during 9.0 development
					indexId);

				SettingsNodeValueReaderWriter snvReader = 
					new SettingsNodeValueReaderWriter();
				snvReader.WriteSingleNode(nodePath, "true");
			}
		}

		#endregion IndexList members

		#region private members

		private OperatorList _operatorList;

		#endregion private members
	}
}
