// Stand-in for the Access (Jet) engine's COM library JRO (Jet and Replication Objects): the
// database is kept in SQLite through Mono.Data.Sqlite. Only what CMyMdb calls.

using System.IO;
using Mono.Data.Sqlite;
using JetStubs;

namespace JRO
{
    public class JetEngine
    {
        // Writes a compacted copy of the source database to the destination, which, as with Jet,
        // must not exist yet. The source is left as it was.
        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            string source = JetSql.FileOf(SourceConnection);
            string destination = JetSql.FileOf(Destconnection);
            if (!File.Exists(source))
            {
                throw new FileNotFoundException("Could not find file.", source);
            }
            if (File.Exists(destination))
            {
                throw new IOException("Database already exists: " + destination);
            }

            using (SqliteConnection connection = new SqliteConnection("Data Source=" + source))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = "VACUUM INTO '" + destination.Replace("'", "''") + "'";
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
