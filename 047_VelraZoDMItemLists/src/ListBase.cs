/*
 * ListBase wraps an IList of items together with a ServiceManager and leaves creation of a
 * matching ListPersist to each derived list. Derived classes either let the base create an
 * ArrayList or supply their own list, and from then on they work only through InnerList. Count,
 * Clear and the enumerator all pass straight through to that list, and SortedInnerList sorts it in
 * place when it is an ArrayList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelraZo.DMCommon;
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// ListBase provides the base implementation of a custom, extendable collection
	/// of items with support for adding, removing and modifying the collection's items.
	/// Each list has an internal collection that holds the list's items.
	/// </summary>
	public abstract class ListBase
	{
		/// <summary>
		/// Assigned only by the constructors; derived classes reach it through InnerList, and that
		/// list is shared by all operations rather than copied.
		/// </summary>
		private IList _innerList;
		/// <summary>
		/// Exposed to derived classes through ServiceManagerRef, mainly so they can pass it to the
		/// persistence objects they create.
		/// </summary>
		private ServiceManager _serviceManager;

		/// <summary>
		/// Creates a list persistence object singleton instance that represents this object
		/// </summary>
		/// <returns>Concrete list persistence class instance</returns>
		public abstract ListPersist CreateListPersist();

		// Private ctor to prevent default ctor usage.
		private ListBase()
		{
		}

		/// <summary>
		/// Constructor. Derived classes should call this to ensure that there is an inner object list
		/// </summary>
		/// <param name="serviceManager">Service Manager</param>
		protected ListBase(ServiceManager serviceManager)
		{
			// Derived lists built with this constructor, such as OperatorList and
			// OperatorGroupList, get an ArrayList, so SortedInnerList works for them.
			_innerList = new ArrayList(); // May be overrridden later
			_serviceManager = serviceManager;
		}

		/// <summary>
		/// Alternative constructor
		/// </summary>
		/// <remarks>
		/// Sometimes you already have an IList that you want to use as the inner list.
		/// For those cases use the alternative constructor.
		/// This sets the inner list with the supplied one.
		/// </remarks>
		/// <param name="serviceManager">Service Manager</param>
		/// <param name="list">IList that contains list items</param>
		protected ListBase(ServiceManager serviceManager, IList list)
		{
			_serviceManager = serviceManager;
			// The supplied list is used as given and is not copied, so anyone else holding it sees
			// every change made through this object.
			_innerList = list;
		}

		/// <summary>
		/// Returns the number fo items in the list
		/// </summary>
		public int Count
		{
			get { return InnerList.Count; }
		}

		/// <summary>
		/// Clears the list of its items
		/// </summary>
		public void Clear()
		{
			InnerList.Clear();
		}

		/// <summary>
		/// Inner list of items 
		/// </summary>
		public IList InnerList
		{
			get { return _innerList; }
		}

		/// <summary>
		/// Gets the inner list sorted. Internal list type must be ArrayList (which it currently is).
		/// </summary>
		public ArrayList SortedInnerList
		{
			get
			{
				// The sort changes the order of the shared inner list and returns that same
				// instance. It relies on the items being comparable with one another.
				ArrayList sortedInnerList = InnerList as ArrayList;
				if (sortedInnerList != null)
					sortedInnerList.Sort();
				else
					throw new DMBaseException("InnerList is not an ArrayList and cannot be sorted.");
				// When the inner list is not an ArrayList, for example a list passed to the second
				// constructor, the getter throws DMBaseException instead of returning.
				return sortedInnerList;
			}
		}

		/// <summary>
		/// Exposes the enumerator of the inner list
		/// </summary>
		/// <returns>An enumerator that iterates through the items in the inner list</returns>
		public IEnumerator GetEnumerator()
		{
			// A public GetEnumerator lets foreach run over the list object itself;
			// OperatorList.GetSageUsersForOperatorList depends on this.
			return InnerList.GetEnumerator();
		}

		/// <summary>
		/// Accessor to the service manager reference
		/// </summary>
		protected ServiceManager ServiceManagerRef
		{
			get { return _serviceManager; }
		}
	}
}
