/*
 * Builds the detail page for one view: a breadcrumb, then collapsible sections for properties,
 * columns, triggers, indexes, extended properties and the colourised DDL script. The constructor
 * derives the root database, the server and the page's URL from the view. GetHtml writes CSS and
 * body lines through the base Document helpers in page order and caches the result in _html, so
 * the page is generated once per instance. FilterPreferences decides whether the schema crumb,
 * trigger names and index names become links or stay plain text. Each table alternates its row
 * classes with the evenRow flag, which is reset to true before every section.
 */
using GarnoNix.SqlServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace GarnoNix.Scribe.Business.Html
{
    class ViewDocument : Document
    {
        /// <summary>
        /// The view being documented; its Schema and Database supply the breadcrumb and every link
        /// built below.
        /// </summary>
        private View _view;

        internal ViewDocument(View view)
        {
            DocumentType = DocumentType.View;
            RootDatabase = view.Schema.Database;
            RootServer = RootDatabase.Server;
            // For view Orders in schema dbo of database Sales this gives
            // "index.Sales.dbo.view.Orders.html".
            URL = string.Concat("index.", RootDatabase.Name, ".", view.Schema.Name, ".view.", view.Name, ".html");
            _view = view;
        }

        internal override string DisplayName
        {
            // Unlike the stored-procedures list, this page's display name is the view's own name.
            get { return _view.Name; }
        }

        internal override string GetHtml()
        {
            bool evenRow;
            string html;
            string tableRow;
            List<string> DDLLines;
            string DDL;

            // The page is built only while _html is empty; a second call returns the cached page
            // and does not add the CSS and body lines again.
            if (_html == "")
            {
                AddDdlCssColors();

                AddCssLine("      	.propertyColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      	.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      	.typeColumn {width: 15%; word-wrap: break-word;}");
                AddCssLine("      	.allowNullsColumn {width: 10%; word-wrap: break-word;}");
                AddCssLine("      	.isClusteredColumn {width: 20%; word-wrap: break-word;}");

                AddBodyLine("<div id=\"mainBody\">");

                //------------------------
                //Add the page title
                //------------------------

                html = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
                // The breadcrumb starts with the server index, then the database page
                // index.<database>.html; names are HTML-encoded inside hrefs and scrubbed in the
                // visible text.
                html += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + "\">" + ScrubHtml(RootDatabase.Name) + "</a> . ";

                // The schema crumb links to index.<database>.schemas.html only when the schemas
                // page preference is on; otherwise it is plain text, followed by the same " . "
                // separator.
                if (FilterPreferences.ShowSchemasPage)
                    html += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + "\">" + ScrubHtml(_view.Schema.Name) + "</a> . ";
                else
                    html += ScrubHtml(_view.Schema.Name) + " . ";

                // The view's own name ends the breadcrumb as plain text and closes the h2.
                html += ScrubHtml(_view.Name) + "</h2>";
                AddBodyLine(html);

                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_view.Name) + " (View)</h2>");

                //------------------------
                //Add the page contents
                //------------------------

                AddBodyLine("<h2>");
                // Every section uses the same pattern: an image with id "img_" + key, a link
                // calling toggleDiv(key), and a div whose id is that key. All three must use the
                // same key.
                AddBodyLine("<img id=\"img_propertiesDiv\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('propertiesDiv');\">Properties</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"propertiesDiv\">");
                AddBodyLine("<table>");
                AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");
                AddBodyLine("<colgroup><col class=\"propertyColumn\"><col class=\"valueColumn\"></colgroup>");

                // The property rows set the evenRow class by hand on the first, third and fifth
                // rows instead of using the flag.
                AddBodyLine("<tr class=\"evenRow\"><td>Name</td><td>" + ScrubHtml(_view.Name) + "</td></tr>");
                AddBodyLine("<tr><td>Schema</td><td>" + ScrubHtml(_view.Schema.Name) + "</td></tr>");
                AddBodyLine("<tr class=\"evenRow\"><td>Creation Date</td><td>" + _view.CreateDate.ToString() + "</td></tr>");

                // A null ModifiedDate shows "N/A" rather than an empty value.
                if (_view.ModifiedDate == null)
                    AddBodyLine("<tr><td>Last Modified</td><td>N/A</td></tr>");
                else
                    AddBodyLine("<tr><td>Last Modified</td><td>" + _view.ModifiedDate.ToString() + "</td></tr>");

                // The description is scrubbed but, unlike in the index and stored-procedure
                // tables, it is not replaced with &nbsp; when empty.
                AddBodyLine("<tr class=\"evenRow\"><td>Description</td><td>" + ScrubHtml(_view.Description) + "</td></tr>");

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_columnsDiv\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('columnsDiv');\">Columns</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"columnsDiv\">");
                AddBodyLine("<table>");
                AddBodyLine("<tr><th>Name</th><th>Type</th><th>Allow Nulls</th><th>Is Identity</th></tr>");
                tableRow = "<colgroup><col class=\"nameColumn\"><col class=\"typeColumn\"><col class=\"allowNullsColumn\"><col class=\"identityColumn\"></colgroup>";
                AddBodyLine(tableRow);
                // Column rows alternate between the evenRow class and a bare tr, starting with
                // evenRow for the first column.
                evenRow = true;

                // When a collection is empty, as here or in the later sections, its table keeps
                // only the header row.
                foreach (Column column in _view.Columns)
                {
                    tableRow = "";

                    if (evenRow)
                        tableRow = "<tr class=\"evenRow\">";
                    else
                        tableRow = "<tr>";

                    evenRow = !evenRow;
                    tableRow += "<td>" + ScrubHtml(column.Name) + "</td>";
                    // DisplayColumn supplies the type text, which is scrubbed like the name.
                    tableRow += "<td>" + ScrubHtml(DisplayColumn(column)) + "</td>";
                    tableRow += "<td>" + column.IsNullable.ToString() + "</td>";
                    // IsNullable and IsIdentity are written in their ToString() form, without
                    // scrubbing.
                    tableRow += "<td>" + column.IsIdentity + "</td>";                    
                    tableRow += "</tr>";

                    AddBodyLine(tableRow);
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_triggersDiv\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('triggersDiv');\">Triggers</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"triggersDiv\">");
                AddBodyLine("<table>");
                AddBodyLine("<tr><th>Name</th></tr>");
                AddBodyLine("<colgroup><col class=\"nameColumn\"></colgroup>");
                evenRow = true;

                foreach (Trigger scriptTrigger in _view.Triggers)
                {
                    tableRow = "";

                    if (evenRow)
                        tableRow = "<tr class=\"evenRow\">";
                    else
                        tableRow = "<tr>";

                    evenRow = !evenRow;

                    // A trigger name links to index.<database>.<schema>.<view>.trigger.<name>.html
                    // only when the triggers page preference is on; otherwise it is plain text.
                    // The path is built from the trigger's own View.
                    if (FilterPreferences.ShowTriggersPage)
                        tableRow += "<td><a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + scriptTrigger.View.Schema.Name + "." + scriptTrigger.View.Name + ".trigger." + scriptTrigger.Name + ".html") + "\">" + ScrubHtml(scriptTrigger.Name) + "</a></td>";
                    else
                        tableRow += "<td>" + ScrubHtml(scriptTrigger.Name) + "</td>";

                    tableRow += "</tr>";

                    AddBodyLine(tableRow);
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_indexesDiv\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('indexesDiv');\">Indexes</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"indexesDiv\">");
                AddBodyLine("<table>");
                AddBodyLine("<tr><th>Name</th><th>Is Clustered</th><th>Column(s)</th><th>Description</th></tr>");
                AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"isClusteredColumn\" /><col class=\"columnsColumn\" /><col class=\"descriptionColumn\" /></colgroup>");
                evenRow = true;

                foreach (Index index in _view.Indexes)
                {
                    tableRow = "";

                    // This is the same striping as in the other tables, written with the
                    // conditional operator.
                    tableRow += evenRow ? "<tr class=\"evenRow\">" : "<tr>";

                    evenRow = !evenRow;

                    // Index links follow index.<database>.<schema>.<view>.index.<name>.html and
                    // appear only when the indexes page preference is on.
                    if (FilterPreferences.ShowIndexesPage)
                        tableRow += "<td><a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + index.View.Schema.Name + "." + index.View.Name + ".index." + index.Name + ".html") + "\">" + ScrubHtml(index.Name) + "</a></td>";
                    else
                        tableRow += "<td>" + ScrubHtml(index.Name) + "</td>";

                    // The Type value fills the Is Clustered column as its ToString() text.
                    tableRow += "<td>" + index.Type.ToString() + "</td>";
                    
                    // The leading &nbsp; keeps the cell from being empty when the index has no
                    // columns.
                    tableRow += "<td>&nbsp;";
                    foreach (IndexColumn indexColumn in index.IndexColumns)
                    {
                        tableRow += ScrubHtml(indexColumn.Column.Name);

                        // Descending index columns get a " desc" suffix; ascending ones get none.
                        if (indexColumn.IsDescending)
                            tableRow += " desc";

                        tableRow += ", ";
                    }

                    // TrimEnd treats ", " as a set of characters and removes any trailing run of
                    // commas and spaces. For example, "&nbsp;Id, Date desc, " ends as "&nbsp;Id,
                    // Date desc".
                    tableRow = tableRow.TrimEnd(", ".ToCharArray());
                    tableRow += "</td>";

                    // An empty description becomes &nbsp; so the cell is not left blank.
                    if (index.Description == "")
                        tableRow = tableRow + "<td>&nbsp;</td>";
                    else
                        tableRow = tableRow + "<td>" + ScrubHtml(index.Description) + "</td>";

                    tableRow = tableRow + "</tr>";

                    AddBodyLine(tableRow);
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_extPropertiesDiv\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('extPropertiesDiv');\">Extended Properties</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"extPropertiesDiv\">");
                AddBodyLine("<table>");
                AddBodyLine("<tr><th>Name</th><th>Value</th></tr>");
                AddBodyLine("<colgroup><col class=\"nameColumn\"><col class=\"valueColumn\"></colgroup>");
                evenRow = true;

                // Each extended property prints its name and value, and both are scrubbed.
                foreach (ExtendedProperty extendedProperty in _view.ExtendedProperties)
                {
                    tableRow = "";

                    if (evenRow)
                        tableRow = "<tr class=\"evenRow\">";
                    else
                        tableRow = "<tr>";

                    evenRow = !evenRow;

                    tableRow = tableRow + "<td>" + ScrubHtml(extendedProperty.Name) + "</td><td>" + ScrubHtml(extendedProperty.Value) + "</td></tr>";

                    AddBodyLine(tableRow);
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_ddl\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('ddl');\">DDL</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"ddl\">");
                AddBodyLine("<table class=\"sqlCode\">");
                evenRow = true;
                // GetDdlTokens yields the view's script as tokens, and ColorizeDDL returns a list
                // of strings, each of which is written as one table row.
                DDLLines = ColorizeDDL(_view.GetDdlTokens());

                foreach (string DDLLine in DDLLines)
                {
                    DDL = "";

                    // Blank script lines are written as &nbsp; so they still fill a row and keep
                    // the line spacing.
                    if (DDLLine == "")
                        DDL = "&nbsp;";
                    else
                        DDL = DDLLine;

                    // DDL rows use the oddRow class on alternate rows, whereas the other tables on
                    // this page leave those rows without a class. The line text is inserted as
                    // ColorizeDDL returned it, without ScrubHtml.
                    if (evenRow)
                        AddBodyLine("<tr class=\"evenRow\"><td>" + DDL + "</td></tr>");
                    else
                        AddBodyLine("<tr class=\"oddRow\"><td>" + DDL + "</td></tr>");

                    evenRow = !evenRow;
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");
                // This closing tag ends the mainBody div opened before the breadcrumb.
                AddBodyLine("</div>");

                // The result of CreateHtmlDocument is stored in _html, which also stops the next
                // call from rebuilding the page.
                _html = CreateHtmlDocument();
            }

            return _html;
        }
    }
}
