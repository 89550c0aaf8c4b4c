// Stand-ins for the Visual Studio shell's Microsoft.VisualStudio.PlatformUI.Shell types, which are not
// served by any registry: a view and the WPF controls of the document tab strip, shaped by what 001 does with them.
namespace Microsoft.VisualStudio.PlatformUI.Shell
{
    public class View
    {
        public object Content { get; set; }
    }
}

namespace Microsoft.VisualStudio.PlatformUI.Shell.Controls
{
    public class DockTarget : System.Windows.Controls.Border
    {
    }

    public class ReorderTabPanel : System.Windows.Controls.Panel
    {
    }

    public class GroupControlTabItem : System.Windows.Controls.TabItem
    {
    }

    public class DragUndockHeader : System.Windows.Controls.ContentControl
    {
    }
}
