// Stand-in for SQL Server Management Studio 2012, the host that loads the add-in: its DTE2 with the
// windows, documents, command bars and window events that the add-in uses, its services, and the
// connection that its query windows open with. Plain objects, handed out through HostProxy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

namespace SsmsHost
{
    public partial class Host : IServiceProvider
    {
        /// <summary>The kind of a query window.</summary>
        public const string QueryWindowKind = Constants.vsDocumentKindText;

        /// <summary>The kind of Object Explorer, a tool window with no document.</summary>
        public const string ObjectExplorerKind = "{00000000-0000-0000-0000-000000000000}";

        // The connection that query windows open with; by default this machine, as its own user.
        public string ServerName { get; set; } = "localhost";
        public string DatabaseName { get; set; } = "master";
        public string UserName { get; set; } = Environment.UserName;
        public int AuthenticationType { get; set; }
        public string Password { get; set; }

        /// <summary>The menu bar, holding the "Tools" popup.</summary>
        public HostCommandBar MenuBar { get; } = new HostCommandBar();

        /// <summary>Captions of the windows in the order they were activated.</summary>
        public List<string> Activations { get; } = new List<string>();

        /// <summary>The windows opened through ItemOperations.OpenFile.</summary>
        public List<HostWindow> OpenedFiles { get; } = new List<HostWindow>();

        private readonly List<HostWindow> _windows = new List<HostWindow>();
        private readonly ScriptFactory _scriptFactory = new ScriptFactory();
        private HostWindow _activeWindow;
        private HostWindow _activeDocument;
        private int _nextSpid = 51;

        public Host()
        {
            MenuBar.addPopup("Tools");
            ServiceCache.ScriptFactory = _scriptFactory;
            ServiceCache.ServiceProvider = this;
            HostWindow objectExplorer = new HostWindow(this, "Object Explorer", ObjectExplorerKind, null, null, null);
            _windows.Add(objectExplorer);
            activate(objectExplorer);
        }

        public DTE2 DTE { get { return HostProxy.Of<DTE2>(this); } }

        public AddIn AddIn { get { return HostProxy.Of<AddIn>(this); } }

        /// <summary>Opens a query window on the file, captioned as SSMS captions one, and makes it active.</summary>
        public HostWindow OpenQueryWindow(string fileName)
        {
            UIConnectionInfo connection = new UIConnectionInfo();
            connection.ServerName = ServerName;
            connection.UserName = UserName;
            connection.Password = Password;
            connection.AuthenticationType = AuthenticationType;
            string caption = string.Format("{0} - {1}.{2} ({3} ({4}))", Path.GetFileName(fileName), ServerName, DatabaseName, UserName, _nextSpid++);

            HostWindow window = new HostWindow(this, caption, QueryWindowKind, Path.GetFullPath(fileName), File.ReadAllText(fileName), connection);
            // The newest window comes first in the Windows collection.
            _windows.Insert(0, window);
            WindowCreated?.Invoke(window.Window);
            WindowShowing?.Invoke(window.Window);
            window.Activate();
            return window;
        }

        /// <summary>Moves the window after the others in the Windows collection.</summary>
        public void MoveToEnd(HostWindow window)
        {
            _windows.Remove(window);
            _windows.Add(window);
        }

        /// <summary>Clicks the menu item with this caption; false when there is none.</summary>
        public bool Click(string caption)
        {
            HostControl item = MenuBar.find(caption);
            if (item == null)
                return false;
            item.press();
            return true;
        }

        internal void activate(HostWindow window)
        {
            HostWindow lostFocus = _activeWindow;
            _activeWindow = window;
            if (window.FullName != null)
            {
                _activeDocument = window;
                _scriptFactory.CurrentlyActiveWndConnectionInfo = new CurrentlyActiveWndConnectionInfo { UIConnectionInfo = window.Connection };
            }
            Activations.Add(window.Caption);
            WindowActivated?.Invoke(window.Window, lostFocus == null ? null : lostFocus.Window);
        }

        // DTE2
        public Windows Windows { get { return HostProxy.Of<Windows>(this); } }
        public Window ActiveWindow { get { return _activeWindow.Window; } }
        public Document ActiveDocument { get { return _activeDocument == null ? null : _activeDocument.Document; } }
        public ItemOperations ItemOperations { get { return HostProxy.Of<ItemOperations>(this); } }
        public object CommandBars { get { return HostProxy.Of<CommandBars>(this); } }
        public Events Events { get { return HostProxy.Of<Events2>(this); } }

        // Windows
        public int Count { get { return _windows.Count; } }
        public Window Item(object index) { return _windows[(int)index - 1].Window; }
        public IEnumerator GetEnumerator() { return _windows.Select(window => window.Window).ToList().GetEnumerator(); }

        // ItemOperations
        public Window OpenFile(string FileName, string ViewKind)
        {
            HostWindow window = OpenQueryWindow(FileName);
            OpenedFiles.Add(window);
            return window.Window;
        }

        // CommandBars
        public CommandBar get_Item(object Index) { return (string)Index == "MenuBar" ? MenuBar.Bar : null; }

        // Events2, WindowEvents and WindowVisibilityEvents
        public WindowEvents get_WindowEvents(Window WindowFilter) { return HostProxy.Of<WindowEvents>(this); }
        public WindowVisibilityEvents get_WindowVisibilityEvents(Window WindowFilter) { return HostProxy.Of<WindowVisibilityEvents>(this); }
        public event _dispWindowEvents_WindowClosingEventHandler WindowClosing;
        public event _dispWindowEvents_WindowCreatedEventHandler WindowCreated;
        public event _dispWindowEvents_WindowMovedEventHandler WindowMoved;
        public event _dispWindowEvents_WindowActivatedEventHandler WindowActivated;
        public event _dispWindowVisibilityEvents_WindowShowingEventHandler WindowShowing;
        public event _dispWindowVisibilityEvents_WindowHidingEventHandler WindowHiding;
    }
}
