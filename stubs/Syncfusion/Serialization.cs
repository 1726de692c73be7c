// Stand-in for the grid suite's application-state store (Syncfusion.Runtime.Serialization.AppStateSerializer):
// keyed objects kept in a binary-formatted file in isolated storage.
using System;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;

namespace Syncfusion.Runtime.Serialization
{
    public enum SerializeMode { IsolatedStorage }

    public class AppStateSerializer
    {
        private readonly string _storeName;
        private readonly IsolatedStorageScope _scope;
        private Hashtable _values;

        public AppStateSerializer(SerializeMode mode, object location) : this(mode, location, IsolatedStorageScope.User | IsolatedStorageScope.Assembly) { }

        /// <summary>
        /// The mode argument is ignored and only isolated storage is used. The suite's serializer
        /// also writes to files, streams or the registry, depending on the mode.
        /// </summary>
        public AppStateSerializer(SerializeMode mode, object location, IsolatedStorageScope scope)
        {
            _storeName = (location == null ? "AppState" : location.ToString()) + ".state";
            _scope = scope;
        }

        private IsolatedStorageFile Store() { return IsolatedStorageFile.GetStore(_scope, null, null); }

        private Hashtable Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Hashtable();
                using (IsolatedStorageFile store = Store())
                {
                    if (store.GetFileNames(_storeName).Length == 0) return _values;
                    using (Stream s = new IsolatedStorageFileStream(_storeName, FileMode.Open, FileAccess.Read, store))
                        _values = (Hashtable)new BinaryFormatter().Deserialize(s);
                }
                return _values;
            }
        }

        public void SerializeObject(string key, object value) { Values[key] = value; }

        public object DeserializeObject(string key) { return Values[key]; }

        /// <summary>Writes the kept objects to the store.</summary>
        public void PersistNow()
        {
            using (IsolatedStorageFile store = Store())
            using (Stream s = new IsolatedStorageFileStream(_storeName, FileMode.Create, FileAccess.Write, store))
                new BinaryFormatter().Serialize(s, Values);
        }
    }
}
