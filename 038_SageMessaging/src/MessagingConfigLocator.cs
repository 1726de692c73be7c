using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Sage.Activation;
using Sage.Configuration;
using Sage.Remoting;

namespace Sage.Messaging
{
    /// <summary>
    /// Finds the messaging configuration: the version folder
    /// {LibraryManager.SharedConfigLocation}/Messaging/Version 3.0 and its sub folders RoutingCatalogs
    /// (one folder of catalogs per board, e.g. RemoteTargetService), TargetFactories and
    /// SupportedProxies; and creates the message target factories a catalog target asks for.
    /// </summary>
    [ComVisible(false)]
    public static class MessagingConfigLocator
    {
        public const string VersionFolderName = "Version 3.0";

        private static string MessagingFolderPath
        {
            get { return Path.Combine(LibraryManager.SharedConfigLocation, "Messaging"); }
        }

        public static string VersionFolderPath
        {
            get
            {
                string path = Path.Combine(MessagingFolderPath, VersionFolderName);
                if (!Directory.Exists(path))
                {
                    throw new MessagingBaseException(string.Format(CultureInfo.CurrentCulture,
                        Strings.VersionDirectoryNotFoundAtSpecialpathFormat, VersionFolderName, MessagingFolderPath));
                }
                return path;
            }
        }

        public static string RoutingCatalogFoldersPath
        {
            get { return SubFolder("RoutingCatalogs", Strings.RoutingCatalogFoldersSubFolderNotFoundAtFormat); }
        }

        internal static string TargetFactoriesPath
        {
            get { return SubFolder("TargetFactories", Strings.TargetFactoriesSubFolderNotFoundAtFormat); }
        }

        internal static string SupportedProxiesPath
        {
            get { return SubFolder("SupportedProxies", Strings.SupportedProxiesSubFolderNotFoundAtFormat); }
        }

        /// <summary>
        /// The factory for a catalog target's FactoryId: the built-in managed and unmanaged defaults,
        /// else the &lt;TargetFactory Id Assembly Type [Codebase]/&gt; of that Id in the TargetFactories folder.
        /// </summary>
        public static IMessageTargetFactory CreateMessageTargetFactory(string key)
        {
            if (key == TargetFactories.DEF_MANAGED_TARGET_FACTORY_KEY)
            {
                return new ManagedMessageTargetFactory();
            }
            if (key == TargetFactories.DEF_UNMANAGED_TARGET_FACTORY_KEY)
            {
                return new UnmanagedMessageTargetFactory();
            }
            foreach (string file in Directory.GetFiles(TargetFactoriesPath, "*.xml"))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);
                foreach (XmlElement factory in doc.SelectNodes("//TargetFactory"))
                {
                    if (factory.GetAttribute("Id") == key)
                    {
                        return (IMessageTargetFactory)TypeFactory.CreateDotNetComponent(
                            factory.GetAttribute("Assembly"), factory.GetAttribute("Type"), factory.GetAttribute("Codebase"));
                    }
                }
            }
            throw new MessagingBaseException(string.Format(CultureInfo.CurrentCulture, Strings.CouldNotCreateFormat, key));
        }

        private static string SubFolder(string name, string notFoundFormat)
        {
            string versionFolder = VersionFolderPath;
            string path = Path.Combine(versionFolder, name);
            if (!Directory.Exists(path))
            {
                throw new MessagingBaseException(string.Format(CultureInfo.CurrentCulture, notFoundFormat, name, versionFolder));
            }
            return path;
        }
    }

    /// <summary>
    /// Creates .NET targets: a local target is an instance of QualifiedTypeName from Assembly (URI, when
    /// given, is the folder holding the assembly); a remote target is the object published at URI.
    /// </summary>
    [ComVisible(false)]
    internal sealed class ManagedMessageTargetFactory : IMessageTargetFactory
    {
        public object Create(IRoutingCatalogTarget catTarget, string msgTypeDescriptor, object argument)
        {
            object target;
            if (catTarget.Location == "remote")
            {
                CountedChannelRegistrar.RegisterClient(catTarget.URI);
                TypeReader reader = new TypeReader(catTarget.QualifiedTypeName, catTarget.Assembly, string.Empty, catTarget.URI);
                target = new TypeFactory(reader).GetRemoteObject();
            }
            else
            {
                target = TypeFactory.CreateDotNetComponent(catTarget.Assembly, catTarget.QualifiedTypeName, catTarget.URI);
            }
            if (target == null)
            {
                throw new MessageTargetInvokeException(Strings.IMessageTargetFactoryCouldNotCreateTarget);
            }
            return target;
        }
    }

    /// <summary>
    /// Creates COM targets from the ProgId in QualifiedTypeName.
    /// </summary>
    [ComVisible(false)]
    internal sealed class UnmanagedMessageTargetFactory : IMessageTargetFactory
    {
        public object Create(IRoutingCatalogTarget catTarget, string msgTypeDescriptor, object argument)
        {
            Type comType = null;
            try
            {
                comType = Type.GetTypeFromProgID(catTarget.QualifiedTypeName);
            }
            catch (Exception)
            {
            }
            if (comType == null)
            {
                throw new MessageTargetInvokeException(string.Format(CultureInfo.CurrentCulture,
                    Strings.CannotCreateUnmanagedTargetProgIDNotRegisteredFormat, catTarget.QualifiedTypeName));
            }
            return Activator.CreateInstance(comType);
        }
    }
}
