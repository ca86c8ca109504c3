/*
 * Models one SQL Server instance: it opens a SqlConnection from a connection string builder, reads
 * the version and server-wide properties, settings and configuration values, and lists the user
 * databases. It picks the catalog query by the leading characters of the version string. The
 * database list in _databases is shared by LoadDatabaseList, LoadFromXml and the add and remove
 * methods, while other types reach the open connection through GetDataReader, GetScalar and
 * ChangeActiveDatabase. The same model can be saved to an XML file and rebuilt from it: SaveToXml
 * walks server, databases, system types, schemas, user types, tables, primary keys and views
 * through the shared xml writer, and LoadFromXml recreates those objects from the elements.
 * Connect must run before LoadDatabaseList, because the Version it reads decides which query runs.
 */
namespace GarnoNix.SqlServer {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Data.SqlClient;
	using System.Xml;

	public sealed class Server {
		/// <summary>
		/// One connection object serves the whole lifetime of the server. OpenConnection gives it
		/// the builder's connection string before each open, and every query helper runs on it.
		/// </summary>
		private SqlConnection _sqlConnection = new SqlConnection();
		/// <summary>
		/// Set only inside SaveToXml and closed there. Every Write helper and XmlEol write through
		/// it, so they can only run while SaveToXml has it open.
		/// </summary>
		private XmlTextWriter xml = null;
		/// <summary>
		/// Only the builder constructor sets this, so it is null when the server was built from an
		/// XML file; OpenConnection and DefaultDatabase read it.
		/// </summary>
		private SqlConnectionStringBuilder _sqlConnectionStringBuilder = null;
		/// <summary>
		/// Kept in the order databases were added; Databases yields them in this order and
		/// WriteServerXml writes them in it.
		/// </summary>
		private List<Database> _databases = new List<Database>();

		/// <summary>
		/// Only records the builder and takes Name from its DataSource; nothing connects until
		/// Connect is called.
		/// </summary>
		public Server(SqlConnectionStringBuilder sb) {
			InstanceId = Guid.NewGuid();
			Name = sb.DataSource;
			_sqlConnectionStringBuilder = sb;
		}
		/// <summary>
		/// The generated InstanceId is replaced by LoadFromXml with the id stored in the file,
		/// along with Name, Version and the database list.
		/// </summary>
		public Server(string fileName) {
			InstanceId = Guid.NewGuid();
			LoadFromXml(fileName);
		}

		/// <summary>
		/// Stamped by LoadServerInformation before its version check, so it changes even when no
		/// properties are loaded.
		/// </summary>
		public DateTime LoadedOn {
			get;
			private set;
		}

		/// <summary>
		/// Uses Encoding.Default for the file. The finally block closes the writer even when
		/// writing throws, which can leave a partial file. WriteStartDocument adds the XML
		/// declaration, and the file then holds one server root element.
		/// </summary>
		public void SaveToXml(string fileName) {
			xml = new XmlTextWriter(fileName, Encoding.Default);
			try {
				xml.WriteStartDocument();
				// The writer does no indenting of its own, so the line breaks XmlEol inserts are
				// the only layout in the file.
				XmlEol();
				WriteServerXml();
				xml.WriteEndDocument();
			}
			finally {
				xml.Close();
			}
		}

		/// <summary>
		/// Reads back what SaveToXml wrote: the server, its loaded databases with their system
		/// types, and their schemas with user types, tables, primary keys and views. Values are
		/// parsed with the current culture, as the writer formatted them.
		/// </summary>
		public void LoadFromXml(string fileName) {
			XmlDocument document = new XmlDocument();
			document.Load(fileName);
			XmlElement server = document.DocumentElement;
			// The file's id replaces the one the constructor generated; an empty or malformed
			// instanceId makes new Guid throw FormatException.
			InstanceId = new Guid(server.GetAttribute("instanceId"));
			Name = server.GetAttribute("name");
			Version = server.GetAttribute("version");
			// Clearing first means a load replaces the databases held before rather than appending
			// to them.
			RemoveDatabases(null);
			// Only database elements directly under the root are read, which is where
			// WriteServerXml puts them.
			foreach (XmlElement element in server.SelectNodes("database")) {
				AddDatabase(ReadDatabaseXml(element));
			}
		}

