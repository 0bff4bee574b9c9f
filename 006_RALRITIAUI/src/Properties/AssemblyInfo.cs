using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("RALRITIA.UI")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("RALRITIA.Tests")]
