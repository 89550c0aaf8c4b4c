// Replacement for PoorMansTSqlFormatterLib.Formatters, which no registry here serves: parses with
// Microsoft.SqlServer.TransactSql.ScriptDom's SQL Server 2012 parser and writes the result with its
// script generator, the options mapped onto the generator's.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace PoorMansTSqlFormatterLib.Formatters
{
    public class TSqlStandardFormatterOptions
    {
        public bool BreakJoinOnSections { get; set; }
        public bool SpaceAfterExpandedComma { get; set; }
        public bool TrailingCommas { get; set; }
        public bool ExpandBooleanExpressions { get; set; }
    }

    public class TSqlStandardFormatter
    {
        private SqlScriptGeneratorOptions _generatorOptions;

        public TSqlStandardFormatter(TSqlStandardFormatterOptions options)
        {
            _generatorOptions = new SqlScriptGeneratorOptions();
            _generatorOptions.PreserveComments = true;
            _generatorOptions.NewLineBeforeOnClause = options.BreakJoinOnSections;
            _generatorOptions.LeadingCommaSpaceCount = options.SpaceAfterExpandedComma ? 1 : 0;
            _generatorOptions.CommaPlacement = options.TrailingCommas ? CommaPlacement.Trailing : CommaPlacement.Leading;
            _generatorOptions.MultilineWherePredicatesList = options.ExpandBooleanExpressions;
            _generatorOptions.MultilineHavingPredicatesList = options.ExpandBooleanExpressions;
        }

        internal string FormatSQL(string inputSQL)
        {
            IList<ParseError> errors;
            TSqlFragment fragment = new TSql110Parser(true).Parse(new StringReader(inputSQL), out errors);
            if (errors.Count > 0)
            {
                // Text that does not parse throws here with the first parse error's message, while
                // the public library formats it anyway and puts a warning comment about the parse
                // errors before its output.
                throw new FormatException(errors[0].Message);
            }

            string formatted;
            new Sql110ScriptGenerator(_generatorOptions).GenerateScript(fragment, out formatted);
            return formatted;
        }
    }
}
