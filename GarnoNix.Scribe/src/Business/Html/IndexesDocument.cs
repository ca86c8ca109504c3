/*
 * Builds one HTML page per database that lists its indexes in two striped tables, one for table
 * indexes and one for view indexes. The constructor sets the page type, database, server and
 * output file name, and GetHtml assembles the page from CSS lines and body lines and then stores
 * the finished result. Each row links the index name to its own page and shows the owning object
 * as schema-qualified text, linked only when the matching filter preference is on.
 */
namespace GarnoNix.Scribe.Business.Html
{
    #region Usings
    using GarnoNix.SqlServer;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    #endregion

    /// <summary>
    /// Represents an indexes page.
    /// </summary>
    internal class IndexesDocument : Document
    {
        /// <summary>
        /// A reference to the current database.
        /// </summary>
        private Database _database;

        /// <summary>
        /// Initializes a new instance of the IndexesDocument type.
        /// </summary>
        /// <param name="database">The current database object.</param>
        internal IndexesDocument(Database database)
        {
            this.DocumentType = DocumentType.Indexes;

            // RootServer is read through the database, so a null database throws here before any
            // field is set.
            this.RootDatabase = database;
            this.RootServer = this.RootDatabase.Server;

            // For a database named Sales the file name becomes "index.Sales.indexes.html".
            this.URL = "index." + this.RootDatabase.Name + ".indexes.html";

            _database = database;
        }

        /// <summary>
        /// Gets the document's display name.
        /// </summary>
        internal override string DisplayName
        {
            get
            {
                return "Indexes";
            }
        }

        /// <summary>
        /// Gets the document's HTML.
        /// </summary>
        /// <returns>The HTML for the document.</returns>
        internal override string GetHtml()
        {
            // The page is built only while _html is still empty, and it is stored at the end, so
            // later calls return the same string without appending the CSS and body lines again.
            if (_html == "")
            {
                #region CSS
                // These four class names are the ones the colgroup lines below use, so both tables
                // share the same column widths.
                AddCssLine("      \t#mainBody *.nameColumn {width: 400px; word-wrap: break-word;}");
                AddCssLine("      \t#mainBody *.tableColumn {width: 200px; word-wrap: break-word;}");
                AddCssLine("      \t#mainBody *.isClusteredColumn {width: 10%; word-wrap: break-word;}");
                AddCssLine("      \t#mainBody *.isPrimaryKeyColumn {width: 10%; word-wrap: break-word;}");
                #endregion

                AddBodyLine("<div id=\"mainBody\">");

                #region Header
                string temp = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + this.RootServer.Name + "</a> . ";
                // The target file name is HTML-encoded for the attribute, while the visible
                // database name goes through ScrubHtml.
                temp += "<a href=\"http://" + WebUtility.HtmlEncode("index." + _database.Name + ".html") + "\">" + ScrubHtml(_database.Name) + "</a></h2>";
                AddBodyLine(temp);

                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Indexes</h2>");
                #endregion

                #region Contents
                // This flag is not reset between the two tables. If there are three table indexes,
                // they get even, odd and even rows, and the first view index row is odd.
                bool evenRow = true;

                // Each later orderby sorts the whole flattened sequence again, so the final order
                // is led by the index name and is not grouped by schema or table.
                IEnumerable<Index> tableIndexes = (from schema in _database.Schemas orderby schema.Name from table in schema.Tables orderby table.Name from index in table.Indexes orderby index.Name select index);

                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_tableIndexes\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                // The argument 'tableIndexes' is the id of the div opened below, and the image id
                // is that same name with "img_" in front, so renaming one means renaming the
                // others.
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('tableIndexes');\">Table Indexes</a>");
                AddBodyLine("</h2>");

                AddBodyLine("<div id=\"tableIndexes\">");
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"nameColumn\"><col class=\"tableColumn\"><col class=\"isClusteredColumn\"><col class=\"isPrimaryKeyColumn\"></colgroup>");
                AddBodyLine("<tr><th>Name</th><th>Table Name</th><th>Is Clustered</th><th>Is Primary Key</th></tr>");

