using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Handler for a message that returns nothing.
    /// </summary>
    [ComVisible(false)]
    public delegate void MessageHandler(string xmlTypeDescriptor, object arg);

    /// <summary>
    /// Handler for a message that returns a response.
    /// </summary>
    [ComVisible(false)]
    public delegate string MessageWithReturnHandler(string xmlTypeDescriptor, object arg);
}