		/// <summary>
		/// Each attribute name here must match the one WriteDatabaseXml writes, including keys that
		/// differ from the property names, such as isAnsiPadding, isReadCommitedSnapshotOn and
		/// isLocalCursorDefaultOn. A missing attribute comes back from GetAttribute as empty text,
		/// which makes XmlInt, XmlBool, DateTime.Parse and new Guid throw.
		/// </summary>
		private Database ReadDatabaseXml(XmlElement e) {
			Database db = new Database(this);
			db.InstanceId = new Guid(e.GetAttribute("instanceId"));
			db.Name = e.GetAttribute("name");
			// An int? that is null formats as empty text when written, and empty text maps back to
			// null here. So a value of 5 round-trips as "5", and null round-trips as "".
			db.SourceDatabaseId = e.GetAttribute("sourceDatabaseId") == "" ? (int?)null : XmlInt(e, "sourceDatabaseId");
			db.Owner = e.GetAttribute("owner");
			// Parsed with the current culture, matching the culture-dependent ToString used when
			// writing.
			db.CreateDate = DateTime.Parse(e.GetAttribute("createDate"));
			db.CompatibilityLevel = XmlInt(e, "compatibilityLevel");
			db.CollationName = e.GetAttribute("collationName");
			db.UserAccess = XmlInt(e, "userAccess");
			db.UserAccessDescription = e.GetAttribute("userAccessDescription");
			db.IsReadOnly = XmlBool(e, "isReadOnly");
			db.IsAutoCloseOn = XmlBool(e, "isAutoCloseOn");
			db.IsAutoShrinkOn = XmlBool(e, "isAutoShrinkOn");
			db.State = XmlInt(e, "state");
			db.StateDescription = e.GetAttribute("stateDescription");
			db.IsInStandby = XmlBool(e, "isInStandby");
			db.IsCleanlyShutdown = XmlBool(e, "isCleanlyShutdown");
			db.IsSupplementalLoggingEnabled = XmlBool(e, "isSupplementalLoggingEnabled");
			db.SnapshotIsolationState = XmlInt(e, "snapshotIsolationState");
			db.SnapshotIsolationStateDescription = e.GetAttribute("snapshotIsolationStateDescription");
			db.IsReadCommittedSnapshotOn = XmlBool(e, "isReadCommitedSnapshotOn");
			db.RecoveryModel = XmlInt(e, "recoveryModel");
			db.RecoveryModelDescription = e.GetAttribute("recoveryModelDescription");
			db.PageVerifyOption = XmlInt(e, "pageVerifyOption");
			db.PageVerifyOptionDescription = e.GetAttribute("pageVerifyOptionDescription");
			db.IsAutoCreateStatsOn = XmlBool(e, "isAutoCreateStatsOn");
			db.IsAutoUpdateStatsOn = XmlBool(e, "isAutoUpdateStatsOn");
			db.IsAutoUpdateStatsAsyncOn = XmlBool(e, "isAutoUpdateStatsAsyncOn");
			db.IsAnsiNullDefaultOn = XmlBool(e, "isAnsiNullDefaultOn");
			db.IsAnsiNullsOn = XmlBool(e, "isAnsiNullsOn");
			db.IsAnsiPaddingOn = XmlBool(e, "isAnsiPadding");
			db.IsAnsiWarningsOn = XmlBool(e, "isAnsiWarningsOn");
			db.IsArithAbortOn = XmlBool(e, "isArithAbortOn");
			db.IsConcatNullYieldsNullOn = XmlBool(e, "isConcatNullYieldsNullOn");
			db.IsNumericRoundAbortOn = XmlBool(e, "isNumericRoundAbortOn");
			db.IsQuotedIdentifierOn = XmlBool(e, "isQuotedIdentifierOn");
			db.IsRecursiveTriggersOn = XmlBool(e, "isRecursiveTriggersOn");
			db.IsCursorCloseOnCommitOn = XmlBool(e, "isCursorCloseOnCommitOn");
			db.IsLocalCursorDefault = XmlBool(e, "isLocalCursorDefaultOn");
			db.IsFullTextEnabled = XmlBool(e, "isFullTextEnabled");
			db.IsTrustWorthyOn = XmlBool(e, "isTrustWorthyOn");
			db.IsDBChainingOn = XmlBool(e, "isDBChainingOn");
			db.IsParameterizationForced = XmlBool(e, "isParameterizationForced");
			db.IsMasterKeyEncryptedByServer = XmlBool(e, "isMasterKeyEncryptedByServer");
			db.IsPublished = XmlBool(e, "isPublished");
			db.IsSubscribed = XmlBool(e, "isSubscribed");
			db.IsMergePublished = XmlBool(e, "isMergePublished");
			db.IsDistributor = XmlBool(e, "isDistributor");
			db.IsSyncWithBackup = XmlBool(e, "isSyncWithBackup");
			// WriteDatabaseXml always writes serviceBrokerGuid, so an element without it makes new
			// Guid throw.
			db.ServiceBrokerGuid = new Guid(e.GetAttribute("serviceBrokerGuid"));
			db.IsBrokerEnabled = XmlBool(e, "isBrokerEnabled");
			db.LogReuseWait = XmlInt(e, "logReuseWait");
			db.LogReuseWaitDescription = e.GetAttribute("logReuseWaitDescription");
			db.IsDateCorrelationOn = XmlBool(e, "isDateCorrelationOn");
			// The space figures are parsed as long, matching the long values that were written.
			db.DataSpaceUsed = long.Parse(e.GetAttribute("dataSpaceUsed"));
			db.IndexSpaceUsed = long.Parse(e.GetAttribute("indexSpaceUsed"));
			db.DataSpaceAvailable = long.Parse(e.GetAttribute("dataSpaceAvailable"));
			db.Description = e.GetAttribute("description");
			db.Id = XmlInt(e, "id");

			// System types are read before schemas because each user type in ReadSchemaXml
			// resolves its systemType attribute against db.SystemTypes.
			foreach (XmlElement t in e.SelectNodes("SystemTypes/SystemType")) {
				SystemType st = new SystemType(db);
				st.Name = t.GetAttribute("name");
				st.InstanceId = new Guid(t.GetAttribute("instanceId"));
				// Category was written with the enum's ToString, so its name is parsed back here;
				// an unknown name throws ArgumentException.
				st.Category = (SystemTypeCategory)Enum.Parse(typeof(SystemTypeCategory), t.GetAttribute("category"));
				st.MaxLength = XmlInt(t, "maxLength");
				st.Precision = XmlInt(t, "precision");
				st.Scale = XmlInt(t, "scale");
				st.CollationName = t.GetAttribute("collationName");
				st.IsNullable = XmlBool(t, "isNullable");
				st.Id = XmlInt(t, "id");
				db.AddSystemType(st);
			}
			foreach (XmlElement s in e.SelectNodes("Schemas/Schema")) {
				db.AddSchema(ReadSchemaXml(db, s));
			}
			// Owners are joined once every schema is read; a schema written as its own owner has none.
			foreach (Schema schema in db.Schemas) {
				// Finds this schema's element again by instanceId. Both sides format the id with
				// Guid.ToString, so the text matches exactly.
				XmlElement s = (XmlElement)e.SelectSingleNode("Schemas/Schema[@instanceId='" + schema.InstanceId + "']");
				// Example: a schema written with its own id as owner gets null, and a schema whose
				// owner attribute holds another schema's id gets that schema. SingleOrDefault
				// throws if two other schemas share that id.
				schema.Owner = db.Schemas.Where(owner => owner != schema && owner.InstanceId.ToString() == s.GetAttribute("owner")).SingleOrDefault();
			}
			// Marks the rebuilt database as loaded so that a later SaveToXml includes it again.
			db.IsInformationLoaded = true;
			return db;
		}

		/// <summary>
		/// Reads one schema's user types, then its tables with an optional primary key, then its
		/// views. Owner is not set here, because the owning schema may appear later in the file.
		/// </summary>
		private Schema ReadSchemaXml(Database db, XmlElement s) {
			Schema schema = new Schema(db);
			schema.InstanceId = new Guid(s.GetAttribute("instanceId"));
			schema.Name = s.GetAttribute("name");
			schema.Id = XmlInt(s, "id");
			foreach (XmlElement u in s.SelectNodes("UserTypes/UserType")) {
				// UserType is built without a parent, unlike the other objects, so its Schema link
				// is set explicitly below before it is added.
				UserType t = new UserType();
				t.InstanceId = new Guid(u.GetAttribute("instanceId"));
				t.Name = u.GetAttribute("name");
				t.MaxLength = XmlInt(u, "maxLength");
				t.Precision = XmlInt(u, "precision");
				t.Scale = XmlInt(u, "scale");
				t.CollationName = u.GetAttribute("collationName");
				t.IsNullable = XmlBool(u, "isNullable");
				// Single throws InvalidOperationException when no system type, or more than one,
				// carries the stored instanceId.
				t.SystemType = db.SystemTypes.Where(st => st.InstanceId.ToString() == u.GetAttribute("systemType")).Single();
				t.Id = XmlInt(u, "id");
				t.Schema = schema;
				schema.AddUserType(t);
			}
			foreach (XmlElement t in s.SelectNodes("Tables/Table")) {
				Table table = new Table(schema);
				// The fields that tables and views share come from ReadDatabaseObjectXml; the
				// table-only size figures follow.
				ReadDatabaseObjectXml(table, t);
				table.RowCount = long.Parse(t.GetAttribute("rowCount"));
				table.DataSpaceUsed = long.Parse(t.GetAttribute("dataSpaceUsed"));
				table.IndexSpaceUsed = long.Parse(t.GetAttribute("indexSpaceUsed"));
				table.DataSpaceAvailable = long.Parse(t.GetAttribute("dataSpaceAvailable"));
				// The PrimaryKey element is present only when the table had a key at save time;
				// without it, PrimaryKey is not assigned here.
				XmlElement k = (XmlElement)t.SelectSingleNode("PrimaryKey");
				if (k != null) {
					table.PrimaryKey = new PrimaryKey(table);
					table.PrimaryKey.InstanceId = new Guid(k.GetAttribute("instanceId"));
					table.PrimaryKey.Name = k.GetAttribute("name");
					// The key's dates are parsed without a null check, unlike table and view
					// dates, so an empty attribute throws.
					table.PrimaryKey.CreateDate = DateTime.Parse(k.GetAttribute("createDate"));
					table.PrimaryKey.ModifyDate = DateTime.Parse(k.GetAttribute("modifyDate"));
					table.PrimaryKey.IsMicrosoftShipped = XmlBool(k, "isMicrosoftShipped");
					table.PrimaryKey.Id = XmlInt(k, "id");
				}
				schema.AddTable(table);
			}
			foreach (XmlElement v in s.SelectNodes("Views/View")) {
				View view = new View(schema);
				ReadDatabaseObjectXml(view, v);
				schema.AddView(view);
			}
			return schema;
		}

