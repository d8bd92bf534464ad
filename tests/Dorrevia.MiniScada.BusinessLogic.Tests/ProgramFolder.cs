using System;
using System.Reflection;
using Dorrevia.MiniScada.Utilities;
using Xunit;

// The tests share the program folder and the files in it, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorrevia.MiniScada.BusinessLogic.Tests
{
    /// <summary>
    /// The program finds its files (the translation file) beside its entry assembly. The test
    /// runner has none in the test's domain, so the tests name the folder the program would be in.
    /// </summary>
    internal static class ProgramFolder
    {
        public static void Set(string folder)
        {
            typeof(Globals).GetField("_programFilesDirectory", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, folder);
        }

        public static void SetToTestOutput()
        {
            Set(AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
