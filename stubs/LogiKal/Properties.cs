// Stand-in for the LogiKal program and its APIs (not the real LogiKal): assembly information.
// The V2 proxy reports the file version of <api path>\LogiDll.dll as the program version; a copy of
// this assembly placed there reports the version below.
using System.Reflection;

[assembly: AssemblyTitle("LogiKal API stand-in")]
[assembly: AssemblyVersion("11.4.34.3")]
[assembly: AssemblyFileVersion("11.4.34.3")]
