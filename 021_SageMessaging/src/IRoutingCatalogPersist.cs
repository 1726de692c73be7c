using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// This contract defines the act of persisting/depersisting an object
    /// that conforms to the IRoutingCatalog contract.
    /// in a file.
    /// </summary>
    [Guid( "48EDACB1-4298-3FBA-B856-6BA8CE0114BF")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IRoutingCatalogPersist
    {
        /// <summary>
        /// FileName is the file used by Create, Load and Save, while the ...File, LoadFrom and
        /// SaveTo methods take an explicit name instead.
        /// </summary>
        String FileName{ get; set;}

        /// <summary>
        /// Method to create an empty file to work with.
        /// </summary>

        void Create();

        /// <summary>
        /// Method to load from a default file defined in the local configuration
        /// data file.
        /// </summary>

        void Load();

        /// <summary>
        /// Method to save to a default file defined in the local cnfiguration
        /// data file.
        /// </summary>

        void Save();

        /// <summary>
        /// Method to create an empty file to work with.
        /// </summary>
        /// <param name="fileName">The file to create.</param>
   
        void CreateFile( String fileName );

        /// <summary>
        /// Method to load from the given file name.
        /// </summary>
        /// <param name="fileName">The file to load from.</param>
 
        void LoadFrom( String fileName );

        /// <summary>
        /// Method to save to the given file name.
        /// </summary>
        /// <param name="fileName">The file to save as.</param>
 
        void SaveTo( String fileName );
    }
}
