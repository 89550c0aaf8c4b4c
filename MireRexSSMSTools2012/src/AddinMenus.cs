using System;
using System.Collections.Generic;
using System.Text;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using MireRex_SSMS_Tools_2012_UI;

namespace MireRex_SSMS_Tools_2012
{
    /// <summary>
    /// Create the menus used in the add-in
    /// </summary>
    public class AddinMenus
    {
        /// <summary>
        /// A reference to the DTE2 object
        /// </summary>
        private DTE2 _applicationObject;

        /// <summary>
        /// A reference to the Add-in instance
        /// </summary>
        private AddIn _addInInstance;

        /// <summary>
        /// Where will be placed the add-in menu
        /// </summary>
        private CommandBar _initialLocation;

        /// <summary>
        /// Where will be placed the add-in menu (to the tools menu)
        /// </summary>
        private CommandBar _toolsMenu;

        /// <summary>
        /// The MMPopupMenu for the add-in
        /// </summary>
        private Menus.MMPopupMenu mmMenu;

        /// <summary>
        /// The MMPopupMenu to place in tools menu
        /// </summary>
        private Menus.MMPopupMenu mmToolsMenu;

        /// <summary>
        /// All configuration window for the add-in
        /// </summary>
        private MMStandardFrom _configForm;

        /// <summary>
        /// The list of Tab and configurations
        /// </summary>
        private List<DataGridData> _tabConfiguration;
        
        /// <summary>
        /// Only stores the references. No menu exists until createMenus is called.
        /// </summary>
        public AddinMenus(ref CommandBar initialLocation, ref CommandBar toolsMenu, ref DTE2 applicationObject, ref AddIn addInInstance, ref List<DataGridData> tabConfiguration)
	    {
            _applicationObject = applicationObject;
            _addInInstance = addInInstance;
            _initialLocation = initialLocation;
            _toolsMenu = toolsMenu;
            _tabConfiguration = tabConfiguration;
	    }

        /// <summary>
        /// Create the menus of add-in and all buttons
        /// </summary>
        public void createMenus()
        {
            //Creates the main menu option
            mmMenu = new Menus.MMPopupMenu((CommandBarPopup)_initialLocation.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, _initialLocation.Controls.Count + 1, true));
            mmMenu.caption = "MireRex - SSMS Tools";
            mmMenu.tooltipText = "MireRex - Tools for SQL Server Management Studio";

            //Creates the tools menu option
            mmToolsMenu = new Menus.MMPopupMenu((CommandBarPopup)_toolsMenu.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, _toolsMenu.Controls.Count + 1, true));
            mmToolsMenu.caption = "MireRex - SSMS Tools";
            mmToolsMenu.tooltipText = "MireRex - Tools for SQL Server Management Studio";

            //Get all references to the forms used in the add-in
            _configForm = new MMStandardFrom(Properties.Resources.applicationTitle, ref _tabConfiguration);

            //All action in the main menu
            createDataMigrationActions(ref mmMenu);
            createFunctionAndProceduresActions(ref mmMenu);
            createFormatingActions(ref mmMenu);
            createTableInformationActions(ref mmMenu);

