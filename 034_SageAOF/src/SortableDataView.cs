using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Permissions;

namespace Sage.AOF
{
	/// <summary>
	/// An <see cref="IBindingList"/> implementation for <see cref="DataViews"/>
	/// </summary>
	public class SortableDataView : IBindingList, ITypedList
	{
		/// <summary>
		/// Empty means no sort column; DoSort throws if asked to sort while this is still empty.
		/// </summary>
		private string _sortColumn = "";
		private System.Data.DataView _view = null;
		private System.ComponentModel.IBindingList _bindingListView = null;
		private System.Collections.IList _listView = null;
		private System.ComponentModel.ITypedList _typedListView = null;
		/// <summary>
		/// Holds the row views in display order while _sorted is true. The indexer, IndexOf,
		/// CopyTo, GetEnumerator and Find read from here instead of the underlying view.
		/// </summary>
		private System.Collections.ArrayList _sortedArray = new System.Collections.ArrayList();
		private bool _sorted = false;
		private System.ComponentModel.PropertyDescriptor _sortProperty = null;
		/// <summary>
		/// Set by Table_ColumnChanged and consumed by the next ListChanged from the view, so a
		/// plain ItemChanged reorders rows only when the sort column itself was edited.
		/// </summary>
		private bool _resortRequired = false;
		private System.ComponentModel.ListSortDirection _listSortDirection = ListSortDirection.Ascending;
		/// <summary>
		/// True only for the duration of AddNew, so the ListChanged raised by the new row appends
		/// it rather than rebuilding the order.
		/// </summary>
		private bool _addNewRowOnly = false;
		private System.ComponentModel.ListChangedEventHandler _listChanged;
		/// <summary>
		/// Keyed by column name, case-sensitively. Find and DoSort look up comparers here.
		/// </summary>
		private System.Collections.Hashtable _comparerHash = new System.Collections.Hashtable();

		public SortableDataView(System.Data.DataRow parentRow, string parentIDColumnName,
			string childTableName, string parentIDColumnNameInChildTable, string sort,
			System.Data.DataViewRowState rowState)
		{
			DataSet ds = parentRow.Table.DataSet;
			System.Data.DataTable dtChild = ds.Tables[childTableName];
			// default to the child table's sort if no sort is supplied
			if(sort == null || sort.Length == 0)
			{
				sort = dtChild.DefaultView.Sort;
			}
			object oParentID = parentRow[parentIDColumnName];

			// string type is handled specially to make sure the string is quoted 
			string rowFilter = null;

			// String and DateTime values are quoted and any embedded quote is doubled, as the
			// DataView filter syntax requires. For example, O'Brien becomes ChildCol = 'O''Brien',
			// while an int 42 stays unquoted as ChildCol = 42.
			if(dtChild.Columns[parentIDColumnNameInChildTable].DataType.Equals(System.Type.GetType("System.String")) || 
				dtChild.Columns[parentIDColumnNameInChildTable].DataType.Equals(System.Type.GetType("System.DateTime")))
			{
				rowFilter = string.Format("{0} = '{1}'", parentIDColumnNameInChildTable, oParentID.ToString().Replace("'", "''"));
			}
			else
			{
				rowFilter = string.Format("{0} = {1}", parentIDColumnNameInChildTable, oParentID.ToString());
			}

			//
			// Construct the view
			//

			System.Data.DataView view = new System.Data.DataView(dtChild, rowFilter,
				sort, rowState);
			_view = view;
			_bindingListView = _view;
			_listView = _view;
			_typedListView = _view;
			
			// Subscribing to both events is what keeps the sorted copy current. Both handlers run
			// on the underlying table and view, so this instance stays referenced by them.
			view.Table.ColumnChanged += new DataColumnChangeEventHandler(Table_ColumnChanged);
			_bindingListView.ListChanged += new ListChangedEventHandler(_bindingListView_ListChanged);

			// Every column gets a culture-aware default comparer. DoSort can therefore only fail
			// for an empty or unknown column name.
			AddDefaultComparers();
		}

