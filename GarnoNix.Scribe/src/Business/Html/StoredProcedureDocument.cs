/*
 * Renders the documentation page for one stored procedure as HTML. The constructor records the
 * procedure, its database and server, and the page's file name. GetHtml builds the page only once,
 * adding CSS and body lines section by section: navigation, title, properties, parameters,
 * extended properties and DDL. It then hands them to CreateHtmlDocument and keeps the result in
 * _html for later calls. Names, descriptions and values pass through ScrubHtml before they are
 * written, while DDL lines are written as ColorizeDDL returns them.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic ;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    /// <summary>
    /// Document subclass for a single stored procedure; DocumentType, RootDatabase, RootServer and
    /// URL are all fixed in the constructor.
    /// </summary>
    internal class StoredProcedureDocument : Document
    {
        /// <summary>
        /// Procedure being documented; every section that GetHtml writes reads from it.
        /// </summary>
        StoredProcedure _storedProcedure;

        internal StoredProcedureDocument(StoredProcedure storedProcedure)
        {
            this.DocumentType = DocumentType.StoredProcedure ;
            // The database is taken from the procedure's schema and the server from that database,
            // so the schema must link back to both before this runs.
            this.RootDatabase = storedProcedure.Schema.Database ;
            this.RootServer = this.RootDatabase.Server;
            // Names are joined with dots and no escaping, e.g. database Sales, schema dbo,
            // procedure GetOrders gives index.Sales.dbo.storedprocedure.GetOrders.html.
            this.URL = "index." + this.RootDatabase.Name + "." + storedProcedure.Schema.Name + ".storedprocedure." + storedProcedure.Name + ".html" ;
            _storedProcedure = storedProcedure ;
            }


        /// <summary>
        /// Label for this page: the bare procedure name, without its schema.
        /// </summary>
        internal override string DisplayName
        {
            get
            {
                return _storedProcedure.Name ;
            }
        }

        internal override string GetHtml()
        {
            // _html doubles as a cache: the page is built only while it is the empty string, so
            // later calls return the stored text without adding the CSS and body lines a second
            // time.
            if (_html == "")
            {

                this.AddDdlCssColors();
                // Widths for the column classes named in the colgroup elements of the tables
                // below.
                this.AddCssLine( @"      	.nameColumn {width: 300px; word-wrap: break-word;}");
                this.AddCssLine( @"      	.propertyColumn {width: 300px; word-wrap: break-word;}");
                this.AddCssLine( @"      	.dataTypeColumn { width: 10%; }" ) ;
                this.AddCssLine( @"      	.directionColumn { width: 10%; }" ) ;

                //Local Variables
                bool isEven = true;

                this.AddBodyLine("<div id=\"mainBody\">");

                //Top Navigation Elements
                string navHeader = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + this.RootServer.Name + "</a> . ";
                navHeader +=  "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + ".html") + "\">" + this.ScrubHtml(this.RootDatabase.Name) + "</a> . " ;

                // The schema becomes a link to the schemas page only when that page is being
                // generated; otherwise it is written as plain text.
                if (FilterPreferences.ShowSchemasPage)
                {
                    navHeader += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name +".schemas.html") + "\">" + ScrubHtml(_storedProcedure.Schema.Name) + "</a> . " ;
                }
                else
                {
                    navHeader += _storedProcedure.Schema.Name + " . " ;
                }                
                navHeader += this.ScrubHtml(_storedProcedure.Name) + "</h2>";
                this.AddBodyLine(navHeader);

                //Title
                this.AddBodyLine("<h2 id=\"title\">" + this.ScrubHtml(_storedProcedure.Name) + " (Stored Procedure)</h2>");

                //Properties
                this.AddBodyLine("<h2>");
                // Each collapsible section pairs an image with id img_<name>, a link passing
                // <name> to toggleDiv, and a div with id <name>; the three must stay in step.
                this.AddBodyLine("<img id=\"img_properties\" src=\"" + Document.RootFolderPath + "minus.jpg\"> " );
                this.AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('properties');\">Properties</a>" ) ;
                this.AddBodyLine("</h2>" ) ;
                this.AddBodyLine("<div id=\"properties\">" ) ;
                this.AddBodyLine("<table>" ) ;
                string header = @"<colgroup><col class=""propertyColumn"" /><col class=""valueColumn"" /></colgroup>";
                this.AddBodyLine(header);
                this.AddBodyLine("<tr><th>Property</th><th>Value</th></tr>") ;
                this.AddBodyLine("<tr class=\"evenRow\"><td>Name</td><td>" + this.ScrubHtml(_storedProcedure.Name) + "</td></tr>") ;
                this.AddBodyLine("<tr class=\"oddRow\"><td>Schema</td><td>" + this.ScrubHtml(_storedProcedure.Schema.Name) + "</td></tr>") ;
                this.AddBodyLine("<tr class=\"evenRow\"><td>Creation Date</td><td>" + _storedProcedure.CreateDate.ToString() + "</td></tr>") ;
                // A missing modification date is shown as N/A instead of an empty cell.
                if (_storedProcedure.ModifiedDate == null)
                {
                    this.AddBodyLine("<tr class=\"oddRow\"><td>Last Modified</td><td>N/A</td></tr>") ;

                }
                else
                {
                    this.AddBodyLine("<tr class=\"oddRow\"><td>Last Modified</td><td>" + _storedProcedure.ModifiedDate.ToString() + "</td></tr>") ;
                }
                string descriptionElement = "<tr class=\"evenRow\"><td>Description</td><td>" ;
                // An empty description is written as a non-breaking space so the cell is not left
                // empty.
                descriptionElement += _storedProcedure.Description == "" ? "&nbsp;" : this.ScrubHtml(_storedProcedure.Description) ;
                descriptionElement += "</td></tr>" ;
                this.AddBodyLine(descriptionElement) ;
                this.AddBodyLine("</table>") ;
                this.AddBodyLine("</div>") ;
                
                //Parameters
                this.AddBodyLine("<h2>");
                this.AddBodyLine("<img id=\"img_parameters\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                this.AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('parameters');\">Parameters</a>");
                this.AddBodyLine("</h2>");

                this.AddBodyLine("<div id=\"parameters\">");
                this.AddBodyLine("<table>") ;
                header = @"<colgroup><col class=""nameColumn"" /><col class=""dataTypeColumn"" /><col class=""directionColumn"" /><col class=""descriptionColumn"" /></colgroup>";
                this.AddBodyLine(header);
                this.AddBodyLine("<tr><th>Name</th><th>Data Type</th><th>Direction</th><th>Description</th></tr>");

                //Colorize for each item
                isEven = true;
                // Rows alternate starting with evenRow: parameters 1, 3, 5 get evenRow and 2, 4
                // get oddRow. With no parameters the table holds only its header row.
                foreach (GarnoNix.SqlServer.Parameter param in _storedProcedure.Parameters)
                {
                    StringBuilder newLine = new StringBuilder();
                    if (isEven)
                    {
                        newLine.Append("<tr class=\"evenRow\">");
                    }
                    else
                    {
                        newLine.Append("<tr class=\"oddRow\">");
                    }
                    isEven = !isEven;                    
                    newLine.Append("<td>" + this.ScrubHtml(param.Name) + "</td>");
                    // The formatted type from DisplayParameter is scrubbed like the other text.
                    newLine.Append("<td>" + this.ScrubHtml(DisplayParameter(param)) + "</td>");
                    // Direction depends on IsOutput alone; any parameter not flagged as output is
                    // labelled Input.
                    if (param.IsOutput)
                    {
                        newLine.Append("<td>Output</td>") ;
                    }
                    else
                    {
                        newLine.Append("<td>Input</td>") ;
                    }
                    if (param.Description == "")
                    {
                        newLine.Append("<td>&nbsp;</td></tr>");
                    }
                    else
                    {
                        newLine.Append("<td>" + this.ScrubHtml(param.Description) + "</td></tr>");
                    }
                    this.AddBodyLine(newLine.ToString());
                }
                this.AddBodyLine("</table>");
                this.AddBodyLine("</div>");

                //Extended Properties
                this.AddBodyLine("<h2>");
                this.AddBodyLine("<img id=\"img_extendedProperties\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                this.AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('extendedProperties');\">Extended Properties</a>");
                this.AddBodyLine("</h2>");

                this.AddBodyLine("<div id=\"extendedProperties\">");
                this.AddBodyLine("<table>") ;
                this.AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");//Add headers
                header = @"<colgroup><col class=""nameColumn"" /><col class=""valueColumn"" /></colgroup>";
                this.AddBodyLine(header);
                isEven = true;
                // Same alternation from even, but the other rows get a plain tr with no class.
                foreach (ExtendedProperty ep in _storedProcedure.ExtendedProperties)
                {
                    string newline = isEven ? "<tr class=\"evenRow\">" : "<tr>";
                    isEven = !isEven;
                    newline += "<td>" + ScrubHtml(ep.Name) + "</td><td>" + ScrubHtml(ep.Value) + "</td></tr>";
                    this.AddBodyLine(newline);
                }
                this.AddBodyLine("</table>") ;
                this.AddBodyLine("</div>") ;

                //DDL
                this.AddBodyLine("<h2>");
                this.AddBodyLine("<img id=\"img_ddl\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                this.AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('ddl');\">DDL</a>");
                this.AddBodyLine("</h2>");
                                
                this.AddBodyLine("<div id=\"ddl\">");
                this.AddBodyLine("<table class=\"sqlCode\">");
                isEven = true;
                // ColorizeDDL turns the procedure's DDL tokens into a list of lines, and each line
                // becomes one table row.
                List<string> ddlLines = ColorizeDDL( _storedProcedure.GetDdlTokens()) ;
                foreach (string s in ddlLines )
                {
                    string ddlLine = "";
                    // Blank DDL lines become a non-breaking space so their rows still appear.
                    if (s == "")
                    {
                        ddlLine = "&nbsp;";
                    }
                    else
                    { 
                        // Lines go into the cell as ColorizeDDL returned them, without ScrubHtml.
                        ddlLine = s;
                    }  
                    if (isEven)
                    {
                        this.AddBodyLine("<tr class=\"evenRow\"><td>" + ddlLine + "</td></tr>");
                    }
                    else
                    {
                        this.AddBodyLine("<tr class=\"oddRow\"><td>" + ddlLine + "</td></tr>");
                    }
                    isEven = !isEven;
                }
                this.AddBodyLine("</table>") ;
                this.AddBodyLine("</div>");


                // Closes the mainBody div opened before the navigation header.
                this.AddBodyLine("</div>") ;

                //Finalizze Document
                _html = this.CreateHtmlDocument();


            }
            // On the first call this is the result of CreateHtmlDocument, built from the lines
            // added above.
            return _html;

        }

    }
}
