// Stand-in for Microsoft SQL Server: a small in-memory server that speaks the part of TDS 7.4
// that System.Data.SqlClient uses for the 1095-B data operations. Not a real database.
// Usage: dotnet run --project stubs/SqlServer -- PORT SCHEMA_FILE
using SqlServer;

if (args.Length != 2 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("usage: SqlServer PORT SCHEMA_FILE");
    return 2;
}

using var server = new TdsServer(Database.FromSchema(File.ReadAllText(args[1])));
server.Start(port);
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{server.Port}");
Thread.Sleep(Timeout.Infinite);
return 0;
