namespace GarnoNix.SqlServer {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Models information about a stored procedure.
  /// </summary>
  public sealed class StoredProcedure : DatabaseObject {
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the StoredProcedure class.
	/// </summary>
	internal StoredProcedure(Schema container) {
	  // Schema comes from DatabaseObject; the container is fixed when the procedure is built.
	  this.Schema = container;
	  this.InstanceId = Guid.NewGuid();
	}

	#endregion

	#region Methods (AddCodeLine, AddParameter, AddExtendedProperty, GetDdlTokens)

	/// <summary>
	/// Adds a string of executable code to the collection of code lines that this stored procedure consists
	/// of.
	/// </summary>
	internal void AddCodeLine(string codeLine) { this._codeLines.Add(codeLine); }

	/// <summary>
	/// Empties the code lines, so that they can be split again from the whole text.
	/// </summary>
	internal void ClearCodeLines() { this._codeLines.Clear(); }

	/// <summary>
	/// Adds a parameter definition to the list of parameters that are associated to this stored procedure.
	/// </summary>
	internal void AddParameter(Parameter parameter) { this._parameters.Add(parameter); }

	/// <summary>
	/// Adds an entry to the list of extended properties that are associated with this stored procedure.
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
	/// The Data Definition Language statement that was used to initially create this stored procedure.
	/// </summary>
	public string DDL { get; internal set; }

	/// <summary>
	/// Collection of strings containing the source code or executable scripts for this stored procedure.
	/// </summary>
	public IEnumerable<string> CodeLines {
	  // A fresh enumeration reflects lines added since the last one.
	  get {
		for (int i = 0; i < this._codeLines.Count; i++) {
		  yield return this._codeLines[i];
		}
	  }
	}

	/// <summary>
	/// The parameters that this stored procedure accepts.
	/// </summary>
	public IEnumerable<Parameter> Parameters {
	  get {
		for (int i = 0; i < this._parameters.Count; i++) {
		  yield return this._parameters[i];
		}
	  }
	}

	/// <summary>
	/// Collection of extended property objects that describe information about this stored procedure.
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

	private List<string> _codeLines = new List<string>();

	private List<Parameter> _parameters = new List<Parameter>();

	private List<ExtendedProperty> _extendedProperties = new List<ExtendedProperty>();

	#endregion
  }
}
