namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Encapsulates information about a trigger in a data base.
  /// </summary>
  public sealed class Trigger {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the Trigger class.
	/// </summary>
	internal Trigger(Table container) {
	  // Only one of Table, View or Database is set, chosen by the constructor that was used; the
	  // other two stay null.
	  this.Table = container;
	  this.InstanceId = Guid.NewGuid();
	}

	/// <summary>
	/// Initializes a new instance of the Trigger class.
	/// </summary>
	internal Trigger(View container) {
	  this.View = container;
	  this.InstanceId = Guid.NewGuid();
	}

	/// <summary>
	/// Initializes a new instance of the Trigger class.
	/// </summary>
	internal Trigger(Database container) {
	  // A database-level trigger has no table or view, so code reading Table or View must allow
	  // null.
	  this.Database = container;
	  this.InstanceId = Guid.NewGuid();
	}

	#endregion

	#region Methods (AddCodeLine, AddExtendedProperty, GetDdlTokens)

	/// <summary>
	/// Adds a line of trigger code to the list of source code instructions that describe the functionality
	/// of this trigger.
	/// </summary>
	internal void AddCodeLine(string codeLine) { this._codeLines.Add(codeLine); }

	/// <summary>
	/// Adds an entry to the list of extended properties that are associated with this trigger.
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
	/// Contains a unique identifier for this object.
	/// </summary>
	public Guid InstanceId { get; private set; }

	/// <summary>
	/// If not null, then this Trigger object is associated with a Database object that describes a data base
	/// in Microsoft SQL Server.
	/// </summary>
	public Database Database { get; private set; }

	/// <summary>
	/// If not null, then this Trigger object is associated with a Table object that describes a data base
	/// table in the data base.
	/// </summary>
	public Table Table { get; private set; }

	/// <summary>
	///  If not null, then this Trigger object is associated with a View object that describes a data base
	/// view in the data base.
	/// </summary>
	public View View { get; private set; }

	/// <summary>
	/// The name of this object.
	/// </summary>
	public string Name { get; internal set; }

	/// <summary>
	/// Description of this trigger supplied through an extended property or null if no description
	/// exists.
	/// </summary>
	public string Description { get; internal set; }

	/// <summary>
	/// Specifies whether the trigger was defined by the system.
	/// </summary>
	public TriggerOwner TriggerOwner { get; internal set; }

	/// <summary>
	/// Specifies whether the trigger is an online trigger on a server or a local batch-scoped trigger.
	/// </summary>
	public TriggerType TriggerType { get; internal set; }

	/// <summary>
	/// The date on which this object was created.
	/// </summary>
	public DateTime CreateDate { get; internal set; }

	/// <summary>
	/// The date on which this object was last modified.
	/// </summary>
	public DateTime ModifyDate { get; internal set; }

	/// <summary>
	/// True if this object belongs to a SQL Server system object; otherwise false.
	/// </summary>
	public bool IsMicrosoftShipped { get; internal set; }

	/// <summary>
	/// True if this trigger has been disabled; otherwise false.
	/// </summary>
	public bool IsDisabled { get; internal set; }

	/// <summary>
	/// True if this trigger is fired instead of triggering event execution; otherwise false.
	/// </summary>
	public bool IsInsteadOfTrigger { get; internal set; }

	/// <summary>
	/// True if the trigger gets fired when a DELETE event is performed on the table.
	/// </summary>
	public bool IsDelete { get; internal set; }

	/// <summary>
	/// True if the trigger gets fired when an INSERT event is performed on the table.
	/// </summary>
	public bool IsInsert { get; internal set; }

	/// <summary>
	/// True if the trigger gets fired when an UPDATE event is performed on the table.
	/// </summary>
	public bool IsUpdate { get; internal set; }

	/// <summary>
	/// The Data Definition Language statement that was used to initially create this trigger.
	/// </summary>
	public string DDL { get; internal set; }

	/// <summary>
	/// Collection of strings containing the individual programming instructions that this trigger
	/// consists of.
	/// </summary>
	public IEnumerable<string> CodeLines {
	  get {
		// Lazy iteration reads the list at enumeration time, not when the property is fetched.
		for (int i = 0; i < this._codeLines.Count; i++) {
		  yield return this._codeLines[i];
		}
	  }
	}

	/// <summary>
	/// Collection of extended property objects that describe information about this trigger.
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
	/// Unique id assigned by SQL Server when the Trigger was created.
	/// </summary>
	internal int Id { get; set; }

	#endregion

	#region Fields (Private)

	private List<string> _codeLines = new List<string>();

	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
