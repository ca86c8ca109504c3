using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// Diagnostic and the forms keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarnoNix.Tests
{
    /// <summary>
    /// Runs the SQL Server stand-in (stubs/SqlServer, built beside the tests) on a free loopback
    /// port with one data folder, and stops it when disposed.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string Login = "scribe", Password = "Scribe#2008";
        private readonly Process _process;

        public StandIn(string dataFolder)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string root = RepositoryFolder();
            _process = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(root, "stubs", "SqlServer", "bin", "Debug", "net10.0", "SqlServerStandIn.dll") + "\" " + Port + " \"" + dataFolder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // The stand-in writes one line once it listens.
            if (_process.StandardOutput.ReadLine() == null)
            {
                throw new InvalidOperationException("The SQL Server stand-in did not start");
            }
        }

        public int Port { get; }

        public static string RepositoryFolder()
        {
            string folder = Path.GetDirectoryName(typeof(StandIn).Assembly.Location);
            while (!Directory.Exists(Path.Combine(folder, "stubs")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
            return folder;
        }

        public static string TestData(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "data", name);
        }

        public SqlConnectionStringBuilder Builder(string login = Login, string password = Password)
        {
            return new SqlConnectionStringBuilder { DataSource = "127.0.0.1," + Port, UserID = login, Password = password };
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process.WaitForExit();
        }
    }

    /// <summary>The stand-in with its default data: a 2008 server with Sales and Inventory.</summary>
    public sealed class Server2008 : IDisposable
    {
        public StandIn StandIn { get; } = new StandIn(Path.Combine(StandIn.RepositoryFolder(), "stubs", "SqlServer", "data"));
        public void Dispose() { StandIn.Dispose(); }
    }
}
