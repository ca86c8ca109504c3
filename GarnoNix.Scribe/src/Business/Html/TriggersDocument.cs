using System.Linq;
using System.Net;
using System.Text;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
	/// <summary>
	/// Builds the triggers index page for one database, with database, table and view trigger
	/// sections.
	/// </summary>
	internal class TriggersDocument : Document
	{
		private Database _database;

		internal TriggersDocument(Database database)
		{
			DocumentType = DocumentType.Triggers;
			RootDatabase = database;
			RootServer = RootDatabase.Server;
			// For a database named Sales the file is index.Sales.triggers.html.
			URL = "index." + RootDatabase.Name + ".triggers.html";
			_database = database;
		}

		internal override string DisplayName
		{
			get { return "Triggers"; }
		}

		internal override string GetHtml()
		{
			// The page is built only on the first call and cached in _html. Later calls return the
			// same string, so changes to the database after that are not reflected.
			if (this._html == "")
			{
				// These widths apply through the col classes in each table's colgroup.
				this.AddCssLine("      \t.nameColumn {width: 300px; word-wrap: break-word;}");
				this.AddCssLine("      \t.parentColumn {width: 15%;}");
				this.AddBodyLine("<div id=\"mainBody\">");
                string navheader = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">"
                   + this.ScrubHtml(this.RootServer.Name) + "</a> . ";

                navheader += "<a href=\"http://" + WebUtility.HtmlEncode("index." + _database.Name + ".html") + "\">" + this.ScrubHtml(_database.Name) + "</a></h2>";

                AddBodyLine(navheader);
				this.AddBodyLine("<h2 id=\"title\">" + this.ScrubHtml(_database.Name) + " Triggers</h2>");
				// The query is deferred and runs when the loop below enumerates it.
				var orderedTriggers = from trigger in this._database.Triggers
									  orderby trigger.Name
									  select trigger;

				#region Database Triggers

				AddBodyLine("<h2>");
				AddBodyLine("<img id=\"img_databaseTriggers\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
				// The id passed to toggleDiv must match the div id below and the "img_" image id
				// above. Rename all three together.
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('databaseTriggers');\">Database Triggers</a>");
				AddBodyLine("</h2>");
				this.AddBodyLine("<div id=\"databaseTriggers\">");
				this.AddBodyLine("<table>");
	
				string colgroup = "<colgroup><col class=\"nameColumn\" /><col class=\"descriptionColumn\" /></colgroup>";
				this.AddBodyLine(colgroup);
                this.AddBodyLine("<tr><th>Name</th><th>Description</th></tr>");
				// Each table restarts the striping, so its first data row is always styled
				// evenRow.
				bool evenRow = true;
				StringBuilder bodyLine = null;
				foreach (Trigger trigger in orderedTriggers)
				{
					bodyLine = new StringBuilder();
					//add alternating row style
					if (evenRow)
					{
						bodyLine.Append("<tr class=\"evenRow\">");
					}
					else
					{
						bodyLine.Append("<tr class=\"oddRow\">");
					}
					evenRow = !evenRow;

                    string line = "<td class=\"name\">";
                    // The href must match the file name the trigger page is written under:
                    // index.<database>.trigger.<trigger>.html. The whole name is HTML-encoded
                    // here, while the link text goes through ScrubHtml.
                    line += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + ".trigger." + trigger.Name + ".html") + "\">" + this.ScrubHtml(trigger.Name) + "</a>";
					line += "</td>";
					bodyLine.Append(line);


					// An empty description gets &nbsp; so the cell is not left empty.
					if (trigger.Description == "")
					{
						bodyLine.Append("<td>&nbsp;</td></tr>");
					}
					else
					{
						bodyLine.Append("<td>" + this.ScrubHtml(trigger.Description) + "</td></tr>");
					}
					AddBodyLine(bodyLine.ToString());
				}
				this.AddBodyLine("</table>");
				AddBodyLine("</div>"); 

				#endregion
				#region TableTriggers

				// Triggers from every schema and table are merged and then sorted by name only.
				// OrderBy is stable, so triggers with the same name in different schemas keep
				// their schema and table enumeration order.
				var tableTriggers = from schema in _database.Schemas
									from table in schema.Tables
									from trigger in table.Triggers
									orderby trigger.Name
									select trigger;

				AddBodyLine("<h2>");
				AddBodyLine("<img id=\"img_tableTriggers\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('tableTriggers');\">Table Triggers</a>");
				AddBodyLine("</h2>");
				this.AddBodyLine("<div id=\"tableTriggers\">");
				this.AddBodyLine("<table>");
				
				this.AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"parentColumn\" /><col class=\"descriptionColumn\" /></colgroup>");
                this.AddBodyLine("<tr><th>Name</th><th>Table</th><th>Description</th></tr>");

				evenRow = true;
				bodyLine = null;
				foreach (Trigger trigger in tableTriggers)
				{
					bodyLine = new StringBuilder();
					//add alternating row style
					if (evenRow)
					{
						bodyLine.Append("<tr class=\"evenRow\">");
					}
					else
					{
						bodyLine.Append("<tr class=\"oddRow\">");
					}
					evenRow = !evenRow;

                    string newLine = "<td>";
                    // For database Sales, schema dbo, table Orders and trigger trgAudit this gives
                    // index.Sales.dbo.Orders.trigger.trgAudit.html.
                    newLine += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + trigger.Table.Schema.Name + "." + trigger.Table.Name + ".trigger." + trigger.Name + ".html") + "\">" + this.ScrubHtml(trigger.Name) + "</a>";
                    newLine += "</td>";
                    bodyLine.Append(newLine);


					newLine = "<td>";
					//check if its neccessary to create link to table page
					if (GarnoNix.Scribe.Business.FilterPreferences.ShowTablesPage)
					{
                        newLine += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + trigger.Table.Schema.Name + ".table." + trigger.Table.Name + ".html") + "\">" + this.ScrubHtml(trigger.Table.Schema.Name) + "." + this.ScrubHtml(trigger.Table.Name) + "</a>";
					}
					else
					{
                        newLine += this.ScrubHtml(trigger.Table.Schema.Name) + "." + this.ScrubHtml(trigger.Table.Name);
					}
					newLine += "</td>";
					bodyLine.Append(newLine);

					if (trigger.Description == "")
					{
						bodyLine.Append("<td>&nbsp;</td></tr>");
					}
					else
					{
						bodyLine.Append("<td>" + this.ScrubHtml(trigger.Description) + "</td></tr>");
					}
					AddBodyLine(bodyLine.ToString());
				}
				this.AddBodyLine("</table>");
				this.AddBodyLine("</div>");
				#endregion
				#region ViewTriggers
				var viewTriggers = from schema in _database.Schemas
								   from view in schema.Views
								   from trigger in view.Triggers
                                   orderby trigger.Name
								   select trigger;

				AddBodyLine("<h2>");
				AddBodyLine("<img id=\"img_viewTriggers\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('viewTriggers');\">View Triggers</a>");
				AddBodyLine("</h2>");
				this.AddBodyLine("<div id=\"viewTriggers\">");
				this.AddBodyLine("<table>");
				
				this.AddBodyLine("<colgroup><col class=\"nameColumn\" /><col class=\"parentColumn\" /><col class=\"descriptionColumn\" /></colgroup>");
                this.AddBodyLine("<tr><th>Name</th><th>View</th><th>Description</th></tr>");

				evenRow = true;
				bodyLine = null;
				foreach (Trigger trigger in viewTriggers)
				{
					bodyLine = new StringBuilder();
					//add alternating row style
					if (evenRow)
					{
						bodyLine.Append("<tr class=\"evenRow\">");
					}
					else
					{
						bodyLine.Append("<tr class=\"oddRow\">");
					}
					evenRow = !evenRow;

                    string newLine = "<td class=\"name\">";
                    newLine += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + trigger.View.Schema.Name + "." + trigger.View.Name + ".trigger." + trigger.Name + ".html") + "\">" + this.ScrubHtml(trigger.Name) + "</a>";
                    newLine += "</td>";
					bodyLine.Append(newLine);

					newLine = "<td>";
					//check if its neccessary to create link to view page
					if (FilterPreferences.ShowViewsPage)
					{
                        newLine += "<a href=\"http://" + WebUtility.HtmlEncode("index." + this.RootDatabase.Name + "." + trigger.View.Schema.Name + ".view." + trigger.View.Name + ".html") + "\">" + this.ScrubHtml(trigger.View.Schema.Name) + "." + this.ScrubHtml(trigger.View.Name) + "</a>";
					}
					else
					{
                        newLine += ScrubHtml(trigger.View.Schema.Name) + "." + this.ScrubHtml(trigger.View.Name);
					}
					newLine += "</td>";
					bodyLine.Append(newLine);

					if (trigger.Description == "")
					{
						bodyLine.Append("<td>&nbsp;</td></tr>");
					}
					else
					{
						bodyLine.Append("<td>" + this.ScrubHtml(trigger.Description) + "</td></tr>");
					}
					AddBodyLine(bodyLine.ToString());
				}
				this.AddBodyLine("</table>");
				this.AddBodyLine("</div>");
				#endregion
				// Closes the mainBody div opened at the start of the body.
				this.AddBodyLine("</div>");
				this._html = this.CreateHtmlDocument();
			}
			return this._html;
		}
	}
}
