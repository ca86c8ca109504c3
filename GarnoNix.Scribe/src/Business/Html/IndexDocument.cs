/*
 * Builds the HTML page for one index that belongs to either a table or a view. The constructor
 * chooses between the two by whether the index has a View, and takes the root database, the server
 * and a URL from that owner. GetHtml writes the title and a breadcrumb, then collapsible sections
 * for the index properties, its key columns in key order and its extended properties, all through
 * AddCssLine and AddBodyLine. CreateHtmlDocument assembles the page once, and it is kept in _html
 * for later calls.
 */
using System;
using System.Linq;
using System.Net;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
	/// <summary>
	/// Summary description for IndexDocument.
	/// </summary>
	internal class IndexDocument : Document
	{
		/// <summary>
		/// The index being documented. Its Table or its View supplies the owner used for the URL
		/// and the breadcrumb links.
		/// </summary>
		private Index		_index;


		internal IndexDocument(Index index)
		{
			DocumentType = DocumentType.Index;
			_index = index;


			// With no View, the index is treated as a table index, so index.Table must be set. For
			// index IX_Date on dbo.Orders in database Sales, the URL is
			// index.Sales.dbo.Orders.index.IX_Date.html.
			if(index.View == null)
			{
				RootDatabase = index.Table.Schema.Database;
				RootServer = RootDatabase.Server;
				URL = "index." + RootDatabase.Name + "." + index.Table.Schema.Name + "." + index.Table.Name + ".index." + index.Name + ".html";
			}
			else
			{
				RootDatabase = index.View.Schema.Database;
				RootServer = RootDatabase.Server;
				// Same pattern, built from the view's schema and name.
				URL = "index." + RootDatabase.Name + "." + index.View.Schema.Name + "." + index.View.Name + ".index." + index.Name + ".html";
			}
		} //IndexDocument()


		internal override String DisplayName
		{
			get
			{
				// Only the index name, with no table or view in front of it.
				return _index.Name;
			}
		} //DisplayName()


		internal override String GetHtml()
		{
			// Built only while _html is empty. The result is stored at the end of this block, so
			// later calls return it without adding lines again.
			if(_html == "")
			{
				// propertyColumn and nameColumn get a fixed 300px and wrap long words. orderColumn
				// and typeColumn are percentages, and directionColumn gets no width here.
				AddCssLine("      \t.propertyColumn {width: 300px; word-wrap: break-word;}");
				AddCssLine("      \t.nameColumn {width: 300px; word-wrap: break-word;}");
				AddCssLine("      \t.orderColumn { width: 15%; }");
				AddCssLine("      \t.typeColumn { width: 30%; }");

				AddBodyLine("<div id=\"mainBody\">");


				bool	oddEvenTrigger = true;
				String	line;


				// The title is written before the breadcrumb, so it appears above the location
				// line.
				AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_index.Name) + " (Index)</h2>");


				//SHOW LOCATION LINKS
				//--------------------------------------------------------------------------------------------------------------
				if(_index.Table != null)
				{
					//A TABLE INDEX
					//----------------------------------------------------------------------------------------------------------

					line = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
					line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + "\">" + ScrubHtml(RootDatabase.Name) + "</a> . ";

					// The schema is a link only when ShowSchemasPage is set. Otherwise its name is
					// plain text, followed by the same " . " separator.
					if(FilterPreferences.ShowSchemasPage)
					{
						line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + "\">" + ScrubHtml(_index.Table.Schema.Name) + "</a> . ";
					}
					else
					{
						line = line + ScrubHtml(_index.Table.Schema.Name) + " . ";
					}

					if(FilterPreferences.ShowTablesPage)
					{
						// The table link target is index.<database>.<schema>.table.<table>.html,
						// encoded as one string. When ShowTablesPage is off, the table name
						// appears without a link.
						line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + _index.Table.Schema.Name + ".table." + _index.Table.Name + ".html") + "\">" + ScrubHtml(_index.Table.Name) + "</a> . ";
					}
					else
					{
						line = line + ScrubHtml(_index.Table.Name) + " . ";
					}

					// The breadcrumb ends with the index name as plain text, with no link.
					line = line + ScrubHtml(_index.Name) + "</h2>";

					AddBodyLine(line);
					//----------------------------------------------------------------------------------------------------------
				}
				else
				{
					//A VIEW INDEX
					//----------------------------------------------------------------------------------------------------------

					line = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
					line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + "\">" + ScrubHtml(RootDatabase.Name) + "</a> . ";

					if(FilterPreferences.ShowSchemasPage)
					{
						line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + "\">" + ScrubHtml(_index.View.Schema.Name) + "</a> . ";
					}
					else
					{
						line = line + ScrubHtml(_index.View.Schema.Name) + " . ";
					}


					// Views are controlled by ShowViewsPage instead of ShowTablesPage, and their
					// link target has .view. where table links have .table.
					if(FilterPreferences.ShowViewsPage)
					{
						line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + _index.View.Schema.Name + ".view." + _index.View.Name + ".html") + "\">" + ScrubHtml(_index.View.Name) + "</a> . ";
					}
					else
					{
						line = line + ScrubHtml(_index.View.Name) + " . ";
					}

					line = line + ScrubHtml(_index.Name) + "</h2>";

					AddBodyLine(line);
					//----------------------------------------------------------------------------------------------------------
				}
				//--------------------------------------------------------------------------------------------------------------


				//SHOW PROPERTIES
				//--------------------------------------------------------------------------------------------------------------
				AddBodyLine("<h2>");
				AddBodyLine("<img id=\"img_properties\" src=\"" + RootFolderPath + "minus.jpg\"> ");
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('properties');\">Properties</a>");
				AddBodyLine("</h2>");
				AddBodyLine("<div id=\"properties\">");
				AddBodyLine("<table>");


				line = "<colgroup><col class=\"propertyColumn\"><col class=\"valueColumn\"></colgroup>";
				AddBodyLine(line);


				AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");


				AddBodyLine("<tr class=\"evenRow\"><td>Name</td><td>" + ScrubHtml(_index.Name) + "</td></tr>");
				// Key Type joins words together. A clustered, unique primary key reads "Clustered
				// PrimaryKey UniqueConstraint", and a plain nonclustered index reads "NonClustered
				// ". Any Type other than Clustered is printed as NonClustered.
				line = "<tr class=\"oddRow\"><td>Key Type</td><td>";
					if(_index.Type == IndexType.Clustered)
					{
						line = line + "Clustered ";
					}
					else
					{
						line = line + "NonClustered ";
					}

					if(_index.IsPrimaryKey)
					{
						line = line + "PrimaryKey ";
					}

					if(_index.IsUnique)
					{
						line = line + "UniqueConstraint";
					}

					line = line + "</td></tr>";
				AddBodyLine(line);


				line = "<tr class=\"evenRow\"><td>Is Clustered</td><td>";
					// Uses the same Type test as Key Type, so the two rows always agree.
					line = line + ((_index.Type == IndexType.Clustered) ? "True" : "False") + "</td></tr>";
				AddBodyLine(line);

				// These booleans are concatenated directly, so they print as True or False.
				AddBodyLine("<tr class=\"oddRow\"><td>Is Unique</td><td>" + _index.IsUnique + "</td></tr>");
				AddBodyLine("<tr class=\"evenRow\"><td>Ignore Duplicate Keys</td><td>" + _index.IgnoreDuplicateKey + "</td></tr>");
				AddBodyLine("<tr class=\"oddRow\"><td>Allow Row Locks</td><td>" + _index.AllowRowLocks + "</td></tr>");
				AddBodyLine("<tr class=\"evenRow\"><td>Allow Page Locks</td><td>" + _index.AllowPageLocks + "</td></tr>");


				line = "<tr class=\"oddRow\"><td>Is Enabled</td><td>";
					// Prints the opposite of IsDisabled: an index whose IsDisabled is false shows
					// True.
					line = line + ((_index.IsDisabled == false) ? "True" : "False") + "</td></tr>";
				AddBodyLine(line);


				// A null date prints N/A. Otherwise the value's string form is concatenated into
				// the cell without ScrubHtml.
				if(_index.CreationDate == null)
				{
					AddBodyLine("<tr class=\"evenRow\"><td>Creation Date</td><td>N/A</td></tr>");
				}
				else
				{
					AddBodyLine("<tr class=\"evenRow\"><td>Creation Date</td><td>" + _index.CreationDate + "</td></tr>");
				}

				if(_index.ModifyDate == null)
				{
					AddBodyLine("<tr class=\"oddRow\"><td>Last Modified</td><td>N/A</td></tr>");
				}
				else
				{
					AddBodyLine("<tr class=\"oddRow\"><td>Last Modified</td><td>" + _index.ModifyDate + "</td></tr>");
				}

				line = "<tr class=\"evenRow\"><td>Description</td><td>";
					// An empty description is written as &nbsp; so the cell is never empty.
					line = line + ((_index.Description == "") ? "&nbsp;" : ScrubHtml(_index.Description)) + "</td></tr>";
				AddBodyLine(line);


				AddBodyLine("</table>");
				AddBodyLine("</div>");
				//--------------------------------------------------------------------------------------------------------------


				//SHOW COLUMNS
				//--------------------------------------------------------------------------------------------------------------
				AddBodyLine("<h2>");
				AddBodyLine("<img id=\"img_columns\" src=\"" + RootFolderPath + "minus.jpg\"> ");
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('columns');\">Columns</a>");
				AddBodyLine("</h2>");
				AddBodyLine("<div id=\"columns\">");
				AddBodyLine("<table>");


				// Four columns, matching the Name, Order, Direction and Type headers written
				// below.
				line = "<colgroup><col class=\"nameColumn\"><col class=\"orderColumn\"><col class=\"directionColumn\"><col class=\"typeColumn\"></colgroup>";
				AddBodyLine(line);


				AddBodyLine("<tr><th>Name</th><th>Order</th><th>Direction</th><th>Type</th></tr>");


				// Columns are listed by ascending Order, and that number is printed too, so the
				// table follows key position whatever order IndexColumns holds.
				var	list = from indexColumn in _index.IndexColumns
							orderby indexColumn.Order
							select indexColumn;

				oddEvenTrigger = true;
				foreach(IndexColumn indexColumn in list)
				{
					// One StringBuilder per row, written with a single AddBodyLine.
					var		row = new System.Text.StringBuilder();

					if(oddEvenTrigger)
					{
						row.Append("<tr class=\"evenRow\">");
					}
					else
					{
						row.Append("<tr class=\"oddRow\">");
					}

					oddEvenTrigger = !oddEvenTrigger;

					row.Append("<td>" + ScrubHtml(indexColumn.Column.Name) + "</td>");
					row.Append("<td>" + indexColumn.Order.ToString() + "</td>");

					// IsDescending false prints Ascending, and true prints Descending.
					if(indexColumn.IsDescending == false)
					{
					row.Append("<td>Ascending</td>");
					}
					else
					{
					row.Append("<td>Descending</td>");
					}

					// A column with a user type shows that type's name. Only columns without a
					// user type fall back to the system type name.
					if(indexColumn.Column.UserType != null)
					{
						row.Append("<td>" + ScrubHtml(indexColumn.Column.UserType.Name) + "</td>");
					}
					else
					{
						row.Append("<td>" + ScrubHtml(indexColumn.Column.SystemType.Name) + "</td>");
					}

					AddBodyLine(row.ToString());
				}


				AddBodyLine("</table>");
				AddBodyLine("</div>");
				//--------------------------------------------------------------------------------------------------------------


				//SHOW EXTENDED PROPERTIES
				//===================================================================================
				AddBodyLine("<h2>");
				AddBodyLine("<img id=\"img_extendedProperties\" src=\"" + RootFolderPath + "minus.jpg\"> ");
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('extendedProperties');\">Extended Properties</a>");
				AddBodyLine("</h2>");
				AddBodyLine("<div id=\"extendedProperties\">");
				AddBodyLine("<table>");


				// In this table the header row is written before the colgroup line.
				AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");
				AddBodyLine("<colgroup><col class=\"nameColumn\"><col class=\"valueColumn\"></colgroup>");


				oddEvenTrigger = true;
				foreach(ExtendedProperty extendedProperty in _index.ExtendedProperties)
				{
					// Rows alternate between evenRow and a tr with no class, starting with
					// evenRow. No oddRow class is used in this table.
					line = (oddEvenTrigger) ? "<tr class=\"evenRow\">" : "<tr>";
					oddEvenTrigger = !oddEvenTrigger;

					// Both the name and the value pass through ScrubHtml before they go into the
					// cells.
					line = line + "<td>" + ScrubHtml(extendedProperty.Name) + "</td>" + "<td>" + ScrubHtml(extendedProperty.Value) + "</td></tr>";

					AddBodyLine(line);
				}


				AddBodyLine("</table>");
				AddBodyLine("</div>");
				//===================================================================================


				AddBodyLine("</div>");
				//--------------------------------------------------------------------------------------------------------------

				_html = CreateHtmlDocument();
			}

			// Returns the stored page, built on the first call.
			return _html;
		} //GetHtml()
	} //IndexDocument
} //GarnoNix.Scribe.Business.Html
