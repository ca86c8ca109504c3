namespace GarnoNix.SqlServer {

  /// <summary>
  /// Models information about an extended property that has been associated with a point in the database.
  /// This is how we get access to custom tags that have been assocated with tables and such.
  /// </summary>
  public sealed class ExtendedProperty {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the ExtendedProperty class.
	/// </summary>
	internal ExtendedProperty(string name, string value) {
	  // Name and value are fixed at creation; only the owner references can be set afterwards.
	  this.Name = name;
	  this.Value = value;
	}

	#endregion

	#region Enums

	/// <summary>
	/// The sys.extended_properties class codes that the loader tells apart.
	/// </summary>
	internal enum Classes {
	  Column = 1,
	  Parameter = 2,
	  Index = 7,
	}

	#endregion

	#region Properties

	/// <summary>
	/// The name of the property.
	/// </summary>
	public string Name { get; private set; }

	/// <summary>
	/// The value of the property.
	/// </summary>
	public string Value { get; private set; }

	/// <summary>
	/// If not null, this extended property is associated with a Database object.
	/// </summary>
	public Database Database { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a Schema object.
	/// </summary>
	public Schema Schema { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a Table object.
	/// </summary>
	public Table Table { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a View object.
	/// </summary>
	public View View { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a Column object.
	/// </summary>
	public Column Column { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a StoredProcedure object.
	/// </summary>
	public StoredProcedure StoredProcedure { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a Function object.
	/// </summary>
	public Function Function { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a DefaultValue object.
	/// </summary>
	public DefaultValue DefaultValue { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a CheckConstraint object.
	/// </summary>
	public CheckConstraint CheckConstraint { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a ForeignKey object.
	/// </summary>
	public ForeignKey ForeignKey { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a PrimaryKey object.
	/// </summary>
	public PrimaryKey PrimaryKey { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a Trigger object.
	/// </summary>
	public Trigger Trigger { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with an Index object.
	/// </summary>
	public Index Index { get; internal set; }

	/// <summary>
	/// If not null, this extended property is associated with a UserType object.
	/// </summary>
	public UserType UserType { get; internal set; }

	#endregion
  }
}
