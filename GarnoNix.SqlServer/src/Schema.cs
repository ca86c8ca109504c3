namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Models information about an ownership group of data base objects.
  /// </summary>
  public sealed class Schema {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the Schema class.
	/// </summary>
	internal Schema(Database container) {
	  // InstanceId distinguishes instances in memory; Id holds the value SQL Server assigned.
	  this.InstanceId = Guid.NewGuid();
	  this.Database = container;
	}

	#endregion

	#region Methods (AddFunction, AddStoredProcedure, AddTable, AddView, AddUserType, AddExtendedProperty, ClearFunctions, ClearStoredProcedures, ClearTables, ClearViews, ClearUserTypes)

	/// <summary>
	/// Adds an entry representing a User Defined Function to the list of user defined functions that have
	/// been associated with this schema.
	/// </summary>
	internal void AddFunction(Function function) { this._functions.Add(function); }

	/// <summary>
	/// Adds an entry representing a Stored Procedure to the list of stored procedures that have been
	/// associated with this object.
	/// </summary>
	internal void AddStoredProcedure(StoredProcedure storedProcedure) {
	  // Order of insertion is kept, and the same procedure may be added more than once.
	  this._storedProcedures.Add(storedProcedure);
	}

	/// <summary>
	/// Adds an entry representing a table to the list of tables that are associated with this schema.
	/// </summary>
	internal void AddTable(Table table) { this._tables.Add(table); }

	/// <summary>
	/// Adds an entry representing a View to the list of Views that are associated with this schema.
	/// </summary>
	internal void AddView(View view) { this._views.Add(view); }

	/// <summary>
	/// Adds an entry representing a user defined type to the list of user defined types that are associated
	/// with this schema.
	/// </summary>
	internal void AddUserType(UserType userType) { this._userTypes.Add(userType); }

	/// <summary>
	/// Removes all entries from the list of user defined functions that are associated with this schema.
	/// </summary>
	internal void ClearFunctions() { this._functions.Clear(); }

	/// <summary>
	/// Removes all entries from the list of stored procedures that are associated with this schema.
	/// </summary>
	internal void ClearStoredProcedures() { this._storedProcedures.Clear(); }

	/// <summary>
	/// Removes all entries from the list of tables that are associated with this schema.
	/// </summary>
	internal void ClearTables() { this._tables.Clear(); }

	/// <summary>
	/// Removes all entries from the list of views that are associated with this schema.
	/// </summary>
	internal void ClearViews() { this._views.Clear(); }

	/// <summary>
	/// Removes all entries from the list of user defined types that are associated with this schema.
	/// </summary>
	internal void ClearUserTypes() { this._userTypes.Clear(); }

	/// <summary>
	/// Adds an entry to the list of extended properties that are associated with this schema.
	/// </summary>
	internal void AddExtendedProperty(ExtendedProperty extendedProperty) {
	  // No duplicate check is made on name or value.
	  this._extendedProperties.Add(extendedProperty);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Contains a unique identifier for this instance.
	/// </summary>
	public Guid InstanceId { get; internal set; }

	/// <summary>
	/// Reference to the database object that this schema belongs to.
	/// </summary>
	public Database Database { get; private set; }

	/// <summary>
	/// The name of this schema.
	/// </summary>
	public string Name { get; internal set; }

	/// <summary>
	/// If this schema-scoped securable has an owner that is not the same as the name of the schema, then
	/// this property contains the schema object that represents the owner of this schema; otherwise this
	/// value is null.
	/// </summary>
	public Schema Owner { get; internal set; }

	/// <summary>
	/// Description of this schema supplied through an extended property or null if no description exists.
	/// </summary>
	public string Description { get; internal set; }

	/// <summary>
	/// The Functions that are associated with this schema.
	/// </summary>
	public IEnumerable<Function> Functions {
	  get {
		// The list is read lazily on each enumeration, so entries added or cleared later are seen
		// by the next loop; changing the list during a loop throws from List's indexer only if it
		// shrinks below i.
		for (int i = 0; i < this._functions.Count; i++) {
		  yield return this._functions[i];
		}
	  }
	}

	/// <summary>
	/// The Stored Procedures that are associated with this schema.
	/// </summary>
	public IEnumerable<StoredProcedure> StoredProcedures {
	  get {
		for (int i = 0; i < this._storedProcedures.Count; i++) {
		  yield return this._storedProcedures[i];
		}
	  }
	}

	/// <summary>
	/// The Tables that are associated with this schema.
	/// </summary>
	public IEnumerable<Table> Tables {
	  get {
		// Each Clear method empties these lists but does not reset the Schema reference held by
		// the removed objects.
		for (int i = 0; i < this._tables.Count; i++) {
		  yield return this._tables[i];
		}
	  }
	}

	/// <summary>
	/// The Views that are associated with this schema.
	/// </summary>
	public IEnumerable<View> Views {
	  get {
		for (int i = 0; i < this._views.Count; i++) {
		  yield return this._views[i];
		}
	  }
	}

	/// <summary>
	/// The User Types that are associated with this schema.
	/// </summary>
	public IEnumerable<UserType> UserTypes {
	  get {
		for (int i = 0; i < this._userTypes.Count; i++) {
		  yield return this._userTypes[i];
		}
	  }
	}

	/// <summary>
	/// The Extended Properties that are associated with this schema.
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
	/// Contains the id of this object.
	/// </summary>
	internal int Id { get; set; }

	#endregion

	#region Fields (Private)

	/// <summary>
	/// All collections start empty rather than null, so the enumerating properties never need a
	/// null check.
	/// </summary>
	private List<Function> _functions = new List<Function>();

	private List<StoredProcedure> _storedProcedures = new List<StoredProcedure>();

	private List<Table> _tables = new List<Table>();

	private List<View> _views = new List<View>();

	private List<UserType> _userTypes = new List<UserType>();

	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
