/*
 * Builds and caches a page that lists parameter names from the database's stored procedures and
 * functions, with one row per distinct name and the routines that use it. GetHtml collects
 * parameters from every schema, merges the two sources and sorts them by name. It then walks the
 * sorted array, opening a row when the name changes and closing it when the next name differs.
 * Each use is shown as schema.routine, and it is a link only when FilterPreferences enables that
 * kind of page. The finished page is stored in _html and reused.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    internal class ParametersDocument : Document
    {
        #region Private Fields

        private Database _database;

        #endregion Private Fields

        #region Internal Constructors

        internal ParametersDocument(Database database)
        {
            DocumentType = DocumentType.Parameters;
            RootDatabase = database;
            RootServer = RootDatabase.Server;
            // For database Sales the URL is index.Sales.parameters.html.
            URL = "index." + database.Name + ".parameters.html";
            _database = database;
        }

        #endregion Internal Constructors

        #region Internal Properties

        internal override string DisplayName
        {
            get
            {
                return "Parameters";
            }
        }

        #endregion Internal Properties

        #region Internal Methods

        internal override string GetHtml()
        {
            // The page is built only while _html is empty; later calls return the stored string.
            if (_html == "")
            {
                AddCssLine("      \t.nameColumn {width: 300px; word-wrap: break-word;}");
                AddBodyLine("<div id=\"mainBody\">");
                var topNav = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + ScrubHtml(RootServer.Name) + "</a> . ";
                topNav = topNav + "<a href=\"http://index." + WebUtility.HtmlEncode(_database.Name) + ".html\">" + ScrubHtml(_database.Name) + "</a></h2>";
                AddBodyLine(topNav);
                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Parameters</h2>");
                // Flattens schemas, then stored procedures, then parameters into one sequence; the
                // next query does the same for functions.
                var sprocParameters = from schema in _database.Schemas
                                      from storedProcedure in schema.StoredProcedures
                                      from parameter in storedProcedure.Parameters
                                      select new { schema, storedProcedure, parameter };
                var functionParameters = from schema in _database.Schemas
                                         from function in schema.Functions
                                         from parameter in function.Parameters
                                         select new { schema, function, parameter };
                // Union yields stored procedure parameters before function parameters and drops
                // items that the default equality comparer treats as equal. OrderBy is stable, so
                // within one name the procedures still come first.
                var allParameters = sprocParameters.Select(e => e.parameter)
                                        .Union(functionParameters.Select(e => e.parameter))
                                        .OrderBy(parameter => parameter.Name);
                // The sequence becomes an array so that the loop can compare each entry with its
                // neighbours at i - 1 and i + 1.
                var parameterSorted = allParameters.ToArray();
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"usedByColumn\" /></colgroup>");
                AddBodyLine("<tr><th>Name</th><th>Used By</th></tr>");
                bool even = true;
                StringBuilder currentParameterUsedByBuilder = new StringBuilder();
                // For example, the sorted entries @id (procedure dbo.A), @id (function dbo.F) and
                // @name (procedure dbo.A) produce the rows "@id | dbo.A, dbo.F" and "@name |
                // dbo.A".
                for (var i = 0; i < parameterSorted.Length; i++)
                {
                    // A new name opens a row and writes its name cell, and the shading alternates
                    // once per row, not once per parameter.
                    if (i == 0 || parameterSorted[i].Name != parameterSorted[i - 1].Name)
                    {
                        if (even)
                        {
                            currentParameterUsedByBuilder.Append("<tr class=\"evenRow\">");
                        }
                        else
                        {
                            currentParameterUsedByBuilder.Append("<tr class=\"oddRow\">");
                        }
                        even = !even;
                        // A parameter with an empty name is shown as Return Value.
                        if (parameterSorted[i].Name == "")
                        {
                            currentParameterUsedByBuilder.Append("<td>Return Value</td><td>");
                        }
                        else
                        {
                            currentParameterUsedByBuilder.Append("<td>" + ScrubHtml(parameterSorted[i].Name) + "</td><td>");
                        }
                    }
                    // A parameter whose StoredProcedure is null is handled as a function parameter
                    // through its Function property.
                    if (parameterSorted[i].StoredProcedure != null)
                    {
                        // A stored procedure gets a link only when its pages are enabled;
                        // otherwise it is shown as plain schema.name text.
                        if (FilterPreferences.ShowStoredProceduresPage)
                        {
                            var parameterLink = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + "." + WebUtility.HtmlEncode(parameterSorted[i].StoredProcedure.Schema.Name) + ".storedprocedure." + WebUtility.HtmlEncode(parameterSorted[i].StoredProcedure.Name) + ".html\">" + ScrubHtml(parameterSorted[i].StoredProcedure.Schema.Name) + "." + ScrubHtml(parameterSorted[i].StoredProcedure.Name) + "</a>, ";
                            currentParameterUsedByBuilder.Append(parameterLink);
                        }
                        else
                        {
                            var parameterLink = ScrubHtml(parameterSorted[i].StoredProcedure.Schema.Name) + "." + ScrubHtml(parameterSorted[i].StoredProcedure.Name) + ", ";
                            currentParameterUsedByBuilder.Append(parameterLink);
                        }
                    }
                    else
                    {
                        // Functions follow the same rule, using the ShowFunctionsPage setting and
                        // the .function. link pattern.
                        if (FilterPreferences.ShowFunctionsPage)
                        {
                            var parameterLink = "<a href=\"http://index." + WebUtility.HtmlEncode(RootDatabase.Name) + "." + WebUtility.HtmlEncode(parameterSorted[i].Function.Schema.Name) + ".function." + WebUtility.HtmlEncode(parameterSorted[i].Function.Name) + ".html\">" + ScrubHtml(parameterSorted[i].Function.Schema.Name) + "." + ScrubHtml(parameterSorted[i].Function.Name) + "</a>, ";
                            currentParameterUsedByBuilder.Append(parameterLink);
                        }
                        else
                        {
                            var parameterLink = ScrubHtml(parameterSorted[i].Function.Schema.Name) + "." + ScrubHtml(parameterSorted[i].Function.Name) + ", ";
                            currentParameterUsedByBuilder.Append(parameterLink);
                        }
                    }
                    // This check mirrors the opening test above, so each row that is opened is
                    // closed once, either at the end of the array or before a different name.
                    if (i == parameterSorted.Length - 1 || parameterSorted[i].Name != parameterSorted[i + 1].Name)
                    {
                        var currentParameterUsedByRow = currentParameterUsedByBuilder.ToString();
                        // Removes the trailing ", " left after the last routine in the row.
                        currentParameterUsedByRow = currentParameterUsedByRow.TrimEnd(", ".ToCharArray());
                        AddBodyLine(currentParameterUsedByRow + "</td></tr>");
                        // A new builder lets the next row start empty.
                        currentParameterUsedByBuilder = new StringBuilder();
                    }
                }
                AddBodyLine("</table>");
                // This closes the mainBody div that was opened before the navigation.
                AddBodyLine("</div>");
                _html = CreateHtmlDocument();
            }
            return _html;
        }

        #endregion Internal Methods
    }
}
