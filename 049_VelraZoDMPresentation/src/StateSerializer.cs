/*
 * Saves and loads a single object under one key in a Syncfusion AppStateSerializer backed by
 * isolated storage, scoped to the current user and assembly, with one store per storeName. The key
 * joins storeName with the optional instanceId and propertyName, so several windows can share a
 * store and still keep separate entries. Serialize writes to storage straight away.
 */
using System.IO.Compression;
using Syncfusion.Runtime.Serialization;
using System.IO.IsolatedStorage;

namespace VelraZo.DMPresentation
{
    public sealed class StateSerializer
    {
        private AppStateSerializer _appStateSerializer;
        private string _stateLookupKey;

        public StateSerializer(string storeName)
            : this(storeName, null)
        {
        }

        public StateSerializer(string storeName, string instanceId)
            : this(storeName, instanceId, null)
        {
        }

        public StateSerializer(string storeName, string instanceId, string propertyName)
        {
            // maintain a single file per window/project kind (not in a single file per user scheme)
            _appStateSerializer = new AppStateSerializer(SerializeMode.IsolatedStorage, storeName, IsolatedStorageScope.User | IsolatedStorageScope.Assembly);
            _stateLookupKey = CreateStateLookupKey(storeName, instanceId, propertyName);
        }

        public object Deserialize()
        {
            // Returns whatever was stored under the key; the caller casts it.
            return _appStateSerializer.DeserializeObject(_stateLookupKey);
        }

        public void Serialize(object obj)
        {
            _appStateSerializer.SerializeObject(_stateLookupKey, obj);
            // Flushes straight away instead of waiting for the serializer to persist later.
            _appStateSerializer.PersistNow();
        }

        /// <summary>
        /// Empty or null parts are left out: ("Grid", "7", "Cols") gives "Grid:7:Cols" and ("Grid",
        /// null, "Cols") gives "Grid:Cols", the same key as ("Grid", "Cols", null).
        /// </summary>
        private static string CreateStateLookupKey(string storeName, string instanceId, string propertyName)
        {
            string stateLookupKey = storeName;
            if (instanceId != null && instanceId.Length > 0)
            {
                stateLookupKey += ":" + instanceId;
            }

            if (propertyName != null && propertyName.Length > 0)
            {
                stateLookupKey += ":" + propertyName;
            }

            return stateLookupKey;
        }
    }
}
