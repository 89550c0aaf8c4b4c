/*
 * Generates T-SQL scripts as C# strings that, when run on SQL Server, read catalog views such as
 * INFORMATION_SCHEMA and sys.objects and return either new SQL text or metadata result sets about
 * a table. Every builder turns a non-empty database name into a USE statement, removes brackets
 * from the schema and object names and doubles their single quotes, then fills them into a
 * verbatim template with string.Format. The CREATE TABLE, temp-table insert and data migration
 * scripts all name the same temporary table, #MMdm followed by the table name. The SQL they
 * produce therefore fits together: one creates that table, one fills it with VALUES rows, and one
 * moves its rows into the real table. Two small helpers cut a call statement down to the object it
 * names and build a time-stamped .sql path in the TEMP folder.
 */
using System;
using System.Linq;
using EnvDTE;
using System.Windows.Forms;
using MireRex_SSMS_Tools_2012_UI;
using System.Data.SqlClient;
using System.IO;

namespace MireRex_SSMS_Tools_2012
{
    /// <summary>
    /// Common instructions
    /// </summary>
    internal static class CommonInstructions
    {
        /// <summary>
        /// Getting the "CREATE TABLE" script
        /// </summary>
        /// <param name="databaseName">String containing the name of the Database</param>
        /// <param name="schemaName">String containing the name of the Database Schema</param>
        /// <param name="tableName">String containing the name of the Database Table</param>
        /// <returns>String containing the T-SQL script</returns>
        internal static string getCommonInformationSchemaCreateTable(string databaseName, string schemaName, string tableName)
        {
            /*Adding the USE statement*/
            if (databaseName.Length > 0)
            {
                // For a name such as Sales this yields "USE Sales;", which fills {0} so the script
                // reads that database's catalog views; the name is inserted as given, without
                // brackets. An empty name leaves {0} blank and the script runs in the connection's
                // current database, and a null name throws NullReferenceException at the Length
                // check.
                databaseName = string.Format("USE {0};", databaseName);
            }

            /*Cleaning schema name, and the table name*/
            schemaName = schemaName.Replace("[", "").Replace("]", "").Replace("'", "''");
            // Brackets are stripped because the names are matched as plain text against
            // TABLE_SCHEMA and TABLE_NAME, and single quotes are doubled because both values sit
            // inside '...' literals of the template: "[dbo]" becomes "dbo" and "Cust'Info" becomes
            // "Cust''Info". The cleaned table name also forms the temporary table name, so Orders
            // yields #MMdmOrders.
            tableName = tableName.Replace("[", "").Replace("]", "").Replace("'", "''");

            // The script returns one row with NULL when the schema and table pair is not found in
            // INFORMATION_SCHEMA.TABLES, so a caller can tell "no table" apart from an empty
            // script. Otherwise a variable-assignment SELECT appends one column per row. The first
            // row emits the drop-if-exists guard and "CREATE TABLE #MMdm<table>(", and each later
            // row adds a leading comma. Type suffixes follow three rules. Exact numerics get
            // (precision, scale), for example DECIMAL(18, 2). FLOAT gets only its precision. Sized
            // character and binary types get their length, or MAX, and XML, TEXT, NTEXT and IMAGE
            // get no suffix. {1} is the table name and {2} is the schema name.
            return string.Format(@"{0}
SET ANSI_NULLS OFF;

DECLARE @sql_code NVARCHAR(MAX);
IF((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = '{2}' AND TABLE_NAME = '{1}') = 0)
BEGIN
	SET @sql_code = NULL;
END
ELSE
BEGIN
	SET @sql_code = '';

	SELECT 
		@sql_code = @sql_code + 
		CASE	
			WHEN LEN(@sql_code) = 0 THEN
				'IF(NOT OBJECT_ID(''tempdb..#MMdm{1}'') IS NULL)' + CHAR(13) + CHAR(10) + CHAR(9) + 'BEGIN' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) + 'DROP TABLE #MMdm{1};' + CHAR(13) + CHAR(10) + CHAR(9) + 'END' + CHAR(13) + CHAR(10) + 'CREATE TABLE #MMdm{1}(' + CHAR(13) + CHAR(10) + CHAR(9)
			ELSE
				', ' + CHAR(13) + CHAR(10) + CHAR(9)
		END +
		'[' + X.COLUMN_NAME + '] ' + UPPER(X.DATA_TYPE) +
		CASE
			WHEN NOT X.NUMERIC_PRECISION IS NULL AND NOT UPPER(X.DATA_TYPE) IN('REAL', 'INT', 'SMALLINT', 'TINYINT', 'BIGINT', 'SMALLMONEY', 'MONEY', 'FLOAT') THEN
				'(' + CONVERT(VARCHAR, X.NUMERIC_PRECISION) + ', '+ CONVERT(VARCHAR, X.NUMERIC_SCALE) + ')'
			WHEN NOT X.NUMERIC_PRECISION IS NULL AND UPPER(X.DATA_TYPE) = 'FLOAT' THEN
				'(' + CONVERT(VARCHAR, X.NUMERIC_PRECISION) + ')'
			WHEN NOT X.CHARACTER_MAXIMUM_LENGTH IS NULL AND NOT UPPER(X.DATA_TYPE) IN('XML', 'TEXT', 'NTEXT', 'IMAGE') THEN
				'(' + REPLACE(CONVERT(VARCHAR, X.CHARACTER_MAXIMUM_LENGTH), '-1', 'MAX') + ')'
			ELSE
				''
		END
	FROM
		INFORMATION_SCHEMA.COLUMNS X
	WHERE
		TABLE_SCHEMA = '{2}' 
		AND TABLE_NAME = '{1}';

	SET @sql_code =  @sql_code + CHAR(13) + CHAR(10) + ');';
END
	SELECT @sql_code AS [SQL_SCRIPT];
"
, databaseName, tableName, schemaName);
        }

