// Stand-in for WPF's Application, which Mono lacks (it has no PresentationFramework): it lets the
// DeviceService methods that hand a callback to the shell's dispatcher be compiled here.
using System.Reflection;

namespace System.Windows
{
    /// <summary>
    /// As in any test host, no WPF application runs: Current is null.
    /// </summary>
    public class Application
    {
        public static Application Current
        {
            get { return null; }
        }
    }
}

namespace Dorrevia.MiniScada.WinUI.Common.Tests
{
    using System;

    internal static class NoWpfApplication
    {
        /// <summary>
        /// Answers the load of PresentationFramework with this assembly, which holds Application.
        /// </summary>
        public static void Register()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                new AssemblyName(e.Name).Name == "PresentationFramework" ? typeof(System.Windows.Application).Assembly : null;
        }
    }
}
