/*
 * Builds the HTML documentation page for one database table and keeps the result for later calls.
 * The constructor fixes the page type, owning database and server, and a file name built from the
 * database, schema and table names. GetHtml adds CSS lines and then body sections in a fixed
 * order: location breadcrumb, properties, columns, triggers, indexes, keys, check constraints,
 * extended properties and colorized DDL. It then calls CreateHtmlDocument and stores the result in
 * _html, which later calls return directly. A single evenRow flag, shared by a local lambda and
 * every loop, gives table rows alternating stripes; most sections reset it before their first row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
	class TableDocument : Document
	{
		/// <summary>
		/// The table this page describes; set once by the constructor and read by DisplayName and
		/// GetHtml.
		/// </summary>
		private Table _table;

		/// <summary>
		/// The page's file name follows a fixed pattern. For example, table Orders in schema dbo of
		/// database Sales gives "index.Sales.dbo.table.Orders.html", which is the same pattern the
		/// foreign key links below build to reach other table pages.
		/// </summary>
		internal TableDocument(Table table)
		{
			DocumentType = DocumentType.Table;
			RootDatabase = table.Schema.Database;
			RootServer = RootDatabase.Server;
			URL = "index." + RootDatabase.Name + "." + table.Schema.Name + ".table." + table.Name + ".html";
			_table = table;
		}

		internal override String DisplayName
		{
			get { return _table.Name; }
		}

		/// <summary>
		/// An empty _html means the page has not been built yet. Any other value is returned
		/// unchanged, so the CSS and body lines are added only while _html is empty.
		/// </summary>
		internal override string GetHtml()
		{
			if (_html == "")
			{
				// Declared before the lambda so that AddProperty captures this variable itself;
				// its flips and the loops' resets all act on one shared flag.
				bool evenRow = true;
				AddDdlCssColors();

				// Widths for the col classes named in the colgroup rows of the section tables
				// below.
				this.AddCssLine(@"      	.propertyColumn {width: 300px; word-wrap: break-word;}");
				this.AddCssLine(@"      	.nameColumn {width: 300px; word-wrap: break-word;}");
				this.AddCssLine(@"      	.columnColumn {width: 15%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.createDateColumn {width: 10%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.modifyDateColumn {width: 10%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.isClusteredColumn {width: 20%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.typeColumn {width: 10%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.allowNullsColumn {width: 6%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.identityColumn {width: 6%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.isForeignKeyColumn {width: 6%; word-wrap: break-word;}");
				this.AddCssLine(@"      	.defaultColumn {width: 10%; word-wrap: break-word;}");

				AddBodyLine(@"<div id=""mainBody"">");
				string temp = @"<h2 id=""topNav"">Location: <a href=""http://index.html"">" + RootServer.Name + "</a> . ";
				temp		+= @"<a href=""http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".html") + @""">" + ScrubHtml(RootDatabase.Name) + "</a> . ";
				// The schema is a link only when the schemas page preference is on; otherwise the
				// name is shown as plain text.
				if (FilterPreferences.ShowSchemasPage)
					temp += @"<a href=""http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + @""">" + ScrubHtml(_table.Schema.Name) + "</a> . ";
				else
					temp += ScrubHtml(_table.Schema.Name) + " . ";
				temp += ScrubHtml(_table.Name) + "</h2>";
					
				AddBodyLine(temp);
				AddBodyLine(@"<h2 id=""title"">" + ScrubHtml(_table.Name) + " (Table)</h2>");

				// Builds one two-cell property row. An empty class attribute is written first and
				// then replaced with evenRow or oddRow by the flag. A null or empty value becomes
				// &nbsp; so the cell is not empty. Neither argument is escaped here, so callers
				// scrub values that need it. Each call flips the flag, so Name gets evenRow,
				// Schema gets oddRow, and so on.
				Func<string, string, string> AddProperty = (string property, string value) =>
																{
																	string html = "<tr class=\"\"><td>" + property + "</td><td>";
																	if (evenRow)
																		html = html.Replace("class=\"\"", "class=\"evenRow\"");
																	else
																		html = html.Replace("class=\"\"", "class=\"oddRow\"");

																	if ((value == null) || (value == ""))
																		html += "&nbsp;";
																	else
																		html += value;
													    			html += "</td></tr>";

																	evenRow = !evenRow;
																	return html;
																};

				evenRow = true;

				// Every section uses the same header: an image with id "img_" plus the div id, and
				// a link that calls toggleDiv with that div id. New sections need both ids to
				// match.
				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_properties"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('properties');"">Properties</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""properties"">");
				AddBodyLine("<table>");
				AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");
				AddBodyLine(@"<colgroup><col class=""propertyColumn"" /><col class=""valueColumn"" /></colgroup>");
				AddBodyLine(AddProperty("Name", _table.Name));
				if (FilterPreferences.ShowSchemasPage)
					AddBodyLine(AddProperty("Schema", @"<a href=""http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + @""">" + ScrubHtml(_table.Schema.Name) + "</a>"));
				else
					AddBodyLine(AddProperty("Schema", ScrubHtml(_table.Schema.Name)));
				// Sizes are passed as strings to AddCommasToNumericString and followed by a KB
				// unit.
				AddBodyLine(AddProperty("Data Size", this.AddCommasToNumericString(_table.DataSpaceUsed.ToString()) + " KB"));
				AddBodyLine(AddProperty("Index Size", this.AddCommasToNumericString(_table.IndexSpaceUsed.ToString()) + " KB"));
				AddBodyLine(AddProperty("Creation Date", _table.CreateDate.ToString()));
				// A missing modification date is shown as N/A rather than an empty cell.
				if (_table.ModifiedDate == null)
					AddBodyLine(AddProperty("Last Modified", "N/A"));
				else
					AddBodyLine(AddProperty("Last Modified", _table.ModifiedDate.ToString()));
				AddBodyLine(AddProperty("Description", ScrubHtml((_table.Description))));
				AddBodyLine("</table>");
				AddBodyLine("</div>");

				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_columnsDiv"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('columnsDiv');"">Columns</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""columnsDiv"">");
				AddBodyLine("<table>");
				AddBodyLine("<tr><th>Name</th><th>Type</th><th>Allow Nulls</th><th>Is Primary Key</th><th>Is Foreign Key</th><th>Default</th><th>Description</th></tr>");
				AddBodyLine(@"<colgroup><col class=""nameColumn"" /><col class=""typeColumn"" /><col class=""allowNullsColumn"" /><col class=""identityColumn"" /><col class=""isForeignKeyColumn"" /><col class=""defaultColumn"" /><col class=""descriptionColumn"" /></colgroup>");
				evenRow = true;
				// In this loop and the ones that follow, even rows get class evenRow and odd rows
				// get no class, unlike the property rows, which get oddRow. Boolean flags render
				// as True or False.
				foreach (Column column in _table.Columns)
				{
					string html = "";
					if (evenRow)
						html = @"<tr class=""evenRow"">";
					else
						html = @"<tr>";
					evenRow = !evenRow;
					html += "<td>" + ScrubHtml(column.Name) + "</td>";
					html += "<td>" + ScrubHtml(DisplayColumn(column)) + "</td>";
					html += "<td>" + column.IsNullable.ToString() + "</td>";
					html += "<td>" + column.IsPrimaryKey.ToString() + "</td>";
					html += "<td>" + column.IsForeignKey.ToString() + "</td>";
					// A column with no default object gets &nbsp;; otherwise its Formula text is
					// shown, escaped.
					if (column.DefaultValue == null)
						html += "<td>&nbsp;</td>";
					else
						html += "<td>" + ScrubHtml(column.DefaultValue.Formula) + "</td>";
					if (column.Description == "")
						html += "<td>&nbsp;</td>";
					else
						html += "<td>" + ScrubHtml(column.Description) + "</td>";
					html += "</tr>";
					AddBodyLine(html);
				}
				AddBodyLine("</table>");
				AddBodyLine("</div>");

				evenRow = true;
				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_triggersDiv"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('triggersDiv');"">Triggers</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""triggersDiv"">");
				AddBodyLine("<table>");
				AddBodyLine("<tr><th>Name</th><th>Instead Of</th><th>Insert</th><th>Update</th><th>Delete</th></tr>");
				AddBodyLine(@"<colgroup><col class=""nameColumn"" /><col class=""insteadOfColumn"" /><col class=""insertColumn"" /><col class=""updateColumn"" /><col class=""deleteColumn"" /></colgroup>");
				foreach (Trigger trigger in _table.Triggers)
				{
					string html = "";
					if (evenRow)
						html = @"<tr class=""evenRow"">";
					else
						html = @"<tr>";
					evenRow = !evenRow;
					// Trigger names become links only when the triggers page preference is on. The
					// file name is built from the trigger's own table, in the form
					// index.db.schema.table.trigger.name.html.
					if (FilterPreferences.ShowTriggersPage)
						html += @"<td><a href=""http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + trigger.Table.Schema.Name + "." + trigger.Table.Name + ".trigger." + trigger.Name + ".html") + @""">" + ScrubHtml(trigger.Name) + "</a></td>";
					else
						html += "<td>" + ScrubHtml(trigger.Name) + "</td>";
					html += "<td>" + trigger.IsInsteadOfTrigger.ToString() + "</td>";
					html += "<td>" + trigger.IsInsert.ToString() + "</td>";
					html += "<td>" + trigger.IsUpdate.ToString() + "</td>";
					html += "<td>" + trigger.IsDelete.ToString() + "</td>";
					html += "</tr>";
					AddBodyLine(html);
				}
				AddBodyLine("</table>");
				AddBodyLine("</div>");

				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_indexesDiv"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('indexesDiv');"">Indexes</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""indexesDiv"">");
				AddBodyLine("<table>");
				AddBodyLine("<tr><th>Name</th><th>Clustered</th><th>Column(s)</th></tr>");
				AddBodyLine(@"<colgroup><col class=""nameColumn"" /><col class=""isClusteredColumn"" /><col class=""columnsColumn"" /></colgroup>");
				evenRow = true;
				foreach (Index index in _table.Indexes)
				{
					string html = "";
					
					if (evenRow)
						html += "<tr class=\"evenRow\">";
					else
						html += "<tr>";
					evenRow = !evenRow;
					// Index names become links under the same rule, using ".index." in place of
					// ".trigger.".
					if (FilterPreferences.ShowIndexesPage)
						html += @"<td><a href=""http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + index.Table.Schema.Name + "." + index.Table.Name + ".index." + index.Name + ".html") + @""">" + ScrubHtml(index.Name) + "</a></td>";
					else
						html += "<td>" + ScrubHtml(index.Name) + "</td>";
					// Type is rendered by its ToString text in the Clustered column.
					html += "<td>" + index.Type.ToString() + "</td>";
					html += "<td>&nbsp;";
					// Each key column is listed by name, with " desc" appended for descending
					// order, and each is followed by ", ".
					foreach (IndexColumn indexColumn in index.IndexColumns)
					{
						html += ScrubHtml(indexColumn.Column.Name);
						if (indexColumn.IsDescending)
							html += " desc";
						html += ", ";
					}
					// TrimEnd strips any run of trailing ',' and ' ' characters, not just one ",
					// ". For example, "&nbsp;A, B desc, " becomes "&nbsp;A, B desc". With no
					// columns the text ends in ';' and nothing is removed.
					html = html.TrimEnd(", ".ToCharArray());
					html += "</td></tr>";
					AddBodyLine(html);
				}
				AddBodyLine("</table>");
				AddBodyLine("</div>");

				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_keysDiv"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('keysDiv');"">Keys</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""keysDiv"">");
				AddBodyLine("<table>");
				AddBodyLine("<tr><th>Name</th><th>Type</th><th>Parent Columns</th><th>Reference Columns</th></tr>");
				AddBodyLine(@"<colgroup><col class=""nameColumn"" /><col class=""typeColumn"" /><col class=""parentColumn"" /><col class=""referenceColumn"" /></colgroup>");
				evenRow = true;
				// The primary key row, if any, comes first and the foreign keys follow. The flag
				// is not reset between them, so striping continues across both kinds. The primary
				// key shows N/A for parent columns and lists its index columns as Table.Column.
				if (_table.PrimaryKey != null)
				{
					string html;
					if (evenRow)
						html = "<tr class=\"evenRow\">";
					else
						html = "<tr>";
					evenRow = !evenRow;
					html += "<td>" + ScrubHtml(_table.PrimaryKey.Name) + "</td><td>Primary Key</td><td>N/A</td><td>";

					if (_table.PrimaryKey != null)
					{
						foreach (IndexColumn indexColumn in _table.PrimaryKey.Index.IndexColumns)
						{
							html += ScrubHtml(indexColumn.Index.PrimaryKey.Table.Name) + "." + ScrubHtml(indexColumn.Column.Name) + ", ";
						}
						// Removes one trailing ", " only. For example, "...<td>Orders.Id, "
						// becomes "...<td>Orders.Id". With no columns the text ends in "<td>" and
						// nothing changes; the prefix always makes the text at least two
						// characters long.
						if (html.Substring(html.Length - 2, 2) == ", ")
                            html = html.Substring(0, html.Length - 2);
					}
					html += "</td></tr>";
					AddBodyLine(html);
				}
				foreach (ForeignKey foreignKey in _table.ForeignKeys)
				{
					string html;
					if (evenRow)
						html = "<tr class=\"evenRow\">";
					else
						html = "<tr>";
					evenRow = !evenRow;
					html += "<td>" + foreignKey.Name + "</td><td>Foreign Key</td><td>";
					// Parent and reference columns come from two passes over the same Columns
					// collection, so the nth entry of each list belongs to the same column pair.
					foreach (ForeignKeyColumns foreignKeyColumn in foreignKey.Columns)
					{
						html += ScrubHtml(foreignKeyColumn.ParentColumn.Name) + ", ";
					}
					if (html.Substring(html.Length - 2, 2) == ", ")
                        html = html.Substring(0, html.Length - 2);
					html += "</td><td>";
					foreach (ForeignKeyColumns foreignKeyColumn in foreignKey.Columns)
					{
						// Each reference column links to its own table's page, with the file name
						// built in the constructor's pattern. The ", " after each closing anchor
						// is trimmed below in the same way as the parent list.
						html += @"<a href=""http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + "." + foreignKeyColumn.ReferenceColumn.Table.Schema.Name + ".table." + foreignKeyColumn.ReferenceColumn.Table.Name + ".html") + @""">";
						html += ScrubHtml(foreignKeyColumn.ReferenceColumn.Table.Name) + "." + ScrubHtml(foreignKeyColumn.ReferenceColumn.Name) + "</a>, ";
					}
					if (html.Substring(html.Length - 2, 2) == ", ")
						html = html.Substring(0, html.Length - 2);
					html += "</td></tr>";
					AddBodyLine(html);
				}
				AddBodyLine("</table>");
				AddBodyLine("</div>");

				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_checkConstraintsDiv"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('checkConstraintsDiv');"">Check Constraints</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""checkConstraintsDiv"">");
				AddBodyLine("<table>");
				AddBodyLine("<tr><th>Name</th><th>Column</th><th>Create Date</th><th>Modify Date</th><th>Formula</th></tr>");
				AddBodyLine(@"<colgroup><col class=""nameColumn"" /><col class=""columnColumn"" /><col class=""createDateColumn"" /><col class=""modifyDateColumn"" /><col class=""formulaColumn"" /></colgroup>");
				evenRow = true;
				// Check constraints are collected from the table's columns: only columns with a
				// constraint are kept, one per column, ordered by constraint name so the listing
				// does not depend on column order.
				foreach (CheckConstraint check in _table.Columns.Where(column => column.CheckConstraint != null).OrderBy(column => column.CheckConstraint.Name).Select(column => column.CheckConstraint))
				{
					string html;
					if (evenRow)
						html = "<tr class=\"evenRow\">";
					else
						html = "<tr>";
					evenRow = !evenRow;
					html += "<td>" + ScrubHtml(check.Name) + "</td>";
					html += "<td>" + ScrubHtml(check.Column.Name) + "</td>";
					html += "<td>" + check.CreateDate.ToString() + "</td>";
					html += "<td>" + check.ModifyDate.ToString() + "</td>";
					html += "<td>" + ScrubHtml(check.Formula) + "</td>";
					html += "</tr>";
					AddBodyLine(html);
				}
				AddBodyLine("</table>");
				AddBodyLine("</div>");

				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_extPropertiesDiv"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('extPropertiesDiv');"">Extended Properties</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""extPropertiesDiv"">");
				AddBodyLine("<table>");
				AddBodyLine("<tr><th>Name</th><th>Value</th></tr>");
				AddBodyLine(@"<colgroup><col class=""nameColumn"" /><col class=""valueColumn"" /></colgroup>");
				evenRow = true;
				// Extended property names and values are both escaped before output.
				foreach (ExtendedProperty property in _table.ExtendedProperties)
				{
					string html;
					if (evenRow)
						html = "<tr class=\"evenRow\">";
					else
						html = "<tr>";
					evenRow = !evenRow;
					html += "<td>" + ScrubHtml(property.Name) + "</td><td>" + ScrubHtml(property.Value) + "</td></tr>";
					AddBodyLine(html);
				}
				AddBodyLine("</table>");
				AddBodyLine("</div>");


				AddBodyLine("<h2>");
				AddBodyLine(@"<img id=""img_ddl"" src=""" + RootFolderPath + @"minus.jpg""> ");
				AddBodyLine(@"<a href=""javascript:;"" onmousedown=""toggleDiv('ddl');"">DDL</a>");
				AddBodyLine("</h2>");
				AddBodyLine(@"<div id=""ddl"">");
				AddBodyLine(@"<table class=""sqlCode"">");
				evenRow = true;
				// ColorizeDDL turns the table's DDL tokens into ready-made line strings. They are
				// written here without ScrubHtml, so each entry is placed in the cell as it is.
				List<string> ddlLines = ColorizeDDL(_table.GetDDLTokens());
				foreach (string line in ddlLines)
				{
					string ddlLine = "";
					// Blank DDL lines become &nbsp; so every row has content in its cell.
					if (line == "")
						ddlLine = "&nbsp;";
					else
						ddlLine = line;
					// DDL rows always carry an explicit evenRow or oddRow class, like the property
					// rows and unlike the other loops.
					if (evenRow)
						AddBodyLine("<tr class=\"evenRow\"><td>" + ddlLine + "</td></tr>");
					else
						AddBodyLine("<tr class=\"oddRow\"><td>" + ddlLine + "</td></tr>");
					evenRow = !evenRow;
				}
				AddBodyLine("</table>");
				AddBodyLine("</div>");

				// Closes the mainBody div opened at the start of the body.
				AddBodyLine("</div>");
				// Combines the collected CSS and body lines into the finished page and stores it,
				// so later calls skip the build above as long as the result is not empty.
				_html = CreateHtmlDocument();
			}
			return _html;
		}
	}
}
