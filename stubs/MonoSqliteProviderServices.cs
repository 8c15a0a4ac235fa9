// Stand-in for System.Data.SQLite's native half, which ships for linux-x64 only: EF6 talks to SQLite
// through Mono.Data.Sqlite, running the SQL that System.Data.SQLite.EF6 writes.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using Mono.Data.Sqlite;

namespace BlogMvcApp.Stubs
{
    public class MonoSqliteProviderServices : DbProviderServices
    {
        public static readonly MonoSqliteProviderServices Instance = new MonoSqliteProviderServices();

        static readonly DbProviderServices sqlite = (DbProviderServices)((IServiceProvider)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return sqlite.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return sqlite.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var generated = sqlite.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            // System.Data.SQLite registers last_rows_affected() on its own connections; this
            // provider calls SQLite's built-in changes() instead, and copies only each parameter's
            // name, type and value.
            var command = new SqliteCommand(generated.CommandText.Replace("last_rows_affected()", "changes()"));
            foreach (DbParameter parameter in generated.Parameters)
                command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.DbType) { Value = parameter.Value });
            return CreateCommandDefinition(command);
        }
    }
}
