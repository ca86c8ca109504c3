/*
 * Builds the HTML index page for one SQL Server database and holds the page objects for its
 * tables, views, stored procedures, functions, indexes and triggers. ClearHtmlPages creates fresh
 * summary pages and empties the per-object lists. CreateHtmlPages walks every schema and appends
 * one page per object, sorted by name. Because CreateHtmlPages only appends, calling it twice
 * without ClearHtmlPages in between lists every object twice. The summary properties return null
 * until ClearHtmlPages has run. GetHtml renders the database's properties, options and extended
 * properties as three collapsible tables and keeps the result in _html for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
    /// <summary>
    /// Page for a single database, carrying both its own HTML and the collections of child pages
    /// that the rest of the generator reads through the properties below.
    /// </summary>
    class DatabaseDocument : Document
    {
       


        /// <summary>
        /// Source of every value rendered by GetHtml and the object passed to each summary page
        /// that ClearHtmlPages creates.
        /// </summary>
        Database _database;

        /// <summary>
        /// The constructor leaves these summary pages null; ClearHtmlPages is the only code here
        /// that assigns them.
        /// </summary>
        private TablesDocument _tablesDocument;
        private ViewsDocument _viewsDocument;
        private StoredProceduresDocument _storedProceduresDocument;
        private FunctionsDocument _functionsDocument;
        private DataTypesDocument _dataTypesDocument;
        private SchemasDocument _schemasDocument;
        private ColumnsDocument _columnsDocument;
        private IndexesDocument _indexesDocument;
        private DefaultValuesDocument _defaultValuesDocument;

        /// <summary>
        /// Filled only by CreateHtmlPages and emptied only by ClearHtmlPages; each holds one page
        /// per database object, in name order.
        /// </summary>
        List<TableDocument> _tableDocuments = new List<TableDocument>();
        List<ViewDocument> _viewDocuments = new List<ViewDocument>();
        List<StoredProcedureDocument> _storedProcedureDocuments = new List<StoredProcedureDocument>();
        List<FunctionDocument> _functionDocuments = new List<FunctionDocument>();
        List<IndexDocument> _indexDocuments = new List<IndexDocument>();
        List<TriggerDocument> _triggerDocuments = new List<TriggerDocument>();

        
        /// <summary>
        /// Only sets identity and location; no child pages are built here, so ClearHtmlPages and
        /// CreateHtmlPages still have to run before the collections hold anything.
        /// </summary>
        internal DatabaseDocument(Database database)
        {
           

            DocumentType = DocumentType.Database;
            // The file name is built from the raw database name, so a database named Sales gets
            // the page index.Sales.html.
            this.URL = "index." + database.Name + ".html";
            this.RootServer = database.Server;
            this.RootDatabase = database;

            _database = database;

        }

        /// <summary>
        /// Returns the unscrubbed name; GetHtml passes it through ScrubHtml wherever it writes the
        /// name into markup.
        /// </summary>
        internal override string DisplayName { get { return _database.Name; } }
        internal ViewsDocument ViewsDocument { get { return _viewsDocument; } }
        internal TablesDocument TablesDocument { get { return _tablesDocument; } }
        internal StoredProceduresDocument StoredProceduresDocument { get { return _storedProceduresDocument; } }
        internal FunctionsDocument FunctionsDocument { get { return _functionsDocument; } }
        internal DataTypesDocument DataTypesDocument { get { return _dataTypesDocument; } }
        internal SchemasDocument SchemasDocument { get { return _schemasDocument; } }
        internal ColumnsDocument ColumnsDocument { get { return _columnsDocument; } }
        internal IndexesDocument IndexesDocument { get { return _indexesDocument; } }        
        internal DefaultValuesDocument DefaultValuesDocument { get { return _defaultValuesDocument; } }
        /// <summary>
        /// These two are auto-properties rather than backed fields, but, like the others, they are
        /// assigned only in ClearHtmlPages.
        /// </summary>
        internal ParametersDocument ParametersDocument { get; private set; }
        internal TriggersDocument TriggersDocument { get; private set; }


        /// <summary>
        /// The iterator hands out a plain sequence, so callers cannot cast it back to the list and
        /// change it. The loop rereads Count on each step, so pages added during enumeration are
        /// still yielded and no modification exception is thrown.
        /// </summary>
        internal IEnumerable<ViewDocument> ViewDocuments
        {
            get
            {
                for (int a = 0; a < _viewDocuments.Count; a++)
                {
                    yield return _viewDocuments[a];
                }
            }
        }

        /// <summary>
        /// Same pattern as ViewDocuments: a lazy, read-only walk over the list as it stands when
        /// each item is requested.
        /// </summary>
        internal IEnumerable<TableDocument> TableDocuments
        {
            get
            {
                for (int a = 0; a < _tableDocuments.Count; a++)
                {
                    yield return _tableDocuments[a];
                }
            }
        }

        /// <summary>
        /// Yields stored procedure pages in the name order set by CreateHtmlPages.
        /// </summary>
        internal IEnumerable<StoredProcedureDocument> StoredProcedureDocuments
        {
            get
            {
                for (int a = 0; a < _storedProcedureDocuments.Count; a++)
                {
                    yield return _storedProcedureDocuments[a];
                }
            }
        }

        /// <summary>
        /// Yields function pages in the name order set by CreateHtmlPages.
        /// </summary>
        internal IEnumerable<FunctionDocument> FunctionDocuments
        {
            get
            {
                for (int a = 0; a < _functionDocuments.Count; a++)
                {
                    yield return _functionDocuments[a];
                }
            }
        }

        /// <summary>
        /// Yields index pages, which cover indexes on both tables and views.
        /// </summary>
        internal IEnumerable<IndexDocument> IndexDocuments
        {
            get
            {
                for (int a = 0; a < _indexDocuments.Count; a++)
                {
                    yield return _indexDocuments[a];
                }
            }
        }
        /// <summary>
        /// Yields trigger pages, which cover database-level, table and view triggers together.
        /// </summary>
        internal IEnumerable<TriggerDocument> TriggerDocuments
        {
            get
            {
                for (int a = 0; a < _triggerDocuments.Count; a++)
                {
                    yield return _triggerDocuments[a];
                }
            }
        }
        
        /// <summary>
        /// The body is built only while _html is empty. Once CreateHtmlDocument's result is stored,
        /// later calls skip every AddCssLine and AddBodyLine below and return the stored text.
        /// </summary>
        internal override string GetHtml()
        {
            if (_html == "")
            {
                // Shared with the row delegate through the closure; each table resets it to true
                // so that every table's first data row is styled evenRow.
                Boolean evenRow = true;

                AddCssLine("      \t.propertyColumn {width: 300px; word-wrap: break-word;}");

                // The delegate both builds the row and flips evenRow, so rows alternate styling in
                // call order. For example, Name gets evenRow, Database Collation gets oddRow and
                // Data Space Usage gets evenRow again.
                Func<string, string, string> addPropertyLine =
                    new Func<string, string, string>
                    (

                        delegate(string property, string value)
                        {
                            // The empty class attribute is a placeholder that the next step
                            // replaces with evenRow or oddRow. The property text goes in
                            // unescaped, so callers must scrub any value that comes from data.
                            string line = "<tr class=\"\"><td class=\"property\">" + property + "</td><td class=\"value\">";

                            if (evenRow == true)
                            { line = line.Replace("class=\"\"", "class=\"evenRow\""); }
                            else
                            { line = line.Replace("class=\"\"", "class=\"oddRow\""); }

                            // A null or empty value becomes &nbsp; so the cell still renders. The
                            // non-short-circuit | is harmless because comparing a null string with
                            // == does not throw.
                            if (value == null | value == "")
                            { line += "&nbsp;"; }
                            else
                            { line += value; }

                            // The flip happens after the row is finished, so the current row's
                            // class reflects the value that held on entry.
                            line += "</td></tr>";

                            evenRow = !evenRow;

                            return line;
                        }

                    );


                // *** Now add the line(s) to the document
                evenRow = true;


                // Opens the wrapper that the closing div written after the extended properties
                // table ends; every section below must stay between the two.
                AddBodyLine("<div id=\"mainBody\">");

                // The server name is written as it stands, while the database name passes through
                // ScrubHtml.
                string topNavHtml = "<h2 id=\"topNav\">" + "Location: " + "<a href=\"http://index.html\">" + RootServer.Name + "</a> . " + ScrubHtml(_database.Name) + "</h2>";
                AddBodyLine(topNavHtml);

                AddBodyLine("<h2 id=\"title\">" + ScrubHtml(_database.Name) + " (SQL Server Relational Database)" + "</h2>");

                // **** Properties
                AddBodyLine("<h2>");
                // The image id, the id passed to toggleDiv and the div id below all share one
                // section name; renaming the section means changing all three together.
                AddBodyLine("<img id=\"img_databaseProperties\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('databaseProperties');\">Properties</a>");
                AddBodyLine("</h2>");


                // Target of the toggleDiv call above; the Options and Extended Properties sections
                // repeat the same heading, link and div layout with their own ids.
                AddBodyLine("<div id=\"databaseProperties\">");
                AddBodyLine("<table>");
                // The propertyColumn class used here is the one given a fixed width by the CSS
                // line added at the start of GetHtml.
                AddBodyLine("<colgroup><col class=\"propertyColumn\" /><col class=\"valueColumn\" /></colgroup>");
                AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");

                // Property labels are fixed literals, so only the values are scrubbed. Numeric
                // sizes go through ToString and then AddCommasToNumericString before scrubbing.
                AddBodyLine(addPropertyLine("Name", ScrubHtml(_database.Name)));
                AddBodyLine(addPropertyLine("Database Collation", ScrubHtml(_database.CollationName)));
                AddBodyLine(addPropertyLine("Data Space Usage (KB)", ScrubHtml(AddCommasToNumericString(_database.DataSpaceUsed.ToString()))));
                AddBodyLine(addPropertyLine("Index Space Usage (KB)", ScrubHtml(AddCommasToNumericString(_database.IndexSpaceUsed.ToString()))));
                AddBodyLine(addPropertyLine("Space Available (KB)", ScrubHtml(AddCommasToNumericString(_database.DataSpaceAvailable.ToString()))));
                AddBodyLine(addPropertyLine("Database Size (KB)", ScrubHtml(AddCommasToNumericString(_database.DatabaseSize.ToString()))));
                AddBodyLine(addPropertyLine("Creation Date", ScrubHtml(_database.CreateDate.ToString())));
                AddBodyLine(addPropertyLine("Compatibility Level", ScrubHtml(_database.CompatibilityLevel.ToString())));
                AddBodyLine(addPropertyLine("Description", ScrubHtml(_database.Description)));

                AddBodyLine("</table>");
                AddBodyLine("</div>");



                // **** Options
                evenRow = true;

                // Second collapsible section; its rows restart the even/odd striping because
                // evenRow was reset just above.
                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_databaseOptions\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('databaseOptions');\">Options</a>");
                AddBodyLine("</h2>");

                AddBodyLine("<div id=\"databaseOptions\">");
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"propertyColumn\" /><col class=\"valueColumn\" /></colgroup>");
                AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");

                // Each boolean option is written with bool.ToString, so the cell shows True or
                // False. Options that are not booleans use the text description that Database
                // provides.
                AddBodyLine(addPropertyLine("Ansi Nulls Default", ScrubHtml(_database.IsAnsiNullDefaultOn.ToString())));
                AddBodyLine(addPropertyLine("Ansi Null Enabled", ScrubHtml(_database.IsAnsiNullsOn.ToString())));
                AddBodyLine(addPropertyLine("Ansi Padding Enabled", ScrubHtml(_database.IsAnsiPaddingOn.ToString())));
                AddBodyLine(addPropertyLine("Ansi Warnings Enabled", ScrubHtml(_database.IsAnsiWarningsOn.ToString())));
                AddBodyLine(addPropertyLine("Arithmetic Abort Enabled", ScrubHtml(_database.IsArithAbortOn.ToString())));
                AddBodyLine(addPropertyLine("Auto Close", ScrubHtml(_database.IsAutoCloseOn.ToString())));
                AddBodyLine(addPropertyLine("Auto Create Statistics", ScrubHtml(_database.IsAutoCreateStatsOn.ToString())));
                AddBodyLine(addPropertyLine("Auto Shrink", ScrubHtml(_database.IsAutoShrinkOn.ToString())));
                AddBodyLine(addPropertyLine("Auto Update Statistics", ScrubHtml(_database.IsAutoUpdateStatsOn.ToString())));
                AddBodyLine(addPropertyLine("Broker Enabled", ScrubHtml(_database.IsBrokerEnabled.ToString())));
                AddBodyLine(addPropertyLine("Close Cursors On Commit Enabled", ScrubHtml(_database.IsCursorCloseOnCommitOn.ToString())));
                AddBodyLine(addPropertyLine("Database Ownership Chaining", ScrubHtml(_database.IsDBChainingOn.ToString())));
                AddBodyLine(addPropertyLine("Is Parameteriziation Forced", ScrubHtml(_database.IsParameterizationForced.ToString())));
                AddBodyLine(addPropertyLine("Local Cursors Default", ScrubHtml(_database.IsLocalCursorDefault.ToString())));
                AddBodyLine(addPropertyLine("Numeric Round Abort Enabled", ScrubHtml(_database.IsNumericRoundAbortOn.ToString())));
                AddBodyLine(addPropertyLine("Page Verify Type", ScrubHtml(_database.PageVerifyOptionDescription)));
                AddBodyLine(addPropertyLine("Quoted Identifiers Enabled", ScrubHtml(_database.IsQuotedIdentifierOn.ToString())));
                AddBodyLine(addPropertyLine("Read Only", ScrubHtml(_database.IsReadOnly.ToString())));
                AddBodyLine(addPropertyLine("Recovery Model", ScrubHtml(_database.RecoveryModelDescription)));
                AddBodyLine(addPropertyLine("Snapshot Isolation State", ScrubHtml(_database.SnapshotIsolationStateDescription)));
                AddBodyLine(addPropertyLine("Trustworthy", ScrubHtml(_database.IsTrustWorthyOn.ToString())));
                AddBodyLine(addPropertyLine("Database User Access", ScrubHtml(_database.UserAccessDescription)));


                AddBodyLine("</table>");
                AddBodyLine("</div>");


                // **** Extended Properties
                evenRow = true;

                // Third collapsible section; its rows come from the database's extended property
                // collection rather than fixed labels.
                AddBodyLine("<h2>");
                AddBodyLine("<img id=\"img_extendedProperties\" src=\"" + Document.RootFolderPath + "minus.jpg\"> ");
                AddBodyLine("<a href=\"javascript:;\" onmousedown=\"toggleDiv('extendedProperties');\">Extended Properties</a>");
                AddBodyLine("</h2>");

                AddBodyLine("<div id=\"extendedProperties\">");
                AddBodyLine("<table>");
                AddBodyLine("<colgroup><col class=\"propertyColumn\" /><col class=\"valueColumn\" /></colgroup>");
                AddBodyLine("<tr><th>Name</th><th>Value</th></tr>");

                // An empty collection leaves the table with only its header row.
                foreach (ExtendedProperty extendedProperty in _database.ExtendedProperties)
                {
                    // Unlike the fixed labels above, extended property names come from the
                    // database, so both the name and the value are scrubbed before they reach the
                    // delegate.
                    AddBodyLine(addPropertyLine(ScrubHtml(extendedProperty.Name), ScrubHtml(extendedProperty.Value)));
                }

                AddBodyLine("</table>");
                AddBodyLine("</div>");




                // Closes the mainBody wrapper opened before the navigation heading.
                AddBodyLine("</div>");




                //*** Close HTML
                _html = CreateHtmlDocument();


            }


            // Returns the cached text whether it was built on this call or an earlier one.
            return _html;

        }
        

        /// <summary>
        /// Replaces every summary page with a new instance for the current database and empties the
        /// per-object lists. It must run before the summary properties are read, since they are
        /// null until then.
        /// </summary>
        internal void ClearHtmlPages()
        {
            this._viewsDocument = new ViewsDocument(_database);
            this._tablesDocument = new TablesDocument(_database);
            this._storedProceduresDocument = new StoredProceduresDocument(_database);
            this._functionsDocument = new FunctionsDocument(_database);
            this._dataTypesDocument = new DataTypesDocument(_database);
            this._schemasDocument = new SchemasDocument(_database);
            this._columnsDocument = new ColumnsDocument(_database);
            this._indexesDocument = new IndexesDocument(_database);
            this._defaultValuesDocument = new DefaultValuesDocument(_database);
            this.ParametersDocument = new ParametersDocument(_database);
            this.TriggersDocument = new TriggersDocument(_database);

            _viewDocuments.Clear();
            _tableDocuments.Clear();
            _storedProcedureDocuments.Clear();
            _functionDocuments.Clear();
            _indexDocuments.Clear();
            _triggerDocuments.Clear();
        }

        /// <summary>
        /// Each group is built with a LINQ query that runs when its foreach starts. Results are
        /// sorted by object name alone, and OrderBy is stable, so same-named objects in different
        /// schemas keep the order in which the schemas yield them.
        /// </summary>
        internal void CreateHtmlPages()
        {

            // **** Create each of the ViewDocuments
            foreach (View view in
                (from e in _database.Schemas.SelectMany(schema => schema.Views, (schema, view) => new { schema, view })
                 orderby e.view.Name
                 select e.view))
            {
                // One page per view, appended in sorted order; the list is not cleared here.
                ViewDocument viewDocument = new ViewDocument(view);
                _viewDocuments.Add(viewDocument);
            }


            // **** Create each of the TableDocuments
            foreach (Table table in
                (from e in _database.Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table })
                 where e.table.Type == DatabaseObjectType.UserTable //*** Don't include system documents
                 orderby e.table.Name
                 select e.table))
            {
                // The where clause limits table pages to user tables, unlike the index and trigger
                // queries below, which walk every table in each schema.
                TableDocument tableDocument = new TableDocument(table);
                _tableDocuments.Add(tableDocument);
            }

            // **** Create each of the StoredProcedureDocuments
            foreach (StoredProcedure storedProcedure in
                (from e in _database.Schemas.SelectMany(schema => schema.StoredProcedures, (schema, storedProcedure) => new { schema, storedProcedure })
                 orderby e.storedProcedure.Name
                 select e.storedProcedure))
            {
                // One page per stored procedure across all schemas.
                StoredProcedureDocument storedProcedureDocument = new StoredProcedureDocument(storedProcedure);
                _storedProcedureDocuments.Add(storedProcedureDocument);
            }

            // **** Create each of the FunctionDocuments
            foreach (Function function in
                (from e in _database.Schemas.SelectMany(schema => schema.Functions, (schema, function) => new { schema, function })
                 orderby e.function.Name
                 select e.function))
            {
                // One page per function across all schemas.
                FunctionDocument functionDocument = new FunctionDocument(function);
                _functionDocuments.Add(functionDocument);
            }

            // **** Create each of the IndexDocuments

            var tableIndexes = _database.Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table })
                .SelectMany(e => e.table.Indexes, (e, index) => index);


            // View indexes are gathered the same way as table indexes, so indexed views get index
            // pages too.
            var viewIndexes = _database.Schemas.SelectMany(schema => schema.Views, (schema, view) => new { schema, view })
               .SelectMany(e => e.view.Indexes, (e, index) => index);

            // Union drops duplicates using Index's equality, so an index that both sequences yield
            // gets only one page.
            var allIndexes = tableIndexes.Union(viewIndexes);

            foreach (Index index in
                (from e in allIndexes
                 orderby e.Name
                 select e))
            {
                // Pages are created in ascending index name, which is the order IndexDocuments
                // later yields.
                IndexDocument indexDocument = new IndexDocument(index);

                _indexDocuments.Add(indexDocument);
            }

            // **** Create each of the TriggerDocuments
            
            var tableTriggers = _database.Schemas
                .SelectMany(schema => schema.Tables, (schema, table) => new { schema, table })
                .SelectMany(e => e.table.Triggers, (e, trigger) => trigger);


            // Database-level triggers are read from the database itself rather than from any
            // schema.
            var databaseTriggers = _database
                .Triggers
                .Select(trigger => trigger);

            var viewTriggers = _database.Schemas
                .SelectMany(schema => schema.Views, (schema, view) => new { schema, view })
                .SelectMany(e => e.view.Triggers, (e, trigger) => trigger);

            // The three trigger sources are merged with Union, so duplicates are removed under
            // Trigger's equality before sorting.
            var allTriggers = tableTriggers.Union(databaseTriggers).Union(viewTriggers);

            foreach (Trigger trigger in
                (from trigger in allTriggers
                 orderby trigger.Name
                 select trigger))
            {
                // Pages are created in ascending trigger name across all three sources, so a
                // database trigger can fall between two table triggers.
                TriggerDocument triggerDocument = new TriggerDocument(trigger);

                _triggerDocuments.Add(triggerDocument);
            }


            
        }

    }
}
