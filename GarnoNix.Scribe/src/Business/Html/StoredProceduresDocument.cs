/*
 * Builds the per-database index page that lists every stored procedure, grouped by schema. The
 * constructor fixes the page's URL and root objects from one Database. GetHtml then writes CSS and
 * body lines through the base Document helpers, walking schemas and their procedures in name
 * order. It caches the finished page in _html, so later calls return the same string without
 * rebuilding it. A schema with no procedures produces no section at all.
 */
using GarnoNix.SqlServer;
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace GarnoNix.Scribe.Business.Html
{
    class StoredProceduresDocument : Document
    {
        /// <summary>
        /// The database whose procedures are listed; it is the same object as RootDatabase.
        /// </summary>
        private Database _database;

        internal StoredProceduresDocument(Database database)
        {
            DocumentType = DocumentType.StoredProcedures;
            RootDatabase = database;
            RootServer = RootDatabase.Server;
            // For a database named Sales this gives "index.Sales.storedprocedures.html".
            URL = string.Concat("index.", database.Name, ".storedprocedures", ".html");
            _database = database;
        }

        internal override string DisplayName
        {
            get { return "Stored Procedures"; }
        }

        internal override string GetHtml()
        {
            string html;
            bool evenRow;
            IOrderedEnumerable<Schema> schemas;
            IOrderedEnumerable<StoredProcedure> storedProcedures;
            StringBuilder tableRow;
            string column;

            // The page is built only while _html is empty; once CreateHtmlDocument has filled it,
            // later calls return the cached text.
            if (_html == "")
            {

                AddCssLine("      	.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("       .parameterColumn { width: 200px; word-wrap: break-word;}");
                AddCssLine("      	.createdOnColumn { width: 15%; }");

                AddBodyLine("<div id=\"mainBody\">");

                //------------------------
                //Add the page title
                //------------------------

                html = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
                // Links back to the database page "index.<database>.html"; the name is
                // HTML-encoded inside the href and scrubbed in the link text.
                html = html + "<a href=\"http://" + WebUtility.HtmlEncode("index." + _database.Name + ".html") + "\">" + ScrubHtml(_database.Name) + "</a></h2>";
                AddBodyLine(html);

                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Stored Procedures</h2>");

                //------------------------
                //Add the page contents
                //------------------------

                evenRow = true;
                // Sorting by name puts the schema sections in alphabetical order, and the
                // procedures inside each schema are sorted the same way.
                schemas = _database.Schemas.OrderBy(schema => schema.Name);
                foreach (Schema schema in schemas)
                {
                    storedProcedures = schema.StoredProcedures.OrderBy(sproc => sproc.Name);

                    // Count() runs the ordered query; a schema with zero procedures is skipped, so
                    // no empty heading or table is written.
                    if (storedProcedures.Count() != 0)
                    {
                        // Striping restarts for each schema, so the first data row of every table
                        // gets the evenRow class.
                        evenRow = true;
                        AddBodyLine("<h2>");
                        // The image id "img_" + name, the toggleDiv argument and the div id all
                        // use the raw, unscrubbed schema name, and they must be changed together.
                        AddBodyLine("<img id=\"img_" + schema.Name + "\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                        AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('" + schema.Name + "');\">" + ScrubHtml(schema.Name) + "</a>");
                        AddBodyLine("</h2>");
                        AddBodyLine("<div id=\"" + schema.Name + "\">");

                        AddBodyLine("<table>");
                        AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"parameterColumn\" /><col class=\"createdOnColumn\" /><col class=\"descriptionColumn\" /></colgroup>");
                        AddBodyLine("<tr><th>Name</th><th>Parameters</th><th>Created On</th><th>Description</th></tr>");
                        evenRow = true;

                        foreach (StoredProcedure storedProcedure in storedProcedures)
                        {
                            tableRow = new StringBuilder();

                            if (evenRow)
                                tableRow.Append("<tr class=\"evenRow\">");
                            else
                                tableRow.Append("<tr class=\"oddRow\">");

                            // Flipping the flag after the class is chosen alternates evenRow and
                            // oddRow down the table.
                            evenRow = !evenRow;

                            column = "<td>";
                            // The link uses the dotted pattern
                            // index.<database>.<schema>.storedprocedure.<name>.html, the same
                            // naming that ViewDocument uses for its own URL.
                            column += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + storedProcedure.Schema.Name + ".storedprocedure." + storedProcedure.Name + ".html") + "\">" + ScrubHtml(storedProcedure.Name) + "</a>";
                            column += "</td>";
                            tableRow.Append(column);

                            // A procedure with no parameters shows "None" instead of an empty
                            // cell.
                            if (storedProcedure.Parameters.Count() == 0)
                                column = "<td>None</td>";
                            else
                            {
                                column = "<td>";
                                foreach (Parameter parameter in storedProcedure.Parameters)
                                {
                                    column = column + parameter.Name + ", ";
                                }
                                // Each name is followed by ", ", and TrimEnd then drops the
                                // trailing run of commas and spaces: parameters @Id and @Name give
                                // "<td>@Id, @Name, " and then "<td>@Id, @Name".
                                column = column.TrimEnd(" ,".ToCharArray());
                                column += "</td>";
                            }
                            tableRow.Append(column);

                            tableRow.Append("<td>" + storedProcedure.CreateDate.ToString() + "</td>");
                            // An empty description becomes &nbsp; so the cell is not left blank.
                            if (storedProcedure.Description == "")
                                tableRow.Append("<td>&nbsp;</td></tr>");
                            else
                                tableRow.Append("<td>" + ScrubHtml(storedProcedure.Description) + "</td></tr>");

                            AddBodyLine(tableRow.ToString());
                        }

                        AddBodyLine("</table>");
                        AddBodyLine("</div>");
                    }
                }

                AddBodyLine("</div>");

                _html = CreateHtmlDocument();
            }

            return _html;
        }
    }
}
