// Replacement for PoorMansTSqlFormatterLib.SqlFormattingManager, which no registry here serves:
// the members the add-in calls, formatting through the formatter it is given.
namespace PoorMansTSqlFormatterLib
{
    public class SqlFormattingManager
    {
        public Formatters.TSqlStandardFormatter Formatter { get; set; }

        /// <summary>Returns the formatted text; text that does not parse throws with the parser's message.</summary>
        public string Format(string inputSQL)
        {
            return Formatter.FormatSQL(inputSQL);
        }
    }
}
