using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// This contract defines the act of obtaining a valid target to send a message
    /// to.
    /// </summary>
    [Guid( "32065AF8-3005-3DC2-BD5C-97EE1BD7150E" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IRoutingCatalogTarget
    {

        /// <summary>
        /// The name of the message target. This property is expected to map 
        /// to a PortName in a MessageBoard Routing Catalog.
        /// </summary>

        String TargetId
        {
            // TargetId is the key that IRoutingCatalogTargets.Find and Remove match on.
            get; set;
        }

        /// <summary>
        /// Property for what execution environment is used to create the target.
        /// </summary>

        String ExecutionEnvironment
        {
            // ExecutionEnvironment selects how the target is created.
            get; set;
        }

        /// <summary>
        /// Property for the qualified type name of the message target.
        /// </summary>

        String QualifiedTypeName
        {
            // QualifiedTypeName is the type that is created for this target.
            get; set;
        }

        /// <summary>
        /// Property for the location of the type name.
        /// </summary>

        String Assembly
        {
            // Assembly names the assembly holding QualifiedTypeName.
            get; set;
        }

        /// <summary>
        /// Property for the location of the type name.
        /// </summary>

        String Location
        {
            // Location gives the place where the type name is found.
            get; set;
        }

        /// <summary>
        /// Property for the uri of the target definition.
        /// </summary>

        String URI
        {
            // URI is the address of the target definition.
            get; set;
        }

        /// <summary>
        /// HasReturnParams, CacheTarget and similar flags are held as strings rather than Boolean,
        /// so they keep the text read from the catalog XML.
        /// </summary>
        String HasReturnParams
        {
            get; set;
        }

        /// <summary>
        /// This is an XPath expression kept as raw text from the catalog entry.
        /// </summary>
        String XPathExpression
        {
            get; set;
        }

        /// <summary>
        /// CacheTarget is a string flag that is read from the catalog entry.
        /// </summary>
        String CacheTarget
        {
            get; set;
        }

        /// <summary>
        /// FactoryId names the factory used to create the target.
        /// </summary>
        String FactoryId
        {
            get; set;
        }
        /// <summary>
        /// Raw xml returned here.
        /// </summary>
        string Xml
        {
            // Xml is read-only and reflects the target's current properties.
            get;
        }
    }
}
