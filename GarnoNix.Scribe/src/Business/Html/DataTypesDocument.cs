/*
 * Builds the HTML page that lists a database's data types in two collapsible tables: one for the
 * user-defined types from every schema and one for the database's system types. The constructor
 * sets the page type, the root database and server, and a URL built from the database name.
 * GetHtml passes CSS rules and body lines to the base class through AddCssLine and AddBodyLine,
 * then assembles the page with CreateHtmlDocument. The finished page is kept in _html, so the
 * tables are built only on the first call.
 */
using System;
using System.Linq;
using System.Net;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
	/// <summary>
	/// Summary description for DataTypesDocument.
	/// </summary>
	internal class DataTypesDocument : Document
	{
		/// <summary>
		/// The database whose types are listed. It is the same object as RootDatabase, and code
		/// below reads the name through both.
		/// </summary>
		private Database	_database;


		internal DataTypesDocument(Database database)
		{
			DocumentType = DocumentType.DataTypes;
			RootDatabase = database;
			RootServer = RootDatabase.Server;
			// For a database named Sales the URL is index.Sales.datatypes.html.
			URL = "index." + database.Name + ".datatypes.html";
			_database = database;
		} //DataTypesDocument()


		internal override String DisplayName
		{
			get
			{
				return "Data Types";
			}
		} //DisplayName()


		internal override String GetHtml()
		{
			// The page is built only while _html is still empty. The result is stored at the end
			// of this block, so later calls go straight to the return and the Add calls are not
			// repeated.
			if(_html == "")
			{
				// These widths add up to 80% for the user types table and 75% for the system types
				// table. nameColumn gets no width in this file.
				AddCssLine("      \t#mainBody *.schemaColumn { width: 15%; }");
				AddCssLine("      \t#mainBody *.systemTypeColumn { width: 15%; }");
				AddCssLine("      \t#mainBody *.lengthColumn { width: 10%; }");
				AddCssLine("      \t#mainBody *.maxLengthColumn { width: 10%; }");
				AddCssLine("      \t#mainBody *.precisionColumn { width: 10%; }");
				AddCssLine("      \t#mainBody *.scaleColumn { width: 10%; }");
				AddCssLine("      \t#mainBody *.nullableColumn { width: 10%; }");
				AddCssLine("      \t#mainBody *.categoryColumn { width: 25%; }");

				// mainBody wraps everything written below and is closed by the last AddBodyLine
				// before the page is assembled. The #mainBody CSS selectors above only match
				// inside it.
				AddBodyLine("<div id=\"mainBody\">");


				bool	oddEvenTrigger = true;


				//SHOW LOCATION LINKS
				//--------------------------------------------------------------------------------------------------------------
				String	line = "<h2 id=\"topNav\">Location: <a href=\"http://index.html\">" + RootServer.Name + "</a> . ";
				// The database link target is HTML-encoded as one string, while the visible name
				// goes through ScrubHtml.
				line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + _database.Name + ".html") + "\">" + ScrubHtml(_database.Name) + "</a></h2>";
				AddBodyLine(line);
				//--------------------------------------------------------------------------------------------------------------


				//SHOW TITLE
				//--------------------------------------------------------------------------------------------------------------
				AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " Data Types</h2>");
				//--------------------------------------------------------------------------------------------------------------


				//SHOW USER DEFINED DATA TYPES
				//--------------------------------------------------------------------------------------------------------------
				AddBodyLine("<h2>");
				// The image id is the div id passed to toggleDiv with an img_ prefix, and it
				// matches the div opened a few lines below. The section is written with minus.jpg.
				AddBodyLine("<img id=\"img_userTypes\" src=\"" + RootFolderPath + "minus.jpg\"> ");
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('userTypes');\">User Defined Data Types</a>");
				AddBodyLine("</h2>");
				AddBodyLine("<div id=\"userTypes\">");
				AddBodyLine("<table>");


				// Eight col elements, in the same order as the eight header cells on the next
				// line. Adding a column means changing the CSS, this colgroup, the header and the
				// row builder together.
				line = "<colgroup><col class=\"nameColumn\"><col class=\"schemaColumn\"><col class=\"systemTypeColumn\"><col class=\"lengthColumn\"><col class=\"maxLengthColumn\"><col class=\"precisionColumn\"><col class=\"scaleColumn\"><col class=\"nullableColumn\"></colgroup>";
				AddBodyLine(line);


				AddBodyLine("<tr><th>Name</th><th>Schema</th><th>System Type</th><th>Length</th><th>Max Length</th><th>Precision</th><th>Scale</th><th>Nullable</th></tr>");


				// Flattens the user types of every schema into one sequence, ordered by type name
				// and then schema name. Two types named Phone in schemas dbo and sales come out
				// with dbo's first, then sales'.
				var	list = from schema in _database.Schemas
						   from customType in schema.UserTypes
						   orderby customType.Name, schema.Name
						   select customType;


				// Restarts the stripes: the first data row gets evenRow, the second oddRow, the
				// third evenRow again.
				oddEvenTrigger = true;
				foreach(UserType customType in list)
				{
					// Each row is assembled in a StringBuilder and written with a single
					// AddBodyLine, so one table row becomes one body line.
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

					//NAME
					row.Append("<td>" + ScrubHtml(customType.Name) + "</td>");

					//----SCHEMA----
					line = "<td>";
					// Every schema cell links to the database's single schemas page, not to a page
					// for that particular schema.
					line = line + "<a href=\"http://" + WebUtility.HtmlEncode("index." + RootDatabase.Name + ".schemas.html") + "\">" + ScrubHtml(customType.Schema.Name) + "</a>";
					line = line + "</td>";
					row.Append(line);
					//--------------

					//SYSTEM TYPE
					row.Append("<td>" + ScrubHtml(customType.SystemType.Name) + "</td>");

					//LENGTH
					row.Append("<td>" + ScrubHtml(AddCommasToNumericString(customType.MaxLength.ToString())) + "</td>");

					//MAX_LENGTH
					row.Append("<td>" + ScrubHtml(AddCommasToNumericString(ActualMaxLength(customType.MaxLength, customType.SystemType).ToString())) + "</td>");

					//PRECISION
					row.Append("<td>" + ScrubHtml(customType.Precision.ToString()) + "</td>");

					//SCALE
					row.Append("<td>" + ScrubHtml(customType.Scale.ToString()) + "</td>");

					//IS_NULLABLE
					row.Append("<td>" + ScrubHtml(customType.IsNullable.ToString()) + "</td></tr>");

					// The Length cell showed MaxLength as stored, and the Max Length cell showed
					// it after ActualMaxLength with the type's system type. The last cell closed
					// the tr, so this line writes a complete row.
					AddBodyLine(row.ToString());
				}


				AddBodyLine("</table>");
				AddBodyLine("</div>");
				//--------------------------------------------------------------------------------------------------------------


				//SHOW SYSTEM DEFINED DATA TYPES
				//--------------------------------------------------------------------------------------------------------------
				AddBodyLine("<h2>");
				AddBodyLine("<img id=\"img_systemTypes\" src=\"" + RootFolderPath + "minus.jpg\"> ");
				AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('systemTypes');\">System Defined Data Types</a>");
				AddBodyLine("</h2>");
				AddBodyLine("<div id=\"systemTypes\">");
				AddBodyLine("<table>");


				// Seven columns: Category takes the place of the Schema and System Type columns
				// used in the user types table.
				line = "<colgroup><col class=\"nameColumn\"><col class=\"categoryColumn\"><col class=\"lengthColumn\"><col class=\"maxLengthColumn\"><col class=\"precisionColumn\"><col class=\"scaleColumn\"><col class=\"nullableColumn\"></colgroup>";
				AddBodyLine(line);


				AddBodyLine("<tr><th>Name</th><th>Category</th><th>Length</th><th>Max Length</th><th>Precision</th><th>Scale</th><th>Nullable</th></tr>");


				// System types come straight from the database and are ordered by name only.
				var	systemTypeList = from systemType in _database.SystemTypes
									 orderby systemType.Name
									 select systemType;


			    // Restarted so the system table also begins with an evenRow row, however many user
			    // types were written.
			    oddEvenTrigger = true;
				foreach(SystemType systemType in systemTypeList)
				{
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

					//NAME
					row.Append("<td>" + ScrubHtml(systemType.Name) + "</td>");

					//CATEGORY
					row.Append("<td>" + ScrubHtml(systemType.Category.ToString()) + "</td>");

					//LENGTH
					row.Append("<td>" + ScrubHtml(AddCommasToNumericString(systemType.MaxLength.ToString())) + "</td>");

					//MAX_LENGTH
					row.Append("<td>" + ScrubHtml(AddCommasToNumericString(ActualMaxLength(systemType.MaxLength, systemType).ToString())) + "</td>");

					//PRECISION
					row.Append("<td>" + ScrubHtml(systemType.Precision.ToString()) + "</td>");

					//SCALE
					row.Append("<td>" + ScrubHtml(systemType.Scale.ToString()) + "</td>");

					//IS_NULLABLE
					row.Append("<td>" + ScrubHtml(systemType.IsNullable.ToString()) + "</td></tr>");

					AddBodyLine(row.ToString());
				}


				AddBodyLine("</table>");
				AddBodyLine("</div>");
				//--------------------------------------------------------------------------------------------------------------


				AddBodyLine("</div>");
				//--------------------------------------------------------------------------------------------------------------

				_html = CreateHtmlDocument();
			}

			// Returns the stored page. On the first call this is the string CreateHtmlDocument has
			// just produced.
			return _html;
		} //GetHtml()
	} //DataTypesDocument()
} //GarnoNix.Scribe.Business.Html
