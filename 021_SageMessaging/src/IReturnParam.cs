using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// An interface for storing a return param sent from a message sender
    /// to a message responder.
    /// </summary>
    [Guid( "A7FB9996-3617-30FD-AF40-81FF9A6C5283")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IReturnParam
    {
        /// <summary>
        /// The name of this parameter.
        /// </summary>
        /// <returns>The name as a String.</returns>

        String Name
        {
            // Name is the key that IReturnParams.Find matches against.
            get; set;
        }

        /// <summary>
        /// Property for the value of the parameter.
        /// </summary>
        /// <returns>The value as a System.String.</returns>

        String Value
        {
            // Value is distinct from Text. Value holds the declared value and Text holds the
            // element's inner text.
            get;
            set;
        }

        /// <summary>
        /// Property for the InnerText value of the parameter.
        /// </summary>
        /// <returns>The value as a System.String.</returns>

        String Text
        {
            // Text is read-only because it is derived from the parameter's XML content.
            get;
        }

        /// <summary>
        /// Property for the type of the parameter.
        /// </summary>
        /// <returns>The type associated with this parameter, which in some cases
        /// cannot be strongly typed for what ever reason such as when the value
        /// type is "object".</returns>

        String Type
        {
            // Type is held as a string name, so an "object" value carries no strong type.
            get; set;
        }

        /// <summary>
        /// Property for the underlying value of the parameter.
        /// </summary>
        /// <returns>The value as a System.String.</returns>

        String Xml
        {
            // Xml is the full element form of the parameter, and writing it may change Name, Value
            // and Type.
            get; set;
        }
    }
}
