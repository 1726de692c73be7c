using System;
using Sage.Diagnostics;

namespace Sage.AOF
{
    /// <summary>
    /// Simple, generic bucket for holding somewhat arbitarily chosen settings,
    /// backed by the SettingsCoordinator, which guarantees serializability. 
    /// </summary>
    /// <typeparam name="T">Type of the data to be persisted.</typeparam>
    public class PersistedSettings<T> where T : new()
    {
        /// <summary>
        /// Constructs a new instance of the PersistedSettings class.
        /// </summary>
        /// <param name="bucketName">The name of the bucket that the settings wlll be addressed in.</param>
        /// <param name="fileName">The name of the file to be readed and written to.</param>
        public PersistedSettings(string bucketName, string fileName)
        {
            // Both names are required up front, so Load and Save never run with an empty bucket or
            // file name.
            ArgumentValidator.ValidateNonEmptyString(bucketName, "bucketName", GetType().FullName);
            ArgumentValidator.ValidateNonEmptyString(fileName, "fileName", GetType().FullName);
            _settings.BucketName = bucketName;
            _settingsCoordinatorFileName = fileName;
            // Data starts as a new T, so it is non-null before the first Load.
            _data = new T();
        }

        /// <summary>
        /// Forces the settings to be refreshed from the persisted media. 
        /// </summary>
        /// <returns>True if succesful, false otherwise.</returns>
        /// <remarks>Any previously un-Store()ed Data property setting will be lost.</remarks>
        public bool Load()
        {
            /* 
             * Save the present data object in case the load
             * fails and we need to return to the old data.
             */
            T saveCurrent = _data;

            // Any exception from loading is ignored and shows up only as a false return.
            try
            {
                _data = (T)_settings.Load(_settingsCoordinatorFileName, typeof(T), true);
            }
            catch (System.Exception)
            {
                _data = saveCurrent;
                return false;
            }

            // A failed or null load keeps the previous data, so Data stays non-null unless the
            // caller set it to null.
            bool loaded = _data != null;
            if (_data == null)
            {
                _data = saveCurrent;
            }
            return loaded;
        }

        /// <summary>
        /// Attempts to store the data to the persisted media.
        /// </summary>
        /// <returns>True if the operation was sucessful, false otherwise.</returns>
        public bool Save()
        {
            bool success = false;
            // Any exception from storing is ignored and reported only as false.
            try
            {
                _settings.Store(_settingsCoordinatorFileName, _data, true);
                success = true;
            }
            catch (System.Exception)
            {
            }

            return success;
        }

        /// <summary>
        /// The data to be persisted.
        /// </summary>
        public T Data
        {
            get { return _data; }
            set { _data = value; }
        }
        private readonly string _settingsCoordinatorFileName;
        private T _data;
        private SettingsCoordinator _settings = new SettingsCoordinator();
    }
}
