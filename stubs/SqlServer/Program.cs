// Stand-in for Microsoft SQL Server, which these machines cannot run. It listens on 127.0.0.1 and
// speaks the part of TDS 7.4 that System.Data.SqlClient uses, handing each statement to SQLite.
// Usage: SqlServer <port> <database file> <schema script>
using System.Net;
using System.Net.Sockets;
using CourseRegistration.Stubs.SqlServer;

int port = int.Parse(args[0]);
string databasePath = Path.GetFullPath(args[1]);
string schemaPath = Path.GetFullPath(args[2]);

if (!File.Exists(databasePath))
{
    // A new database is created from the site's T-SQL schema script.
    new SqlRunner(databasePath).Execute(File.ReadAllText(schemaPath), new Dictionary<string, object>());
    Console.WriteLine("Created " + databasePath + " from " + schemaPath);
}

TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);

while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() =>
    {
        try
        {
            using (client)
            {
                new TdsSession(client.GetStream(), new SqlRunner(databasePath)).Run();
            }
        }
        catch (Exception ex) when (ex is IOException || ex is EndOfStreamException)
        {
        }
    });
}
