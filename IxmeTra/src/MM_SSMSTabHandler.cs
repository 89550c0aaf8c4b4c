/*
 * Colors a document tab from a configured list of rules. colorize gets the user, database and
 * server from the window caption through getTabInformation. It then walks _tabConfiguration and
 * takes the first entry that checkMatch accepts. From that entry's RGB values it builds a vertical
 * two-stop gradient and a text brush and hands them to MM_SSMSWindowHelper.changeTabStyle. The
 * list object passed in is stored, not copied, so the caller's later changes to it apply on the
 * next colorize call. All exceptions are swallowed, leaving the tab's look unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Platform.WindowManagement.DTE;
using System.Windows.Media;
using MireRex_SSMS_Tools_2012_UI;

namespace IxmeTra
{
    public class MM_SSMSTabHandler
    {   
        private List<DataGridData> _tabConfiguration;
        private WindowBase _windowInstance;

        /// <summary>
        /// The casts in these constructors throw InvalidCastException when the DTE window object is
        /// not a WindowBase.
        /// </summary>
        public MM_SSMSTabHandler(EnvDTE.Window windowInstance, ref List<DataGridData> tabConfiguration) {
            _windowInstance = (WindowBase)windowInstance;
            _tabConfiguration = tabConfiguration;
        }

        public MM_SSMSTabHandler(EnvDTE80.Window2 windowInstance, ref List<DataGridData> tabConfiguration)
        {
            _windowInstance = (WindowBase)windowInstance;
            _tabConfiguration = tabConfiguration;
        }

        public MM_SSMSTabHandler(WindowBase windowInstance, ref List<DataGridData> tabConfiguration)
        {
            _windowInstance = windowInstance;
            _tabConfiguration = tabConfiguration;
        }

        public void colorize()
        {
            TabInformation currentTab = null;
            bool thisOne = false;
            int pos = 0;
            DataGridData setTab = null;
            System.Windows.Media.Color gradientTop = Colors.Silver;
            System.Windows.Media.Color gradientBottom = Colors.Silver;
            System.Windows.Media.Color text = Colors.Black;
            System.Windows.Media.GradientStopCollection backgroundGradient = null;
            System.Windows.Media.LinearGradientBrush backgroundGradientBrush = null;
            System.Windows.Media.SolidColorBrush foregroundColorBrush = null;
            MM_SSMSWindowHelper windowHelper = null;

            try
            {
                currentTab = getTabInformation();
                windowHelper = new MM_SSMSWindowHelper(_windowInstance);
                // Nothing is matched when the caption yielded no user, database or server, so the
                // tab keeps its look.
                if (currentTab.foundAnything)
                {
                    // Entries are tried in list order and the first one checkMatch accepts wins,
                    // so earlier entries take priority.
                    while (!thisOne && pos < _tabConfiguration.Count)
                    {
                        setTab = _tabConfiguration[pos];
                        thisOne = checkMatch(ref currentTab, setTab);
                        pos++;
                    }
                }

                if (thisOne) //Change background
                {
                    gradientTop = System.Windows.Media.Color.FromRgb((byte)setTab.ColorBackground1R,
                                    (byte)setTab.ColorBackground1G,
                                    (byte)setTab.ColorBackground1B);

                    gradientBottom = System.Windows.Media.Color.FromRgb((byte)setTab.ColorBackground2R,
                                    (byte)setTab.ColorBackground2G,
                                    (byte)setTab.ColorBackground2B);

                    text = System.Windows.Media.Color.FromRgb((byte)setTab.ColorTextR,
                                    (byte)setTab.ColorTextG,
                                    (byte)setTab.ColorTextB);

                    // Two stops at offsets 0 and 1 along a vertical line (x fixed at 0.5) give a
                    // top-to-bottom fade from the first background color to the second.
                    backgroundGradient = new System.Windows.Media.GradientStopCollection(2);
                    backgroundGradient.Add(new System.Windows.Media.GradientStop(gradientTop, 0.0));
                    backgroundGradient.Add(new System.Windows.Media.GradientStop(gradientBottom, 1));

                    backgroundGradientBrush = new System.Windows.Media.LinearGradientBrush();
                    backgroundGradientBrush.StartPoint = new System.Windows.Point(0.5, 0);
                    backgroundGradientBrush.EndPoint = new System.Windows.Point(0.5, 1);
                    backgroundGradientBrush.GradientStops = backgroundGradient;

                    foregroundColorBrush = new System.Windows.Media.SolidColorBrush(text);

                    windowHelper.changeTabStyle(backgroundGradientBrush, foregroundColorBrush);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Parses the caption text after ".sql - ". Example: "Q.sql - srv.db (sa (52))" leaves
        /// "srv.db (sa (52))", which gives User "sa", Database "db" and Server "srv". With "a.b.db"
        /// before the bracket, Server is "a.b" and Database is "db". Each part has its own try, so
        /// one failing part does not stop the others.
        /// </summary>
        private TabInformation getTabInformation() {
            TabInformation currentTab = null;
            string windowCaption = null;

            try
            {
                currentTab = new TabInformation();
                windowCaption = _windowInstance.Caption;
                windowCaption = windowCaption.Substring(windowCaption.IndexOf(".sql - ") + 7);

                try
                {
                    // Takes the text after the first "(" and cuts it one character before the next
                    // "(", which drops the space, so "sa (52))" becomes "sa". With fewer than two
                    // brackets the length becomes negative, Substring throws, and the catch clears
                    // User.
                    currentTab.User = windowCaption.Substring(windowCaption.IndexOf("(") + 1);
                    currentTab.User = currentTab.User.Substring(0, currentTab.User.IndexOf("(") - 1);
                    // This part runs first, so its catch setting foundAnything to false undoes
                    // nothing; the database and server parts can still set it true.
                    currentTab.foundAnything = true;
                }
                catch (Exception) { currentTab.User = null; currentTab.foundAnything = false; }

                try
                {
                    // Database is whatever follows the last dot in the text before the first "("
                    // (minus the space); with no dot it stays null.
                    currentTab.Database = windowCaption.Substring(0, windowCaption.IndexOf("(") - 1).Trim();
                    if (currentTab.Database.Contains("."))
                    {
                        currentTab.Database = currentTab.Database.Substring(currentTab.Database.LastIndexOf(".") + 1);
                        currentTab.foundAnything = true;
                    }
                    else
                    {
                        currentTab.Database = null;
                    }
                }
                catch (Exception) { currentTab.Database = null; }

                try
                {
                    // Server is the same text cut at its last dot; with no dot it is null, so a
                    // name like "srv" yields neither server nor database.
                    currentTab.Server = windowCaption.Substring(0, windowCaption.IndexOf("(") - 1).Trim();
                    if (currentTab.Server.Contains(".")) { 
                        currentTab.Server = currentTab.Server.Substring(0, currentTab.Server.LastIndexOf("."));
                        currentTab.foundAnything = true;
                    }
                    else
                    {
                        currentTab.Server = null;
                    }
                }
                catch (Exception) { currentTab.Server = null; }
            }
            catch (Exception)
            {
            }

            return currentTab;
        }

        /// <summary>
        /// User, database and server are each checked the same way. A "-" in the entry matches
        /// anything, including a missing tab value. Otherwise the tab value must be present and
        /// equal, compared case-sensitively. Once retVal is false it stays false. Example: tab User
        /// "sa" with Database null, against entry User "sa" with Database "db", fails on the
        /// database.
        /// </summary>
        private bool checkMatch(ref TabInformation currentTab, DataGridData tabData) {
            bool retVal = true;

            if (currentTab.User != null)
            {
                if (tabData.User != "-")
                {
                    if (currentTab.User != tabData.User)
                    {
                        retVal = false;
                    }
                }
            }

            if (currentTab.User == null && tabData.User != "-")
            {
                if (retVal)
                {
                    retVal = false;
                }
            }

            if (currentTab.Database != null)
            {
                if (tabData.Database != "-")
                {
                    if (retVal) { 
                        if(currentTab.Database != tabData.Database){
                            retVal = false;
                        }
                    }
                }
            }

            if (currentTab.Database == null && tabData.Database != "-")
            {
                if (retVal)
                {
                    retVal = false;
                }
            }

            if (currentTab.Server != null)
            {
                if (tabData.Server != "-")
                {
                    if (retVal)
                    {
                        if (currentTab.Server != tabData.Server)
                        {
                            retVal = false;
                        }
                    }
                }
            }

            if (currentTab.Server == null && tabData.Server != "-")
            {
                if (retVal)
                {
                    retVal = false;
                }
            }

            return retVal;
        }
    }

    /// <summary>
    /// Values parsed from a window caption; a null member means that part could not be read.
    /// </summary>
    class TabInformation {
        internal string User { get; set; }
        internal string Server { get; set; }
        internal string Database { get; set; }
        internal bool foundAnything { get; set; }
    }
}
