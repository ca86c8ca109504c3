namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Manages information about a primary key from a database.
  /// </summary>
  public sealed class PrimaryKey {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the PrimaryKey class.
	/// </summary>
	internal PrimaryKey(Table container) {
	  // The owning table is fixed at construction; only the loader inside this assembly can create
	  // a primary key.
	  this.Table = container;
	  // A fresh GUID per instance, so two loads of the same key never share an InstanceId even
	  // though Id matches.
	  this.InstanceId = Guid.NewGuid();
	}

	#endregion

	#region Methods (AddExtendedProperty)

	/// <summary>
	/// Adds an extended property entry to the list of extended properties that are associated with this primary key.
	/// </summary>
	internal void AddExtendedProperty(ExtendedProperty extendedProperty) {
	  // Duplicates are not checked; adding the same property twice yields it twice from
	  // ExtendedProperties.
	  this._extendedProperties.Add(extendedProperty);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Contains a unique identifier for this object.
	/// </summary>
	public Guid InstanceId { get; internal set; }

	/// <summary>
	/// If not null, then this PrimaryKey object is associated with a Table object that describes a data
	/// base table.
	/// </summary>
	public Table Table { get; private set; }

	/// <summary>
	/// If not null, then this Index instance describes the database index that implements the primary key
	/// constraint.
	/// </summary>
	public Index Index { get; internal set; }

	/// <summary>
	/// The name of the primary key constraint.
	/// </summary>
	public string Name { get; internal set; }

	/// <summary>
	/// The date on which this primary key was created.
	/// </summary>
	public DateTime CreateDate { get; internal set; }

	/// <summary>
	/// The date on which this primary key was last modified.
	/// </summary>
	public DateTime ModifyDate { get; internal set; }

	/// <summary>
	/// True if this primary key is part of a SQL Server system object; otherwise false.
	/// </summary>
	public bool IsMicrosoftShipped { get; internal set; }

	/// <summary>
	/// Contains a collection of extended property objects that have been assocaited with this primary key.
	/// </summary>
	public IEnumerable<ExtendedProperty> ExtendedProperties {
	  get {
		// Iterating by index through a yield block hands callers a read-only view, so they cannot
		// cast back to the list and modify it.
		for (int i = 0; i < this._extendedProperties.Count; i++) {
		  yield return this._extendedProperties[i];
		}
	  }
	}

	#endregion

	#region Properties (Internal)

	/// <summary>
	/// Contains the unique integer id value that was assigned to this primary key record by SQL Server.
	/// </summary>
	internal int Id { get; set; }

	#endregion

	#region Fields (Private)

	/// <summary>
	/// Never null, so ExtendedProperties yields an empty sequence rather than failing when nothing
	/// was added.
	/// </summary>
	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
