using System.IO;
using SqlServerStandIn;

/// <summary>One SQL Server stand-in for all tests, on a free port with a fresh database file.</summary>
public static class StandIn
{
    private static readonly TdsServer server = new TdsServer(0, Path.GetTempFileName());

    public static string Server { get { return "127.0.0.1," + server.Port + ";User ID=sa;Password=x;Database=DreamTB"; } }

    public static string ConnectionString { get { return "Data Source=" + Server; } }
}

/// <summary>The session schema applied once on the stand-in.</summary>
public static class SessionDb
{
    public static readonly string ConString = Apply();

    private static string Apply()
    {
        new DataAccessLayer.DataAccess(StandIn.ConnectionString).Execute(File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "sql", "Session.sql")));
        return StandIn.ConnectionString;
    }
}
