using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
	/// <summary>
	/// Iterator for a parsed message type descriptor.
	/// </summary>
	[Guid( "47CC5431-B91F-49f9-B7CF-9D98CD1DE3DE")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
    [ComVisible(true)]
    public interface IMessageTypeDescriptorIterator
    {
        /// <summary>
        /// Move to next element.
        /// </summary>
        /// <returns>True if there is another element to process.</returns>
        Boolean MoveNext();
        /// <summary>
        /// Property for the current value in the iterator.
        /// </summary>
        String Value{ get;}
        /// <summary>
        /// Method to get an attribute from the current element.
        /// </summary>
        /// <param name="attrName">The attribute to get.</param>
        /// <returns>Value of the attribute. Note this method
        /// returns the locally overloaded values when they exist
        /// else it returns the base classes XmlNode version.</returns>
        String GetAttribute( String attrName );
        /// <summary>
        /// XML for the current element.
        /// </summary>
        String OuterXml{ get; }
        /// <summary>
        /// Inner XML for the current element.
        /// </summary>
        String InnerXml{ get; }
        /// <summary>
        /// Text for the current element.
        /// </summary>
        String InnerText{ get; }
    }
}
