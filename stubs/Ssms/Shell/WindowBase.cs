// Stand-in for the Visual Studio shell's Microsoft.VisualStudio.Platform.WindowManagement.DTE.WindowBase,
// which is not served by any registry: only the members that 001 reads, DockViewElement by reflection.
namespace Microsoft.VisualStudio.Platform.WindowManagement.DTE
{
    public class WindowBase
    {
        public string Caption { get; set; }

        public EnvDTE.Document Document { get; set; }

        internal Microsoft.VisualStudio.PlatformUI.Shell.View DockViewElement { get; set; }
    }
}
