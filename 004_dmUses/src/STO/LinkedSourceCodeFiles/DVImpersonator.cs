/*
 * Stores one account, password and domain set as an encrypted binary file in the server settings
 * folder, then reads it back to run code under that account. SaveCredentials serializes a
 * DVCredentials object with BinaryFormatter, encrypts the bytes with DES under the fixed key and
 * IV, and writes DVCfg.cf. RetrieveCredentials reverses those steps and uses a binder that rejects
 * any other type. An instance loads the set lazily, either on Begin or on the first read of
 * DVAccount or DVDomain, and caches account and domain in fields. It keeps one ImpersonateUser
 * that Begin starts, End stops and Dispose releases.
 */
using System;
using System.IO;
using Sage.Security;
using Sage.Diagnostics;
using Sage.LinkedSourceCodeFiles;
using VelraZo.DMCommon;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace STO.LinkedSourceCodeFiles
{
    /// <summary>
    /// Pair Begin with End or Dispose. Dispose calls End first, so a using block or the finally in
    /// CanImpersonate ends any active impersonation before the ImpersonateUser is released.
    /// </summary>
    class DVImpersonator : IDisposable
    {
        #region fields
        /// <summary>
        /// Created on the first Begin and reused afterwards, so later Begin calls skip the file
        /// read.
        /// </summary>
        ImpersonateUser _user;
        private string _dvAct = string.Empty;
        private string _dvDom = string.Empty; 
        /// <summary>
        /// Set after the first Dispose, so End and the release of _user run at most once even if
        /// Dispose is called again.
        /// </summary>
        private bool _disposed;
        #endregion
        
        #region properties
        /// <summary>
        /// Builds a new array on every read, so a caller that changes the returned bytes does not
        /// alter later encryptions.
        /// </summary>
        private static byte[] EncryptionIV
        {
            get
            {
                byte[] iv = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
                return iv;
            }
        }
        private static byte[] EncryptionKey
        {
            get
            {
                byte[] key = { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
                return key;
            }
        }
        #endregion
       
        #region internals
        /// <summary>
        /// Returns true whenever it returns at all. A failure in any of the calls it makes leaves
        /// by exception rather than by a false result.
        /// </summary>
        internal static bool SaveCredentials(string dvAct, string dvPd, string dvDom)
        {
            ArgumentValidator.ValidateNonEmptyString(dvAct, "dvAct", typeof(DVImpersonator).FullName + ".SaveCredentials");
            ArgumentValidator.ValidateNonEmptyString(dvPd, "dvPd", typeof(DVImpersonator).FullName + ".SaveCredentials");
            ArgumentValidator.ValidateNonEmptyString(dvDom, "dvDom", typeof(DVImpersonator).FullName + ".SaveCredentials");
                        
            DVCredentials dvc = new DVCredentials();
            dvc.dvAct = dvAct;
            dvc.dvPd = dvPd;
            dvc.dvDom = dvDom;
            // Serialize comes before encrypt because RetrieveCredentials decrypts first and then
            // deserializes; the two sequences must stay mirror images.
            byte[] dataToEncrypt = SerializeObjectToByteArray(dvc);
            byte[] data = Cryptography.EncryptBytes(dataToEncrypt, CryptoAlgorithm.DES, EncryptionKey, EncryptionIV);
            // Must be the same path that RetrieveCredentials builds, or later reads will look in
            // the wrong file.
            string fileName = Path.Combine(ServerLocator.ServerSettingsFolderPath, @"DVCfg.cf");
            CryptoSerializer.WriteBytesToBinaryFile(fileName, data);
            return true;
        }
        /// <summary>
        /// Tests the stored set by beginning impersonation on a throwaway instance. Any exception
        /// thrown while reading the file or starting impersonation gives false, and the finally
        /// always ends the impersonation through Dispose.
        /// </summary>
        internal static bool CanImpersonate()
        {
            bool result = true;
            DVImpersonator dvImp = new DVImpersonator();
            try
            {
                dvImp.Begin();
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                dvImp.Dispose();
            }
            return result;
        }
        internal void Begin()
        {
            // The file is read only on the first call. Later calls reuse the same ImpersonateUser,
            // so credentials saved after that point are not seen by this instance.
            if (_user == null)
            {
                DVCredentials dvc = RetrieveCredentials();
                _user = new ImpersonateUser(dvc.dvDom, dvc.dvAct, dvc.dvPd);
                _dvDom = dvc.dvDom;
                _dvAct = dvc.dvAct;
            }
            _user.BeginImpersonation();
        }
        internal void End()
        {
            // Does nothing when Begin never ran, which lets Dispose call it unconditionally.
            if (_user != null)
                _user.EndImpersonation();
        }
        internal string DVAccount
        {
            get
            {
                // An empty cached account means nothing has been loaded yet, and one load fills
                // both account and domain.
                if (string.IsNullOrEmpty(_dvAct))
                {
                    DVCredentials dvc = RetrieveCredentials();
                    _dvAct = dvc.dvAct;
                    _dvDom = dvc.dvDom;
                }
                return _dvAct;
            }
        }
        internal string DVDomain
        {
            get
            {
                // Tests the account field rather than the domain, relying on every load path
                // filling both fields together.
                if (string.IsNullOrEmpty(_dvAct))
                {
                    DVCredentials dvc = RetrieveCredentials();
                    _dvAct = dvc.dvAct;
                    _dvDom = dvc.dvDom;
                }
                return _dvDom;
            }
        }
        #endregion
        #region privates

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Sharing between two projects")]
        private static byte[] SerializeObjectToByteArray(object objectToSerialize)
        {
            byte[] result = null;
            using (Stream fStream = new MemoryStream())
            {
                BinaryFormatter binFormatter = new BinaryFormatter();
                binFormatter.Serialize(fStream, objectToSerialize);
                result = new byte[fStream.Length];
                // Rewinds before reading, because Serialize leaves the position at the end of the
                // stream.
                fStream.Position = 0;
                fStream.Read(result, 0, (int)fStream.Length);
            }

            return result;
        }

        /// <summary>
        /// Returns null for null input. Otherwise any exception from Deserialize, including the
        /// binder's rejection, propagates to the caller.
        /// </summary>
        private static object DeserializeObjectBytes(byte[] objectBytes)
        {
            object result = null;

            if (objectBytes != null)
            {
                using (Stream fStream = new MemoryStream(objectBytes))
                {
                    BinaryFormatter binFormatter = new BinaryFormatter();
                    // The binder must be set before Deserialize runs, so every type named in the
                    // stream is checked.
                    binFormatter.Binder = new CredentialsBinder();
                    result = binFormatter.Deserialize(fStream);
                }
            }
            return result;
        }

        /// <summary>
        /// Starts from an empty DVCredentials, so when deserialization yields null the empty object
        /// is returned as is.
        /// </summary>
        private static DVCredentials RetrieveCredentials()
        {
            DVCredentials dvc = new DVCredentials();
            string fileName = Path.Combine(ServerLocator.ServerSettingsFolderPath, @"DVCfg.cf");
            byte[] data = CryptoSerializer.ReadBytesFromBinaryFile(fileName);
            data = Cryptography.DecryptBytes(data, CryptoAlgorithm.DES, EncryptionKey, EncryptionIV);
            object encryptedData = DeserializeObjectBytes(data);
            if (encryptedData != null)
                dvc = (DVCredentials)encryptedData;
            return dvc;
        }

        /// <summary>
        /// Restricts deserialization to the stored credentials type.
        /// </summary>
        private sealed class CredentialsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type allowed = typeof(DVCredentials);
                // Matches on the full type name only and ignores assemblyName. Any other type name
                // throws and stops the whole deserialization.
                if (typeName == allowed.FullName)
                    return allowed;
                throw new SerializationException("Unexpected type in credentials data.");
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The disposing flag does not change the steps taken: Dispose and the finalizer both end
        /// impersonation and release _user.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                End();
                if (_user != null)
                    _user.Dispose();
            }
            _disposed = true;

        }
        ~DVImpersonator()
        {
            Dispose(false);
        }
        #endregion
    }
}
