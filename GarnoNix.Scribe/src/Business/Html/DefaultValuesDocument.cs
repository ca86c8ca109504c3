/*
 * Builds one HTML page that lists every column in a database with a named default value, showing
 * its table, column, formula and creation date. The constructor records the page type, the
 * database and its server, and the file name. For a database named Sales the file name is
 * index.Sales.defaultvalues.html. GetHtml adds CSS and body lines, builds one row per matching
 * column from a query over schemas, tables and columns, and keeps the assembled page in _html for
 * later calls.
 */
using System.Linq;
using System.Net;
using System.Text;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    ///	<summary>
    ///	This class represents a listing of all of the default values for a specified database.
    ///	</summary>
    internal class DefaultValuesDocument : Document
    {
        /// <summary>
        /// The database whose default values are listed. The same object is also stored as
        /// RootDatabase.
        /// </summary>
        Database _database;

        /// <summary>
        /// This is the primary constructor that takes a Database object as an input.
        /// </summary>
        internal DefaultValuesDocument(Database database)
        {
            DocumentType = DocumentType.DefaultValues;
            RootDatabase = database;
            RootServer = RootDatabase.Server;
            URL = "index." + database.Name + ".defaultvalues.html";
            _database = database;
        }

        internal override string DisplayName
        {
            get { return "Default Values"; }
        }

        ///	<summary>
        /// This builds the main HTML document.
        ///	</summary>
        internal override string GetHtml()
        {
            // The page is built only while _html still equals the empty string. After that, the
            // stored result is returned.
            if (_html == "")
            {
                // CSS definitions.
                AddCssLine("      	#mainBody *.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      	#mainBody *.tableColumn {width: 250px; word-wrap: break-word;}");
                AddCssLine("      	#mainBody *.columnColumn {width: 20%; word-wrap: break-word;}");
                AddCssLine("      	#mainBody *.formulaColumn {word-wrap: break-word;}");

                // Build the page.
                AddBodyLine("<div id=\"mainBody\">");

                ///	Title.
                string location = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
                // The file name in the link is HTML-encoded, while the visible database name goes
                // through ScrubHtml.
                location += "<a href=\"http://" + WebUtility.HtmlEncode("index." + _database.Name + ".html") + "\">" + ScrubHtml(_database.Name) + "</a></h2>";

                AddBodyLine(location);
                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Default Values</h2>");

                ///	Data.
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"nameColumn\"><col class=\"tableColumn\">"
                    + "<col class=\"columnColumn\"><col class=\"formulaColumn\">"
                    + "<col class=\"createDateColumn\"></colgroup>");
                AddBodyLine("<tr><th>Name</th><th>Table</th><th>Column</th>"
                    + "<th>Formula</th><th>Creation Date</th></tr>");
                // Walks schemas, then tables, then columns in collection order. It keeps only
                // columns whose DefaultValue exists and has a Name, so a default without a name is
                // left out of the listing.
                var defaultValues = from schema in _database.Schemas
                                    from table in schema.Tables
                                    from column in table.Columns
                                    where column.DefaultValue != null && column.DefaultValue.Name != null
                                    select column;
                // Rows alternate between the evenRow and oddRow classes, starting with evenRow, so
                // the first, third and fifth rows are evenRow.
                bool evenRow = true;
                foreach (Column column in defaultValues)
                {
                    StringBuilder line = new StringBuilder();

                    if (evenRow)
                    {
                        line.Append("<tr class=\"evenRow\">");
                    }
                    else
                    {
                        line.Append("<tr class=\"oddRow\">");
                    }
                    evenRow = !evenRow;

                    line.Append("<td>" + ScrubHtml(column.DefaultValue.Name) + "</td>");
                    string outputLine = "<td>";
                    if (FilterPreferences.ShowTablesPage)
                    {
                        // The target follows the pattern
                        // index.<database>.<schema>.table.<table>.html, for example
                        // index.Sales.dbo.table.Orders.html.
                        outputLine += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + column.Table.Schema.Name
                            + ".table." + column.Table.Name + ".html") + "\">"
                            + ScrubHtml(column.Table.Schema.Name) + "."
                            + ScrubHtml(column.Table.Name) + "</a>";
                    }
                    else
                    {
                        // With the tables page filtered out there is no page to link to, so only
                        // schema.table text is written.
                        outputLine += ScrubHtml(column.Table.Schema.Name) + "."
                            + ScrubHtml(column.Table.Name);
                    }
                    outputLine += "</td>";
                    line.Append(outputLine);
                    outputLine = "<td>";
                    // Like the table cell, the column links to the table page only when that page is generated.
                    outputLine += !FilterPreferences.ShowTablesPage ? ScrubHtml(column.Name) : "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + column.Table.Schema.Name
                        + ".table." + column.Table.Name + ".html") + "\">"
                        + ScrubHtml(column.Name) + "</a>";
                    outputLine += "</td>"; 
                    line.Append(outputLine);
                    line.Append("<td>" + ScrubHtml(column.DefaultValue.Formula) + "</td>");
                    // CreateDate is written as its ToString text, without ScrubHtml.
                    line.Append("<td>" + column.DefaultValue.CreateDate.ToString() + "</td></tr>");
                    AddBodyLine(line.ToString());
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                _html = CreateHtmlDocument();
            }
            return _html;
        }
    }
}
