/*
 * OperatorGroupList keeps OperatorGroup items in an ArrayList and treats group names as unique,
 * ignoring case under the current culture. Add rejects a name that is already present, and the
 * string indexer finds a group by name with the same comparison. The OperatorList passed in is not
 * used by the group list itself; it is only handed to the OperatorGroupPersist that
 * CreateListPersist builds.
 */
using System.Threading;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Class to handle operator groups
	/// </summary>
	public class OperatorGroupList : ListBase
	{
		#region Private Constants

		# region Case Sensitivity Constants
		/// <summary>
		/// Passed as the ignoreCase argument of string.Compare, so "Admins" and "admins" count as
		/// the same group.
		/// </summary>
		private const bool CASE_INSENSITIVE_COMPARE = true;
		# endregion //Case Sensitivity Constants

		#endregion // Private Constants

		#region Private Members

		private OperatorList _operatorList;

		#endregion // Private Members

		#region Public Members

		/// <summary>
		/// Constructor with service manager
		/// </summary>
		/// <param name="serviceManager">Service Manager</param>
		/// <param name="operatorList">OperatorList object for this object</param>
		public OperatorGroupList(ServiceManager serviceManager, OperatorList operatorList) : base(serviceManager)
		{
			_operatorList = operatorList;
		}

		/// <summary>
		/// Creates a concrete operator group persistence object singleton instance that represents this object
		/// </summary>
		/// <returns>Concrete document group persistence class instance</returns>
		public override ListPersist CreateListPersist()
		{
			return new OperatorGroupPersist(this, ServiceManagerRef, _operatorList);
		}

		/// <summary>
		/// Adds a new operator group to the collection
		/// </summary>
		/// <param name="operGroup">Object of OperatorGroup</param>
		/// <exception cref="DMBaseException">Raised when trying to add duplicate elements to the collection</exception>
		public void Add(OperatorGroup operGroup)
		{
			// After the argument check, a linear scan throws DMBaseException on a name clash, so a
			// duplicate never reaches the list.
			ArgumentValidator.ValidateNonNullReference(operGroup, "operGroup", "OperatorGroupList.Add");
			// Check for duplicates in the collection
			foreach (OperatorGroup group in InnerList)
				if (string.Compare(group.Name, operGroup.Name, CASE_INSENSITIVE_COMPARE, Thread.CurrentThread.CurrentCulture) == 0)
					throw new DMBaseException(Resources.msgDuplicateOperatorGroup);
			// New groups are appended at the end, and the order of insertion is kept.
			InnerList.Add(operGroup);
		}

		/// <summary>
		/// Gets the group at specified index
		/// </summary>
		/// <remarks>This property would be redundant if ListBase offered the indexer</remarks>
		/// <param name="index">Index of the collection</param>
		/// <returns>The group at specified index</returns>
		public OperatorGroup this[int index]
		{
			// An index out of range throws from the ArrayList. An item that is not an
			// OperatorGroup comes back as null because of the "as" cast.
			get { return InnerList[index] as OperatorGroup; }
		}

		/// <summary>
		/// Gets an operators group based on group name
		/// </summary>
		/// <param name="groupName">Name of the operator group</param>
		/// <returns>Reference to the operator group</returns>
		public OperatorGroup this[string groupName]
		{
			get
			{
				// The first name match is returned; null means no group has that name, ignoring
				// case.
				foreach (OperatorGroup group in InnerList)
				{
					if (string.Compare(group.Name, groupName, CASE_INSENSITIVE_COMPARE, Thread.CurrentThread.CurrentCulture) == 0)
						return group;
				}

				return null;
			}
		}

		#endregion // Public Members
	}
}
