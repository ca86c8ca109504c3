/*
 * Reads the catalog of a SQL Server 2000 database from its system tables (sysusers, systypes,
 * sysobjects, syscomments, syscolumns) and builds an in-memory model of schemas, types, tables,
 * views, procedures, functions, columns, parameters, constraints, defaults and triggers. Each
 * private loader runs one query through Server.GetDataReader, walks the rows forward and attaches
 * new objects to the shared _schemas and _systemTypes collections or to objects held in them.
 * Later loaders find their parents among objects that earlier loaders built, by matching numeric
 * ids, so the call order matters. Schemas must come before user types and objects. System types
 * must come before user types, procedures and columns. Objects must come before columns,
 * parameters and triggers, and columns before constraints and defaults. Text of views, procedures,
 * functions and triggers can span several syscomments rows, and each later row is joined onto the
 * object that the first row made.
 */
using System;
using System.Data.SqlClient;
using System.Linq;

namespace GarnoNix.SqlServer
{
    public sealed partial class Database
    {
        #region Private Load Methods

        // Load for sql server 2000.
        private void Load2000_Schemas()
        {
            // Empties the schema list so a second call does not keep schemas from an earlier one.
            // Each sysusers row then becomes one Schema whose Id is the uid, which later loaders
            // match against the uid column of systypes and sysobjects.
            _schemas.Clear();

            string sql = "select * from sysusers order by uid";

            // GetDataReader returns an open reader that the loop reads forward once and that is
            // closed after the loop.
            SqlDataReader reader = Server.GetDataReader(sql);

            while (reader.Read())
            {
                Schema schema = new Schema(this);

                schema.Name = Convert.ToString(reader["name"]);
                schema.Id = Convert.ToInt32(reader["uid"]);

                AddSchema(schema);
            }

            reader.Close();
        }

        private void Load2000_SystemTypes()
        {
            // Keeps only base types, where xtype equals xusertype; user-defined types share
            // systypes but carry their own xusertype and are read by Load2000_UserTypes. Id is set
            // from xtype, the value that user types, columns and parameters later look up.
            string sql = "select * from systypes where xtype = xusertype";

            SqlDataReader reader = Server.GetDataReader(sql);

            while (reader.Read())
            {
                SystemType systemType = new SystemType(this);

                systemType.Name = Convert.ToString(reader["name"]);
                systemType.Id = Convert.ToInt32(reader["xtype"]);
                systemType.MaxLength = Convert.ToInt32(reader["length"]);
                systemType.Precision = Convert.ToInt32(reader["xprec"]);
                systemType.Scale = Convert.ToInt32(reader["xscale"]);
                // A null collation, as for numeric types, is stored as an empty string, so
                // CollationName is never null here.
                systemType.CollationName = reader["collation"] == DBNull.Value ? "" : Convert.ToString(reader["collation"]);
                systemType.IsNullable = Convert.ToBoolean(reader["allownulls"]);

                // Sorts each base type into a category by its exact, case-sensitive name; for
                // example nvarchar falls into UnicodeCharacterStrings, and any name not listed in
                // these branches ends up Undefined.
                if (systemType.Name == "bit" || systemType.Name == "tinyint"
                    || systemType.Name == "smallint" || systemType.Name == "int"
                    || systemType.Name == "bigint" || systemType.Name == "numeric"
                    || systemType.Name == "decimal" || systemType.Name == "smallmoney"
                    || systemType.Name == "money")
                {
                    systemType.Category = SystemTypeCategory.ExactNumerics;
                }
                else if (systemType.Name == "float" || systemType.Name == "real")
                {
                    systemType.Category = SystemTypeCategory.ApproximateNumerics;
                }
                else if (systemType.Name == "datetime" || systemType.Name == "smalldatetime")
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
                else
                {
                    systemType.Category = SystemTypeCategory.Undefined;
                }

                AddSystemType(systemType);
            }

            reader.Close();
        }

