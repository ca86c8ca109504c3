namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Manages information about a column or property of a table or view in Microsoft SQL Server.
  /// </summary>
  public sealed class Column {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the Columns class.
	/// </summary>
	internal Column() { this.InstanceId = Guid.NewGuid(); }

	#endregion

	#region Methods (AddExtendedProperty)

	/// <summary>
	/// Adds an extended property entry to the list of extended properties that are associated with this
	/// column.
	/// </summary>
	internal void AddExtendedProperty(ExtendedProperty extendedProperty) {
	  this._extendedProperties.Add(extendedProperty);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Contains a unique identifier for this object.
	/// </summary>
	public Guid InstanceId { get; private set; }

	/// <summary>
	/// If not null, then this Column object is associated with a Table object that describes a data base
	/// table object in a data base.
	/// </summary>
	public Table Table { get; internal set; }

	/// <summary>
	/// If not null, then this Column object is associated with a View object that describes a virtual table
	/// that has been implemented in the data base.
	/// </summary>
	public View View { get; internal set; }

	/// <summary>
	/// The name of this column.
	/// </summary>
	public string Name { get; internal set; }

	/// <summary>
	/// Describes the system type that the column is based on.
	/// </summary>
	public SystemType SystemType { get; internal set; }

	/// <summary>
	/// If not null, this column is based on a user defined data type and the user type property points to
	/// information about the data type.
	/// </summary>
	public UserType UserType { get; internal set; }

	/// <summary>
	/// The maximum number of characters that this column can store. Only valid for character and unicode
	/// string columns.
	/// </summary>
	public int MaxLength { get; internal set; }

	/// <summary>
	/// The total number of digits that can be stored in this field. Only valid for exact numerical fields.
	/// </summary>
	public int Precision { get; internal set; }

	/// <summary>
	/// The total number of decimal digits to the right of the decimal point. Only valid for exact numerical
	/// fields.
	/// </summary>
	public int Scale { get; internal set; }

	/// <summary>
	/// Position of this column in the normal left to right view of the columns.
	/// </summary>
	public int Order { get; internal set; }

	/// <summary>
	/// Name of the collation for this field, or null if no collation name is specified. Collation names
	/// describe the alphabetical character ordering and sorting to use for a column or expression.
	/// </summary>
	public string CollationName { get; internal set; }

	/// <summary>
	/// True if this coluimn is derived from another column; otherwise false.
	/// </summary>
	public bool IsComputed { get; internal set; }

	/// <summary>
	/// True if this column is part of the primary key; otherwise false.
	/// </summary>
	public bool IsPrimaryKey { get; internal set; }

	/// <summary>
	/// True if the server numbers this column's values itself (an IDENTITY column); otherwise false.
	/// </summary>
	public bool IsIdentity { get; internal set; }

	/// <summary>
	/// True if this column may contain a null value; otherwise false.
	/// </summary>
	public bool IsNullable { get; internal set; }

	/// <summary>
	/// True if the designated column is a FOREIGN KEY column.
	/// </summary>
	public bool IsForeignKey { get; internal set; }

	/// <summary>
	/// True if the designated column is a UNIQUE column.
	/// </summary>
	public bool IsUnique {
	  // Only indexes flagged as unique constraints count; a plain unique index does not make the
	  // column unique here.
	  get {
		// Table wins when both are set; with neither, the result is false.
		if (this.Table != null) {
		  foreach (Index index in this.Table.Indexes) {
			foreach (IndexColumn indexColumn in index.IndexColumns) {
			  // Reference equality is used, so the IndexColumn must point at this same Column
			  // instance, not an equal copy.
			  if (indexColumn.Column == this && index.IsUniqueConstraint) { return true; }
			}
		  }
		}
		else if (this.View != null) {
		  foreach (Index index in this.View.Indexes) {
			foreach (IndexColumn indexColumn in index.IndexColumns) {
			  if (indexColumn.Column == this && index.IsUniqueConstraint) { return true; }
			}
		  }
		}
		return false;
	  }
	}

	/// <summary>
	/// Description of this column supplied through an extended property or null if no description exists.
	/// </summary>
	public string Description { get; internal set; }

	/// <summary>
	/// If not null, referes to information about the default value definition associated with this column.
	/// </summary>
	public DefaultValue DefaultValue { get; internal set; }

	/// <summary>
	/// If not null, refers to information defining integrity checks about the values of this column.
	/// </summary>
	public CheckConstraint CheckConstraint { get; internal set; }

	/// <summary>
	/// Collection of extended property objects that describe information about this column.
	/// </summary>
	public IEnumerable<ExtendedProperty> ExtendedProperties {
	  get {
		for (int i = 0; i < this._extendedProperties.Count; i++) {
		  yield return this._extendedProperties[i];
		}
	  }
	}

	#endregion

	#region Properties (Internal)

	/// <summary>
	/// Identifier assigned by SQL Server when this object was created.
	/// </summary>
	internal int Id { get; set; }

	#endregion

	#region Fields (Private)

	/// <summary>
	/// Starts empty, never null.
	/// </summary>
	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
