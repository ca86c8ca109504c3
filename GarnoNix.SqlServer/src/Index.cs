namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Islight weight class that represents and manages information about a database index.
  /// </summary>
  public sealed class Index {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the Index class.
	/// </summary>
	internal Index(Table container) {
	  // Exactly one of Table, View or PrimaryKey is given at construction, though the Table and
	  // View setters are internal and may be changed later.
	  this.InstanceId = Guid.NewGuid();
	  this.Table = container;
	}

	/// <summary>
	/// Initializes a new instance of the Index class.
	/// </summary>
	internal Index(View container) {
	  this.InstanceId = Guid.NewGuid();
	  this.View = container;
	}

	/// <summary>
	/// Initializes a new instance of the Index class.
	/// </summary>
	internal Index(PrimaryKey container) {
	  this.InstanceId = Guid.NewGuid();
	  // An index built this way has no Table or View, so Column.IsUnique never sees it through
	  // Table.Indexes.
	  this.PrimaryKey = container;
	}

	#endregion

	#region Methods (ClearColumns, AddColumn, AddExtendedProperty)

	/// <summary>
	/// Drops all entries from the list of index columns that are associated with this index.
	/// </summary>
	internal void ClearColumns() { this._columns.Clear(); }

	/// <summary>
	/// Adds an entry to the list of columns that are associated with this index.
	/// </summary>
	internal void AddColumn(IndexColumn column) { this._columns.Add(column); }

	/// <summary>
	/// Adds an entry to the list of extended properties that are associated with this index.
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
	/// If not null, then this Index instance is associated with a Table object that describes a data base
	/// table.
	/// </summary>
	public Table Table { get; internal set; }

	/// <summary>
	/// If not null, then this Index instance is associated with a View object that describes a data base
	/// view.
	/// </summary>
	public View View { get; internal set; }

	/// <summary>
	/// If not null, then this Index instance is associated with a PrimaryKey object that describes a data
	/// base primary key object.
	/// </summary>
	public PrimaryKey PrimaryKey { get; internal set; }

	/// <summary>
	/// Description of this index supplied through an extended property or null if no description exists.
	/// </summary>
	public string Description { get; internal set; }

	/// <summary>
	/// The name of this index.
	/// </summary>
	public string Name { get; internal set; }

	/// <summary>
	/// The type of this index.
	/// </summary>
	public IndexType Type { get; internal set; }

	/// <summary>
	/// True if the index is implemented as a unique index; otherwise false.
	/// </summary>
	public bool IsUnique { get; internal set; }

	/// <summary>
	/// True if this index is configured to ignore duplicate values; otherwise false.
	/// </summary>
	public bool IgnoreDuplicateKey { get; internal set; }

	/// <summary>
	/// True if the index is part of the primary key of the table; otherwise false.
	/// </summary>
	public bool IsPrimaryKey { get; internal set; }

	/// <summary>
	/// True if the index is implemented as a unique constraint; otherwise false.
	/// </summary>
	public bool IsUniqueConstraint { get; internal set; }

	/// <summary>
	/// True if the index has been disabled; otherwise false.
	/// </summary>
	public bool IsDisabled { get; internal set; }

	/// <summary>
	/// True if the index allows locking of individual rows; otherwise false.
	/// </summary>
	public bool AllowRowLocks { get; internal set; }

	/// <summary>
	/// True if the index allows locking of individual pages; otherwise false.
	/// </summary>
	public bool AllowPageLocks { get; internal set; }

	/// <summary>
	/// The date and time this index was created.
	/// </summary>
	public DateTime? CreationDate { get; internal set; }

	/// <summary>
	/// The date and time of the last DDL modification to this index.
	/// </summary>
	public DateTime? ModifyDate { get; internal set; }

	/// <summary>
	/// Collection of IndexColumn objects that make up this index.
	/// </summary>
	public IEnumerable<IndexColumn> IndexColumns {
	  get {
		for (int i = 0; i < this._columns.Count; i++) {
		  yield return this._columns[i];
		}
	  }
	}

	/// <summary>
	/// Collection of extended property objects that describe information about this index.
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
	/// Contains the unique identifier that this index was assigned when it was created.
	/// </summary>
	internal int Id { get; set; }

	#endregion

	#region Fields (Private)

	/// <summary>
	/// Never null, so an index with no columns yields an empty sequence.
	/// </summary>
	private List<IndexColumn> _columns = new List<IndexColumn>();

	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
