/*
 * Renders a database's schemas as one striped HTML table with name, owner and description columns.
 * The constructor fills the base Document fields (RootDatabase, RootServer, URL) that GetHtml
 * reads for the top navigation. GetHtml queues style rules with AddCssLine and markup with
 * AddBodyLine, then CreateHtmlDocument joins them into a single page stored in _html.
 */
using System.Linq;
using System.Net;
using System.Text;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    /// <summary>
    /// Builds the page listing a database's schemas with owner and description.
    /// </summary>
    internal class SchemasDocument : Document
    {
        #region Private Fields

        /// <summary>
        /// Holds the same Database as RootDatabase; GetHtml reads the database name and the schema
        /// list from this field.
        /// </summary>
        private Database _database;

        #endregion Private Fields

        #region Internal Constructors

        internal SchemasDocument(Database database)
        {
            DocumentType = DocumentType.Schemas;
            RootDatabase = database;
            RootServer = RootDatabase.Server;
            // The page name embeds the database name; for a database named Sales this gives
            // index.Sales.schemas.html.
            URL = "index." + database.Name + ".schemas.html";
            _database = database;
        }

        #endregion Internal Constructors

        #region Internal Properties

        internal override string DisplayName
        {
            get
            {
                return "Schemas";
            }
        }

        #endregion Internal Properties

        #region Internal Methods

        internal override string GetHtml()
        {
            // The HTML is generated once and cached in _html; later calls reuse it.
            if (_html == "")
            {
                AddCssLine("      \t.propertyColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      \t.valueColumn { width: 20%; }");
                bool even = true;
                AddBodyLine("<div id=\"mainBody\">");
                // Link text goes through ScrubHtml, while href parts use WebUtility.HtmlEncode;
                // the second link targets the database page, such as index.Sales.html.
                var topNav = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + ScrubHtml(RootServer.Name) + "</a> . ";
                topNav = topNav + "<a href=\"http://index." + WebUtility.HtmlEncode(_database.Name) + ".html\">" + ScrubHtml(_database.Name) + "</a></h2>";
                AddBodyLine(topNav);
                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Schemas</h2>");
                AddBodyLine("<table>");
                AddBodyLine("<tr><th>Name</th><th>Owner</th><th>Description</th></tr>");
                AddBodyLine("<colgroup><col class=\"propertyColumn\"><col class=\"valueColumn\"><col class=\"descriptionColumn\"></colgroup>");
                // Rows are ordered by schema name, and stripes alternate from the first row.
                var schemas = from schema in _database.Schemas orderby schema.Name ascending select schema;
                even = true;
                foreach (Schema schema in schemas)
                {
                    var sb = new StringBuilder();
                    // The row class flips once per schema, so three schemas get evenRow, oddRow,
                    // evenRow in name order.
                    if (even)
                    {
                        sb.Append("<tr class=\"evenRow\">");
                    }
                    else
                    {
                        sb.Append("<tr class=\"oddRow\">");
                    }
                    even = !even;
                    sb.Append("<td>" + ScrubHtml(schema.Name) + "</td>");
                    // With no owner set, the Owner cell shows the schema's own name.
                    if (schema.Owner == null)
                    {
                        sb.Append("<td>" + ScrubHtml(schema.Name) + "</td>");
                    }
                    else
                    {
                        sb.Append("<td>" + ScrubHtml(schema.Owner.Name) + "</td>");
                    }
                    // An empty description becomes a non-breaking space so the cell still has
                    // content.
                    if (schema.Description == "")
                    {
                        sb.Append("<td>&nbsp;</td>");
                    }
                    else
                    {
                        sb.Append("<td>" + ScrubHtml(schema.Description) + "</td>");
                    }
                    sb.Append("</tr>");
                    AddBodyLine(sb.ToString());
                }
                AddBodyLine("</table>");
                AddBodyLine("</div>");
                // Runs after the last AddBodyLine, so the closing table and div tags are part of
                // the joined page.
                _html = CreateHtmlDocument();
            }
            return _html;
        }

        #endregion Internal Methods
    }
}
