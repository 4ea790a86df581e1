// Stand-in for the Access (Jet) engine's COM library ADODB (Microsoft ActiveX Data Objects): the
// database is kept in SQLite through Mono.Data.Sqlite, and the Jet SQL sent to it is rewritten
// into SQLite's (JetSql.ToSqlite). Only what CMyMdb calls.

using System;
using System.IO;
using Mono.Data.Sqlite;
using JetStubs;

namespace ADODB
{
    public enum CommandTypeEnum
    {
        adCmdText = 1
    }

    public enum CursorTypeEnum
    {
        adOpenForwardOnly = 0
    }

    public enum LockTypeEnum
    {
        adLockReadOnly = 1
    }

    public class Connection
    {
        internal SqliteConnection Sqlite;

        // As with Jet, the database file must exist; SQLite alone would make an empty one.
        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            string file = JetSql.FileOf(ConnectionString);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("Could not find file.", file);
            }
            SqliteConnection connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            Sqlite = connection;
        }

        public void Execute(string CommandText, out object RecordsAffected, int Options)
        {
            if (Sqlite == null)
            {
                throw new InvalidOperationException("The connection is closed.");
            }
            using (SqliteCommand command = Sqlite.CreateCommand())
            {
                command.CommandText = JetSql.ToSqlite(CommandText);
                RecordsAffected = command.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            if (Sqlite != null)
            {
                Sqlite.Close();
                Sqlite.Dispose();
                Sqlite = null;
            }
        }
    }

    public class Recordset
    {
        private SqliteCommand m_Command;
        private SqliteDataReader m_Reader;
        private bool m_bEOF = true;

        public bool EOF
        {
            get { return m_bEOF; }
        }

        public Fields Fields
        {
            get { return new Fields(m_Reader); }
        }

        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            // ActiveConnection must be a Connection object here, and a connection string fails
            // this cast, whereas ADO also opens one from a string; CursorType, LockType and
            // Options are ignored.
            Connection connection = (Connection)ActiveConnection;
            if (connection.Sqlite == null)
            {
                throw new InvalidOperationException("The connection is closed.");
            }
            m_Command = connection.Sqlite.CreateCommand();
            m_Command.CommandText = JetSql.ToSqlite((string)Source);
            m_Reader = m_Command.ExecuteReader();
            m_bEOF = !m_Reader.Read();
        }

        public void Close()
        {
            if (m_Reader != null)
            {
                m_Reader.Dispose();
                m_Reader = null;
            }
            if (m_Command != null)
            {
                m_Command.Dispose();
                m_Command = null;
            }
            m_bEOF = true;
        }
    }

    public class Fields
    {
        private readonly SqliteDataReader m_Reader;

        internal Fields(SqliteDataReader reader)
        {
            m_Reader = reader;
        }

        // The field by its position in the current row.
        public Field this[object Index]
        {
            // A field name such as "Name" makes Convert.ToInt32 throw a FormatException here,
            // whereas ADO also finds fields by name.
            get { return new Field(m_Reader.GetValue(Convert.ToInt32(Index))); }
        }
    }

    public class Field
    {
        private readonly object m_Value;

        internal Field(object value)
        {
            m_Value = value;
        }

        // DBNull.Value for a null field, as in ADO.
        public object Value
        {
            get { return m_Value; }
        }
    }
}