        private void Load2000_UserTypes()
        {
            // User types are held by their schemas, so each loaded schema's list is cleared
            // instead of one shared list; Schemas must already be filled for this to reach them.
            foreach (Schema schema in Schemas)
            {
                schema.ClearUserTypes();
            }

            // Rows whose xusertype differs from xtype are user-defined types; sysname also passes
            // that test and is excluded by name.
            string sql = @" select * from systypes 
                            where xtype <> xusertype
	                            and name <> 'sysname'
                         ";

            SqlDataReader reader = Server.GetDataReader(sql);

            while (reader.Read())
            {
                UserType userType = new UserType();

                userType.Name = Convert.ToString(reader["name"]);
                // Id comes from xusertype, which columns and parameters later match against their
                // own xusertype.
                userType.Id = Convert.ToInt32(reader["xusertype"]);
                userType.MaxLength = Convert.ToInt32(reader["length"]);
                userType.Precision = Convert.ToInt32(reader["xprec"]);
                userType.Scale = Convert.ToInt32(reader["xscale"]);
                userType.CollationName = reader["collation"] == DBNull.Value ? "" : Convert.ToString(reader["collation"]);
                userType.IsNullable = Convert.ToBoolean(reader["allownulls"]);
                // Single() links the type to its base system type by xtype and to its owner schema
                // by uid, and throws if there is no match or more than one, so
                // Load2000_SystemTypes and Load2000_Schemas must have run first.
                SystemType systemType = _systemTypes.Where(systemType1 => systemType1.Id == Convert.ToInt32(reader["xtype"])).Single();
                userType.SystemType = systemType;
                Schema schema = Schemas.Where(schema1 => schema1.Id == Convert.ToInt32(reader["uid"])).Single();
                userType.Schema = schema;
                schema.AddUserType(userType);
            }

            reader.Close();
        }

