/*
 * Builds the server's top page, index.html, as a table of properties describing the SQL Server
 * instance, and keeps one DatabaseDocument for each database on that server. Callers connect
 * through Connect, fill the database list with LoadDatabaseList and read the resulting documents
 * through databaseDocuments. Connect and LoadDatabaseList forward to the Server object, and
 * LoadDatabaseList also records its databases. GetHtml calls Invalidate first and rebuilds the
 * page on every call instead of keeping it. Along the way it turns version and operating-system
 * strings and two special numbers into readable labels.
 */
using System;
using System.Collections.Generic;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe.Business.Html
{
	/// <summary>
	/// Summary description for ServerDocument.
	/// </summary>
	internal class ServerDocument : Document
	{
		private Server	_server;
		/// <summary>
		/// Filled only by LoadDatabaseList, which never clears it, so calling that method twice
		/// appends a second DatabaseDocument for each database.
		/// </summary>
		private List<DatabaseDocument>	_databaseDocuments = new List<DatabaseDocument>();


		internal ServerDocument(Server server)
		{
			DocumentType = DocumentType.Server;
			_server = server;
			RootServer = _server;
			// A fixed name: the breadcrumbs in the other documents link to index.html.
			URL = "index.html";
		} //ServerDocument()


		internal override string DisplayName
		{
			get
			{
				// For example, a server named DB01 at version 9.00 displays as "DB01 (SQL Server
				// 9.00)".
				return _server.Name + " (SQL Server " + _server.Version + ")";
			}
		} //DisplayName()


		internal IEnumerable<DatabaseDocument> databaseDocuments
		{
			get
			{
				// Yields the stored documents lazily, by index, in the order LoadDatabaseList
				// added them. Count is read on each step, so documents added during enumeration
				// are returned too.
				for (int docNumber = 0; docNumber < _databaseDocuments.Count; docNumber++)
				{
					yield return _databaseDocuments[docNumber];
				}
			}
		}


		internal void Connect()
		{
			_server.Connect();
		} //Connect()


		internal void LoadDatabaseList()
		{
			// The server's own list is loaded first, then one DatabaseDocument is created for each
			// entry in _server.Databases.
			_server.LoadDatabaseList();

			foreach (Database database in _server.Databases)
			{
				var doc = new DatabaseDocument(database);
				_databaseDocuments.Add(doc);
			}
		} //LoadDatabaseList()


		internal override String GetHtml()
		{
			//Add in case a database was changed or dropped
			Invalidate();

			AddCssLine("      \t.propertyColumn {width: 300px; word-wrap: break-word;}");

			AddBodyLine("<h2 id=\"title\">" + _server.Name + " (Server)</h2>");
			AddBodyLine("<div id=\"mainBody\">");
			AddBodyLine("<table>");
			AddBodyLine("<colgroup><col class=\"propertyColumn\"><col class=\"valueColumn\"></colgroup>");
			AddBodyLine("<tr><th>Property</th><th>Value</th></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Name</td><td>" + ScrubHtml(_server.Name) + "</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Version</td><td>" + ScrubHtml(_server.Version) + "</td></tr>");


			// The Product label depends on how Version starts: "8" adds 2000, "9" adds 2005 and
			// "10" adds 2008, and any other start writes no Product row. Substring needs Version
			// to have at least one character, and two when the first is neither 8 nor 9.
			if(_server.Version.Substring(0, 1) == "8")
			{
				AddBodyLine("<tr class=\"evenRow\"><td>Product</td><td>" + ScrubHtml(_server.Product) + " 2000</td></tr>");
			}
			else if(_server.Version.Substring(0, 1) == "9")
			{
				AddBodyLine("<tr class=\"evenRow\"><td>Product</td><td>" + ScrubHtml(_server.Product) + " 2005</td></tr>");
			}
			else if(_server.Version.Substring(0, 2) == "10")
			{
				AddBodyLine("<tr class=\"evenRow\"><td>Product</td><td>" + ScrubHtml(_server.Product) + " 2008</td></tr>");
			}


			// The first test whose text appears anywhere in OperatingSystem picks the label, so
			// the order of the tests matters. "5.2.3790" matches none of the earlier tests and
			// reads "Windows Server 2003 5.2.3790". A string that matches no test is shown without
			// a label.
			if(_server.OperatingSystem.IndexOf("4.0") != -1)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>Windows 95 " + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}
			else if(_server.OperatingSystem.IndexOf("4.10") != -1)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>Windows 98 " + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}
			else if(_server.OperatingSystem.IndexOf("4.90") != -1)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>Windows ME " + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}
			else if(_server.OperatingSystem.IndexOf("5.0") != -1)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>Windows 2000 " + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}
			else if(_server.OperatingSystem.IndexOf("5.1") != -1)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>Windows XP " + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}
			else if(_server.OperatingSystem.IndexOf("5.2") != -1)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>Windows Server 2003 " + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}
			else if(_server.OperatingSystem.IndexOf("6.0") != -1)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>Windows Vista " + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}
			else
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Operating System</td><td>" + ScrubHtml(_server.OperatingSystem) + "</td></tr>");
			}


			AddBodyLine("<tr class=\"evenRow\"><td>Platform</td><td>" + ScrubHtml(_server.Platform) + "</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Language</td><td>" + ScrubHtml(_server.Language) + "</td></tr>");
			// Memory gets an MB suffix, and NetworkPacketSize below gets Bytes. Both numbers go
			// through AddCommasToNumericString first.
			AddBodyLine("<tr class=\"evenRow\"><td>Memory Size</td><td>" + AddCommasToNumericString(_server.Memory.ToString()) + " MB</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Number of Processors</td><td>" + _server.NumProcessors.ToString() + "</td></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Root Directory</td><td>" + ScrubHtml(_server.RootDirectory) + "</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Collation Name</td><td>" + ScrubHtml(_server.CollationName) + "</td></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Is Clustered</td><td>" + _server.IsClustered.ToString() + "</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Allow Sql Authentication</td><td>" + _server.AllowSqlAuthentication.ToString() + "</td></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Audit Level</td><td>" + ScrubHtml(_server.AuditLevel) + "</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Enable C2 Auditing</td><td>" + _server.EnableC2Auditing.ToString() + "</td></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Allow Nested Triggers</td><td>" + _server.AllowTriggersToFireTriggers.ToString() + "</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Default Language</td><td>" + ScrubHtml(_server.DefaultLanguage) + "</td></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Scan Stored Procedures at Start Up</td><td>" + _server.ScanStoredProcsAtStartup.ToString() + "</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Two Digit Cutoff</td><td>" + _server.TwoDigitCutoff.ToString() + "</td></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Network Packet Size</td><td>" + AddCommasToNumericString(_server.NetworkPacketSize.ToString()) + " Bytes</td></tr>");
			AddBodyLine("<tr class=\"oddRow\"><td>Remote Login Timeout</td><td>" + _server.RemoteLoginTimeout.ToString() + " Seconds</td></tr>");
			AddBodyLine("<tr class=\"evenRow\"><td>Remote Query Timeout</td><td>" + _server.RemoteQueryTimeout.ToString() + " Seconds</td></tr>");


			// A lock limit of 0 is shown as Unlimited instead of a number.
			if(_server.MaxNumberOfLocks == 0)
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Max Number of Locks</td><td>Unlimited</td></tr>");
			}
			else
			{
				AddBodyLine("<tr class=\"oddRow\"><td>Max Number of Locks</td><td>" + _server.MaxNumberOfLocks.ToString() + "</td></tr>");
			}


			// A QueryWait of -1 is shown as 25 times the estimated query cost. Any other value is
			// printed in seconds.
			if(_server.QueryWait == -1)
			{
				AddBodyLine("<tr class=\"evenRow\"><td>Query Wait</td><td>25 times the estimated query cost</td></tr>");
			}
			else
			{
				AddBodyLine("<tr class=\"evenRow\"><td>Query Wait</td><td>" + _server.QueryWait.ToString() + " Seconds</td></tr>");
			}


			AddBodyLine("</table>");
			AddBodyLine("</div>");

			// The page goes straight back to the caller and is not stored in _html.
			return CreateHtmlDocument();
		} //GetHtml()
	} //ServerDocument
} //GarnoNix.Scribe.Business.Html
