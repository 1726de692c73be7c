using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Writes messages to a storage entity.
    /// We have added the GuidAttribute for the purpose of finding the
    /// interface via the registry for the purposes of marshalling thru IDispatch.
    /// </summary>
	[ComVisible(true)]
    [Guid("197E435D-4369-4b18-AC61-3642154C4139")]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	public interface IMessageWriter
    {
        /// <summary>
        /// MessageWriter needs to write to a given database using a message that
        /// it forms.
        /// </summary>
        /// <param name="storage">A reference to a storage entity.</param>
        void SaveToStorage( Object storage,
            String messageTypeDescriptor, Object arguments );
        /// <summary>
        /// MessageWriter needs to write to a given location using a message that
        /// it forms.
        /// </summary>
        /// <param name="storageLocation">A URI for a storage entity.</param>
        void SaveToStorageLocation( String storageLocation, String messageTypeDescriptor, Object arguments );
	}
}