        private void Load2000_DatabaseObjects()
        {
            // The left join keeps objects with no syscomments text, such as tables, whose ddl is
            // then DBNull and converts to an empty string. IsMSShipped = 0 drops objects that ship
            // with SQL Server. An object with long text comes back once for each of its
            // syscomments rows.
            string sql = @"
                        select  sysobjects.*, syscomments.text as ddl
                        from sysobjects
                        left join syscomments on sysobjects.id = syscomments.id
                        where sysobjects.xtype in ('U', 'V', 'P', 'TF', 'IF', 'FN')
                            and OBJECTPROPERTY(sysobjects.id, N'IsMSShipped') = 0
                          ";

            SqlDataReader reader = Server.GetDataReader(sql);

            while (reader.Read())
            {
                // Single() throws if the object's uid matches no loaded schema.
                Schema schema = Schemas.Where(schema1 => schema1.Id == Convert.ToInt32(reader["uid"])).Single();

                string type;
                // The type code may carry trailing spaces, so it is trimmed before the switch; for
                // example "U " becomes "U".
                type = Convert.ToString(reader["type"]);
                type = type.Trim();

                switch (type)
                {
                    case "U":
                        Table table = new Table(schema);
                        table.Name = Convert.ToString(reader["name"]);
                        table.CreateDate = Convert.ToDateTime(reader["crdate"]);
                        table.ModifiedDate = null;
                        table.Id = Convert.ToInt32(reader["id"]);
                        table.Type = DatabaseObjectType.UserTable;
                        schema.AddTable(table);
                        break;
                    case "V":
                        // Text longer than one syscomments row goes on in further rows, which add
                        // to the object that its first row made. The same holds for procedures and
                        // functions below.
                        View view = schema.Views.Where(v => v.Id == Convert.ToInt32(reader["id"])).SingleOrDefault();
                        if (view != null)
                        {
                            // Appends the next chunk with no separator, so the pieces join exactly
                            // as they are stored and no new View is made.
                            view.DDL += Convert.ToString(reader["ddl"]);
                            break;
                        }
                        view = new View(schema);
                        view.Name = Convert.ToString(reader["name"]);
                        view.CreateDate = Convert.ToDateTime(reader["crdate"]);
                        view.ModifiedDate = null;
                        view.Id = Convert.ToInt32(reader["id"]);
                        view.Type = DatabaseObjectType.UserView;
                        view.DDL = Convert.ToString(reader["ddl"]);

                        schema.AddView(view);
                        break;
                    case "P":
                        StoredProcedure sprocedure = schema.StoredProcedures.Where(p => p.Id == Convert.ToInt32(reader["id"])).SingleOrDefault();
                        if (sprocedure == null)
                        {
                            sprocedure = new StoredProcedure(schema);
                            sprocedure.Name = Convert.ToString(reader["name"]);
                            sprocedure.CreateDate = Convert.ToDateTime(reader["crdate"]);
                            sprocedure.ModifiedDate = null;
                            sprocedure.Id = Convert.ToInt32(reader["id"]);
                            sprocedure.Type = DatabaseObjectType.StoredProcedure;
                            schema.AddStoredProcedure(sprocedure);

                            // Only the first row of a procedure adds a synthetic int return value
                            // at Order 0. It takes length, precision and scale from the int system
                            // type, so Load2000_SystemTypes must already have filled SystemTypes.
                            Parameter returnValue = new Parameter(sprocedure);
                            returnValue.Name = "Return Value";
                            returnValue.DefaultValue = "";
                            returnValue.IsOutput = true;
                            returnValue.Order = 0;

                            returnValue.SystemType = SystemTypes.Where(systemType => systemType.Name == "int").SingleOrDefault();

                            returnValue.Length = returnValue.SystemType.MaxLength;
                            returnValue.Precision = returnValue.SystemType.Precision;
                            returnValue.Scale = returnValue.SystemType.Scale;

                            sprocedure.AddParameter(returnValue);
                            sprocedure.DDL = "";
                        }

                        // Split the ddl into code lines.
                        sprocedure.DDL += Convert.ToString(reader["ddl"]);
                        // The code lines are cleared and rebuilt from the whole joined DDL on
                        // every row, so a line split across two syscomments rows still ends up as
                        // one code line. For example "create proc p\r\nas\r\nselect 1" yields the
                        // lines "create proc p", "as" and "select 1".
                        sprocedure.ClearCodeLines();

                        string codeTextSproc = sprocedure.DDL;

                        // Each pass cuts the text before the first CRLF into a code line and keeps
                        // what follows the two break characters; a lone \n does not split a line.
                        while (codeTextSproc.Contains("\r\n"))
                        {
                            string codeLine = codeTextSproc.Substring(0, codeTextSproc.IndexOf("\r\n"));
                            codeTextSproc = codeTextSproc.Substring(codeTextSproc.IndexOf("\r\n") + 2);
                            sprocedure.AddCodeLine(codeLine);
                        }
                        // A last line with no line break after it is a code line too.
                        if (codeTextSproc != "")
                        {
                            sprocedure.AddCodeLine(codeTextSproc);
                        }
                        break;
                    case "IF":
                    case "FN":
                    case "TF":
                        // Uses the same find-or-create and line splitting as for procedures, but
                        // adds no synthetic return value.
                        Function function = schema.Functions.Where(f => f.Id == Convert.ToInt32(reader["id"])).SingleOrDefault();
                        if (function == null)
                        {
                            function = new Function(schema);
                            schema.AddFunction(function);
                            function.Name = Convert.ToString(reader["name"]);
                            function.CreateDate = Convert.ToDateTime(reader["crdate"]);
                            function.ModifiedDate = null;
                            function.Id = Convert.ToInt32(reader["id"]);

                            // FN maps to ScalarFunction, IF to TableFunction, and the remaining
                            // code TF to MultiStatement.
                            if (Convert.ToString(reader["type"]) == "FN")
                            {
                                function.FunctionType = FunctionType.ScalarFunction;
                            }
                            else if (Convert.ToString(reader["type"]) == "IF")
                            {
                                function.FunctionType = FunctionType.TableFunction;
                            }
                            else
                            {
                                function.FunctionType = FunctionType.MultiStatement;
                            }
                            function.DDL = "";
                        }
                        // Now read the string ddl into each function.
                        function.DDL += Convert.ToString(reader["ddl"]);
                        function.ClearCodeLines();
                        // This is a line that will set the codelines for the function. 
                        string codeText = function.DDL;

                        while (codeText.Contains("\r\n"))
                        {
                            string codeLine = codeText.Substring(0, codeText.IndexOf("\r\n"));
                            codeText = codeText.Substring(codeText.IndexOf("\r\n") + 2);
                            function.AddCodeLine(codeLine);
                        }
                        // A last line with no line break after it is a code line too.
                        if (codeText != "")
                        {
                            function.AddCodeLine(codeText);
                        }
                        break;
                }
            }
            reader.Close();
        }