		/// <summary>
		/// Fills the fields that tables and views share. CreateDate is nullable: empty text, which
		/// is what a null date writes as, becomes null.
		/// </summary>
		private void ReadDatabaseObjectXml(DatabaseObject o, XmlElement e) {
			o.InstanceId = new Guid(e.GetAttribute("instanceId"));
			o.Name = e.GetAttribute("name");
			o.CreateDate = e.GetAttribute("createDate") == "" ? (DateTime?)null : DateTime.Parse(e.GetAttribute("createDate"));
			// The type name was written with ToString and is parsed back by name; an unknown name
			// throws.
			o.Type = (DatabaseObjectType)Enum.Parse(typeof(DatabaseObjectType), e.GetAttribute("databaseObjectType"));
			o.Id = XmlInt(e, "id");
		}

		/// <summary>
		/// Uses the current culture. Throws FormatException on empty text and OverflowException
		/// beyond the int range.
		/// </summary>
		private static int XmlInt(XmlElement e, string name) {
			return int.Parse(e.GetAttribute(name));
		}

		/// <summary>
		/// Accepts True and False in any letter case, which covers what bool.ToString writes; any
		/// other text throws FormatException.
		/// </summary>
		private static bool XmlBool(XmlElement e, string name) {
			return bool.Parse(e.GetAttribute(name));
		}

		/// <summary>
		/// Writes the root element with the server's identity, then one element per loaded
		/// database, then closes the root.
		/// </summary>
		private void WriteServerXml() {
			//xml file server tag
			xml.WriteStartElement("server");
			xml.WriteAttributeString("instanceId", InstanceId.ToString());
			xml.WriteAttributeString("name", Name);
			xml.WriteAttributeString("version", Version);
			XmlEol();
			// Databases whose IsInformationLoaded is not true are left out, so they are absent
			// after a reload.
			foreach(Database db in _databases) {
				if (db.IsInformationLoaded == true) {
					WriteDatabaseXml(db);
				}
			}
			xml.WriteEndElement();
		}

