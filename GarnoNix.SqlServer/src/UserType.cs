namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Describes information about a user defined data type in Microsoft SQL Server.
  /// </summary>
  public sealed class UserType {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the UserType class.
	/// </summary>
	internal UserType() { this.InstanceId = Guid.NewGuid(); }

	#endregion

	#region Methods (AddExtendedProperty)

	/// <summary>
	/// Adds an entry to the list of extended properties that are associated with this user data type.
	/// </summary>
	internal void AddExtendedProperty(ExtendedProperty extendedProperty) {
	  // Entries are kept in insertion order without a duplicate check.
	  this._extendedProperties.Add(extendedProperty);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Contains a unique identifier for this object.
	/// </summary>
	public Guid InstanceId { get; internal set; }

	/// <summary>
	/// The schema that this user defined type belongs to.
	/// </summary>
	public Schema Schema { get; internal set; }

	/// <summary>
	/// The name of this user defined type.
	/// </summary>
	public string Name { get; internal set; }

	/// <summary>
	/// The length limitation (in bytes) of this user defined type.
	/// </summary>
	public int MaxLength { get; internal set; }

	/// <summary>
	/// Specifies the precision of the user type. Precision is the number of digits
	/// in a number. For example, the number 123.45 has a precision of 5.
	/// </summary>
	public int Precision { get; internal set; }

	/// <summary>
	/// Specifies the scale of the user type. Scale is the number of digits to the 
	/// right of the decimal point in a number. For example, the number 123.45 has 
	/// a scale of 2.
	/// </summary>
	public int Scale { get; internal set; }

	/// <summary>
	/// Name of the collation for this field, or null if no collation name is specified. Collation names
	/// describe the alphabetical character ordering and sorting to use for a column or expression.
	/// </summary>
	public string CollationName { get; internal set; }

	/// <summary>
	/// True if this user data type may contain a null value; otherwise false.
	/// </summary>
	public bool IsNullable { get; internal set; }

	/// <summary>
	/// If not null, this points to the system data type that the user data type is derived from.
	/// </summary>
	public SystemType SystemType { get; internal set; }

	/// <summary>
	/// Collection of extended property objects that describe information about this user data type.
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
	/// Unique identifier for this object that SQL Server uses internally.
	/// </summary>
	internal int Id { get; set; }

	#endregion

	#region Fields (Private)

	/// <summary>
	/// Starts empty so ExtendedProperties can always be enumerated.
	/// </summary>
	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
