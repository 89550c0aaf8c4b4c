// Stand-in for SQL Server Management Studio's Microsoft.SqlServer.Management.UI.VSIntegration.ServiceCache,
// which is not served by any registry: the host sets both services, the add-in reads them.
using System;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

namespace Microsoft.SqlServer.Management.UI.VSIntegration
{
    public static class ServiceCache
    {
        /// <summary>Gives the connection of the active query window.</summary>
        public static ScriptFactory ScriptFactory { get; set; }

        /// <summary>Gives the host's services, such as its text manager (SVsTextManager).</summary>
        public static IServiceProvider ServiceProvider { get; set; }
    }

    /// <summary>Stand-in for SSMS's TextDocument; the add-in only names it.</summary>
    public class TextDocument
    {
    }
}