		/// <summary>
		/// Writes every database property as an attribute, then the nested SystemTypes and Schemas.
		/// Values use ToString with the current culture.
		/// </summary>
		private void WriteDatabaseXml(Database db){
			xml.WriteStartElement("database");
			xml.WriteAttributeString("instanceId", db.InstanceId.ToString());
			xml.WriteAttributeString("name", db.Name); //name of the database
			xml.WriteAttributeString("sourceDatabaseId", db.SourceDatabaseId.ToString());
			xml.WriteAttributeString("owner", db.Owner);
			xml.WriteAttributeString("createDate", db.CreateDate.ToString());
			xml.WriteAttributeString("compatibilityLevel", db.CompatibilityLevel.ToString());
			xml.WriteAttributeString("collationName", db.CollationName);
			xml.WriteAttributeString("userAccess", db.UserAccess.ToString());
			xml.WriteAttributeString("userAccessDescription", db.UserAccessDescription);
			xml.WriteAttributeString("isReadOnly", db.IsReadOnly.ToString());
			xml.WriteAttributeString("isAutoCloseOn", db.IsAutoCloseOn.ToString());
			xml.WriteAttributeString("isAutoShrinkOn", db.IsAutoShrinkOn.ToString());
			xml.WriteAttributeString("state", db.State.ToString());
			xml.WriteAttributeString("stateDescription", db.StateDescription);
			xml.WriteAttributeString("isInStandby", db.IsInStandby.ToString());
			xml.WriteAttributeString("isCleanlyShutdown", db.IsCleanlyShutdown.ToString());
			xml.WriteAttributeString("isSupplementalLoggingEnabled", db.IsSupplementalLoggingEnabled.ToString());
			xml.WriteAttributeString("snapshotIsolationState", db.SnapshotIsolationState.ToString());
			xml.WriteAttributeString("snapshotIsolationStateDescription", db.SnapshotIsolationStateDescription);
			xml.WriteAttributeString("isReadCommitedSnapshotOn", db.IsReadCommittedSnapshotOn.ToString());
			xml.WriteAttributeString("recoveryModel", db.RecoveryModel.ToString());
			xml.WriteAttributeString("recoveryModelDescription", db.RecoveryModelDescription);
			xml.WriteAttributeString("pageVerifyOption", db.PageVerifyOption.ToString());
			xml.WriteAttributeString("pageVerifyOptionDescription", db.PageVerifyOptionDescription);
			xml.WriteAttributeString("isAutoCreateStatsOn", db.IsAutoCreateStatsOn.ToString());
			xml.WriteAttributeString("isAutoUpdateStatsOn", db.IsAutoUpdateStatsOn.ToString());
			xml.WriteAttributeString("isAutoUpdateStatsAsyncOn", db.IsAutoUpdateStatsAsyncOn.ToString());
			xml.WriteAttributeString("isAnsiNullDefaultOn", db.IsAnsiNullDefaultOn.ToString());
			xml.WriteAttributeString("isAnsiNullsOn", db.IsAnsiNullsOn.ToString());
			xml.WriteAttributeString("isAnsiPadding", db.IsAnsiPaddingOn.ToString());
			xml.WriteAttributeString("isAnsiWarningsOn", db.IsAnsiWarningsOn.ToString());
			xml.WriteAttributeString("isArithAbortOn", db.IsArithAbortOn.ToString());
			xml.WriteAttributeString("isConcatNullYieldsNullOn", db.IsConcatNullYieldsNullOn.ToString());
			xml.WriteAttributeString("isNumericRoundAbortOn", db.IsNumericRoundAbortOn.ToString());
			xml.WriteAttributeString("isQuotedIdentifierOn", db.IsQuotedIdentifierOn.ToString());
			xml.WriteAttributeString("isRecursiveTriggersOn", db.IsRecursiveTriggersOn.ToString());
			xml.WriteAttributeString("isCursorCloseOnCommitOn", db.IsCursorCloseOnCommitOn.ToString());
			xml.WriteAttributeString("isLocalCursorDefaultOn", db.IsLocalCursorDefault.ToString());
			xml.WriteAttributeString("isFullTextEnabled", db.IsFullTextEnabled.ToString());
			xml.WriteAttributeString("isTrustWorthyOn", db.IsTrustWorthyOn.ToString());
			xml.WriteAttributeString("isDBChainingOn", db.IsDBChainingOn.ToString());
			xml.WriteAttributeString("isParameterizationForced", db.IsParameterizationForced.ToString());
			xml.WriteAttributeString("isMasterKeyEncryptedByServer", db.IsMasterKeyEncryptedByServer.ToString());
			xml.WriteAttributeString("isPublished", db.IsPublished.ToString());
			xml.WriteAttributeString("isSubscribed", db.IsSubscribed.ToString());
			xml.WriteAttributeString("isMergePublished", db.IsMergePublished.ToString());
			xml.WriteAttributeString("isDistributor", db.IsDistributor.ToString());
			xml.WriteAttributeString("isSyncWithBackup", db.IsSyncWithBackup.ToString());
			xml.WriteAttributeString("serviceBrokerGuid", db.ServiceBrokerGuid.ToString());
			xml.WriteAttributeString("isBrokerEnabled", db.IsBrokerEnabled.ToString());
			xml.WriteAttributeString("logReuseWait", db.LogReuseWait.ToString());
			xml.WriteAttributeString("logReuseWaitDescription", db.LogReuseWaitDescription);
			xml.WriteAttributeString("isDateCorrelationOn", db.IsDateCorrelationOn.ToString());
			xml.WriteAttributeString("dataSpaceUsed", db.DataSpaceUsed.ToString());
			xml.WriteAttributeString("indexSpaceUsed", db.IndexSpaceUsed.ToString());
			xml.WriteAttributeString("dataSpaceAvailable", db.DataSpaceAvailable.ToString());
			xml.WriteAttributeString("description", db.Description);
			xml.WriteAttributeString("id", db.Id.ToString());
			XmlEol();
			WriteSystemTypes(db);
			WriteSchemas(db);
			xml.WriteEndElement();
			XmlEol();
		}
		/// <summary>
		/// Writes a SystemTypes wrapper even when the list is empty, then one self-closing element
		/// per type, each on its own line.
		/// </summary>
		private void WriteSystemTypes(Database db) {
			xml.WriteStartElement("SystemTypes");
			XmlEol();

			foreach (SystemType st in db.SystemTypes) {
				xml.WriteStartElement("SystemType");
				xml.WriteAttributeString("name", st.Name);
				xml.WriteAttributeString("instanceId", st.InstanceId.ToString());
				xml.WriteAttributeString("category", st.Category.ToString());
				xml.WriteAttributeString("maxLength", st.MaxLength.ToString());
				xml.WriteAttributeString("precision", st.Precision.ToString());
				xml.WriteAttributeString("scale", st.Scale.ToString());
				xml.WriteAttributeString("collationName", st.CollationName);
				xml.WriteAttributeString("isNullable", st.IsNullable.ToString());
				xml.WriteAttributeString("id", st.Id.ToString());
				xml.WriteEndElement();
				XmlEol();
			}
			xml.WriteEndElement();
			XmlEol();
		}
		/// <summary>
		/// Writes each schema's identity and owner, then nests its user types, tables and views
		/// inside it.
		/// </summary>
		private void WriteSchemas(Database db) {
			xml.WriteStartElement("Schemas");
			XmlEol();
			foreach (Schema schema in db.Schemas) {
				xml.WriteStartElement("Schema");
				xml.WriteAttributeString("instanceId", schema.InstanceId.ToString());
				xml.WriteAttributeString("name", schema.Name);
				// A null owner is written as the schema's own instanceId. ReadDatabaseXml leaves
				// the schema itself out when matching owners, so this reads back as null.
				if (schema.Owner == null) {
					xml.WriteAttributeString("owner", schema.InstanceId.ToString());
				} else {
					xml.WriteAttributeString("owner", schema.Owner.InstanceId.ToString());
				}
				xml.WriteAttributeString("id", schema.Id.ToString());
				XmlEol();

				WriteUserTypes(schema);
				WriteTables(schema);
				WriteViews(schema);

				xml.WriteEndElement();
				XmlEol();
			}
			xml.WriteEndElement();
			XmlEol();
		}
		private void WriteUserTypes(Schema schema) {
			// An empty collection produces no wrapper element, unlike SystemTypes and Schemas,
			// which always write their tags.
			if (schema.UserTypes.Count() > 0) {
				xml.WriteStartElement("UserTypes");
				XmlEol();
				foreach (UserType t in schema.UserTypes) {
					xml.WriteStartElement("UserType");
					xml.WriteAttributeString("instanceId", t.InstanceId.ToString());
					xml.WriteAttributeString("name", t.Name);
					xml.WriteAttributeString("maxLength", t.MaxLength.ToString());
					xml.WriteAttributeString("precision", t.Precision.ToString());
					xml.WriteAttributeString("scale", t.Scale.ToString());
					xml.WriteAttributeString("collationName", t.CollationName);
					xml.WriteAttributeString("isNullable", t.IsNullable.ToString());
					// Refers to the SystemType element with the same instanceId. The user type's
					// SystemType must be set, or this line throws.
					xml.WriteAttributeString("systemType", t.SystemType.InstanceId.ToString());
					xml.WriteAttributeString("id", t.Id.ToString());
					xml.WriteEndElement();
					XmlEol();
				}
				xml.WriteEndElement();
				XmlEol();
			}
		}
		private void WriteTables(Schema schema) {
			// Like user types, a schema with no tables writes no Tables wrapper, and the reader's
			// SelectNodes then simply finds nothing.
			if (schema.Tables.Count() > 0) {
				xml.WriteStartElement("Tables");
				XmlEol();
				foreach (Table table in schema.Tables) {
					xml.WriteStartElement("Table");
					xml.WriteAttributeString("instanceId", table.InstanceId.ToString());
					xml.WriteAttributeString("name", table.Name);
					// A null CreateDate formats as empty text, which ReadDatabaseObjectXml maps
					// back to null.
					xml.WriteAttributeString("createDate", table.CreateDate.ToString());
					xml.WriteAttributeString("databaseObjectType", table.Type.ToString());
					xml.WriteAttributeString("id", table.Id.ToString());
					xml.WriteAttributeString("rowCount", table.RowCount.ToString());
					xml.WriteAttributeString("dataSpaceUsed", table.DataSpaceUsed.ToString());
					xml.WriteAttributeString("indexSpaceUsed", table.IndexSpaceUsed.ToString());
					xml.WriteAttributeString("dataSpaceAvailable", table.DataSpaceAvailable.ToString());
					// The PrimaryKey child is written only when a key exists; the XmlEol before it
					// puts it on its own line inside the Table element.
					if (table.PrimaryKey != null) {
						XmlEol();
						WritePrimaryKey(table);
					}
					xml.WriteEndElement();
					XmlEol();
				}
				xml.WriteEndElement();
				XmlEol();
			}
		}

