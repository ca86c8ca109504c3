// Part of the plain SQL Server stand-in (see Program.cs): one login's view of the data. The
// server's script (master.sql) is loaded into the schemas master and master_sys, the login's
// database script into main and sys, all in one in-memory SQLite connection. A T-SQL batch is split
// into statements; procedures, variables and the catalog functions are answered here, and each
// remaining statement runs on SQLite after the small rewrites it needs.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class SqlError : Exception
{
    public SqlError(int number, byte errorClass, string message) : base(message) { Number = number; Class = errorClass; }
    public int Number { get; }
    public byte Class { get; }
}

enum TdsKind { Int, Bit, Float, DateTime, Guid, NVarChar }

sealed class Column
{
    public string Name;
    public TdsKind Kind;
    public int Size;
}

sealed class ResultSet
{
    public List<Column> Columns = new();
    public List<object[]> Rows = new();
}

sealed class Session : IDisposable
{
    /// <summary>
    /// Only these words start a new statement at the start of a line; SQL Server parses the whole
    /// batch, so an UPDATE on its own line after a SELECT stays part of the same statement here
    /// unless a semicolon divides them.
    /// </summary>
    static readonly string[] StatementStarts = { "select", "insert", "create", "drop", "declare", "exec", "execute", "sp_spaceused" };

    readonly SqliteConnection _db = new("Data Source=:memory:");
    /// <summary>
    /// Variables live as long as the session, so one declared in a batch is still known in later
    /// batches; SQL Server drops them at the end of each batch.
    /// </summary>
    readonly Dictionary<string, object> _variables = new(StringComparer.OrdinalIgnoreCase);
    readonly List<string> _functionTables = new();

    public string Database { get; private set; }

    public static Session Open(string dataFolder, string user, string password, string database)
    {
        var session = new Session();
        try
        {
            session.Load(dataFolder, user, password, database);
            return session;
        }
        catch
        {
            session.Dispose();
            throw;
        }
    }

    public void Dispose() => _db.Dispose();

    void Load(string dataFolder, string user, string password, string database)
    {
        _db.Open();
        NonQuery("ATTACH ':memory:' AS sys; ATTACH ':memory:' AS master; ATTACH ':memory:' AS master_sys;");
        RunScript(Path.Combine(dataFolder, "master.sql"), true);

        ResultSet login = Query("SELECT password, dbname FROM master.syslogins WHERE name = @name COLLATE NOCASE", ("@name", user));
        if (login.Rows.Count == 0 || (string)login.Rows[0][0] != password)
            throw new SqlError(18456, 14, $"Login failed for user '{user}'.");

        Database = string.IsNullOrEmpty(database) ? (string)login.Rows[0][1] : database;
        if (!Database.Equals("master", StringComparison.OrdinalIgnoreCase))
        {
            string script = Directory.GetFiles(dataFolder, "*.sql")
                .FirstOrDefault(file => Path.GetFileNameWithoutExtension(file).Equals(Database, StringComparison.OrdinalIgnoreCase));
            if (script == null)
                throw new SqlError(4060, 11, $"Cannot open database \"{Database}\" requested by the login. The login failed.");
            Database = Path.GetFileNameWithoutExtension(script);
            RunScript(script, false);
        }

        var serverProperties = Lookup("SELECT propertyname, value FROM master.serverproperty");
        var databaseProperties = Lookup("SELECT dbname, property, value FROM master.databaseproperty");
        var objectProperties = Lookup("SELECT id, property, value FROM objectproperty");
        var indexProperties = Lookup("SELECT id, indexname, property, value FROM indexproperty");
        var indexKeyProperties = Lookup("SELECT id, indid, colid, property, value FROM indexkey_property");
        // These functions only look up rows of the data's property tables and give null for
        // anything not listed, where SQL Server works the values out itself.
        _db.CreateFunction("SERVERPROPERTY", (object name) => Find(serverProperties, name));
        _db.CreateFunction("DATABASEPROPERTYEX", (object name, object property) => Find(databaseProperties, name, property));
        _db.CreateFunction("DATABASEPROPERTY", (object name, object property) => Find(databaseProperties, name, property));
        _db.CreateFunction("OBJECTPROPERTY", (object id, object property) => Find(objectProperties, id, property));
        _db.CreateFunction("INDEXPROPERTY", (object id, object name, object property) => Find(indexProperties, id, name, property));
        _db.CreateFunction("INDEXKEY_PROPERTY", (object id, object indid, object colid, object property) => Find(indexKeyProperties, id, indid, colid, property));
    }

