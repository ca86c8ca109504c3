/*
 * Builds and caches an HTML page listing the user tables of one database, grouped by schema. The
 * constructor sets the document type, the root database and server, and the page URL. GetHtml
 * fills the page only on its first call, adding CSS and body lines through the base Document
 * helpers and then assembling them with CreateHtmlDocument. Schemas and their tables are sorted by
 * name, and schemas with no user tables produce no output.
 */
using System;
using System.Linq;
using System.Net;
using GarnoNix.SqlServer;
using System.Text;

namespace GarnoNix.Scribe.Business.Html
{
    internal class TablesDocument : Document
    {
        /// <summary>
        /// Holds the same database as RootDatabase; GetHtml reads its name for the breadcrumbs and
        /// title and walks its schemas.
        /// </summary>
        private Database _database;

        internal TablesDocument(Database database)
        {
            DocumentType = DocumentType.Tables;
            RootDatabase = database;
            RootServer = RootDatabase.Server;

            // For a database named Sales this gives "index.Sales.tables.html", following the same
            // "index.<database>" naming as the database link in the breadcrumbs.
            URL = "index." + database.Name + ".tables.html";

            _database = database;
        }

        internal override String DisplayName
        {
            get { return "Tables"; }
        }

        internal override String GetHtml()
        {
            // An empty _html means the page has not been built yet. After the first call the
            // cached string is returned, so later changes to the database object do not show up on
            // the page.
            if (_html == "")
            {
                // These column classes are tied to the table columns by the colgroup written for
                // each schema.
                AddCssLine("      	.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      	.createdOnColumn { width: 15%; }");
                AddCssLine("      	.rowCountColumn { width: 10%; }");
                AddCssLine("      	.dataSizeColumn { width: 10%; }");
                AddCssLine("      	.indexSizeColumn { width: 10%; }");

                AddBodyLine("<div id=\"mainBody\">");

                #region Breadcrumbs
                // Links back to the server index and then the database index. The database name is
                // HTML-encoded inside the href and passed through ScrubHtml for the visible text.
                string breadcrumbs = "<h2 id=\"topNav\">" +
                    "Location: " +
                    "<a href=\"http://index.html\">" + RootServer.Name + "</a>" +
                    " . " +
                    "<a href=\"http://" + WebUtility.HtmlEncode("index." + _database.Name + ".html") + "\">" + ScrubHtml(_database.Name) + "</a></h2>";
                AddBodyLine(breadcrumbs);
                #endregion
                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Tables</h2>");

                // Row-striping flag that is flipped after every row and reset to true for each
                // schema.
                Boolean oddSchema = true;
                
                //Cycle through each schema in the database.
                // We want them sorted alphabetically.
                var SchemaList = _database.Schemas.OrderBy(schema => schema.Name);
                foreach (var schema in SchemaList)
                {
                    //Get a list of the tables in the current schema.
                    var tableList = schema.Tables.Where(table => table.Type == DatabaseObjectType.UserTable)
                        .OrderBy(table => table.Name);

                    // Count() runs the query once here and the foreach runs it again. A schema
                    // with no user tables is skipped, so it gets no heading and no empty table.
                    if (tableList.Count() != 0)
                    {
                        oddSchema = true;

                        AddBodyLine("<h2>");
                        // The image id "img_" plus the schema name and the div id (the bare schema
                        // name) both match the name passed to toggleDiv on the link below.
                        AddBodyLine("<img id=\"img_" + schema.Name + "\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                        AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('" + schema.Name + "');\">" + ScrubHtml(schema.Name) + "</a>");
                        AddBodyLine("</h2>");

                        AddBodyLine("<div id=\"" + schema.Name + "\">");
                        AddBodyLine("<table>");

                        //Add the header row
                        string headerLine = "<tr><th>Name</th><th>Created On</th><th>Row Count</th><th>Data Size (KB)</th>";
                        headerLine += "<th>Index Size (KB)</th><th>Description</th></tr>";
                        AddBodyLine(headerLine);

                        string headerCols = @"<colgroup><col class=""nameColumn"" /><col class=""createdOnColumn"" />";
                        headerCols += @"<col class=""rowCountColumn"" /><col class=""dataSizeColumn"" />";
                        headerCols += @"<col class=""indexSizeColumn"" /><col class=""descriptionColumn"" /></colgroup>";
                        AddBodyLine(headerCols);

                        //Start setting odd and even for our rows.
                        oddSchema = true;

                        //Cycle through each table in our schema.
                        foreach (Table table in tableList)
                        {
                            StringBuilder line = new StringBuilder();

                            // Because the flag starts as true, the first table in each schema gets
                            // the "evenRow" class, the second gets "oddRow", and so on.
                            if (oddSchema == true)
                            {
                                line.Append("<tr class=\"evenRow\">");
                            }
                            else
                            {
                                line.Append("<tr class=\"oddRow\">");
                            }
                            oddSchema = !oddSchema;

                            // For database Sales, schema dbo and table Orders, the link target is
                            // "index.Sales.dbo.table.Orders.html".
                            line.Append("<td class=\"name\">" + 
                                "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + table.Schema.Name + ".table." + table.Name + ".html") + "\">" + ScrubHtml(table.Name) + "</a>" +
                                "</td>");
                            line.Append("<td>" + table.CreateDate + "</td>");
                            // Row count, data size and index size are each turned into strings and
                            // then passed through AddCommasToNumericString before being written
                            // into their cells.
                            line.Append("<td>" + AddCommasToNumericString(table.RowCount.ToString()) + "</td>");
                            line.Append("<td>" + AddCommasToNumericString(table.DataSpaceUsed.ToString()) + "</td>");
                            line.Append("<td>" + AddCommasToNumericString(table.IndexSpaceUsed.ToString()) + "</td>");
                            // An empty description is written as &nbsp; so the last cell is not
                            // left empty.
                            if (table.Description == "")
                            {
                                line.Append("<td>&nbsp;</td></tr>");
                            }
                            else
                            {
                                line.Append("<td>" + ScrubHtml(table.Description) + "</td></tr>");
                            }

                            //Add the row.
                            AddBodyLine(line.ToString());
                        }
                        AddBodyLine("</table>");
                        AddBodyLine("</div>");
                    }
                }

                AddBodyLine("</div>");
                // The CSS and body lines gathered above are joined into the full page and stored
                // in _html for later calls.
                _html = CreateHtmlDocument();
            }
            return _html;
        }
    }
}
