using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// A MessageTypeDescriptor reader. The Descriptor object
    /// is expected to abide by the MessageTypeDescriptorSchema.
    /// </summary>
    [Guid( "F18A97ED-23D0-4336-ABD2-F522A1446B25")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
    [ComVisible(true)]
	public interface IMessageTypeDescriptorReader
    {
        /// <summary>
        /// These members are the read-only counterparts of IMessageTypeDescriptor; only Xml can be
        /// set, and setting it loads the descriptor that the others read from.
        /// </summary>
        String MessageId{ get; }
        String LastSender{ get; }
        String Originator{ get; }
        Boolean MustHaveTarget{ get; }
        String OriginationTime{ get; }
        String SentTime{ get; }
        /// <summary>
        /// Xml is the one writable member, and it must be set before Select or the getters are
        /// used.
        /// </summary>
        String Xml{ get; set; }
        String ExtendedXml{ get; }
       /// <summary>
        /// Given a pre-loaded/prepared message type descriptor we
        /// give the resource supplier access to the document.
        /// The returned iterator allows the iteration thru the selected elements.
        /// </summary>
        /// <param name="xpathExpr">The XPath expression.</param>
        /// <returns>An iterator over the selected elements.</returns>
        IMessageTypeDescriptorIterator Select( String xpathExpr );
	}
}
