namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Encapsulates information about a data base column check constraint.
  /// </summary>
  public sealed class CheckConstraint {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the CheckConstraint class.
	/// </summary>
	internal CheckConstraint(Column container) {
	  // Bound to a single column; Table.DDL reaches the table through this Column, so Column.Table
	  // must be set.
	  this.InstanceId = Guid.NewGuid();
	  this.Column = container;
	}

	#endregion

	#region Methods (AddExtendedProperty)

	/// <summary>
	/// Adds an entry to the list of extended properties that are associated with this check constraint.
	/// </summary>
	internal void AddExtendedProperty(ExtendedProperty extendedProperty) {
	  // Add order is kept, with no duplicate check.
	  this._extendedProperties.Add(extendedProperty);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Contains a unique identifier for this instance.
	/// </summary>
	public Guid InstanceId { get; private set; }

	/// <summary>
	/// If not null, points to the table column that this check constraint applies to.
	/// </summary>
	public Column Column { get; private set; }

	/// <summary>
	/// The name of this constraint.
	/// </summary>
	public string Name { get; internal set; }

	/// <summary>
	/// The programmatic description of what valid values for the column in question may be.
	/// </summary>
	public string Formula { get; internal set; }

	/// <summary>
	/// The date on which this object was created.
	/// </summary>
	public DateTime CreateDate { get; internal set; }

	/// <summary>
	/// The date on which this object was last modified.
	/// </summary>
	public DateTime ModifyDate { get; internal set; }

	/// <summary>
	/// True if this object was provided by a Microsoft object; otherwise false.
	/// </summary>
	public bool IsMicrosoftShipped { get; internal set; }

	/// <summary>
	/// True if the table enforces explicit checking of a constraint; otherwise false.
	/// </summary>
	public bool IsPublished { get; internal set; }

	/// <summary>
	/// True if the constraint has been created with the specified schema, or has been re-enabled and the
	/// constraint checked against existing data; otherwise it is false.
	/// </summary>
	public bool IsSchemaPublished { get; internal set; }

	/// <summary>
	/// True if this constraint has been disabled; otherwise false.
	/// </summary>
	public bool IsDisabled { get; internal set; }

	/// <summary>
	/// Collection of extended property objects that describe information about this check constraint.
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
	/// Database table identifier of this object assigned by SQL Server.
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
