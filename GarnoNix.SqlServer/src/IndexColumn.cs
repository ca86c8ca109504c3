namespace GarnoNix.SqlServer {
  using System;

  /// <summary>
  /// Describes the membership of a column in an index. The index must be a multivalued index.
  /// </summary>
  public sealed class IndexColumn {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the IndexColumn class.
	/// </summary>
	internal IndexColumn(Index container) {
	  // The owning index is set here; Column is filled in later and may stay null.
	  this.InstanceId = Guid.NewGuid();
	  this.Index = container;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Contains a unique identifier for this object.
	/// </summary>
	public Guid InstanceId { get; private set; }

	/// <summary>
	/// The index that this column is associated with.
	/// </summary>
	public Index Index { get; internal set; }

	/// <summary>
	/// If not null, this is a reference to the column that this index column represents.
	/// </summary>
	public Column Column { get; internal set; }

	/// <summary>
	/// Returns the order of the column within the index.
	/// </summary>
	public int Order { get; internal set; }

	/// <summary>
	/// True if the index column is sorted in descending order; false if the column is sorted in ascending order.
	/// </summary>
	public bool IsDescending { get; internal set; }

	/// <summary>
	/// True if the data base index includes the column from the data base table specified; otherwise false.
	/// </summary>
	public bool IsIncluded { get; internal set; }

	#endregion
  }
}
