namespace GarnoNix.SqlServer {
  using System;
  using System.IO;
  using System.Reflection;

  /// <summary>
  /// Encapsulates a logging file so that we can write out diagnostic statements from .NET.
  /// </summary>
  /// <remarks>
  /// Be sure to add a call to the Close function at the end of any code that uses this class.
  /// </remarks>
  public sealed class Diagnostic {
	#region Methods (WriteLine, Write, Close)

	/// <summary>
	/// Writes a string to the diagnostic log file with a time stamp appended to the front of it. The string
	/// is also followed by a new line character.
	/// </summary>
	public static void WriteLine(string line) {
	  // The log file opens lazily on first write; after Close the next write opens and truncates
	  // it again.
	  if (_diagnostic == null) {
		_diagnostic = new Diagnostic();
	  }
	  // DateTime.Now.ToString() uses the current culture, so the stamp format varies with machine
	  // settings.
	  _streamWriter.WriteLine(DateTime.Now.ToString() + ":" + line);
	  // Flushing after every write keeps the file complete if the process ends without Close.
	  _streamWriter.Flush();
	}

	/// <summary>
	/// Writes a string to the diagnostic log file with a time stamp appended to the front of it.
	/// </summary>
	public static void Write(string line) {
	  if (_diagnostic == null) {
		_diagnostic = new Diagnostic();
	  }
	  _streamWriter.Write(DateTime.Now.ToString() + ":" + line);
	  _streamWriter.Flush();
	}

	/// <summary>
	/// Closes the log file explicitly.
	/// </summary>
	public static void Close() {
	  // Close before any write does nothing; calling it twice is harmless because _diagnostic is
	  // reset.
	  if (_diagnostic != null) {
		_streamWriter.Close();
	  }
	  _diagnostic = null;
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the Diagnostic class.
	/// </summary>
	private Diagnostic() {
	  // The log sits beside the entry assembly; GetEntryAssembly is null when called from
	  // unmanaged hosts, and this line then throws.
	  string path = Assembly.GetEntryAssembly().Location;
	  // Only a backslash is treated as the separator, so the path is assumed Windows-style.
	  int n = path.LastIndexOf("\\");
	  path = path.Substring(0, n + 1);
	  path += "diagnostics.txt";
	  // Each new session starts with an empty log; earlier output is lost.
	  if (File.Exists(path)) File.Delete(path);
	  _streamWriter = new StreamWriter(path);
	}

	#endregion

	#region Fields (Private)

	/// <summary>
	/// Static state with no locking, so concurrent first calls may each create a writer.
	/// </summary>
	private static Diagnostic _diagnostic;

	private static StreamWriter _streamWriter;

	#endregion
  }
}
