/*
 * Tests the rules the jobs rest on directly, without a host. They cover how a selection is cut
 * down to an object name, how a database name is read from a query window caption, and how the
 * script builders quote names. They also cover how tab-colour rules survive a trip through their
 * text and match a caption, how values are kept in the registry, and how a connection string
 * follows the authentication type. The tab handler's private members are reached by reflection.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using EnvDTE80;
using EnvDTE;
using IxmeTra;
using Microsoft.VisualStudio.Platform.WindowManagement.DTE;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using MireRex_SSMS_Tools_2012;
using MireRex_SSMS_Tools_2012.SupportClasses;
using MireRex_SSMS_Tools_2012_UI;
using Xunit;

namespace MireRexSSMSTools2012.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// EXEC, execute and SELECT or FROM wrappers are removed, along with the trailing
        /// semicolon, and parentheses around arguments become a space. For example,
        /// dbo.ufnGetStock(1) gives dbo.ufnGetStock 1. The mixed-case Exec is kept as written.
        /// </summary>
        [Theory]
        [InlineData("SELECT * FROM dbo.ufnGetContactInformation(1);", "dbo.ufnGetContactInformation 1")]
        [InlineData("EXEC dbo.uspLogError;", "dbo.uspLogError")]
        [InlineData("execute dbo.uspLogError", "dbo.uspLogError")]
        [InlineData("SELECT dbo.ufnGetStock(1)", "dbo.ufnGetStock 1")]
        [InlineData("Exec dbo.uspLogError", "Exec dbo.uspLogError")]
        public void getOnlyTheObjectKeepsTheObjectName(string selection, string objectName)
        {
            CommonInstructions.getOnlyTheObject(ref selection);
            Assert.Equal(objectName, selection);
        }

        [Fact]
        public void getDatabaseNameByTabReadsTheCaption()
        {
            // getDatabaseNameByTab reads only the caption, so the button can be built with a null
            // DTE and AddIn.
            DTE2 dte = null;
            AddIn addIn = null;
            AddinMenus.FormatAll button = new AddinMenus.FormatAll(ref dte, ref addIn);

            // The database is read between the server and the parenthesised login, and a dot
            // inside the login doesn't change it; a caption with no connection part gives null.
            Assert.Equal("AdventureWorks", button.getDatabaseNameByTab(@"SQLQuery1.sql - SRV\SQL2012.AdventureWorks (DOMAIN\sa (52))"));
            Assert.Equal("AdventureWorks", button.getDatabaseNameByTab(@"SQLQuery1.sql - SRV\SQL2012.AdventureWorks (DOMAIN\j.doe (52))"));
            Assert.Null(button.getDatabaseNameByTab("SQLQuery1.sql - not connected"));
        }

        [Fact]
        public void ScriptBuildersUseTheCatalogAndCleanTheNames()
        {
            // Brackets are stripped from names, single quotes are doubled, and a non-empty catalog
            // adds a USE line first.
            string withCatalog = CommonInstructions.getCommonInformationSchemaCreateTable("AdventureWorks", "[Person]", "[O'Neil]");
            Assert.StartsWith("USE AdventureWorks;", withCatalog);
            Assert.Contains("TABLE_SCHEMA = 'Person' AND TABLE_NAME = 'O''Neil'", withCatalog);
            // With an empty catalog there is no USE line, so the calling script starts with
            // DECLARE.
            Assert.StartsWith("DECLARE", CommonInstructions.getProgrammabilityCalling("", "dbo", "uspLogError").TrimStart());

            string information = CommonInstructions.getTableInformationScript("", "Person", "Address");
            Assert.Contains("SET @tableSchema = 'Person';", information);
            Assert.Contains("SET @tableName = 'Address';", information);
        }

        [Fact]
        public void TabRulesComeBackFromTheirText()
        {
            // Colours are kept both as names and as RGB components, and the round trip must keep
            // both.
            DataGridData rule = new DataGridData { User = "sa", Server = "-", Database = "master", BackgroundColor1 = "Red", BackgroundColor2 = "Dark Red", TextColor = "White" };
            rule.ColorBackground1R = 255;
            rule.ColorBackground2R = 139;
            rule.ColorTextG = 255;
            DataGridDataHelper helper = new DataGridDataHelper();

            List<DataGridData> rules = helper.deserialize(helper.serialize(new List<DataGridData> { rule }));

            Assert.Equal(rule.ToString(), Assert.Single(rules).ToString());
            Assert.Equal(139, rules[0].ColorBackground2R);
            // A rule whose texts were never set is saved with empty ones.
            Assert.Equal("", Assert.Single(helper.deserialize(helper.serialize(new List<DataGridData> { new DataGridData { User = "sa" } }))).Server);
            // Text holding only a User element yields no rules.
            Assert.Empty(helper.deserialize("<Rules><DataGridData><User>sa</User></DataGridData></Rules>"));
        }

        [Fact]
        public void ParseSkipsUnknownElementsAndKeepsWhatWasReadBeforeABadNumber()
        {
            // Parse skips the unknown element and reads R as 7, then stops at the non-numeric G. B
            // therefore stays 0 and the later Server stays null.
            DataGridData rule = DataGridData.Parse("<DataGridData><Unknown>x</Unknown><User>sa</User><ColorText><R>7</R><G>x</G><B>9</B></ColorText><Server>SRV</Server></DataGridData>");

            Assert.Equal("sa", rule.User);
            Assert.Equal(7, rule.ColorTextR);
            Assert.Equal(0, rule.ColorTextB);
            Assert.Null(rule.Server);
        }

        [Fact]
        public void TabColourRulesReadTheCaptionAndMatchOneRule()
        {
            // getTabInformation and checkMatch are private instance methods, and the object they
            // return has non-public properties, so everything is reached by reflection.
            const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            System.Func<string, object[]> read = caption =>
            {
                List<DataGridData> rules = new List<DataGridData>();
                MM_SSMSTabHandler handler = new MM_SSMSTabHandler(new WindowBase { Caption = caption }, ref rules);
                object tab = typeof(MM_SSMSTabHandler).GetMethod("getTabInformation", hidden).Invoke(handler, null);
                System.Func<string, object> part = name => tab.GetType().GetProperty(name, hidden).GetValue(tab);
                System.Func<string, object> match = database => typeof(MM_SSMSTabHandler).GetMethod("checkMatch", hidden)
                    .Invoke(handler, new object[] { tab, new DataGridData { User = "-", Server = "-", Database = database } });
                return new object[] { part("User"), part("Server"), part("Database"), part("foundAnything"), match("Sales"), match("master"), match("-") };
            };

            // The user is the login before the session number, and the server keeps its dots. A
            // rule with database "-" matches, as does one naming the caption's database; master
            // does not match.
            Assert.Equal(new object[] { @"DOM\ana", @"PROD.corp\SQL2012", "Sales", true, true, false, true }, read(@"SQLQuery1.sql - PROD.corp\SQL2012.Sales (DOM\ana (53))"));
            // A caption with no connection gives nulls and foundAnything false, and only the "-"
            // rule still matches.
            Assert.Equal(new object[] { null, null, null, false, false, false, true }, read("SQLQuery4.sql - not connected"));
        }

        [Fact]
        public void RegistryGivesBackTheSavedText()
        {
            // A second helper with the same name reads what the first one wrote, so the value goes
            // through the registry and not through the instance.
            MMRegistryHelper registry = new MMRegistryHelper("MireRexSSMSTools2012.Tests");
            registry.setValue("Tab Configuration", "<DataGridDataList />");

            Assert.Equal("<DataGridDataList />", new MMRegistryHelper("MireRexSSMSTools2012.Tests").getValue("Tab Configuration"));
            // A value that was never set reads as null, and a single byte comes back as a
            // one-element byte array.
            Assert.Null(registry.getValue("Never Set"));
            registry.setValue("One Byte", (byte)7);
            Assert.Equal(new byte[] { 7 }, registry.getValue("One Byte"));
            // The test key is removed from HKEY_LOCAL_MACHINE afterwards, which needs write access
            // there.
            Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MireRex", true).DeleteSubKeyTree("MireRexSSMSTools2012.Tests");
        }

        [Fact]
        public void getConnectionFollowsTheAuthentication()
        {
            // AuthenticationType 0 gives integrated security with no user id, 1 gives the user
            // name and password, and 2 gives an empty connection string.
            UIConnectionInfo connection = new UIConnectionInfo { ServerName = "SRV", UserName = "sa", Password = "secret", AuthenticationType = 0 };

            SqlConnectionStringBuilder windows = new SqlConnectionStringBuilder(new MMSQLConnectionConverter(connection, "master").getConnection().ConnectionString);
            Assert.Equal(new object[] { "SRV", "master", true, "" }, new object[] { windows.DataSource, windows.InitialCatalog, windows.IntegratedSecurity, windows.UserID });

            connection.AuthenticationType = 1;
            SqlConnectionStringBuilder login = new SqlConnectionStringBuilder(new MMSQLConnectionConverter(connection, "master").getConnection().ConnectionString);
            Assert.Equal(new object[] { "SRV", "master", false, "sa", "secret" }, new object[] { login.DataSource, login.InitialCatalog, login.IntegratedSecurity, login.UserID, login.Password });

            connection.AuthenticationType = 2;
            Assert.Equal("", new MMSQLConnectionConverter(connection, "master").getConnection().ConnectionString);
        }
    }
}
