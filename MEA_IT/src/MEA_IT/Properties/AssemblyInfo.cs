using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("MEA-IT")]
[assembly: AssemblyDescription("Impedance test of microelectrode arrays")]
[assembly: AssemblyCompany("Example Instruments")]
[assembly: AssemblyProduct("MEA-IT")]
[assembly: AssemblyCopyright("Copyright © Example Instruments")]
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("MEA_IT.Tests")]
[assembly: AssemblyVersion("1.1.0.0")]
[assembly: AssemblyFileVersion("1.1.0.0")]

namespace MEA_IT.Properties
{
}
