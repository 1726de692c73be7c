using System;

namespace VelraZo.DMServiceManager
{
	/// <summary>
	/// LocalKeys, not widely used...  These keys and properties should be implemented
	/// with concrete dependancies within their immediate context. There is a difference
	/// between logically deviding code within an application and globalizing dependancies
	/// within a black box framework.
	/// LocalKeys are only applicable within an SDK/Framework that uses the Service Manager
	/// as a decoupled middle wear for black box objects that need to communcate globally, outside
	/// the domain of the application.
	/// </summary>
	public sealed class LocalKeys 
    {
        /// <summary>
        /// These strings are keys into the local service state; ServiceManager reads ContextXml and
        /// ReturnValue directly, so their values must stay in step with the services.
        /// </summary>
        public const string ContextXml = "ContextXml";
        public const string Index = "Index";
        public const string Document = "Document";
        public const string ReturnValue = "ReturnValue";
        public const string ConfigurationMediator = "ConfigurationMediator";
        public const string Parameters = "Parameters";
    }
}
