// Stand-in for Access (the Jet engine reached through OLE DB): the configuration of whatever runs it registers
// this factory as "AccessStandIn" and names it in the setting AccessProvider (see App.config in tests/ and
// example/). It hands on to SQLite (Mono.Data.Sqlite): the Access file is an SQLite file.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace AccessStandIn
{
    public sealed class JetFactory : DbProviderFactory
    {
        public static readonly JetFactory Instance = new JetFactory();

        public override DbConnection CreateConnection()
        {
            return new SqliteConnection();
        }
    }
}