        private void Load2000_ColumnsAndParameters()
        {
            // Reads every syscolumns row, ordered by owner id and then colorder, so each object's
            // columns and parameters are added in position order. IsIdentity is computed in the
            // query from bit 128 of status.
            string sql = @" select 
	                            CAST(syscolumns.status & 128 AS bit) AS [IsIdentity],
	                            * 
                            from syscolumns
                            order by id, colorder
                            ";

            SqlDataReader reader = Server.GetDataReader(sql);

            while (reader.Read())
            {
                // The row's id is searched among the procedures and functions of all schemas.
                // SingleOrDefault gives null when none matches, so a non-null result means the row
                // belongs to that routine.
                StoredProcedure storedProcedure = _schemas.SelectMany(schema => schema.StoredProcedures, (schema, storedProcedure1) => new { schema, storedProcedure = storedProcedure1 }).Where(@t => @t.storedProcedure.Id == Convert.ToInt32(reader["id"])).Select(@t => @t.storedProcedure).SingleOrDefault();
                Function function = _schemas.SelectMany(schema => schema.Functions, (schema, function1) => new { schema, function = function1 }).Where(@t => @t.function.Id == Convert.ToInt32(reader["id"])).Select(@t => @t.function).SingleOrDefault();

                if (storedProcedure != null || function != null)
                {
                    // Only rows with an empty name or a leading @ become parameters, and other
                    // rows of a routine are skipped. The empty check runs first, so Substring(0,
                    // 1) only sees a name with at least one character.
                    if (Convert.ToString(reader["name"]).Trim() == "" || (Convert.ToString(reader["name"]).Substring(0, 1) == "@"))
                    {
                        // Parameters of functions and stored procedures; the return value has the name ''.
                        Parameter parameter = null;

                        if (storedProcedure != null)
                        {
                            parameter = new Parameter(storedProcedure);
                            storedProcedure.AddParameter(parameter);
                        }
                        else
                        {
                            parameter = new Parameter(function);
                            function.AddParameter(parameter);
                        }

                        if (Convert.ToString(reader["name"]).Trim() == "")
                        {
                            // An empty name gets the same "Return Value" label that procedures
                            // receive for their synthetic return value.
                            parameter.Name = "Return Value";
                        }
                        else
                        {
                            parameter.Name = Convert.ToString(reader["name"]);
                        }

                        parameter.Length = Convert.ToInt32(reader["length"]);
                        parameter.Precision = Convert.ToInt32(reader["xprec"]);
                        parameter.Scale = Convert.ToInt32(reader["xscale"]);
                        // Order is colorder, the parameter's position in the routine.
                        parameter.Order = Convert.ToInt32(reader["colorder"]);
                        parameter.IsOutput = Convert.ToBoolean(reader["isoutparam"]);
                        // SystemType is found by xtype and UserType by xusertype. For a parameter
                        // of a base type, xusertype equals xtype, no loaded user type has that id,
                        // and UserType is set to null.
                        parameter.SystemType = SystemTypes.Where(systemType => systemType.Id == Convert.ToInt32(reader["xtype"])).SingleOrDefault();
                        parameter.UserType = Schemas.SelectMany(schema => schema.UserTypes, (schema, customType) => new { schema, customType }).Where(@t => @t.customType.Id == Convert.ToInt32(reader["xusertype"])).Select(@t => @t.customType).SingleOrDefault();

                    }
                }
                else
                {
                    // Every row that does not belong to a routine is built as a column and then
                    // attached to a table or, failing that, to a view; a row matching neither is
                    // dropped.
                    Column column = new Column();
                    column.Name = Convert.ToString(reader["name"]);
                    column.Order = Convert.ToInt32(reader["colorder"]);
                    if (reader["collation"] == DBNull.Value)
                    {
                        column.CollationName = "";
                    }
                    else
                    {
                        column.CollationName = Convert.ToString(reader["collation"]);
                    }

                    column.MaxLength = Convert.ToInt32(reader["length"]);
                    column.Precision = Convert.ToInt32(reader["xprec"]);
                    column.Scale = Convert.ToInt32(reader["xscale"]);
                    // Id is colid, which Load2000_CheckConstraintsAndDefaultValues later matches
                    // against the constraint's info value.
                    column.Id = Convert.ToInt32(reader["colid"]);
                    column.IsComputed = Convert.ToBoolean(reader["iscomputed"]);
                    column.IsNullable = Convert.ToBoolean(reader["isnullable"]);
                    column.IsIdentity = Convert.ToBoolean(reader["IsIdentity"]);
                    column.SystemType = _systemTypes.Where(systemType => systemType.Id == Convert.ToInt32(reader["xtype"])).SingleOrDefault();

                    UserType userType = _schemas.SelectMany(schema => schema.UserTypes, (schema, userType1) => new { schema, userType = userType1 }).Where(@t => @t.userType.Id == Convert.ToInt32(reader["xusertype"])).Select(@t => @t.userType).SingleOrDefault();

                    // Only a found user type is assigned, so a base-type column's UserType is left
                    // as the Column already holds it.
                    if (userType != null)
                    {
                        column.UserType = userType;
                    }

                    Table table = _schemas.SelectMany(schema => schema.Tables, (schema, table1) => new { schema, table = table1 }).Where(@t => @t.table.Id == Convert.ToInt32(reader["id"])).Select(@t => @t.table).SingleOrDefault();

                    if (table != null)
                    {
                        column.Table = table;
                        table.AddColumn(column);
                    }
                    else
                    {
                        View view = _schemas.SelectMany(schema => schema.Views, (schema, view1) => new { schema, view = view1 }).Where(@t => @t.view.Id == Convert.ToInt32(reader["id"])).Select(@t => @t.view).SingleOrDefault();

                        if (view != null)
                        {
                            column.View = view;
                            view.AddColumn(column);
                        }
                    }
                }
            }
            reader.Close();
        }

