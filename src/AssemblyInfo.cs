using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

[assembly: System.Reflection.AssemblyCompany("IBK투자증권")]
[assembly: System.Reflection.AssemblyConfiguration("")]
[assembly: System.Reflection.AssemblyCopyright("Copyright © IBK투자증권 2021")]
[assembly: System.Reflection.AssemblyDescription("계좌개설통계")]
[assembly: System.Reflection.AssemblyFileVersion("1.2.1.7")]
[assembly: System.Reflection.AssemblyProduct("Inspection")]
[assembly: System.Reflection.AssemblyTitle("Inspection")]
[assembly: System.Reflection.AssemblyTrademark("")]
[assembly: System.Reflection.AssemblyVersion("1.2.1.7")]
[assembly: System.Runtime.InteropServices.Guid("baedebaa-e4aa-459d-8254-ad9b928e9b53")]
