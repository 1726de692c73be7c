/*
 * Creates MessageBoard instances from the default catalog, from a single catalog file, from an
 * in-memory message set, or from every matching file in a folder. The static methods do the work.
 * The explicit IMessageBoardFactory and IMessageBoardFactory2 members forward to them, so callers
 * through either interface reach the same logic. For a folder, each file is loaded either as a
 * plain catalog or by decrypting it with the given key. All files are merged into one catalog, and
 * the board is built from that catalog's RoutingCatalogMessages.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Sage.LinkedSourceCodeFiles;

namespace Sage.Messaging
{
    [Guid("2C3BD5D7-CEEA-4205-B6B8-271A8BB417D6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Sage.LS1.Messaging.MessageBoardFactory.1.0")]
    public class MessageBoardFactory : MarshalByRefObject, IMessageBoardFactory, IMessageBoardFactory2
    {
        public static IMessageBoard CreateMessageBoardFromDefaultCatalogFile()
        {
            // Same as Make: the board builds a default MessageRoutingCatalog itself.
            return Make();
        }

        public static IMessageBoard Make()
        {
            return new MessageBoard();
        }

        public static IMessageBoard CreateMessageBoardFromCatalogFile(string routingCatalogFileName)
        {
            return new MessageBoard(routingCatalogFileName);
        }

        public static IMessageBoard CreateMessageBoardFromCatalogFolder(string pathToCatalogFolder)
        {
            // Defaults to every .xml file in the folder, read without decryption.
            return CreateMessageBoardFromCatalogFolder(pathToCatalogFolder, "*.xml", null);
        }

        public static IMessageBoard CreateMessageBoardFromCatalogFolder(string pathToCatalogFolder, string fileSearchPattern, byte[] key)
        {
            // Checked up front so a missing folder surfaces as RoutingCatalogParseException
            // carrying a DirectoryNotFoundException, rather than as an error from
            // Directory.GetFiles.
            if (!Directory.Exists(pathToCatalogFolder))
            {
                throw new RoutingCatalogParseException(Strings.CatalogFolderNotFound, new DirectoryNotFoundException(pathToCatalogFolder + " Does not exist."));
            }

            IRoutingCatalog combinedCatalog = CombineAllCatalogs(pathToCatalogFolder, fileSearchPattern, key);
            // Only the merged message set is passed on, and the board builds its own catalog from
            // it; combinedCatalog itself is not kept.
            return new MessageBoard(combinedCatalog.RoutingCatalogMessages);
        }

        private static IRoutingCatalog CombineAllCatalogs(string pathToCatalogFolder, string fileSearchPattern, byte[] key)
        {
            IRoutingCatalog combinedCatalog = new MessageRoutingCatalog();
            // Files are merged in the order Directory.GetFiles returns them, which the file system
            // decides. A folder with no matching files gives an empty combined catalog.
            string[] catalogFiles = Directory.GetFiles(pathToCatalogFolder, fileSearchPattern);

            foreach (string catalogFile in catalogFiles)
            {
                IRoutingCatalog current = new MessageRoutingCatalog();
                // With a key, every matching file is decrypted using CryptoAlgorithm.DES, that key
                // and CryptoConstants.IV, and the resulting text is parsed as catalog messages.
                // Without a key, each file is loaded directly by path. One key serves all files in
                // the folder.
                if (key != null)
                {
                    IRoutingCatalogMessages catalogMsgs = new RoutingCatalogMessages(
                                CryptoSerializer.DecryptBinaryFileToString(
                                    catalogFile, CryptoAlgorithm.DES, key, CryptoConstants.IV));
                    current.RoutingCatalogMessages = catalogMsgs;
                }
                else
                {
                    current = new MessageRoutingCatalog(catalogFile);
                }
                // Each file's catalog is folded into the running combined catalog through
                // MergeCatalog.
                combinedCatalog.MergeCatalog(current);
            }
            //Missing file handled later when a new MessageRoutingCatalog is created with 
            //the RoutingCatalogMessages collection (to support versions).
            return combinedCatalog;
        }

        public static IMessageBoard CreateMessageBoardFromRoutingCatalogMessages(IRoutingCatalogMessages routingCatalogMsgs)
        {
            return new MessageBoard(routingCatalogMsgs);
        }

        // Prepares object for marshaling.
        public override object InitializeLifetimeService()
        {
            //never expire use of this object.
            return null;
        }

        #region interface IMessageBoardFactory

        IMessageBoard IMessageBoardFactory.CreateMessageBoardFromDefaultCatalogFile()
        {
            return Make();
        }

        IMessageBoard IMessageBoardFactory.CreateMessageBoardFromCatalogFile(string routingCatalogFileName)
        {
            return CreateMessageBoardFromCatalogFile(routingCatalogFileName);
        }
        
        IMessageBoard IMessageBoardFactory.CreateMessageBoardFromRoutingCatalogMessages(IRoutingCatalogMessages routingCatalogMsgs)
        {
            return CreateMessageBoardFromRoutingCatalogMessages(routingCatalogMsgs);
        }

        #endregion

        #region interface IMessageBoardFactory2

        IMessageBoard IMessageBoardFactory2.Make()
        {
            return Make();
        }

        /// <summary>
        /// Forwards to the one-argument overload, so this entry point always uses *.xml and no key.
        /// </summary>
        IMessageBoard IMessageBoardFactory2.CreateMessageBoardFromCatalogFolder(string pathToCatalogFolder)
        {
            return CreateMessageBoardFromCatalogFolder(pathToCatalogFolder);
        }

        #endregion
    }
}
