/*
 * Keeps one ADODB connection to the Access file, opened on first need by each public call and
 * shared under m_Lock, so calls from any thread run one at a time. CreateMdbfile makes the file
 * and its table when absent. The other public methods run SQL text built by the caller. Every
 * failure goes to the parent's OnErrorLog with code 910 and is swallowed, so callers see only an
 * empty result, or false from UpdateDB. CompactAccessDB closes the connection, rewrites the file
 * and opens it again.
 */
using System;
using System.IO;
using ElraRex;

//***************************
// The call log: table tb_log of the Access database ElraRex.mdb, reached through ADO (ADOX to
// make the file, ADODB to read and write, JRO to compact).
//***************************
namespace MYClass
{
    public class CMyMdb
    {
        // Every column that the program's SQL names, besides the AutoNumber key [Index].
        private static readonly string[] m_strColumns = new string[]
        {
            "Call_Start_Date", "Call_Start_Time", "Call_End_Date", "Call_End_Time",
            "Connect_Start_Time", "Connect_End_Time", "Bell_IN", "Missed_Call", "In_Out", "CallFlag",
            "CID", "Cust_Phone", "Agent_Phone", "Phone_IP", "PC_IP", "Phone_VER", "ZiPhone_Type",
            "System_Methode", "HookOff_Methode", "HookOn_Methode", "Answer_Methode", "PartnerByeFlag",
            "Transfer", "Trans_Mode", "SIP_Call_ID",
            "Rec_Codec", "Rec_Local_Path", "Rec_Name", "Rec_Create", "Rec_Start", "Rec_Start_Date",
            "Rec_Start_Time", "Rec_End", "Rec_End_Date", "Rec_End_Time", "Rec_IsLocal", "Rec_Send_Result",
            "Rec_File_Upload_Date", "Rec_File_Upload_Time",
            "Rec_Http_Server", "Rec_Http_Port", "Rec_Http_Folder", "Rec_Http_Methode", "Rec_Http_Char",
            "Rec_FTP_IP_PC", "Rec_FTP_Port_PC", "Rec_FTP_ID_PC", "Rec_FTP_PW_PC", "Rec_FTP_Folder_PC",
            "Rec_FTP_IP_MEM", "Rec_FTP_Port_MEM", "Rec_FTP_ID_MEM", "Rec_FTP_PW_MEM", "Rec_FTP_Folder_MEM",
            "Rec_Ziphone_Name", "Rec_Ziphone_Local_Path", "Rec_Ziphone_Create", "Rec_Ziphone_Start",
            "Rec_Ziphone_Start_Date", "Rec_Ziphone_Start_Time", "Rec_Ziphone_End", "Rec_Ziphone_End_Date",
            "Rec_Ziphone_End_Time", "Rec_Ziphone_IsLocal", "Rec_Ziphone_Send_Result",
            "Rec_File_Ziphone_Upload_Date", "Rec_File_Ziphone_Upload_Time"
        };

        /// <summary>
        /// Passed raw to the Jet connection string, and through LocalPath for every System.IO call.
        /// </summary>
        private readonly string m_strMdbPath;
        /// <summary>
        /// Receives every error this class catches.
        /// </summary>
        private readonly Form1 m_Parent;

        // One connection for the program's life, shared by the UI thread and the upload threads:
        // every call takes m_Lock.
        private readonly object m_Lock = new object();
        /// <summary>
        /// Null means closed; OpenConnection and CloseConnection are the only places that change
        /// it.
        /// </summary>
        private ADODB.Connection m_Connection = null;

        /// <summary>
        /// Opens nothing: the file and connection come later, from CreateMdbfile or from the first
        /// query.
        /// </summary>
        public CMyMdb(string mdbPath, Form1 parent)
        {
            m_strMdbPath = mdbPath;
            m_Parent = parent;
        }

        // Makes the database with table tb_log when the file is missing, and opens the connection.
        public void CreateMdbfile()
        {
            lock (m_Lock)
            {
                try
                {
                    // An existing file is opened as it is; whether it already holds tb_log is not
                    // checked.
                    if (!File.Exists(LocalPath(m_strMdbPath)))
                    {
                        ADOX.Catalog catalog = new ADOX.Catalog();
                        catalog.Create(ConnectionString(m_strMdbPath));
                        // The catalog keeps the new file open until its connection is closed.
                        ((ADODB.Connection)catalog.ActiveConnection).Close();

                        // Every listed column becomes TEXT(255), so the SQL starts "CREATE TABLE
                        // tb_log ([Index] COUNTER PRIMARY KEY, [Call_Start_Date] TEXT(255), ..."
                        // and all values are stored and read back as text.
                        string strSql = "CREATE TABLE tb_log ([Index] COUNTER PRIMARY KEY";
                        foreach (string strColumn in m_strColumns)
                        {
                            strSql += ", [" + strColumn + "] TEXT(255)";
                        }
                        strSql += ")";
                        // Execute opens the shared connection on the new file, so the
                        // OpenConnection below does nothing on this path.
                        Execute(strSql);
                    }
                    OpenConnection();
                }
                catch (Exception ex)
                {
                    m_Parent.OnErrorLog(910, "CreateMdbfile : " + ex.Message);
                }
            }
        }