            //All action in the tool menu
            createToolsMenu(ref mmToolsMenu);
        }
        #region Main Menu

        /// <summary>
        /// Creates the menu for Data Migration
        /// </summary>
        /// <param name="mainMenu">Reference for the MainMenu</param>
        private void createDataMigrationActions(ref Menus.MMPopupMenu mainMenu)
        {
            // The popup object is empty until setMenu binds it to the command bar popup that the
            // parent menu just added.
            Menus.MMPopupMenu popup = new Menus.MMPopupMenu();
            CommandBarPopup cmp = mainMenu.addSubMenu();
            popup.setMenu(ref cmp);
            popup.caption = "Data Migration";
            popup.tooltipText = "Creates a script that migrates the data to the other table with the same name in another environment, based in the selected text\r\n i.e.: 'Person.Address'";

            //Add an option to migrate only inserts
            InsertsOnly inserts = new InsertsOnly(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(inserts);
            inserts.caption = "Inserts (Only)";
            inserts.tooltipText = "Create the script only for the insert data.";
            inserts.icon = Properties.Resources.InsertIcon;

            //Add an option to migrate only updates
            UpdatesOnly updates = new UpdatesOnly(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(updates);
            updates.caption = "Updates (Only)";
            updates.tooltipText = "Create the script only for the update data.";
            updates.icon = Properties.Resources.UpdateIcon;

            //Add an option to migrate only deletes
            DeletesOnly deletes = new DeletesOnly(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(deletes);
            deletes.caption = "Deletes (Only)";
            deletes.tooltipText = "Create the script only for the delete data.";
            deletes.icon = Properties.Resources.DeleteIcon;

            //Add an option to migrate only inserts and updates
            InsertsAndUpdatesOnly insertsAndUpdates = new InsertsAndUpdatesOnly(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(insertsAndUpdates);
            insertsAndUpdates.caption = "Inserts and Updates (Only)";
            insertsAndUpdates.tooltipText = "Create the script only for the insert and update data.";
            insertsAndUpdates.icon = Properties.Resources.InsertUpdateIcon;

            //Add an option to migrate only inserts and deletes
            InsertsAndDeletesOnly insertsAndDeletes = new InsertsAndDeletesOnly(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(insertsAndDeletes);
            insertsAndDeletes.caption = "Inserts and Deletes (Only)";
            insertsAndDeletes.tooltipText = "Create the script only for the insert and delete data.";
            insertsAndDeletes.icon = Properties.Resources.InsertDelete;
            
            //Add an option to migrate only updates and deletes
            UpdatesAndDeletesOnly updatesAndDeletes = new UpdatesAndDeletesOnly(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(updatesAndDeletes);
            updatesAndDeletes.caption = "Updates and Deletes (Only)";
            updatesAndDeletes.tooltipText = "Create the script only for the update and delete data.";
            updatesAndDeletes.icon = Properties.Resources.UpdateDeleteIcon;

            //Add an option to migrate all (inserts, updates and deletes)
            InsertsUpdatesDeletes all = new InsertsUpdatesDeletes(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(all);
            all.caption = "All Data (Inserts/Updates/Deletes) (Only)";
            all.tooltipText = "Create the script only for the insert, update and delete data.";
            all.icon = Properties.Resources.InsertUpdateDeleteIcon;

        }
        #region Data Migration Functions
        /// <summary>
        /// A common data migration that is created based in the options
        /// </summary>
        internal class CommonDataMigration
        {
            /// <summary>
            /// Get inserts
            /// </summary>
            private bool _inserts;

            /// <summary>
            /// Get updates
            /// </summary>
            private bool _updates;

            /// <summary>
            /// Get deletes
            /// </summary>
            private bool _deletes;

            /// <summary>
            /// get the selection to migrate
            /// </summary>
            private string _selection;

            /// <summary>
            /// get the database on model
            /// </summary>
            private string _database;

            /// <summary>
            /// Build a data migration 
            /// </summary>
            /// <param name="inserts">Create Inserts</param>
            /// <param name="updates">Create Updates</param>
            /// <param name="deletes">Create Deletes</param>
            /// <param name="selection">Selection of characters</param>
            /// <param name="database">Database used for the connection when the selection has no catalog</param>
            public CommonDataMigration(bool inserts, bool updates, bool deletes, string selection, string database)
            {
                _inserts = inserts;
                _updates = updates;
                _deletes = deletes;
                _selection = selection;
                _database = database;
            }

            /// <summary>
            /// Run The script for migrate data
            /// </summary>
            /// <returns>The file with the script</returns>
            public string execute()
            {
                // All working values start as null. A null return from execute is how callers know
                // that no file was produced.
                string _tempSelection = null;
                string[] _itens = null;
                string _createTable = null;
                string _tempScriptCreateTable = null;
                string _insert = null;
                string _edit = null;
                string _delete = null;
                string _catalogName = null;
                string _tableName = null;
                string _schemaName = null;
                string _tempFileName = null;

                System.Data.SqlClient.SqlConnection _conn = null;
                System.Data.SqlClient.SqlCommand _comm = null;
                System.Data.SqlClient.SqlDataReader _reader = null;

                // The whole method depends on this confirmation. Answering No skips everything and
                // returns null, so the caller opens nothing.
                if (System.Windows.Forms.MessageBox.Show(null, Properties.Resources.warningMessageDataMigration, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                {
                    _tempSelection = _selection;

                    //If there are nor table selected
                    if (_tempSelection.Trim().Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageNoSelection, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else
                    {
                        //If there are some selected table ...
                        CommonInstructions.getOnlyTheObject(ref _tempSelection);
                        // "Person.Address" gives schema Person and table Address.
                        // "AdventureWorks.Person.Address" also fills the catalog. One part, or
                        // four or more, falls to the default case.
                        _itens = _tempSelection.Split('.');
                        switch (_itens.Length)
                        {
                            case 2: //There is schema and table name
                                _catalogName = "";
                                _schemaName = _itens[0];
                                _tableName = _itens[1];
                                break;
                            case 3: //There is catalog, schema and table name
                                _catalogName = _itens[0];
                                _schemaName = _itens[1];
                                _tableName = _itens[2];
                                break;
                            // With one part the schema is taken as dbo. With four or more parts
                            // the first part is used as the table name and the rest are ignored.
                            default: //no other option, so there is only the table name
                                _catalogName = "";
                                _schemaName = "dbo";
                                _tableName = _itens[0];
                                break;
                        }
                        // The create-table query is built before the catalog fallback below. An
                        // empty catalog is therefore passed to the script builder when the
                        // selection had none.
                        _createTable = CommonInstructions.getCommonInformationSchemaCreateTable(_catalogName, _schemaName, _tableName);

                        // The tab's database is used only to choose where to connect, and for the
                        // later script builders. It is applied here, after the create-table query
                        // was built.
                        if (_catalogName.Trim().Length == 0)
                        {
                            _catalogName = _database;
                        }

                        //Connect to the database
                        try
                        {
                            _conn = new SupportClasses.MMSQLConnectionConverter(Microsoft.SqlServer.Management.UI.VSIntegration.ServiceCache.ScriptFactory, _catalogName).getConnection();
                            _conn.Open();
                        }
                        catch (Exception)
                        {
                            System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageConnection, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return _tempFileName;
                        }

                        try
                        {
                            _comm = new System.Data.SqlClient.SqlCommand(_createTable, _conn);
                            _reader = _comm.ExecuteReader();
                            // Several rows may come back. Each one overwrites _createTable, so the
                            // last row wins.
                            if (_reader.HasRows)
                            {
                                while (_reader.Read())
                                {
                                    _createTable = _reader.GetValue(0).ToString();

                                    // A blank value becomes null, so the null check below treats
                                    // it the same as a missing table.
                                    if (_createTable.Trim().Length == 0)
                                    {
                                        _createTable = null;
                                    }
                                }
                            }
                            else
                            {
                                // No row: the query text must not stand in for the script. The
                                // message is shown below.
                                _createTable = null;
                            }

                            // Reaching here with null means the table was not found, the user
                            // lacks rights, no row came back or the last row was blank. No file
                            // is created in that case.
                            if (_createTable == null)
                            {
                                //No Registries in the select, so no Script
                                System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageNoTableOrNoRights, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }
                            else
                            {
                                // Each reader is closed before the next command runs on the same
                                // connection, because only one open reader per connection is
                                // allowed by default.
                                _reader.Close();
                                _reader.Dispose();
                                _reader = null;

                                //The Create table was creted 
                                _comm = new System.Data.SqlClient.SqlCommand(CommonInstructions.getCommonInformationSchemaInsertTempTableScript(_catalogName, _schemaName, _tableName), _conn);
                                _reader = _comm.ExecuteReader();
                                _tempScriptCreateTable = "";
                                if (_reader.HasRows)
                                {
                                    while (_reader.Read())
                                    {
                                        // An empty string, not null, marks "first row not yet
                                        // seen". A first row that is itself empty would make the
                                        // next row take its place.
                                        if (_tempScriptCreateTable == "")
                                        {
                                            _tempScriptCreateTable = _reader.GetValue(0).ToString();
                                        }
                                        else
                                        {
                                            _insert = _reader.GetValue(0).ToString();
                                        }
                                    }
                                }

                                //Get The Temp file to proceed
                                CommonInstructions.getTemporarySQLFile(ref _tempFileName);

                                _reader.Close();
                                _reader.Dispose();
                                _reader = null;

                                // The file to receive data
                                System.IO.StreamWriter _arq = new System.IO.StreamWriter(_tempFileName, true, System.Text.Encoding.Unicode);

                                try
                                {
                                    // Runs the query text taken from the last row of the previous
                                    // result, not a fixed statement.
                                    _comm = new System.Data.SqlClient.SqlCommand(_insert, _conn);
                                    _reader = _comm.ExecuteReader();

                                    //Write the Create table in Temp file
                                    _arq.WriteLine(_createTable);

                                    //Write the temp insert in Temp file
                                    _arq.WriteLine("/*region Temporary Data*/");

                                    // The temp-table script is written again before each data row,
                                    // so every row in the region is preceded by the same line.
                                    if (_reader.HasRows)
                                    {
                                        while (_reader.Read())
                                        {
                                            _arq.WriteLine(_tempScriptCreateTable);
                                            _arq.WriteLine(_reader.GetValue(0).ToString());
                                        }
                                    }

                                    // The region markers are plain comments in the output. The
                                    // matching start marker is written even when the query returns
                                    // no rows.
                                    _arq.WriteLine("/*endregion*/");

                                    _reader.Close();
                                    _reader.Dispose();
                                    _reader = null;

                                    // The third query is expected to return the insert, update and
                                    // delete statements as its first three rows, in that order.
                                    // _insert is reset to null right after the command is built,
                                    // so the row detection below starts clean.
                                    _insert = CommonInstructions.getCommonDataMigrationScript(_catalogName, _schemaName, _tableName);
                                    _comm = new System.Data.SqlClient.SqlCommand(_insert, _conn);
                                    _reader = _comm.ExecuteReader();
                                    _insert = null;

                                    if (_reader.HasRows)
                                    {
                                        while (_reader.Read())
                                        {
                                            // The nulls act as a row counter. Row 1 goes to
                                            // insert, row 2 to update, row 3 to delete, and any
                                            // further rows are ignored. A row that arrives as text
                                            // is never null, so the order holds.
                                            if (_insert == null && _edit == null && _delete == null)
                                            {
                                                _insert = _reader.GetValue(0).ToString();
                                            }
                                            else if (_edit == null && _delete == null)
                                            {
                                                _edit = _reader.GetValue(0).ToString();
                                            }
                                            else if (_delete == null)
                                            {
                                                _delete = _reader.GetValue(0).ToString();
                                            }
                                        }
                                    }
                                    // The output order is update, then insert, then delete,
                                    // whatever order the rows arrived in. A flag whose row never
                                    // came writes an empty line.
                                    if (_updates) { _arq.WriteLine(_edit); }
                                    if (_inserts) { _arq.WriteLine(_insert); }
                                    if (_deletes) { _arq.WriteLine(_delete); }
                                }
                                finally
                                {
                                    // Disposing flushes the buffered text to disk. It runs in
                                    // finally so the file is released even when a query fails
                                    // halfway.
                                    _arq.Dispose();
                                }
                            }

                            // This runs after the file branch as well as after the null branch
                            // above, so both paths close the last reader and the connection.
                            _reader.Close();
                            _reader.Dispose();
                            _reader = null;
                            _conn.Close();
                        }
                        catch (Exception _errTryingCreateTempFile)
                        {
                            System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            if (_reader != null) { _reader.Close(); }
                            _conn.Close();
                        }
                    }
                }
                // Null unless the temp file name was obtained, which happens only after the
                // create-table script was found.
                return _tempFileName;
            }
        }
        /// <summary>
        /// Inserts only 
        /// </summary>
        internal class InsertsOnly : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            /// <summary>
            /// The constructors of all these buttons only store the host objects. All work happens
            /// in onClick.
            /// </summary>
            public InsertsOnly(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Process the action for drow the PrepareInserts
            /// </summary>
            /// <param name="control"></param>
            /// <param name="cancelDefault"></param>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    // The selection is read from the active document. When no document is open the
                    // cast or access throws, and the catch below reports it.
                    string _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;
                    // The database comes from the tab caption. It is used only when the selection
                    // does not name a catalog.
                    string _database = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    string _fileName = null;
                    CommonDataMigration dataMigration = new CommonDataMigration(true, false, false, _selection, _database);
                    _fileName = dataMigration.execute();
                    //Open the file only if they are not canceled
                    if (_fileName != null)
                    {
                        _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);
                    }
                }
                catch (Exception _errTryingCreateTempFile)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Updates only
        /// </summary>
        internal class UpdatesOnly : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public UpdatesOnly(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Process the action for drow the PrepareUpdates
            /// </summary>
            /// <param name="control"></param>
            /// <param name="cancelDefault"></param>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    string _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;
                    string _database = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    string _fileName = null;
                    CommonDataMigration dataMigration = new CommonDataMigration(false, true, false, _selection, _database);
                    _fileName = dataMigration.execute();
                    //Open the file only if they are not canceled
                    if (_fileName != null)
                    {
                        _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);
                    }
                }
                catch (Exception _errTryingCreateTempFile)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Deletes only
        /// </summary>
        internal class DeletesOnly : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public DeletesOnly(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Process the action for drow the PrepareDeletes
            /// </summary>
            /// <param name="control"></param>
            /// <param name="cancelDefault"></param>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    string _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;
                    string _database = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    string _fileName = null;
                    CommonDataMigration dataMigration = new CommonDataMigration(false, false, true, _selection, _database);
                    _fileName = dataMigration.execute();
                    //Open the file only if they are not canceled
                    if (_fileName != null)
                    {
                        _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);
                    }

                }
                catch (Exception _errTryingCreateTempFile)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Inserts and Updates only 
        /// </summary>
        internal class InsertsAndUpdatesOnly : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public InsertsAndUpdatesOnly(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Process the action for drow the MigrateInsertsAndUpdates
            /// </summary>
            /// <param name="control"></param>
            /// <param name="cancelDefault"></param>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    string _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;
                    string _database = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    string _fileName = null;
                    CommonDataMigration dataMigration = new CommonDataMigration(true, true, false, _selection, _database);
                    _fileName = dataMigration.execute();
                    //Open the file only if they are not canceled
                    if (_fileName != null)
                    {
                        _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);
                    }
                }
                catch (Exception _errTryingCreateTempFile)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Inserts and Deletes only
        /// </summary>
        internal class InsertsAndDeletesOnly : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public InsertsAndDeletesOnly(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Process the action for drow the MigrateInsertsAndDeletes
            /// </summary>
            /// <param name="control"></param>
            /// <param name="cancelDefault"></param>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    string _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;
                    string _database = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    string _fileName = null;
                    CommonDataMigration dataMigration = new CommonDataMigration(true, false, true, _selection, _database);
                    _fileName = dataMigration.execute();
                    //Open the file only if they are not canceled
                    if (_fileName != null)
                    {
                        _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);
                    }
                }
                catch (Exception _errTryingCreateTempFile)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Updates and Deletes 
        /// </summary>
        internal class UpdatesAndDeletesOnly : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public UpdatesAndDeletesOnly(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Process the action for drow the MigrateUpdatesAndDeletes
            /// </summary>
            /// <param name="control"></param>
            /// <param name="cancelDefault"></param>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    string _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;
                    string _database = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    string _fileName = null;
                    CommonDataMigration dataMigration = new CommonDataMigration(false, true, true, _selection, _database);
                    _fileName = dataMigration.execute();
                    //Open the file only if they are not canceled
                    if (_fileName != null)
                    {
                        _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);
                    }
                }
                catch (Exception _errTryingCreateTempFile)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Migrates all data
        /// </summary>
        internal class InsertsUpdatesDeletes : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public InsertsUpdatesDeletes(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Process the action for drow the MigrateAll
            /// </summary>
            /// <param name="control"></param>
            /// <param name="cancelDefault"></param>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    string _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;
                    string _database = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    string _fileName = null;
                    CommonDataMigration dataMigration = new CommonDataMigration(true, true, true, _selection, _database);
                    _fileName = dataMigration.execute();
                    //Open the file only if they are not canceled
                    if (_fileName != null)
                    {
                        _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);
                    }
                }
                catch (Exception _errTryingCreateTempFile)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateSQLFile + "\r\n\r\n" + _errTryingCreateTempFile.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        #endregion
        /// <summary>
        /// Creates the menu for prepare functions and procedures
        /// </summary>
        /// <param name="mainMenu">Reference for the MainMenu</param>
        private void createFunctionAndProceduresActions(ref Menus.MMPopupMenu mainMenu)
        {
            // Add an option (for functions and procedures) to call the function or procedure
            PrepareFunctionAndProcedures functAndProcsCall = new PrepareFunctionAndProcedures(ref _applicationObject, ref _addInInstance);
            mainMenu.addSubButtom(functAndProcsCall);
            functAndProcsCall.caption = "Prepare Function/Procedures";
            functAndProcsCall.tooltipText = "Creates a script that calls the function or procedure, based in the selected text\r\n i.e.: 'dbo.uspLogError'";
            functAndProcsCall.icon = Properties.Resources.Procedure;
        }
        #region Functions and Procedures Functions

        /// <summary>
        /// Prepare functions and procudeures
        /// </summary>
        internal class PrepareFunctionAndProcedures : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public PrepareFunctionAndProcedures(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Replaces the selected name in the editor with a script that calls the selected
            /// function or procedure. Unlike the migration buttons, this writes into the active
            /// document instead of a new file.
            /// </summary>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                string _selection = null;
                string _catalogToCreationScript = null;
                string _catalogToConnection = null;
                string _schema = null;
                string _object = null;
                string _callObjectScript = null;
                string[] objects = null;

                System.Data.SqlClient.SqlConnection _conn = null;
                System.Data.SqlClient.SqlCommand _comm = null;
                System.Data.SqlClient.SqlDataReader _reader = null;


                // The same confirmation text as the data migration is reused here. Declining
                // leaves the document unchanged.
                if (System.Windows.Forms.MessageBox.Show(null, Properties.Resources.warningMessageDataMigration, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                {
                    _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;

                    //If there are nor table selected
                    if (_selection.Trim().Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageNoSelection, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        // An early return is used here, whereas the other handlers use an else
                        // branch. The effect is the same.
                        return;
                    }

                    //If there are some selected table ...
                    CommonInstructions.getOnlyTheObject(ref _selection);
                    // Same name split as the migration: two parts are schema and object, three add
                    // the catalog, and anything else uses the first part with schema dbo.
                    objects = _selection.Split('.');
                    switch (objects.Length)
                    {
                        case 2: //There is schema and table name
                            _catalogToCreationScript = "";
                            _schema = objects[0];
                            _object = objects[1];
                            break;
                        case 3: //There is catalog, schema and table name
                            _catalogToCreationScript = objects[0];
                            _schema = objects[1];
                            _object = objects[2];
                            break;
                        default: //no other option, so there is only the schema and table name
                            _catalogToCreationScript = "";
                            _schema = "dbo";
                            _object = objects[0];
                            break;
                    }
                    _callObjectScript = CommonInstructions.getProgrammabilityCalling(_catalogToCreationScript, _schema, _object);

                    //When there is no catalog in the selection, the database of the tab is used for the connection
                    _catalogToConnection = _catalogToCreationScript;
                    if (_catalogToCreationScript.Trim().Length == 0)
                    {
                        _catalogToConnection = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                    }

                    //Connect to the database
                    try
                    {
                        _conn = new SupportClasses.MMSQLConnectionConverter(Microsoft.SqlServer.Management.UI.VSIntegration.ServiceCache.ScriptFactory, _catalogToConnection).getConnection();
                        _conn.Open();
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageConnection, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }

                    try
                    {
                        //Get the script that calls the function or procedure
                        _comm = new System.Data.SqlClient.SqlCommand(_callObjectScript, _conn);
                        _reader = _comm.ExecuteReader();
                        if (_reader.HasRows)
                        {
                            // The last row wins, and a blank value becomes null so it takes the
                            // error path below.
                            while (_reader.Read())
                            {
                                _callObjectScript = _reader.GetValue(0).ToString();
                                if (_callObjectScript.Trim().Length == 0)
                                {
                                    _callObjectScript = null;
                                }
                            }
                        }
                        else
                        {
                            // No row: the query text must not be inserted. The message is shown
                            // below.
                            _callObjectScript = null;
                        }

                        //If there are no object scripts, so no Add-in action

                        if (_callObjectScript == null)
                        {
                            System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageNoProgrammabilityObjectOrNoRights, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        else
                        {
                            ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Delete(1);
                            ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Insert(_callObjectScript, (int)vsInsertFlags.vsInsertFlagsCollapseToEnd);
                        }
                        // Reached on both branches, so the reader and connection are closed
                        // whether or not text was inserted.
                        _reader.Close();
                        _reader.Dispose();
                        _reader = null;

                        _conn.Close();
                    }
                    catch (Exception _errTryingInsertScriptActiveDocument)
                    {
                        System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingInsertScriptActiveDocument + "\r\n\r\n" + _errTryingInsertScriptActiveDocument.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        if (_reader != null) { _reader.Close(); }
                        _conn.Close();
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Creates the Format code actions
        /// </summary>
        /// <param name="mainMenu">Reference for the MainMenu</param>
        private void createFormatingActions(ref Menus.MMPopupMenu mainMenu)
        {
            // The Format submenu holds two buttons. They differ only in whether the whole document
            // is selected first.
            Menus.MMPopupMenu popup = new Menus.MMPopupMenu();
            CommandBarPopup cmp = mainMenu.addSubMenu();
            popup.setMenu(ref cmp);
            popup.caption = "Format";
            popup.tooltipText = "Format the Transact/SQL Code.";
              
            //Add an option to format the selection
            FormatSelection formatOnlySelected = new FormatSelection(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(formatOnlySelected);
            formatOnlySelected.caption = "Format Selection";
            formatOnlySelected.tooltipText = "Format the Transact/SQL Code of the selection.";
            formatOnlySelected.icon = Properties.Resources.formatSelectionIcon;

            //Add an option to format all
            FormatAll formatAll = new FormatAll(ref _applicationObject, ref _addInInstance);
            popup.addSubButtom(formatAll);
            formatAll.caption = "Format All";
            formatAll.tooltipText = "Format the Transact/SQL Code of all tab.";
            formatAll.icon = Properties.Resources.formatAllIcon;
        }
        #region Format Code functions
        /// <summary>
        /// Format the selected code
        /// </summary>
        internal class FormatSelection : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public FormatSelection(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Formats only the selected text and puts the result back in the same place.
            /// </summary>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatterOptions options = null;
                PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatter formatter = null;
                PoorMansTSqlFormatterLib.SqlFormattingManager formattingManager = null;
                string _text = null;

                try
                {
                    _text = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;

                    //There is no selection to format
                    if (_text.Trim().Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageNoSelection, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else
                    {
                        // These options must match the ones in FormatAll, or the two commands will
                        // give different layouts for the same code.
                        options = new PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatterOptions();
                        options.BreakJoinOnSections = true;
                        options.SpaceAfterExpandedComma = true;
                        options.TrailingCommas = true;
                        options.ExpandBooleanExpressions = true;
                        formatter = new PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatter(options);
                        formattingManager = new PoorMansTSqlFormatterLib.SqlFormattingManager();
                        formattingManager.Formatter = formatter;
                        // The formatter returns new text. The editor changes only after a
                        // successful format, so an exception leaves the selection untouched.
                        _text = formattingManager.Format(_text);
                        ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Delete(1);
                        ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Insert(_text, (int)vsInsertFlags.vsInsertFlagsCollapseToEnd);
                    }
                }
                catch (Exception _errTryingFormatingCode)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingFormatingCode + "\r\n\r\n" + _errTryingFormatingCode.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }
        /// <summary>
        /// Format all codes in Window (with or without Selections
        /// </summary>
        internal class FormatAll : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public FormatAll(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Selects the whole document, then formats it the same way as FormatSelection.
            /// </summary>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatterOptions options = null;
                PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatter formatter = null;
                PoorMansTSqlFormatterLib.SqlFormattingManager formattingManager = null;
                string _text = null;

                try
                {
                    ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).SelectAll();
                    _text = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;

                    //There is no selection to format
                    if (_text.Trim().Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageNoCodeInWindow, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else
                    {
                        options = new PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatterOptions();
                        options.BreakJoinOnSections = true;
                        options.SpaceAfterExpandedComma = true;
                        options.TrailingCommas = true;
                        options.ExpandBooleanExpressions = true;
                        formatter = new PoorMansTSqlFormatterLib.Formatters.TSqlStandardFormatter(options);
                        formattingManager = new PoorMansTSqlFormatterLib.SqlFormattingManager();
                        formattingManager.Formatter = formatter;
                        _text = formattingManager.Format(_text);
                        ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Delete(1);
                        ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Insert(_text, (int)vsInsertFlags.vsInsertFlagsCollapseToEnd);
                    }
                }
                catch (Exception _errTryingFormatingCode)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingFormatingCode + "\r\n\r\n" + _errTryingFormatingCode.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }
        #endregion
        #endregion

        #region Tool Menu
        /// <summary>
        /// Creates the tool menu items
        /// </summary>
        /// <param name="mainMenu">Reference for the MainMenu</param>
        private void createToolsMenu(ref Menus.MMPopupMenu mainMenu)
        {
            // The button gets the single form made in createMenus. It never creates its own.
            ConfigurationButton configuration = new ConfigurationButton(ref _applicationObject, ref _addInInstance, ref _configForm);
            mainMenu.addSubButtom(configuration);
            configuration.caption = "Configuration";
            configuration.tooltipText = "Configure the Conditions and Colors of the Tabs.";
            configuration.icon = Properties.Resources.MMIcon;
        }
        #region Tool functions
        /// <summary>
        /// Configuration Button - calls the Configuration form
        /// </summary>
        internal class ConfigurationButton : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            /// <summary>
            /// A reference to Configuration form
            /// </summary>
            private MMStandardFrom _configForm;

            public ConfigurationButton(ref DTE2 applicationObject, ref AddIn addInInstance, ref MMStandardFrom configForm)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
                _configForm = configForm;
            }

            /// <summary>
            /// Only makes the shared window visible. If the window can no longer be shown, the
            /// exception is reported instead of being thrown into the host.
            /// </summary>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                try
                {
                    _configForm.Visibility = System.Windows.Visibility.Visible;
                }
                catch (Exception _errTryingCreateConfigurationWindow)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingCreateConfigurationWindow + "\r\n\r\n" + _errTryingCreateConfigurationWindow.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

            }

        }
        #endregion
        #endregion

        /// <summary>
        /// Creates the table information menu items
        /// </summary>
        /// <param name="mainMenu">Reference for the MainMenu</param>
        private void createTableInformationActions(ref Menus.MMPopupMenu mainMenu)
        {
            //Add an option to get the table information
            TableInformationButton tableInformation = new TableInformationButton(ref _applicationObject, ref _addInInstance);
            mainMenu.addSubButtom(tableInformation);
            tableInformation.caption = "Table Information";
            tableInformation.tooltipText = "Get all information related to the table, based in the selected text\r\n i.e.: 'Person.Address'.";
            tableInformation.icon = Properties.Resources.InfoIcon;
        }
        #region Developper Menu functions
        /// <summary>
        /// Table Information
        /// </summary>
        internal class TableInformationButton : Menus.MMButton
        {
            /// <summary>
            /// A reference to the DTE2 object
            /// </summary>
            private DTE2 _applicationObject;

            /// <summary>
            /// A reference to the Add-in instance
            /// </summary>
            private AddIn _addInInstance;

            public TableInformationButton(ref DTE2 applicationObject, ref AddIn addInInstance)
            {
                _applicationObject = applicationObject;
                _addInInstance = addInInstance;
            }

            /// <summary>
            /// Writes a table-description script to a new temporary file and opens it. No database
            /// connection is made, because the script text from the builder is written as it is.
            /// </summary>
            public override void onClick(Menus.MMButton control, ref bool cancelDefault)
            {
                string _selection = null;
                string _catalogToCreationScript = null;
                string _schema = null;
                string _object = null;
                string _tableInformationScript = null;
                string[] objects = null;
                string _fileName = null;
                try
                {
                    // The same confirmation as the migration guards this command, although it only
                    // writes a script.
                    if (System.Windows.Forms.MessageBox.Show(null, Properties.Resources.warningMessageDataMigration, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                    {
                        _selection = ((EnvDTE.TextSelection)_applicationObject.ActiveDocument.Selection).Text;

                        //If there are nor table selected
                        if (_selection.Trim().Length == 0)
                        {
                            System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorMessageNoSelection, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        else
                        {
                            //If there are some selected table ...
                            CommonInstructions.getOnlyTheObject(ref _selection);
                            // The same name split as the other commands. One part, or four or
                            // more, uses schema dbo and the first part.
                            objects = _selection.Split('.');
                            switch (objects.Length)
                            {
                                case 2: //There is schema and table name
                                    _catalogToCreationScript = "";
                                    _schema = objects[0];
                                    _object = objects[1];
                                    break;
                                case 3: //There is catalog, schema and table name
                                    _catalogToCreationScript = objects[0];
                                    _schema = objects[1];
                                    _object = objects[2];
                                    break;
                                default: //no other option, so there is only the schema and table name
                                    _catalogToCreationScript = "";
                                    _schema = "dbo";
                                    _object = objects[0];
                                    break;
                            }
                            // The script is built from the catalog as typed, before the tab
                            // fallback. A selection without a catalog therefore yields a script
                            // with an empty catalog.
                            _tableInformationScript = CommonInstructions.getTableInformationScript(_catalogToCreationScript, _schema, _object);

                            //When there is no catalog in the selection, the database of the tab is taken
                            if (_catalogToCreationScript.Trim().Length == 0)
                            {
                                _catalogToCreationScript = getDatabaseNameByTab(_applicationObject.ActiveWindow.Caption);
                            }

                            //The Temp file to proceed
                            CommonInstructions.getTemporarySQLFile(ref _fileName);

                            // Appends in UTF-16 like the migration file. The writer is disposed in
                            // finally so the file is flushed and closed before the editor opens
                            // it.
                            System.IO.StreamWriter _arq = new System.IO.StreamWriter(_fileName, true, System.Text.Encoding.Unicode);

                            try
                            {
                                _arq.WriteLine(_tableInformationScript);
                            }
                            finally 
                            {
                                _arq.Dispose();
                            }

                            // Opened only after the writer is disposed, so the editor sees the
                            // complete text.
                            _applicationObject.ItemOperations.OpenFile(_fileName, EnvDTE.Constants.vsViewKindPrimary);

                        }
                    }
                }
                catch (Exception _errTryingCreateScriptSharp)
                {
                    System.Windows.Forms.MessageBox.Show(null, Properties.Resources.errorTryingInsertScriptActiveDocument + "\r\n\r\n" + _errTryingCreateScriptSharp.Message, Properties.Resources.applicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }
        #endregion
    }
}
