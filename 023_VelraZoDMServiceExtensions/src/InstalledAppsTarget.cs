/*
 * Answers whether an application or a file is present, and caches each answer in the global
 * ServiceState so later checks skip the lookup. HandleMessage reads the request's context
 * parameter text and sends AppExists to IsInstalled and FileExists to FileExists, setting
 * ReturnValue. Any other message id, and any exception, becomes an ErrorResponse.
 * CacheServiceEventTarget calls both helpers directly.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading;

using Sage.GoldInterop;
using Sage.Configuration;
using Sage.Messaging;
using VelraZo.DMServiceExtensions.Resources;
using VelraZo.DMServiceManager;

namespace VelraZo.DMServiceExtensions
{
    public class InstalledAppsTarget : ServiceTargetBase
    {
        protected override IMessageResponse HandleMessage(MessageTypeDescriptorReader reader, ServiceState serviceState)
        {
            try
            {
                XmlNode xml = ContextNodeParams;
                // For AppExists this text is an application abbreviation; for FileExists it is a
                // URL that Paths.ResolveUrl turns into a path.
                string app = xml.InnerText;

                if (reader.MessageId == "AppExists")
                {
                    ReturnValue = IsInstalled(app, serviceState);
                }
                else if (reader.MessageId == "FileExists")
                {
                    ReturnValue = FileExists(app, serviceState);
                }
                else
                    throw new NotSupportedException(
                        String.Format(Thread.CurrentThread.CurrentCulture, Resources.DMServiceExtensions.errorInvalidMessageId, "InstalledAppsTarget",
                                      reader.MessageId));

                return new SuccessResponse("InstalledAppsTarget");
            }
            catch (Exception ex)
            {
                return new ErrorResponse(ex);
            }
        }

        /// <summary>
        /// On a cache miss, every installed app that has an abbreviation is cached as true in one
        /// pass, and the requested name is cached as false only if it was not found. For example,
        /// asking for SM when the list holds SM and PM stores both as true and returns true.
        /// Matching is case-sensitive equality.
        /// </summary>
        internal static bool IsInstalled(string app, ServiceState serviceState)
        {
            bool isInstalled = false;
            // see if the we have it cahced yet
            if (serviceState.Contains(app, ServiceStateScope.Global))
                isInstalled = (bool)serviceState.GetValue(app, ServiceStateScope.Global);
            else
            {
                tsxInstalledApps installedApps = new tsxInstalledApps();
                var apps = installedApps.GetApplicationInfo();
                foreach (var a in apps)
                {
                    if (!String.IsNullOrEmpty(a.Abbreviation))
                    {
                        // cache the value
                        serviceState.AddOrUpdateValue(a.Abbreviation, true, ServiceStateScope.Global);

                        // determine if the requested app is present
                        if (a.Abbreviation == app)
                        {
                            isInstalled = true;
                        }
                    }
                }
                // make sure we cache result
                if (!isInstalled)
                    serviceState.AddOrUpdateValue(app, isInstalled, ServiceStateScope.Global);
            }

            return isInstalled;
        }

        /// <summary>
        /// A directory counts as existing as well as a file. The result, true or false, is cached
        /// under the unresolved URL, so a file created later is not seen while that entry stays in
        /// state.
        /// </summary>
        internal static bool FileExists(string url, ServiceState serviceState)
        {
            bool exists = false;
            // see if the we have it cahced yet
            if (serviceState.Contains(url, ServiceStateScope.Global))
                exists = (bool)serviceState.GetValue(url, ServiceStateScope.Global);
            else
            {
                var filePath = Paths.ResolveUrl(url);
                exists = File.Exists(filePath) || Directory.Exists(filePath);
                // cache the value
                serviceState.AddOrUpdateValue(url, exists, ServiceStateScope.Global);
            }

            return exists;
        }
    }
}