		public SortableDataView(System.Data.DataView view)
		{
			_view = view;
			_bindingListView = _view;
			_listView = _view;
			_typedListView = _view;
		
			view.Table.ColumnChanged += new DataColumnChangeEventHandler(Table_ColumnChanged);
			_bindingListView.ListChanged += new ListChangedEventHandler(_bindingListView_ListChanged);
		
			AddDefaultComparers();
		}

		public System.Data.DataView UnderlyingDataView
		{
			get{return _view;}
		}

		public void Sort(string columnName,ListSortDirection direction)
		{
			_sortColumn = columnName;
			// Sorting by name leaves SortProperty null even though IsSorted becomes true.
			_sortProperty = null;
			_listSortDirection = direction;
			_sorted = true;
			Sort();
		}

		public void SetComparer(string columnName, IComparer comparer)
		{
			// A null comparer for a known column restores the culture default. A null comparer for
			// an unknown column is ignored, and a non-null one is added.
			if(_comparerHash.Contains(columnName))
			{
				if(comparer == null)
				{
					_comparerHash[columnName] = new Comparer(CultureInfo.CurrentCulture);
				}
				else
				{
					_comparerHash[columnName] = comparer;
				}
			}
			else if(comparer != null)
			{
				_comparerHash.Add(columnName,comparer);
			}
		}

