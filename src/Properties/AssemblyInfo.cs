using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("BralaRa")]
[assembly: AssemblyProduct("BralaRa")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("BralaRa.Tests")]
[assembly: InternalsVisibleTo("OutlookHost")]