        private void Load2000_CheckConstraintsAndDefaultValues()
        {
            // Reads defaults (D) and check constraints (C) with their text, taking info as the
            // column id and parent_obj as the owning table; the inner join drops objects that have
            // no syscomments text.
            string sql = @"
                        select sysobjects.name, sysobjects.id, sysobjects.xtype,
	                        sysobjects.crdate, sysobjects.info as columnId,
	                        sysobjects.parent_obj, sysobjects.refdate, 
	                        syscomments.text as formula
                        from sysobjects
                        inner join syscomments 
	                        on sysobjects.id = syscomments.id
                        where sysobjects.xtype in ('D', 'C')
	                        order by sysobjects.xtype
                         ";

            SqlDataReader reader = Server.GetDataReader(sql);

            while (reader.Read())
            {
                // Trimmed because xtype may carry trailing spaces; every row that is not C is
                // handled as a default.
                if (Convert.ToString(reader["xtype"]).Trim() == "C")
                {
                    // Finds the column by the parent table's id and then by colid. SingleOrDefault
                    // gives null when either is not loaded, and such rows are skipped, so columns
                    // must be loaded before this runs.
                    Column column = _schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table })
                    .Where(@t => @t.table.Id == Convert.ToInt32(reader["parent_obj"]))
                    .SelectMany(@t => @t.table.Columns.Where(column1 => column1.Id == Convert.ToInt32(reader["columnId"])))
                    .SingleOrDefault();

                    if (column != null)
                    {
                        // A new CheckConstraint replaces any the column already holds.
                        column.CheckConstraint = new CheckConstraint(column);
                        column.CheckConstraint.Name = Convert.ToString(reader["name"]);
                        column.CheckConstraint.CreateDate = Convert.ToDateTime(reader["crdate"]);
                        column.CheckConstraint.ModifyDate = Convert.ToDateTime(reader["refdate"]);

                        string replaceString = Convert.ToString(reader["formula"]);
                        replaceString = replaceString.Trim();

                        // Strips outer parentheses repeatedly while one pair wraps the whole text.
                        // For example, "((getdate()))" becomes "(getdate())" and then
                        // "getdate()", while "([a])+([b])" stays as it is.
                        while (IsWrappedInParentheses(replaceString))
                        {
                            replaceString = replaceString.Substring(1, replaceString.Length - 2);
                        }

                        column.CheckConstraint.Formula = replaceString;
                    }

                }
                else
                {
                    // Uses the same table and colid lookup as for check constraints, and skips the
                    // row the same way when nothing matches.
                    Column column =
                        _schemas.SelectMany(schema => schema.Tables, (schema, table) => new { schema, table })
                        .Where(@t => @t.table.Id == Convert.ToInt32(reader["parent_obj"]))
                        .SelectMany(@t => @t.table.Columns.Where(column1 => column1.Id == Convert.ToInt32(reader["columnId"])))
                        .SingleOrDefault();

                    if (column != null)
                    {
                        // A new DefaultValue replaces any the column already holds.
                        column.DefaultValue = new DefaultValue(column);
                        column.DefaultValue.Name = Convert.ToString(reader["name"]);
                        column.DefaultValue.CreateDate = Convert.ToDateTime(reader["crdate"]);
                        column.DefaultValue.ModifyDate = Convert.ToDateTime(reader["refdate"]);

                        string replaceString = Convert.ToString(reader["formula"]);
                        replaceString = replaceString.Trim();

                        // Strips outer parentheses in the same way as for check constraints, so a
                        // default text of "((0))" is stored as "0".
                        while (IsWrappedInParentheses(replaceString))
                        {
                            replaceString = replaceString.Substring(1, replaceString.Length - 2);
                        }

                        column.DefaultValue.Formula = replaceString;
                    }
                }
            }

