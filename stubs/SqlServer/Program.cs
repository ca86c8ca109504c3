// A plain stand-in for Microsoft SQL Server, for running and testing GarnoNix.SqlServer where no
// SQL Server can run. It is not a database engine: it speaks just enough TDS for
// System.Data.SqlClient and answers the library's own SQL from catalog scripts in a data folder,
// run on SQLite. Usage: SqlServerStandIn <port> <dataFolder>
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: SqlServerStandIn <port> <dataFolder>");
            return 2;
        }
        int port = int.Parse(args[0]);
        string dataFolder = Path.GetFullPath(args[1]);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, data {dataFolder}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsConnection(client, dataFolder).Run()) { IsBackground = true }.Start();
        }
    }
}
