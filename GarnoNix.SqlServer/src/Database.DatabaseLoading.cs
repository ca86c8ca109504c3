/*
 * Builds an in-memory model of one SQL Server database's schema by querying its catalog and
 * attaching the results to schema, type and object instances owned by this Database.
 * LoadDatabaseInformation points the server at this database and empties the lists this class
 * holds. It then picks a fixed sequence of loaders from the leading digits of the server version,
 * and the 2008 sequence reuses the 2005 loaders unchanged. The 2005 loaders depend on one another
 * through lookups: schemas must exist before types and objects are placed in them, system types
 * before user types, and tables, views and user types before columns. Default values then find
 * their columns in the tables already filled. Each loader shown here reads rows from a reader
 * supplied by the server and closes it after the last row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace GarnoNix.SqlServer
{
    public sealed partial class Database
    {
        /// <summary>
        /// Runs a full reload. The order of loader calls inside each branch matters. For example,
        /// Load2005_UserTypes fails on its Single lookup if system types are not loaded yet.
        /// Load2005_Columns attaches a column only to a table or view that Load2005_DatabaseObjects
        /// has already added. Load2005_DefaultValues finds its columns inside those tables. Moving
        /// a step earlier therefore throws, or leaves columns or defaults unattached.
        /// </summary>
        public void LoadDatabaseInformation()
        {
            // Taken before any query, in local time. It marks when the load started and is already
            // updated if a later loader throws.
            LoadedOn = DateTime.Now;
            // The default database is switched to this one before the connection is reset and
            // before any query runs. The sys catalog views queried below describe only the
            // database the session is using.
            Server.DefaultDatabase = this.Name;
            Server.ResetConnection();
            // Empties the schema, system type, trigger and extended property lists so a reload
            // keeps nothing from the previous run. User types, tables and columns hang off Schema
            // instances, so dropping the old schemas drops those too.
            ClearDatabase();

            // The version string's first character picks the branch. For "9.00.5000" the second
            // test matches. For "10.50.1600" the first character "1" fails both single-digit
            // tests, and the two-character test below matches "10". A version string that matches
            // none of the three tests skips every loader, so only the clearing above takes effect
            // before the flag at the end is set.
            if (Server.Version.Substring(0, 1) == "8")
            {
                // Each Started/Finished pair brackets one loader in the diagnostic output. A
                // failure therefore shows up as a Started line with no matching Finished line
                // after it.
                Diagnostic.WriteLine("Started loading 2000 Schemas");
                Load2000_Schemas();
                Diagnostic.WriteLine("Finished loading 2000 Schemas");

                Diagnostic.WriteLine("Started loading 2000 System Types");
                Load2000_SystemTypes();
                Diagnostic.WriteLine("Finished loading 2000 System Types");

                Diagnostic.WriteLine("Started loading 2000 User Types");
                Load2000_UserTypes();
                Diagnostic.WriteLine("Finished loading 2000 User Types");

                Diagnostic.WriteLine("Started loading 2000 Database Objects");
                Load2000_DatabaseObjects();
                Diagnostic.WriteLine("Finished loading 2000 Database Objects");

                Diagnostic.WriteLine("Started loading 2000 Columns and Parameters");
                Load2000_ColumnsAndParameters();
                Diagnostic.WriteLine("Finished loading 2000 Columns and Parameters");

                Diagnostic.WriteLine("Started loading 2000 Check Constraints and Default Values");
                Load2000_CheckConstraintsAndDefaultValues();
                Diagnostic.WriteLine("Finished loading 2000 Check Constraints and Default Values");

                Diagnostic.WriteLine("Started loading 2000 Triggers");
                Load2000_Triggers();
                Diagnostic.WriteLine("Finished loading 2000 Triggers");

                Diagnostic.WriteLine("Started loading 2000 Indexes");
                Load2000_Indexes();
                Diagnostic.WriteLine("Finished loading 2000 Indexes");

                Diagnostic.WriteLine("Started loading 2000 Primary Keys");
                Load2000_PrimaryKeys();
                Diagnostic.WriteLine("Finished loading 2000 Primary Keys");

                Diagnostic.WriteLine("Started loading 2000 Foreign Keys");
                Load2000_ForeignKeys();
                Diagnostic.WriteLine("Finished loading 2000 Foreign Keys");

                Diagnostic.WriteLine("Started loading 2000 Extended Properties");
                Load2000_ExtendedProperties();
                Diagnostic.WriteLine("Finished loading 2000 Extended Properties");

                Diagnostic.WriteLine("Started loading 2000 Object Sizes");
                Load2000_ObjectSizes();
                Diagnostic.WriteLine("Finished loading 2000 Object Sizes");
            }

            else if (this.Server.Version.Substring(0, 1) == "9")
            {
                Diagnostic.WriteLine("Started loading 2005 Schemas");
                // Must run first in this sequence. Every later 2005 loader finds its schema with a
                // lookup by schema_id, and Single throws when no schema matches.
                Load2005_Schemas();
                Diagnostic.WriteLine("Finished loading 2005 Schemas");

                Diagnostic.WriteLine("Started loading 2005 System Types");
                // Must precede Load2005_UserTypes, which resolves each user type's base type from
                // this list with Single. It must also precede Load2005_Columns, which matches
                // columns against the same list.
                Load2005_SystemTypes();
                Diagnostic.WriteLine("Finished loading 2005 System Types");

                Diagnostic.WriteLine("Started loading 2005 User Types");
                Load2005_UserTypes();
                Diagnostic.WriteLine("Finished loading 2005 User Types");

                Diagnostic.WriteLine("Started loading 2005 Database Objects");
                // Objects must be loaded before columns. Load2005_Columns attaches a column only
                // to a table or view already added to a schema.
                Load2005_DatabaseObjects();
                Diagnostic.WriteLine("Finished loading 2005 Database Objects");

                Diagnostic.WriteLine("Started loading 2005 Columns");
                Load2005_Columns();
                Diagnostic.WriteLine("Finished loading 2005 Columns");

                Diagnostic.WriteLine("Started loading 2005 Default Values");
                // Runs after columns, because each default constraint is matched to a column found
                // through a table's Columns by column_id.
                Load2005_DefaultValues();
                Diagnostic.WriteLine("Finished loading 2005 Default Values");

                Diagnostic.WriteLine("Started loading 2005 Indexes");
                Load2005_Indexes();
                Diagnostic.WriteLine("Finished loading 2005 Indexes");

                Diagnostic.WriteLine("Started loading 2005 Primary Keys");
                Load2005_PrimaryKeys();
                Diagnostic.WriteLine("Finished loading 2005 Primary Keys");

                Diagnostic.WriteLine("Started loading 2005 Foreign Keys");
                Load2005_ForeignKeys();
                Diagnostic.WriteLine("Finished loading 2005 Foreign Keys");

                Diagnostic.WriteLine("Started loading 2005 Check Constraints");
                Load2005_CheckConstraints();
                Diagnostic.WriteLine("Finished loading 2005 Check Constraints");

                Diagnostic.WriteLine("Started loading 2005 Parameters");
                Load2005_Parameters();
                Diagnostic.WriteLine("Finished loading 2005 Parameters");

                Diagnostic.WriteLine("Started loading 2005 Triggers");
                Load2005_Triggers();
                Diagnostic.WriteLine("Finished loading 2005 Triggers");

                Diagnostic.WriteLine("Started loading 2005 Database Sizes");
                Load2005_DatabaseSize();
                Diagnostic.WriteLine("Finished loading 2005 Database Sizes");

                Diagnostic.WriteLine("Started loading 2005 Table Sizes");
                Load2005_TableSizes();
                Diagnostic.WriteLine("Finished loading 2005 Table Sizes");

                Diagnostic.WriteLine("Started loading 2005 Stored Procedures DDL");
                Load2005_StoredProceduresCode();
                Diagnostic.WriteLine("Finished loading 2005 Stored Procedures DDL");

                Diagnostic.WriteLine("Started loading 2005 Functions DDL");
                Load2005_FunctionsCode();
                Diagnostic.WriteLine("Finished loading 2005 Functions DDL");

                Diagnostic.WriteLine("Started loading 2005 Views DDL");
                Load2005_ViewsCode();
                Diagnostic.WriteLine("Finished loading 2005 Views DDL");
				
                Diagnostic.WriteLine("Started loading 2005 Extended Properties");
                Load2005_ExtendedProperties();
                Diagnostic.WriteLine("Finished loading 2005 Extended Properties");

                // A blank line separates this load's diagnostic output from whatever is written
                // next.
                Diagnostic.WriteLine("");
            }

            else if (this.Server.Version.Substring(0, 2) == "10")
            {
                Diagnostic.WriteLine("Started loading 2008 Schemas");
                // This branch calls the 2005 loaders directly, and only the diagnostic labels say
                // 2008. Any change to a 2005 loader therefore changes what is loaded for both
                // version lines.
                Load2005_Schemas();
                Diagnostic.WriteLine("Finished loading 2008 Schemas");

                Diagnostic.WriteLine("Started loading 2008 System Types");
                Load2005_SystemTypes();
                Diagnostic.WriteLine("Finished loading 2008 System Types");

                Diagnostic.WriteLine("Started loading 2008 User Types");
                Load2005_UserTypes();
                Diagnostic.WriteLine("Finished loading 2008 User Types");

                Diagnostic.WriteLine("Started loading 2008 Database Objects");
                Load2005_DatabaseObjects();
                Diagnostic.WriteLine("Finished loading 2008 Database Objects");

                Diagnostic.WriteLine("Started loading 2008 Columns");
                Load2005_Columns();
                Diagnostic.WriteLine("Finished loading 2008 Columns");

                Diagnostic.WriteLine("Started loading 2008 Default Values");
                Load2005_DefaultValues();
                Diagnostic.WriteLine("Finished loading 2008 Default Values");

                Diagnostic.WriteLine("Started loading 2008 Indexes");
                Load2005_Indexes();
                Diagnostic.WriteLine("Finished loading 2008 Indexes");

                Diagnostic.WriteLine("Started loading 2008 Primary Keys");
                Load2005_PrimaryKeys();
                Diagnostic.WriteLine("Finished loading 2008 Primary Keys");

                Diagnostic.WriteLine("Started loading 2008 Foreign Keys");
                Load2005_ForeignKeys();
                Diagnostic.WriteLine("Finished loading 2008 Foreign Keys");

                Diagnostic.WriteLine("Started loading 2008 Check Constraints");
                Load2005_CheckConstraints();
                Diagnostic.WriteLine("Finished loading 2008 Check Constraints");

                Diagnostic.WriteLine("Started loading 2008 Parameters");
                Load2005_Parameters();
                Diagnostic.WriteLine("Finished loading 2008 Parameters");

                Diagnostic.WriteLine("Started loading 2008 Triggers");
                Load2005_Triggers();
                Diagnostic.WriteLine("Finished loading 2008 Triggers");

                Diagnostic.WriteLine("Started loading 2008 Database Sizes");
                Load2005_DatabaseSize();
                Diagnostic.WriteLine("Finished loading 2008 Database Sizes");

                Diagnostic.WriteLine("Started loading 2008 Table Sizes");
                Load2005_TableSizes();
                Diagnostic.WriteLine("Finished loading 2008 Table Sizes");

                Diagnostic.WriteLine("Started loading 2008 Stored Procedures DDL");
                Load2005_StoredProceduresCode();
                Diagnostic.WriteLine("Finished loading 2008 Stored Procedures DDL");

                Diagnostic.WriteLine("Started loading 2008 Functions DDL");
                Load2005_FunctionsCode();
                Diagnostic.WriteLine("Finished loading 2008 Functions DDL");

                Diagnostic.WriteLine("Started loading 2008 Views DDL");
                Load2005_ViewsCode();
                Diagnostic.WriteLine("Finished loading 2008 Views DDL");

                Diagnostic.WriteLine("Started loading 2008 Extended Properties");
                Load2005_ExtendedProperties();
                Diagnostic.WriteLine("Finished loading 2008 Extended Properties");

                Diagnostic.WriteLine("");
            }
			
			// Reached only if the chosen branch returns without throwing. An exception in any
			// loader leaves this flag at whatever value it had before the call.
			IsInformationLoaded = true;
        }

        /// <summary>
        /// Owned by this Database and refilled on every load through AddSchema. It is the root from
        /// which user types, tables, views and columns are reached.
        /// </summary>
        private List<Schema> _schemas = new List<Schema>();
        /// <summary>
        /// Keyed in practice by SystemType.Id, which holds user_type_id. Load2005_UserTypes and
        /// Load2005_Columns search it linearly.
        /// </summary>
        private List<SystemType> _systemTypes = new List<SystemType>();
        /// <summary>
        /// Appended to through AddTrigger and emptied by ClearDatabase at the start of each load.
        /// </summary>
        private List<Trigger> _triggers = new List<Trigger>();
        /// <summary>
        /// Emptied by ClearDatabase at the start of each load.
        /// </summary>
        private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

        /// <summary>
        /// A new instance starts unloaded: LoadedOn stays null and IsInformationLoaded false until
        /// LoadDatabaseInformation runs. A fresh InstanceId lets two Database objects for the same
        /// database name still be told apart. The Server passed in supplies the version, the
        /// default database setting and the readers used by every loader.
        /// </summary>
        internal Database(Server container)
        {
            this.InstanceId = Guid.NewGuid();
            this.IsInformationLoaded = false;
            this.Server = container;
            this.LoadedOn = null;
        }

        internal int Id { get; set; }

        /// <summary>
        /// Appends without checking for an existing schema with the same Id. Running a loader twice
        /// without clearing would duplicate entries, which is why Load2005_Schemas clears the list
        /// first.
        /// </summary>
        internal void AddSchema(Schema schema)
        {
            _schemas.Add(schema);
        }

        internal void AddSystemType(SystemType systemType)
        {
            _systemTypes.Add(systemType);
        }

        internal void AddTrigger(Trigger trigger)
        {
            _triggers.Add(trigger);
        }

        /// <summary>
        /// Called once at the start of LoadDatabaseInformation. The schema and system type lists
        /// are cleared again by their own loaders, so those loaders also give a clean result when
        /// run alone.
        /// </summary>
        private void ClearDatabase()
        {
            _schemas.Clear();
            _systemTypes.Clear();
            _triggers.Clear();
            _extendedProperties.Clear();
        }

        /// <summary>
        /// Each Load2008_ method forwards to the 2005 loader of the same name with no changes. The
        /// 2008 branch of LoadDatabaseInformation calls the 2005 loaders directly.
        /// </summary>
        private void Load2008_Schemas()
        {
            Load2005_Schemas();
        }

        private void Load2008_SystemTypes()
        {
            Load2005_SystemTypes();
        }

        private void Load2008_UserTypes()
        {
            Load2005_UserTypes();
        }

        private void Load2008_DatabaseObjects()
        {
            Load2005_DatabaseObjects();
        }

        private void Load2008_Columns()
        {
            Load2005_Columns();
        }

        private void Load2008_DefaultValues()
        {
            Load2005_DefaultValues();
        }

        private void Load2008_Indexes()
        {
            Load2005_Indexes();
        }

        private void Load2008_PrimaryKeys()
        {
            Load2005_PrimaryKeys();
        }

        private void Load2008_ForeignKeys()
        {
            Load2005_ForeignKeys();
        }

        private void Load2008_CheckConstraints()
        {
            Load2005_CheckConstraints();
        }

        private void Load2008_Parameters()
        {
            Load2005_Parameters();
        }

        private void Load2008_Triggers()
        {
            Load2005_Triggers();
        }

        private void Load2008_DatabaseSize()
        {
            Load2005_DatabaseSize();
        }

        private void Load2008_TableSizes()
        {
            Load2005_TableSizes();
        }

        private void Load2008_StoredProceduresCode()
        {
            Load2005_StoredProceduresCode();
        }

        private void Load2008_FunctionsCode()
        {
            Load2005_FunctionsCode();
        }

        private void Load2008_ExtendedProperties()
        {
            Load2005_ExtendedProperties();
        }

        /// <summary>
        /// Creates one Schema per row of sys.schemas, in ascending schema_id order. When a row's
        /// principal_id differs from its schema_id, that schema is linked to an owner.
        /// </summary>
        private void Load2005_Schemas()
        {
            // Cleared here as well as in ClearDatabase, so calling this loader alone does not
            // double the list.
            this._schemas.Clear();

            string sql = "select * " +
                         "from sys.schemas " +
                         "order by schema_id";
            var reader = Server.GetDataReader(sql);
            while (reader.Read())
            {
                // Each schema is created with this Database as its container. This is how objects
                // reached through it can find their way back here.
                var schema = new Schema(this);
                schema.Name = Convert.ToString(reader["name"]);
                schema.Id = Convert.ToInt32(reader["schema_id"]);
                AddSchema(schema);

                // A row with schema_id 1 and principal_id 1 gets no owner. A row with schema_id 5
                // and principal_id 1 gets, as Owner, the schema in Schemas whose Id is 1.
                if (Convert.ToInt32(reader["schema_id"]) != Convert.ToInt32(reader["principal_id"]))
                {
                    // Single throws InvalidOperationException when no schema, or more than one, in
                    // Schemas has an Id equal to principal_id.
                    var owner = Schemas.Where(schemaIndex => schemaIndex.Id == Convert.ToInt32(reader["principal_id"])).Single();
                    schema.Owner = owner;
                }
            }
            // Reached only after the last row. An exception thrown inside the loop leaves the
            // reader open.
            reader.Close();
        }

        private void Load2005_SystemTypes()
        {
            // Cleared so this loader gives one entry per built-in type even when run on its own.
            this._systemTypes.Clear();

            // sysname is excluded because it shares nvarchar's system_type_id. A system type's Id
            // is its user_type_id, which is unique even where system_type_id is shared, as by
            // hierarchyid, geometry and geography. It equals system_type_id for every type that
            // can be the base of a user type, so the Single lookup in Load2005_UserTypes finds
            // exactly one match.
            string sql = @"select *
                            from sys.types
                            where is_user_defined = 0
                                and name <> 'sysname'
                         ";
            var reader = Server.GetDataReader(sql);
            while (reader.Read())
            {
                var systemType = new SystemType(this);
                systemType.Name = Convert.ToString(reader["name"]);
                systemType.Id = Convert.ToInt32(reader["user_type_id"]);
                systemType.MaxLength = Convert.ToInt32(reader["max_length"]);
                systemType.Precision = Convert.ToInt32(reader["precision"]);
                systemType.Scale = Convert.ToInt32(reader["scale"]);
                // collation_name is null for non-character types. Null becomes an empty string, so
                // CollationName is never null here.
                systemType.CollationName = reader["collation_name"] == DBNull.Value ? "" : Convert.ToString(reader["collation_name"]);
                systemType.IsNullable = Convert.ToBoolean(reader["is_nullable"]);

                // Names are compared with ==, so matching is exact and case-sensitive. The checks
                // run top to bottom and the first match sets the category. For example, "nvarchar"
                // fails the first four tests and lands in UnicodeCharacterStrings. A name in none
                // of the lists gets Undefined.
                if (systemType.Name == "bit" || systemType.Name == "tinyint" || systemType.Name == "smallint" || systemType.Name == "int" ||
                    systemType.Name == "bigint" || systemType.Name == "numeric" || systemType.Name == "decimal" || systemType.Name == "smallmoney" || systemType.Name == "money")
                {
                    systemType.Category = SystemTypeCategory.ExactNumerics;
                }
                else if (systemType.Name == "float" || systemType.Name == "real")
                {
                    systemType.Category = SystemTypeCategory.ApproximateNumerics;
                }
                else if (systemType.Name == "datetime" || systemType.Name == "smalldatetime" || systemType.Name == "date" || systemType.Name == "time" || systemType.Name == "datetime2" || systemType.Name == "datetimeoffset")
                {
                    systemType.Category = SystemTypeCategory.DateAndTime;
                }
                else if (systemType.Name == "char" || systemType.Name == "varchar" || systemType.Name == "text")
                {
                    systemType.Category = SystemTypeCategory.CharacterStrings;
                }
                else if (systemType.Name == "nchar" || systemType.Name == "nvarchar" || systemType.Name == "ntext")
                {
                    systemType.Category = SystemTypeCategory.UnicodeCharacterStrings;
                }
                else if (systemType.Name == "binary" || systemType.Name == "varbinary" || systemType.Name == "image")
                {
                    systemType.Category = SystemTypeCategory.BinaryStrings;
                }
                else if (systemType.Name == "sql_variant" || systemType.Name == "timestamp" || systemType.Name == "uniqueidentifier" || systemType.Name == "xml")
                {
                    systemType.Category = SystemTypeCategory.OtherDataTypes;
                }
                else if (systemType.Name == "hierarchyid")
                {
                    systemType.Category = SystemTypeCategory.CLRDataTypes;
                }
                else if (systemType.Name == "geometry" || systemType.Name == "geography")
                {
                    systemType.Category = SystemTypeCategory.SpatialDataTypes;
                }
                else
                {
                    systemType.Category = SystemTypeCategory.Undefined;
                }

                // Added whatever its category, Undefined included, so every row of the query
                // becomes a SystemType.
                AddSystemType(systemType);
            }
            reader.Close();
        }

        /// <summary>
        /// Loads alias and other user-defined types from sys.types and hangs each one on its
        /// schema. Each user type is also linked to its built-in base type.
        /// </summary>
        private void Load2005_UserTypes()
        {
            foreach (Schema schema in this.Schemas)
            {
                // User types are stored per schema rather than in a list of this class, so they
                // are cleared there before the reload.
                schema.ClearUserTypes();
            }

            string sql = @"select *
                            from sys.types
                            where is_user_defined = 1
                         ";
            var reader = Server.GetDataReader(sql);
            while (reader.Read())
            {
                // Unlike the other model objects, UserType is created without an owner. Its schema
                // is assigned below.
                UserType userType = new UserType();
                userType.Name = Convert.ToString(reader["name"]);
                userType.Id = Convert.ToInt32(reader["user_type_id"]);
                userType.MaxLength = Convert.ToInt32(reader["max_length"]);
                userType.Precision = Convert.ToInt32(reader["precision"]);
                userType.Scale = Convert.ToInt32(reader["scale"]);
                userType.CollationName = reader["collation_name"] == DBNull.Value ? "" : Convert.ToString(reader["collation_name"]);
                userType.IsNullable = Convert.ToBoolean(reader["is_nullable"]);

                // Matches on the row's system_type_id, which is the built-in base type. Single
                // throws if no loaded system type has that Id, for example when
                // Load2005_SystemTypes has not run.
                SystemType systemType = this._systemTypes.Where(_systemType => _systemType.Id == Convert.ToInt32(reader["system_type_id"])).Single();
                userType.SystemType = systemType;

                // Single throws if the type's schema_id matches no loaded schema.
                var schema = this.Schemas.Where(_schema => _schema.Id == Convert.ToInt32(reader["schema_id"])).Single();
                userType.Schema = schema;
                // The link runs both ways: the type knows its schema and the schema lists the
                // type.
                schema.AddUserType(userType);
            }
            reader.Close();
        }

        /// <summary>
        /// Turns rows of sys.objects into Table, View, Function and StoredProcedure instances in
        /// their schemas. Nothing is cleared first, so the load depends on Load2005_Schemas having
        /// just built new, empty schemas.
        /// </summary>
        private void Load2005_DatabaseObjects()
        {
            // Only these five type codes are read. The switch maps U to Table, V to View, TF and
            // FN to Function, and P to StoredProcedure.
            string sql = "select * from sys.objects " +
                            "where type in ('U', 'V', 'TF', 'FN', 'P')";
            var reader = Server.GetDataReader(sql);
            while (reader.Read())
            {
                // Resolved before the switch for every row. Single throws if the object's
                // schema_id matches no loaded schema.
                var schema = this.Schemas.Where(_schema => _schema.Id == Convert.ToInt32(reader["schema_id"])).Single();
                string type = Convert.ToString(reader["type"]);
                // sys.objects.type is char(2), so a one-letter code arrives padded, as "U ".
                // Without Trim it would match no case label and the row would fall to default.
                type = type.Trim();
                switch (type)
                {
                    case "U":
                        Table table = new Table(schema);
                        table.Name = Convert.ToString(reader["name"]);
                        table.CreateDate = Convert.ToDateTime(reader["create_date"]);
                        table.ModifiedDate = Convert.ToDateTime(reader["modify_date"]);
                        table.Id = Convert.ToInt32(reader["object_id"]);
                        table.Type = DatabaseObjectType.UserTable;
                        schema.AddTable(table);
                        break;
                    case "V":
                        View view = new View(schema);
                        view.Name = Convert.ToString(reader["name"]);
                        view.CreateDate = Convert.ToDateTime(reader["create_date"]);
                        view.ModifiedDate = Convert.ToDateTime(reader["modify_date"]);
                        view.Id = Convert.ToInt32(reader["object_id"]);
                        view.Type = DatabaseObjectType.UserView;
                        schema.AddView(view);
                        break;
                    case "TF":
                    case "FN":
                        Function function = new Function(schema);
                        function.Name = Convert.ToString(reader["name"]);
                        function.CreateDate = Convert.ToDateTime(reader["create_date"]);
                        function.ModifiedDate = Convert.ToDateTime(reader["modify_date"]);
                        function.Id = Convert.ToInt32(reader["object_id"]);
                        // Functions record their kind in ObjectType, where the other cases set
                        // Type. FunctionType then separates TF (table) from FN (scalar).
                        function.ObjectType = DatabaseObjectType.Function;
                        if (type == "TF")
                            function.FunctionType = FunctionType.TableFunction;
                        else
                            function.FunctionType = FunctionType.ScalarFunction;
                        schema.AddFunction(function);
                        break;
                    case "P":
                        StoredProcedure storedProcedure = new StoredProcedure(schema);
                        storedProcedure.Name = Convert.ToString(reader["name"]);
                        storedProcedure.CreateDate = Convert.ToDateTime(reader["create_date"]);
                        storedProcedure.ModifiedDate = Convert.ToDateTime(reader["modify_date"]);
                        storedProcedure.Id = Convert.ToInt32(reader["object_id"]);
                        storedProcedure.Type = DatabaseObjectType.StoredProcedure;
                        schema.AddStoredProcedure(storedProcedure);
                        break;
                    default:
                        break;
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Creates a Column for every row of sys.columns. Each column gets a type, plus a user type
        /// when it has one, and is attached to the matching loaded table or view.
        /// </summary>
        private void Load2005_Columns()
        {
            // sys.columns has rows for objects that are not loaded above. Such a column is still
            // created, but it matches no table or view and is attached to nothing.
            string sql = "select * from sys.columns";
            var reader = Server.GetDataReader(sql);
            while (reader.Read())
            {
                var column = new Column();
                column.Name = Convert.ToString(reader["name"]);
                column.Order = Convert.ToInt32(reader["column_id"]);
                if (reader["collation_name"] == DBNull.Value)
                {
                    column.CollationName = "";
                }
                else
                {
                    column.CollationName = Convert.ToString(reader["collation_name"]);
                }
                column.MaxLength = Convert.ToInt32(reader["max_length"]);
                column.Precision = Convert.ToInt32(reader["precision"]);
                column.Scale = Convert.ToInt32(reader["scale"]);
                // Id and Order both take column_id. Load2005_DefaultValues compares Id with
                // parent_column_id.
                column.Id = Convert.ToInt32(reader["column_id"]);
                column.IsComputed = Convert.ToBoolean(reader["is_computed"]);
                column.IsNullable = Convert.ToBoolean(reader["is_nullable"]);
                column.IsIdentity = Convert.ToBoolean(reader["is_identity"]);

                // A column of a built-in type matches on its user_type_id, and one of a user type
                // on the base type's system_type_id. If none matches, SystemType stays null.
                foreach (SystemType systemType in SystemTypes)
                {
                    if (systemType.Id == Convert.ToInt32(reader["user_type_id"]) || systemType.Id == Convert.ToInt32(reader["system_type_id"]))
                    {
                        column.SystemType = systemType;
                        break;
                    }
                }

                // Every schema is scanned for every column row: user types by user_type_id, then
                // tables and views by object_id. The work therefore grows with the number of rows
                // times the number of loaded objects.
                foreach (Schema schema in this.Schemas)
                {
                    foreach (UserType userType in schema.UserTypes)
                    {
                        // There is no break, so a later match would overwrite an earlier one.
                        // user_type_id is unique in sys.types, so at most one user type matches.
                        // For a column of a built-in type none matches, and UserType stays null.
                        if (userType.Id == Convert.ToInt32(reader["user_type_id"]))
                            column.UserType = userType;
                    }
                    foreach (Table table in schema.Tables)
                    {
                        // This break only leaves the table loop for the current schema. Views and
                        // the remaining schemas are still scanned, but because object_id is unique
                        // in sys.objects a column is attached at most once.
                        if (table.Id == Convert.ToInt32(reader["object_id"]))
                        {
                            column.Table = table;
                            table.AddColumn(column);
                            break;
                        }
                    }
                    foreach (View view in schema.Views)
                    {
                        if (view.Id == Convert.ToInt32(reader["object_id"]))
                        {
                            column.View = view;
                            view.AddColumn(column);
                            break;
                        }
                    }
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Attaches to each loaded table column its default constraint from
        /// sys.default_constraints, with the definition stripped of enclosing parentheses.
        /// </summary>
        private void Load2005_DefaultValues()
        {
            string sql = "select * from sys.default_constraints";
            var reader = Server.GetDataReader(sql);
            while (reader.Read())
            {
                // Walks from schemas with the row's schema_id, to their tables whose Id equals
                // parent_object_id, to those tables' columns whose Id equals parent_column_id. For
                // schema_id 1, parent_object_id 100 and parent_column_id 3, it returns column 3 of
                // table 100 in schema 1. SingleOrDefault returns null when nothing matches and
                // throws when more than one column does.
                var column = Schemas.Where(schema => schema.Id == Convert.ToInt32(reader["schema_id"]))
                                .SelectMany(schema => schema.Tables, (schema, table) => new { schema, table })
                                .Where(schemaTable => schemaTable.table.Id == Convert.ToInt32(reader["parent_object_id"]))
                                .SelectMany(schemaTable => schemaTable.table.Columns, (schemaTable, tableColumn) => new { schemaTable, tableColumn })
                                .Where(match => match.tableColumn.Id == Convert.ToInt32(reader["parent_column_id"]))
                                .Select(match => match.tableColumn)
                                .SingleOrDefault();
                // A constraint whose table or column was not loaded is skipped without error.
                if (column != null)
                {
                    // A new DefaultValue replaces any the column already had.
                    column.DefaultValue = new DefaultValue(column);
                    column.DefaultValue.Name = Convert.ToString(reader["name"]);
                    column.DefaultValue.Id = Convert.ToInt32(reader["object_id"]);
                    column.DefaultValue.CreateDate = Convert.ToDateTime(reader["create_date"]);
                    column.DefaultValue.ModifyDate = Convert.ToDateTime(reader["modify_date"]);
                    string definition = Convert.ToString(reader["definition"]);
                    definition = definition.Trim();
                    // sys.default_constraints stores definitions wrapped in parentheses. Each pass
                    // removes one outer pair while that pair wraps the whole text. For example,
                    // "((0))" becomes "0" and "(getdate())" becomes "getdate()", while "([a]+[b])"
                    // keeps "[a]+[b]" and "(1)+(2)" stays as it is. Trimming happens only once,
                    // before the loop.
                    while (IsWrappedInParentheses(definition))
                    {
                        // Drops only the first and last characters. Length - 2 is the inner
                        // length, so "((0))", of length 5, becomes Substring(1, 3), which is
                        // "(0)". The next pass turns that into "0".
                        definition = definition.Substring(1, definition.Length - 2);
                    }
                    // Stores the unwrapped text. For example, "(getdate())" becomes "getdate()"
                    // and "('N')" becomes "'N'", quotes kept.
                    column.DefaultValue.Formula = definition;
                }
            }
            // As in the other loaders, the reader is closed only after the last row has been read.
            reader.Close();
        }
    }
}
