using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Individuation")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("DaltaVik")]
[assembly: AssemblyProduct("Individuation")]
[assembly: AssemblyCopyright("Copyright (c) 2018")]
[assembly: AssemblyTrademark("Bravelin")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersionAttribute("2018.12.12.1500")]
[assembly: ComVisible(false)]
[assembly: Guid("11ed3e51-0e5b-417e-aaa2-9e9c9e5a5886")]
[assembly: TargetFramework(".NETFramework,Version=v4.5", FrameworkDisplayName=".NET Framework 4.5")]