		private void Sort()
		{
			_resortRequired = false;
			// The underlying view is returned to its natural order. AddNewRowToSortedList depends
			// on this, because it assumes the newest row is last in _listView. Any sort string
			// given at construction is discarded here.
			_bindingListView.RemoveSort();

			if (_addNewRowOnly)
			{
				AddNewRowToSortedList();
			}
			else
			{
				DoSort();
			}

			if (_listChanged != null)
			{
				// A single Reset tells bound controls to reread every position, because the whole
				// order may have changed.
				_listChanged(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
			}
		}

		private void DoSort()
		{ 		
			ArrayList list = new ArrayList();
			IComparer comparer = null;
			// Sorting with no column selected, or by a name that has no comparer, throws a plain
			// Exception rather than falling back to the view's order.
			if(_sortColumn.Length > 0 && _comparerHash[_sortColumn] != null)
			{
				comparer = (IComparer)_comparerHash[_sortColumn];
			}
			else
			{
				throw new Exception(string.Format("Unable to sort by {0}.  No IComparer implementation supplied", _sortColumn));
			}
		
			foreach(System.Data.DataRowView view in _listView)
			{
				// Each entry pairs the sort column's value with its row view. After sorting only
				// the row views are kept.
				list.Add(new DictionaryEntry(view[_sortColumn], view));
			}
			MergeSort sorter = new MergeSort();
			sorter.DoSort(list, _listSortDirection == ListSortDirection.Descending, comparer);
			_sortedArray.Clear();
			foreach(DictionaryEntry de in list)
			{
				_sortedArray.Add(de.Value);
			}
		}

		private void AddNewRowToSortedList()
		{
			if(_listView.Count > 0)
			{
				// The newest row is taken to be the last one in the unsorted view, so it lands at
				// the end of the sorted list whatever its value.
				DataRowView drv = (DataRowView)_listView[_listView.Count - 1];
				_sortedArray.Add(drv);
			}
		}
		private void AddDefaultComparers()
		{
			foreach(DataColumn column in _view.Table.Columns)
			{
				// Hashtable.Add throws on a repeated key, so this must run once per instance,
				// before any SetComparer call.
				_comparerHash.Add(column.ColumnName, new Comparer(CultureInfo.CurrentCulture));
			}
		}

		#region IBindingList Implementation

		/// <summary>
		/// Adds the <see cref="PropertyDescriptor"/> to the indexes used for searching
		/// </summary>
		/// <param name="property">The <see cref="PropertyDescriptor"/> to add to the index</param>
		public void AddIndex(System.ComponentModel.PropertyDescriptor property)
		{
			_bindingListView.AddIndex(property);
		}

		/// <summary>
		/// Returns whether or not this list allows new rows to be added
		/// </summary>
		public bool AllowNew
		{
			get{return _bindingListView.AllowNew;}
		}

		/// <summary>
		/// Applies a sort 
		/// </summary>
		/// <param name="property">The <see cref="PropertyDescriptor"/> to sort by</param>
		/// <param name="direction">The direction to sort in</param>
		public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
		{
			_sorted = true;
			_sortProperty = property;
			// The property's Name is used as the column key for both comparer lookup and row value
			// access.
			_sortColumn = property.Name;
			_listSortDirection = direction;

			Sort();
		}

		public System.ComponentModel.PropertyDescriptor SortProperty
		{
			get{return _sortProperty;}
		}

		/// <summary>
		/// Removes any existing sort that has been applied
		/// </summary>
		public void RemoveSort()
		{
			_sortProperty = null;
			_sortColumn = "";
			_sorted = false;
			// _sortedArray is not cleared here. It simply stops being read once _sorted is false.
			if(_listChanged != null)
			{
				_listChanged(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
			}
		}

		/// <summary>
		/// Finds the index of the item with the given key within the given property
		/// </summary>
		/// <param name="property">The <see cref="PropertyDescriptor"/> to search against</param>
		/// <param name="key">The value to find within the list</param>
		/// <returns>The index of the item, or -1 if the item was not found</returns>
		public int Find(PropertyDescriptor property, object key)
		{
			// When sorted, the search is linear and returns the first match in display order. When
			// unsorted, it defers to the view's own index-based Find.
			if(_sorted)
			{
				IComparer comparer = null;
				// A property with no registered comparer falls back to CompareValues' same-type
				// IComparable check.
				if(_comparerHash.Contains(property.Name))
				{
					comparer = (IComparer)_comparerHash[property.Name];
				}
				int i = -1;
				System.Data.DataRowView drv;
				for(int j = 0; j < _sortedArray.Count; j++)
				{
					drv = (DataRowView)_sortedArray[j];
					if((drv != null)&&(CompareValues(key, drv[property.Name],comparer) == 0))
					{	
						i = j;
						break;
					}
				}
				return i;
			}
			else
			{
				return _bindingListView.Find(property, key);
			}
		}

		/// <summary>
		/// Returns whether or not this list supports sorting
		/// </summary>
		public bool SupportsSorting
		{
			get{return true;}
		}

		/// <summary>
		/// Returns whether or not this list is currently sorted
		/// </summary>
		public bool IsSorted
		{
			get{return _sorted;}
		}

		/// <summary>
		/// Returns whether or not this list allows rows to be removed
		/// </summary>
		public bool AllowRemove
		{
			get{return _bindingListView.AllowRemove;}
		}

		/// <summary>
		/// Returns whether or not supports searching by the <see cref="Find"/> function
		/// </summary>
		public bool SupportsSearching
		{
			get{return _bindingListView.SupportsSearching;}
		}

		/// <summary>
		/// Returns the current sort direction
		/// </summary>
		public ListSortDirection SortDirection
		{
			get{return _listSortDirection;}
		}
 
		/// <summary>
		/// Occurs when the list changes or an item in the list changes
		/// </summary>
		public event ListChangedEventHandler ListChanged 
		{ 
			// The add and remove accessors lock on this instance, so subscribing from other
			// threads does not lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{ 
				_listChanged += value; 
			} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{ 
				_listChanged -= value; 
			} 
		} 

		/// <summary>
		/// Returns whether or not this list will raise change notifications via the <see cref="ListChanged"/> event
		/// </summary>
		public bool SupportsChangeNotification
		{
			get{return true;}
		}

		/// <summary>
		/// Adds a new row to the list
		/// </summary>
		/// <returns>The new object that was added</returns>
		/// <remarks>The newly added item will appear at the end of the list, regardless of how it has been sorted</remarks>
		public object AddNew()
		{
			try
			{
				// The flag is reset in finally even if the view throws, so later list changes
				// trigger a full re-sort again.
				_addNewRowOnly = true;
				return _bindingListView.AddNew();
			}
			finally
			{
				_addNewRowOnly = false;
			}
		}

		/// <summary>
		/// Returns whether or not this list supports editing
		/// </summary>
		public bool AllowEdit
		{
			get{return _bindingListView.AllowEdit;}
		}


		/// <summary>
		/// Removes the <see cref="PropertyDescriptor"/> from the list of indexes used for searching
		/// </summary>
		/// <param name="property">The <see cref="PropertyDescriptor"/> to remove</param>
		public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
		{
			_bindingListView.RemoveIndex(property);
		}
		#endregion

		#region IList Implementation
		/// <summary>
		/// Gets or sets the object at the given index in the list
		/// </summary>
		public object this[int index]
		{
			get
			{
				if(_sorted)
				{
					// The check runs only in debug builds. In release, an out-of-range index
					// surfaces as ArrayList's ArgumentOutOfRangeException.
					Debug.Assert((index >= 0) && (index < _sortedArray.Count), 
						"index is out of range");

					return _sortedArray[index];
				}
				else
				{
					return _listView[index];
				}
			}
			set
			{
				throw new Exception("Can't set the item through the view");
			}
		}

		/// <summary>
		/// Removes the element at the specified index in the list
		/// </summary>
		/// <param name="index">The index of the element to remove</param>
		public void RemoveAt(int index)
		{
			if(_sorted)
			{
				// The display position is mapped back to the row's position in the underlying view
				// before removing. Afterwards the sorted copy is rebuilt.
				System.Data.DataRowView drv = (DataRowView)_sortedArray[index];
				int i = _listView.IndexOf(drv);
				_listView.RemoveAt(i);	
				Sort();
			}
			else
			{
				_listView.RemoveAt(index);
			}
		}

		/// <summary>
		/// Inserts an item into the list at the specified index
		/// </summary>
		/// <param name="index">The index at which to insert the item in the list</param>
		/// <param name="value">The object to insert in the collection</param>
		/// <exception cref="ArgumentOutOfRangeException">index is not a valid index for the list</exception>
		public void Insert(int index, object value)
		{
			_listView.Insert(index, value);
		}

		/// <summary>
		/// Removes all items from the list
		/// </summary>
		public void Clear()
		{
			_listView.Clear();
			// After clearing, reads go straight to the underlying view until a sort is applied
			// again.
			_sorted = false;
			_sortedArray.Clear();
		}
		
		/// <summary>
		/// Returns the index of the specified object in the list
		/// </summary>
		/// <param name="value">The value to return the index of</param>
		/// <returns>The index of the given object in the list, or -1 if the object is not found</returns>
		public int IndexOf(object value)
		{
			if(_sorted)
			{
				return _sortedArray.IndexOf(value);
			}
			else
			{
				return _listView.IndexOf(value);
			}
		}
		
		/// <summary>
		/// Returns a value indicating whether the list is read only
		/// </summary>
		public bool IsReadOnly
		{
			get{return _listView.IsReadOnly;}
		}
		
		/// <summary>
		/// Removes the given object from the list
		/// </summary>
		/// <param name="value">The value to remove</param>
		public void Remove(object value)
		{
			_listView.Remove(value);
		}

		/// <summary>
		/// Returns whether or not the list contains the specified object
		/// </summary>
		/// <param name="value">The value being searched for</param>
		public bool Contains(object value)
		{
			return _listView.Contains(value);
		}

		/// <summary>
		/// Add an object to the list
		/// </summary>
		/// <param name="value">The object to add</param>
		/// <returns>The index at which the value was added</returns>
		public int Add(object value)
		{
			return _listView.Add(value);
		}

		/// <summary>
		/// Gets a value indicating whether the list has a fixed size
		/// </summary>
		public bool IsFixedSize
		{
			get{return _listView.IsFixedSize;}
		}

		/// <summary>
		/// Gets a value indicating whether access to the list is synchronized
		/// </summary>
		/// <see cref="ICollection.SyncRoot"/>
		public bool IsSynchronized
		{
			get{return _listView.IsSynchronized;}
		}

		/// <summary>
		/// Gets the number of items in the list
		/// </summary>
		public int Count
		{
			// The count always comes from the underlying view, even while sorted.
			get{return _listView.Count;}
		}
		/// <summary>
		/// Copies the elements of the list to an <see cref="Array"/>, starting at the specified index
		/// </summary>
		/// <param name="array">Array to copy the elements to</param>
		/// <param name="index">The zero-based index in <b>array</b> at which copying begins</param>
		/// <exception cref="ArgumentNullException"><b>array</b> is a <see langword="null"/> reference</exception>
		/// <exception cref="ArgumentOutOfRangeException"><b>index</b> is less than zero</exception>
		/// <exception cref="ArgumentException"><b>array</b> is multidimensional -or- The number of elements in the <see cref="SortableDataView"/> is greater than the available space between <b>index</b> and the end of <b>array</b></exception>
		/// <exception cref="ArrayTypeMismatchException">The type of the source <see cref="SortableDataView"/> cannot be cast automatically to the type of the destination <b>array</b></exception>
		public void CopyTo(Array array, int index)
		{
			if(_sorted)
			{
				_sortedArray.CopyTo(array, index);
			}
			else
			{
				_listView.CopyTo(array, index);
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the list
		/// </summary>
		public object SyncRoot
		{
			get{return _listView.SyncRoot;}
		}

		/// <summary>
		/// Gets an enumerator that can iterate through the list
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> for this list</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			if(_sorted)
			{
				return _sortedArray.GetEnumerator();
			}
			else
			{
				return _bindingListView.GetEnumerator();
			}
		}

		#endregion Implementation

		private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{	
			// This only raises a flag. The reorder itself happens when the view's ListChanged for
			// the edit arrives.
			if(e.Column.ColumnName == _sortColumn)
			{
				_resortRequired = true;
			}
		}

		private void _bindingListView_ListChanged(object sender, ListChangedEventArgs e)
		{
			if(_sorted)
			{
				// only resort if the column being sorted changed
				if(_resortRequired || e.ListChangedType != ListChangedType.ItemChanged)
				{
					// Sort raises its own Reset, which replaces the original event.
					Sort();
					return;
				}
				if(_listChanged != null)
				{
					int sortedIndex = (e.NewIndex >= 0 && e.NewIndex < _listView.Count) ? _sortedArray.IndexOf(_listView[e.NewIndex]) : e.NewIndex;
					_listChanged(this, new ListChangedEventArgs(e.ListChangedType, sortedIndex, e.PropertyDescriptor));
				}
				return;
			}
			if(_listChanged != null)
			{
				// pass the event along
				_listChanged(this, e);
			}
		}

		#region ITypedList members

		/// <summary>
		/// Returns the collection of <see cref="PropertyDescriptor"/>s used to search and sort this list
		/// </summary>
		/// <param name="listAccessors">Not used in most implementations</param>
		/// <returns>A <see cref="PropertyDescriptorCollection"/> of the properties that can be used to search and sort this list</returns>
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return _typedListView.GetItemProperties(listAccessors);
		}

		/// <summary>
		/// Gets the name of the given list
		/// </summary>
		/// <param name="listAccessors">Not used in most implementations</param>
		/// <returns>A string containing the name of the list</returns>
		/// <remarks>This is generally used for getting the name of a child list, not the root list</remarks>
		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return _typedListView.GetListName(listAccessors);
		}

		#endregion

		private int CompareValues(object key, object value, IComparer comparer)
		{
			// DBNull sorts before every non-null value, and two DBNulls compare equal.
			if(key == DBNull.Value && value == DBNull.Value)
			{
				return 0;
			}
			else if(key == DBNull.Value)
			{
				return -1;
			}
			else if(value == DBNull.Value)
			{
				return 1;
			}
			else if(comparer != null)	
			{
				return comparer.Compare(key, value);
			}
			else if(key is IComparable && value.GetType() == key.GetType())
			{
				return ((IComparable)key).CompareTo(value);
			}
			// Values that have no comparer and are of different or non-comparable types compare as
			// equal, so Find reports them as a match.
			return 0;
		}
	}
}
