/*
 * Applies brushes to a document tab by reaching into the shell's WPF visual tree. changeTabStyle
 * reads the window's nonpublic DockViewElement through reflection to get its View and content
 * element. It then has a fresh MM_SSMSWindowHiddenProperties locate the tab, its background Border
 * and its header. getRelatedObjects reports what it found as a bit mask, and changeTabStyle sets
 * only what the mask allows. The walk depends on the exact nesting of shell controls, and a
 * mismatch throws out of changeTabStyle to its caller.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.VisualStudio.PlatformUI.Shell;
using Microsoft.VisualStudio.PlatformUI.Shell.Controls;
using Microsoft.VisualStudio.Platform.WindowManagement.DTE;
using System.Reflection;

namespace IxmeTra
{
    public class MM_SSMSWindowHelper
    {
        private WindowBase _windowInstance;

        public MM_SSMSWindowHelper(EnvDTE.Window windowInstance)
        {
            _windowInstance = (WindowBase)windowInstance;
        }

        public MM_SSMSWindowHelper(EnvDTE80.Window2 windowInstance)
        {
            _windowInstance = (WindowBase)windowInstance;
        }

        public MM_SSMSWindowHelper(WindowBase windowInstance)
        {
            _windowInstance = windowInstance;
        }

        /// <summary>
        /// A null brush leaves that property as it is, so callers can change only the background or
        /// only the text.
        /// </summary>
        public void changeTabStyle(System.Windows.Media.Brush tabBackground, System.Windows.Media.Brush tabForeground)
        {
            int relatedObjectsFound = 0;

            // GetProperty returns null when the property is missing, and the GetValue call then
            // throws, which this method does not catch.
            View curentView = (View)_windowInstance.GetType().GetProperty("DockViewElement", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(_windowInstance, null);
            object windowsProperties = curentView.Content;
            FrameworkElement uiWindow = (FrameworkElement)windowsProperties.GetType().GetProperty("Content", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(windowsProperties, null);

            // A fresh instance is needed because getRelatedObjects searches for the tab only while
            // _relatedTab is still null.
            MM_SSMSWindowHiddenProperties windowsHiddenProperties = new MM_SSMSWindowHiddenProperties();

            relatedObjectsFound = windowsHiddenProperties.getRelatedObjects(curentView, uiWindow);
            // With 7 both brushes are set, with 4 or 5 only the text, and with 2 or 3 only the
            // background; 0, 1 and 6 change nothing.
            switch (relatedObjectsFound) {
                case 7:
                    windowsHiddenProperties.RelatedBackgroundObject.Background = (tabBackground != null) ? tabBackground : windowsHiddenProperties.RelatedBackgroundObject.Background;
                    windowsHiddenProperties.RelatedForegroundObject.Foreground = (tabForeground != null) ? tabForeground : windowsHiddenProperties.RelatedForegroundObject.Foreground;
                    break;
                case 4:
                    windowsHiddenProperties.RelatedForegroundObject.Foreground = (tabForeground != null) ? tabForeground : windowsHiddenProperties.RelatedForegroundObject.Foreground;
                    break;
                case 5:
                    windowsHiddenProperties.RelatedForegroundObject.Foreground = (tabForeground != null) ? tabForeground : windowsHiddenProperties.RelatedForegroundObject.Foreground;
                    break;
                case 3:
                    windowsHiddenProperties.RelatedBackgroundObject.Background = (tabBackground != null) ? tabBackground : windowsHiddenProperties.RelatedBackgroundObject.Background;
                    break;
                case 2:
                    windowsHiddenProperties.RelatedBackgroundObject.Background = (tabBackground != null) ? tabBackground : windowsHiddenProperties.RelatedBackgroundObject.Background;
                    break;
                default:
                    break;
            }
        }    
    }

    /// <summary>
    /// Holds the tab item, its background border and its header element, as found by
    /// getRelatedObjects.
    /// </summary>
    class MM_SSMSWindowHiddenProperties {
        private TabItem _relatedTab;
        private Border _relatedBackgroundObject;
        private UIElement _relatedForegroundObject;

        public TabItem RelatedTab
        {
            get { return _relatedTab; }
            set { _relatedTab = value; }
        }
        public Border RelatedBackgroundObject
        {
            get { return _relatedBackgroundObject; }
            set { _relatedBackgroundObject = value; }
        }
        /// <summary>
        /// The stored UIElement is cast on every get, so it must be a DragUndockHeader or null.
        /// </summary>
        public DragUndockHeader RelatedForegroundObject
        {
            get { return (DragUndockHeader)this._relatedForegroundObject; }
            set {_relatedForegroundObject = value; }
        }

        /// <summary>
        /// Returns 1 for the tab, plus 2 for its background Border, plus 4 for its header. For
        /// example, 7 means all three were found and 3 means the header is missing. The Border is
        /// looked for only after the tab is found, and the header only after the Border.
        /// </summary>
        public int getRelatedObjects(View windowRelatedView, FrameworkElement windowRelatedFrameworkElement) { 
            int retVal = 0;
            bool wereIFound = false;
            int pos = 0;

            // Six parent steps from the content element must reach a Grid whose first child is a
            // DockTarget hosting the ReorderTabPanel of tabs; a different nesting makes a cast
            // throw.
            Grid ui = (Grid)System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(System.Windows.Media.VisualTreeHelper.GetParent(windowRelatedFrameworkElement))))));
            // Tabs are matched by reference equality of their DataContext with the window's View,
            // and the loop stops after the first match.
            for (ReorderTabPanel child = (ReorderTabPanel)((DockTarget)ui.Children[0]).Child; (_relatedTab == null) && (pos < child.Children.Count); pos++) {
                if (((GroupControlTabItem)child.Children[pos]).DataContext == windowRelatedView) {
                    _relatedTab = (GroupControlTabItem)child.Children[pos];
                }
            }

            if (_relatedTab != null) { 
                // The Border is the first child of the tab's first visual child.
                _relatedBackgroundObject = (Border)System.Windows.Media.VisualTreeHelper.GetChild(System.Windows.Media.VisualTreeHelper.GetChild(_relatedTab, 0), 0);
                if(_relatedBackgroundObject != null) {
                    _relatedForegroundObject = (UIElement)System.Windows.Media.VisualTreeHelper.GetChild(_relatedBackgroundObject, 0);
                    pos = 0;
                    while (!wereIFound && pos < System.Windows.Media.VisualTreeHelper.GetChildrenCount(_relatedForegroundObject))
                    {
                        // The exact type is compared, so a subclass of ContentPresenter is
                        // skipped; the presenter's first child is taken as the header.
                        if (System.Windows.Media.VisualTreeHelper.GetChild(_relatedForegroundObject, pos).GetType() == typeof(System.Windows.Controls.ContentPresenter))
                        {
                            _relatedForegroundObject = (DragUndockHeader)System.Windows.Media.VisualTreeHelper.GetChild(System.Windows.Media.VisualTreeHelper.GetChild(_relatedForegroundObject, pos), 0);
                            wereIFound = true;
                        }
                        pos++;
                    }

                    // Without a presenter the header is cleared, so the mask omits 4.
                    if(!wereIFound){
                        _relatedForegroundObject = null;
                    }
                }
            }

            if (_relatedTab != null) { retVal += 1; }
            if (_relatedBackgroundObject != null) { retVal += 2; }
            if (_relatedForegroundObject != null) { retVal += 4; }

            return retVal;
        }
        
    }
}
