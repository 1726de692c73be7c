using System.Resources;


[assembly: System.Reflection.AssemblyVersion("9.7.0.0")]
[assembly: System.Reflection.AssemblyFileVersion("16.0.000.0000")]
[assembly: System.Reflection.AssemblyInformationalVersion("9.7.0.0")]

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: System.Reflection.AssemblyTitle("Brightfield Document Management")]
[assembly: System.Reflection.AssemblyDescription("Brightfield Document Management")]
[assembly: System.Reflection.AssemblyConfiguration("Release")]
[assembly: System.Reflection.AssemblyProduct("Brightfield Document Management")]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.
[assembly: System.Runtime.InteropServices.ComVisible(false)]
