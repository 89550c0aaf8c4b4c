using System;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Collections.Generic;

using System.Windows.Forms;

using IxmeTra;
using Microsoft.SqlServer.Management.UI.VSIntegration;

namespace MireRex_SSMS_Tools_2012
{
    public partial class Connect
    {
        /// <summary>
        /// The host's text manager, as the two interfaces the regions need.
        /// </summary>
        private IVsTextManager _textManager;
        private IVsHiddenTextManager _hiddenTextManager;

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
        /// <param name='application'>Root object of the host application.</param>
        /// <param name='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param name='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                _applicationObject = (DTE2)application;
                _addInInstance = (AddIn)addInInst;
                getTabConfiguration();

                object textManager = ServiceCache.ServiceProvider.GetService(typeof(SVsTextManager));
                _textManager = (IVsTextManager)textManager;
                _hiddenTextManager = (IVsHiddenTextManager)textManager;

                createMenus();

                _windowEvents = _applicationObject.Events.get_WindowEvents(null);
                _windowEvents.WindowClosing += new _dispWindowEvents_WindowClosingEventHandler(WindowClosing);
                _windowEvents.WindowCreated += new _dispWindowEvents_WindowCreatedEventHandler(WindowCreated);
                _windowEvents.WindowMoved += new _dispWindowEvents_WindowMovedEventHandler(WindowMoved);
                _windowEvents.WindowActivated += new _dispWindowEvents_WindowActivatedEventHandler(WindowActivated);

                _windowVisibilityEvents = ((Events2)_applicationObject.Events).get_WindowVisibilityEvents(null);
                _windowVisibilityEvents.WindowShowing += new _dispWindowVisibilityEvents_WindowShowingEventHandler(WindowShowing);
                _windowVisibilityEvents.WindowHiding += new _dispWindowVisibilityEvents_WindowHidingEventHandler(WindowHiding);
            }
            catch (Exception _errTryingLoadTheAddin)
            {
                MessageBox.Show(null, Properties.Resources.errorTryingLoadTheAddin + "\r\n\r\n" + _errTryingLoadTheAddin.Message, Properties.Resources.applicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Builds the add-in's menu in the menu bar and in its Tools menu.</summary>
        private void createMenus()
        {
            CommandBar menuBar = ((CommandBars)_applicationObject.CommandBars)["MenuBar"];
            CommandBar toolsMenu = ((CommandBarPopup)menuBar.Controls["Tools"]).CommandBar;
            _addInMenus = new AddinMenus(ref menuBar, ref toolsMenu, ref _applicationObject, ref _addInInstance, ref _tabConfiguration);
            _addInMenus.createMenus();
        }

        /// <summary>
        /// Gives each activated document window its own handler, so its tab is coloured and its
        /// regions are built when it changes.
        /// </summary>
        public void WindowActivated(Window gotFocus, Window lostFocus)
        {
            try
            {
                if (MM_SSMS_WindowNewEventsHandler.isWPFWindow(gotFocus))
                {
                    if (windowNewEventsHandler == null)
                        windowNewEventsHandler = new List<MM_SSMS_WindowNewEventsHandler>();

                    int windowID = gotFocus.Document.FullName.GetHashCode();
                    if (!windowNewEventsHandler.Exists(obj => obj.WindowID == windowID))
                    {
                        MM_SSMS_WindowNewEventsHandler newHandler = new MM_SSMS_WindowNewEventsHandler(gotFocus);
                        newHandler.OnWindowTitleChanged += new MM_SSMS_WindowNewEventsHandler.windowTitleChanged(OnWindowTitleChanged);
                        newHandler.OnWindowDocumentLengthChanged += new MM_SSMS_WindowNewEventsHandler.windowDocumentLengthChanged(OnWindowDocumentLengthChanged);
                        windowNewEventsHandler.Add(newHandler);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>This fuction is calling whene the text length of a window is chaging: it rebuilds the /*region*/ blocks of the active query window</summary>
        /// <param name="WindowID">ID of the window where the text was changed</param>
        /// <param name="args">Unknow</param>
        public void OnWindowDocumentLengthChanged(int? WindowID, object args)
        {
            if (_applicationObject.ActiveWindow.ObjectKind == EnvDTE.Constants.vsDocumentKindText && WindowID != null && WindowID == _applicationObject.ActiveWindow.Document.FullName.GetHashCode())
            {
                MM_SSMSRegion regions = new MM_SSMSRegion((EnvDTE.TextDocument)_applicationObject.ActiveDocument.Object("TextDocument"), ref _textManager, ref _hiddenTextManager);
                regions.createRegions();
            }
        }
    }
}
