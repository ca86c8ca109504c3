using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Collections;

namespace GarnoNix.SqlServer
{
    #region documentation
    /// <summary>
    /// The Database class is the root for all schema, table, column, etc. information. Each Server contains one or more Databases.
    /// </summary>
    #endregion
    public sealed partial class Database
    {
        #region 2000 sub-load functions
        /// <summary>
        /// Loads indexes from sysindexes, then their key columns from sysindexkeys. indid 0 (heap)
        /// and 255 (text/image data) are excluded, as are Microsoft-shipped objects and statistics
        /// entries. indid 1 marks the clustered index, and status bit 2 marks a unique one. Tables
        /// must already be loaded.
        /// </summary>
        private void Load2000_Indexes()
        {
            string strSQL;
            Table table;
            Index index;
            Column column;
            IndexColumn indexColumn;

            //INDEXES
            strSQL = @"
                        select name, 
	                        id as tableId, 
	                        indid as indexId, 
	                        CAST(case when indid = 1 then 1 else 0 end AS BIT) as isClustered,
	                        CAST(status & 2 AS bit) AS [IsUnique], 
	                        OBJECTPROPERTY(id,N'IsMSShipped') AS [IsMicrosoftShipped],
	                        CAST(COALESCE(INDEXPROPERTY(id,name,N'IsStatistics'), 0) AS BIT) AS [IsStatistics]
                        from sysindexes
                        where indid <> 0 and indid <> 255
	                        and OBJECTPROPERTY(id,N'IsMSShipped') = 0
	                        and CAST(COALESCE(INDEXPROPERTY(id,name,N'IsStatistics'), 0) AS BIT) = 0
                          ";
            SqlDataReader reader = Server.GetDataReader(strSQL);


            while (reader.Read())
            {
                //SCHEMA AND TABLE
                table = _schemas.SelectMany(schema => schema.Tables, (schema, tbl) => new { schema, tbl }).Where(t => t.tbl.Id == Convert.ToInt32(reader["tableId"])).Select(t => t.tbl).SingleOrDefault();
                // Rows whose id is not among the loaded tables give null and are skipped.
                if (table != null)
                {
                    //INDEX
                    index = new Index(table);
                    table.AddIndex(index);
                    index.Id = Convert.ToInt32(reader["indexId"]);
                    index.Name = Convert.ToString(reader["name"]);
                    index.IsUnique = Convert.ToBoolean(reader["IsUnique"]);
                    if (Convert.ToBoolean(reader["isClustered"]))
                    {
                        index.Type = IndexType.Clustered;
                    }
                    else
                    {
                        index.Type = IndexType.Nonclustered;
                    }
                    // sysindexes carries no creation or modification dates, so both stay null on
                    // SQL Server 2000.
                    index.CreationDate = null;
                    index.ModifyDate = null;
                }
            }
            // The first pass must finish before the key query, because every key row is matched
            // against indexes created above.
            reader.Close();

            strSQL = @"
                    select 
	                    coalesce(Indexkey_Property(id, indid, colid, 'IsDescending'), 0) as IsDescending,
	                    * 
                    from sysindexkeys
                   ";
            reader = Server.GetDataReader(strSQL);

            while (reader.Read())
            {
                // Finds the index by table id and index id. It exists only if the first pass
                // loaded it, so key rows for statistics, Microsoft-shipped objects or unloaded
                // tables find nothing and are skipped.
                Index i = _schemas.SelectMany(schema => schema.Tables, (schema, tbl) => new { schema, tbl }).Where(t => t.tbl.Id == Convert.ToInt32(reader["id"])).SelectMany(t => t.tbl.Indexes, (t, ndx) => new { t, ndx }).Where(x => x.ndx.Id == Convert.ToInt32(reader["indid"])).Select(x => x.ndx).SingleOrDefault();
                if (i != null)
                {
                    column = i.Table.Columns.Where(c => c.Id == Convert.ToInt32(reader["colid"])).SingleOrDefault();
                    if (column != null)
                    {
                        indexColumn = new IndexColumn(i);
                        indexColumn.Column = column;
                        i.AddColumn(indexColumn);
                        // keyno is the column's position within the index key.
                        indexColumn.Order = Convert.ToInt32(reader["keyno"]);
                        indexColumn.IsIncluded = false;
                        // Indexkey_Property can return NULL, and the coalesce in the query turns
                        // that into 0, read here as ascending.
                        indexColumn.IsDescending = Convert.ToBoolean(reader["IsDescending"]);
                    }
                }
            }
            reader.Close();
        }
        /// <summary>
        /// Links tables to primary keys from sysobjects rows of type 'PK', whose parent_obj is the
        /// owning table's id. Indexes must be loaded first, since the key is attached only to an
        /// index already in table.Indexes.
        /// </summary>
        private void Load2000_PrimaryKeys()
        {
            string strSQL;
            Table table;
            Index index;

            //PRIMARY KEYS
            strSQL = @"
                            select OBJECTPROPERTY(id, N'IsMSShipped') AS IsMSShipped, * 
                            from sysobjects where xtype = 'PK'
                          ";
            SqlDataReader reader = Server.GetDataReader(strSQL);


            while (reader.Read())
            {
                //SCHEMA AND TABLE
                table = _schemas.SelectMany(schema => schema.Tables, (schema, tbl) => new { schema, tbl }).Where(t => t.tbl.Id == Convert.ToInt32(reader["parent_obj"])).Select(t => t.tbl).SingleOrDefault();
                if (table != null)
                {
                    // The key's index carries the constraint's name.
                    index = table.Indexes.Where(index2 => index2.Name == Convert.ToString(reader["name"])).SingleOrDefault();
                    //PRIMARY KEY
                    if (index != null)
                    {
                        // A primary key is set only when both the table and the matching index are
                        // found. Otherwise table.PrimaryKey keeps whatever value it had.
                        table.PrimaryKey = new PrimaryKey(table);
                        table.PrimaryKey.Index = index;
                        // The index and the key refer to each other, so both directions are set
                        // here.
                        index.PrimaryKey = table.PrimaryKey;
                        foreach (IndexColumn indexColumn in index.IndexColumns)
                        {
                            indexColumn.Column.IsPrimaryKey = true;
                        }
                        table.PrimaryKey.Id = Convert.ToInt32(reader["id"]);
                        table.PrimaryKey.Name = Convert.ToString(reader["name"]);
                        table.PrimaryKey.CreateDate = Convert.ToDateTime(reader["crdate"]);
                        table.PrimaryKey.ModifyDate = Convert.ToDateTime(reader["refdate"]);
                        table.PrimaryKey.IsMicrosoftShipped = Convert.ToBoolean(reader["IsMSShipped"]);
                    }
                }
            }
            reader.Close();
        }
        /// <summary>
        /// Each sysforeignkeys row is one column pair, joined to sysobjects for the constraint and
        /// for both tables. The first row of a constraint builds its ForeignKey, and each row adds
        /// its pair to it. Tables must already be loaded.
        /// </summary>
        private void Load2000_ForeignKeys()
        {
            string strSQL;
            Table sourceTable;
            ForeignKey foreignKey;
            Column sourceColumn, referredColumn;

            //FOREIGN KEYS
            strSQL = @"
                        select soFKey.name as ForeignKeyName, 
                            soFKey.id as ForeignKeyId,
                            soSourceTable.Name as SourceTableName,
                            soSourceTable.Id as SourceTableId,
                            FK.fkey as SourceColumnId,
                            soReferredTable.Name as ReferredTableName,
                            soReferredTable.Id as ReferredTableId,
                            FK.rkey as ReferredColumnId,
                            soFKey.crdate ForeignKeyCreateDate
                        from sysobjects as soFKey
                        inner join sysforeignkeys as FK
                            on soFKey.id = FK.constid
                        inner join sysobjects as soSourceTable
                            on FK.fkeyId = soSourceTable.id
                        inner join sysobjects as soReferredTable
                            on FK.rkeyId = soReferredTable.id
                        where soFKey.xtype = 'F'
                          ";
            SqlDataReader reader = Server.GetDataReader(strSQL);
            while (reader.Read())
            {
                sourceTable = _schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["SourceTableId"])).Select(t => t.table).SingleOrDefault();
                if (sourceTable != null)
                {
                    foreignKey = sourceTable.ForeignKeys.Where(key => key.Id == Convert.ToInt32(reader["ForeignKeyId"])).SingleOrDefault();
                    if (foreignKey == null)
                    {
                        foreignKey = new ForeignKey(sourceTable);
                        sourceTable.AddForeignKey(foreignKey);
                        foreignKey.Name = Convert.ToString(reader["ForeignKeyName"]);
                        foreignKey.Id = Convert.ToInt32(reader["ForeignKeyId"]);
                    }

                    sourceColumn = sourceTable.Columns.Where(column => column.Id == Convert.ToInt32(reader["SourceColumnId"])).SingleOrDefault();
                    // Searched across all schemas because the referenced table can belong to
                    // another owner. The result is null when that table or column is not loaded,
                    // and it is passed on as null.
                    referredColumn = _schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table }).Where(t => t.table.Id == Convert.ToInt32(reader["ReferredTableId"])).SelectMany(t => t.table.Columns, (t, column) => new { t, column }).Where(c => c.column.Id == Convert.ToInt32(reader["ReferredColumnId"])).Select(c => c.column).SingleOrDefault();

