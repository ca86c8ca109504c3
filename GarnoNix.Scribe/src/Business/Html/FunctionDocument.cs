/*
 * Builds the HTML page for one SQL function. The page has a location bar, then collapsible
 * Properties, Parameters, Extended Properties and DDL sections. The constructor records the
 * function, its database and server, and a file name. For function GetTotal in schema dbo of
 * database Sales the file name is index.Sales.dbo.function.GetTotal.html. GetHtml adds CSS lines,
 * appends body lines one section at a time, then assembles the page once and keeps it in _html for
 * later calls. FilterPreferences.ShowSchemasPage decides whether the schema name in the location
 * bar becomes a link.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    ///	<summary>
    ///	This class documents information about a SQL function.
    ///	</summary>
    internal class FunctionDocument : Document
    {
        /// <summary>
        /// The documented function. Every section of the page reads from it.
        /// </summary>
        Function _function;

        ///	<summary>
        ///	This is the primary constructor that takes a Function object as an input.
        ///	</summary>
        internal FunctionDocument(Function function)
        {
            DocumentType = DocumentType.Function;
            RootDatabase = function.Schema.Database;
            RootServer = RootDatabase.Server;
            URL = "index."  + RootDatabase.Name + "." + function.Schema.Name + ".function." + function.Name + ".html";
            _function = function;
        }

        internal override string DisplayName
        {
            // The function's own name, unlike the fixed label of the default values page.
            get { return _function.Name; }
        }

        ///	<summary>
        /// This builds the main HTML document.
        ///	</summary>
        internal override string GetHtml()
        {
            // Built only while _html equals the empty string. The finished page is then stored and
            // returned by later calls.
            if (_html == "")
            {
                AddDdlCssColors();
                // CSS definitions.
                AddCssLine("      	.propertyColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      	.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      	.dataTypeColumn { width: 10%; }");
                AddCssLine("      	.directionColumn { width: 10%; }");

                // Build the page.
                AddBodyLine("<div id=\"mainBody\">");

                // The flag is reset to true before each table below. That way every section's
                // first row gets the evenRow class, however many rows the section before it had.
                bool evenRow = true;

                ///	Title.
                string location = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
                location += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + "\">" + ScrubHtml(RootDatabase.Name) + "</a> . ";
                // When the schemas page exists, the schema name links to the database-wide schemas
                // page, not to a page for this schema. Otherwise it is plain text.
                if (FilterPreferences.ShowSchemasPage)
                {
                    location += "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + "\">" + ScrubHtml(_function.Schema.Name) + "</a> . ";
                }
                else
                {
                    location += ScrubHtml(_function.Schema.Name) + " . ";
                }
                location += ScrubHtml(_function.Name) + "</h2>";

                AddBodyLine(location);
                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_function.Name) + " (Function)</h2>");

                ///	Properties.
                AddBodyLine("<h2>");
                // Each section repeats this pattern: an image with id img_<name>, a link calling
                // toggleDiv('<name>'), and a div with id <name> that holds the section's table.
                AddBodyLine("<img id=\"img_properties\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('properties');\">Properties</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"properties\">");
                AddBodyLine("<table>");
                string columnList = "<colgroup><col class=\"propertyColumn\" />";
                columnList += "<col class=\"valueColumn\" /></colgroup>";
                AddBodyLine(columnList);
                AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");
                // Property rows use fixed alternating classes, because their count is known. Name
                // is even, Schema odd, Creation Date even, Last Modified odd and Description even.
                AddBodyLine("<tr class=\"evenRow\"><td>Name</td>" +
                    "<td>" + ScrubHtml(_function.Name) + "</td></tr>");
                AddBodyLine("<tr class=\"oddRow\"><td>Schema</td>" +
                    "<td>" + ScrubHtml(_function.Schema.Name) + "</td></tr>");
                AddBodyLine("<tr class=\"evenRow\"><td>Creation Date</td>" +
                    "<td>" + _function.CreateDate.ToString() + "</td></tr>");
                // A null ModifiedDate is shown as N/A instead of an empty cell.
                if (_function.ModifiedDate == null)
                {
                    AddBodyLine("<tr class=\"oddRow\"><td>Last Modified</td>" +
                    "<td>N/A</td></tr>");
                }
                else
                {
                    AddBodyLine("<tr class=\"oddRow\"><td>Last Modified</td>" +
                    "<td>" + _function.ModifiedDate.ToString() + "</td></tr>");
                }
                string description = "<tr class=\"evenRow\"><td>Description</td>" + "<td>";
                // An empty description is written as &nbsp; so the cell is never empty.
                description += _function.Description == "" ? "&nbsp;" : ScrubHtml(_function.Description);
                description += "</td></tr>";
                AddBodyLine(description);
                AddBodyLine("</table>");
                AddBodyLine("</div>");

                ///	Parameters.
                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_parameters\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('parameters');\">Parameters</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"parameters\">");
                AddBodyLine("<table>");
                columnList = "<colgroup><col class=\"nameColumn\" /><col class=\"dataTypeColumn\" />";
                columnList += "<col class=\"directionColumn\" />";
                columnList += "<col class=\"descriptionColumn\" /></colgroup>";
                AddBodyLine(columnList);
                AddBodyLine("<tr><th>Name</th><th>Data Type</th><th>Direction</th><th>Description</th></tr>");
                evenRow = true;
                // Parameters are listed in collection order. A function with no parameters leaves
                // only the header row.
                foreach (Parameter parameter in _function.Parameters)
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
                    line.Append("<td>" + ScrubHtml(parameter.Name) + "</td>");
                    // The data type text comes from DisplayParameter and is passed through
                    // ScrubHtml like the other cells.
                    line.Append("<td>" + ScrubHtml(DisplayParameter(parameter)) + "</td>");
                    // Direction is only ever Input or Output, chosen by IsOutput.
                    if (parameter.IsOutput)
                    {
                        line.Append("<td>Output</td>");
                    }
                    else
                    {
                        line.Append("<td>Input</td>");
                    }
                    // An empty parameter description is written as &nbsp;, the same rule the
                    // Description property row follows.
                    if (parameter.Description == "")
                    {
                        line.Append("<td>&nbsp;</td></tr>");
                    }
                    else
                    {
                        line.Append("<td>" + ScrubHtml(parameter.Description) + "</td></tr>");
                    }
                    AddBodyLine(line.ToString());
                }
                AddBodyLine("</table>");
                AddBodyLine("</div>");

                ///	Extended Properties.
                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_extendedProperties\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('extendedProperties');\">" +
                    "Extended Properties</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"extendedProperties\">");
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"valueColumn\" />" +
                    "</colgroup>");
                AddBodyLine("<tr><th>Parent</th><th>Value</th></tr>");
                evenRow = true;
                foreach (ExtendedProperty extendedProperty in _function.ExtendedProperties)
                {
                    // Each extended property becomes one row, with its Name in the column headed
                    // Parent and its Value beside it.
                    string line = evenRow ? "<tr class=\"evenRow\">" : "<tr class=\"oddRow\">";
                    evenRow = !evenRow;

                    line += "<td>" + ScrubHtml(extendedProperty.Name) + "</td><td>" +
                        ScrubHtml(extendedProperty.Value) + "</td></tr>";
                    AddBodyLine(line);
                }
                AddBodyLine("</table>");
                AddBodyLine("</div>");

                ///	DDL.
                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_ddl\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('ddl');\">DDL</a>");
                AddBodyLine("</h2>");
                AddBodyLine("<div id=\"ddl\">");
                AddBodyLine("<table class=\"sqlCode\">");
                evenRow = true;
                // Each DDL line becomes one table row. An empty line becomes &nbsp; so blank lines
                // in the DDL still take up a row.
                List<String> ddlList = ColorizeDDL(_function.GetDdlTokens());
                // DDL lines are inserted as they are, without ScrubHtml, so any escaping of their
                // text has to happen inside ColorizeDDL.
                foreach (String line in ddlList)
                {
                    string output = line == "" ? "&nbsp;" : line;
                    if (evenRow)
                    {
                        AddBodyLine("<tr class=\"evenRow\"><td>" + output + "</td></tr>");
                    }
                    else
                    {
                        AddBodyLine("<tr class=\"oddRow\"><td>" + output + "</td></tr>");
                    }
                    evenRow = !evenRow;
                }

                AddBodyLine("</table>");
                // Closes the ddl div. The next line closes mainBody, which was opened at the
                // start.
                AddBodyLine("</div>"); /// End DDL division.
                AddBodyLine("</div>");

                // Runs only after every section has been added, so all CSS and body lines above
                // are in place.
                _html = CreateHtmlDocument();
            }
            return _html;
        }
    }
}
