using System.Reflection;

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyTitle("Create Transact Misc Products Xml")]
[assembly: AssemblyDescription("Create Misc Products XMLs")]
[assembly: AssemblyConfiguration("Advanced")]
[assembly: AssemblyCompany("ZenlaVel Transact")]
[assembly: AssemblyProduct("Calrivel Enterprise")]
[assembly: AssemblyCopyright("(c) 2010 ZenlaVel")]
[assembly: AssemblyTrademark("ZenlaVel")]
[assembly: AssemblyCulture("")]		

//
// Version information
//
[assembly: AssemblyVersion("9.6.0.0")]

#if NO_KEYS // key files absent: built unsigned (see the .csproj)
#elif !TEST
	#warning Not test
    [assembly: AssemblyKeyFile("..\\..\\..\\..\\keys\\bribefen.snk")]
#else
    #warning Test
    [assembly: AssemblyKeyFile("..\\..\\..\\..\\Keys\\bribefen.test.snk")]
#endif