            reader.Close();
        }

        private void Load2000_Triggers()
        {
            // Reads triggers with their text, where parent_obj is the table the trigger belongs
            // to; a long body comes back as several rows.
            string sql = @"
                        select sysobjects.name, sysobjects.id, sysobjects.xtype,
                            sysobjects.crdate, sysobjects.info as columnId,
                            sysobjects.parent_obj, sysobjects.refdate, 
                            syscomments.text as formula
                        from sysobjects
                        inner join syscomments 
                            on sysobjects.id = syscomments.id
                        where sysobjects.xtype in ('TR')
                            order by sysobjects.xtype
                          ";

            SqlDataReader reader = Server.GetDataReader(sql);

            while (reader.Read())
            {
                // Connects the table object to the Trigger object using the LINQ you see below.
                Table table = _schemas.SelectMany(schema => schema.Tables, (schema, table1) => new { schema, table = table1 })
                                    .Where(@t => @t.table.Id == Convert.ToInt32(reader["parent_obj"]))
                                    .Select(@t => @t.table)
                                    .SingleOrDefault();

                // A body longer than one syscomments row goes on in further rows of the trigger.
                Trigger earlier = table == null ? null : table.Triggers.Where(t => t.Id == Convert.ToInt32(reader["id"])).SingleOrDefault();
                // The first row of a trigger creates it, and later rows append their text with no
                // separator. Rows whose parent is not a loaded table are dropped.
                if (earlier != null)
                {
                    earlier.DDL += Convert.ToString(reader["formula"]);
                }
                else if (table != null)
                {
                    Trigger trigger = new Trigger(table);
                    table.AddTrigger(trigger);
                    trigger.Name = Convert.ToString(reader["name"]);
                    trigger.Id = Convert.ToInt32(reader["id"]);
                    trigger.CreateDate = Convert.ToDateTime(reader["crdate"]);
                    trigger.ModifyDate = Convert.ToDateTime(reader["refdate"]);
                    trigger.DDL = Convert.ToString(reader["formula"]);
                }
            }

            reader.Close();
        }
        #endregion
    }
}
