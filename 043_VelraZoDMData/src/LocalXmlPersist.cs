using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Xml;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMData.Resources;

using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// This class is responsible for performing xml serialization (persistence) to local file system.
    /// </summary>
    public class LocalXmlPersist : IXmlFilePersist
    {
        #region IXmlFilePersist Members
        /// <summary>
        /// Gets a <see cref="IXmlFileInfo"/> object that contains the xml data and last write
        /// time of the file.
        /// </summary>
        /// <param name="filespec"></param>
        /// <returns></returns>
        virtual public IXmlFileInfo GetXmlFileInfo(IXmlFileSpec filespec)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "LocalXmlPersist.GetXmlFileInfo");
            
            string localSpec = BuildCategoryFilePath(filespec.Category, filespec.FileName);

            bool exists = File.Exists(localSpec);

            // make sure we _always_ return a valid time
            DateTime dt = DateTime.Now;

            string xml = string.Empty;

            if (exists)
            {
                try
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.XmlResolver = null;
                    xdoc.Load(localSpec);
                    // Only the root element's xml is kept, so the declaration and any comments or
                    // processing instructions outside the root are dropped.
                    xml = xdoc.DocumentElement.OuterXml;
                }
                catch(XmlException)
                {
                    // trap this - the file may not be a proper xml file so we need to
                    // open manually and do the best we can.
                    using (StreamReader sr = File.OpenText(localSpec))
                    {
                        // Content that cannot be parsed as xml is returned as raw text, so callers
                        // may receive xml that is not well-formed.
                        xml = sr.ReadToEnd();
                        sr.Close();
                    }
                    
                }

                // The time is read after loading, from the same file the xml came from.
                dt = File.GetLastWriteTime(localSpec);
            }
            return new XmlFileInfo(exists, dt, xml);
        }

        /// <summary>
        /// Saves the specified <see cref="IXmlFileInfo"/> LOCALLY using an optimistic concurrency
        /// mechansim
        /// </summary>
        /// <remarks>
        /// If the LastWriteTime passed in does not match what is already saved, a
        /// <see cref="DMConcurrencyException"/> is thrown.  If and only if the last write time passed
        /// in matches the file date saved, is the file saved.  It is
        /// important for client code to note that the contents of a <see cref="IXmlFileInfo.Xml"/> will be overwritten
        /// without notice.  
        /// </remarks>
        virtual public DateTime Save(IXmlFileSpec filespec, DateTime lastWrite, string xml)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "LocalXmlPersist.Save");

            string localSpec = BuildCategoryFilePath(filespec.Category, filespec.FileName);

            if (File.Exists(localSpec))
            {
                DateTime diskLastWrite = File.GetLastWriteTime(localSpec);

                // The ticks must match exactly. A copy or a touch that changes the write time
                // causes a conflict even when the content is the same.
                if (lastWrite.Ticks != diskLastWrite.Ticks)
                {
                    throw new DMConcurrencyException(localSpec + Resources.DMData.msgSaveConflict);
                }
            }

            // The save runs through the virtual overload, so subclass behaviour such as a backup
            // or a DocuVault push also applies to conditional saves. The check and the write are
            // not atomic.
            return Save(filespec, xml);
        }
        
        /// <summary>
        /// Saves the specified <see cref="IXmlFileInfo"/> LOCALLY.
        /// </summary>
        virtual public DateTime Save(IXmlFileSpec filespec, string xml)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "LocalXmlPersist.Save");
            string localSpec = BuildCategoryFilePath(filespec.Category, filespec.FileName);

            // CreateText would fail on a read-only file, so the attribute is cleared first.
            TurnOffReadOnlyAttribute(localSpec);

            // The file is truncated and rewritten as UTF-8 text; a failure partway can leave it
            // partly written.
            using (StreamWriter sw = File.CreateText(localSpec))
            {
                sw.Write(xml);
                sw.Flush();
                sw.Close();
            }

            // The new write time is returned so the caller can pass it to its next conditional
            // save.
            return File.GetLastWriteTime(localSpec);
        }

        virtual public void Delete(IXmlFileSpec filespec)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "LocalXmlPersist.Delete");
            string localSpec = BuildCategoryFilePath(filespec.Category, filespec.FileName);

            // only if the file exists, delete.
            if (File.Exists(localSpec))
            {
                File.Delete(localSpec);
            }
        }


        virtual public DateTime LastWrite(IXmlFileSpec filespec)
        {
            DateTime dt = DateTime.MinValue;

            string localSpec = BuildCategoryFilePath(filespec.Category, filespec.FileName);

            if (File.Exists(localSpec))
            {
                dt = File.GetLastWriteTime(localSpec);
            }

            return dt;
        }
        private static string BuildCategoryFilePath(string category, string fileName)
        {
            string localSpec = ServerLocator.BuildLocalFilePath(category, fileName);

            if (!string.IsNullOrEmpty(fileName))
            {
                string baseDir = Path.GetDirectoryName(Path.GetFullPath(
                    ServerLocator.BuildLocalFilePath(category, Path.GetFileName(fileName))));
                string fullPath = Path.GetFullPath(localSpec);

                if (baseDir == null ||
                    !fullPath.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        "The file '{0}' is outside the folder of category '{1}'.", fileName, category));
                }
            }

            return localSpec;
        }

        /// <summary>
        /// Turns off the readonly attribute for the specified file   
        /// </summary>
        static void TurnOffReadOnlyAttribute(string localSpec)
        {
            if (File.Exists(localSpec))
            {
                FileAttributes fa = File.GetAttributes(localSpec);

                if ((fa & FileAttributes.ReadOnly) != 0)
                {
                    // XOR clears the flag here only because the check above showed it was set.
                    File.SetAttributes(localSpec, File.GetAttributes(localSpec) ^ FileAttributes.ReadOnly);
                }
            }
        }

        #endregion

    } // end of class
}
