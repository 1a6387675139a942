using System.Reflection;
using System.Runtime.InteropServices;
[assembly:AssemblyTitle("ZalraLix")]
[assembly:AssemblyDescription("")]
[assembly:AssemblyConfiguration("")]
[assembly:AssemblyCompany("Example Software")]
[assembly:AssemblyProduct("ZalraLix")]
[assembly:AssemblyCopyright("Copyright © 2006-2020 Example Software")]
[assembly:AssemblyTrademark("")]
[assembly:AssemblyCulture("")]
[assembly:ComVisible(false)]
[assembly:Guid("2f6c0c2c-1e84-47f1-b02b-943c9f52f94d")]
[assembly:AssemblyVersion("2.3.5.11")]
[assembly:AssemblyFileVersion("2.3.5.11")]
