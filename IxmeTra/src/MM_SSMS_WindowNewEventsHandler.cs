/*
 * Turns changes on a document tab into two events. Each constructor records the window and derives
 * WindowID from the hash of the document's full path. getRelatedEvent then stores the caption and
 * text length as baselines, finds the window's tab in the shell's visual tree and subscribes to
 * the tab's mouse, Loaded and LayoutUpdated events. Mouse enter, mouse leave and Loaded always
 * raise OnWindowTitleChanged. Each layout pass compares the caption and the length with the
 * baselines and raises OnWindowTitleChanged or OnWindowDocumentLengthChanged only when they
 * differ. isWPFWindow tests whether a window exposes the visual-tree path this lookup needs.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.PlatformUI.Shell;
using Microsoft.VisualStudio.PlatformUI.Shell.Controls;
using System.Windows.Controls;
using Microsoft.VisualStudio.Platform.WindowManagement.DTE;
using System.Windows;

namespace IxmeTra
{
    public class MM_SSMS_WindowNewEventsHandler
    {
        private WindowBase _windowInstance;
        private TabItem _relatedTab;
        /// <summary>
        /// Baselines compared on each layout pass: the last caption seen and the last document
        /// length in characters.
        /// </summary>
        private string lastHaderValue;
        private long lastLength;

        /// <summary>
        /// Passed with every event so listeners can tell which window raised it.
        /// </summary>
        private int? _windowID = null;
        public int? WindowID { get { return _windowID; } }

        public MM_SSMS_WindowNewEventsHandler(EnvDTE.Window windowInstance)
        {
            // The window must have a Document, because getWindowID runs outside any try and a
            // missing one throws from the constructor.
            _windowInstance = (WindowBase)windowInstance;
            _windowID = getWindowID(_windowInstance);
            getRelatedEvent();
        }

        public MM_SSMS_WindowNewEventsHandler(EnvDTE80.Window2 windowInstance)
        {
            _windowInstance = (WindowBase)windowInstance;
            _windowID = getWindowID(_windowInstance);
            getRelatedEvent();
        }

        public MM_SSMS_WindowNewEventsHandler(WindowBase windowInstance)
        {
            _windowInstance = windowInstance;
            _windowID = getWindowID(_windowInstance);
            getRelatedEvent();
        }

        /// <summary>
        /// The ID is the string hash of the document's full path, so two windows on the same path
        /// share an ID, and different paths can collide.
        /// </summary>
        private int getWindowID(WindowBase window) {
            return window.Document.FullName.GetHashCode();
        }

        /// <summary>
        /// Any exception, such as a visual tree of another shape, is swallowed and leaves
        /// _relatedTab null with no handlers attached, so no events are raised.
        /// </summary>
        private void getRelatedEvent() {
            int pos = 0;
            EnvDTE.TextDocument textDocument = null;

            try
            {
                //Get initial settings;
                lastHaderValue = _windowInstance.Caption;
                textDocument = (EnvDTE.TextDocument)_windowInstance.Document.Object("TextDocument");
                lastLength = textDocument.StartPoint.CreateEditPoint().GetText(textDocument.EndPoint).Length;

                //Get visuals;
                View curentView = (View)_windowInstance.GetType().GetProperty("DockViewElement", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(_windowInstance, null);
                object windowsProperties = curentView.Content;
                FrameworkElement uiWindow = (FrameworkElement)windowsProperties.GetType().GetProperty("Content", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(windowsProperties, null);

                Grid ui = (Grid)System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(uiWindow))))));
                // Same tab lookup as getRelatedObjects: six parents up to a Grid, then the tab
                // whose DataContext is this window's View.
                for (ReorderTabPanel child = (ReorderTabPanel)((DockTarget)ui.Children[0]).Child; (_relatedTab == null) && (pos < child.Children.Count); pos++)
                {
                    if (((GroupControlTabItem)child.Children[pos]).DataContext == curentView)
                    {
                        _relatedTab = (GroupControlTabItem)child.Children[pos];
                    }
                }
                if (_relatedTab != null)
                {
                    // The tab holds these handlers, so it keeps this object reachable and raising
                    // events for as long as the subscriptions last.
                    _relatedTab.MouseEnter += new System.Windows.Input.MouseEventHandler(onMouseEnter);
                    _relatedTab.MouseLeave += new System.Windows.Input.MouseEventHandler(onMouseLeave);
                    _relatedTab.Loaded += new System.Windows.RoutedEventHandler(onTabLoaded);
                    _relatedTab.LayoutUpdated += new EventHandler(onLayoutUpdated);
                } 
            }
            catch (Exception) { }
            
        }

        /// <summary>
        /// Depth-first search that returns the first TextBlock in visual order, the control itself
        /// included, or null when the subtree has none.
        /// </summary>
        private TextBlock findChild(UIElement control)
        {
            TextBlock retVal = null;
            int childrenCount = 0;
            int position = 0;

            if (control is TextBlock)
            {
                retVal = ((TextBlock)control);
            }
            else {
                childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(control);
                if (childrenCount > 0)
                {
                    while (position < childrenCount && retVal == null) { 
                        retVal = findChild((UIElement)System.Windows.Media.VisualTreeHelper.GetChild(control, position));
                        position++;
                    }
                }
            }

            return retVal;
        }

        public delegate void windowTitleChanged(int? WindowID, object args);
        public event windowTitleChanged OnWindowTitleChanged;
        private void onSourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e){
            if (OnWindowTitleChanged != null) { OnWindowTitleChanged(this.WindowID, e); }
        }
        /// <summary>
        /// Loaded and the mouse handlers raise OnWindowTitleChanged whether or not the caption
        /// changed.
        /// </summary>
        private void onTabLoaded(object sender, RoutedEventArgs e)
        {
            if (OnWindowTitleChanged != null) { OnWindowTitleChanged(this.WindowID, e); }
        }
        private void onMouseEnter(object sender, System.Windows.Input.MouseEventArgs e){
            if(OnWindowTitleChanged != null){ OnWindowTitleChanged(this.WindowID, e); }
        }
        private void onMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (OnWindowTitleChanged != null) { OnWindowTitleChanged(this.WindowID, e); }
        }


        public delegate void windowDocumentLengthChanged(int? WindowID, object args);
        public event windowDocumentLengthChanged OnWindowDocumentLengthChanged;
        private void onLayoutUpdated(object sender, EventArgs e)
        {
            // The caption baseline moves only while OnWindowTitleChanged has listeners, so a
            // change made while none were attached is reported on the first layout pass after one
            // subscribes.
            if (OnWindowTitleChanged != null)
            {
                //Check title
                try
                {
                    if (lastHaderValue != _windowInstance.Caption)
                    {
                        lastHaderValue = _windowInstance.Caption;
                        OnWindowTitleChanged(this.WindowID, e);
                    }
                }
                catch (Exception) {}
            }

            if(OnWindowDocumentLengthChanged != null){
                //Check lenght
                try
                {
                    EnvDTE.TextDocument textDocument = (EnvDTE.TextDocument)_windowInstance.Document.Object("TextDocument");
                    // Only the character count is compared: replacing one character with another
                    // keeps the length and raises nothing, while typing one character raises the
                    // event once.
                    if (lastLength != textDocument.StartPoint.CreateEditPoint().GetText(textDocument.EndPoint).Length)
                    {
                        lastLength = textDocument.StartPoint.CreateEditPoint().GetText(textDocument.EndPoint).Length;
                        OnWindowDocumentLengthChanged(this.WindowID, e);
                    }
                }
                catch (Exception) { }
            }            
        }

        /// <summary>
        /// Both overloads cast to WindowBase outside the try, so a window of another type throws
        /// InvalidCastException instead of returning false.
        /// </summary>
        public static bool isWPFWindow(EnvDTE.Window window)
        {
            return isWPFWindow((WindowBase)window);
        }

        public static bool isWPFWindow(EnvDTE80.Window2 window)
        {
            return isWPFWindow((WindowBase)window);
        }

        /// <summary>
        /// True when the reflection lookups and the six parent steps to a Grid complete without
        /// throwing; any exception gives false. This is the same path getRelatedEvent walks.
        /// </summary>
        public static bool isWPFWindow(WindowBase window)
        {
            bool retVal = false;

            //Get visuals;
            try
            {
                View curentView = (View)window.GetType().GetProperty("DockViewElement", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(window, null);
                object windowsProperties = curentView.Content;
                FrameworkElement uiWindow = (FrameworkElement)windowsProperties.GetType().GetProperty("Content", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(windowsProperties, null);

                Grid ui = (Grid)System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(uiWindow))))));

                retVal = true;
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }
    }
}
