/*
 * Builds a database-wide HTML page listing each column name found in the tables and views of every
 * schema, with one row per distinct name that lists the objects containing it. The constructor
 * fixes the page type, the owning server and database, and the output file name. GetHtml gathers
 * the columns, sorts them by name, then walks the sorted array, merging adjacent entries that
 * share a name into a single row. The finished page is kept in _html, so only the first call does
 * the work.
 */
using GarnoNix.SqlServer;

using System;
using System.Linq;
using System.Net;
using System.Text;

namespace GarnoNix.Scribe.Business.Html
{
    /// <summary>Page that displays a sorted list of columns, showing which tables and views contain the columns.</summary>
    /// <seealso cref="GarnoNix.Scribe.Business.Html.Document" />
    internal class ColumnsDocument : Document
    {
        private Database _database;

        internal ColumnsDocument(Database database)
        {
            DocumentType = DocumentType.Columns;
            RootDatabase = database;
            RootServer = RootDatabase.Server;
            // For a database named Sales the file name is index.Sales.columns.html.
            URL = "index." + database.Name + ".columns.html";

            _database = database;
        }

        /// <summary>Display name that's shown on the browser and tree-view tabs.</summary>
        internal override string DisplayName
        {
            get { return "Columns"; }
        }

        /// <summary>Return the complete html text for the page.</summary>
        internal override string GetHtml()
        {
            // An empty _html means the page is not built yet; once it is stored, later calls
            // return it without adding the CSS and body lines again.
            if (_html == "")
            {
                AddCssLine("      \t.nameColumn {width: 300px; word-wrap: break-word;}");

                AddBodyLine("<div id=\"mainBody\">");

                // Top nav
                string line = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + ScrubHtml(RootServer.Name) + "</a> . ";
                // The database name is HtmlEncoded for the href attribute and passed through
                // ScrubHtml for the visible link text.
                line += "<a href=\"" + WebUtility.HtmlEncode("http://index." + _database.Name + ".html") + "\">" + ScrubHtml(_database.Name) + "</a></h2>";

                AddBodyLine(line);
                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Columns</h2>");

                var tablesColumns = _database.Schemas
                                             .SelectMany(schema => schema.Tables, (schema, table) => new { schema, table })
                                             .SelectMany(e => e.table.Columns, (e, column) => column);

                var viewsColumns = _database.Schemas
                                             .SelectMany(schema => schema.Views, (schema, view) => new { schema, view })
                                             .SelectMany(e => e.view.Columns, (e, column) => column);

                // Sorting by name is what makes the loop below work: all entries with the same
                // name end up next to each other.
                var columns = tablesColumns.Union(viewsColumns).OrderBy(column => column.Name);

                var columnsForDisplay = columns.ToArray();


                AddBodyLine("<div id=\"columns\">");
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"usedByColumn\" /></colgroup>");
                AddBodyLine("<tr><th>Name</th><th>Used by</th></tr>");

                // The stripe class alternates per distinct column name, not per table or view, and
                // the first row gets evenRow.
                bool evenRow = true;
                // Holds one table row across several loop iterations, and is replaced with a fresh
                // builder after each row is emitted.
                var rowLine = new StringBuilder();

                for (int i = 0; i < columnsForDisplay.Length; i++)
                {
                    // A row opens only at the first entry or when the name differs from the
                    // previous one; for sorted entries Id (table dbo.A), Id (view dbo.B), Name
                    // (table dbo.A), rows open at indexes 0 and 2.
                    if (i == 0 || columnsForDisplay[i].Name != columnsForDisplay[i - 1].Name)
                    {
                        if (evenRow)
                        {
                            rowLine.Append("<tr class=\"evenRow\">");
                        }
                        else
                        {
                            rowLine.Append("<tr class=\"oddRow\">");
                        }
                        evenRow = !evenRow;

                        rowLine.Append("<td>" + ScrubHtml(columnsForDisplay[i].Name) + "</td><td>");
                    }

                    // A column without a Table is treated as belonging to a View; each object name
                    // is followed by a comma and two spaces as a separator.
                    if (columnsForDisplay[i].Table != null)
                    {
                        // An object is linked to its own page only when that page type is enabled
                        // in FilterPreferences; otherwise it appears as plain schema.name text.
                        if (FilterPreferences.ShowTablesPage)
                        {
                            rowLine.Append("<a href=\"" + WebUtility.HtmlEncode("http://index." + RootDatabase.Name + "." + columnsForDisplay[i].Table.Schema.Name + ".table." + columnsForDisplay[i].Table.Name + ".html") + "\">" + ScrubHtml(columnsForDisplay[i].Table.Schema.Name) + "." + ScrubHtml(columnsForDisplay[i].Table.Name) + "</a>,  ");
                        }
                        else
                        {
                            rowLine.Append(ScrubHtml(columnsForDisplay[i].Table.Schema.Name) + "." + ScrubHtml(columnsForDisplay[i].Table.Name) + ",  ");
                        }
                    }
                    else
                    {
                        if (FilterPreferences.ShowViewsPage)
                        {
                            rowLine.Append("<a href=\"" + WebUtility.HtmlEncode("http://index." + RootDatabase.Name + "." + columnsForDisplay[i].View.Schema.Name + ".view." + columnsForDisplay[i].View.Name + ".html") + "\">" + ScrubHtml(columnsForDisplay[i].View.Schema.Name) + "." + ScrubHtml(columnsForDisplay[i].View.Name) + "</a>,  ");
                        }
                        else
                        {
                            rowLine.Append(ScrubHtml(columnsForDisplay[i].View.Schema.Name) + "." + ScrubHtml(columnsForDisplay[i].View.Name) + ",  ");
                        }
                    }

                    // The row closes at the last entry or when the next name differs; in the
                    // example, index 1 closes the Id row listing dbo.A and dbo.B.
                    if (i == columnsForDisplay.Length - 1 || columnsForDisplay[i].Name != columnsForDisplay[i + 1].Name)
                    {
                        string rowLineString = rowLine.ToString();

                        // TrimEnd strips any run of commas and spaces from the end, which removes
                        // the separator left after the last object.
                        rowLineString = rowLineString.TrimEnd(", ".ToCharArray());

                        AddBodyLine(rowLineString + "</td></tr>");
                        rowLine = new StringBuilder();
                    }
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");
                AddBodyLine("</div>");

                _html = CreateHtmlDocument();
            }

            return _html;
        }
    }
}
