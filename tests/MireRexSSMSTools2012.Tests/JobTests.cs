/*
 * Drives each add-in job end to end: a test writes a query to a temporary .sql file, opens it
 * through Host as a query window and may select part of it. It then calls a menu button's onClick
 * or a Connect event handler, and checks the window text, the files the host opened, the hidden
 * regions or the window activations. Dialogs.Answer gives the answer to any message box the job
 * raises, and its result is read as the number of boxes shown. Each test instance makes its own
 * folder, and Dispose removes it together with the files the host opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.TextManager.Interop;
using MireRex_SSMS_Tools_2012;
using MireRex_SSMS_Tools_2012.Menus;
using SsmsHost;
using Xunit;

namespace MireRexSSMSTools2012.Tests
{
    /// <summary>One test a job, on the stand-in host, through the add-in's own classes.</summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// A one-line query with a join and a two-part WHERE. The formatting tests expect SELECT
        /// a.x, on its own line, separate INNER JOIN, ON, WHERE and AND lines, and a semicolon
        /// added after the last condition.
        /// </summary>
        private const string Join = "select a.x, b.y from dbo.A a inner join dbo.B b on a.id = b.id where a.x = 1 and b.y = 2";

        /// <summary>
        /// A GUID in N format gives each test instance a folder name of its own, so runs don't
        /// share files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly Host _host = new Host();
        /// <summary>
        /// These are not readonly because the menu button constructors take them by ref.
        /// </summary>
        private DTE2 _dte;
        private AddIn _addIn;

        public JobTests()
        {
            Directory.CreateDirectory(_folder);
            _dte = _host.DTE;
            _addIn = _host.AddIn;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
            // Files the host opened itself are deleted one by one after the folder is removed.
            _host.OpenedFiles.ForEach(opened => File.Delete(opened.FullName));
        }

        private HostWindow openQuery(string text, string selection)
        {
            // The file is named SQLQueryN.sql, like a host query window, with N taken from
            // _host.Count.
            string file = Path.Combine(_folder, "SQLQuery" + (_host.Count) + ".sql");
            File.WriteAllText(file, text);
            HostWindow window = _host.OpenQueryWindow(file);
            // With null nothing is selected, and the selection-based jobs must cope with that.
            if (selection != null)
                window.Select(selection);
            return window;
        }

        private static void click(MMButton button)
        {
            // onClick takes the cancel flag by ref, as a command-bar click handler does; its value
            // after the call is not checked.
            bool cancelDefault = false;
            button.onClick(button, ref cancelDefault);
        }

        /// <summary>Loads the add-in as the host does; here its configuration window can't be made, so the load reports that.</summary>
        private Connect load()
        {
            Connect connect = new Connect();
            Array custom = new object[0];
            // OnConnection takes the custom array by ref, so an empty array is passed. The message
            // box raised by the failed configuration window is answered OK.
            Dialogs.Answer(DialogResult.OK, () => connect.OnConnection(_dte, ext_ConnectMode.ext_cm_Startup, _addIn, ref custom));
            return connect;
        }

        [Fact]
        public void FormatSelectionReplacesOnlyTheSelection()
        {
            // The query sits between two comment lines and only the query is selected, so the
            // first and last lines must come back unchanged.
            HostWindow window = openQuery("-- before\n" + Join + "\n-- after", Join);

            click(new AddinMenus.FormatSelection(ref _dte, ref _addIn));

            // The lines are trimmed so the checks ignore indentation; the two spaces after WHERE
            // are inside the line and stay.
            List<string> lines = window.Content.Split('\n').Select(line => line.Trim()).ToList();
            Assert.Equal("-- before", lines.First());
            Assert.Equal("-- after", lines.Last());
            Assert.Equal("SELECT a.x,", lines[1]);
            Assert.Contains("INNER JOIN", lines);
            Assert.Contains("ON a.id = b.id", lines);
            Assert.Contains("WHERE  a.x = 1", lines);
            Assert.Contains("AND b.y = 2;", lines);
        }

        [Fact]
        public void FormatAllFromItsMenuItemFormatsTheWindowAndLeavesTextThatDoesNotParse()
        {
            // The button is added under the host's Tools menu and given a caption, so _host.Click
            // can find it by that caption as a user's click would.
            MMPopupMenu tools = new MMPopupMenu((CommandBarPopup)((CommandBars)_dte.CommandBars)["MenuBar"].Controls["Tools"]);
            AddinMenus.FormatAll formatAll = new AddinMenus.FormatAll(ref _dte, ref _addIn);
            tools.addSubButtom(formatAll);
            formatAll.caption = "Format All";

            HostWindow window = openQuery(Join, null);
            _host.Click("Format All");
            Assert.StartsWith("SELECT a.x,", window.Content);
            Assert.Contains("\nWHERE  a.x = 1\n", window.Content);

            // Text that does not parse is left exactly as it was, and exactly one message box is
            // raised.
            HostWindow broken = openQuery("select from where", null);
            int shown = Dialogs.Answer(DialogResult.OK, () => _host.Click("Format All"));
            Assert.Equal("select from where", broken.Content);
            Assert.Equal(1, shown);
        }

        [Fact]
        public void TableInformationOpensTheScriptOfTheSelectedTable()
        {
            // Without a selection no script opens, even when the dialog is answered Yes.
            HostWindow window = openQuery("Person.Address", null);
            Dialogs.Answer(DialogResult.Yes, () => click(new AddinMenus.TableInformationButton(ref _dte, ref _addIn)));
            Assert.Empty(_host.OpenedFiles);

            // Once the name is selected, one file opens holding the script for schema Person and
            // table Address, with an empty database name and a trailing newline.
            window.Select("Person.Address");
            Dialogs.Answer(DialogResult.Yes, () => click(new AddinMenus.TableInformationButton(ref _dte, ref _addIn)));
            HostWindow opened = Assert.Single(_host.OpenedFiles);
            Assert.Equal(CommonInstructions.getTableInformationScript("", "Person", "Address") + Environment.NewLine, opened.Content);
        }

        [Fact]
        public void DataMigrationOpensNothingWithoutSelectionOrServer()
        {
            HostWindow window = openQuery("Person.Address", null);
            // Both without and with a selection two dialogs appear and no file opens, because no
            // server can be reached.
            int shown = Dialogs.Answer(DialogResult.Yes, () => click(new AddinMenus.InsertsUpdatesDeletes(ref _dte, ref _addIn)));
            Assert.Equal(2, shown);
            Assert.Empty(_host.OpenedFiles);

            window.Select("Person.Address");
            shown = Dialogs.Answer(DialogResult.Yes, () => click(new AddinMenus.InsertsUpdatesDeletes(ref _dte, ref _addIn)));
            Assert.Equal(2, shown);
            Assert.Empty(_host.OpenedFiles);
        }

        [Fact]
        public void PrepareFunctionLeavesTheWindowWithoutSelectionOrServer()
        {
            HostWindow window = openQuery("exec dbo.uspLogError", null);
            // Without a selection two dialogs appear and the text is left untouched.
            int shown = Dialogs.Answer(DialogResult.Yes, () => click(new AddinMenus.PrepareFunctionAndProcedures(ref _dte, ref _addIn)));
            Assert.Equal(2, shown);
            Assert.Equal("exec dbo.uspLogError", window.Content);

            // Without a server the connection fails: its message alone, and the window as it was.
            window.Select("dbo.uspLogError");
            shown = Dialogs.Answer(DialogResult.Yes, () => click(new AddinMenus.PrepareFunctionAndProcedures(ref _dte, ref _addIn)));
            Assert.Equal(2, shown);
            Assert.Equal("exec dbo.uspLogError", window.Content);
        }

        [Fact]
        public void DocumentLengthChangeMakesRegionsOfTheClosedBlocks()
        {
            // load connects Connect to the host before any of its event handlers are called.
            Connect connect = load();
            // Region B is nested inside region A and both are closed; region C has no end marker.
            HostWindow window = openQuery("/*region A*/\nselect 1\n  /*region B*/\nselect 2\n  /*endregion*/\n/*endregion*/\n/*region C*/\nselect 3", null);

            // The handler is given the hash of the file's full name as the document cookie.
            connect.OnWindowDocumentLengthChanged(window.FullName.GetHashCode(), null);

            List<NewHiddenRegion> regions = window.HiddenTextSession.Regions;
            Assert.Equal(new[] { "A", "B" }, regions.Select(region => region.pszBanner));
            Assert.Equal(new[] { 0, 0, 5, 13 }, span(regions[0]));
            Assert.Equal(new[] { 2, 2, 4, 15 }, span(regions[1]));

            // A marker with no text, or with no "*/" on its line, still starts a region.
            window = openQuery("/*region*/\nselect 4\n/*endregion*/\n/*region D\nselect 5\n/*endregion*/", null);
            connect.OnWindowDocumentLengthChanged(window.FullName.GetHashCode(), null);
            Assert.Equal(new[] { "", "D" }, window.HiddenTextSession.Regions.Select(region => region.pszBanner));
        }

        private static int[] span(NewHiddenRegion region)
        {
            return new[] { region.tsHiddenText.iStartLine, region.tsHiddenText.iStartIndex, region.tsHiddenText.iEndLine, region.tsHiddenText.iEndIndex };
        }

        [Fact]
        public void WindowCreatedVisitsObjectExplorerAndComesBack()
        {
            // WindowCreated must activate Object Explorer first and then the new window again, in
            // that order.
            Connect connect = load();
            HostWindow window = openQuery("select 1", null);
            _host.Activations.Clear();

            connect.WindowCreated(window.Window);

            Assert.Equal(new[] { "Object Explorer", window.Caption }, _host.Activations);

            // The same order is expected after MoveToEnd is called on the window.
            _host.MoveToEnd(window);
            _host.Activations.Clear();
            connect.WindowCreated(window.Window);
            Assert.Equal(new[] { "Object Explorer", window.Caption }, _host.Activations);
        }
    }
}