                foreach (Index index in tableIndexes)
                {
                    StringBuilder sb = new StringBuilder();

                    if (evenRow)
                    {
                        sb.Append("<tr class=\"evenRow\">");
                    }
                    else
                    {
                        sb.Append("<tr class=\"oddRow\">");
                    }
                    evenRow = !evenRow;

                    string line = "<td>";
                    // For database Sales, schema dbo, table Orders and index PK_Orders, the link
                    // target is "index.Sales.dbo.Orders.index.PK_Orders.html".
                    line += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + index.Table.Schema.Name + "." + index.Table.Name + ".index." + index.Name + ".html") + "\">" + ScrubHtml(index.Name) + "</a>";
                    line += "</td>";
                    sb.Append(line);

                    line = "<td>";
                    // When ShowTablesPage is off, the table is shown as plain schema.table text
                    // without a link.
                    if (FilterPreferences.ShowTablesPage)
                    {
                        line += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + index.Table.Schema.Name + ".table." + index.Table.Name + ".html") + "\">" + ScrubHtml(index.Table.Schema.Name) + "." + ScrubHtml(index.Table.Name) + "</a>";
                    }
                    else
                    {
                        line += ScrubHtml(index.Table.Schema.Name) + "." + ScrubHtml(index.Table.Name);
                    }
                    line += "</td>";
                    sb.Append(line);

                    // The "Is Clustered" column shows the ToString text of index.Type, and the
                    // next column shows the IsPrimaryKey boolean as text.
                    sb.Append("<td>" + index.Type.ToString() + "</td>");
                    sb.Append("<td>" + index.IsPrimaryKey.ToString() + "</td></tr>");

                    AddBodyLine(sb.ToString());
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                // This query has the same ordering behaviour as the table query, but it walks
                // views instead of tables.
                IEnumerable<Index> viewIndexes = (from schema in _database.Schemas orderby schema.Name from view in schema.Views orderby view.Name from index in view.Indexes orderby index.Name select index);

                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_viewIndexes\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('viewIndexes');\">View Indexes</a>");
                AddBodyLine("</h2>");

                AddBodyLine("<div id=\"viewIndexes\">");
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"nameColumn\"><col class=\"tableColumn\"><col class=\"isClusteredColumn\"><col class=\"isPrimaryKeyColumn\"></colgroup>");
                AddBodyLine("<tr><th>Name</th><th>View Name</th><th>Is Clustered</th><th>Is Primary Key</th></tr>");

                foreach (Index index in viewIndexes)
                {
                    StringBuilder sb = new StringBuilder();

                    if (evenRow)
                    {
                        sb.Append("<tr class=\"evenRow\">");
                    }
                    else
                    {
                        sb.Append("<tr class=\"oddRow\">");
                    }
                    evenRow = !evenRow;

                    string line = "<td>";
                    // This follows the same file-name pattern as the table rows but reads schema
                    // and name from index.View, so it expects each index here to have a view.
                    line += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + index.View.Schema.Name + "." + index.View.Name + ".index." + index.Name + ".html") + "\">" + ScrubHtml(index.Name) + "</a>";
                    line += "</td>";
                    sb.Append(line);

                    line = "<td>";
                    // ShowViewsPage decides whether the view name is a link, in the same way
                    // ShowTablesPage does for tables.
                    if (FilterPreferences.ShowViewsPage)
                    {
                        line += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + index.View.Schema.Name + ".view." + index.View.Name + ".html") + "\">" + ScrubHtml(index.View.Schema.Name) + "." + ScrubHtml(index.View.Name) + "</a>";
                    }
                    else
                    {
                        line += ScrubHtml(index.View.Schema.Name) + "." + ScrubHtml(index.View.Name);
                    }
                    line += "</td>";
                    sb.Append(line);

                    sb.Append("<td>" + index.Type.ToString() + "</td>");
                    sb.Append("<td>" + index.IsPrimaryKey.ToString() + "</td></tr>");

                    AddBodyLine(sb.ToString());
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                // This closes the mainBody div opened before the header, after both collapsible
                // sections.
                AddBodyLine("</div>");
                #endregion

                // The document is put together only after every CSS and body line above has been
                // added, and the result is kept for the return below.
                _html = CreateHtmlDocument();
            }

            return _html;
        }
    }
}
