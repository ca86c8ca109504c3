/*
 * Reads every row of SQL Server's sys.extended_properties, ordered by class, major_id and
 * minor_id, and attaches each one to the already-loaded model object it describes. Database-level
 * rows (class 0) go to the database itself. Rows with minor_id 0 are matched by major_id against
 * schemas, tables, views, procedures, functions, defaults, keys, check constraints and triggers,
 * in a fixed order. Other rows are matched as indexes, columns or parameters using both ids. The
 * schemas, their child objects and the trigger list must be populated before this runs, because it
 * only searches them and creates no owners.
 */
using System;
using System.Data.SqlClient;
using System.Linq;

namespace GarnoNix.SqlServer
{
    public sealed partial class Database
    {
        /// <summary>
        /// Streams the catalog rows through one SqlDataReader. For each row it builds an
        /// ExtendedProperty and hands it to the first owner that matches; a row with no owner is
        /// left out of the model.
        /// </summary>
        private void Load2005_ExtendedProperties()
        {
            // The ORDER BY groups rows by class and owner, so all properties of one object arrive
            // together. unmatchedCount tallies minor_id 0 rows that no collection below claimed.
            var query = "select * from sys.extended_properties order by class, major_id, minor_id"; SqlDataReader reader = Server.GetDataReader(query); int unmatchedCount = 0; while (reader.Read())
            {
                // Convert.ToString turns a NULL column (DBNull) into an empty string, so a
                // property always gets a string name and value. The sql_variant value is flattened
                // to its string form.
                ExtendedProperty property = new ExtendedProperty(Convert.ToString(reader["name"]), Convert.ToString(reader["value"]));
                // Class 0 rows describe the database itself. An MS_Description row also sets
                // Description, and every such row is stored in _extendedProperties with Database
                // pointing back here. Convert.ToInt32 throws on a NULL class or minor_id.
                if (Convert.ToInt32(reader["class"]) == 0) { if (Convert.ToString(reader["name"]) == "MS_Description") Description = Convert.ToString(reader["value"]); property.Database = this; _extendedProperties.Add(property); }
                else
                    if (Convert.ToInt32(reader["minor_id"]) == 0)
                {
                    // For object-level rows the class column is not consulted. Each block below
                    // searches one kind of object for an Id equal to major_id and sets found when
                    // it claims the row, so the block order decides the owner if ids overlap
                    // across kinds. Example: a row with major_id 42 and minor_id 0, where no
                    // schema has id 42 but a table does, is claimed by the table block, and every
                    // later block is skipped.
                    bool found = false;
                    if (!found)
                    {
                        // SingleOrDefault yields null when no schema has this id and throws
                        // InvalidOperationException if two do. The same holds for every lookup
                        // below, so ids must be unique within each searched collection.
                        var schemaList = Schemas; var schemaQuery = from schema in schemaList where schema.Id == Convert.ToInt32(reader["major_id"]) select schema; var matchedSchema = schemaQuery.SingleOrDefault(); if (matchedSchema != null)
                        {
                            // On a match, an MS_Description value is copied to the owner's
                            // Description, the property is linked back to its owner, and it is
                            // added to the owner's own list. Later blocks repeat this pattern.
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedSchema.Description = Convert.ToString(reader["value"]); property.Schema = matchedSchema; matchedSchema.AddExtendedProperty(property); found = true;
                        }
                    }
                    if (!found)
                    {
                        // Flattens every table of every schema into one sequence, so a table is
                        // found by id whichever schema holds it. Because the query is lazy,
                        // major_id is converted again for each candidate as SingleOrDefault
                        // evaluates it.
                        var tablePairs = from schema in Schemas from table in schema.Tables select new
                        { schema, table }; var tableQuery = from tableTemp in tablePairs where tableTemp.table.Id == Convert.ToInt32(reader["major_id"]) select tableTemp.table; var matchedTable = tableQuery.SingleOrDefault(); if (matchedTable != null)
                        {
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedTable.Description = Convert.ToString(reader["value"]); property.Table = matchedTable; matchedTable.AddExtendedProperty(property); found = true;
                        }
                    }
                    if (!found)
                    {
                        // Views are searched the same way as tables but after them, so a view is
                        // considered only when no schema or table has this id.
                        var viewPairs = from schema in Schemas from view in schema.Views select new
                        { schema, view }; var viewQuery = from viewTemp in viewPairs where viewTemp.view.Id == Convert.ToInt32(reader["major_id"]) select viewTemp.view; var matchedView = viewQuery.SingleOrDefault(); if (matchedView != null)
                        {
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedView.Description = Convert.ToString(reader["value"]); property.View = matchedView; matchedView.AddExtendedProperty(property); found = true;
                        }
                    }
                    if (!found)
                    {
                        // Stored procedures come next. A match sets property.StoredProcedure and,
                        // for MS_Description, the procedure's Description.
                        var sprocPairs = from schema in Schemas from sproc in schema.StoredProcedures select new
                        { schema, sproc }; var sprocQuery = from sprocTemp in sprocPairs where sprocTemp.sproc.Id == Convert.ToInt32(reader["major_id"]) select sprocTemp.sproc; var matchedSproc = sprocQuery.SingleOrDefault(); if (matchedSproc != null)
                        {
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedSproc.Description = Convert.ToString(reader["value"]); property.StoredProcedure = matchedSproc; matchedSproc.AddExtendedProperty(property); found = true;
                        }
                    }
                    if (!found)
                    {
                        // Functions are the last module kind searched before the table
                        // sub-objects.
                        var functionPairs = from schema in Schemas from function in schema.Functions select new
                        { schema, function }; var functionQuery = from functionTemp in functionPairs where functionTemp.function.Id == Convert.ToInt32(reader["major_id"]) select functionTemp.function; var matchedFunction = functionQuery.SingleOrDefault(); if (matchedFunction != null)
                        {
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedFunction.Description = Convert.ToString(reader["value"]); property.Function = matchedFunction; matchedFunction.AddExtendedProperty(property); found = true;
                        }
                    }
                    if (!found)
                    {
                        // Default-value objects hang off columns, so every column of every table
                        // is visited, and columns without a DefaultValue are skipped before their
                        // Id is read. Unlike the earlier blocks, a match here changes no
                        // Description; the property is only linked and added.
                        var columnPairs = from table in (from schema in Schemas from table in schema.Tables select new
                        { schema, table }) from column in table.table.Columns select new
                        { table, column }; var defaultValueQuery = from columnTemp in columnPairs where (columnTemp.column.DefaultValue != null && columnTemp.column.DefaultValue.Id == Convert.ToInt32(reader["major_id"])) select columnTemp.column.DefaultValue; var matchedDefaultValue = defaultValueQuery.SingleOrDefault(); if (matchedDefaultValue != null) { property.DefaultValue = matchedDefaultValue; matchedDefaultValue.AddExtendedProperty(property); found = true; }
                    }
                    if (!found)
                    {
                        // Foreign keys are searched across all tables. As with defaults, an
                        // MS_Description row is stored only as an ordinary property on the key.
                        var foreignKeyPairs = from table in (from schema in Schemas from table in schema.Tables select new
                        { schema, table }) from foreignKey in table.table.ForeignKeys select new
                        { table, foreignKey }; var foreignKeyQuery = from foreignKeyTemp in foreignKeyPairs where foreignKeyTemp.foreignKey.Id == Convert.ToInt32(reader["major_id"]) select foreignKeyTemp.foreignKey; var matchedForeignKey = foreignKeyQuery.SingleOrDefault(); if (matchedForeignKey != null) { property.ForeignKey = matchedForeignKey; matchedForeignKey.AddExtendedProperty(property); found = true; }
                    }
                    if (!found)
                    {
                        // Check constraints are reached through columns, so a constraint not held
                        // in a loaded column's CheckConstraint is never found here. The null test
                        // stops columns without one from being dereferenced.
                        var checkColumnPairs = from table in (from schema in Schemas from table in schema.Tables select new
                        { schema, table }) from column in table.table.Columns select new
                        { table, column }; var checkConstraintQuery = from columnTemp in checkColumnPairs where (columnTemp.column.CheckConstraint != null && columnTemp.column.CheckConstraint.Id == Convert.ToInt32(reader["major_id"])) select columnTemp.column.CheckConstraint; var matchedCheckConstraint = checkConstraintQuery.SingleOrDefault(); if (matchedCheckConstraint != null) { property.CheckConstraint = matchedCheckConstraint; matchedCheckConstraint.AddExtendedProperty(property); found = true; }
                    }
                    if (!found)
                    {
                        // Each table contributes at most its one PrimaryKey. Tables without one
                        // are filtered out by the null test before the Id comparison.
                        var primaryKeyPairs = from schema in Schemas from table in schema.Tables select new
                        { schema, table }; var primaryKeyQuery = from tableTemp in primaryKeyPairs where (tableTemp.table.PrimaryKey != null && tableTemp.table.PrimaryKey.Id == Convert.ToInt32(reader["major_id"])) select tableTemp.table.PrimaryKey; var matchedPrimaryKey = primaryKeyQuery.SingleOrDefault(); if (matchedPrimaryKey != null) { property.PrimaryKey = matchedPrimaryKey; matchedPrimaryKey.AddExtendedProperty(property); found = true; }
                    }
                    if (!found)
                    {
                        // _triggers is searched before table and view triggers. A trigger found
                        // here keeps the row, and the later trigger blocks are skipped.
                        var triggerList = _triggers; var triggerQuery = from trigger in triggerList where trigger.Id == Convert.ToInt32(reader["major_id"]) select trigger; var matchedTrigger = triggerQuery.SingleOrDefault(); if (matchedTrigger != null)
                        {
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedTrigger.Description = Convert.ToString(reader["value"]); property.Trigger = matchedTrigger; matchedTrigger.AddExtendedProperty(property); found = true;
                        }
                    }
                    if (!found)
                    {
                        // Triggers owned by tables are found by walking schema, then table, then
                        // each table's Triggers list. This lookup uses _schemas rather than
                        // Schemas, as do all remaining lookups.
                        var tableTriggerTables = from schema in _schemas from table in schema.Tables select new
                        { schema, table }; var tableTriggerPairs = from tableTemp in tableTriggerTables from trigger in tableTemp.table.Triggers select new
                        { tableTemp, trigger }; var tableTriggerQuery = from triggerTemp in tableTriggerPairs where triggerTemp.trigger.Id == Convert.ToInt32(reader["major_id"]) select triggerTemp.trigger; var matchedTableTrigger = tableTriggerQuery.SingleOrDefault(); if (matchedTableTrigger != null)
                        {
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedTableTrigger.Description = Convert.ToString(reader["value"]); property.Trigger = matchedTableTrigger; matchedTableTrigger.AddExtendedProperty(property); found = true;
                        }
                    }
                    if (!found)
                    {
                        // View triggers are the final object-level candidate. All three trigger
                        // searches store their match in property.Trigger.
                        var viewTriggerViews = from schema in _schemas from view in schema.Views select new
                        { schema, view }; var viewTriggerPairs = from viewTemp in viewTriggerViews from trigger in viewTemp.view.Triggers select new
                        { viewTemp, trigger }; var viewTriggerQuery = from triggerTemp in viewTriggerPairs where triggerTemp.trigger.Id == Convert.ToInt32(reader["major_id"]) select triggerTemp.trigger; var matchedViewTrigger = viewTriggerQuery.SingleOrDefault(); if (matchedViewTrigger != null)
                        {
                            if (Convert.ToString(reader["name"]) == "MS_Description") matchedViewTrigger.Description = Convert.ToString(reader["value"]); property.Trigger = matchedViewTrigger; matchedViewTrigger.AddExtendedProperty(property); found = true;
                        }
                    }
                    // A row that no block claimed only increments unmatchedCount, and its property
                    // object is discarded.
                    if (!found) unmatchedCount++;
                }
                else
                {
                    // A row with a non-zero minor_id names a sub-object: major_id selects the
                    // parent and minor_id the child within it. Here the class column decides which
                    // kind of child is searched. childFound starts false, so the first block
                    // always runs.
                    bool childFound = false; if (!childFound)
                    {
                        // For index rows the parent may be a table or a view, and tables are tried
                        // first.
                        if (Convert.ToInt32(reader["class"]) == (int)ExtendedProperty.Classes.Index)
                        {
                            // First narrows to the table whose Id equals major_id, then searches
                            // that table's Indexes for the Id equal to minor_id. Example: major_id
                            // 42 with minor_id 2 selects index 2 of table 42, so index ids need
                            // only be unique within one parent.
                            var indexTables = from schema in _schemas from table in schema.Tables select new
                            { schema, table }; var indexTableQuery = from tableTemp in indexTables where tableTemp.table.Id == Convert.ToInt32(reader["major_id"]) select tableTemp; var tableIndexPairs = from tableTemp in indexTableQuery from index in tableTemp.table.Indexes select new
                            { tableTemp, index }; var tableIndexQuery = from indexTemp in tableIndexPairs where indexTemp.index.Id == Convert.ToInt32(reader["minor_id"]) select indexTemp.index; var matchedTableIndex = tableIndexQuery.SingleOrDefault(); if (matchedTableIndex != null)
                            {
                                if (Convert.ToString(reader["name"]) == "MS_Description") matchedTableIndex.Description = Convert.ToString(reader["value"]); property.Index = matchedTableIndex; matchedTableIndex.AddExtendedProperty(property); childFound = true;
                            } if (!childFound)
                            {
                                // Reached only when no table index matched, so a view index is
                                // found only if no table with the same id has an index with that
                                // minor_id.
                                var indexViews = from schema in _schemas from view in schema.Views select new
                                { schema, view }; var indexViewQuery = from viewTemp in indexViews where viewTemp.view.Id == Convert.ToInt32(reader["major_id"]) select viewTemp; var viewIndexPairs = from viewTemp in indexViewQuery from index in viewTemp.view.Indexes select new
                                { viewTemp, index }; var viewIndexQuery = from indexTemp in viewIndexPairs where indexTemp.index.Id == Convert.ToInt32(reader["minor_id"]) select indexTemp.index; var matchedViewIndex = viewIndexQuery.SingleOrDefault(); if (matchedViewIndex != null)
                                {
                                    if (Convert.ToString(reader["name"]) == "MS_Description") matchedViewIndex.Description = Convert.ToString(reader["value"]); property.Index = matchedViewIndex; matchedViewIndex.AddExtendedProperty(property); childFound = true;
                                }
                            }
                        } if (!childFound)
                        {
                            // Column rows are matched only against tables. A column property on a
                            // view is left unclaimed and, unlike object-level rows, is not
                            // counted.
                            if (Convert.ToInt32(reader["class"]) == (int)ExtendedProperty.Classes.Column)
                            {
                                // The column's Id must equal minor_id within the table selected by
                                // major_id. An MS_Description value becomes the column's
                                // Description.
                                var columnTables = from schema in _schemas from table in schema.Tables select new
                                { schema, table }; var columnTableQuery = from tableTemp in columnTables where tableTemp.table.Id == Convert.ToInt32(reader["major_id"]) select tableTemp; var tableColumnPairs = from tableTemp in columnTableQuery from column in tableTemp.table.Columns select new
                                { tableTemp, column }; var tableColumnQuery = from columnTemp in tableColumnPairs where columnTemp.column.Id == Convert.ToInt32(reader["minor_id"]) select columnTemp.column; var matchedColumn = tableColumnQuery.SingleOrDefault(); if (matchedColumn != null)
                                {
                                    if (Convert.ToString(reader["name"]) == "MS_Description") matchedColumn.Description = Convert.ToString(reader["value"]); property.Column = matchedColumn; matchedColumn.AddExtendedProperty(property); childFound = true;
                                }
                            }
                        } if (!childFound)
                        {
                            // Parameter rows are tried against stored procedures first, then
                            // against functions in the next block.
                            if (Convert.ToInt32(reader["class"]) == (int)ExtendedProperty.Classes.Parameter)
                            {
                                // A matching procedure parameter only receives the MS_Description
                                // text as its Description. The property object is not linked to
                                // the parameter or stored in any list, and other property names
                                // leave the parameter unchanged.
                                var parameterSprocs = from schema in _schemas from sproc in schema.StoredProcedures select new
                                { schema, sproc }; var parameterSprocQuery = from sprocTemp in parameterSprocs where sprocTemp.sproc.Id == Convert.ToInt32(reader["major_id"]) select sprocTemp; var sprocParameterPairs = from sprocTemp in parameterSprocQuery from parameter in sprocTemp.sproc.Parameters select new
                                { sprocTemp, parameter }; var sprocParameterQuery = from parameterTemp in sprocParameterPairs where parameterTemp.parameter.Id == Convert.ToInt32(reader["minor_id"]) select parameterTemp.parameter; var matchedSprocParameter = sprocParameterQuery.SingleOrDefault(); if (matchedSprocParameter != null) { if (Convert.ToString(reader["name"]) == "MS_Description") matchedSprocParameter.Description = Convert.ToString(reader["value"]); childFound = true; }
                            }
                        } if (!childFound)
                        {
                            // The class test is repeated because this block runs whenever nothing
                            // above claimed the row, including rows of other classes.
                            if (Convert.ToInt32(reader["class"]) == (int)ExtendedProperty.Classes.Parameter)
                            {
                                // Function parameters follow the same rule as procedure
                                // parameters: the parent is chosen by major_id and the child by
                                // minor_id, and only Description is updated.
                                var parameterFunctions = from schema in _schemas from function in schema.Functions select new
                                { schema, function }; var parameterFunctionQuery = from functionTemp in parameterFunctions where functionTemp.function.Id == Convert.ToInt32(reader["major_id"]) select functionTemp; var functionParameterPairs = from functionTemp in parameterFunctionQuery from parameter in functionTemp.function.Parameters select new
                                { functionTemp, parameter }; var functionParameterQuery = from parameterTemp in functionParameterPairs where parameterTemp.parameter.Id == Convert.ToInt32(reader["minor_id"]) select parameterTemp.parameter; var matchedFunctionParameter = functionParameterQuery.SingleOrDefault(); if (matchedFunctionParameter != null) { if (Convert.ToString(reader["name"]) == "MS_Description") matchedFunctionParameter.Description = Convert.ToString(reader["value"]); childFound = true; }
                            }
                        }
                    }
                }
            }
            // Closes the reader after the last row. This line is reached only when the loop
            // finishes without throwing.
            reader.Close();
        }
    }
}