        /// <summary>
        /// Preparing the script that inserts data from an existing table into a temp table
        /// </summary>
        /// <param name="databaseName">String containing the name of the Database</param>
        /// <param name="schemaName">String containing the name of the Database Schema</param>
        /// <param name="tableName">String containing the name of the Database Table</param>
        /// <returns>String containing the T-SQL script</returns>
        internal static string getCommonInformationSchemaInsertTempTableScript(string databaseName, string schemaName, string tableName)
        {
            /*Adding the USE statement*/
            if (databaseName.Length > 0)
            {
                // Same rule as in the CREATE TABLE builder: the USE line decides whose
                // INFORMATION_SCHEMA.COLUMNS supplies the column list, and an empty name keeps the
                // connection's current database.
                databaseName = string.Format("USE {0};", databaseName);
            }

            /*Cleaning schema name, and the table name*/
            schemaName = schemaName.Replace("[", "").Replace("]", "").Replace("'", "''");
            // The cleaned table name is used in the catalog filters, in #MMdm<table> and,
            // unquoted, in the generated FROM clause as schema.table. Both lists grow in one pass
            // ordered by ORDINAL_POSITION, so names and values line up. For dbo.Orders with Id INT
            // and Name VARCHAR the rows are "INSERT INTO #MMdmOrders([Id], [Name])" and a SELECT
            // of 'VALUES (' + CASE WHEN [Id] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), [Id])
            // END + ',' + <Name expression> + ');' FROM dbo.Orders. A source row (1, A's) then
            // prints "VALUES (1,'A''s');".
            tableName = tableName.Replace("[", "").Replace("]", "").Replace("'", "''");

            // The script returns two rows in a single column named INSERT_SCRIPT, because UNION
            // ALL takes the first SELECT's alias: the INSERT column list, then a SELECT that
            // prints one VALUES line per source row. QUOTED_IDENTIFIER OFF lets the double-quoted
            // pieces act as string literals instead of identifiers. DATE uses CONVERT style 101,
            // the other date and time types style 121, numbers stay unquoted, character data is
            // quoted with inner quotes doubled, BINARY and VARBINARY use hex style 1, and SQL NULL
            // prints the word NULL. A missing table gives two NULL rows.
            return string.Format(@"{0}
SET ANSI_NULLS OFF;
SET QUOTED_IDENTIFIER OFF;

DECLARE @insertScript NVARCHAR(MAX);
DECLARE @selectScript NVARCHAR(MAX);

IF((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = '{2}' AND TABLE_NAME = '{1}') = 0)
	BEGIN
		SET @insertScript = NULL;
		SET @selectScript = NULL;
	END
ELSE
	BEGIN
		SET @insertScript = '';
		SET @selectScript = '';

		SELECT 
			@insertScript = @insertScript +
			CASE
				WHEN (LEN(@insertScript) = 0) THEN
					'INSERT INTO #MMdm{1}('
				ELSE
					', '
			END + 
			'[' + IC.COLUMN_NAME + ']',
			@selectScript = @selectScript +
			CASE
				WHEN (LEN(@selectScript) = 0) THEN
					'SELECT ''VALUES ('' + '
				ELSE
					"" + ',' + ""
			END + 
			CASE(UPPER(IC.DATA_TYPE))
				/* Date & Time data types
				 */
				WHEN 'DATE' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""], 101) + '''' END""
				WHEN 'DATETIME' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""], 121) + '''' END""
				WHEN 'DATETIME2' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""], 121) + '''' END""
				WHEN 'TIME' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""], 121) + '''' END""
				WHEN 'SMALLDATETIME' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""], 121) + '''' END""
				/* Integer data types
				 */
				WHEN 'BIT' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'TINYINT' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'SMALLINT' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'INT' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'BIGINT' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				/* Decimal data types
				 */
				WHEN 'DECIMAL' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'FLOAT' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'MONEY' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'SMALLMONEY' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'NUMERIC' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				WHEN 'REAL' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) END""
				/* String data types
				 */
				WHEN 'CHAR' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + REPLACE(CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]), '''', '''''') + '''' END""
				WHEN 'NCHAR' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + REPLACE(CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]), '''', '''''') + '''' END""
				WHEN 'VARCHAR' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + REPLACE(CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]), '''', '''''') + '''' END""
				WHEN 'NVARCHAR' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + REPLACE(CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]), '''', '''''') + '''' END""
				/* Binary data types
				 */
				WHEN 'BINARY' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(VARCHAR(MAX), ["" + IC.COLUMN_NAME + ""], 1) END""
				WHEN 'VARBINARY' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE CONVERT(VARCHAR(MAX), ["" + IC.COLUMN_NAME + ""], 1) END""
				/* CLR data types
				 */
				WHEN 'UNIQUEIDENTIFIER' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(VARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) + '''' END""
				WHEN 'HIERARCHYID' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""].ToString()) + '''' END""
				WHEN 'XML' THEN
					""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + CONVERT(VARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]) + '''' END""
				/* In any other cases
				 */
				ELSE				""CASE WHEN ["" + IC.COLUMN_NAME + ""] IS NULL THEN 'NULL' ELSE '''' + REPLACE(CONVERT(NVARCHAR(MAX), ["" + IC.COLUMN_NAME + ""]), '''', '''''') + '''' END""
			END 
		FROM 
			INFORMATION_SCHEMA.COLUMNS IC
		WHERE 
			IC.TABLE_SCHEMA = '{2}' 
			AND IC.TABLE_NAME = '{1}'
		ORDER BY
			IC.ORDINAL_POSITION;

		SET @insertScript = @insertScript +  "")"";
		SET @selectScript = ""SET CONCAT_NULL_YIELDS_NULL OFF; 
"" + @selectScript +  "" + ');' FROM {2}.{1};"";
	END

