using System.Reflection;
using System.Runtime.InteropServices;

[assembly: ComVisible(false)]

#if BUILD_LANG_EN_US
[assembly: AssemblyTitle("F66-Free Bridge.Lib")]
[assembly: AssemblyDescription("F66-Free Bridge.Lib.")]
[assembly: AssemblyConfiguration("en-us")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("Bridge.Lib")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
#endif
#if BUILD_LANG_ZH_CN
[assembly: AssemblyTitle("F66-free驱动管理Bridge.Lib")]
[assembly: AssemblyDescription("F66-free驱动管理外联Bridge.Lib")]
[assembly: AssemblyConfiguration("zh-cn")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("F66 FreeDrv Bridge.Lib")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
#endif
