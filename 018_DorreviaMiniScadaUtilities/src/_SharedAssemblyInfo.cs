#if FINAL
[assembly: System.Reflection.AssemblyProduct("MiniScada - final version")]
#elif PERFORMANCE
[assembly: System.Reflection.AssemblyProduct("MiniScada - Performance version")]
#else
[assembly: System.Reflection.AssemblyCompany("Dorrevia")]
[assembly: System.Reflection.AssemblyProduct("MiniScada - unsigned statndard version")]
[assembly: System.Reflection.AssemblyTrademark("")]
[assembly: System.Reflection.AssemblyCulture("")]
[assembly: System.Reflection.AssemblyVersion("2.3.0.12")]
#endif