SELECT @insertScript AS [INSERT_SCRIPT]
UNION ALL
SELECT @selectScript AS [SELECT_SCRIPT];
" 
,databaseName, tableName, schemaName);
        }

        /// <summary>
        /// Preparing the "DATA MIGRATION" script
        /// </summary>
        /// <param name="databaseName">String containing the name of the Database</param>
        /// <param name="schemaName">String containing the name of the Database Schema</param>
        /// <param name="tableName">String containing the name of the Database Table</param>
        /// <returns>String containing the T-SQL script</returns>
        internal static string getCommonDataMigrationScript(string databaseName, string schemaName, string tableName)
        {
            /*Adding the USE statement*/
            if (databaseName.Length > 0)
            {
                databaseName = string.Format("USE {0};", databaseName);
            }

            /*Cleaning schema name, and the table name*/
            schemaName = schemaName.Replace("[", "").Replace("]", "").Replace("'", "''");
            // Removing the caller's brackets stops them doubling up inside the [schema].[table]
            // and #MMdm<table> names, which the generated DML brackets again. If the rebuilt key
            // predicate contains no "temporaryTable", the table has no primary key columns, and
            // the script uses 1 = 2 as the key condition instead.
            tableName = tableName.Replace("[", "").Replace("]", "").Replace("'", "''");

            // Returns three rows in one column named MM_Migration_Scripts, in order INSERT,
            // UPDATE, DELETE, or three NULL rows when the table is missing. INSERT copies
            // #MMdm<table> rows whose key is absent from the real table, UPDATE sets every column
            // of rows joined on the key, and DELETE removes real rows whose key is absent from the
            // temporary table. @supportScript first holds the SELECT list appended to INSERT, then
            // is cleared and rebuilt as the key predicate, e.g. temporaryTable.[A] =
            // physicalTable.[A] AND temporaryTable.[B] = physicalTable.[B]. With 1 = 2, INSERT
            // copies every row, UPDATE matches none and DELETE removes every row.
            return string.Format(@"DECLARE @insertScript AS VARCHAR(MAX);
DECLARE @supportScript AS VARCHAR(MAX);
DECLARE @updateScript AS VARCHAR(MAX);
DECLARE @deleteScript AS VARCHAR(MAX);

IF((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = '{2}' AND TABLE_NAME = '{1}') = 0)
	BEGIN
		SET @insertScript = NULL;
		SET @supportScript = NULL;
		SET @updateScript = NULL;
		SET @deleteScript = NULL;
	END
ELSE
	BEGIN
		SET @insertScript = '';
		SET @supportScript = '';
		SET @updateScript = '';
		SET @deleteScript = '';

		SELECT 
			@insertScript = @insertScript + 
			CASE
				WHEN (LEN(@insertScript) = 0) THEN
					'SET ANSI_NULLS OFF;' + CHAR(13) + CHAR(10) + 
					'INSERT INTO [' + TABLE_SCHEMA + '].[' + TABLE_NAME + ']('
				ELSE
					','
			END + 
			'[' + COLUMN_NAME + ']', 
			@supportScript = @supportScript + 
			CASE
				WHEN (LEN(@supportScript) = 0) THEN
					')' + CHAR(13) + CHAR(10) + 'SELECT ' + CHAR(13) + CHAR(10) + CHAR(9)
				ELSE
					',' + CHAR(13) + CHAR(10) + CHAR(9)
			END + 
			'temporaryTable.[' + COLUMN_NAME + ']',
			@updateScript = @updateScript + 
			CASE
				WHEN (LEN(@updateScript) = 0) THEN
					'SET ANSI_NULLS OFF;' + CHAR(13) + CHAR(10) + 
					'UPDATE physicalTable ' + CHAR(13) + CHAR(10) + 'SET ' + CHAR(13) + CHAR(10)
				ELSE
					',' + CHAR(13)
			END + 
			CHAR(9) + 'physicalTable.[' + COLUMN_NAME + '] = temporaryTable.[' + COLUMN_NAME + ']'
			
		FROM 
			INFORMATION_SCHEMA.COLUMNS
		WHERE
			TABLE_NAME = '{1}'
			AND TABLE_SCHEMA = '{2}'
		ORDER BY 
			ORDINAL_POSITION ASC;

		SET @insertScript = @insertScript + @supportScript + CHAR(13) + CHAR(10) + 
					'FROM #MMdm{1} temporaryTable ' + CHAR(13) + CHAR(10) + 
					'WHERE' + CHAR(13) + CHAR(10) + CHAR(9) + 
					'NOT EXISTS( ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) +
					'SELECT 1 ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) +
					'FROM ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) + CHAR(9) + ' [{2}].[{1}] physicalTable ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) + 
					'WHERE ';
		SET @deleteScript = @deleteScript +
					'SET ANSI_NULLS OFF;' + CHAR(13) + CHAR(10) + 
					'DELETE FROM [{2}].[{1}]' + CHAR(13) + 
					'WHERE ' + CHAR(13) + CHAR(10) + CHAR(9) + 
					'NOT EXISTS( ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) +
					'SELECT 1 ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) +
					'FROM ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) + CHAR(9) + '#MMdm{1} temporaryTable ' + CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) + 
					'WHERE ';

		SET @updateScript = @updateScript + CHAR(13) + CHAR(10) + 
					'FROM ' + CHAR(13) + CHAR(10) + CHAR(9) + '[{2}].[{1}] physicalTable ' + CHAR(13) + CHAR(10) + 
					'INNER JOIN ' + CHAR(13) + CHAR(10) + CHAR(9) + '#MMdm{1} temporaryTable ' + CHAR(13) + CHAR(10) +
					'ON ';

		SET @supportScript = '';

		SELECT 
			@supportScript = @supportScript +  
CASE 
	WHEN (LEN(@supportScript) = 0) THEN 
		CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) + CHAR(9)
	ELSE 
		CHAR(13) + CHAR(10) + CHAR(9) + CHAR(9) + CHAR(9) + 'AND ' 
END + 
			'temporaryTable.[' + KCU.COLUMN_NAME + '] = physicalTable.[' + KCU.COLUMN_NAME + ']'
		FROM 
			INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU
		WHERE 
			KCU.TABLE_NAME = '{1}'
			AND KCU.TABLE_SCHEMA = '{2}'
			AND KCU.CONSTRAINT_NAME IN (
				SELECT 
					CONSTRAINT_NAME
				FROM 
					INFORMATION_SCHEMA.TABLE_CONSTRAINTS ISTC
				WHERE 
					ISTC.TABLE_NAME = KCU.TABLE_NAME
					AND ISTC.TABLE_SCHEMA = KCU.TABLE_SCHEMA
					AND ISTC.CONSTRAINT_TYPE = 'PRIMARY KEY'
			)
		ORDER BY
			KCU.ORDINAL_POSITION ASC;

		IF(LEN(REPLACE(@supportScript, 'temporaryTable', '')) = LEN(@supportScript)) 
			BEGIN 
		SET @supportScript = '1 = 2';
			END 

		SET @insertScript = @insertScript + @supportScript + CHAR(13) + CHAR(10) + CHAR(9) + ');';
		SET @updateScript = @updateScript + REPLACE(@supportScript, CHAR(9) + CHAR(9) + CHAR(9), CHAR(9)) + ';';
		SET @deleteScript = @deleteScript + @supportScript + CHAR(13) + CHAR(10) + CHAR(9) + ');';
	END

