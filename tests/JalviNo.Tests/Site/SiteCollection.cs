using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

// The site's pages start System.Web, which outside a web host swaps the process's configuration
// system once, for one that finds none of the test's settings (connection strings). It is started
// here, when the test assembly loads, and the test's configuration put back before any test runs;
// test classes do not run in parallel, so none reads the settings while a page is being set up.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalviNo.Tests.Site
{
    internal static class SiteStart
    {
        [ModuleInitializer]
        internal static void StartSystemWeb()
        {
            SiteHarness.KeepConfig();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