		/// <summary>
		/// Writes the key as one self-closing element nested in its Table, with the attribute names
		/// ReadSchemaXml looks up.
		/// </summary>
		private void WritePrimaryKey(Table table) {
			xml.WriteStartElement("PrimaryKey");
			xml.WriteAttributeString("instanceId", table.PrimaryKey.InstanceId.ToString());
			xml.WriteAttributeString("name", table.PrimaryKey.Name);
			xml.WriteAttributeString("index", "");
			xml.WriteAttributeString("createDate", table.PrimaryKey.CreateDate.ToString());
			xml.WriteAttributeString("modifyDate", table.PrimaryKey.ModifyDate.ToString());
			xml.WriteAttributeString("isMicrosoftShipped", table.PrimaryKey.IsMicrosoftShipped.ToString());
			xml.WriteAttributeString("id", table.PrimaryKey.Id.ToString());
			xml.WriteEndElement();
			XmlEol();
		}
		private void WriteViews(Schema schema) {
			// Views follow the same rule as tables: a schema without views writes no Views
			// element.
			if (schema.Views.Count() > 0) {
				xml.WriteStartElement("Views");
				XmlEol();
				foreach (View view in schema.Views) {
					xml.WriteStartElement("View");
					xml.WriteAttributeString("instanceId", view.InstanceId.ToString());
					xml.WriteAttributeString("name", view.Name);
					xml.WriteAttributeString("createDate", view.CreateDate.ToString());
					xml.WriteAttributeString("databaseObjectType", view.Type.ToString());
					xml.WriteAttributeString("id", view.Id.ToString());
					xml.WriteEndElement();
					XmlEol();
				}
				xml.WriteEndElement();
				XmlEol();
			}
		}

		/// <summary>
		/// Emits CR LF as whitespace so that each element starts a new line. It adds nothing
		/// structural, and XmlDocument drops it on load by default.
		/// </summary>
		private void XmlEol() {
			xml.WriteWhitespace("\r\n");
		}

		public Guid InstanceId {
			get;
			private set;
		}
		
		/// <summary>
		/// Changes InitialCatalog on the shared builder. It takes effect only at the next
		/// OpenConnection, which copies the builder's connection string.
		/// </summary>
		internal string DefaultDatabase {
			set { this._sqlConnectionStringBuilder.InitialCatalog = value; }
		}

		/// <summary>
		/// Returns the builder itself, so edits a caller makes change what the next OpenConnection
		/// uses.
		/// </summary>
		public SqlConnectionStringBuilder ConnectionStringBuilder {
			get { return this._sqlConnectionStringBuilder; }
		}

		public string Name {
			get;
			internal set;
		}

		/// <summary>
		/// Holds the text of SERVERPROPERTY('productversion') after OpenConnection, or the saved
		/// value after LoadFromXml. The version checks read its first one or two characters.
		/// </summary>
		public string Version {
			get;
			internal set;
		}

		public string Product {
			get;
			private set; 
		}

		public string OperatingSystem {
			get;
			private set;
		}

		public string Platform {
			get;
			private set;
		}

		public string Language {
			get;
			private set;
		}

		public int Memory {
			get;
			private set;
		}

		public int NumProcessors {
			get;
			private set;
		}

		public string RootDirectory {
			get;
			private set;
		}

		public string CollationName {
			get;
			private set;
		}

		public bool IsClustered {
			get;
			private set;
		}

		public bool AllowSqlAuthentication {
			get;
			private set;
		}

		public string AuditLevel {
			get;
			private set;
		}

		public bool EnableC2Auditing {
			get;
			private set;
		}

		public bool AllowTriggersToFireTriggers {
			get;
			private set;
		}

		public string DefaultLanguage {
			get;
			private set;
		}

		public bool ScanStoredProcsAtStartup {
			get;
			private set;
		}

		public int TwoDigitCutoff {
			get;
			private set;
		}

		public int NetworkPacketSize {
			get;
			private set;
		}

		public int RemoteLoginTimeout {
			get;
			private set;
		}

		public int RemoteQueryTimeout {
			get;
			private set;
		}

		public int MaxNumberOfLocks {
			get;
			private set;
		}

		public int QueryWait {
			get;
			private set;
		}

		/// <summary>
		/// An iterator that reads the list by index at each step. It sees changes made between
		/// steps instead of throwing as a List enumerator would, and reads nothing until
		/// enumeration starts.
		/// </summary>
		public IEnumerable<Database> Databases {
			get {
				for (int i = 0; i < _databases.Count; i++) {
					yield return _databases[i];
				}
			}
		}

