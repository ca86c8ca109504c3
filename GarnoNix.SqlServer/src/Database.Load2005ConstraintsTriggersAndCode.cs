/*
 * Fills an already loaded schema model with check constraints, routine parameters, triggers, space
 * usage and module source text. Each method runs one catalog query or procedure call through
 * Server.GetDataReader and matches each row to in-memory objects by object id. The schemas,
 * tables, columns, procedures, functions, views and types must therefore be loaded before these
 * methods run. Rows whose owner cannot be found are skipped, except in the procedure and view code
 * loaders, where Single throws. Sizes are parsed from sp_spaceused text by cutting off a
 * three-character unit suffix.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace GarnoNix.SqlServer
{
	public sealed partial class Database
	{
		private void Load2005_CheckConstraints()
		{
			string sql = "select * from sys.check_constraints";
			var reader = Server.GetDataReader(sql);
			while (reader.Read())
			{
				// The column is found by schema id, then table id, then column id. When no loaded
				// column matches, the row is skipped, and more than one match throws. A column
				// holds only one CheckConstraint, so a later row for the same column replaces the
				// earlier one.
				var parentColumn = Schemas.Where(schema => schema.Id == Convert.ToInt32(reader["schema_id"])).SelectMany(schema => schema.Tables).Where(table => table.Id == Convert.ToInt32(reader["parent_object_id"])).SelectMany(table => table.Columns).Where(column => column.Id == Convert.ToInt32(reader["parent_column_id"])).Select(column => column).SingleOrDefault();
				if (parentColumn != null)
				{
					parentColumn.CheckConstraint = new CheckConstraint(parentColumn);
					parentColumn.CheckConstraint.Id = Convert.ToInt32(reader["object_id"]);
					parentColumn.CheckConstraint.Name = Convert.ToString(reader["name"]);
					string formula = Convert.ToString(reader["definition"]);
					// The text must be trimmed before the wrapper test. With a leading space,
					// depth is still 0 at index 0, so IsWrappedInParentheses returns false and no
					// parentheses would be stripped.
					formula = formula.Trim();
					// Strips only parentheses that wrap the whole definition, e.g. "((x>(0)))"
					// becomes "x>(0)", while "(x)+(y)" stays as it is.
					while (IsWrappedInParentheses(formula))
					{
						// Drops the first and last character, which are the wrapping pair. Each
						// pass shortens the text by two, so the loop ends: "()" becomes "", and ""
						// is not wrapped.
						formula = formula.Substring(1, formula.Length - 2);
					}
					parentColumn.CheckConstraint.Formula = formula;
					parentColumn.CheckConstraint.CreateDate = Convert.ToDateTime(reader["create_date"]);
					parentColumn.CheckConstraint.ModifyDate = Convert.ToDateTime(reader["modify_date"]);
					parentColumn.CheckConstraint.IsMicrosoftShipped = Convert.ToBoolean(reader["is_ms_shipped"]);
					parentColumn.CheckConstraint.IsPublished = Convert.ToBoolean(reader["is_published"]);
					parentColumn.CheckConstraint.IsSchemaPublished = Convert.ToBoolean(reader["is_schema_published"]);
					parentColumn.CheckConstraint.IsDisabled = Convert.ToBoolean(reader["is_disabled"]);
				}
			}
			reader.Close();
		}

		/// <summary>
		/// True when the text's first character is a parenthesis that closes at its last
		/// character, so that one pair wraps the whole text.
		/// </summary>
		private static bool IsWrappedInParentheses(string text)
		{
			// The first point where depth returns to 0 decides the result. For "((x))", depth
			// reaches 0 at i = 4, the last index, so the result is true. For "(x)+(y)", depth
			// reaches 0 at i = 2 while the last index is 6, so the result is false. A text that
			// does not start with a parenthesis is at depth 0 at i = 0 and fails the i > 0 test.
			int depth = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '(')
					depth++;
				else if (text[i] == ')')
					depth--;
				if (depth == 0)
					return i > 0 && i == text.Length - 1;
			}
			// Reached for empty text or when depth never comes back to 0, as in "((x)".
			return false;
		}

		private void Load2005_Parameters()
		{
			string sql = "select * from sys.parameters";
			var reader = Server.GetDataReader(sql);
			while (reader.Read())
			{
				// A parameter row is matched against stored procedures first. Functions are
				// searched only when no procedure has this object id, and rows matching neither
				// are skipped.
				var procedure = Schemas.SelectMany(schema => schema.StoredProcedures).Where(storedProcedure => storedProcedure.Id == Convert.ToInt32(reader["object_id"])).Select(storedProcedure => storedProcedure).SingleOrDefault();
				Function fn = null;

				if (procedure == null)
					fn = Schemas.SelectMany(schema => schema.Functions).Where(function => function.Id == Convert.ToInt32(reader["object_id"])).Select(function => function).SingleOrDefault();

				Parameter param = null;
				if (procedure != null)
				{
					param = new Parameter(procedure);
					procedure.AddParameter(param);
				}
				else if (fn != null)
				{
					param = new Parameter(fn);
					fn.AddParameter(param);
				}

				if (param != null)
				{
					param.Id = Convert.ToInt32(reader["parameter_id"]);
					// In sys.parameters, parameter_id 0 is the return value of a function and
					// carries no name, so a fixed label is used instead.
					if (param.Id == 0)
						param.Name = "Return Value";
					else
						param.Name = Convert.ToString(reader["name"]);

					param.Length = Convert.ToInt32(reader["max_length"]);
					param.Precision = Convert.ToInt32(reader["precision"]);
					param.Scale = Convert.ToInt32(reader["scale"]);
					// Order is the same number as Id, so parameters sort by their declared
					// position.
					param.Order = Convert.ToInt32(reader["parameter_id"]);
					param.IsOutput = Convert.ToBoolean(reader["is_output"]);
					param.IsCursorReference = Convert.ToBoolean(reader["is_cursor_ref"]);

					// A missing default becomes an empty string, so DefaultValue is never null for
					// a loaded parameter.
					if (reader["default_value"] == DBNull.Value)
						param.DefaultValue = "";
					else
						param.DefaultValue = Convert.ToString(reader["default_value"]);

					// Matched as in Load2005_Columns. Left null when no type with this id is loaded.
					param.SystemType = SystemTypes.Where(systemType => systemType.Id == Convert.ToInt32(reader["user_type_id"]) || systemType.Id == Convert.ToInt32(reader["system_type_id"])).SingleOrDefault();
					// Only user_type_id is compared here, so UserType stays null when the type is
					// not one of the loaded user types.
					param.UserType = Schemas.SelectMany(schema => schema.UserTypes).Where(customType => customType.Id == Convert.ToInt32(reader["user_type_id"])).Select(customType => customType).SingleOrDefault();
				}
			}

			reader.Close();
		}

		private void Load2005_Triggers()
		{
			// Returns one row per trigger. Each LEFT JOIN to sys.trigger_events is limited to one
			// event type (1, 2 or 3) and becomes a 0/1 flag for insert, update or delete. ISNULL
			// takes the definition from sys.sql_modules and falls back to sys.system_sql_modules.
			string sql = @"select 
	                            st.parent_class, st.parent_id, st.name, st.object_id, st.type,
                                st.create_date, st.modify_date, st.is_ms_shipped, 
                                st.is_disabled, st.is_instead_of_trigger,
                                CASE WHEN ted.type IS NULL THEN 0 ELSE 1 END AS IsDelete,
                                CASE WHEN teu.type IS NULL THEN 0 ELSE 1 END AS IsUpdate,
                                CASE WHEN tei.type IS NULL THEN 0 ELSE 1 END AS IsInsert,
                                ISNULL(smtr.definition, ssmtr.definition) AS [Definition]
                            from sys.triggers st
                            LEFT OUTER JOIN sys.trigger_events AS tei ON tei.object_id = st.object_id and tei.type=1
                            LEFT OUTER JOIN sys.trigger_events AS teu ON teu.object_id = st.object_id and teu.type=2
                            LEFT OUTER JOIN sys.trigger_events AS ted ON ted.object_id = st.object_id and ted.type=3
                            LEFT OUTER JOIN sys.sql_modules AS smtr ON smtr.object_id = st.object_id
                            LEFT OUTER JOIN sys.system_sql_modules AS ssmtr ON ssmtr.object_id = st.object_id
                            ";
			var reader = Server.GetDataReader(sql);
			while (reader.Read())
			{
				Trigger trigger = null;
				// A parent_class of 0 marks a database-level trigger owned by this Database.
				// Otherwise parent_id is looked up first among tables, then among views. When
				// neither matches, trigger stays null and the row is skipped.
				if (Convert.ToInt32(reader["parent_class"]) == 0)
				{
					trigger = new Trigger(this);
					AddTrigger(trigger);
					trigger.TriggerOwner = TriggerOwner.Database;
				}
				else
				{
					var parentTable = Schemas.SelectMany(schema => schema.Tables).Where(table => table.Id == Convert.ToInt32(reader["parent_id"])).Select(table => table).SingleOrDefault();
					if (parentTable != null)
					{
						trigger = new Trigger(parentTable);
						parentTable.AddTrigger(trigger);
						trigger.TriggerOwner = TriggerOwner.Table;
					}
					else
					{
						var parentView = Schemas.SelectMany(schema => schema.Views).Where(view => view.Id == Convert.ToInt32(reader["parent_id"])).Select(view => view).SingleOrDefault();
						if (parentView != null)
						{
							trigger = new Trigger(parentView);
							parentView.AddTrigger(trigger);
							trigger.TriggerOwner = TriggerOwner.View;
						}
					}
				}

				if (trigger != null)
				{
					trigger.Name = (string)reader["name"];
					trigger.Id = Convert.ToInt32(reader["object_id"]);
					
					// The type code "TR" marks a SQL trigger and "TA" a CLR trigger. Any other
					// code is recorded as Undefined.
					if (Convert.ToString(reader["type"]) == "TR")
						trigger.TriggerType = TriggerType.SqlTrigger;
					else if (Convert.ToString(reader["type"]) == "TA")
						trigger.TriggerType = TriggerType.CLRTrigger;
					else
						trigger.TriggerType = TriggerType.Undefined;
					
					trigger.CreateDate = Convert.ToDateTime(reader["create_date"]);
					trigger.ModifyDate = Convert.ToDateTime(reader["modify_date"]);
					trigger.IsMicrosoftShipped = Convert.ToBoolean(reader["is_ms_shipped"]);
					trigger.IsDisabled = Convert.ToBoolean(reader["is_disabled"]);
					trigger.IsInsteadOfTrigger = Convert.ToBoolean(reader["is_instead_of_trigger"]);
					trigger.IsDelete = Convert.ToBoolean(reader["IsDelete"]);
					trigger.IsInsert = Convert.ToBoolean(reader["IsInsert"]);
					trigger.IsUpdate = Convert.ToBoolean(reader["IsUpdate"]);
					// Convert.ToString turns a DBNull definition into an empty string, so DDL is
					// never null here.
					trigger.DDL = Convert.ToString(reader["Definition"]);
				}
			}
			reader.Close();
		}

		private void Load2005_DatabaseSize()
		{
			// sp_spaceused without arguments returns two result sets. NextResult skips the first,
			// database-wide set and reads the second, which holds the data, index_size and unused
			// columns.
			string sql = "sp_spaceused";
			var reader = Server.GetDataReader(sql);

			reader.NextResult();
			while (reader.Read())
			{
				var dataSize = Convert.ToString(reader["data"]);
				var indexSize = Convert.ToString(reader["index_size"]);
				var unused = Convert.ToString(reader["unused"]);

				// The values arrive as text such as "1234 KB". Cutting off the last three
				// characters leaves "1234", which Convert.ToInt64 then parses.
				dataSize = dataSize.Substring(0, dataSize.Length - 3);
				indexSize = indexSize.Substring(0, indexSize.Length - 3);
				unused = unused.Substring(0, unused.Length - 3);

				DataSpaceUsed = Convert.ToInt64(dataSize);
				IndexSpaceUsed = Convert.ToInt64(indexSize);
				DataSpaceAvailable = Convert.ToInt64(unused);
			}

			reader.Close();
		}
		
		private void Load2005_TableSizes()
		{
			var tables = Schemas.SelectMany(schema => schema.Tables).Select(table => table);
			foreach (var table in tables)
			{
				// Each name part is bracket-quoted with any ']' doubled. For example, schema dbo
				// and table a]b give [dbo].[a]]b].
				var objectName = "[" + table.Schema.Name.Replace("]", "]]") + "].[" + table.Name.Replace("]", "]]") + "]";
				// Single quotes are doubled because the object name is passed as a string literal
				// argument to sp_spaceused.
				var sql = "sp_spaceused '" + objectName.Replace("'", "''") + "'";
				var reader = Server.GetDataReader(sql);
				while (reader.Read())
				{
					// For a single table, sp_spaceused returns one row, which includes the row
					// count alongside the same size columns parsed below.
					table.RowCount = Convert.ToInt64(reader["rows"]);

					var dataSize = Convert.ToString(reader["data"]);
					var indexSize = Convert.ToString(reader["index_size"]);
					var unused = Convert.ToString(reader["unused"]);

					dataSize = dataSize.Substring(0, dataSize.Length - 3);
					indexSize = indexSize.Substring(0, indexSize.Length - 3);
					unused = unused.Substring(0, unused.Length - 3);

					table.DataSpaceUsed = Convert.ToInt64(dataSize);
					table.IndexSpaceUsed = Convert.ToInt64(indexSize);
					table.DataSpaceAvailable = Convert.ToInt64(unused);
				}

				reader.Close();
			}
		}
		
		private void Load2005_StoredProceduresCode()
		{
			// sys.syscomments splits module text into chunks. Ordering by id and then colid lets
			// the chunks be appended back together in their original order.
			string sql = @"
                        select * from sys.syscomments
                        where id in (select object_id from sys.objects where type = 'P')
                        order by id, colid
                          ";

			var storedProcedures = _schemas.SelectMany(schema => schema.StoredProcedures).Select(sproc => sproc);
			foreach (var sp in storedProcedures)
			{
				// DDL is reset first because the loop below only appends. Without the reset, a
				// second load would duplicate the text.
				sp.DDL = "";
			}

			var reader = Server.GetDataReader(sql);
			while (reader.Read())
			{
				// Single throws if no loaded procedure has this id, unlike the function loader
				// below, which skips such rows.
				var sp = _schemas.SelectMany(schema => schema.StoredProcedures, (schema, sproc) => new { schema = schema, sproc = sproc }).
							Where(x => x.sproc.Id == Convert.ToInt32(reader["id"])).
							Select(x => x.sproc).
							Single();

				sp.DDL += Convert.ToString(reader["text"]);
			}
			reader.Close();
		}

		private void Load2005_FunctionsCode()
		{
			// Only the object types 'FN' and 'TF' are listed in the query. Chunks whose id matches
			// no loaded function are skipped.
			string sql = @"
                        select * from sys.syscomments
                        where id in (select object_id from sys.objects where type in ('FN', 'TF'))
                        order by id, colid
                          ";
			var functions = _schemas.SelectMany(schema => schema.Functions).Select(func => func);
			foreach (var func in functions)
			{
				func.DDL = "";
			}

			var reader = Server.GetDataReader(sql);
			while (reader.Read())
			{
				var function = _schemas.SelectMany(schema => schema.Functions, (schema, func) => new { schema = schema, func = func }).
							Where(x => x.func.Id == Convert.ToInt32(reader["id"])).
							Select(x => x.func).
							SingleOrDefault();

				if (function != null)
				{
					function.DDL += Convert.ToString(reader["text"]);
				}
			}
			reader.Close();
		}

		private void Load2005_ViewsCode()
		{
			string sql = @"
                        select * from sys.syscomments
                        where id in (select object_id from sys.objects where type = 'V')
                        order by id, colid
                          ";
			var views = _schemas.SelectMany(schema => schema.Views).Select(view => view);
			foreach (var view in views)
			{
				view.DDL = "";
			}

			var reader = Server.GetDataReader(sql);
			while (reader.Read())
			{
				var matchingView = _schemas.SelectMany(schema => schema.Views, (schema, view) => new { schema = schema, view = view }).
							Where(x => x.view.Id == Convert.ToInt32(reader["id"])).
							Select(x => x.view).
							Single();

				// Adding the object to the string concatenates its ToString value, in the same
				// order the chunks were returned.
				matchingView.DDL += reader["text"];
			}
			reader.Close();
		}

	}
}
