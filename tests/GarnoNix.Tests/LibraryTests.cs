/*
 * Checks the GarnoNix.SqlServer model from end to end. Each test builds a Server from a connection
 * builder and calls Connect, then LoadDatabaseList, then LoadDatabaseInformation on one Database,
 * and asserts the properties, schemas, objects, generated DDL and sizes that come back.
 * Library2008Tests shares one Server2008 fixture across the class but builds a fresh Server in
 * every test, so no loaded state carries from one test to the next. The XML round trip through
 * SaveToXml and the file-reading Server constructor is checked on both the 2008 data and the
 * sql2000 data. LibraryOlderVersionTests starts its own StandIn in each test, for the 2000 catalog
 * and for the version that LoadDatabaseList refuses.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using GarnoNix.SqlServer;
using Xunit;

namespace GarnoNix.Tests
{
    /// <summary>The library read through SqlClient from the stand-in's default 2008 data.</summary>
    public class Library2008Tests : IClassFixture<Server2008>
    {
        /// <summary>
        /// Comes from the class fixture, which xUnit creates once and hands to every test in this
        /// class.
        /// </summary>
        private readonly StandIn _standIn;

        public Library2008Tests(Server2008 server)
        {
            _standIn = server.StandIn;
        }

        /// <summary>
        /// Connect must come before LoadDatabaseList, which reads the database list through the
        /// open connection. Each call makes a new Server, so a test never sees objects another test
        /// loaded.
        /// </summary>
        private Server ConnectedServer()
        {
            Server server = new Server(_standIn.Builder());
            server.Connect();
            server.LoadDatabaseList();
            return server;
        }

        /// <summary>
        /// Single throws when no database or more than one database has the name.
        /// LoadDatabaseInformation is what fills the schemas, objects and sizes that the tests
        /// read.
        /// </summary>
        private Database LoadedDatabase(string name)
        {
            Database database = ConnectedServer().Databases.Single(db => db.Name == name);
            database.LoadDatabaseInformation();
            return database;
        }

        [Fact]
        public void ServerReadsItsPropertiesAndUserDatabases()
        {
            Server server = ConnectedServer();

            Assert.Equal("10.50.1600.1", server.Version);
            Assert.Equal("Microsoft SQL Server", server.Product);
            Assert.Equal(4, server.NumProcessors);
            Assert.True(server.AllowSqlAuthentication);
            Assert.Equal("Failed logins only", server.AuditLevel);
            Assert.Equal(4096, server.NetworkPacketSize);
            Assert.Equal(-1, server.QueryWait);
            // The list comes back in this order, which is why Last below gives Sales.
            Assert.Equal(new[] { "Inventory", "Sales" }, server.Databases.Select(db => db.Name));
            Database sales = server.Databases.Last();
            Assert.Equal(5, sales.Id);
            // Sales is an ordinary database, so it has no source database and this stays null.
            Assert.Null(sales.SourceDatabaseId);
            Assert.Equal(100, sales.CompatibilityLevel);
            Assert.Equal("FULL", sales.RecoveryModelDescription);
            Assert.Equal(new Guid("6B29FC40-CA47-1067-B31D-00DD010662DA"), sales.ServiceBrokerGuid);
        }

        [Fact]
        public void CatalogOf2008DatabaseFillsTheModel()
        {
            Database sales = LoadedDatabase("Sales");

            Assert.True(sales.IsInformationLoaded);
            Assert.Equal("Orders taken by the shop.", sales.Description);
            // Single also checks that dbo holds exactly one table.
            Table customer = sales.Schemas.Single(s => s.Name == "dbo").Tables.Single();
            Assert.Equal(new[] { "CustomerId", "Name", "Phone", "CreatedOn", "Rating" }, customer.Columns.Select(c => c.Name));
            Assert.True(customer.Columns.First().IsIdentity);
            Assert.Equal("Phone", customer.Columns.ElementAt(2).UserType.Name);
            Assert.Equal("getdate()", customer.Columns.ElementAt(3).DefaultValue.Formula);
            Assert.Equal("CK_Customer_Rating", customer.Columns.ElementAt(4).CheckConstraint.Name);
            Assert.Equal("PK_Customer", customer.PrimaryKey.Index.Name);
            Assert.Equal("People who buy from us.", customer.Description);
            Assert.Equal("Full name of the customer.", customer.Columns.ElementAt(1).Description);
            Assert.Equal("Finds customers by name.", customer.Indexes.Single(i => i.Name == "IX_Customer_Name").Description);

            Table order = sales.Schemas.Single(s => s.Name == "Sales").Tables.Single();
            // Index columns are the table columns that sys.index_columns.column_id names.
            Index byDate = order.Indexes.Single(i => i.Name == "IX_Order_Date");
            Assert.Equal(new[] { "OrderDate", "Total" }, byDate.IndexColumns.Select(c => c.Column.Name));
            Assert.True(byDate.IndexColumns.First().IsDescending);
            Assert.True(byDate.IndexColumns.Last().IsIncluded);
            ForeignKey foreignKey = order.ForeignKeys.Single();
            // Assert.Same checks identity, not equality: the key's reference column must be the
            // same Column object that Customer's table holds.
            Assert.Same(customer.Columns.First(), foreignKey.Columns.Single().ReferenceColumn);
            Trigger trigger = order.Triggers.Single();
            Assert.True(trigger.IsInsert && trigger.IsUpdate && !trigger.IsDelete);
            Assert.Contains("AFTER INSERT", trigger.DDL);
            // The database-level trigger sits on Database.Triggers, not on any table, so Order's
            // single trigger above is a different one.
            Assert.Equal("trSchemaChanges", sales.Triggers.Single().Name);

            StoredProcedure addOrder = sales.Schemas.Single(s => s.Name == "Sales").StoredProcedures.Single();
            Assert.Equal(new[] { "@CustomerId", "@Total", "@OrderId" }, addOrder.Parameters.Select(p => p.Name));
            Assert.True(addOrder.Parameters.Last().IsOutput);
            // The stored text keeps its CRLF line breaks, including the last one.
            Assert.EndsWith("SCOPE_IDENTITY();\r\nEND\r\n", addOrder.DDL);
            Function total = sales.Schemas.Single(s => s.Name == "dbo").Functions.Single(f => f.Name == "OrderTotal");
            // A function's return value is listed as a parameter with Order 0 and the fixed name
            // "Return Value".
            Assert.Equal("Return Value", total.Parameters.Single(p => p.Order == 0).Name);
            Assert.Contains("GROUP BY c.Name", sales.Schemas.Single(s => s.Name == "dbo").Views.Single().DDL);
        }

        [Fact]
        public void KeysTypesFormulasAndScriptsFollowTheCatalog()
        {
            Database inventory = LoadedDatabase("Inventory");

            Schema dbo = inventory.Schemas.Single(s => s.Name == "dbo");
            Table product = dbo.Tables.Single(t => t.Name == "Product");
            Table stock = dbo.Tables.Single(t => t.Name == "Stock");
            // The product's key is given by hand, not numbered by the server.
            Assert.True(product.Columns.First().IsPrimaryKey);
            Assert.False(product.Columns.First().IsIdentity);
            // geography shares its system_type_id with hierarchyid and geometry.
            Assert.Equal("geography", stock.Columns.Last().SystemType.Name);
            Column quantity = stock.Columns.ElementAt(1);
            // Formulas are kept with the server's own parentheses, not reformatted.
            Assert.Equal("(12)*(2)", quantity.DefaultValue.Formula);
            Assert.Equal("([Quantity]%(12))=(0)", quantity.CheckConstraint.Formula);
            // The generated script quotes names in brackets and joins lines with CRLF. It writes
            // the primary key as a named constraint and ends with ON [PRIMARY] and a GO line.
            Assert.Equal("CREATE TABLE [dbo].[Product](\r\n    [ProductId] [int] NOT NULL,\r\n    [Code] [varchar](20) NOT NULL,\r\n"
                + "    [Price] [decimal](10, 2) NOT NULL,\r\n    [Notes] [nvarchar](max) NULL,\r\n    CONSTRAINT [PK_Product] PRIMARY KEY CLUSTERED\r\n"
                + "    (\r\n        [ProductId] ASC\r\n    )\r\n) ON [PRIMARY]\r\nGO\r\n", product.DDL);
        }

        [Fact]
        public void ObjectsBelongToTheirOwners()
        {
            Database sales = LoadedDatabase("Sales");

            Schema dbo = sales.Schemas.Single(s => s.Name == "dbo");
            Schema salesSchema = sales.Schemas.Single(s => s.Name == "Sales");
            // Only dbo has no owner. Assert.Same below checks that the Sales schema's Owner is the
            // dbo Schema object itself.
            Assert.Null(dbo.Owner);
            Assert.Same(dbo, salesSchema.Owner);
            Assert.Equal("Everything about orders.", salesSchema.Description);
            Assert.Equal(new[] { "Order" }, salesSchema.Tables.Select(t => t.Name));
            Assert.Equal(new[] { "AddOrder" }, salesSchema.StoredProcedures.Select(p => p.Name));
            Assert.Equal(new[] { "Customer" }, dbo.Tables.Select(t => t.Name));
            // The names are sorted before comparing, so the test does not depend on the order in
            // which functions are loaded.
            Assert.Equal(new[] { "CustomerOrders", "OrderTotal" }, dbo.Functions.Select(f => f.Name).OrderBy(n => n));
        }

        [Fact]
        public void SizesComeFromSpSpaceused()
        {
            Database sales = LoadedDatabase("Sales");

            Table customer = sales.Schemas.Single(s => s.Name == "dbo").Tables.Single();
            // The table's figures and the database's totals are separate properties, and both are
            // checked.
            Assert.Equal(120, customer.RowCount);
            Assert.Equal(24, customer.DataSpaceUsed);
            Assert.Equal(32, customer.IndexSpaceUsed);
            Assert.Equal(88, customer.DataSpaceAvailable);
            Assert.Equal(120, sales.DataSpaceUsed);
            Assert.Equal(96, sales.IndexSpaceUsed);
            Assert.Equal(136, sales.DataSpaceAvailable);
        }

        [Fact]
        public void WrongLoginIsRefused()
        {
            // Only the password is overridden; every other builder setting stays as in the
            // fixture.
            Server server = new Server(_standIn.Builder(password: "wrong"));

            SqlException error = Assert.Throws<SqlException>(() => server.Connect());
            // 18456 is the number SQL Server gives a failed login.
            Assert.Equal(18456, error.Number);
        }

        [Fact]
        public void MissingDatabaseFailsItsLoad()
        {
            Server server = ConnectedServer();
            // SqlClient otherwise retries a login refused with 4060 for ten seconds.
            server.ConnectionStringBuilder.ConnectRetryCount = 0;
            Database sales = server.Databases.Single(db => db.Name == "Sales");
            // Renaming the model's database makes the next load ask the server for a database it
            // does not have.
            sales.Name = "Gone";

            SqlException error = Assert.Throws<SqlException>(() => sales.LoadDatabaseInformation());
            Assert.Equal(4060, error.Number);
            // A load that throws leaves the flag unset, so the database still counts as not
            // loaded.
            Assert.False(sales.IsInformationLoaded);
        }

        [Fact]
        public void SavedCatalogReadsBack()
        {
            Server server = ConnectedServer();
            foreach (Database database in server.Databases.ToList())
            {
                // Every database is loaded, so the saved file holds full catalogs and not just the
                // list.
                database.LoadDatabaseInformation();
            }
            // GetTempFileName creates an empty file, which SaveToXml then writes over.
            string fileName = Path.GetTempFileName();
            server.SaveToXml(fileName);

            // XmlDocument.Load throws if the saved file is not well-formed XML.
            new XmlDocument().Load(fileName);
            // This constructor reads the saved file and makes no connection.
            Server saved = new Server(fileName);
            Assert.Equal(server.InstanceId, saved.InstanceId);
            Assert.Equal("10.50.1600.1", saved.Version);
            Database sales = saved.Databases.Single(db => db.Name == "Sales");
            Assert.True(sales.IsInformationLoaded);
            Assert.Equal("FULL", sales.RecoveryModelDescription);
            Assert.Equal(server.Databases.Last().SystemTypes.Count(), sales.SystemTypes.Count());
            Schema dbo = sales.Schemas.Single(s => s.Name == "dbo");
            // The owner link is rebuilt on reading as a reference to the loaded dbo Schema, not as
            // a copy.
            Assert.Same(dbo, sales.Schemas.Single(s => s.Name == "Sales").Owner);
            Assert.Null(dbo.Owner);
            UserType phone = dbo.UserTypes.Single();
            // The user type's base type resolves to the very object in the database's system type
            // list.
            Assert.Same(sales.SystemTypes.Single(t => t.Name == "nvarchar"), phone.SystemType);
            Table customer = dbo.Tables.Single();
            Assert.Equal(120, customer.RowCount);
            Assert.Equal("PK_Customer", customer.PrimaryKey.Name);
            Assert.Equal(DatabaseObjectType.UserView, dbo.Views.Single().Type);
            Assert.Equal("Order", sales.Schemas.Single(s => s.Name == "Sales").Tables.Single().Name);

            // A 2000 catalog, whose database list leaves the 2005 descriptions unset.
            using (StandIn standIn = new StandIn(StandIn.TestData("sql2000")))
            {
                // This server is saved to the same file, replacing the 2008 catalog.
                server = new Server(standIn.Builder());
                server.Connect();
                server.LoadDatabaseList();
                server.Databases.Single(db => db.Name == "Shop").LoadDatabaseInformation();
                server.SaveToXml(fileName);
            }
            // The listing also had Archive, but only Shop was loaded, and the file read back holds
            // Shop alone.
            Database shop = new Server(fileName).Databases.Single();
            Assert.Equal("Shop", shop.Name);
            Assert.Equal(new[] { "public", "dbo", "guest", "sales" }, shop.Schemas.Select(s => s.Name));
            // The 2000 schemas come back with no owner.
            Assert.All(shop.Schemas, s => Assert.Null(s.Owner));
            Assert.Equal("PK_Product", shop.Schemas.Single(s => s.Name == "dbo").Tables.Single().PrimaryKey.Name);
            Assert.Equal("PK_Orders", shop.Schemas.Single(s => s.Name == "sales").Tables.Single().PrimaryKey.Name);
            Assert.Equal("vProducts", shop.Schemas.Single(s => s.Name == "dbo").Views.Single().Name);
        }

        [Fact]
        public void LoadsAreLoggedToDiagnosticsFile()
        {
            LoadedDatabase("Inventory");
            // Diagnostic is closed before diagnostics.txt in the working directory is read.
            Diagnostic.Close();

            string log = File.ReadAllText("diagnostics.txt");
            Assert.Contains("Finished loading database list", log);
            Assert.Contains("Finished loading 2008 Extended Properties", log);
        }
    }

    /// <summary>The library on the 2000 branch, and the refused 7.0, from the tests' own data.</summary>
    public class LibraryOlderVersionTests
    {
        [Fact]
        public void Server2000ReadsDatabasesFromSysdatabases()
        {
            // Disposing the StandIn at the end of the using block ends its use for this test.
            using (StandIn standIn = new StandIn(StandIn.TestData("sql2000")))
            {
                Server server = new Server(standIn.Builder());
                server.Connect();
                server.LoadDatabaseList();

                Assert.False(server.AllowSqlAuthentication);
                Assert.Equal("Both failed and successful logins", server.AuditLevel);
                // On this branch the list is read from sysdatabases, in this order, so First gives
                // Shop.
                Assert.Equal(new[] { "Shop", "Archive" }, server.Databases.Select(db => db.Name));
                Database shop = server.Databases.First();
                Assert.True(shop.IsAutoCloseOn && shop.IsAutoShrinkOn);
                Assert.Equal(2, shop.RecoveryModel);
                Assert.Equal("RESTRICTED_USER", shop.UserAccessDescription);
                Assert.Equal("True", shop.PageVerifyOptionDescription);

                shop.LoadDatabaseInformation();

                Schema dbo = shop.Schemas.Single(s => s.Name == "dbo");
                Schema sales = shop.Schemas.Single(s => s.Name == "sales");
                Table product = dbo.Tables.Single();
                Assert.Equal(new[] { "ProductId", "Code", "Price" }, product.Columns.Select(c => c.Name));
                // The column's type resolves to the user-defined type Code, not to its base type.
                Assert.Equal("Code", product.Columns.ElementAt(1).UserType.Name);
                Assert.Equal("Product code", dbo.UserTypes.Single().ExtendedProperties.Single().Value);
                Assert.Equal("0", product.Columns.Last().DefaultValue.Formula);
                Assert.Equal("[Price] >= 0", product.Columns.Last().CheckConstraint.Formula);
                Assert.Equal("Price in euros", product.Columns.Last().ExtendedProperties.Single().Value);
                Assert.Equal("Things we sell", product.ExtendedProperties.Single().Value);
                // Statistics and objects shipped with the server are left out.
                Assert.Equal(new[] { "PK_Product" }, product.Indexes.Select(i => i.Name));
                Assert.Equal("PK_Product", product.PrimaryKey.Index.Name);
                // The key column is set by hand, so it is a primary key column but not an identity
                // column.
                Assert.True(product.Columns.First().IsPrimaryKey);
                Assert.False(product.Columns.First().IsIdentity);

                Table orders = sales.Tables.Single();
                Assert.Equal("PK_Orders", orders.PrimaryKey.Index.Name);
                IndexColumn byProduct = orders.Indexes.Single(i => i.Name == "IX_Orders_Product").IndexColumns.Single();
                Assert.True(byProduct.IsDescending);
                Assert.False(byProduct.IsIncluded);
                Assert.Equal("Orders by product", orders.Indexes.Single(i => i.Name == "IX_Orders_Product").ExtendedProperties.Single().Value);
                // The key's two columns must refer, in order, to the first two columns of Product.
                Assert.Equal(product.Columns.Take(2), orders.ForeignKeys.Single().Columns.Select(c => c.ReferenceColumn));
                // The script shows the identity seed and step, the user type as [dbo].[Code], a
                // nonclustered key and the key's DESC order.
                Assert.StartsWith("CREATE TABLE [sales].[Orders](\r\n    [OrderId] [int] IDENTITY(1,1) NOT NULL,\r\n    [ProductId] [int] NOT NULL,\r\n"
                    + "    [Quantity] [smallint] NULL,\r\n    [Code] [dbo].[Code] NOT NULL,\r\n    CONSTRAINT [PK_Orders] PRIMARY KEY NONCLUSTERED\r\n"
                    + "    (\r\n        [OrderId] DESC\r\n    )\r\n) ON [PRIMARY]\r\n", orders.DDL);
                // The trigger's and the procedure's texts take two syscomments rows each.
                Assert.Equal("trOrders", orders.Triggers.Single().Name);
                Assert.Contains("FOR DELETE", orders.Triggers.Single().DDL);
                Assert.Contains("RAISERROR('Orders are kept', 16, 1)", orders.Triggers.Single().DDL);
                Assert.Equal(200, orders.RowCount);
                Assert.Equal(40, orders.DataSpaceUsed);
                Assert.Equal(8, orders.IndexSpaceUsed);
                Assert.Equal(16, orders.DataSpaceAvailable);

                StoredProcedure list = dbo.StoredProcedures.Single();
                Assert.Equal(new[] { "Return Value", "@MinPrice" }, list.Parameters.Select(p => p.Name));
                // CodeLines splits the text at line breaks and keeps no empty entry for a trailing
                // break.
                Assert.Equal(new[] { "CREATE PROCEDURE dbo.ListProducts @MinPrice money", "AS", "    SELECT * FROM dbo.Product WHERE Price >= @MinPrice" }, list.CodeLines);
                Assert.Equal("Lists products", list.ExtendedProperties.Single().Value);
                Function tax = dbo.Functions.Single();
                Assert.Equal(FunctionType.ScalarFunction, tax.FunctionType);
                Assert.Equal(new[] { "Return Value", "@Price" }, tax.Parameters.Select(p => p.Name));
                Assert.Equal("END", tax.CodeLines.Last());
                Assert.Equal("vProducts", dbo.Views.Single().Name);
                // Tables shipped with the server are not listed among dbo's tables.
                Assert.DoesNotContain(dbo.Tables, t => t.Name == "dtproperties");

                Database archive = server.Databases.Last();
                archive.LoadDatabaseInformation();
                Assert.True(archive.IsInformationLoaded);
                // A database with no user tables still finishes loading, with every schema empty
                // of tables.
                Assert.Empty(archive.Schemas.SelectMany(s => s.Tables));
            }
        }

        [Fact]
        public void Version7IsRefused()
        {
            using (StandIn standIn = new StandIn(StandIn.TestData("sql7")))
            {
                Server server = new Server(standIn.Builder());
                // Connect succeeds here; the 7.0 server is refused only when its database list is
                // read.
                server.Connect();

                Assert.Throws<InvalidOperationException>(() => server.LoadDatabaseList());
            }
        }
    }
}
