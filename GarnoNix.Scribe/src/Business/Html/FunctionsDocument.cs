/*
 * Builds and caches the HTML page that lists a database's functions, with one collapsible table
 * per schema. The constructor records the database and its server and sets the page's relative
 * URL. GetHtml adds CSS and body lines through the base Document helpers, then passes them to
 * CreateHtmlDocument and keeps the result in _html. Schemas and functions appear in ascending name
 * order, and a schema with no functions gets no heading or table. Database text goes through
 * ScrubHtml for display and through WebUtility.HtmlEncode inside attributes and link targets.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    internal class FunctionsDocument : Document
    {
        #region Private Fields

        private Database _database;

        #endregion Private Fields

        #region Internal Constructors

        internal FunctionsDocument(Database database)
        {
            DocumentType = DocumentType.Functions;
            RootDatabase = database;
            RootServer = RootDatabase.Server;
            // The raw database name is embedded, so database Sales gives
            // index.Sales.functions.html.
            URL = "index." + database.Name + ".functions.html";
            _database = database;
        }

        #endregion Internal Constructors

        #region Internal Properties

        internal override string DisplayName
        {
            get
            {
                return "Functions";
            }
        }

        #endregion Internal Properties

        #region Internal Methods

        internal override string GetHtml()
        {
            // The page is built only while _html is still empty; later calls return the stored
            // string, so each instance adds its CSS and body lines once.
            if (_html == "")
            {
                AddCssLine("      \t.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("       .parameterColumn { width: 200px; word-wrap: break-word;}");
                AddCssLine("      \t.typeColumn { width: 15%; }");
                AddCssLine("      \t.createdOnColumn { width: 15%; }");
                AddBodyLine("<div id=\"mainBody\">");
                var topNav = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + ScrubHtml(RootServer.Name) + "</a> . ";
                topNav = topNav + "<a href=\"http://index." + WebUtility.HtmlEncode(_database.Name) + ".html\">" + ScrubHtml(_database.Name) + "</a></h2>";
                AddBodyLine(topNav);
                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Functions</h2>");
                // Shading state is shared by the whole loop but is reset below for each schema
                // table.
                bool even = true;
                var schemas = from schema in _database.Schemas orderby schema.Name ascending select schema;
                foreach (Schema schema in schemas)
                {
                    var functions = from func in schema.Functions orderby func.Name ascending select func;
                    // Count() runs the query; a schema with no functions is skipped, so no empty
                    // heading or table is written.
                    if (functions.Count() != 0)
                    {
                        AddBodyLine("<h2>");
                        // The img id is img_ plus the encoded schema name, and the same encoded
                        // name becomes the div id below, which ties the icon and the section
                        // together.
                        AddBodyLine("<img id=\"img_" + WebUtility.HtmlEncode(schema.Name) + "\" src=\"" + RootFolderPath + "minus.jpg\"> ");
                        // JavaScript escaping runs first and HTML encoding second, because the
                        // browser decodes the attribute before the script reads it. For example,
                        // O'Brien becomes O\'Brien and then O\&#39;Brien.
                        AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('" + WebUtility.HtmlEncode(EscapeJsString(schema.Name)) + "');\">" + ScrubHtml(schema.Name) + "</a>");
                        AddBodyLine("</h2>");
                        AddBodyLine("<div id=\"" + WebUtility.HtmlEncode(schema.Name) + "\">");
                        AddBodyLine("<table>");
                        // Five col elements match the five header cells; the first four get their
                        // widths from the CSS rules added above, and descriptionColumn has no rule
                        // here.
                        var headerRow = "<colgroup><col class=\"nameColumn\" /><col class=\"parameterColumn\" /><col class=\"typeColumn\" /><col class=\"createdOnColumn\" /><col class=\"descriptionColumn\" /></colgroup>";
                        AddBodyLine(headerRow);
                        AddBodyLine("<tr><th>Name</th><th>Parameters</th><th>Type</th><th>Created On</th><th>Description</th></tr>");
                        // Each schema table starts with evenRow, so a schema with three functions
                        // gets even, odd and even rows, whatever came before it.
                        even = true;
                        foreach (Function function in functions)
                        {
                            StringBuilder sb = new StringBuilder();
                            if (even)
                            {
                                sb.Append("<tr class=\"evenRow\">");
                            }
                            else
                            {
                                sb.Append("<tr class=\"oddRow\">");
                            }
                            even = !even;
                            var sprocRow = "<td class=\"name\">";
                            // Each function links to its own page; for database Sales, schema dbo
                            // and function GetTotal, the target ends in
                            // index.Sales.dbo.function.GetTotal.html.
                            sprocRow += "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + "." + WebUtility.HtmlEncode(function.Schema.Name) + ".function." + WebUtility.HtmlEncode(function.Name) + ".html\">" + ScrubHtml(function.Name) + "</a>";
                            sb.Append(sprocRow);
                            // Only input parameters are listed, and they appear in their declared
                            // Order rather than by name.
                            var functionParameters = from param in function.Parameters
                                                     where param.IsOutput == false
                                                     orderby param.Order ascending
                                                     select param;
                            // A function with no input parameters shows None instead of an empty
                            // cell.
                            if (functionParameters.Count() == 0)
                            {
                                sprocRow = "<td>None</td>";
                            }
                            else
                            {
                                sprocRow = "<td>";
                                foreach (Parameter parameter in functionParameters)
                                {
                                    sprocRow += ScrubHtml(parameter.Name) + ", ";
                                }
                                // Names are joined with ", " and the trailing separator is
                                // trimmed, so @a and @b give "@a, @b".
                                sprocRow = sprocRow.TrimEnd(" ,".ToCharArray());
                                sprocRow += "</td>";
                            }
                            sb.Append(sprocRow);
                            sb.Append("<td>" + ScrubHtml(function.FunctionType.ToString()) + "</td>");
                            sb.Append("<td>" + ScrubHtml(function.CreateDate.ToString()) + "</td>");
                            // An empty description gets &nbsp; so that the cell still has content.
                            if (function.Description == "")
                            {
                                sb.Append("<td>&nbsp;</td></tr>");
                            }
                            else
                            {
                                sb.Append("<td>" + ScrubHtml(function.Description) + "</td></tr>");
                            }
                            AddBodyLine(sb.ToString());
                        }
                        AddBodyLine("</table>");
                        AddBodyLine("</div>");
                    }
                }
                // This closes the mainBody div that was opened before the navigation.
                AddBodyLine("</div>");
                _html = CreateHtmlDocument();
            }
            return _html;
        }

        /// <summary>
        /// Backslashes are doubled first, so the backslashes added later for quotes and line breaks
        /// are not doubled again; a\b'c becomes a\\b\'c.
        /// </summary>
        private static string EscapeJsString(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        #endregion Internal Methods
    }
}
