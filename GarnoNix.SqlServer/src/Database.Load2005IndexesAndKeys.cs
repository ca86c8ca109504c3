/*
 * Reads SQL Server catalog views and attaches indexes, primary keys and foreign keys to the table
 * and view objects already held in Schemas. Each loader runs one query and walks its rows. It
 * matches each row to an in-memory object by catalog ids such as object_id, index_id and
 * column_id, and skips rows that match nothing. Load2005_Indexes must run before
 * Load2005_PrimaryKeys, which looks up the index flagged IsPrimaryKey and its columns. All three
 * loaders need schemas, tables, views and their columns to be loaded first. Foreign keys are built
 * in two passes: the key rows first, then their column pairs.
 */
using System;
using System.Linq;

namespace GarnoNix.SqlServer
{
    public sealed partial class Database 
    {
        #region Functions
        
        /// <summary>
        /// Works in two passes. The first creates an Index for each sys.indexes row and attaches it
        /// to its owning table or view. The second fills those indexes with IndexColumn entries
        /// from sys.index_columns, matched on object_id plus index_id.
        /// </summary>
        private void Load2005_Indexes()
        {
            // Type 0 is a heap, which has no index structure, so it is excluded. The join is on
            // the owning object, so create_date and modify_date are the table's or view's dates,
            // not the index's own.
            string sqlString = @"
                            select si.*, so.create_date, so.modify_date
                            from sys.indexes si
                            inner join sys.objects so on so.object_id = si.object_id
                            where si.type <> 0
                          ";

            var reader = Server.GetDataReader(sqlString);
            while (reader.Read())
            {
                Index tempIndex = null;
                // Tables are searched before views. SingleOrDefault throws if two tables share the
                // id. The lambda reads the reader's current row, so it must be evaluated before
                // the next Read.
                var tempTable = Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["object_id"])).Select(t => t.table).SingleOrDefault();
                if (tempTable != null)
                {
                    tempIndex = new Index(tempTable);
                    tempTable.AddIndex(tempIndex);
                }

                if (tempIndex == null)
                {
                    // Only reached when no table matched. Rows whose object is neither a loaded
                    // table nor a loaded view leave tempIndex null and are ignored.
                    var tempView = Schemas.SelectMany(schema => schema.Views, (schema, view) => new { schema, view }).Where(t => t.view.Id == Convert.ToInt32(reader["object_id"])).Select(t => t.view).SingleOrDefault();
                    if (tempView != null)
                    {
                        tempIndex = new Index(tempView);
                        tempView.AddIndex(tempIndex);
                    }
                }
        
                if (tempIndex != null)
                {
                    tempIndex.Name = Convert.ToString(reader["name"]);
                    tempIndex.Id = Convert.ToInt32(reader["index_id"]);
                    // Maps the catalog type code as 1 clustered, 2 nonclustered, 3 XML and 4
                    // spatial. Any other code, such as 5 or 6, becomes Undefined.
                    if (Convert.ToInt32(reader["type"]) == 1)
                    {
                        tempIndex.Type = IndexType.Clustered;
                    }
                    else if (Convert.ToInt32(reader["type"]) == 2)
                    {
                        tempIndex.Type = IndexType.Nonclustered;
                    }
                    else if (Convert.ToInt32(reader["type"]) == 3)
                    {
                        tempIndex.Type = IndexType.XML;
                    }
                    else if (Convert.ToInt32(reader["type"]) == 4)
                    {
                        tempIndex.Type = IndexType.Spacial;
                    }
                    else
                    {
                        tempIndex.Type = IndexType.Undefined;
                    }
                    tempIndex.IsUnique = Convert.ToBoolean(reader["is_unique"]);
                    tempIndex.IgnoreDuplicateKey = Convert.ToBoolean(reader["ignore_dup_key"]);
                    tempIndex.IsPrimaryKey = Convert.ToBoolean(reader["is_primary_key"]);
                    tempIndex.IsUniqueConstraint = Convert.ToBoolean(reader["is_unique_constraint"]);
                    tempIndex.IsDisabled = Convert.ToBoolean(reader["is_disabled"]);
                    tempIndex.AllowRowLocks = Convert.ToBoolean(reader["allow_row_locks"]);
                    tempIndex.AllowPageLocks = Convert.ToBoolean(reader["allow_page_locks"]);
                    tempIndex.CreationDate = Convert.ToDateTime(reader["create_date"]);
                    tempIndex.ModifyDate = Convert.ToDateTime(reader["modify_date"]);
                }
            }
            reader.Close();