                    // The source column must exist on the loaded table. If it is not found,
                    // sourceColumn is null and this line throws NullReferenceException.
                    sourceColumn.IsForeignKey = true;
                    foreignKey.AddColumns(new ForeignKeyColumns(sourceColumn, referredColumn));
                }
            }
            reader.Close();
        }
        /// <summary>
        /// Attaches extended properties in three passes: user types, schema-level objects, then
        /// columns and indexes. Each pass sends one UNION query. Schemas, tables, columns and
        /// indexes must already be loaded.
        /// </summary>
        private void Load2000_ExtendedProperties()
        {
            SqlDataReader reader;

            //user defined types
            var loadedUserDefinedTypes = from schema in _schemas from userType in schema.UserTypes select userType;
            string strSQL = "";
            // User-type properties are queried only when at least one user type is loaded. With
            // none, this whole block is skipped.
            if (loadedUserDefinedTypes.Count() > 0)
            {
                foreach (UserType userType in loadedUserDefinedTypes)
                {
                    // Single quotes are doubled because the name sits inside a T-SQL string
                    // literal. A null name is sent as an empty string.
                    strSQL += @"UNION SELECT * FROM ::fn_listextendedproperty(DEFAULT, 'TYPE', '" + (userType.Name ?? "").Replace("'", "''") + @"', DEFAULT, DEFAULT, DEFAULT, DEFAULT) ";
                }
                // Strips the leading "UNION " (6 characters) so the chain starts with SELECT. The
                // Count() check above keeps this from running on an empty string.
                strSQL = strSQL.Substring(6);

                reader = Server.GetDataReader(strSQL);
                while (reader.Read())
                {
                    string propName = Convert.ToString(reader["name"]);
                    string propValue = Convert.ToString(reader["value"]);
                    var userTypes = from schema in _schemas from userType in schema.UserTypes select new { schema, userType } ;
                    // Matches on name only, across all schemas. Two user types with the same name
                    // in different schemas make SingleOrDefault throw.
                    var sysUserType = userTypes.Where(u => u.userType.Name == Convert.ToString(reader["objname"])).Select(u => u.userType).SingleOrDefault();
                    if (sysUserType != null)
                    {
                        ExtendedProperty property = new ExtendedProperty(propName, propValue);
                        property.UserType = sysUserType;
                        sysUserType.AddExtendedProperty(property);
                    }
                }
                reader.Close();
            }

            //schema objects
            foreach (Schema schema in _schemas)
            {
                string schemaName = (schema.Name ?? "").Replace("'", "''");
                // On SQL Server 2000 the level-0 type for an owner is 'USER', so each schema is
                // queried by name as a user.
                strSQL = "SELECT * FROM ::fn_listextendedproperty(NULL, 'USER', '" + schemaName + "', 'TABLE', NULL, NULL, NULL) ";
                strSQL += "UNION SELECT * FROM ::fn_listextendedproperty(NULL, 'USER', '" + schemaName + "', 'VIEW', NULL, NULL, NULL)";
                strSQL += "UNION SELECT * FROM ::fn_listextendedproperty(NULL, 'USER', '" + schemaName + "', 'PROCEDURE', NULL, NULL, NULL)";
                strSQL += "UNION SELECT * FROM ::fn_listextendedproperty(NULL, 'USER', '" + schemaName + "', 'FUNCTION', NULL, NULL, NULL)";
                strSQL += "UNION SELECT * FROM ::fn_listextendedproperty(NULL, 'USER', '" + schemaName + "', 'DEFAULT', NULL, NULL, NULL)";
                strSQL += "UNION SELECT * FROM ::fn_listextendedproperty(NULL, 'USER', '" + schemaName + "', 'RULE', NULL, NULL, NULL)";

                reader = Server.GetDataReader(strSQL);
                while (reader.Read())
                {
                    string propName = Convert.ToString(reader["name"]);
                    string propValue = Convert.ToString(reader["value"]);
                    ExtendedProperty property = new ExtendedProperty(propName, propValue);
                    // Rows are routed by objtype. A row is dropped when its object is not found by
                    // name in this schema, or when its objtype has no case here.
                    switch (Convert.ToString(reader["objtype"]))
                    {
                        case "TABLE":
                            Table table = schema.Tables.Where(t => t.Name == Convert.ToString(reader["objname"])).SingleOrDefault();
                            if (table != null)
                            {
                                table.AddExtendedProperty(property);
                                property.Table = table;
                            }
                            break;
                        case "VIEW":
                            View view = schema.Views.Where(v => v.Name == Convert.ToString(reader["objname"])).SingleOrDefault();
                            if (view != null)
                            {
                                view.AddExtendedProperty(property);
                                property.View = view;
                            }
                            break;
                        case "PROCEDURE":
                            StoredProcedure sproc = schema.StoredProcedures.Where(p => p.Name == Convert.ToString(reader["objname"])).SingleOrDefault();
                            if (sproc != null)
                            {
                                sproc.AddExtendedProperty(property);
                                property.StoredProcedure = sproc;
                            }
                            break;
                        case "FUNCTION":
                            Function function = schema.Functions.Where(f => f.Name == Convert.ToString(reader["objname"])).SingleOrDefault();
                            if (function != null)
                            {
                                function.AddExtendedProperty(property);
                                property.Function = function;
                            }
                            break;
                    }

                }
                reader.Close();
            }

            //user tables, columns and table-indexes
            var columns = from schema in _schemas from table in schema.Tables from column in table.Columns select column;
            strSQL = "";
            foreach (Column column in columns)
            {
                string schemaName = (column.Table.Schema.Name ?? "").Replace("'", "''");
                string tableName = (column.Table.Name ?? "").Replace("'", "''");
                // SchemaId and TableId are written in as literals so each result row maps back to
                // its table by id rather than by name.
                strSQL += @"UNION SELECT " + column.Table.Schema.Id + @" AS SchemaId, " + column.Table.Id + @" AS TableId, * FROM ::fn_listextendedproperty(DEFAULT, 'USER', '" + schemaName + @"', 'TABLE', '" + tableName + @"', 'COLUMN', DEFAULT) ";
                strSQL += @"UNION SELECT " + column.Table.Schema.Id + @" AS SchemaId, " + column.Table.Id + @" AS TableId, * FROM ::fn_listextendedproperty(DEFAULT, 'USER', '" + schemaName + @"', 'TABLE', '" + tableName + @"', 'INDEX', DEFAULT) ";
            }
            // Substring(6) removes the leading "UNION " from the first clause, so "UNION SELECT 1
            // ... UNION SELECT 2 ..." becomes "SELECT 1 ... UNION SELECT 2 ...". When no loaded
            // table has any column, strSQL is still empty and there is nothing to query.
            if (strSQL == "")
            {
                return;
            }
            strSQL = strSQL.Substring(6);
            reader = Server.GetDataReader(strSQL);
            while (reader.Read())
            {
                // Single throws if the id is missing or duplicated. The ids come from the loaded
                // model, so they match as long as _schemas is unchanged between building the query
                // and reading it.
                Schema schema = _schemas.Where(sh => sh.Id == Convert.ToInt32(reader["SchemaId"])).Single();
                Table table = schema.Tables.Where(tables => tables.Id == Convert.ToInt32(reader["TableId"])).Single();
                string propName = Convert.ToString(reader["name"]);
                string propValue = Convert.ToString(reader["value"]);
                ExtendedProperty property = new ExtendedProperty(propName, propValue);
                if (Convert.ToString(reader["objtype"]) == "COLUMN")
                {
                    // Matches by name. Single throws when the property's column is not among the
                    // table's loaded columns.
                    Column column = table.Columns.Where(c => c.Name == Convert.ToString(reader["objname"])).Single();
                    property.Column = column;
                    column.AddExtendedProperty(property);
                }
                else if (Convert.ToString(reader["objtype"]) == "INDEX")
                {
                    // Matches by name. Single throws when the named index is not among the table's
                    // loaded indexes, so Load2000_Indexes must run before this.
                    Index index = table.Indexes.Where(i => i.Name == Convert.ToString(reader["objname"])).Single();
                    property.Index = index;
                    index.AddExtendedProperty(property);
                }
            }
            reader.Close();
        }
        /// <summary>
        /// SQL Server 2000 uses the 2005 size routines unchanged.
        /// </summary>
        private void Load2000_ObjectSizes()
        {
            Load2005_DatabaseSize();
            Load2005_TableSizes();
        }
        #endregion

        #region public properties
        /// <summary>
        /// The date and time the database information was loaded.
        /// </summary>
        public DateTime? LoadedOn { get; private set; }
        /// <summary>
        /// A Guid identifying this database instance.
        /// </summary>
        public Guid InstanceId { get; internal set; }
        /// <summary>
        /// The parent Server object.
        /// </summary>
        public Server Server { get; internal set; }
        /// <summary>
        /// Is true when properties besides Name and Description are loaded with real data.
        /// </summary>
        public bool IsInformationLoaded { get; internal set; }
        /// <summary>
        /// The name of the database.
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// If this is a database snapshot, the id of the source database.
        /// </summary>
        public int? SourceDatabaseId { get; internal set; }
        /// <summary>
        /// The name of the user that created the database.
        /// </summary>
        public string Owner { get; internal set; }
        /// <summary>
        /// The date that the database was created.
        /// </summary>
        public DateTime CreateDate { get; internal set; }
        /// <summary>
        /// The compatibility level assigned to the database. It is important to understand that compatibility levels are are not the same as version values. For more information, look up ALTER DATABASE Compatibility Level (Transact-SQL).
        /// </summary>
        public int CompatibilityLevel { get; internal set; }
        /// <summary>
        /// The collation used for the database. It is important to understand that collations are defined and used at multiple levels within the application.
        /// </summary>
        public string CollationName { get; internal set; }
        /// <summary>
        /// Restricted_user = 1, Single_user = 2, Multi_user = 0
        /// </summary>
        public int UserAccess { get; internal set; }
        /// <summary>
        /// The description of the user access setting.
        /// </summary>
        public string UserAccessDescription { get; internal set; }
        /// <summary>
        /// If the database is read only or allows updates.
        /// </summary>
        public bool IsReadOnly { get; internal set; }
        /// <summary>
        /// Is Auto Close set to 1.
        /// </summary>
        public bool IsAutoCloseOn { get; internal set; }
        /// <summary>
        /// Is Auto Shrink set to 1.
        /// </summary>
        public bool IsAutoShrinkOn { get; internal set; }
        /// <summary>
        /// The state of the database.
        /// State is 0 ONLINE, 1 RESTORING, 2 RECOVERING, 3 RECOVERY_PENDING, 4 SUSPECT, 5 EMERGENCY, 6 OFFLINE, 7 COPYING, and 10 OFFLINE_SECONDARY
        /// </summary>
        public int State { get; internal set; }
        /// <summary>
        /// The state of the database.
        /// </summary>
        public string StateDescription { get; internal set; }
        /// <summary>
        /// If the database is a read only database that can be restored to subsequent restorations.
        /// </summary>
        public bool IsInStandby { get; internal set; }
        /// <summary>
        /// If the database has been cleanly shutdown.
        /// </summary>
        public bool IsCleanlyShutdown { get; internal set; }
        /// <summary>
        /// Is supplemental logging enabled?
        /// </summary>
        public bool IsSupplementalLoggingEnabled { get; internal set; }
        /// <summary>
        /// OFF = 0, ON = 1, IN-TRANSITION-TO-ON = 2, IN_TRANSITION_TO_OFF = 3
        /// </summary>
        public int SnapshotIsolationState { get; internal set; }
        /// <summary>
        /// OFF = 0, ON = 1, IN-TRANSITION-TO-ON = 2, IN_TRANSITION_TO_OFF = 3
        /// </summary>
        public string SnapshotIsolationStateDescription { get; internal set; }
        /// <summary>
        /// Is Read Committed Snapshot set to 1.
        /// </summary>
        public bool IsReadCommittedSnapshotOn { get; internal set; }
        /// <summary>
        /// 1 = Full, 2 = BULK-LOGGED, 3 = SIMPLE
        /// </summary>
        public int RecoveryModel { get; internal set; }
        /// <summary>
        /// 1 = Full, 2 = BULK-LOGGED, 3 = SIMPLE
        /// </summary>
        public string RecoveryModelDescription { get; internal set; }
        /// <summary>
        /// NONE = 0, TORN_PAGE_DETECTION = 1, CHECKSUM = 2
        /// </summary>
        public int PageVerifyOption { get; internal set; }
        /// <summary>
        /// NONE = 0, TORN_PAGE_DETECTION = 1, CHECKSUM = 2
        /// </summary>
        public string PageVerifyOptionDescription { get; internal set; }
        /// <summary>
        /// Is Auto Create Stats set to 1.
        /// </summary>
        public bool IsAutoCreateStatsOn { get; internal set; }
        /// <summary>
        /// Is Auto Update Stats set to 1.
        /// </summary>
        public bool IsAutoUpdateStatsOn { get; internal set; }
        /// <summary>
        /// Is Auto Update Stats Async set to 1.
        /// </summary>
        public bool IsAutoUpdateStatsAsyncOn { get; internal set; }
        /// <summary>
        /// Is Ansi Null Default set to 1.
        /// </summary>
        public bool IsAnsiNullDefaultOn { get; internal set; }
        /// <summary>
        /// Is Ansi Nulls set to 1.
        /// </summary>
        public bool IsAnsiNullsOn { get; internal set; }
        /// <summary>
        /// Is Ansi Padding set to 1.
        /// </summary>
        public bool IsAnsiPaddingOn { get; internal set; }
        /// <summary>
        /// Is Ansi Warnings set to 1.
        /// </summary>
        public bool IsAnsiWarningsOn { get; internal set; }
        /// <summary>
        /// Is Arith Abort set to 1.
        /// </summary>
        public bool IsArithAbortOn { get; internal set; }
        /// <summary>
        /// Is Concat Null Yields Null set to 1.
        /// </summary>
        public bool IsConcatNullYieldsNullOn { get; internal set; }
        /// <summary>
        /// Is Numeric Round Abort set to 1.
        /// </summary>
        public bool IsNumericRoundAbortOn { get; internal set; }
        /// <summary>
        /// Is Quoted Identifier set to 1.
        /// </summary>
        public bool IsQuotedIdentifierOn { get; internal set; }
        /// <summary>
        /// Is Recursive Triggers set to 1.
        /// </summary>
        public bool IsRecursiveTriggersOn { get; internal set; }
        /// <summary>
        /// Is Cursor Close On Commit set to 1.
        /// </summary>
        public bool IsCursorCloseOnCommitOn { get; internal set; }
        /// <summary>
        /// Is Local Cursor Default set to 1.
        /// </summary>
        public bool IsLocalCursorDefault { get; internal set; }
        /// <summary>
        /// Is Full Text enabled set to 1.
        /// </summary>
        public bool IsFullTextEnabled { get; internal set; }
        /// <summary>
        /// Is Trustworthy set to 1.
        /// </summary>
        public bool IsTrustWorthyOn { get; internal set; }
        /// <summary>
        /// Is Database Chaining set to 1.
        /// </summary>
        public bool IsDBChainingOn { get; internal set; }
        /// <summary>
        /// Is Parameterization Forced set to 1.
        /// </summary>
        public bool IsParameterizationForced { get; internal set; }
        /// <summary>
        /// Is Master Key Encrypted By Server turned on for the database.
        /// </summary>
        public bool IsMasterKeyEncryptedByServer { get; internal set; }
        /// <summary>
        /// Is Publishing turned on for the database.
        /// </summary>
        public bool IsPublished { get; internal set; }
        /// <summary>
        /// Is Subscription turned on for the database.
        /// </summary>
        public bool IsSubscribed { get; internal set; }
        /// <summary>
        /// Is Merge Publishing turned on for the database.
        /// </summary>
        public bool IsMergePublished { get; internal set; }
        /// <summary>
        /// Is Distribution turned on for the database.
        /// </summary>
        public bool IsDistributor { get; internal set; }
        /// <summary>
        /// Is Synchronous With Backup set to 1.
        /// </summary>
        public bool IsSyncWithBackup { get; internal set; }
        /// <summary>
        /// The identifier of the service broker for this database.
        /// </summary>
        public Guid ServiceBrokerGuid { get; internal set; }
        /// <summary>
        /// Is Broker Enabled set to 1.
        /// </summary>
        public bool IsBrokerEnabled { get; internal set; }
        /// <summary>
        /// Defines the reason that a log cannot be truncated or reused.
        /// 
        /// NOTHING: 0
        /// CHECKPOINT: 1
        /// LOG_BACKUP: 2
        /// ACTIVE_BACKUP: 3
        /// ACTIVE_TRANSACTION: 4
        /// DATABASE_MIRRORING: 5
        /// REPLICATION: 6
        /// DATABASE_SNAPSHOT_CREATION: 7
        /// LOG_SCAN: 8
        /// AVAILABILITY_REPLICA: 9
        /// </summary>
        public int LogReuseWait { get; internal set; }
        /// <summary>
        /// The data respresented by the code returned in LogReuseWait.
        /// </summary>
        public string LogReuseWaitDescription { get; internal set; }
        /// <summary>
        /// Is date correlation optimization on for this database.
        /// </summary>
        public bool IsDateCorrelationOn { get; internal set; }
        /// <summary>
        /// The total amount of space used by all assigned data and log files. Obtained by adding DataSpaceAvailable, DataSpaceUsed, and IndexSpaceUsed.
        /// </summary>
        public long DatabaseSize
        {
            get
            {
                // Sum of the three stored parts. For example, 1000 available + 600 data + 200
                // index gives 1800, in whatever unit the loading routines store.
                return (DataSpaceAvailable + DataSpaceUsed + IndexSpaceUsed);
            }
        }
        /// <summary>
        /// How much space does the Database use from its data files? (the data files)
        /// </summary>
        public long DataSpaceUsed { get; internal set; }
        /// <summary>
        /// How much space does the indexes use of the database?
        /// </summary>
        public long IndexSpaceUsed { get; internal set; }
        /// <summary>
        /// How much space is available for the Database Engine.
        /// </summary>
        public long DataSpaceAvailable { get; internal set; }
        /// <summary>
        /// The description applied to the database.
        /// </summary>
        public string Description { get; internal set; }
        #endregion

        #region public collections
        /// <summary>
        /// All schemas in the database.
        /// </summary>
        public IEnumerable<Schema> Schemas
        {
            get
            {
                // Lazy: each enumeration reads _schemas by index at that moment, so later changes
                // to the list are visible. Count is rechecked every step, so items added during
                // enumeration are reached and no modification exception is raised as a List
                // enumerator would. Callers never get a reference to the list itself.
                for (int i = 0; i < _schemas.Count; i++)
                {
                    yield return _schemas[i];
                }
            }
        }
        /// <summary>
        /// Access to all system data-types in the database.
        /// </summary>
        public IEnumerable<SystemType> SystemTypes
        {
            get
            {
                // Same lazy, index-based enumeration as Schemas.
                for (int i = 0; i < _systemTypes.Count; i++)
                {
                    yield return _systemTypes[i];
                }
            }
        }
        /// <summary>
        /// Gets all triggers in the database.
        /// </summary>
        public IEnumerable<Trigger> Triggers
        {
            get
            {
                // Same lazy, index-based enumeration as Schemas.
                for (int i = 0; i < _triggers.Count; i++)
                {
                    yield return _triggers[i];
                }
            }
        }
        /// <summary>
        /// Gets a list of all extended properties in the database.
        /// </summary>
        public IEnumerable<ExtendedProperty> ExtendedProperties
        {
            get
            {
                // Same lazy, index-based enumeration as Schemas.
                for (int i = 0; i < _extendedProperties.Count; i++)
                {
                    yield return _extendedProperties[i];
                }
            }
        }
        #endregion
    }
}