SELECT @insertScript AS [MM_Migration_Scripts]
UNION ALL
SELECT @updateScript
UNION ALL
SELECT @deleteScript;
"
,databaseName, tableName, schemaName);
        }

        /// <summary>
        /// Preparing the programmability "CALLING" script
        /// </summary>
        /// <param name="databaseName">String containing the name of the Database</param>
        /// <param name="schemaName">String containing the name of the Database Schema</param>
        /// <param name="programmabilityName">String containing the name of the Programmabitlity Object</param>
        /// <returns>String containing the T-SQL script</returns>
        internal static string getProgrammabilityCalling(string databaseName, string schemaName, string programmabilityName)
        {
            /*Adding the USE statement*/
            if (databaseName.Length > 0)
            {
                // With a name this becomes the USE line that fixes which database's sys.objects
                // and INFORMATION_SCHEMA.PARAMETERS are searched. The script's one SQL_CODE row
                // joins, with line breaks between them, the DECLARE lines, the SET ... = NULL
                // lines and the call; a routine without parameters leaves the first two parts
                // empty, so its call follows two line breaks.
                databaseName = string.Format("USE {0};", databaseName);
            }

            /*Cleaning schema name, and the programmability name*/
            schemaName = schemaName.Replace("[", "").Replace("]", "").Replace("'", "''");
            // Both names are compared as plain text against sys.objects and SPECIFIC_NAME, and the
            // generated call re-brackets them from the catalog row, so "[spRun]" and "spRun" give
            // the same result. For a routine without parameters, the RIGHT JOIN from sys.objects
            // still yields a row, producing "EXECUTE [dbo].[spRun];", "SELECT [dbo].[fnNow]();" or
            // "SELECT * FROM [dbo].[fnList]();".
            programmabilityName = programmabilityName.Replace("[", "").Replace("]", "").Replace("'", "''");

            // Only types FN, TF and P in the given schema count; otherwise the script returns one
            // NULL SQL_CODE row. When there are parameter rows with IS_RESULT = 'NO', each
            // parameter gets a DECLARE of a same-typed variable whose every @ becomes @MM_, a SET
            // to NULL, and a named argument with OUTPUT for OUT and INOUT. Each such output
            // variable also gets a closing SELECT. Procedure dbo.spGet(@Id INT, @Total
            // DECIMAL(10,2) OUTPUT) thus gives DECLARE @MM_Id AS INT; DECLARE @MM_Total AS
            // DECIMAL(10,2); two SETs; EXECUTE [dbo].[spGet] @Id = @MM_Id, @Total = @MM_Total
            // OUTPUT; SELECT @MM_Total;. @is_function chooses the closing ); for functions or ;
            // for procedures.
            return string.Format(@"{0}
DECLARE @variables AS NVARCHAR(MAX); 
DECLARE @variables_calling AS NVARCHAR(MAX); 
DECLARE @programmability_calling AS NVARCHAR(MAX); 
DECLARE @output_selection AS NVARCHAR(MAX); 
DECLARE @programmability_name AS NVARCHAR(128); 
DECLARE @schema_name AS NVARCHAR(128); 
DECLARE @is_function AS BIT; 

SET @programmability_name = '{1}' 
SET @schema_name = '{2}' 

IF((SELECT COUNT(*) FROM sys.objects WHERE [type] IN ('FN', 'TF', 'P') AND [name] = @programmability_name AND SCHEMA_NAME(schema_id) = @schema_name) = 0) 
	BEGIN 
		SET @variables = NULL; 
		SET @programmability_calling = NULL; 
	END 
ELSE 
	BEGIN 
		SET @variables = ''; 
		SET @variables_calling = ''; 
		SET @programmability_calling = ''; 
		SET @output_selection = ''; 

		IF((SELECT COUNT(*) FROM INFORMATION_SCHEMA.PARAMETERS WHERE SPECIFIC_NAME = @programmability_name AND SPECIFIC_SCHEMA = @schema_name AND IS_RESULT = 'NO') > 0) 
			/* Parameters 
			 */ 
			BEGIN; 
				WITH MM_DMV AS ( 
					SELECT 
						O.[type] AS [OBJECT_TYPE], 
						O.[name] AS [OBJECT_NAME], 
						SCHEMA_NAME(O.[schema_id]) AS [OBJECT_SCHEMA], 
						ISP.PARAMETER_NAME, 
						ISP.DATA_TYPE, 
						ISP.CHARACTER_MAXIMUM_LENGTH, 
						ISP.NUMERIC_PRECISION, 
						ISP.NUMERIC_SCALE, 
						ISP.PARAMETER_MODE, 
						ISP.ORDINAL_POSITION 
					FROM 
						INFORMATION_SCHEMA.PARAMETERS ISP 
					INNER JOIN 
						sys.objects O 
					ON 
						O.[name] = ISP.SPECIFIC_NAME 
						AND SCHEMA_NAME(O.[schema_id]) = ISP.SPECIFIC_SCHEMA 
						AND ISP.IS_RESULT = 'NO' 
					WHERE 
						O.[type] IN ( 
							'FN', /*Scalar Function*/ 
							'TF', /*Table Function*/ 
							'P' /*Procedure*/ 
						) 
						AND ISP.SPECIFIC_NAME = @programmability_name 
						AND ISP.SPECIFIC_SCHEMA = @schema_name 
				) 

				SELECT 
					/*Declaring Variables*/ 
					@variables = @variables + 'DECLARE ' + REPLACE(M.PARAMETER_NAME, '@', '@MM_') + ' AS ' + UPPER(M.DATA_TYPE) + 
					CASE 
						WHEN NOT UPPER(M.DATA_TYPE) IN ('REAL', 'INT', 'SMALLINT', 'TINYINT', 'BIGINT', 'SMALLMONEY', 'MONEY', 'FLOAT') AND NOT M.NUMERIC_PRECISION IS NULL THEN 
							'(' + CONVERT(VARCHAR, M.NUMERIC_PRECISION) + ','+ CONVERT(VARCHAR, M.NUMERIC_SCALE) + ')' 

						WHEN UPPER(M.DATA_TYPE) = 'FLOAT' AND NOT M.NUMERIC_PRECISION IS NULL THEN 
							'(' + CONVERT(VARCHAR, M.NUMERIC_PRECISION) + ')' 

						WHEN UPPER(M.DATA_TYPE) <> 'XML' AND NOT M.CHARACTER_MAXIMUM_LENGTH IS NULL THEN 
							'(' + REPLACE(CONVERT(VARCHAR, M.CHARACTER_MAXIMUM_LENGTH), '-1', 'MAX') + ')' 
						ELSE 
							'' 
					END + ';' + CHAR(13) + CHAR(10), 

					/*Setting Variables*/ 
					@variables_calling = @variables_calling + 'SET ' + REPLACE(M.PARAMETER_NAME, '@', '@MM_') + ' = NULL;' + CHAR(13), 

					/*Calling Programmability*/ 
					@programmability_calling = @programmability_calling + 
					CASE 
						WHEN LEN(@programmability_calling) = 0 THEN 
							CASE 
								/*Scalar Function*/ 
								WHEN M.OBJECT_TYPE = 'FN' THEN 
									'SELECT [' + M.OBJECT_SCHEMA + '].[' + M.[OBJECT_NAME] + '](' + CHAR(13) + CHAR(10) + CHAR(9) 

								/*Table Function*/ 
								WHEN M.OBJECT_TYPE = 'TF' THEN 
									'SELECT * FROM [' + M.OBJECT_SCHEMA + '].[' + M.[OBJECT_NAME] + '](' + CHAR(13) + CHAR(10) + CHAR(9) 

								/*Procedure*/ 
								ELSE 
									'EXECUTE [' + M.OBJECT_SCHEMA + '].[' + M.[OBJECT_NAME] + '] ' + CHAR(13) + CHAR(10) + CHAR(9) 
							END 
						ELSE 
							', ' + CHAR(13) + CHAR(10) + CHAR(9) 
					END + 
					M.PARAMETER_NAME + ' = ' + REPLACE(M.PARAMETER_NAME, '@', '@MM_') + 
					CASE 
						WHEN M.PARAMETER_MODE IN ('OUT', 'INOUT') THEN 
							' OUTPUT' 
						ELSE 
							'' 
					END, 

					/*Getting Type*/ 
					@is_function = 
					CASE 
						/*Function*/ 
						WHEN M.OBJECT_TYPE IN('FN', 'TF') THEN 
							1 
						/*Procedure*/ 
						ELSE 
							0 
					END, 

					/*OUTPUT Selection*/ 
					@output_selection = @output_selection + 
					CASE 
						WHEN M.PARAMETER_MODE IN ('OUT', 'INOUT') THEN 
							'SELECT ' + REPLACE(M.PARAMETER_NAME, '@', '@MM_') + ';' + CHAR(13) + CHAR(10) 
						ELSE 
							'' 
					END 
				FROM 
					MM_DMV M 
				ORDER BY 
					ORDINAL_POSITION ASC; 

				/*Finishing the Programmability Calling*/ 
				IF(@is_function = 1) 
					BEGIN 
						SET @programmability_calling = @programmability_calling + ');' + CHAR(13) + CHAR(10) 
					END 
				ELSE 
					BEGIN 
						SET @programmability_calling = @programmability_calling + ';' + CHAR(13) + CHAR(10) 
					END 

				IF(LEN(RTRIM(LTRIM(@output_selection))) > 0) 
					BEGIN 
						SET @programmability_calling = @programmability_calling + CHAR(13) + CHAR(10) + @output_selection; 
					END 
			END 
		ELSE 
			/* No Parameters 
			 */ 
			BEGIN 
				WITH MM_DMV AS ( 
					SELECT 
						O.[type] AS [OBJECT_TYPE], 
						O.[name] AS [OBJECT_NAME], 
						SCHEMA_NAME(O.[schema_id]) AS [OBJECT_SCHEMA], 
						ISP.PARAMETER_NAME, 
						ISP.DATA_TYPE, 
						ISP.CHARACTER_MAXIMUM_LENGTH, 
						ISP.NUMERIC_PRECISION, 
						ISP.NUMERIC_SCALE, 
						ISP.PARAMETER_MODE, 
						ISP.ORDINAL_POSITION 
					FROM 
						INFORMATION_SCHEMA.PARAMETERS ISP 
					RIGHT JOIN 
						sys.objects O 
					ON 
						O.[name] = ISP.SPECIFIC_NAME 
						AND SCHEMA_NAME(O.[schema_id]) = ISP.SPECIFIC_SCHEMA 
					WHERE 
						O.[type] IN ( 
							'FN', /*Scalar Function*/ 
							'TF', /*Table Function*/ 
							'P' /*Procedure*/ 
						) 
						AND O.[name] = @programmability_name 
						AND SCHEMA_NAME(O.[schema_id]) = @schema_name 
				) 

				SELECT 
					/*Calling Programmability*/ 
					@programmability_calling = @programmability_calling + 
					CASE 
						WHEN LEN(@programmability_calling) = 0 THEN 
							CASE 
								/*Scalar Function*/ 
								WHEN M.OBJECT_TYPE = 'FN' THEN 
									'SELECT [' + M.OBJECT_SCHEMA + '].[' + M.[OBJECT_NAME] + '](' 

								/*Table Function*/ 
								WHEN M.OBJECT_TYPE = 'TF' THEN 
									'SELECT * FROM [' + M.OBJECT_SCHEMA + '].[' + M.[OBJECT_NAME] + '](' 

								/*Procedure*/ 
								ELSE 
									'EXECUTE [' + M.OBJECT_SCHEMA + '].[' + M.[OBJECT_NAME] + ']' 
							END 
						ELSE 
							'' 
					END, 

					/*Getting Type*/ 
					@is_function = 
					CASE 
						/*Function*/ 
						WHEN M.OBJECT_TYPE IN('FN', 'TF') THEN 
							1 
						/*Procedure*/ 
						ELSE 
							0 
					END 
				FROM 
					MM_DMV M 
				ORDER BY 
					ORDINAL_POSITION ASC; 

				/*Finishing the Programmability Calling*/ 
				IF(@is_function = 1) 
					BEGIN 
						SET @programmability_calling = @programmability_calling + ');' + CHAR(13) + CHAR(10) 
					END 
				ELSE 
					BEGIN 
						SET @programmability_calling = @programmability_calling + ';' + CHAR(13) + CHAR(10) 
					END 
			END 
	END 
IF(@variables IS NULL) 
	BEGIN 
		SELECT NULL [SQL_CODE]; 
	END 
ELSE 
	BEGIN 
		SELECT 
			@variables + CHAR(13) + CHAR(10) + 
			@variables_calling + CHAR(13) + CHAR(10) + 
			@programmability_calling 
		AS [SQL_CODE]; 
	END 
"
,databaseName, programmabilityName, schemaName);
        }

        /// <summary>
        /// Preparing the "TABLE INFORMATION" script
        /// </summary>
        /// <param name="databaseName">String containing the name of the Database</param>
        /// <param name="schemaName">String containing the name of the Database Schema</param>
        /// <param name="tableName">String containing the name of the Database Table</param>
        /// <returns>String containing the T-SQL script</returns>
        internal static string getTableInformationScript(string databaseName, string schemaName, string tableName)
        {
            /*Adding the USE statement*/
            if (databaseName.Length > 0)
            {
                // The database chosen here also drives DB_ID() in the index section, so
                // fragmentation figures come from sys.dm_db_index_physical_stats for that
                // database; with an empty name, the connection's current database is used.
                databaseName = string.Format("USE {0};", databaseName);
            }

            /*Cleaning schema name, and the table name*/
            schemaName = schemaName.Replace("[", "").Replace("]", "").Replace("'", "''");
            // This template receives the schema as {1} and the table as {2}, the reverse of the
            // other builders, matching the argument order of its string.Format call. Its column
            // type text differs from the CREATE TABLE builder: a length of -1 prints as (-1)
            // rather than MAX, and every type but XML that has a CHARACTER_MAXIMUM_LENGTH gets
            // that length printed.
            tableName = tableName.Replace("[", "").Replace("]", "").Replace("'", "''");

            // Returns up to nine result sets in fixed order: the table row, its columns, primary
            // key columns, foreign key columns, check constraints, indexes with fragmentation
            // rounded to two decimals, index columns, triggers and trigger events. Each section
            // sits in TRY/CATCH and re-raises its message at severity 16; a table missing from
            // INFORMATION_SCHEMA.TABLES raises one error and returns no sets. Foreign keys are a
            // UNION of keys that reference a primary key and keys that reference a unique
            // nonclustered index, each pairing a key column with the referenced column of the same
            // ordinal.
            return string.Format(@"{0}
DECLARE @tableSchema AS NVARCHAR(128);
DECLARE @tableName AS NVARCHAR(128);
DECLARE @error_message AS NVARCHAR(MAX);
SET @tableSchema = '{1}';
SET @tableName = '{2}';

IF((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = @tableSchema AND TABLE_NAME = @tableName) > 0)
	BEGIN
		/*region Table Information*/
		BEGIN TRY
			SELECT 
				TABLE_CATALOG AS [DATABASE],
				TABLE_SCHEMA,
				TABLE_NAME,
				TABLE_TYPE
			FROM 
				INFORMATION_SCHEMA.TABLES 
			WHERE 
				TABLE_SCHEMA = @tableSchema 
				AND TABLE_NAME = @tableName;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/
		
		/*region Table Columns*/
		BEGIN TRY
			SELECT 
				COLUMN_NAME,
				UPPER(DATA_TYPE) + 
				CASE
					WHEN NOT NUMERIC_PRECISION IS NULL AND NOT UPPER(DATA_TYPE) IN('REAL', 'INT', 'SMALLINT', 'TINYINT', 'BIGINT', 'SMALLMONEY', 'MONEY', 'FLOAT') THEN
						'(' + CONVERT(VARCHAR, NUMERIC_PRECISION) + ', '+ CONVERT(VARCHAR, NUMERIC_SCALE) + ')'
					WHEN NOT NUMERIC_PRECISION IS NULL AND UPPER(DATA_TYPE) = 'FLOAT' THEN
						'(' + CONVERT(VARCHAR, NUMERIC_PRECISION) + ')'
					WHEN NOT CHARACTER_MAXIMUM_LENGTH IS NULL AND UPPER(DATA_TYPE) <> 'XML' THEN
						'(' + CONVERT(VARCHAR, CHARACTER_MAXIMUM_LENGTH) + ')'
					ELSE
						''
				END AS [DATA_TYPE],
				IS_NULLABLE,
				COLUMN_DEFAULT AS [DEFAULT_VALUE],
				ORDINAL_POSITION
			FROM 
				INFORMATION_SCHEMA.COLUMNS 
			WHERE 
				TABLE_SCHEMA = @tableSchema 
				AND TABLE_NAME = @tableName
			ORDER BY
				ORDINAL_POSITION ASC;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/

		/*region Primary Key*/
		BEGIN TRY
			SELECT 
				KCU.CONSTRAINT_SCHEMA AS [PK_SCHEMA],
				KCU.CONSTRAINT_NAME AS [PK_NAME],
				KCU.TABLE_SCHEMA,
				KCU.TABLE_NAME,
				KCU.COLUMN_NAME,
				ORDINAL_POSITION			
			FROM 
				INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU
			INNER JOIN
				INFORMATION_SCHEMA.TABLE_CONSTRAINTS TC
			ON
				KCU.TABLE_SCHEMA = TC.TABLE_SCHEMA
				AND KCU.TABLE_NAME = TC.TABLE_NAME
				AND KCU.CONSTRAINT_SCHEMA = TC.CONSTRAINT_SCHEMA
				AND KCU.CONSTRAINT_NAME = TC.CONSTRAINT_NAME
				AND TC.CONSTRAINT_TYPE = 'PRIMARY KEY'
			WHERE 
				KCU.TABLE_SCHEMA = @tableSchema 
				AND KCU.TABLE_NAME = @tableName
			ORDER BY
				KCU.ORDINAL_POSITION ASC;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/

		/*region Foreign Keys*/
		BEGIN TRY
			SELECT
				ForeignTable.FK_SCHEMA,
				ForeignTable.FK_NAME,
				ForeignTable.TABLE_SCHEMA,
				ForeignTable.TABLE_NAME,
				ForeignTable.COLUMN_NAME,
				ForeignTable.REFERENTIED_KEY_SCHEMA,
				ForeignTable.REFERENTIED_KEY_NAME,
				ForeignTable.REFERENTIED_TABLE_SCHEMA,
				ForeignTable.REFERENTIED_TABLE_NAME,
				ForeignTable.REFERENTIED_COLUMN_NAME,
				ForeignTable.MATCH_OPTION,
				ForeignTable.UPDATE_RULE,
				ForeignTable.DELETE_RULE,
				ForeignTable.ORDINAL_POSITION
			FROM (
				SELECT 
					TC.CONSTRAINT_SCHEMA AS [FK_SCHEMA],
					TC.CONSTRAINT_NAME AS [FK_NAME],
					TC.TABLE_SCHEMA,
					TC.TABLE_NAME,
					KCU.COLUMN_NAME,
					RC.UNIQUE_CONSTRAINT_SCHEMA AS [REFERENTIED_KEY_SCHEMA],
					RC.UNIQUE_CONSTRAINT_NAME AS [REFERENTIED_KEY_NAME],
					ReferentiedTable.TABLE_SCHEMA AS [REFERENTIED_TABLE_SCHEMA],
					ReferentiedTable.TABLE_NAME AS [REFERENTIED_TABLE_NAME],
					ReferentiedTable.COLUMN_NAME AS [REFERENTIED_COLUMN_NAME],
					RC.MATCH_OPTION,
					RC.UPDATE_RULE,
					RC.DELETE_RULE,
					KCU.ORDINAL_POSITION
				FROM 
					INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC
				INNER JOIN
					INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU
				ON
					RC.CONSTRAINT_SCHEMA = KCU.CONSTRAINT_SCHEMA
					AND RC.CONSTRAINT_NAME = KCU.CONSTRAINT_NAME
				INNER JOIN
					INFORMATION_SCHEMA.TABLE_CONSTRAINTS TC
				ON
					KCU.TABLE_SCHEMA = TC.TABLE_SCHEMA
					AND KCU.TABLE_NAME = TC.TABLE_NAME
					AND KCU.CONSTRAINT_SCHEMA = TC.CONSTRAINT_SCHEMA
					AND KCU.CONSTRAINT_NAME = TC.CONSTRAINT_NAME
					AND TC.CONSTRAINT_TYPE = 'FOREIGN KEY'
				INNER JOIN (
					SELECT 
						internalKCU.CONSTRAINT_SCHEMA AS [PK_SCHEMA],
						internalKCU.CONSTRAINT_NAME AS [PK_NAME],
						internalKCU.TABLE_SCHEMA,
						internalKCU.TABLE_NAME,
						internalKCU.COLUMN_NAME,
						internalKCU.ORDINAL_POSITION			
					FROM 
						INFORMATION_SCHEMA.KEY_COLUMN_USAGE internalKCU
					INNER JOIN
						INFORMATION_SCHEMA.TABLE_CONSTRAINTS internalTC
					ON
						internalKCU.TABLE_SCHEMA = internalTC.TABLE_SCHEMA
						AND internalKCU.TABLE_NAME = internalTC.TABLE_NAME
						AND internalKCU.CONSTRAINT_SCHEMA = internalTC.CONSTRAINT_SCHEMA
						AND internalKCU.CONSTRAINT_NAME = internalTC.CONSTRAINT_NAME
						AND internalTC.CONSTRAINT_TYPE = 'PRIMARY KEY'
				) ReferentiedTable
				ON
					RC.UNIQUE_CONSTRAINT_SCHEMA = ReferentiedTable.PK_SCHEMA
					AND RC.UNIQUE_CONSTRAINT_NAME = ReferentiedTable.PK_NAME
					AND KCU.ORDINAL_POSITION = ReferentiedTable.ORDINAL_POSITION
				WHERE 
					TC.TABLE_SCHEMA = @tableSchema 
					AND TC.TABLE_NAME = @tableName
				
				UNION
				
				SELECT 
					TC.CONSTRAINT_SCHEMA AS [FK_SCHEMA],
					TC.CONSTRAINT_NAME AS [FK_NAME],
					TC.TABLE_SCHEMA,
					TC.TABLE_NAME,
					KCU.COLUMN_NAME,
					RC.UNIQUE_CONSTRAINT_SCHEMA AS [REFERENTIED_KEY_SCHEMA],
					RC.UNIQUE_CONSTRAINT_NAME AS [REFERENTIED_KEY_NAME],
					ReferentiedTable.TABLE_SCHEMA AS [REFERENTIED_TABLE_SCHEMA],
					ReferentiedTable.TABLE_NAME AS [REFERENTIED_TABLE_NAME],
					ReferentiedTable.COLUMN_NAME AS [REFERENTIED_COLUMN_NAME],
					RC.MATCH_OPTION,
					RC.UPDATE_RULE,
					RC.DELETE_RULE,
					KCU.ORDINAL_POSITION
				FROM 
					INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC
				INNER JOIN
					INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU
				ON
					RC.CONSTRAINT_SCHEMA = KCU.CONSTRAINT_SCHEMA
					AND RC.CONSTRAINT_NAME = KCU.CONSTRAINT_NAME
				INNER JOIN
					INFORMATION_SCHEMA.TABLE_CONSTRAINTS TC
				ON
					KCU.TABLE_SCHEMA = TC.TABLE_SCHEMA
					AND KCU.TABLE_NAME = TC.TABLE_NAME
					AND KCU.CONSTRAINT_SCHEMA = TC.CONSTRAINT_SCHEMA
					AND KCU.CONSTRAINT_NAME = TC.CONSTRAINT_NAME
					AND TC.CONSTRAINT_TYPE = 'FOREIGN KEY'
				INNER JOIN (
					SELECT 
						SCHEMA_NAME(O.[schema_id]) AS [TABLE_SCHEMA],
						O.name AS [TABLE_NAME], 
						SCHEMA_NAME(O.[schema_id]) AS [INDEX_SCHEMA],
						I.name AS [INDEX_NAME],
						COL_NAME(IC.[object_id],  IC.column_id) AS [COLUMN_NAME],
						IC.key_ordinal AS [ORDINAL_POSITION]
					FROM 
						sys.indexes I
					INNER JOIN
						sys.objects O
					ON
						I.[object_id] = O.[object_id]
					INNER JOIN
						sys.index_columns IC
					ON
						I.[object_id] = IC.[object_id]
						AND I.index_id = IC.index_id
					WHERE
						I.is_unique = 1
						AND I.type_desc = 'NONCLUSTERED'
				) ReferentiedTable
				ON
					RC.UNIQUE_CONSTRAINT_SCHEMA = ReferentiedTable.INDEX_SCHEMA
					AND RC.UNIQUE_CONSTRAINT_NAME = ReferentiedTable.INDEX_NAME
					AND KCU.ORDINAL_POSITION = ReferentiedTable.ORDINAL_POSITION
				WHERE 
					TC.TABLE_SCHEMA = @tableSchema 
					AND TC.TABLE_NAME = @tableName
			) ForeignTable
			ORDER BY
				ForeignTable.FK_SCHEMA ASC, 
				ForeignTable.FK_NAME ASC, 
				ForeignTable.COLUMN_NAME ASC, 
				ForeignTable.ORDINAL_POSITION ASC;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/
		
		/*region Check Constraints*/
		BEGIN TRY
			SELECT 
				CC.CONSTRAINT_SCHEMA AS [CK_SCHEMA],
				CC.CONSTRAINT_NAME AS [CK_NAM],
				TC.TABLE_SCHEMA,
				TC.TABLE_NAME			
			FROM 
				INFORMATION_SCHEMA.CHECK_CONSTRAINTS CC
			INNER JOIN
				INFORMATION_SCHEMA.TABLE_CONSTRAINTS TC
			ON
				CC.CONSTRAINT_SCHEMA = TC.CONSTRAINT_SCHEMA
				AND CC.CONSTRAINT_NAME = TC.CONSTRAINT_NAME
				AND TC.CONSTRAINT_TYPE = 'CHECK'
			WHERE 
				TC.TABLE_SCHEMA = @tableSchema 
				AND TC.TABLE_NAME = @tableName
			ORDER BY
				CC.CONSTRAINT_SCHEMA ASC,
				CC.CONSTRAINT_NAME ASC;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/
		
		/*region Indexes*/
		BEGIN TRY
			SELECT  
				@tableSchema AS [TABLE_SCHEMA],
				@tableName AS [TABLE_NAME],
				I.name [INDEX_NAME], 
				CAST(CASE
					WHEN I.[type_desc] = 'NONCLUSTERED' AND I.is_unique = 1 THEN
						'UNIQUE'
					ELSE
						I.[type_desc]
				END AS VARCHAR(12)) AS [INDEX_TYPE],
				I.index_id AS [INDEX_ID],
				ROUND(IPS.avg_fragmentation_in_percent, 2) AS [FRAGMENTATION_PERCENT]
			FROM
				sys.indexes I
			INNER JOIN
				sys.objects O
			ON
				I.[object_id] = O.[object_id]
			INNER JOIN
				sys.dm_db_index_physical_stats(DB_ID(), OBJECT_ID(@tableSchema + '.' + @tableName), NULL, NULL, NULL) IPS
			ON
				I.[object_id] = IPS.[object_id]
				AND I.index_id = IPS.index_id
			WHERE
				SCHEMA_NAME(O.[schema_id]) = @tableSchema
				AND OBJECT_NAME(O.[object_id]) = @tableName;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/
		
		/*region Indexes columns*/
		BEGIN TRY
			SELECT  
				@tableSchema AS [TABLE_SCHEMA],
				@tableName AS [TABLE_NAME],
				I.name [INDEX_NAME], 
				COL_NAME(IC.[object_id],  IC.column_id) AS [COLUMN_NAME],
				CASE
					WHEN IC.is_included_column = 0 THEN
						'NO '
					ELSE
						'YES'
				END AS [INCLUDED_COLUMN],
				CASE
					WHEN IC.is_descending_key = 0 THEN
						'ASC '
					ELSE
						'DESC'
				END AS [COLUMN_ORDER],
				IC.index_id AS [INDEX_ID],
				IC.key_ordinal AS [ORDINAL_POSITION]
			FROM
				sys.indexes I
			INNER JOIN
				sys.objects O
			ON
				I.[object_id] = O.[object_id]
			INNER JOIN
				sys.index_columns IC
			ON
				I.[object_id] = IC.[object_id]
				AND I.index_id = IC.index_id
			WHERE
				SCHEMA_NAME(O.[schema_id]) = @tableSchema
				AND OBJECT_NAME(O.[object_id]) = @tableName;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/
		
		/*region Table Triggers*/
		BEGIN TRY
			SELECT
				SCHEMA_NAME(O.[schema_id]) AS [TABLE_SCHEMA], 
				O.name AS [TABLE_NAME],
				T.name AS [TRIGGER_NAME],
				T.type_desc AS [TRIGGER_TYPE],
				CASE 
					WHEN T.is_disabled = 0 THEN
						'YES'
					ELSE
						'NO '
				END [ENABLED],
				CASE 
					WHEN T.is_not_for_replication = 0 THEN
						'NO '
					ELSE
						'YES'
				END [IS_NOT_FOR_REPLICATION],
				CASE 
					WHEN T.is_instead_of_trigger = 0 THEN
						'NO'
					ELSE
						'YES'
				END [IS_INTEAD_OF],
				T.create_date AS [TRIGGER_CREATE_DATE],
				T.modify_date AS [TRIGGER_MODIFY_DATE],
				T.* 
			FROM
				sys.triggers T
			INNER JOIN
				sys.objects O
			ON
				T.[parent_id] = O.[object_id]
			WHERE
				SCHEMA_NAME(O.[schema_id]) = @tableSchema
				AND O.name = @tableName;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/
		
		/*region Table Triggers Events*/
		BEGIN TRY
			SELECT 
				SCHEMA_NAME(O.[schema_id]) AS [TABLE_SCHEMA], 
				O.name AS [TABLE_NAME],
				T.name AS [TRIGGER_NAME],
				TE.type_desc AS [TRIGGER_EVENT]
			FROM 
				sys.triggers T
			INNER JOIN
				sys.objects O
			ON
				T.[parent_id] = O.[object_id]
			INNER JOIN
				sys.trigger_events TE
			ON
				T.[object_id] = TE.[object_id]
			WHERE
				SCHEMA_NAME(O.[schema_id]) = @tableSchema
				AND O.name = @tableName;
		END TRY
		BEGIN CATCH
			SET @error_message = ERROR_MESSAGE();
			
			RAISERROR(@error_message, 16, 1);
		END CATCH
		/*endregion*/
	END
ELSE
	BEGIN
		RAISERROR('The table doesn''t exist or you don''t have permission to it.', 16, 1);
	END
"
,databaseName, schemaName, tableName);
        }

        /// <summary>
        /// Getting only the object from a Programmability script
        /// </summary>
        /// <param name="value">String containing the Programmability script</param>
        internal static void getOnlyTheObject(ref string value)
        {
            /*getting only the object.*/
            if (value.Contains(" FROM "))
            {
                // Each step trims, finds the first "FROM " in the trimmed text and keeps what
                // follows, so "SELECT * FROM [dbo].[fnList](" becomes "[dbo].[fnList](". Later
                // checks run on that shortened text, so keywords before the cut no longer count.
                value = value.Trim().Substring(value.Trim().IndexOf("FROM ", 0) + 5);
            }

            // Lowercase form of the same cut: "select * from dbo.fnList(" becomes "dbo.fnList(".
            // The check needs a space on both sides of the keyword, while the cut keeps the text
            // after the first "from " found.
            if (value.Contains(" from "))
            {
                value = value.Trim().Substring(value.Trim().IndexOf("from ", 0) + 5);
            }

            // "EXEC " does not match inside "EXECUTE ", because EXEC is followed by U there, so
            // "EXEC dbo.spRun" is cut here by five characters and the EXECUTE form is left for the
            // eight-character cut below.
            if (value.Contains("EXEC "))
            {
                value = value.Trim().Substring(value.Trim().IndexOf("EXEC ", 0) + 5);
            }

            // Lowercase exec, cut by the same five characters.
            if (value.Contains("exec "))
            {
                value = value.Trim().Substring(value.Trim().IndexOf("exec ", 0) + 5);
            }

            // Handles the form the calling script produces: "EXECUTE [dbo].[spGet] @Id = @MM_Id"
            // becomes "[dbo].[spGet] @Id = @MM_Id", so any text after the name is kept.
            if (value.Contains("EXECUTE "))
            {
                value = value.Trim().Substring(value.Trim().IndexOf("EXECUTE ", 0) + 8);
            }

            if (value.Contains("execute "))
            {
                value = value.Trim().Substring(value.Trim().IndexOf("execute ", 0) + 8);
            }

            // Scalar function calls have no FROM, so "SELECT [dbo].[fnNow](" first gets cut here,
            // leaving "[dbo].[fnNow](". A table-valued call has already lost its SELECT in the
            // FROM step.
            if (value.Contains("SELECT "))
            {
                value = value.Trim().Substring(value.Trim().IndexOf("SELECT ", 0) + 7);
            }

            // A second identical check removes one more "SELECT " if the text still contains one
            // after the first cut.
            if (value.Contains("SELECT "))
            {
                value = value.Trim().Substring(value.Trim().IndexOf("SELECT ", 0) + 7);
            }

            /*cleanning the string.*/
            value = value.Replace(";", "");
            // Parentheses become spaces rather than being deleted, so "[dbo].[fnNow](" turns into
            // "[dbo].[fnNow] ", and a name followed directly by "(@a" stays separated from it as
            // "[dbo].[fnNow] @a".
            value = value.Replace("(", " ");
            value = value.Replace(")", " ");
            // Trim drops the spaces left by the parentheses, so "SELECT [dbo].[fnNow]();" ends as
            // "[dbo].[fnNow]".
            value = value.Trim();
        }

        /// <summary>
        /// Get's path for a temp SQL File
        /// </summary>
        /// <param name="tempFile">String containig the path for a temp file</param>
        internal static void getTemporarySQLFile(ref string tempFile)
        {
            // Only builds the path; nothing is created or written here. The name is MM_TempFile_
            // plus the local time as year-month-day_hour-minute-second-millisecond and .sql,
            // placed in the folder named by the TEMP environment variable, so two calls within the
            // same millisecond get the same path. If TEMP is unset, GetEnvironmentVariable returns
            // null and Path.Combine throws ArgumentNullException.
            tempFile = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "MM_TempFile_" + string.Format("{0:yyyy-MM-dd_HH-mm-ss-fff}", DateTime.Now) + ".sql");
        }

    }
}
