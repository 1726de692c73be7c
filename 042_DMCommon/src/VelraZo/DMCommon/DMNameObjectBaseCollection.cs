/*
 * Exposes the protected storage methods of NameObjectCollectionBase as public, overridable
 * members, giving a name-keyed collection that can also be read by position. Each member delegates
 * straight to the base class, so key handling follows its defaults: case-insensitive keys under
 * the parameterless constructor.
 */
using System.Collections.Specialized;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Provides an indexable collection based on the NameObjectCollectionBase class, implementing some utility
    /// functions based on the functions provided by NameObjectCollectionBase.
    /// </summary>
    public class DMNameObjectBaseCollection : NameObjectCollectionBase
    {
        public DMNameObjectBaseCollection()
        {
        }

        /// <summary>
        /// BaseAdd does not replace an existing key. A second Add with the same name stores another
        /// entry, and name lookups return the first one.
        /// </summary>
        public virtual void Add(string name, object value)
        {
            BaseAdd(name, value);
        }

        public virtual void Remove(string name)
        {
            BaseRemove(name);
        }

        public virtual void Remove(int index)
        {
            BaseRemoveAt(index);
        }
        
        public virtual object[] Values
        {
            get
            {
                return(BaseGetAllValues());
            }
        }

        public virtual void Clear()
        {
            BaseClear();
        }

        public virtual void Set(string name, object value)
        {
            BaseSet(name, value);
        }

        public virtual object this[string name]
        {
            get
            {
                return(BaseGet(name));
            }
            set
            {
                Set(name, value);
            }
        }

        public virtual object this[int index]
        {
            get
            {
                return(BaseGet(index));
            }
        }

        /// <summary>
        /// BaseGet returns null both for a missing name and for a name stored with a null value, so
        /// both cases report false here.
        /// </summary>
        public bool Contains(string name)
        {
            bool fContains = true;

            if (BaseGet(name) == null)
            {
                fContains = false;
            }

            return fContains;
        }
    }
}