    void RunScript(string path, bool asMaster)
    {
        string script = File.ReadAllText(path);
        if (asMaster)
            script = Regex.Replace(script, @"\b(CREATE TABLE|INSERT INTO)\s+(sys\.)?(\w+)",
                m => m.Groups[1].Value + " " + (m.Groups[2].Success ? "master_sys." : "master.") + m.Groups[3].Value, RegexOptions.IgnoreCase);
        NonQuery(script);
    }

    /// <summary>Rows of a lookup table keyed by all but their last column; empty where the data has no such table.</summary>
    Dictionary<string, object> Lookup(string sql)
    {
        var lookup = new Dictionary<string, object>();
        try
        {
            foreach (object[] row in Query(sql).Rows)
                lookup[Key(row.Take(row.Length - 1).ToArray())] = row[^1];
        }
        catch (SqlError) { }
        return lookup;
    }

    static object Find(Dictionary<string, object> lookup, params object[] key) =>
        lookup.TryGetValue(Key(key), out object value) ? value : null;

    static string Key(object[] parts) =>
        string.Join("|", parts.Select(part => Convert.ToString(part, CultureInfo.InvariantCulture))).ToLowerInvariant();

    #region Batches

    public List<ResultSet> Execute(string batch)
    {
        var results = new List<ResultSet>();
        foreach (string statement in SplitStatements(batch))
        {
            try
            {
                ExecuteStatement(statement, results);
            }
            finally
            {
                foreach (string table in _functionTables) NonQuery("DROP TABLE IF EXISTS " + table);
                _functionTables.Clear();
            }
        }
        return results;
    }

