/*
 * Builds a SqlClient connection for one database from a Management Studio connection's server,
 * authentication type and credentials. Either constructor fixes the connection info and the
 * database name, and getConnection then creates a new, unopened SqlConnection on each call.
 */
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using System;
using System.Data.SqlClient;

namespace MireRex_SSMS_Tools_2012.SupportClasses
{
   public class MMSQLConnectionConverter
    {
        private UIConnectionInfo _connection;
        private string _database;


        public MMSQLConnectionConverter(UIConnectionInfo connection, string database)
        {
            _connection = connection;
            _database = database;
            if (_connection == null || _database == null)
            {
                throw new NullReferenceException("One of the connection objects is null");
            }

        }

        public MMSQLConnectionConverter(ScriptFactory  scriptFactory, string database)
        {
            if (scriptFactory == null || database == null)
                throw new NullReferenceException("One of the connection objects is null");

            // Takes the connection info of the window that the script factory reports as currently
            // active, so the result depends on which window is active at construction time.
            _connection = scriptFactory.CurrentlyActiveWndConnectionInfo.UIConnectionInfo;
            _database = database;

        }

       public SqlConnection getConnection()
        {
            SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder();
            // Authentication type 0 uses integrated Windows security, and type 1 uses the stored
            // user name and password. For any other value neither branch runs, and the string that
            // is built carries no server, database or credentials.
            switch (_connection.AuthenticationType)
            {
                case 0:
                    connectionStringBuilder.DataSource = _connection.ServerName;
                    connectionStringBuilder.InitialCatalog = _database;
                    connectionStringBuilder.IntegratedSecurity = true;
                    break;
                case 1:
                    connectionStringBuilder.DataSource = _connection.ServerName;
                    connectionStringBuilder.InitialCatalog = _database;
                    connectionStringBuilder.UserID = _connection.UserName;
                    connectionStringBuilder.Password = _connection.Password;
                    break;
            }
            return new SqlConnection(connectionStringBuilder.ToString());
        }
    }
}
