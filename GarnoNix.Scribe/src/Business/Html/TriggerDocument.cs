/*
 * Builds the HTML documentation page for one SQL Server trigger, whose parent may be a database, a
 * table or a view. The constructor uses whichever parent is set to pick the root database, the
 * server and the page's file name. GetHtml walks the same three cases to build a breadcrumb line,
 * then writes the properties, extended properties and colorized DDL sections through the base
 * Document's CSS and body helpers. The finished page is cached in _html, so the body is built only
 * while _html is still empty.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    internal class TriggerDocument : Document
    {
        /// <summary>
        /// Trigger that supplies every value on the page; it is assigned once, at the end of the
        /// constructor.
        /// </summary>
        GarnoNix.SqlServer.Trigger _trigger;

        /// <summary>
        /// The parents are checked in the order database, table, view, and the first non-null one
        /// wins. If none is set, RootDatabase, RootServer and URL keep whatever the base class gave
        /// them. Example: trigger "trg" on table dbo.Orders in database Sales gets URL
        /// "index.Sales.dbo.Orders.trigger.trg.html".
        /// </summary>
        internal TriggerDocument(GarnoNix.SqlServer.Trigger trigger)
        {
            DocumentType = DocumentType.Trigger;

            if (trigger.Database != null)
            {
                RootDatabase = trigger.Database;
                RootServer = RootDatabase.Server;
                // A database-level trigger has no schema or object segment, so trigger "trg" in
                // Sales becomes "index.Sales.trigger.trg.html".
                URL = "index." + RootDatabase.Name + ".trigger." + trigger.Name + ".html";
            }
            else if (trigger.Table != null)
            {
                RootDatabase = trigger.Table.Schema.Database;
                RootServer = RootDatabase.Server;
                URL = "index." + RootDatabase.Name + "." + trigger.Table.Schema.Name + "." + trigger.Table.Name + ".trigger." + trigger.Name + ".html";
            }
            else if (trigger.View != null)
            {
                RootDatabase = trigger.View.Schema.Database;
                RootServer = RootDatabase.Server;
                URL = "index." + RootDatabase.Name + "." + trigger.View.Schema.Name + "." + trigger.View.Name + ".trigger." + trigger.Name + ".html";
            }

            _trigger = trigger;
        }

        internal override string DisplayName
        {
            get
            {
                return _trigger.Name;
            }
        }

        /// <summary>
        /// The page is built only on the first call, while _html is still empty; later calls return
        /// the cached string. CSS lines are added first, then body lines, and CreateHtmlDocument
        /// joins them at the end.
        /// </summary>
        internal override string GetHtml()
        {
            if (_html == "")
            {
                AddDdlCssColors();

                //      Add Custom styling
                AddCssLine("      \t.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      \t.propertyColumn {width: 300px; word-wrap: break-word;}");

                AddBodyLine("<div id=\"mainBody\">");

                // Reset to true before the extended-properties and DDL tables. The properties
                // table does not use it; its row classes are fixed.
                bool oddRow = true;
                string row;

                if (_trigger.Database != null)
                {
                    // The breadcrumb starts with a link to index.html labelled with the server
                    // name, followed by the database. Names placed in link targets are
                    // HTML-encoded, while the visible text passes through ScrubHtml.
                    row = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
                    row += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + "\">" + ScrubHtml(RootDatabase.Name) + "</a> . " + ScrubHtml(_trigger.Name) + "</h2>";

                    AddBodyLine(row);
                }
                else if (_trigger.Table != null)
                {
                    row = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
                    row += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + "\">" + ScrubHtml(RootDatabase.Name) + "</a> . ";

                    // When ShowSchemasPage is false, the schema name appears as plain text instead
                    // of a link to the schemas page.
                    if (FilterPreferences.ShowSchemasPage)
                        row += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + "\">" + ScrubHtml(_trigger.Table.Schema.Name) + "</a> . ";
                    else
                        row += ScrubHtml(_trigger.Table.Schema.Name) + " . ";

                    // The table link follows the pattern "index.<db>.<schema>.table.<table>.html".
                    // When ShowTablesPage is false, the table name appears unlinked.
                    if (FilterPreferences.ShowTablesPage)
                        row += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + _trigger.Table.Schema.Name + ".table." + _trigger.Table.Name + ".html") + "\">" + ScrubHtml(_trigger.Table.Name) + "</a> . ";
                    else
                        row += ScrubHtml(_trigger.Table.Name) + " . ";

                    row += ScrubHtml(_trigger.Name) + "</h2>";

                    AddBodyLine(row);
                }
                else if (_trigger.View != null)
                {
                    row = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
                    row += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + "\">" + ScrubHtml(RootDatabase.Name) + "</a> . ";

                    if (FilterPreferences.ShowSchemasPage)
                        row += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + "\">" + ScrubHtml(_trigger.View.Schema.Name) + "</a> . ";
                    else
                        row += ScrubHtml(_trigger.View.Schema.Name) + " . ";

                    // The view link follows the pattern "index.<db>.<schema>.view.<view>.html". It
                    // depends on ShowViewsPage.
                    if (FilterPreferences.ShowViewsPage)
                        row += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + _trigger.View.Schema.Name + ".view." + _trigger.View.Name + ".html") + "\">" + ScrubHtml(_trigger.View.Name) + "</a> . ";
                    else
                        row += ScrubHtml(_trigger.View.Name) + " . ";

                    row += ScrubHtml(_trigger.Name) + "</h2>";

                    AddBodyLine(row);
                }

                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_trigger.Name) + " (Trigger)</h2>");

                // properties
                AddBodyLine("<h2>");
                // Each collapsible section pairs an image with id "img_" plus the div id and a
                // link that passes that div id to toggleDiv.
                AddBodyLine("<img id=\"img_properties\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('properties');\">Properties</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"properties\">");
                AddBodyLine("<table>");

                row = "<colgroup><col class=\"propertyColumn\" /><col class=\"valueColumn\" /></colgroup>";

                AddBodyLine(row);

                AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");
                // Rows alternate fixed evenRow and oddRow classes, starting with evenRow for Name.
                AddBodyLine("<tr class=\"evenRow\"><td>Name</td><td>" + ScrubHtml(_trigger.Name) + "</td></tr>");
                AddBodyLine("<tr class=\"oddRow\"><td>Insert</td><td>" + _trigger.IsInsert.ToString() + "</td></tr>");
                AddBodyLine("<tr class=\"evenRow\"><td>Update</td><td>" + _trigger.IsUpdate.ToString() + "</td></tr>");
                AddBodyLine("<tr class=\"oddRow\"><td>Delete</td><td>" + _trigger.IsDelete.ToString() + "</td></tr>");
                AddBodyLine("<tr class=\"evenRow\"><td>Instead</td><td>" + _trigger.IsInsteadOfTrigger.ToString() + "</td></tr>");
                AddBodyLine("<tr class=\"oddRow\"><td>Is System Object</td><td>" + _trigger.IsMicrosoftShipped.ToString() + "</td></tr>");
                // The flag is inverted, so a trigger with IsDisabled false shows "True".
                row = "<tr class=\"evenRow\"><td>Is Enabled</td><td>";
                row += !_trigger.IsDisabled ? "True" : "False";
                row += "</td></tr>";
                AddBodyLine(row);
                AddBodyLine("<tr class=\"oddRow\"><td>Creation Date</td><td>" + _trigger.CreateDate.ToString() + "</td></tr>");
                row = "<tr class=\"evenRow\"><td>Description</td><td>";
                // An empty description renders as &nbsp; so the cell still has content.
                row += _trigger.Description == "" ? "&nbsp;" : ScrubHtml(_trigger.Description);
                row += "</td></tr>";
                AddBodyLine(row);
                AddBodyLine("</table>");
                AddBodyLine("</div>");

                // extended properties
                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_extendedProperties\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('extendedProperties');\">Extended Properties</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"extendedProperties\">");
                AddBodyLine("<table>");    
                AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"valueColumn\" /></colgroup>");
                AddBodyLine("<tr><th>Parent</th><th>Value</th></tr>");

                // Extended property rows alternate between evenRow and no class. Example: three
                // properties give evenRow, plain, evenRow.
                oddRow = true;

                foreach (ExtendedProperty ep in _trigger.ExtendedProperties)
                {
                    row = oddRow ? "<tr class=\"evenRow\">" : "<tr>";
                    oddRow = !oddRow;
                    // Both the property name and its value pass through ScrubHtml before
                    // insertion.
                    row += "<td>" + ScrubHtml(ep.Name) + "</td><td>" + ScrubHtml(ep.Value) + "</td></tr>";

                    AddBodyLine(row);
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                // DDL
                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_ddl\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('ddl');\">DDL</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"ddl\">");
                AddBodyLine("<table class=\"sqlCode\">");

                oddRow = true;

                // ColorizeDDL turns the trigger's DDL tokens into one string per output line. The
                // rows are inserted below without further escaping.
                List<string> ddlRows = ColorizeDDL(_trigger.GetDdlTokens());

                foreach (string r in ddlRows)
                {
                    // An empty line becomes &nbsp; so blank lines in the DDL keep a visible row.
                    // Rows alternate evenRow and oddRow, starting with evenRow.
                    string dr = r == "" ? "&nbsp;" : r;

                    if (oddRow)
                        AddBodyLine("<tr class=\"evenRow\"><td>" + dr + "</td></tr>");
                    else
                        AddBodyLine("<tr class=\"oddRow\"><td>" + dr + "</td></tr>");

                    oddRow = !oddRow;
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");

                // Closes the mainBody div opened before the breadcrumb.
                AddBodyLine("</div>"); // mainBody

                // Assembles the collected CSS and body into the full page and caches it for later
                // calls.
                _html = CreateHtmlDocument();
            }

            return _html;
        }
    }
}
