/*
 * OperatorList keeps DMOperator items in an ArrayList, with SageUserId as the unique key, compared
 * without regard to case under the current culture. Add, Contains, Remove and the string indexer
 * all scan the list in order using that key. Other lookups match instead on LogonId against the
 * current Windows user name, or on FullName against a name built from a domain and logon id.
 * OperatorIdList returns a sorted copy, and GetSageUsersForOperatorList maps each operator to a
 * user record that has both a domain and a Windows logon id.
 */
using System;
using System.Collections;
using System.Threading;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMSecurityManager; // SDK: User management
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Class to handle operator collection
	/// </summary>
	public class OperatorList : ListBase
	{
		#region Private Constants

		# region Case Sensitivity Constants
		/// <summary>
		/// Used as the ignoreCase flag in every SageUserId, LogonId and FullName comparison below.
		/// </summary>
		private const bool CASE_INSENSITIVE_COMPARE = true;
		# endregion //Case Sensitivity Constants
		
		#endregion // Private Constants

		/// <summary>
		/// Constructor with service manager
		/// </summary>
		/// <param name="serviceManager">Service Manager</param>
		public OperatorList(ServiceManager serviceManager) : base(serviceManager)
		{
		}

		/// <summary>
		/// Creates a concrete operator persistence object singleton instance that represents this object
		/// </summary>
		/// <returns>Concrete document group persistence class instance</returns>
		public override ListPersist CreateListPersist()
		{
			// A new OperatorPersist is built on each call and bound to this list.
			return new OperatorPersist(this, ServiceManagerRef);
		}

		/// <summary>
		/// Checks to see if the operator exist in thet list or not
		/// </summary>
		/// <param name="sageId">Sage Id to check</param>
		/// <returns>True if found, else false</returns>
		public bool Contains(string sageId)
		{
			bool contains = false;
			foreach (DMOperator oper in InnerList)
				if (string.Compare(oper.SageUserId, sageId, CASE_INSENSITIVE_COMPARE, Thread.CurrentThread.CurrentCulture) == 0)
				{
					// The scan stops at the first match, because SageUserId is kept unique by Add.
					contains = true;
					break;
				}

			return contains;
		}

		/// <summary>
		/// Adds a new operator to the collection
		/// </summary>
		/// <param name="oper">Object of DMOperator</param>
		/// <exception cref="DMBaseException">Raised on trying to add duplicate elements</exception>
		public void Add(DMOperator oper)
		{
			// Duplicates are found by SageUserId ignoring case: adding "ABC" when "abc" is present
			// throws DMBaseException and leaves the list unchanged.
			ArgumentValidator.ValidateNonNullReference(oper, "oper", "OperatorList.Add");
			// Check for duplicates in the collection
			foreach (DMOperator item in InnerList)
				if (string.Compare(item.SageUserId, oper.SageUserId, CASE_INSENSITIVE_COMPARE, Thread.CurrentThread.CurrentCulture) == 0)
					throw new DMBaseException(Resources.msgOperatorCollAlreadyContainsElem);
			InnerList.Add(oper);
		}

		/// <summary>
		/// Returns the current operator in the list
		/// </summary>
		public DMOperator CurrentUser
		{
			get
			{
				// The operator's LogonId is matched against Environment.UserName, which is the
				// name of the account running the process; the result is null when no operator has
				// that logon.
				foreach (DMOperator oper in InnerList)
				{
					// Find current user in the list, case-insensitive comparison
					if( string.Compare(oper.LogonId, Environment.UserName, CASE_INSENSITIVE_COMPARE, Thread.CurrentThread.CurrentCulture) == 0 )
						return oper;
				}

				return null;
			}
		}

		/// <summary>
		/// Removes the operator from the collection
		/// </summary>
		/// <param name="sageId">Sage Id to remove</param>
		public void Remove(string sageId)
		{
			// Only the first match is removed, and that is enough because Add keeps SageUserId
			// unique. An id that is not found leaves the list unchanged.
			foreach (DMOperator item in InnerList)
			{
				// Match alphabet casing
				if( string.Compare(item.SageUserId, sageId, true, Thread.CurrentThread.CurrentCulture) == 0 )
				{
					InnerList.Remove(item);
					// The break must follow the Remove: changing an ArrayList while foreach is
					// enumerating it makes the next MoveNext throw InvalidOperationException.
					break;
				}
			}
		}

		/// <summary>
		/// Gets the sorted list of operator names
		/// </summary>
		/// <returns>ArrayList of sorted operators</returns>
		public ArrayList OperatorIdList()
		{
			// The items are copied into a new ArrayList before sorting, so the inner list keeps
			// its insertion order, unlike ListBase.SortedInnerList. The sort relies on DMOperator
			// items being comparable.
			ArrayList sortedList = new ArrayList();
			foreach (DMOperator oper in InnerList)
				sortedList.Add(oper);
			sortedList.Sort();
			return sortedList;
		}

		/// <summary>
		/// Gets the Sage users of the operators in this list; an operator whose Sage user is not found, or has no
		/// domain or Windows logon id, is not added to the returned list.
		/// </summary>
		/// <returns>ArrayList of Sage users</returns>
		public ArrayList GetSageUsersForOperatorList(SageUserCollection sageUsers)
		{
			ArrayList sageUserList = new ArrayList();
			SageUser sageUser;

			// This walks the list through ListBase.GetEnumerator, in insertion order.
			foreach (DMOperator oper in this)
			{
				sageUser = sageUsers[oper.SageUserId];
				// Users that are missing, or have an empty domain or Windows logon id, are
				// skipped, so the result can be shorter than the operator list.
				if ((sageUser != null) && (!String.IsNullOrEmpty(sageUser.Domain)) && (!String.IsNullOrEmpty(sageUser.WindowsLogonId)))
					sageUserList.Add(sageUser);
			}

			return sageUserList;
		}

		/// <summary>
		/// Gets the element from the list
		/// </summary>
		/// <param name="operatorIndex">Index into the collection</param>
		/// <returns>Object of DMOperator at specified index</returns>
		public DMOperator this[int operatorIndex]
		{
			// An index out of range throws from the ArrayList; a non-DMOperator item comes back as
			// null.
			get { return InnerList[operatorIndex] as DMOperator; }
		}

		/// <summary>
		/// Gets the operator based on sageId
		/// </summary>
		/// <param name="sageId">Sage Id o the operator to retrieve</param>
		/// <returns>Object of DMOperator</returns>
		public DMOperator this[string sageId]
		{
			get
			{
				// Uses the same key and comparison as Contains, but returns the operator itself,
				// or null when there is no match.
				foreach (DMOperator oper in InnerList)
				{
					if (string.Compare(oper.SageUserId, sageId, CASE_INSENSITIVE_COMPARE, Thread.CurrentThread.CurrentCulture) == 0)
						return oper;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the operator whose full name matches the full name built from the given domain and logon id.
		/// </summary>
		/// <param name="domain">Domain of the user</param>
		/// <param name="logonId">Logon Id of the user</param>
		/// <returns>Returns reference to matching operator if the full name built from the domain and logon id matched; else returns null</returns>
		public DMOperator GetDMOperatorForCredentials(string domain, string logonId)
		{
			// The full name is built by DMSecurityHelper, and the first operator whose FullName
			// equals it, ignoring case, is returned.
			string fullname = DMSecurityHelper.GetFullNameForDomainAndLogon(domain, logonId);
			foreach (DMOperator oper in InnerList)
			{
				if (string.Compare(oper.FullName, fullname, CASE_INSENSITIVE_COMPARE, Thread.CurrentThread.CurrentCulture) == 0)
					return oper;
			}
			return null;
		}
	}
}
