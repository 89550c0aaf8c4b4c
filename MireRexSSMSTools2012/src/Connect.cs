using System;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using System.Collections.Generic;

using System.Windows.Forms;


using MireRex_SSMS_Tools_2012_UI;
using IxmeTra;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;




namespace MireRex_SSMS_Tools_2012
{
    /// <summary>The object for implementing an Add-in.</summary>
    /// <seealso class='IDTExtensibility2' />
    public partial class Connect : IDTExtensibility2, IDTCommandTarget   
    {
        /// <summary>
        /// Host automation object. Every window lookup and activation below goes through it, so it
        /// must be set before any window event arrives.
        /// </summary>
        private DTE2 _applicationObject;
        private AddIn _addInInstance;
        private AddinMenus _addInMenus;
        /// <summary>
        /// Saved tab colouring rules. Once getTabConfiguration has run, this is never null: an
        /// empty list stands for no rules.
        /// </summary>
        private List<DataGridData> _tabConfiguration;

        /// <summary>
        /// One handler per open document. Each is matched to its window by the hash of the
        /// document's full path, stored as WindowID.
        /// </summary>
        private List<MM_SSMS_WindowNewEventsHandler> windowNewEventsHandler;

        private WindowEvents _windowEvents;
        private WindowVisibilityEvents _windowVisibilityEvents;

        /// <summary>Implements the constructor for the Add-in object. Place your initialization code within this method.</summary>
        public Connect()
        {
            
            
        }

        /// <summary>Verify if any configuration for coloring tabs of sql Management Studio(SSMS) is present or not.</summary>
        private void getTabConfiguration()
        {
            // The registry key is named after the application title resource, so renaming that
            // resource moves where settings are read from.
            MMRegistryHelper registryHelper = new MMRegistryHelper(Properties.Resources.applicationTitle);
            object tabInformationString = registryHelper.getValue("Tab Configuration");
            if (tabInformationString != null)
            {
                DataGridDataHelper dataGridHelper = new DataGridDataHelper();
                // Deserialize may return null for an unreadable value. That case falls through to
                // the empty list below.
                _tabConfiguration = dataGridHelper.deserialize(tabInformationString.ToString());
            }
            // This also covers a missing registry value, so callers never need to test for null.
            if (_tabConfiguration == null)
            {
                _tabConfiguration = new List<DataGridData>();
            }
        }







        /// <summary>
        /// Verify if some window is closing, to remove coloring tabs event handler
        /// </summary>
        /// <param name="closingWindow">Window that is closing</param>
        public void WindowClosing(Window closingWindow)
        {
            // verify if some window is closing, to remove coloring tabs event handler

            List<int> windowsIDs = new List<int>();
            // -1 means no stale handler has been found yet. The scan below stops at the first
            // match, so each call removes at most one handler.
            int positionInTheList = -1;
            try
            {
                if (windowNewEventsHandler != null)
                {
                    foreach (Window windowToMyList in _applicationObject.Windows)
                    {
                        // Windows with no document, such as tool windows, throw when Document is
                        // read. They are skipped instead of aborting the whole scan.
                        try
                        {
                            windowsIDs.Add(windowToMyList.Document.FullName.GetHashCode());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // With no document windows left, every handler is stale, so the first one
                    // is removed.
                    {

                        int posistion = 0;
                        while (posistion < windowNewEventsHandler.Count && positionInTheList==-1)
                        {
                            // A handler whose document hash is no longer among the open windows
                            // belongs to the window being closed. Two paths with the same hash
                            // would hide each other here.
                            if (!windowsIDs.Exists(obj => obj == windowNewEventsHandler[posistion].WindowID))
                                positionInTheList = posistion;


                            posistion++;
                        }
                        if (positionInTheList > -1)
                            windowNewEventsHandler.RemoveAt(positionInTheList);
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        
        /// <summary>Whene user open some sql window , this function is calling, to jump from sql to object explorer, to avoid bugs of original function.</summary>
        /// <param name="window">Window that was created</param>
        public void WindowCreated(Window window)
        {
            switchToObjectExplorer();
        }

        /// <summary> Jump from sql to object explorer, to avoid bugs of original function and return to original window</summary>
        private void switchToObjectExplorer()
        {
            {
                int? objectExplorerWindowPosistion = null;
                int? aciveWindowPosistion = null;
                // Windows is 1-based. The loop stops once both Object Explorer and the active
                // window are found, whichever comes first.
                for (int i = 1; (objectExplorerWindowPosistion == null || aciveWindowPosistion == null) && i <= _applicationObject.Windows.Count; i++)
                {
                    // This matches the English caption exactly, so a localised or renamed caption
                    // means Object Explorer is never activated.
                    if (_applicationObject.Windows.Item(i).Caption == "Object Explorer")
                        objectExplorerWindowPosistion = i;
                    if (_applicationObject.Windows.Item(i).Caption == _applicationObject.ActiveWindow.Caption)
                        aciveWindowPosistion = i;
                }

                // Object Explorer is activated first and the original window second, so focus ends
                // back where it started.
                if (objectExplorerWindowPosistion != null)
                    _applicationObject.Windows.Item(objectExplorerWindowPosistion).Activate();
                if (aciveWindowPosistion != null)
                    _applicationObject.Windows.Item(aciveWindowPosistion).Activate();
            }

        }


        /// <summary>Function waiting for windows change position or size, not used in this add-in.</summary>
        public void WindowMoved(Window window, int top, int left, int width, int height)
        {
        }

        /// <summary>This fuction is calling whene the caption of any window is chaging</summary>
        /// <param name="WindowID">ID of the window where the caption was changed</param>
        /// <param name="args">Unknow</param>
        public void OnWindowTitleChanged(int? WindowID, object args)
        {
            // The GUID is compared with ObjectKind to limit colouring to one kind of window. The
            // hash test makes sure only the active window's own title change triggers a recolour,
            // not a change in a background tab.
            if (_applicationObject.ActiveWindow.ObjectKind == EnvDTE.Constants.vsDocumentKindText && _tabConfiguration != null && WindowID!=null && WindowID == _applicationObject.ActiveWindow.Document.FullName.GetHashCode())
            {
                // The configuration is passed by ref, so the tab handler works on this same list.
                MM_SSMSTabHandler tabHandler = new MM_SSMSTabHandler(_applicationObject.ActiveWindow, ref  _tabConfiguration);
                tabHandler.colorize();
            }
        }


        public void WindowHiding(Window pWindow)
        {
        }


        public void WindowShowing(Window pWindow)
        {
            // Showing a window triggers the same Object Explorer round trip as creating one.
            switchToObjectExplorer();
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
        /// <param name='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
        }

        /// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
        /// <param name='CmdName'>The name of the command to execute.</param>
        /// <param name='ExecuteOption'>Describes how the command should be run.</param>
        /// <param name='VariantIn'>Parameters passed from the caller to the command handler.</param>
        /// <param name='VariantOut'>Parameters passed from the command handler to the caller.</param>
        /// <param name='Handled'>Informs the caller if the command was handled or not.</param>
        /// <seealso class='Exec' />
        public void Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled)
        {
        }

        /// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
        /// <param name='CmdName'>The name of the command to determine state for.</param>
        /// <param name='NeededText'>Text that is needed for the command.</param>
        /// <param name='StatusOption'>The state of the command in the user interface.</param>
        /// <param name='CommandText'>Text requested by the neededText parameter.</param>
        /// <seealso class='Exec' />
        public void QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText)
        {
        }
    }
}
