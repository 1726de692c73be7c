using System.Collections.Generic;
using System.Collections;
using Sage.Diagnostics;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>
    /// This will contain the list of ImportInfo and export data needed
    /// to sort import and export info by the priority enumeration in the
    /// CypressImportInfo class.
    /// </summary>
    /// <remarks>The data is sorted by the priority value as it is added in Add().</remarks>
    public class ConfigureResult
    {
        /// <summary>
        /// Keyed by import priority, so enumeration and integer indexing follow priority order.
        /// </summary>
        private SortedList _list;

        public ConfigureResult()
        {
            _list = new SortedList();
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates only the ResourceImportInfo values, in priority order, and leaves out the
            // keys.
            return _list.GetValueList().GetEnumerator();
        }

        #region Public methods
        public virtual ResourceImportInfo this[int index]
        {
            // The index is a position in priority order, not the priority value itself.
            get { return (ResourceImportInfo)_list.GetByIndex(index); }
        }
        public virtual ResourceImportInfo this[object key]
        {
            get { return (ResourceImportInfo)_list[key]; }       
        }
        /// <summary>
        /// Adds the resource to import to the sorted list.
        /// </summary>
        /// <param name="importInfo"></param>
        public virtual void Add(ResourceImportInfo importInfo)
        {
            ArgumentValidator.ValidateNonNullReference(importInfo, "importInfo", "ConfigureResult.Add");
            // Sort the stuff by the priorityor enumeration.
            _list.Add(importInfo.ImportTypeInfo.Priority, importInfo);
        }
        public virtual void Remove(object key)
        {
            _list.Remove(key);
        }
        public virtual void Clear()
        {
            _list.Clear();
        }
        #endregion Public methods
    }
}
