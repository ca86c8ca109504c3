/*
 * Builds an HTML page listing one database's views, grouped under a collapsible heading for each
 * schema. Schemas, and the views within each, are sorted by name, and schemas with no views are
 * skipped. Each row links to the view's own page and shows its creation date and description. The
 * page is built on the first GetHtml call and kept in _html, and JavaScriptString escapes the
 * schema names placed in the inline toggleDiv calls.
 */
#region Namespaces

using System;
using System.Net;
using System.Text;
using System.Linq;

using GarnoNix.SqlServer;

#endregion

namespace GarnoNix.Scribe.Business.Html
{
	/// <summary>Page that displays all the views in the database.</summary>
	/// <seealso cref="GarnoNix.Scribe.Business.Html.Document" />
	internal class ViewsDocument : Document
	{
		private Database _database;

		#region Constructor
		internal ViewsDocument(Database database)
		{
			DocumentType = DocumentType.Views;
			// For a database named Sales the file name is index.Sales.views.html.
			URL = "index." + database.Name + ".views.html";
			RootServer = database.Server;
			RootDatabase = database;

			_database = database;
		}
		#endregion

		#region Overriden Properties
		/// <summary>
		/// Display name that's shown on the browser and
		/// tree-view tabs.
		/// </summary>
		internal override string DisplayName {get{return "Views";}}
		#endregion

		#region Overriden Methods

		/// <summary>
		/// Return the complete html text for the page
		/// </summary>
		internal override string GetHtml()
		{
			// An empty _html means the page is not built yet; later calls return the stored page.
			if(_html == "")
			{
                AddCssLine("      \t.nameColumn {width: 300px; word-wrap: break-word;}");
                AddCssLine("      \t.createdOnColumn { width: 15%; }");
                AddBodyLine("<div id=\"mainBody\">");

				// Top nav
                string line = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + ScrubHtml(RootServer.Name) + "</a> . ";
				line += "<a href=\"" + WebUtility.HtmlEncode("http://index." + _database.Name + ".html") + "\">" + ScrubHtml(_database.Name) + "</a></h2>";

				AddBodyLine(line);
				AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Views</h2>");

                bool evenRow = true;

                IOrderedEnumerable<Schema> lstSchema = _database.Schemas.OrderBy(schema => schema.Name);
                foreach (Schema schema in lstSchema)
				{
                    IOrderedEnumerable<View> lstView = schema.Views.OrderBy(view => view.Name);

                    // A schema without views produces no heading and no table.
                    if (lstView.Count() == 0)
                        continue;

					AddBodyLine("<h2>");
					// Both the image id (img_ plus the schema name) and the section div id below
					// come from the schema name, HTML-encoded for the attribute.
					AddBodyLine("<img id=\"" + WebUtility.HtmlEncode("img_" + schema.Name) + "\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
					// The schema name is escaped with JavaScriptString because it sits in a
					// single-quoted script string inside an attribute.
					AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('" + JavaScriptString(schema.Name) + "');\">" + ScrubHtml(schema.Name) + "</a>");
					AddBodyLine("</h2>");
					AddBodyLine("<div id=\"" + WebUtility.HtmlEncode(schema.Name) + "\">");
					AddBodyLine("<table>");
                    AddBodyLine("<colgroup><col class=\"nameColumn\"><col class=\"createdOnColumn\"><col class=\"descriptionColumn\"></colgroup>");
                    AddBodyLine("<tr><th>Name</th><th>Created On</th><th>Description</th></tr>");

                    // Striping restarts so each schema's table begins with an evenRow row.
                    evenRow = true;
                    foreach (View view in lstView)
					{
						StringBuilder rowLine = new StringBuilder();

						if(evenRow)
						{
							rowLine.Append("<tr class=\"evenRow\">");
						}
						else
						{
							rowLine.Append("<tr class=\"oddRow\">");
						}
						evenRow = !evenRow;

						string columnLine = "<td>";
						columnLine += "<a href=\"" + WebUtility.HtmlEncode("http://index." + RootDatabase.Name + "." + view.Schema.Name + ".view." + view.Name + ".html") + "\">" + ScrubHtml(view.Name) + "</a>";
						columnLine += "</td>";

						rowLine.Append(columnLine);
						rowLine.Append("<td>" + view.CreateDate.ToString() + "</td>");

						// An empty description gets a non-breaking space so the cell still has
						// content.
						if(view.Description == "")
						{
							rowLine.Append("<td>&nbsp;</td></tr>");
						}
						else
						{
							rowLine.Append("<td>" + ScrubHtml(view.Description) + "</td></tr>");
						}

						AddBodyLine(rowLine.ToString());
					}

					AddBodyLine("</table>");
					AddBodyLine("</div>");
				}

                AddBodyLine("</div>");
                _html = CreateHtmlDocument();
			}

			return _html;
		}

		private static string JavaScriptString(string value)
		{
			StringBuilder result = new StringBuilder();
			foreach (char c in value ?? "")
			{
				if (c < 128 && char.IsLetterOrDigit(c))
					result.Append(c);
				else
					result.Append("\\u").Append(((int)c).ToString("x4"));
			}
			return result.ToString();
		}
		#endregion
	}
}
