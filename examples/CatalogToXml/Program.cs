/*
 * Connects with the connection string from the first argument, loads the server's database list
 * and then each database's details, disconnects and saves the whole catalog as XML. A second
 * Server is then built from that file name alone, with no Connect call, and its databases,
 * schemas, tables and views are printed as an indented tree. The program returns 2 when no
 * connection string is given, else 0.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using GarnoNix.SqlServer;

namespace CatalogToXml
{
    /// <summary>
    /// The library's example: reads every database of a server, saves the catalog as XML and
    /// prints what reading the file back gives.
    /// Usage: CatalogToXml "connection string" [file.xml]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: CatalogToXml \"connection string\" [file.xml]");
                return 2;
            }
            // Without a second argument the file is catalog.xml in the temporary folder given by
            // Path.GetTempPath.
            string fileName = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "catalog.xml");

            Server server = new Server(new SqlConnectionStringBuilder(args[0]));
            server.Connect();
            server.LoadDatabaseList();
            foreach (Database database in server.Databases.ToList())
            {
                database.LoadDatabaseInformation();
            }
            server.Disconnect();
            server.SaveToXml(fileName);
            Diagnostic.Close();

            Server saved = new Server(fileName);
            Console.WriteLine("Server " + saved.Name + " (version " + saved.Version + "), read back from " + fileName);
            foreach (Database database in saved.Databases)
            {
                Console.WriteLine("Database " + database.Name);
                foreach (Schema schema in database.Schemas)
                {
                    Console.WriteLine("  Schema " + schema.Name);
                    foreach (Table table in schema.Tables)
                    {
                        // A table without a primary key prints only its name; otherwise the key's
                        // name follows in parentheses.
                        Console.WriteLine("    Table " + table.Name + (table.PrimaryKey == null ? "" : " (primary key " + table.PrimaryKey.Name + ")"));
                    }
                    foreach (View view in schema.Views)
                    {
                        Console.WriteLine("    View " + view.Name);
                    }
                }
            }
            return 0;
        }
    }
}
