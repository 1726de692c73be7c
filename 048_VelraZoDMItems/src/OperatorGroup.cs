using System;
using System.Threading;
using System.Collections;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.DMItems
{
	/// <summary>
	/// A class that represents a Sage :ERP Operator Group or e-Business Group.
	/// </summary>
	public class OperatorGroup
	{
		private const int		_itemNotFound			= -1;
		private ArrayList		_members;
		private string			_groupName;
		private string			_emailAddress;

		/// <summary>
		/// Initialization constructor.
		/// </summary>
		/// <param name="groupName"></param>
		public OperatorGroup(string groupName)
		{
			// An empty or null name is rejected, so Name is never empty.
			ArgumentValidator.ValidateNonEmptyString(groupName, "groupName", "OperatorGroup.OperatorGroup");

			_groupName		= groupName;
			_members		= new ArrayList();
			_emailAddress	= string.Empty;
		}
		
		/// <summary>
		/// A read-only property that indicates the number of DMOperator instances in the operator group.
		/// </summary>
		public int MemberCount
		{
			get { return _members.Count; }
		}
		/// <summary>
		/// A read-only property that returns an ArrayList that is rigged to hold DMOperator instances.
		/// Hence, only DMOperator instances should be added to the collection held by this property.
		/// Adding anything else can cause InvalidCastExceptions to occur.
		/// </summary>
		public ArrayList Members
		{
			get { return _members; }
		}
		/// <summary>
		/// The email address of the operator group; empty by default.
		/// </summary>
		public string EmailAddress
		{
			get { return _emailAddress; }
			set { _emailAddress = value; }
		}
		/// <summary>
		/// A read-only two-to-64-character string name of the operator group.
		/// Cannot change the name of an operator group using the configurator tool.
		/// </summary>
		public string Name
		{
			get { return _groupName; }
		}

		/// <summary>
		/// Empties the _members collection to be refilled if the Operator Group is updated
		/// in the _groups hash map. (See the DmApplication class).
		/// </summary>
		public void ClearMembers()
		{
			_members.Clear();
		}
		/// <summary>
		/// Locates a member in this collection.
		/// </summary>
		/// <param name="index">The index used to look up a member of this collection.</param>
		/// <returns>A DMOperator instance or null if the item can't be located.</returns>
		public DMOperator GetMember(int index)
		{
			// An index out of range throws instead of returning null; null comes back only for an
			// entry that is not a DMOperator.
			return _members[index] as DMOperator;
		}
		/// <summary>
		/// Determines if this operator group has a member with the given Sage::ERP UserId.
		/// </summary>
		/// <param name="sageId">The Sage::ERP UserId of the operator being searched for.</param>
		/// <returns>True if the operator is in the group, false if it isn't.</returns>
		public bool HasMember(string sageId)
		{
			return FindMember(sageId) != _itemNotFound;
		}
		/// <summary>
		/// Adds a member to the operator group. A check is done to make sure that duplicates
		/// don't get into the _members collection.
		/// </summary>
		/// <param name="operToAdd">The operator to add to this group.</param>
		public void AddMember(DMOperator operToAdd)
		{
			// Contains compares by object equality, so a different DMOperator with the same user
			// id is only caught if DMOperator's Equals compares ids.
			if (_members.Contains(operToAdd))
			{
				throw new DMBaseException(Resources.msgDuplicateOperatorInGroup);
			}

			_members.Add(operToAdd);
		}
		/// <summary>
		/// Removes an operator from the operator group.
		/// </summary>
		/// <param name="index">An index that represents the entry in the list of operators in a Sage::ERP
		/// operator group displayed in the 2008 Compatible Configuration Application.</param>
		public void RemoveMember(int index)
		{
			// Throws ArgumentOutOfRangeException for an index outside 0 to MemberCount - 1.
			_members.RemoveAt(index);
		}
		/// <summary>
		/// Removes an operator from the operator group.
		/// </summary>
		/// <param name="sageId">A two-to-32 character Sage::ERP UserId.</param>
		public void RemoveMember(string sageId)
		{
			int index = FindMember(sageId);
			
			// Removing an id that is not present does nothing.
			if (index != _itemNotFound)
			{
				_members.RemoveAt(index);
			}
		}
		/// <summary>
		/// Copies the members of another operator group to this group, replacing the current members.
		/// </summary>
		/// <param name="lstMembers">An IList of DMOperator instances.</param>
		public void CopyMembers(IList lstMembers)
		{
			ArgumentValidator.ValidateNonNullReference(lstMembers, "lstMembers", "OperatorGroup.CopyMembers");

			// The old members are cleared first, so a list whose entries cannot cast to DMOperator
			// leaves this group holding only the members copied before the failure.
			_members.Clear();
			// No duplicate check is made here, unlike AddMember.
			foreach (DMOperator d in lstMembers)
			{
				_members.Add(d);
			}
		}
		/// <summary>
		/// Used to determine if an operator is in a given operator group. This method makes Sage::ERP UserIds case insensitive.
		/// Sage::ERP enforces uniqueness on UserIds in a case insensitive manner.
		/// </summary>
		/// <param name="sageId"></param>
		/// <returns></returns>
		private int FindMember(string sageId)
		{
			for (int i = 0; i < _members.Count; i++)
			{
				// Entries that are not DMOperator are skipped rather than failing the search.
				DMOperator op = _members[i] as DMOperator;

				// The comparison ignores case, so "abc" and "ABC" match the same member, following
				// the current thread culture's casing rules.
				if (op != null && string.Compare(op.SageUserId, sageId, true, Thread.CurrentThread.CurrentCulture) == 0)
				{
					return i;
				}
			}
			return _itemNotFound;
		}
	}
}