        // Makes the index on tb_log; an index that is already there is left as it is.
        public void CreateIndex(string name, string columns)
        {
            lock (m_Lock)
            {
                try
                {
                    // Both arguments are spliced into the SQL text: CreateIndex("ix_cid", "CID")
                    // runs "CREATE INDEX ix_cid ON tb_log (CID)".
                    Execute("CREATE INDEX " + name + " ON tb_log (" + columns + ")");
                }
                catch (Exception ex)
                {
                    // An index that already exists is told apart only by the word "already" in the
                    // provider's message text; any other error is logged.
                    if (ex.Message.IndexOf("already", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        m_Parent.OnErrorLog(910, "CreateIndex : " + ex.Message);
                    }
                }
            }
        }

        // The first column of the first row as text; "" when there is no row.
        public string SelectDB_OneResult(string sql)
        {
            lock (m_Lock)
            {
                string strResult = "";
                try
                {
                    OpenConnection();
                    ADODB.Recordset rs = new ADODB.Recordset();
                    // A forward-only, read-only cursor is enough for reading the first row once.
                    rs.Open(sql, m_Connection, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, (int)ADODB.CommandTypeEnum.adCmdText);
                    if (!rs.EOF)
                    {
                        // A NULL field comes back as DBNull, which Convert.ToString turns into "".
                        strResult = Convert.ToString(rs.Fields[0].Value);
                    }
                    rs.Close();
                }
                catch (Exception ex)
                {
                    m_Parent.OnErrorLog(910, "SelectDB_OneResult : " + ex.Message);
                }
                // A failed query also returns "", so callers cannot tell an error from an empty
                // result.
                return strResult;
            }
        }

        public void InsertDB(string sql)
        {
            lock (m_Lock)
            {
                try
                {
                    Execute(sql);
                }
                catch (Exception ex)
                {
                    m_Parent.OnErrorLog(910, "InsertDB : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Unlike InsertDB and DeleteDB, this tells the caller whether the statement ran.
        /// </summary>
        public bool UpdateDB(string sql)
        {
            lock (m_Lock)
            {
                try
                {
                    Execute(sql);
                    return true;
                }
                catch (Exception ex)
                {
                    m_Parent.OnErrorLog(910, "UpdateDB : " + ex.Message);
                    return false;
                }
            }
        }

        public void DeleteDB(string sql)
        {
            lock (m_Lock)
            {
                try
                {
                    Execute(sql);
                }
                catch (Exception ex)
                {
                    m_Parent.OnErrorLog(910, "DeleteDB : " + ex.Message);
                }
            }
        }

        // Compacts into a temporary file beside the database, then puts it in the database's place.
        // The connection is closed for it and opened again after.
        public void CompactAccessDB()
        {
            lock (m_Lock)
            {
                try
                {
                    // The file must not be held open by this connection while the engine compacts
                    // it and the file is then deleted.
                    CloseConnection();

                    string strTempPath = m_strMdbPath + ".tmp";
                    // A leftover temporary file from an earlier failed run is removed, since the
                    // compact target has to be a new file.
                    if (File.Exists(LocalPath(strTempPath)))
                    {
                        File.Delete(LocalPath(strTempPath));
                    }

                    JRO.JetEngine engine = new JRO.JetEngine();
                    engine.CompactDatabase(ConnectionString(m_strMdbPath), ConnectionString(strTempPath));

                    // If any step from here throws, the catch leaves m_Connection null, and the
                    // next call opens the connection again.
                    File.Delete(LocalPath(m_strMdbPath));
                    File.Move(LocalPath(strTempPath), LocalPath(m_strMdbPath));

                    OpenConnection();
                }
                catch (Exception ex)
                {
                    m_Parent.OnErrorLog(910, "CompactAccessDB : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Later calls still work, because each one reopens the connection when it is needed.
        /// </summary>
        public void MsAccessClose()
        {
            lock (m_Lock)
            {
                try
                {
                    CloseConnection();
                }
                catch (Exception ex)
                {
                    m_Parent.OnErrorLog(910, "MsAccesClose : " + ex.Message);
                }
            }
        }

        // Callers hold m_Lock.
        private void Execute(string sql)
        {
            OpenConnection();
            object recordsAffected;
            // The count of affected rows is not used; a statement that matches no rows still
            // counts as success.
            m_Connection.Execute(sql, out recordsAffected, (int)ADODB.CommandTypeEnum.adCmdText);
        }

        private void OpenConnection()
        {
            if (m_Connection != null)
            {
                return;
            }
            ADODB.Connection connection = new ADODB.Connection();
            connection.Open(ConnectionString(m_strMdbPath), "", "", -1);
            // Stored only after Open succeeds, so a failed open leaves null and the next call
            // tries again.
            m_Connection = connection;
        }

        private void CloseConnection()
        {
            if (m_Connection == null)
            {
                return;
            }
            ADODB.Connection connection = m_Connection;
            // Cleared before Close, so that even if Close throws, the next call builds a fresh
            // connection rather than reusing a broken one.
            m_Connection = null;
            connection.Close();
        }

        private static string ConnectionString(string path)
        {
            // The path goes in unchanged, backslashes included, because the Jet provider is a
            // Windows component.
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path;
        }

        // The path for System.IO: the program builds it with backslashes, which are only
        // separators on Windows.
        private static string LocalPath(string path)
        {
            // "data\ElraRex.mdb" becomes "data/ElraRex.mdb" where the separator is '/', and is
            // unchanged on Windows.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