    /// <summary>
    /// A statement ends at a semicolon, or where a line starts with a statement keyword outside
    /// parentheses and quotes, as the library writes its batches.
    /// </summary>
    static List<string> SplitStatements(string batch)
    {
        var statements = new List<string>();
        int depth = 0, start = 0;
        bool quoted = false, lineStart = true;
        for (int i = 0; i < batch.Length; i++)
        {
            char c = batch[i];
            if (quoted) { if (c == '\'') quoted = false; continue; }
            if (lineStart && depth == 0 && char.IsLetter(c) && i > start
                && StatementStarts.Any(word => string.Compare(batch, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (i + word.Length == batch.Length || !char.IsLetterOrDigit(batch[i + word.Length]) && batch[i + word.Length] != '_')))
            {
                statements.Add(batch.Substring(start, i - start));
                start = i;
            }
            if (c == '\n') lineStart = true;
            else if (!char.IsWhiteSpace(c)) lineStart = false;
            if (c == '\'') quoted = true;
            else if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (c == ';' && depth == 0) { statements.Add(batch.Substring(start, i - start)); start = i + 1; }
        }
        statements.Add(batch.Substring(start));
        return statements.Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
    }

    void ExecuteStatement(string statement, List<ResultSet> results)
    {
        Match match;
        if ((match = Regex.Match(statement, @"^declare\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline)).Success)
        {
            // DECLARE only registers each name with the value null; types and any initial value
            // are ignored, unlike SQL Server, which assigns the initializer.
            foreach (Match variable in Regex.Matches(match.Groups[1].Value, @"@\w+"))
                _variables[variable.Value] = null;
        }
        else if ((match = Regex.Match(statement, @"^insert\s+(?:into\s+)?(\S+)\s+exec(?:ute)?\s+(\S+)\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline)).Success)
        {
            string table = Rewrite(match.Groups[1].Value);
            foreach (ResultSet result in RunProcedure(match.Groups[2].Value, match.Groups[3].Value))
            {
                foreach (object[] row in result.Rows)
                {
                    var parameters = row.Select((value, i) => ("@v" + i, value)).ToArray();
                    NonQuery($"INSERT INTO {table} VALUES ({string.Join(", ", parameters.Select(p => p.Item1))})", parameters);
                }
            }
        }
        else if ((match = Regex.Match(statement, @"^(?:exec(?:ute)?\s+)?((?:\w+\.)*(?:sp|xp)_\w+)\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline)).Success)
        {
            results.AddRange(RunProcedure(match.Groups[1].Value, match.Groups[2].Value));
        }
        else
        {
            // Any other statement goes to SQLite, and whatever SQLite cannot run ends as error
            // 50000 instead of being executed as SQL Server would.
            string sql = Rewrite(statement);
            var parameters = _variables.Where(v => Regex.IsMatch(sql, Regex.Escape(v.Key) + @"\b", RegexOptions.IgnoreCase))
                .Select(v => (v.Key, v.Value)).ToArray();
            using SqliteCommand command = Command(sql, parameters);
            try
            {
                using SqliteDataReader reader = command.ExecuteReader();
                if (reader.FieldCount > 0) results.Add(Read(reader));
            }
            catch (SqliteException exception)
            {
                throw new SqlError(50000, 16, $"The SQL Server stand-in cannot answer the statement \"{statement}\": {exception.Message}");
            }
        }
    }

    /// <summary>The rewrites that let SQLite run the library's T-SQL.</summary>
    string Rewrite(string sql)
    {
        sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
        sql = Regex.Replace(sql, @"::fn_listextendedproperty\s*\(([^)]*)\)", m => " " + ListExtendedProperties(m.Groups[1].Value) + " ", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bmaster\.dbo\.", "master.", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bsys\.databases\b", "master_sys.databases", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"#(\w+)", "\"#$1\"");
        sql = Regex.Replace(sql, @"\bcreate\s+table\s+""#", "CREATE TEMP TABLE \"#", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
        return RewriteCasts(sql);
    }

    /// <summary>CAST(x AS type) and CONVERT(type, x) become SQLite casts; a cast to bit gives 1 for any nonzero value.</summary>
    static string RewriteCasts(string sql)
    {
        Match match = Regex.Match(sql, @"\b(CAST|CONVERT)\s*\(", RegexOptions.IgnoreCase);
        if (!match.Success) return sql;
        int open = match.Index + match.Length - 1, close = open, depth = 0;
        for (; close < sql.Length; close++)
        {
            if (sql[close] == '(') depth++;
            else if (sql[close] == ')' && --depth == 0) break;
        }
        string inner = sql.Substring(open + 1, close - open - 1), expression, type;
        if (match.Groups[1].Value.Equals("CAST", StringComparison.OrdinalIgnoreCase))
        {
            int at = TopLevelIndexes(inner, @"\sAS\s").Last();
            expression = inner.Substring(0, at);
            type = inner.Substring(at).Trim().Substring(2);
        }
        else
        {
            int at = TopLevelIndexes(inner, ",").First();
            type = inner.Substring(0, at);
            expression = inner.Substring(at + 1);
        }
        expression = RewriteCasts(expression);
        type = Regex.Replace(type, @"\(.*\)", "").Trim().ToLowerInvariant();
        // Only bit and the integer types get their own cast; every other target type, float and
        // datetime included, gives text, where SQL Server gives that type.
        string replacement = type switch
        {
            "bit" => $"(({expression}) <> 0)",
            "int" or "smallint" or "tinyint" or "bigint" => $"CAST({expression} AS INTEGER)",
            _ => $"CAST({expression} AS TEXT)",
        };
        return sql.Substring(0, match.Index) + replacement + RewriteCasts(sql.Substring(close + 1));
    }

    static IEnumerable<int> TopLevelIndexes(string text, string pattern)
    {
        foreach (Match m in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
        {
            string before = text.Substring(0, m.Index);
            if (before.Count(c => c == '(') == before.Count(c => c == ')') && before.Count(c => c == '\'') % 2 == 0)
                yield return m.Index;
        }
    }

    /// <summary>A call's arguments: quoted literals as text, NULL and DEFAULT as null, anything else as written.</summary>
    static List<object> Arguments(string text) =>
        Regex.Matches(text, @"N?'((?:[^']|'')*)'|[^,\s][^,]*")
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value.Replace("''", "'")
                : Regex.IsMatch(m.Value, @"^\s*(NULL|DEFAULT)\s*$", RegexOptions.IgnoreCase) ? null : (object)m.Value.Trim())
            .ToList();

    #endregion

    #region Procedures and functions

    List<ResultSet> RunProcedure(string name, string argumentText)
    {
        List<object> arguments = Arguments(argumentText);
        // Only these three procedures exist here; any other name gives error 2812, where SQL
        // Server would run its own system procedures.
        switch (name.Split('.').Last().ToLowerInvariant())
        {
            case "xp_msver":
                return new List<ResultSet> { Query("SELECT * FROM master.xp_msver ORDER BY [Index]") };
            case "xp_instance_regread":
                ResultSet value = Query("SELECT value FROM master.registry WHERE root_key = @root COLLATE NOCASE AND key_name = @key COLLATE NOCASE AND value_name = @name COLLATE NOCASE",
                    ("@root", arguments[0]), ("@key", arguments[1]), ("@name", arguments[2]));
                string output = Regex.Match(argumentText, @"(@\w+)\s+OUTPUT", RegexOptions.IgnoreCase).Groups[1].Value;
                _variables[output] = value.Rows.Count > 0 ? value.Rows[0][0] : null;
                return new List<ResultSet>();
            case "sp_spaceused":
                return SpaceUsed(arguments.Count > 0 ? (string)arguments[0] : null);
            default:
                throw new SqlError(2812, 16, $"Could not find stored procedure '{name}'.");
        }
    }

    /// <summary>
    /// sp_spaceused from the data's page and row counts (8 KB pages): sys.dm_db_partition_stats and
    /// sys.database_files on 2005 and later, sysindexes and sysfiles on 2000.
    /// </summary>
    List<ResultSet> SpaceUsed(string objectName)
    {
        bool catalogViews = Query("SELECT COUNT(*) FROM sys.sqlite_master WHERE name = 'dm_db_partition_stats'").Rows[0][0] is long n && n > 0;
        string sums = catalogViews
            ? "SELECT SUM(CASE WHEN index_id < 2 THEN row_count ELSE 0 END), SUM(reserved_page_count), SUM(used_page_count), SUM(CASE WHEN index_id < 2 THEN in_row_data_page_count ELSE 0 END) FROM sys.dm_db_partition_stats"
            : "SELECT SUM(CASE WHEN indid < 2 THEN rows ELSE 0 END), SUM(CASE WHEN indid IN (0, 1, 255) THEN reserved ELSE 0 END), SUM(CASE WHEN indid IN (0, 1, 255) THEN used ELSE 0 END), SUM(CASE WHEN indid < 2 THEN dpages WHEN indid = 255 THEN used ELSE 0 END) FROM sysindexes";
        var result = new ResultSet();
        object[] pages;
        if (objectName == null)
        {
            pages = Query(sums).Rows[0];
            long size = Convert.ToInt64(Query(catalogViews ? "SELECT SUM(size) FROM sys.database_files" : "SELECT SUM(size) FROM sysfiles").Rows[0][0]);
            var database = new ResultSet();
            database.Columns.AddRange(new[] { Text("database_name"), Text("database_size"), Text("unallocated space") });
            database.Rows.Add(new object[] { Database, Megabytes(size), Megabytes(size - Pages(pages[1])) });
            result.Columns.AddRange(new[] { Text("reserved"), Text("data"), Text("index_size"), Text("unused") });
            result.Rows.Add(Sizes(pages));
            return new List<ResultSet> { database, result };
        }

        Match parts = Regex.Match(objectName, @"^(?:\[?((?:[^\]]|\]\])+?)\]?\.)?\[?((?:[^\]]|\]\])+?)\]?$");
        string schema = parts.Groups[1].Success ? parts.Groups[1].Value.Replace("]]", "]") : "dbo";
        string name = parts.Groups[2].Value.Replace("]]", "]");
        ResultSet id = Query(catalogViews
            ? "SELECT o.object_id FROM sys.objects o JOIN sys.schemas s ON s.schema_id = o.schema_id WHERE s.name = @schema AND o.name = @name"
            : "SELECT o.id FROM sysobjects o JOIN sysusers u ON u.uid = o.uid WHERE u.name = @schema AND o.name = @name",
            ("@schema", schema), ("@name", name));
        if (id.Rows.Count == 0)
            throw new SqlError(15009, 16, $"The object '{objectName}' does not exist in database '{Database}' or is invalid for this operation.");
        pages = Query(sums + (catalogViews ? " WHERE object_id = @id" : " WHERE id = @id"), ("@id", id.Rows[0][0])).Rows[0];
        result.Columns.AddRange(new[] { Text("name"), Text("rows"), Text("reserved"), Text("data"), Text("index_size"), Text("unused") });
        result.Rows.Add(new object[] { name, Pages(pages[0]).ToString() }.Concat(Sizes(pages)).ToArray());
        return new List<ResultSet> { result };
    }

    /// <summary>reserved, data, index_size and unused from the sums of rows, reserved, used and data pages.</summary>
    static object[] Sizes(object[] pages) =>
        new object[] { Kilobytes(Pages(pages[1])), Kilobytes(Pages(pages[3])), Kilobytes(Pages(pages[2]) - Pages(pages[3])), Kilobytes(Pages(pages[1]) - Pages(pages[2])) };

    static long Pages(object value) => value is DBNull || value == null ? 0 : Convert.ToInt64(value);
    static string Kilobytes(long pages) => (pages * 8) + " KB";
    static string Megabytes(long pages) => (pages * 8 / 1024.0).ToString("0.00", CultureInfo.InvariantCulture) + " MB";
    static Column Text(string name) => new() { Name = name, Kind = TdsKind.NVarChar };

    /// <summary>
    /// fn_listextendedproperty(name, level0 type, level0 name, level1 type, level1 name, level2
    /// type, level2 name) over the data's extendedproperty table: the properties of the objects at
    /// the deepest level whose type is given, NULL or DEFAULT meaning any. Returns a temporary table
    /// that holds the rows, dropped when the statement ends.
    /// </summary>
    string ListExtendedProperties(string argumentText)
    {
        List<object> arguments = Arguments(argumentText);
        string table = $"temp.fn_listextendedproperty{_functionTables.Count}";
        _functionTables.Add(table);
        NonQuery($"CREATE TEMP TABLE {table} (objtype sysname, objname sysname, name sysname, value sql_variant)");
        int deepest = arguments[5] != null ? 2 : arguments[3] != null ? 1 : arguments[1] != null ? 0 : -1;
        var where = new List<string> { "(@name IS NULL OR name = @name)" };
        var parameters = new List<(string, object)> { ("@name", arguments[0]) };
        for (int level = 0; level < 3; level++)
        {
            if (level > deepest)
            {
                where.Add($"level{level}type IS NULL");
                continue;
            }
            where.Add($"level{level}type = @type{level} COLLATE NOCASE AND (@name{level} IS NULL OR level{level}name = @name{level} COLLATE NOCASE)");
            parameters.Add(("@type" + level, arguments[level * 2 + 1]));
            parameters.Add(("@name" + level, arguments[level * 2 + 2]));
        }
        string columns = deepest < 0 ? "NULL, NULL" : $"level{deepest}type, level{deepest}name";
        NonQuery($"INSERT INTO {table} SELECT {columns}, name, value FROM extendedproperty WHERE {string.Join(" AND ", where)}", parameters.ToArray());
        return table;
    }

    #endregion

    #region SQLite

    SqliteCommand Command(string sql, (string Name, object Value)[] parameters)
    {
        SqliteCommand command = _db.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        return command;
    }

    void NonQuery(string sql, params (string, object)[] parameters)
    {
        using SqliteCommand command = Command(sql, parameters);
        try
        {
            command.ExecuteNonQuery();
        }
        catch (SqliteException exception)
        {
            throw new SqlError(50000, 16, $"The SQL Server stand-in failed on \"{sql}\": {exception.Message}");
        }
    }

    ResultSet Query(string sql, params (string, object)[] parameters)
    {
        using SqliteCommand command = Command(sql, parameters);
        try
        {
            using SqliteDataReader reader = command.ExecuteReader();
            return Read(reader);
        }
        catch (SqliteException exception)
        {
            throw new SqlError(50000, 16, $"The SQL Server stand-in failed on \"{sql}\": {exception.Message}");
        }
    }

    /// <summary>
    /// Columns keep their declared SQL Server types; a computed column's type follows its values.
    /// </summary>
    static ResultSet Read(SqliteDataReader reader)
    {
        var result = new ResultSet();
        var declared = new string[reader.FieldCount];
        for (int i = 0; i < reader.FieldCount; i++)
        {
            try { declared[i] = reader.GetDataTypeName(i); } catch (InvalidOperationException) { }
        }
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            result.Rows.Add(row);
        }
        for (int i = 0; i < reader.FieldCount; i++)
        {
            string type = Regex.Replace(declared[i] ?? "", @"\(.*\)", "").Trim().ToLowerInvariant();
            var column = new Column { Name = reader.GetName(i), Kind = TdsKind.NVarChar };
            // Types with no case here, such as decimal, numeric or varchar, are sent as nvarchar,
            // whereas SQL Server sends each column with its own type.
            switch (type)
            {
                case "int": column.Kind = TdsKind.Int; column.Size = 4; break;
                case "smallint": column.Kind = TdsKind.Int; column.Size = 2; break;
                case "tinyint": column.Kind = TdsKind.Int; column.Size = 1; break;
                case "bigint": column.Kind = TdsKind.Int; column.Size = 8; break;
                case "bit": column.Kind = TdsKind.Bit; break;
                case "float": case "real": column.Kind = TdsKind.Float; break;
                case "datetime": case "smalldatetime": column.Kind = TdsKind.DateTime; break;
                case "uniqueidentifier": column.Kind = TdsKind.Guid; break;
                case "": case "integer": case "text": case "blob":
                    var values = result.Rows.Select(row => row[i]).Where(v => v is not DBNull).ToList();
                    if (values.Count > 0 && values.All(v => v is long))
                    {
                        column.Kind = TdsKind.Int;
                        column.Size = values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 4 : 8;
                    }
                    else if (values.Count > 0 && values.All(v => v is long || v is double)) column.Kind = TdsKind.Float;
                    break;
            }
            result.Columns.Add(column);
        }
        return result;
    }

    #endregion
}
