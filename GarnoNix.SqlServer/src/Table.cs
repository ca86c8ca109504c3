namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Manages information about a table from a data base.
  /// </summary>
  public sealed class Table : DatabaseObject {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the Table class.
	/// </summary>
	internal Table(Schema container) {
	  this.Schema = container;
	  this.InstanceId = Guid.NewGuid();
	  // Stays null until the loader assigns a key; DDL skips the PRIMARY KEY clause while null.
	  this.PrimaryKey = null;
	}

	#endregion

	#region Methods (AddColumn, ClearColumns, AddIndex, ClearIndexes, AddTrigger, ClearTriggers, AddForeignKey, ClearForeignKeys, AddExtendedProperty, GetDDLTokens)

	/// <summary>
	/// Adds a column entry to the list of columns that belong to this table.
	/// </summary>
	internal void AddColumn(Column column) { this._columns.Add(column); }

	/// <summary>
	/// Removes all columns from this table.
	/// </summary>
	internal void ClearColumns() { this._columns.Clear(); }

	/// <summary>
	/// Adds an index entry to the list of indexes that are associated with this table.
	/// </summary>
	internal void AddIndex(Index index) { this._indexes.Add(index); }

	/// <summary>
	/// Removes all indexes that are associated with this table.
	/// </summary>
	internal void ClearIndexes() { this._indexes.Clear(); }

	/// <summary>
	/// Adds a trigger entry to the list of trigger that are associated with this table.
	/// </summary>
	internal void AddTrigger(Trigger trigger) { this._triggers.Add(trigger); }

	/// <summary>
	/// Removes all triggers that are associated with this table.
	/// </summary>
	internal void ClearTriggers() { this._triggers.Clear(); }

	/// <summary>
	/// Adds a foreign key entry to the list of foreign keys that are associated with this table.
	/// </summary>
	internal void AddForeignKey(ForeignKey foreignKey) { this._foreignKeys.Add(foreignKey); }

	/// <summary>
	/// Removes all foreign keys that are associated with this table.
	/// </summary>
	internal void ClearForeignKeys() { this._foreignKeys.Clear(); }

	/// <summary>
	/// Adds an extended property entry to the list of extended properties that are associated with this
	/// table.
	/// </summary>
	internal void AddExtendedProperty(ExtendedProperty extendedProperty) {
	  this._extendedProperties.Add(extendedProperty);
	}

	/// <summary>
	/// Breaks DDL text apart into the smallest significant parts possible.
	/// </summary>
	public List<string> GetDDLTokens() { return TSql.GetDDLTokens(this.DDL); }

	#endregion

	#region Properties

	/// <summary>
	/// The number of rows in this table.
	/// </summary>
	public long RowCount { get; internal set; }

	/// <summary>
	/// The number of database pages that are reserved for actual table data.
	/// </summary>
	public long DataSpaceUsed { get; internal set; }

	/// <summary>
	/// The number of database pages that are reserved for indexes.
	/// </summary>
	public long IndexSpaceUsed { get; internal set; }

	/// <summary>
	/// The numer of database pages that are reserved but currently unused.
	/// </summary>
	public long DataSpaceAvailable { get; internal set; }

	/// <summary>
	/// The number of database pages that are reserved for all contents in the table.
	/// </summary>
	public Int64 TableSize { get { return this.DataSpaceUsed + this.IndexSpaceUsed + this.DataSpaceAvailable;
	  }
	}

	/// <summary>
	/// If not null, then this properties points to a PrimaryKey instance that describes the primary key
	/// constraint for this table.
	/// </summary>
	public PrimaryKey PrimaryKey { get; internal set; }

	/// <summary>
	/// The Data Definition Language statement that creates this table, built from its columns, primary key,
	/// foreign keys and check constraints.
	/// </summary>
	public string DDL {
	  get {
		// The script is built once and cached; columns or keys added afterwards do not change it.
		if (this._ddl == "") {
		  string ddl = "CREATE TABLE [" + this.Schema.Name + "].[" + this.Name + "](\r\n";
		  foreach (Column column in this._columns) {
			ddl += "    [" + column.Name + "] [";
			// A user type is written as [schema].[name] with no length, precision or scale.
			if (column.UserType != null) { ddl += column.UserType.Schema.Name + "].[" + column.UserType.Name
												 + "]"; ;
			}
			else {;
			  ddl += column.SystemType.Name + "]";
			  // A (max) type stores -1 as its length.
			  if (column.SystemType.Category == SystemTypeCategory.CharacterStrings) {
				ddl += "(" + (column.MaxLength == -1 ? "max" : column.MaxLength.ToString()) + ")";
			  }
			  else if (column.SystemType.Category == SystemTypeCategory.UnicodeCharacterStrings) {
				// MaxLength is in bytes and Unicode types use two bytes per character, e.g. 100
				// bytes gives (50).
				ddl += "(" + (column.MaxLength == -1 ? "max" : (column.MaxLength / 2).ToString()) + ")";
			  }
			  else if (column.SystemType.Name == "numeric" || column.SystemType.Name == "decimal") {
				// Only numeric and decimal take (precision, scale), e.g. 10 and 2 give (10, 2).
				ddl += "(" + column.Precision.ToString() + ", " + column.Scale.ToString() + ")";
			  }
			}
			// An identity column is written with IDENTITY(1,1).
			if (column.IsIdentity) { ddl += " IDENTITY(1,1)"; }
			if (column.IsNullable) { ddl += " NULL"; }
			else { ddl += " NOT NULL"; }
			if (column.DefaultValue != null) { ddl += " CONSTRAINT [" + column.DefaultValue.Name
									+ "] DEFAULT (" + column.DefaultValue.Formula + ")";}
			ddl += ",\r\n";
		  }
		  if (this.PrimaryKey != null) {
			ddl += "    CONSTRAINT [" + this.PrimaryKey.Name + "] PRIMARY KEY " + (this.PrimaryKey.Index.Type == IndexType.Clustered ? "CLUSTERED" : "NONCLUSTERED") + "\r\n";
			ddl += "    (\r\n";
			// PrimaryKey.Index must be set here, or this throws.
			foreach (IndexColumn column in this.PrimaryKey.Index.IndexColumns) {
			  ddl += "        [" + column.Column.Name + "]";
			  ddl += column.IsDescending ? " DESC" : " ASC";
			  ddl += ",\r\n";
			}
			// Drops the trailing ",\r\n" (3 characters) after the last key column and restores the
			// line break.
			ddl = ddl.Substring(0, ddl.Length - 3) + "\r\n";
			ddl += "    ),\r\n";
		  }
		  // Removes the comma after the final column or constraint line; with no columns and no
		  // key this cuts into the header text.
		  ddl = ddl.Substring(0, ddl.Length - 3) + "\r\n";
		  ddl += ") ON [PRIMARY]\r\n";
		  ddl += "GO\r\n";
		  foreach (ForeignKey foreignKey in this.ForeignKeys) {
			ddl += "ALTER TABLE [" + foreignKey.Table.Schema.Name + "].[" + foreignKey.Table.Name
				   + "] WITH CHECK ADD CONSTRAINT [" + foreignKey.Name + "]\r\n";
			ddl += "FOREIGN KEY(";
			string schemaName = "";
			string tableName = "";
			// Referenced schema and table come from the last column pair; all pairs are assumed to
			// reference the same table.
			foreach (ForeignKeyColumns column in foreignKey.Columns) {
			  ddl += "[" + column.ParentColumn.Name + "], ";
			  schemaName = column.ReferenceColumn.Table.Schema.Name;
			  tableName = column.ReferenceColumn.Table.Name;
			}
			// Strips the trailing ", " (2 characters); with no columns this removes "Y(" from the
			// header.
			ddl = ddl.Substring(0, ddl.Length - 2);
			ddl += ")\r\n";
			ddl += "REFERENCES [" + schemaName + "].[" + tableName + "] (";
			foreach (ForeignKeyColumns column in foreignKey.Columns) {
			  ddl += "[" + column.ReferenceColumn.Name + "], ";
			}
			ddl = ddl.Substring(0, ddl.Length - 2);
			ddl += ")\r\n";
			ddl += "GO\r\n";
			// Re-enables checking as a separate batch after the constraint is added.
			ddl += "ALTER TABLE [" + foreignKey.Table.Schema.Name + "].[" + foreignKey.Table.Name + "]\r\n";
			ddl += "CHECK CONSTRAINT [" + foreignKey.Name + "]\r\n";
			ddl += "GO\r\n";
		  }

		  // Only one check constraint per column can be emitted, since Column holds a single
		  // reference.
		  foreach (CheckConstraint check in from column in this.Columns where column.CheckConstraint != null select column.CheckConstraint) {
			ddl += "ALTER TABLE [" + check.Column.Table.Schema.Name + "].[" + check.Column.Table.Name
				   + "] WITH CHECK ADD CONSTRAINT [" + check.Name + "] CHECK (" + check.Formula + ")\r\n";
			ddl += "GO\r\n";
			ddl += "ALTER TABLE [" + check.Column.Table.Schema.Name + "].[" + check.Column.Table.Name
					+ "] CHECK CONSTRAINT [" + check.Name + "]\r\n";
			ddl += "GO\r\n";
		  }
		  // Caching by assignment means an empty generated script would be rebuilt on every call.
		  this._ddl = ddl;
		}
		return this._ddl;
	  }
	}

	/// <summary>
	/// The columns that are part of this object.
	/// </summary>
	public IEnumerable<Column> Columns {
	  get {
		for (int i = 0; i < this._columns.Count; i++) {
		  yield return this._columns[i];
		}
	  }
	}

	/// <summary>
	/// The indexes that are belong to this data base table.
	/// </summary>
	public IEnumerable<Index> Indexes {
	  get {
		for (int i = 0; i < this._indexes.Count; i++) {
		  yield return this._indexes[i];
		}
	  }
	}

	/// <summary>
	/// The triggers that are belong to this data base table.
	/// </summary>
	public IEnumerable<Trigger> Triggers {
	  get {
		for (int i = 0; i < this._triggers.Count; i++) {
		  yield return this._triggers[i];
		}
	  }
	}

	/// <summary>
	/// Collection of foreign keys that are provided by this data base table.
	/// </summary>
	public IEnumerable<ForeignKey> ForeignKeys {
	  get {
		for (int i = 0; i < this._foreignKeys.Count; i++) {
		  yield return this._foreignKeys[i];
		}
	  }
	}

	/// <summary>
	/// Collection of extended property objects that describe information about this user table.
	/// </summary>
	public IEnumerable<ExtendedProperty> ExtendedProperties {
	  get {
		for (int i = 0; i < this._extendedProperties.Count; i++) {
		  yield return this._extendedProperties[i];
		}
	  }
	}

	#endregion

	#region Fields (Private)

	/// <summary>
	/// The empty string means the script has not been built yet.
	/// </summary>
	private string _ddl = "";

	private List<Column> _columns = new List<Column>();

	private List<Index> _indexes = new List<Index>();

	private List<Trigger> _triggers = new List<Trigger>();

	private List<ForeignKey> _foreignKeys = new List<ForeignKey>();

	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
