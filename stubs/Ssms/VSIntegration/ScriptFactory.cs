// Stand-in for SQL Server Management Studio's Microsoft.SqlServer.Management.UI.VSIntegration.Editors.ScriptFactory,
// which is not served by any registry: the host keeps the active query window's connection in it.
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.Editors
{
    public class ScriptFactory
    {
        public CurrentlyActiveWndConnectionInfo CurrentlyActiveWndConnectionInfo { get; set; }
    }

    public class CurrentlyActiveWndConnectionInfo
    {
        public UIConnectionInfo UIConnectionInfo { get; set; }
    }
}
