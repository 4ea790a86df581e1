// Stand-in for the Access (Jet) engine's COM library ADOX (Microsoft ADO Ext. for DDL and
// Security): the database is kept in SQLite through Mono.Data.Sqlite. Only what CMyMdb calls.

using System.IO;
using Mono.Data.Sqlite;
using JetStubs;

namespace ADOX
{
    public class Catalog
    {
        private ADODB.Connection m_Connection;

        // The connection that Create left open on the new file (an ADODB.Connection).
        public object ActiveConnection
        {
            get { return m_Connection; }
        }

        // Makes the empty database file and opens it; as with Jet, the file must not exist yet.
        public void Create(string ConnectString)
        {
            string file = JetSql.FileOf(ConnectString);
            if (File.Exists(file))
            {
                throw new IOException("Database already exists: " + file);
            }
            SqliteConnection.CreateFile(file);
            ADODB.Connection connection = new ADODB.Connection();
            connection.Open(ConnectString, "", "", -1);
            m_Connection = connection;
        }
    }
}
