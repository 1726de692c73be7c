/*
 * Saves a domain account's credentials to an encrypted settings file and reads them back to run
 * code under that account. SaveCredentials binary-serializes a DVCredentials object, encrypts the
 * bytes with DES under a fixed key and IV, and writes them to DVCfg.cf in the server settings
 * folder. RetrieveCredentials reverses those steps, with a binder that admits only DVCredentials.
 * An instance loads the credentials lazily, on Begin or on the first read of DVAccount or
 * DVDomain, and caches the account and domain in fields. Begin and End bracket an impersonation,
 * and disposing ends it and releases the ImpersonateUser.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Sage.Diagnostics;
using Sage.Security;
using Sage.LinkedSourceCodeFiles;
using VelraZo.DMCommon;

namespace STO.LinkedSourceCodeFiles
{
    // NOTE: Hard coded link to DMCommon.DVCredentials 
    internal class DVImpersonator: IDisposable
    {
        // local data members
        private string _dvAct = string.Empty;
        private string _dvDom = string.Empty;
        private ImpersonateUser _user;
        private bool _disposed = false;
        
        #region common static methods and properties (available for use without creating an instance)
        /// <summary>
        /// Each value goes through ArgumentValidator before anything is written. The method returns
        /// true on completion, and failures in serializing, encrypting or writing surface as
        /// exceptions rather than as false.
        /// </summary>
        internal static bool SaveCredentials(string dvAct, string dvPd, string dvDom)
        {
            ArgumentValidator.ValidateNonEmptyString(dvAct, "dvAct", "STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials");
            ArgumentValidator.ValidateNonEmptyString(dvPd, "dvPd", "STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials");
            ArgumentValidator.ValidateNonEmptyString(dvDom, "dvDom", "STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials");
            DVCredentials credentials = new DVCredentials();
            credentials.dvAct = dvAct;
            credentials.dvPd = dvPd;
            credentials.dvDom = dvDom;
            byte[] credentialsBytes = DVImpersonator.SerializeObjectToByteArray(credentials);
            // The algorithm, key and IV must match the decrypt call in RetrieveCredentials.
            // Changing any of them leaves files written earlier unreadable.
            credentialsBytes = Cryptography.EncryptBytes(credentialsBytes, CryptoAlgorithm.DES, DVImpersonator.EncryptionKey, DVImpersonator.EncryptionIV);
            // The file name and folder must match those used in RetrieveCredentials.
            string credentialsPathFile = Path.Combine(ServerLocator.ServerSettingsFolderPath, "DVCfg.cf");
            CryptoSerializer.WriteBytesToBinaryFile(credentialsPathFile, credentialsBytes);
            return true;
        }
        /// <summary>
        /// Probes by running a full Begin on a throwaway instance. Any exception, such as a missing
        /// file, a failed decrypt, a rejected type or a failed logon, yields false. Dispose in the
        /// finally block ends any impersonation that started, so the caller's identity is restored
        /// either way.
        /// </summary>
        internal static bool CanImpersonate()
        {
            bool canImpersonate = true;
            DVImpersonator tempImpersonator = new DVImpersonator();
            try
            {
                // Begin() internally attempts to retrieve the credientials which we want to
                // prevent the client or query service from doing.
                tempImpersonator.Begin();
            }
            catch (Exception)
            {
                canImpersonate = false;
            }
            finally
            {
                tempImpersonator.Dispose();
            }
            return canImpersonate;
        }
        #endregion
        
        #region instance methods and encapsulated properties 

        /// <summary>
        /// The first call reads the file and builds the ImpersonateUser, and later calls reuse it,
        /// so one instance reads the file at most once here. The fields are set only after
        /// ImpersonateUser is constructed, so if that constructor throws, DVAccount will still
        /// reload from the file.
        /// </summary>
        internal void Begin()
        {
            if (_user == null)
            {
                DVCredentials credentials = DVImpersonator.RetrieveCredentials();
                _user = new ImpersonateUser(credentials.dvDom, credentials.dvAct, credentials.dvPd);
                _dvDom = credentials.dvDom;
                _dvAct = credentials.dvAct;
            }
            // Each call is expected to be paired with End, which Dispose also calls.
            _user.BeginImpersonation();
        }
        internal void End()
        {
            // Only called End if we actually "Begin" impersonation. 
            if(_user != null)
            {
                _user.EndImpersonation();
            }

        }
        internal string DVAccount
        {
            get
            {
                // The file is read only while the cached account is empty. The domain is filled in
                // at the same time, so a later DVDomain read reuses it.
                if (string.IsNullOrEmpty(_dvAct))
                {
                    DVCredentials credentials = DVImpersonator.RetrieveCredentials();
                    _dvAct = credentials.dvAct;
                    _dvDom = credentials.dvDom;
                }
                return _dvAct;
            }
        }
        internal string DVDomain
        {
            get
            {
                // The check uses the account field, not the domain, because both are always set
                // together. A stored empty domain therefore does not cause a reread.
                if (string.IsNullOrEmpty(_dvAct))
                {
                    DVCredentials credentials = DVImpersonator.RetrieveCredentials();
                    _dvAct = credentials.dvAct;
                    _dvDom = credentials.dvDom;
                }
                return _dvDom;
            }
        }
        #endregion

        #region "private properties and methods"
        private static byte[] EncryptionIV
        {
            // A new array is built on every read, so a caller cannot alter the value other calls
            // receive. DES takes an 8-byte IV.
            get { return (new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 }); }
        }
        private static byte[] EncryptionKey
        {
            // DES takes an 8-byte key, and the same bytes serve both encryption and decryption.
            get { return (new byte[] { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 }); }
        }
        
        private static byte[] SerializeObjectToByteArray(object objectToSerialize)
        {
            byte[] keysBytes = null;
            using (Stream memoryStream = (Stream)new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(memoryStream, objectToSerialize);
                keysBytes = new byte[memoryStream.Length];
                // The stream is rewound after writing. Without this, Read would start at the end
                // and copy nothing into the buffer.
                memoryStream.Position = 0;
                memoryStream.Read(keysBytes, 0, (int)memoryStream.Length);
            }
            return keysBytes;
        }
        /// <summary>
        /// Null input returns null without creating a formatter. RetrieveCredentials then falls
        /// back to an empty DVCredentials.
        /// </summary>
        private static object DeserializeObjectBytes(byte[] objectBytes)
        {
            object deserializedObject = (object)null;
            //First we need a memory stream to read from
            if (objectBytes != null)
            {
                using (Stream memoryStream = (Stream)new MemoryStream(objectBytes))
                {
                    //Now you have your stream - create a binary formatter for deserialization
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // The binder is set before Deserialize, so any type in the stream other than
                    // DVCredentials throws SerializationException.
                    formatter.Binder = new CredentialsBinder();
                    deserializedObject = (object)formatter.Deserialize(memoryStream);
                }
            }
            //return the object to caller
            return deserializedObject;
        }
        private static DVCredentials RetrieveCredentials()
        {
            DVCredentials dvc = new DVCredentials();
            string req = Path.Combine(ServerLocator.ServerSettingsFolderPath, "DVCfg.cf");
            byte[] vals = CryptoSerializer.ReadBytesFromBinaryFile(req);
            vals = Cryptography.DecryptBytes(vals, CryptoAlgorithm.DES, DVImpersonator.EncryptionKey, DVImpersonator.EncryptionIV);
            object obj = DeserializeObjectBytes(vals);
            if (obj != null)
            {
                dvc = (DVCredentials)obj;
            }
            // If deserialization produced null, the result is a fresh DVCredentials with its
            // fields unset.
            return dvc;
        }

        // Only the credentials type may be materialized from the settings file.
        private sealed class CredentialsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type allowedType = typeof(DVCredentials);
                // Only the type's full name is compared. The assembly name in the stream is
                // ignored, so DVCredentials binds no matter which assembly the file recorded.
                if (typeName == allowedType.FullName)
                {
                    return allowedType;
                }
                throw new SerializationException("Unexpected type in credentials file: " + typeName);
            }
        }
        #endregion

        #region IDisposable methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag turns repeat calls into no-ops. End runs before _user.Dispose, so
        /// impersonation stops before the user object is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                End();
                if (_user != null)
                {
                    _user.Dispose();
                }
            }
            _disposed = true;
        }

        ~DVImpersonator()
        {
            // This runs only when Dispose was never called, because Dispose suppresses
            // finalization.
            Dispose(false);
        }
        #endregion
    }
}