		/// <summary>
		/// Query the database
		/// </summary>
		public void LoadDatabaseList() {
			Diagnostic.WriteLine("Started loading database list");
			// Clearing first means a repeated call replaces the databases rather than duplicating
			// them.
			RemoveDatabases(null);

			// Chooses the query by the first character of Version. A version starting with 6 or 7
			// throws, and one starting with "8" reads sysdatabases. One starting "10." has "1" as
			// its first character, which is neither, so it takes the sys.databases branch. A
			// non-digit first character makes Convert.ToInt32 throw FormatException, and a null
			// Version, as before Connect, throws NullReferenceException.
			if (Convert.ToInt32(Version.Substring(0, 1)) >= 6 && Convert.ToInt32(Version.Substring(0, 1)) <= 7) {
				//throw unsupported error
				throw new InvalidOperationException("Error: Version 6.5 and 7.0 of Sql Server are not currently supported");
			}
			else if (Version.Substring(0, 1) == "8") {				
				// Reads sysdatabases without master, model, tempdb and msdb, and returns the
				// settings as bit columns. RecoveryModel maps SIMPLE to 3, BULK_LOGGED to 2 and
				// anything else to 1. UserAccess maps SINGLE_USER to 1, RESTRICTED_USER to 2 and
				// anything else to 0. Collation is the server's, so every database gets the same
				// CollationName, and no ORDER BY fixes the row order.
				string sql = @"
                    SELECT name, dbid,
                        CAST(dtb.status & 1 AS bit) AS [AutoClose],
                        CAST(dtb.status & 4194304 AS bit) AS [AutoShrink],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsAnsiNullDefault') AS bit) AS [AnsiNullDefault],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsAnsiNullsEnabled') AS bit) AS [AnsiNullsEnabled],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsAnsiPaddingEnabled') AS bit) AS [AnsiPaddingEnabled],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsAnsiWarningsEnabled') AS bit) AS [AnsiWarningsEnabled],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsArithmeticAbortEnabled') AS bit) AS [ArithmeticAbortEnabled],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsAutoCreateStatistics') AS bit) AS [AutoCreateStatistics],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsAutoUpdateStatistics') AS bit) AS [AutoUpdateStatistics],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsCloseCursorsOnCommitEnabled') AS bit) AS [CloseCursorsOnCommitEnabled],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsNullConcat') AS bit) AS [ConcatenateNullYieldsNull],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsNumericRoundAbortEnabled') AS bit) AS [NumericRoundAbortEnabled],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsQuotedIdentifiersEnabled') AS bit) AS [QuotedIdentifiersEnabled],
                        CAST(DATABASEPROPERTY(dtb.name, 'IsReadOnly') AS bit) AS [ReadOnly],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsRecursiveTriggersEnabled') AS bit) AS [RecursiveTriggersEnabled],
                        CAST(DATABASEPROPERTYEX(dtb.name, 'IsLocalCursorsDefault') AS bit) AS [LocalCursorsDefault],
                        CASE WHEN 1=DATABASEPROPERTYEX(dtb.name, 'IsTornPageDetectionEnabled') THEN 1 ELSE 0 END AS [PageVerify],
                        CASE DATABASEPROPERTYEX(dtb.name, 'Recovery') WHEN 'SIMPLE' THEN 3 WHEN 'BULK_LOGGED' THEN 2 ELSE /*FULL*/ 1 END AS [RecoveryModel],
	                    DATABASEPROPERTYEX(dtb.name, 'Recovery') AS [RecoveryModelDescription],
                        CASE CONVERT(sysname,DATABASEPROPERTYEX(dtb.name, 'UserAccess')) WHEN 'SINGLE_USER' THEN 1 WHEN 'RESTRICTED_USER' THEN 2 ELSE /*MULTI_USER*/ 0 END AS [UserAccess],
	                    CONVERT(sysname,DATABASEPROPERTYEX(dtb.name, 'UserAccess')) AS [UserAccessDescription],
                        crdate, cmptlevel, version,
                        convert(sysname, serverproperty(N'collation')) AS [Collation]
                    FROM master.dbo.sysdatabases AS dtb
                    WHERE dtb.name not in ('master', 'model', 'tempdb', 'msdb')
                              ";

				// The reader occupies the shared connection until it is closed below. Unless the
				// connection string enables multiple active result sets, no other command can run
				// on it before then.
				SqlDataReader rdrDatabases = GetDataReader(sql);
				while (rdrDatabases.Read()) {
					// Fields this query does not return, such as SourceDatabaseId, State and the
					// space figures, are not assigned in this branch.
					Database database = new Database(this);
					database.Name                         = (string)rdrDatabases["name"];                               //name of the database
					database.Id                           = Convert.ToInt32(rdrDatabases["dbid"]);                      //id of the database
					database.CreateDate                   = (DateTime)rdrDatabases["crdate"];                           //date created
					database.CompatibilityLevel           = Convert.ToInt32(rdrDatabases["cmptlevel"]);                 //what compatibility level settings are configured for
					database.IsAutoCloseOn                = Convert.ToBoolean(rdrDatabases["AutoClose"]);               //automatically close
					database.IsAutoShrinkOn               = Convert.ToBoolean(rdrDatabases["AutoShrink"]);              //automatically shrink on
					database.IsAnsiNullDefaultOn          = Convert.ToBoolean(rdrDatabases["AnsiNullDefault"]);         //ansi null default on
					database.IsAnsiNullsOn                = Convert.ToBoolean(rdrDatabases["AnsiNullsEnabled"]);        //ansi nulls on
					database.IsAnsiPaddingOn              = Convert.ToBoolean(rdrDatabases["AnsiPaddingEnabled"]);      //ansi padding 
					database.IsAnsiWarningsOn             = Convert.ToBoolean(rdrDatabases["AnsiWarningsEnabled"]);     //ansi warnings
					database.IsArithAbortOn               = Convert.ToBoolean(rdrDatabases["ArithmeticAbortEnabled"]);  //arithmic abort
					database.IsAutoCreateStatsOn          = Convert.ToBoolean(rdrDatabases["AutoCreateStatistics"]);    //auto create stats
					database.IsAutoUpdateStatsOn          = Convert.ToBoolean(rdrDatabases["AutoUpdateStatistics"]);    //auto update stats
					database.IsCursorCloseOnCommitOn      = Convert.ToBoolean(rdrDatabases["CloseCursorsOnCommitEnabled"]);//cursor close on commit
					database.IsConcatNullYieldsNullOn     = Convert.ToBoolean(rdrDatabases["ConcatenateNullYieldsNull"]);//concatente nulls yield nulls
					database.IsNumericRoundAbortOn        = Convert.ToBoolean(rdrDatabases["NumericRoundAbortEnabled"]);//numeric roundAbort
					database.IsQuotedIdentifierOn         = Convert.ToBoolean(rdrDatabases["QuotedIdentifiersEnabled"]);//quoted identifier
					database.IsReadOnly                   = Convert.ToBoolean(rdrDatabases["ReadOnly"]);                //is read only
					database.IsRecursiveTriggersOn        = Convert.ToBoolean(rdrDatabases["RecursiveTriggersEnabled"]);//recurisve triggers
					database.IsLocalCursorDefault         = Convert.ToBoolean(rdrDatabases["LocalCursorsDefault"]);     //local cursor default
					database.PageVerifyOption             = Convert.ToInt32(rdrDatabases["PageVerify"]);                //torn page detection
					// PageVerify is 1 only when torn page detection is on. So the description here
					// is the text True or False, rather than an option name as in the newer
					// branch.
					if (database.PageVerifyOption == 1) {                                                               //torn page detection
						database.PageVerifyOptionDescription = "True";
					}
					else {
						database.PageVerifyOptionDescription = "False";
					}
					database.RecoveryModel                = Convert.ToInt32(rdrDatabases["RecoveryModel"]);
					database.RecoveryModelDescription     = (string)rdrDatabases["RecoveryModelDescription"];
					database.UserAccess                 = Convert.ToInt32(rdrDatabases["UserAccess"]);
					database.UserAccessDescription		= (string)rdrDatabases["UserAccessDescription"];                        //database access level
					database.CollationName                = (string)rdrDatabases["Collation"];

					AddDatabase(database);
				}
				rdrDatabases.Close();
			}
			else {//version 9.0 and greater
				// System databases are excluded here too, and rows come back ordered by name.
				string sql = @"select * from sys.databases where name not in ('master', 'model', 'msdb', 'tempdb') order by name";
				SqlDataReader rdrDatabases = GetDataReader(sql);
				while (rdrDatabases.Read()) {
					Database database = new Database(this);
					database.Name = (string)rdrDatabases["name"];
					database.Id = (int)rdrDatabases["database_id"];							//id of the database
					// IsDBNull takes a column ordinal, so 2 and 6 must be source_database_id and
					// collation_name in the column order that select * returns from sys.databases.
					if (rdrDatabases.IsDBNull(2)) {
						database.SourceDatabaseId = null;
					}
					else {
						database.SourceDatabaseId = (int)rdrDatabases["source_database_id"];	//if it's not from a snapshot source id is null
					}
					database.CreateDate = (DateTime)rdrDatabases["create_date"];				//date created
					// compatibility_level arrives as tinyint, so it is unboxed as byte and then
					// widened; unboxing it straight to int would throw InvalidCastException.
					database.CompatibilityLevel = (byte)rdrDatabases["compatibility_level"];	//what level backward compatible with
					if (rdrDatabases.IsDBNull(6)) {
						database.CollationName = null;
					}
					else {
						database.CollationName = (string)rdrDatabases["collation_name"];		//collation
					}
					// This branch reads only the description columns for user access, state,
					// snapshot isolation, recovery model, page verify and log reuse wait, not
					// their numeric codes. The direct casts throw InvalidCastException if a column
					// is NULL.
					database.UserAccessDescription = (string)rdrDatabases["user_access_desc"];	//users who can access the database
					database.IsReadOnly = (bool)rdrDatabases["is_read_only"];					//is the database readonly
					database.IsAutoCloseOn = (bool)rdrDatabases["is_auto_close_on"];			//auto close on
					database.IsAutoShrinkOn = (bool)rdrDatabases["is_auto_shrink_on"];			// auto shrink
					database.StateDescription = (string)rdrDatabases["state_desc"];				//state descirption
					database.IsInStandby = (bool)rdrDatabases["is_in_standby"];					//is standby
					database.IsCleanlyShutdown = (bool)rdrDatabases["is_cleanly_shutdown"];		//is cleanly shutdown
					database.IsSupplementalLoggingEnabled = (bool)rdrDatabases["is_supplemental_logging_enabled"];//is supplemtnal logging enabled
					database.SnapshotIsolationStateDescription = (string)rdrDatabases["snapshot_isolation_state_desc"]; //snapshot isolation description
					database.IsReadCommittedSnapshotOn = (bool)rdrDatabases["is_read_committed_snapshot_on"];//read commited snapshot on
					database.RecoveryModelDescription = (string)rdrDatabases["recovery_model_desc"];//Description
					database.PageVerifyOptionDescription = (string)rdrDatabases["page_verify_option_desc"];//Description
					database.IsAutoCreateStatsOn = (bool)rdrDatabases["is_auto_create_stats_on"];			//is auto create stats on
					database.IsAutoUpdateStatsOn = (bool)rdrDatabases["is_auto_update_stats_on"];			//is auto update stats on
					database.IsAutoUpdateStatsAsyncOn = (bool)rdrDatabases["is_auto_update_stats_async_on"];//is auto update stats asyc on
					database.IsAnsiNullDefaultOn = (bool)rdrDatabases["is_ansi_null_default_on"];			//is ansi null default on
					database.IsAnsiNullsOn = (bool)rdrDatabases["is_ansi_nulls_on"];						//is ansi nulls on
					database.IsAnsiPaddingOn = (bool)rdrDatabases["is_ansi_padding_on"];					//is ansi padding on
					database.IsAnsiWarningsOn = (bool)rdrDatabases["is_ansi_warnings_on"];					//is ansi warnings on
					database.IsArithAbortOn = (bool)rdrDatabases["is_arithabort_on"];						//is ansi abort on
					database.IsConcatNullYieldsNullOn = (bool)rdrDatabases["is_concat_null_yields_null_on"];//is concatinate null yeilds nulls on
					database.IsNumericRoundAbortOn = (bool)rdrDatabases["is_numeric_roundabort_on"];		//is numeric roundabort on
					database.IsQuotedIdentifierOn = (bool)rdrDatabases["is_quoted_identifier_on"];			//is quoted identifier on
					database.IsRecursiveTriggersOn = (bool)rdrDatabases["is_recursive_triggers_on"];		//is recursive triggers on
					database.IsCursorCloseOnCommitOn = (bool)rdrDatabases["is_cursor_close_on_commit_on"];	//is cursor close on commit on
					database.IsLocalCursorDefault = (bool)rdrDatabases["is_local_cursor_default"];			//is local cursor default
					database.IsFullTextEnabled = (bool)rdrDatabases["is_fulltext_enabled"];					//is fulltextenabled
					database.IsTrustWorthyOn = (bool)rdrDatabases["is_trustworthy_on"];						//is trust worthy on
					database.IsDBChainingOn = (bool)rdrDatabases["is_db_chaining_on"];						//is database chaining
					database.IsParameterizationForced = (bool)rdrDatabases["is_parameterization_forced"];	//Is parimitization forced enable
					database.IsMasterKeyEncryptedByServer = (bool)rdrDatabases["is_master_key_encrypted_by_server"];//Is master key encrypted by server
					database.IsPublished = (bool)rdrDatabases["is_published"];								//is published
					database.IsSubscribed = (bool)rdrDatabases["is_subscribed"];							//is subscribed
					database.IsMergePublished = (bool)rdrDatabases["is_merge_published"];					//is merge published
					database.IsDistributor = (bool)rdrDatabases["is_distributor"];							//is distributed
					database.IsSyncWithBackup = (bool)rdrDatabases["is_sync_with_backup"];					//is sync with backup
					database.ServiceBrokerGuid = (Guid)rdrDatabases["service_broker_guid"];				//guids
					database.IsBrokerEnabled = (bool)rdrDatabases["is_broker_enabled"];					//is broker enabled
					database.LogReuseWaitDescription = (string)rdrDatabases["log_reuse_wait_desc"];
					database.IsDateCorrelationOn = (bool)rdrDatabases["is_date_correlation_on"];

					AddDatabase(database);
				}
				rdrDatabases.Close();
			}
			Diagnostic.WriteLine("Finished loading database list");
		}

		/// <summary>
		/// OpenConnection must come first: it sets Version, which LoadServerInformation checks
		/// before querying.
		/// </summary>
		public void Connect() {
			OpenConnection();
			LoadServerInformation();
		}

		/// <summary>
		/// Closes only an open connection, so repeated calls do nothing.
		/// </summary>
		public void Disconnect() {
			if (_sqlConnection.State == System.Data.ConnectionState.Open) {
				_sqlConnection.Close();
			}
		}

		/// <summary>
		/// Reopens with the builder's current connection string and re-reads Version, but does not
		/// reload the server properties.
		/// </summary>
		public void ResetConnection() {
			if (_sqlConnection.State == System.Data.ConnectionState.Open) {
				_sqlConnection.Close();
			}
			OpenConnection();
		}

		/// <summary>
		/// A null argument clears every database; otherwise only the first entry equal to the
		/// argument is removed. The break matters, because removing from the list inside foreach
		/// would make the next MoveNext throw InvalidOperationException.
		/// </summary>
		public void RemoveDatabases(Database database) {
			if (database == null) {
				_databases.Clear();
			} else {
				foreach (Database db in _databases) {
					if (db == database) {
						_databases.Remove(db);
						break;
					}
				}
			}
		}

		#region Data Members
		/// <summary>
		/// not thread safe
		/// </summary>
		internal void AddDatabase(Database database) {
			// There is no duplicate check, so adding the same database twice lists it twice.
			_databases.Add(database);
		}

		internal void ChangeActiveDatabase(string databaseName) {
			// Switches the database of the shared connection, which must be open. Later queries
			// run against that database until it changes again or the connection reopens with the
			// builder's InitialCatalog.
			_sqlConnection.ChangeDatabase(databaseName);
		}

		internal SqlDataReader GetDataReader(string sql) {
			// Runs on the shared connection. The caller owns the returned reader and must close it
			// before the connection runs another command, as the callers in this class do.
			SqlCommand cmd = new SqlCommand(sql, this._sqlConnection);
			return cmd.ExecuteReader();
		}

		internal object GetScalar(string sql) {
			// ExecuteScalar returns the first column of the first row, null when there are no
			// rows, and DBNull.Value for a SQL NULL.
			SqlCommand cmd = new SqlCommand(sql, this._sqlConnection);
			return cmd.ExecuteScalar();
		}

		/// <summary>
		/// Matches by InstanceId rather than by reference, so a different object carrying the same
		/// id is removed; only the first match goes. The index loop with break avoids changing the
		/// list while enumerating it.
		/// </summary>
		internal void RemoveDatabase(Database database) {
			for (int i = 0; i < _databases.Count; i++) {
				if (_databases[i].InstanceId == database.InstanceId) {
					_databases.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Removes by id directly; an id that is not in the list leaves it unchanged.
		/// </summary>
		internal void RemoveDatabase(Guid instanceId) {
			for (int i = 0; i < _databases.Count; i++) {
				if (_databases[i].InstanceId == instanceId) {
					_databases.RemoveAt(i);
					break;
				}
			}
		}


		#endregion

		#region Private Methods		

		/// <summary>
		/// open connection, extract connection info out
		/// </summary>
		private void OpenConnection() {
			
			// Closing first lets the connection string be reassigned, which SqlConnection allows
			// only while closed.
			if (_sqlConnection.State == System.Data.ConnectionState.Open) {
				this._sqlConnection.Close();
			}
			
			_sqlConnection.ConnectionString = _sqlConnectionStringBuilder.ConnectionString;
			_sqlConnection.Open();

			//Determine version and edition
			string sql = "SELECT SERVERPROPERTY('productversion')";
			// SERVERPROPERTY returns a sql_variant holding the version text, which the cast turns
			// into a string.
			Version = ((string)this.GetScalar(sql));

		}

		/// <summary>
		/// run query go get various server properities
		/// </summary>
		private void LoadServerInformation() {
			//check when loaded
			LoadedOn = System.DateTime.Now;
			// Loads only when Version starts with 8, 9 or 10; for any other version the properties
			// keep their previous values and only LoadedOn changes. For example, a version
			// beginning "11" fails all three tests.
			if (this.Version.Substring(0, 1) == "8" || this.Version.Substring(0, 1) == "9" || this.Version.Substring(0, 2) == "10") {
				Diagnostic.WriteLine("Started loaded Server Properies");
				// A single batch fills a temp table from xp_msver and reads the setup SQLPath from
				// the registry into @SmoRoot. It then returns one row of server facts and drops
				// the temp table. Processors and PhysicalMemory come from Internal_Value, the
				// other columns from Value.
				string sql = @"
                            create table #SVer(ID int,  Name  sysname, Internal_Value int, Value nvarchar(512))
                            insert #SVer exec master.dbo.xp_msver
                            			
                            declare @SmoRoot nvarchar(512)
                            exec master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'SOFTWARE\Microsoft\MSSQLServer\Setup', N'SQLPath', @SmoRoot OUTPUT
                            			
                            SELECT
                            (select Value from #SVer where Name = N'ProductName') AS [Product],
                            SERVERPROPERTY(N'ProductVersion') AS [VersionString],
                            (select Value from #SVer where Name = N'Language') AS [Language],
                            (select Value from #SVer where Name = N'Platform') AS [Platform],
                            CAST(SERVERPROPERTY(N'Edition') AS sysname) AS [Edition],
                            (select Internal_Value from #SVer where Name = N'ProcessorCount') AS [Processors],
                            (select Value from #SVer where Name = N'WindowsVersion') AS [OSVersion],
                            (select Internal_Value from #SVer where Name = N'PhysicalMemory') AS [PhysicalMemory],
                            CAST(SERVERPROPERTY('IsClustered') AS bit) AS [IsClustered],
                            @SmoRoot AS [RootDirectory],
                            convert(sysname, serverproperty(N'collation')) AS [Collation]

                            drop table #SVer
                          ";
				SqlDataReader rdrServerInformation = GetDataReader(sql);
				//read data
				while (rdrServerInformation.Read()) {
					Product = (string)rdrServerInformation["Product"];
					Language = (string)rdrServerInformation["Language"];
					Platform = (string)rdrServerInformation["Platform"];
					OperatingSystem = (string)rdrServerInformation["OSVersion"];
					Memory = Convert.ToInt32(rdrServerInformation["PhysicalMemory"]);
					IsClustered = Convert.ToBoolean(rdrServerInformation["IsClustered"]);
					CollationName = (string)rdrServerInformation["Collation"];
					RootDirectory = (string)rdrServerInformation["RootDirectory"];
					NumProcessors = Convert.ToInt32(rdrServerInformation["Processors"]);
				}
				rdrServerInformation.Close();
				Diagnostic.WriteLine("Finished loading server properties");

				Diagnostic.WriteLine("Started loading server settings");
				// Reads LoginMode and AuditLevel from the instance's registry. LoginMode values
				// below 3 pass through unchanged, and anything else becomes 9.
				sql = @"
                        declare @SmoLoginMode int
                        exec master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer', N'LoginMode', @SmoLoginMode OUTPUT

                        declare @SmoAuditLevel int
                        exec master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer', N'AuditLevel', @SmoAuditLevel OUTPUT
                        			
                        SELECT
                        (case when @SmoLoginMode < 3 then @SmoLoginMode else 9 end) AS [LoginMode],
                        @SmoAuditLevel AS [AuditLevel]
                       ";
				rdrServerInformation = GetDataReader(sql);

				while (rdrServerInformation.Read()) {
					// Only LoginMode 2 counts as allowing SQL authentication; 1, 0 and the
					// catch-all 9 set false.
					if (Convert.ToInt32(rdrServerInformation["LoginMode"]) == 2) {
						this.AllowSqlAuthentication = true;
					}
					else {
						this.AllowSqlAuthentication = false;
					}

					// Values 0 to 3 map to text; any other value leaves AuditLevel as it was.
					switch (Convert.ToInt32(rdrServerInformation["AuditLevel"])) {
						case 0:
							this.AuditLevel = "None";
							break;
						case 1:
							this.AuditLevel = "Successful logins only";
							break;
						case 2:
							this.AuditLevel = "Failed logins only";
							break;
						case 3:
							this.AuditLevel = "Both failed and successful logins";
							break;
					}
				}
				rdrServerInformation.Close();
				Diagnostic.WriteLine("Finished loading server settings");
				Diagnostic.WriteLine("Started loading server options");
				// Reads current values for the listed configuration ids; ids that have no case
				// below, such as 20, are read and skipped.
				sql = @"
                    select config, value
                    from master.dbo.syscurconfigs
                    WHERE config IN (115, 544, 124, 1547, 1519, 1520, 1127, 505, 20, 106, 1541)
                       ";
				rdrServerInformation = GetDataReader(sql);
				while (rdrServerInformation.Read()) {
					switch (Convert.ToInt32(rdrServerInformation["config"])) {
						case 106: //configuration id 106 locks
							MaxNumberOfLocks = Convert.ToInt32(rdrServerInformation["value"]);
							break;
						case 115: //config 115 nested triggers
							// Convert.ToBoolean turns any nonzero value into true and 0 into
							// false.
							AllowTriggersToFireTriggers = Convert.ToBoolean(rdrServerInformation["value"]);
							break;
						case 1127: //config 1127 default two digit year
							TwoDigitCutoff = Convert.ToInt32(rdrServerInformation["value"]);
							break;
						case 124: //configuration id 124 default language
							DefaultLanguage = Language;
							break;
						case 505: //configuration id 505 network packet size
							NetworkPacketSize = Convert.ToInt32(rdrServerInformation["value"]);
							break;
						case 544: //configuration id 544 c2 audit mode
							EnableC2Auditing = Convert.ToBoolean(rdrServerInformation["value"]);
							break;
						case 1519: //configuration id 1519 remote login timeout
							RemoteLoginTimeout = Convert.ToInt32(rdrServerInformation["value"]);
							break;
						case 1520: //configuration id 1520 remote query timeout
							RemoteQueryTimeout = Convert.ToInt32(rdrServerInformation["value"]);
							break;
						case 1541: //configuraiton id 1541 query wait timeout
							QueryWait = Convert.ToInt32(rdrServerInformation["value"]);
							break;
						case 1547: //configuraiton id 1547 scan stored procedures at startup
							ScanStoredProcsAtStartup = Convert.ToBoolean(rdrServerInformation["value"]);
							break;
					}
				}
				rdrServerInformation.Close();
				Diagnostic.WriteLine("Finished loading server options");
				Diagnostic.WriteLine("");
			}
		}
		#endregion
	}
}
