namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Models information about a view. A view is a virtual table that exists in SQL server.
  /// </summary>
  public sealed class View : DatabaseObject {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the View class.
	/// </summary>
	internal View(Schema container) {
	  // Schema is inherited from DatabaseObject and is set once here.
	  this.Schema = container;
	  this.InstanceId = Guid.NewGuid();
	}

	#endregion

	#region Methods (AddColumn, ClearColumns, AddTrigger, ClearTriggers, AddIndex, ClearIndexes, AddExtendedProperty, GetDdlTokens)

	/// <summary>
	/// Adds a column entry to the list of columns that belong to this view.
	/// </summary>
	internal void AddColumn(Column column) { this._columns.Add(column); }

	/// <summary>
	/// Removesall columns from this view.
	/// </summary>
	internal void ClearColumns() { this._columns.Clear(); }

	/// <summary>
	/// Adds a trigger entry to the list of trigger that are associated with this view.
	/// </summary>
	internal void AddTrigger(Trigger trigger) { this._triggers.Add(trigger); }

	/// <summary>
	/// Removes all triggers that are associated with this view.
	/// </summary>
	internal void ClearTriggers() { this._triggers.Clear(); }

	/// <summary>
	/// Adds an index entry to the list of indexes that are associated with this view.
	/// </summary>
	internal void AddIndex(Index index) { this._indexes.Add(index); }

	/// <summary>
	/// Removes all indexes that are associated with this view.
	/// </summary>
	internal void ClearIndexes() { this._indexes.Clear(); }

	/// <summary>
	/// Adds an entry to the list of extended properties that are associated with this view.
	/// </summary>
	internal void AddExtendedProperty(ExtendedProperty extendedProperty) {
	  this._extendedProperties.Add(extendedProperty);
	}

	/// <summary>
	/// Breaks DDL text apart into the smallest significant parts possible.
	/// </summary>
	public List<string> GetDdlTokens() { return TSql.GetDDLTokens(this.DDL); }

	#endregion

	#region Properties

	/// <summary>
	/// The Data Definition Language statement that was used to initially create this view.
	/// </summary>
	public string DDL { get; internal set; }

	/// <summary>
	/// The columns that are part of this object.
	/// </summary>
	public IEnumerable<Column> Columns {
	  get {
		// Reflects the list when enumerated, so columns cleared later vanish from later loops.
		for (int i = 0; i < this._columns.Count; i++) {
		  yield return this._columns[i];
		}
	  }
	}

	/// <summary>
	/// The triggers that are belong to this data base view.
	/// </summary>
	public IEnumerable<Trigger> Triggers {
	  get {
		for (int i = 0; i < this._triggers.Count; i++) {
		  yield return this._triggers[i];
		}
	  }
	}

	/// <summary>
	/// The indexes that are belong to the table or view.
	/// </summary>
	public IEnumerable<Index> Indexes {
	  get {
		for (int i = 0; i < this._indexes.Count; i++) {
		  yield return this._indexes[i];
		}
	  }
	}

	/// <summary>
	/// Collection of extended property objects that describe information about this user view.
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

	private List<Column> _columns = new List<Column>();

	private List<Trigger> _triggers = new List<Trigger>();

	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	/// <summary>
	/// Column.IsUnique walks these when the column has no table.
	/// </summary>
	private List<Index> _indexes = new List<Index>();

	#endregion
  }
}
