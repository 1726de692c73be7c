/*
 * Keeps DisplayItem objects in a typed list built on CollectionBase, and wraps plain strings as
 * new DisplayItems when they are added; the typed members pass straight through to the inner List.
 */
using System;
using System.Collections;
using Sage.Diagnostics;

namespace VelraZo.DMIndex
{
  public class DisplayItemCollection : CollectionBase
  {
    public DisplayItemCollection() { }

    /// <summary>
    /// Fills the new collection through AddRange, so the same element filtering applies.
    /// </summary>
    public DisplayItemCollection(IList list)
    {
      AddRange(list);
    }

    public DisplayItem this[int index]
    {
      get { return (DisplayItem)List[index]; }
      set { List[index] = value; }
    }

    /// <summary>
    /// The returned index is where the new wrapped item sits in the list.
    /// </summary>
    public int Add(string item)
    {
      return List.Add(new DisplayItem(item));
    }

    public int Add(DisplayItem item)
    {
      return List.Add(item);
    }

    public void AddRange(IList list)
    {
      ArgumentValidator.ValidateNonNullReference(list, "list", "DisplayItemCollection.AddRange");

      // Only strings and DisplayItems are added; null entries and elements of any other type are
      // skipped without error.
      foreach (object o in list)
      {
        if (o is string)
        {
          Add(o as string);
        }
        else if (o is DisplayItem)
        {
          Add(o as DisplayItem);
        }
      }
    }

    public bool Contains(DisplayItem item)
    {
      return List.Contains(item);
    }

    public int IndexOf(DisplayItem item)
    {
      return List.IndexOf(item);
    }

    public void Insert(int index, DisplayItem item)
    {
      List.Insert(index, item);
    }

    public void Remove(DisplayItem item)
    {
      List.Remove(item);
    }
  }
}