            /* Build Index Columns */
            sqlString = @"select * from sys.index_columns";
            // Reads every index column row in the database. Rows whose index was not created in
            // the first pass find no parent and are dropped.
            reader = Server.GetDataReader(sqlString);

            while (reader.Read())
            {
                // index_id is unique only within one object, so the lookup narrows to the
                // object_id first and then matches the index_id. For example, index 1 on table 100
                // and index 1 on table 200 stay distinct.
                var parentIndex = Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["object_id"])).SelectMany(t => t.table.Indexes, (t, index) => new { t, index }).Where(t => t.index.Id == Convert.ToInt32(reader["index_id"])).Select(t => t.index).SingleOrDefault();
                if (parentIndex == null)
                {
                    parentIndex = Schemas.SelectMany(schema => schema.Views, (schema, view) => new { schema, view }).Where(t => t.view.Id == Convert.ToInt32(reader["object_id"])).SelectMany(t => t.view.Indexes, (t, index) => new { t, index }).Where(t => t.index.Id == Convert.ToInt32(reader["index_id"])).Select(t => t.index).SingleOrDefault();
                }

                if (parentIndex != null)
                {
                    var indexColumn = new IndexColumn(parentIndex);
                    indexColumn.IsDescending = Convert.ToBoolean(reader["is_descending_key"]);
                    indexColumn.IsIncluded = Convert.ToBoolean(reader["is_included_column"]);
                    // key_ordinal is the column's position within the key. Included columns report
                    // 0.
                    indexColumn.Order = Convert.ToInt32(reader["key_ordinal"]);
                    // The index's owner decides whether the column is looked up among table
                    // columns or view columns. A null Table is taken to mean an index on a view.
                    if (parentIndex.Table != null)
                        indexColumn.Column = Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["object_id"])).SelectMany(t => t.table.Columns, (t, column) => new { t, column }).Where(t => t.column.Id == Convert.ToInt32(reader["column_id"])).Select(t => t.column).SingleOrDefault();
                    else
                        indexColumn.Column = Schemas.SelectMany(schema => schema.Views, (schema, view) => new { schema, view }).Where(t => t.view.Id == Convert.ToInt32(reader["object_id"])).SelectMany(t => t.view.Columns, (t, column) => new { t, column }).Where(t => t.column.Id == Convert.ToInt32(reader["column_id"])).Select(t => t.column).SingleOrDefault();

                    // Columns that cannot be resolved are not added, so every IndexColumn added
                    // here has a non-null Column.
                    if (indexColumn.Column != null)
                    {
                        parentIndex.AddColumn(indexColumn);
                    }
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Creates one PrimaryKey for each 'PK' row in sys.objects. It links that key both ways
        /// with the table's primary-key index from Load2005_Indexes and marks each key column.
        /// </summary>
        private void Load2005_PrimaryKeys()
        {
            string sqlString = @"select * from sys.objects where type = 'PK'";
            
            var reader = Server.GetDataReader(sqlString);
            while (reader.Read())
            {
                // parent_object_id is the table the constraint belongs to. The schema filter also
                // requires that table to be in the constraint's schema.
                var tempTable = Schemas.Where(schema => schema.Id == Convert.ToInt32(reader["schema_id"])).SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["parent_object_id"])).Select(t => t.table).SingleOrDefault();
                if (tempTable != null)
                {
                    tempTable.PrimaryKey = new PrimaryKey(tempTable);
                    tempTable.PrimaryKey.Id = Convert.ToInt32(reader["object_id"]);
                    tempTable.PrimaryKey.Name = Convert.ToString(reader["name"]);
                    tempTable.PrimaryKey.CreateDate = Convert.ToDateTime(reader["create_date"]);
                    tempTable.PrimaryKey.ModifyDate = Convert.ToDateTime(reader["modify_date"]);
                    tempTable.PrimaryKey.IsMicrosoftShipped = Convert.ToBoolean(reader["is_ms_shipped"]);
                    // Relies on IsPrimaryKey being set from sys.indexes, and SingleOrDefault
                    // throws if a table has two such indexes. If indexes were not loaded, no link
                    // is made and the columns stay unmarked.
                    var pkIndex = Schemas.Where(schema => schema.Id == Convert.ToInt32(reader["schema_id"])).SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["parent_object_id"])).SelectMany(t => t.table.Indexes, (t, index) => new { t, index }).Where(t => t.index.IsPrimaryKey).Select(t => t.index).SingleOrDefault();
                    if (pkIndex != null)
                    {
                        pkIndex.PrimaryKey = tempTable.PrimaryKey;
                        tempTable.PrimaryKey.Index = pkIndex;
                        foreach (IndexColumn indexColumn in pkIndex.IndexColumns)
                        {
                            indexColumn.Column.IsPrimaryKey = true;
                        }
                    }
                }
            }
            reader.Close();
        }
        
        /// <summary>
        /// Uses two passes because sys.foreign_keys holds one row per constraint and
        /// sys.foreign_key_columns holds one row per column pair. The keys must exist before their
        /// columns can be attached.
        /// </summary>
        private void Load2005_ForeignKeys()
        {
            string sqlString = @"select * from sys.foreign_keys";
            
            var reader = Server.GetDataReader(sqlString);
            while (reader.Read())
            {
                var tempTable = Schemas.Where(schema => schema.Id == Convert.ToInt32(reader["schema_id"])).SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["parent_object_id"])).Select(t => t.table).SingleOrDefault();
                if (tempTable != null)
                {
                    var fk = new ForeignKey(tempTable);
                    fk.Id = Convert.ToInt32(reader["object_id"]);
                    fk.Name = Convert.ToString(reader["name"]);
                    fk.IsDisabled = Convert.ToBoolean(reader["is_disabled"]);
                    fk.IsNotTrusted = Convert.ToBoolean(reader["is_not_trusted"]);
                    fk.IsSystemNamed = Convert.ToBoolean(reader["is_system_named"]);
                    fk.DeleteReferentialActionDescription = Convert.ToString(reader["delete_referential_action_desc"]);
                    fk.UpdateReferentialActionDescription = Convert.ToString(reader["update_referential_action_desc"]);
                    
                    // The key is attached to the table that owns the constraint, which is the
                    // referencing side.
                    tempTable.AddForeignKey(fk);
                }
            }
            reader.Close();
            
            sqlString = @"select * from sys.foreign_key_columns";
            
            reader = Server.GetDataReader(sqlString);
            while (reader.Read())
            {

                // Searches the foreign keys of every table, because the column row carries only
                // the constraint id. A two-column key produces two rows, so AddColumns is called
                // twice for it.
                var foreignkey = Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).SelectMany(t => t.table.ForeignKeys, (t, foreignKey) => new { t, foreignKey }).Where(t => t.foreignKey.Id == Convert.ToInt32(reader["constraint_object_id"])).Select(t => t.foreignKey).SingleOrDefault();

                if (foreignkey != null)
                {
                    var parentColumn = Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["parent_object_id"])).SelectMany(t => t.table.Columns, (t, column) => new { t, column }).Where(t => t.column.Id == Convert.ToInt32(reader["parent_column_id"])).Select(t => t.column).SingleOrDefault();
                    // The referenced table can be in any schema, so no schema filter is applied.
                    // Each pair joins the local column with the column it points to.
                    var referencedColumn = Schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["referenced_object_id"])).SelectMany(t => t.table.Columns, (t, column) => new { t, column }).Where(t => t.column.Id == Convert.ToInt32(reader["referenced_column_id"])).Select(t => t.column).SingleOrDefault();

                    parentColumn.IsForeignKey = true;
                    foreignkey.AddColumns(new ForeignKeyColumns(parentColumn, referencedColumn));
                }
            }
            reader.Close();
        }
        #endregion
    }
}
