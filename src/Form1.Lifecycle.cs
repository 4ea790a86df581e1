/*
 * Runs the main window's lifecycle: startup, persisting settings, opening the phone socket and
 * shutdown. Form1_Load runs IsAppRunning, which ends a second copy of the process, and then docks
 * the window as a bar. It then calls CheckVersion, which may stop the Windows service, launch
 * AutoUpgrade.exe and kill this process. Only if CheckVersion returns false does SetInit build the
 * TCP server, client socket, settings object and Access log database. The close path uses those
 * same objects, and m_nPhoneDevice chooses which phone ActiveX control is driven at logout and
 * which INI keys WriteSettings stores.
 */
using AxFtpCientOCXLib;
using AxIRLINKCLIENTSOCKETLib;
using AxIrClientLib;
using AxIRLINKMEDIALib;
using AxWMPLib;
using AxZIPHONEPLAYERLib;
using AxZIPHONEPLUSLib;
using AxZIPHONEXUSBLib;
using AxZiPhonexLib;
using AxZIXMONITORLib;
using MYClass;
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.Security;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ElraRex.Properties;

namespace ElraRex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Per-session phone and PC identity; SetZiPhone fills m_strMyPhoneIp and m_strMyPCIp, and
        /// WriteSettings saves them to settings.txt for devices 1 and 2.
        /// </summary>
        private string m_strMyPhoneNo = "", m_strMyPhoneIp = "", m_strMyPCIp = "", m_strEndPoint = "",
            m_strReceiveMessage = "", m_strSendMessage = "";

        private string m_strCommand = "";
        private string m_strCommandTemp = "";
        private string m_strMessageVersion = "";
        /// <summary>
        /// Forty slots, each set to "" in Form1_Load once the version check lets startup go on;
        /// until then every slot is null.
        /// </summary>
        private string[] m_strMessageNo = new string[40];
        private string m_strMessageNoTemp = "00000";
        private string m_strSystemMethode = "";
        private string m_strHookOffMethode = "";
        private string m_strHookOnMethode = "";
        private string m_strAnswerMethode = "";
        private string m_strTransMode = "B";
        private string m_strCallStartDate = "";
        private string m_strCallEndDate = "";
        private string m_strCallStartTime = "";
        private string m_strCallEndTime = "";
        private string m_strConnectStartTime = "";
        private string m_strConnectEndTime = "";
        private string m_strRecStartDate = "";
        private string m_strRecStartTime = "";
        private string m_strRecEndDate = "";
        private string m_strRecEndTime = "";
        private string m_strZiphoneRecStartDate = "";
        private string m_strZiphoneRecStartTime = "";
        private string m_strZiphoneRecEndDate = "";
        private string m_strZiphoneRecEndTime = "";
        private string m_strFileUploadDate = "";
        private string m_strFileUploadTime = "";
        private string m_strZiphoneFileUploadDate = "";
        private string m_strZiphoneFileUploadTime = "";
        private string m_strCustStartTime = "";
        private string m_strCustEndTime = "";
        private string m_strAgentStartTime = "";
        private string m_strAgentEndTime = "";
        private string m_strBellStartDate = "";
        private string m_strBellStartTime = "";
        private string m_strBellEndDate = "";
        private string m_strBellEndTime = "";
        private string m_strCustPhoneNo = "";
        private string m_strCustPhoneNoTemp = "";
        private string m_strZiPhoneVersion = "";
        private string m_strSipCallID = "";
        private string m_strRecordFileName = "";
        private string m_strChangeRecordFileName = "";
        private string m_strZiphoneRecordFileName = "";
        private string m_strZiphoneChangeRecordFileName = "";
        private string m_strRecordMethode = "";
        private string m_strRecordCodec = "";
        private string m_strRecordSendResult = "";
        private string m_strZiphoneRecordSendResult = "";
        private string m_strRecordURL = "";
        private string m_strRecordLocalPath = "";
        /// <summary>
        /// Several flags here hold strings rather than bools; they start as "F", or "N" for
        /// auto-answer.
        /// </summary>
        private string m_strRecordCreate = "F";
        private string m_strZiphoneRecordCreate = "F";
        private string m_strIsFtp = "F";
        private string m_strRecHTTPServer = "";
        private string m_strRecHTTPPort = "";
        private string m_strRecHTTPFolder = "";
        private string m_strRecHTTPStoreMethode = "";
        private string m_strRecHTTPCharacterset = "";
        private string m_strHttpRecPage = "";
        private string m_strHTTPCharacterset = "";
        private string m_strZiphoneFTPServerAddr = "";
        private string m_strZiphoneFTPPort = "";
        private string m_strZiphoneFTPID = "";
        private string m_strZiphoneFTPPW = "";
        private string m_strZiphoneFTPFolder = "";
        private string m_strLocalFTPServerAddr = "";
        private string m_strLocalFTPID = "";
        private string m_strLocalFTPPW = "";
        private string m_strLocalFTPPort = "";
        private string m_strLocalFTPFolder = "";
        private string m_strCID = "";
        private string m_strBellIN = "";
        private string m_strDTMF = "";
        private string m_strDTMFGroup = "";
        private string m_strMICMute = "";
        private string m_strTransfer = "";
        private string m_strMissedCall = "";
        private string m_strSpare_1 = "";
        private string m_strSpare_2 = "";
        private string m_strSpare_3 = "";
        private string m_strSpare_4 = "";
        private string m_strSpare_5 = "";
        /// <summary>
        /// Read by code elsewhere in the class; its starting value is given here.
        /// </summary>
        private int m_nIsRecordMethode = 3;
        private string m_strErrorCode = "";
        private string m_strErrorMessage = "";
        private string m_strState_Code = "";
        private string m_strState_MSG = "";
        private string m_strIsSendRecFile = "";
        /// <summary>
        /// Stays empty until SetInit or ReadSettings loads SocketPort_Server from settings.txt;
        /// both read only while it is still empty, so a value set earlier is never overwritten.
        /// </summary>
        private string m_strServerPort = "";
        private string m_strCallFlag = "";
        private string m_strIsCallConnected = "F";
        private string m_strSetDND = "F";
        /// <summary>
        /// Selects the device branch in OnLogOut, ReadSettings and WriteSettings: 2 and 3 have
        /// their own branches, and 1 and any other value fall to the axZiPhonex1 path at logout.
        /// RequestWeb_URLPlay returns true at once for device 3.
        /// </summary>
        private int m_nPhoneDevice = 1;
        private string m_strDownloadURL = "";
        private string m_strDownloadPath = "";
        private string m_strZiPhoneType = "";
        private string m_strUseButton = "";
        private string m_strPartnerByeFlag = "";
        private string m_strFileUploadStatus = "F";
        private string m_strZiphoneFileUploadStatus = "F";
        private string m_strMonitor = "";
        private string m_strMonitorIP = "";
        private string m_strMonitorPort = "";
        private string m_strPickupNumber = "";
        private string m_strRecordFullPath = "";
        private string m_strAutoAnsUse = "N";
        /// <summary>
        /// Auto-answer starts disabled; OnLogOut sets m_strAutoAnsUse back to "N" when it closes a
        /// device-3 phone.
        /// </summary>
        private string m_strAutoAnsTime = "180";
        private string m_strFlashTime = "500";
        private string m_strDialToneTime = "";
        private string m_strJapanCode = "K";
        private string m_strJapanCIDTime = "1000";
        private string m_strIsFTPDownload = "";
        private string m_strFTPDownloadIP = "";
        private string m_strFTPDownloadID = "";
        private string m_strFTPDownloadPWD = "";
        private string m_strFTPDownloadPort = "";
        private string m_strFTPDownloadRemoteFileName = "";
        private string m_strFTPDownloadRemoteFolderName = "";
        private string m_strFTPDownloadLocalFileName = "";
        private string m_strFTPDownloadLocalFolderName = "";
        private string m_strFTPRecordingFunction = "";
        private string m_strHTTPDownloadServerUrl = "";
        private string m_strHTTPDownloadLocalPath = "";
        /// <summary>
        /// Upload targets are held as parallel arrays of 100 entries, and the same index in each
        /// array describes one upload.
        /// </summary>
        private string[] m_strIsFTPUpload = new string[100];
        private string[] m_strFTPUploadIP = new string[100];
        private string[] m_strFTPUploadID = new string[100];
        private string[] m_strFTPUploadPW = new string[100];
        private string[] m_strFTPUploadPort = new string[100];
        private string[] m_strFTPUploadFileName = new string[100];
        private string[] m_strFTPUploadPath = new string[100];
        private string[] m_strFTPUploadLocalFileName = new string[100];
        private string[] m_strFTPUploadLocalFilePath = new string[100];
        private string[] m_strHTTPUploadServerUrl = new string[100];
        private string[] m_strHTTPUploadServerPath = new string[100];
        private string[] m_strHTTPUploadServerChar = new string[100];
        private string[] m_strHTTPUploadLocalFileName = new string[100];
        private string[] m_strHTTPUploadLocalFilePath = new string[100];
        private string m_strUploadStart = "S";
        private string m_strUploadCount = "";

        public Form1()
        {
            InitializeComponent();
        }

        private void LocationForm(bool bIsTop)
        {
            // Both branches make the window a bar 33 pixels tall spanning the primary screen's
            // working width, with the version label pinned to the right edge.
            if (bIsTop)
            {
                var workingArea = Screen.PrimaryScreen.WorkingArea;
                // Top placement starts at y = 0 of the desktop rather than at workingArea.Top.
                DesktopBounds = new Rectangle(0, 0, workingArea.Width, 33);
                label_version.Location = new Point(Size.Width - label_version.Size.Width, 0);
            }
            else
            {
                var workingArea = Screen.PrimaryScreen.WorkingArea;
                // Example: a working area 1040 pixels tall puts the bar's top at 1040 - 33 = 1007,
                // just above the taskbar.
                DesktopBounds = new Rectangle(0, workingArea.Bottom - 33, workingArea.Width, 33);
                label_version.Location = new Point(Size.Width - label_version.Size.Width, 0);
            }
        }

        private void MoveForm(bool bIsDebug)
        {
            // Positions come from the primary screen's working area, so the window stays above the
            // taskbar.
            int workingBottom = SystemInformation.WorkingArea.Bottom;
            int formLeft = SystemInformation.WorkingArea.Left;
            int workingRight = SystemInformation.WorkingArea.Right;
            int grownHeight, shrunkHeight;
            // The non-debug branch removes the 52 pixels that debug mode added, giving 85 - 52 =
            // 33 after a bar of 33 had grown to 85. It then anchors the window to the bottom-right
            // corner of the working area.
            if (bIsDebug == false)
            {
                shrunkHeight = Size.Height - 52;
                formLeft = workingRight - Size.Width;
                Size = new Size(Size.Width, shrunkHeight);
                Location = new Point(formLeft, workingBottom - Size.Height);
            }
            else
            {
                // Debug mode first resets to the 33-pixel bottom bar and then adds 52 pixels, so
                // the window always ends up 85 pixels tall, whatever its size before, with the
                // message text boxes below the bar brought into view.
                var workingArea = Screen.PrimaryScreen.WorkingArea;
                DesktopBounds = new Rectangle(0, workingArea.Bottom - 33, workingArea.Width, 33);
                label_version.Location = new Point(Size.Width - label_version.Size.Width, 0);
                grownHeight = Size.Height + 52;
                formLeft = workingRight - Size.Width;
                Size = new Size(Size.Width, grownHeight);
                // The top edge is workingBottom minus the new height, so the bottom edge stays on
                // the working area's bottom as the window grows.
                Location = new Point(formLeft, workingBottom - Size.Height);
            }
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Shift+D toggles m_bIsDebug and reshapes the window through MoveForm each time,
            // so pressing it twice brings back the bar layout.
            if (e.Shift && e.Control && e.KeyCode == (Keys.D))
            {
                if (m_bIsDebug == false)
                {
                    m_bIsDebug = true;
                    MoveForm(m_bIsDebug);
                }
                else
                {
                    m_bIsDebug = false;
                    MoveForm(m_bIsDebug);
                }

                Console.WriteLine("ctrl");
            }
            else if (e.Shift && e.Control && e.KeyCode == (Keys.D))
            {
                textBox_SendMessage.Text = "";
                textBox_ReceiveMessage.Text = "";
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Menu items 2 and 5 are not set; only the entries at indexes 0, 1, 3, 4 and 6 get
            // localized text.
            contextMenuStrip1.Items[0].Text = Resources.menu_top;
            contextMenuStrip1.Items[1].Text = Resources.menu_bottom;
            contextMenuStrip1.Items[3].Text = Resources.menu_show;
            contextMenuStrip1.Items[4].Text = Resources.menu_hide;
            contextMenuStrip1.Items[6].Text = Resources.menu_end;
            // The duplicate-instance check runs first, so a second copy of the process is killed
            // before it touches the socket port or the database.
            IsAppRunning();
            LocationForm(false);

            // CheckVersion returns false when no update was accepted, and only then does the form
            // initialize. If the user accepts an update, the process is killed inside CheckVersion
            // and this block never runs.
            if (CheckVersion() == false)
            {
                OnLogWriteFile("Start ElraRex VELMEREN - Ver 0.00003");
                label_version.Text = "Ver 0.00003";
                SetInit();
                // The handler is added once, during startup, and it takes part in TLS certificate
                // checks for every web request the process makes.
                ServicePointManager.ServerCertificateValidationCallback +=
                    new RemoteCertificateValidationCallback(ValidateServerCertificate);
                axZiPhonex1.Visible = true;
                axIrLinkMedia1.Visible = false;
                axZiphonexusb1.Visible = false;
                for (int index = 0; index < 40; index++)
                {
                    m_strMessageNo[index] = "";
                }
            }
        }

        private void SetInit()
        {
            // settings.txt is an INI file read through gfunct.ReadINI; SocketPort_Server must hold
            // a number, because int.Parse below throws on an empty or non-numeric value and aborts
            // the rest of the setup.
            string settingsPath = Application.StartupPath + "\\settings.txt";
            if (m_strServerPort.Length == 0)
            {
                m_strServerPort = gfunct.ReadINI("Program Settings", "SocketPort_Server", settingsPath);
            }

            m_ServerSocketTCP = new ServerSocketTCP(this, int.Parse(m_strServerPort));
            m_ClientSocketTCP = new ClientSocketTCP(this);
            m_CSettings = new CSettings();
            string mdbPath = Application.StartupPath + "\\ElraRex.mdb";
            m_CMyMdb = new CMyMdb(mdbPath, this);
            // Creates the database file and then adds the tb_log indexes on the columns that later
            // queries filter on, such as the send-result columns used by DeleteMdb.
            m_CMyMdb.CreateMdbfile();
            m_CMyMdb.CreateIndex("tb_log_idx01", "[Index]");
            m_CMyMdb.CreateIndex("tb_log_idx02", "[Rec_Ziphone_Send_Result], [Index]");
            m_CMyMdb.CreateIndex("tb_log_idx03", "[Rec_Ziphone_Name]");
            m_CMyMdb.CreateIndex("tb_log_idx04", "[Rec_Name], [Index]");
            m_CMyMdb.CreateIndex("tb_log_idx05", "[Rec_Send_Result], [Index], [Rec_IsLocal]");
            // The next log row key continues from the largest stored Index; with an empty table or
            // an unreadable result it starts at 1.
            m_nIndexDB = GetDBLastIndex() + 1;
            // The server starts listening only after the database and the next index are ready.
            m_ServerSocketTCP.StartServer();
            mutex = new Mutex();
        }

        private long GetDBLastIndex()
        {
            long lastIndex = 0;
            // TOP 1 with a descending sort gives the largest Index, or no row if the table is
            // empty.
            string result = m_CMyMdb.SelectDB_OneResult("SELECT TOP 1 [Index] FROM tb_log ORDER BY [Index] DESC");
            long parsedIndex = 0;
            try
            {
                // A null, empty or non-numeric result makes long.Parse throw, and the catch turns
                // that into 0.
                parsedIndex = long.Parse(result);
            }
            catch (Exception)
            {
                parsedIndex = 0;
            }

            // Zero and negative values both come out as 0. Example: a stored maximum of "57"
            // returns 57, so SetInit sets m_nIndexDB to 58.
            if (parsedIndex > 0)
            {
                lastIndex = parsedIndex;
            }
            else
            {
                lastIndex = 0;
            }

            return lastIndex;
        }

        private bool RequestWeb_URLPlay(string strFileData, string strUsedFlag, string strUsedComment, string strUsedSuccessFlag)
        {
            // Device 3 returns true before any path is parsed.
            if (m_nPhoneDevice == 3)
            {
                return true;
            }
            bool result = false;
            string folder = "";
            try
            {
                int position = 0;
                bool searching = true;
                if (strFileData.IndexOf("http") >= 0)
                {
                    while (searching == true)
                    {
                        position = strFileData.IndexOf("/");
                        if (position >= 0)
                        {
                            folder = folder + strFileData.Substring(0, position + 1);
                            strFileData = strFileData.Substring(position + 1);
                        }
                        else
                        {
                            searching = false;
                        }
                    }
                }
                else
                {
                    while (searching == true)
                    {
                        position = strFileData.IndexOf("\\");
                        if (position >= 0)
                        {
                            folder = folder + strFileData.Substring(0, position + 1);
                            strFileData = strFileData.Substring(position + 1);
                        }
                        else
                        {
                            searching = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OnLogWriteFile("RequestWeb_URLPlay Error - " + ex.Message);
                Console.WriteLine("RequestWeb_URLPlay Error - " + ex.Message);
                result = false;
            }

            return result;
        }

        private bool CheckVersion()
        {
            bool isUpdating = false;
            bool retry = true;
            int failCount = 0;
            int errorCount = 0;
            do
            {
                try
                {
                    var localVersionBuffer = new StringBuilder();
                    // The local version is read from the Version key under Program Settings in
                    // Class_Setting.textfile, with "" as the default when the key is missing.
                    ReadFile.GetPrivateProfileString("Program Settings", "Version", "", localVersionBuffer, 512, Class_Setting.textfile);
                    string localVersion = localVersionBuffer.ToString();
                    System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                    System.Globalization.NumberFormatInfo numberFormat = culture.NumberFormat;
                    string remoteVersion = readremoteVersion();
                    if (remoteVersion != "")
                    {
                        // Only the text before the first comma of the remote file is compared.
                        string[] versionParts = remoteVersion.Split(',');
                        // '.' is swapped for the current culture's decimal separator before
                        // parsing, so "1.05" reads as 1.05 on a comma-decimal system too. A
                        // missing local Version key leaves "" and throws here, which leads to the
                        // retry prompt.
                        double remoteNumber = double.Parse((versionParts[0]).Replace('.', char.Parse(numberFormat.NumberDecimalSeparator)));
                        double localNumber = double.Parse((localVersion).Replace('.', char.Parse(numberFormat.NumberDecimalSeparator)));
                        if (remoteNumber > localNumber)
                        {
                            // Any answer other than No starts the update. The service is stopped
                            // and the tray icon removed before the updater launches, and this
                            // process is then killed, so the lines after Kill are never reached.
                            if ((MessageBox.Show(Resources.UpdateMessage + "\r\n" + Resources.UpdateMessage_sub, "ElraRex update", MessageBoxButtons.YesNo)) != DialogResult.No)
                            {
                                OnStopService();
                                notifyIcon1.Visible = false;
                                notifyIcon1.Dispose();
                                Process.Start(Application.StartupPath + "\\AutoUpgrade.exe");
                                Process.GetCurrentProcess().Kill();
                                isUpdating = true;
                            }

                            retry = false;
                        }
                        else
                        {
                            // When the local version is equal or newer, the service is started and
                            // startup goes on.
                            OnStartService();
                            retry = false;
                        }
                    }
                    else
                    {
                        // An empty remote version counts as a failed fetch. Fetching stops after
                        // the 11th failure, about 11 seconds in, and the method returns false, so
                        // startup goes on without the service being started.
                        failCount = failCount + 1;
                        if (failCount > 10)
                        {
                            retry = false;
                            OnLogWriteFile("CheckVersion readremoteVersion Failed");
                        }

                        Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    OnLogWriteFile("CheckVersion Exception - " + ex.Message);
                    errorCount++;
                    OnLogWriteFile("Update Count : " + errorCount.ToString());
                    // An exception asks the user whether to retry. No gives up and returns false;
                    // Yes waits 5 seconds and loops again with no limit on attempts.
                    if ((MessageBox.Show(Resources.UpdateRetryMessage + "\r\n" + Resources.UpdateRetryMessage_sub, "ElraRex update",
                        MessageBoxButtons.YesNo)) == DialogResult.No)
                    {
                        retry = false;
                        OnLogWriteFile("ElraRex update pass");
                    }
                    else
                    {
                        Thread.Sleep(5000);
                    }
                }
            }
            while (retry);

            return isUpdating;
        }

        private void OnStartService()
        {
            try
            {
                // Services are matched by display name. WaitForStatus has no timeout here, so the
                // UI thread blocks until the service reports Running, and then waits 2 more
                // seconds.
                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController service in services)
                {
                    if (service.DisplayName == "ElraRexService" && service.Status != ServiceControllerStatus.Running)
                    {
                        OnLogWriteFile("OnStartService Start");
                        service.Start();
                        service.WaitForStatus(ServiceControllerStatus.Running);
                        Thread.Sleep(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                OnLogWriteFile("OnStartService Exception - " + ex.Message);
                Console.WriteLine(ex.Message);
            }
        }

        private void OnStopService()
        {
            try
            {
                // Same scan as OnStartService but toward Stopped. CheckVersion calls it before
                // launching the updater, and any failure is logged without stopping that launch.
                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController service in services)
                {
                    if (service.DisplayName == "ElraRexService" && service.Status != ServiceControllerStatus.Stopped)
                    {
                        OnLogWriteFile("OnStopService Stop");
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped);
                        Thread.Sleep(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                OnLogWriteFile("OnStopService Exception - " + ex.Message);
                Console.WriteLine(ex.Message);
            }
        }

        private string readremoteVersion()
        {
            string result = "";
            try
            {
                var client = new WebClient();
                var urlBuffer = new StringBuilder(1024);
                // The "http" key must end with a separator, because "Version.txt" is appended
                // directly to it.
                ReadFile.GetPrivateProfileString("Program Settings", "http", "", urlBuffer, 1024, Class_Setting.textfile);
                string baseUrl = urlBuffer.ToString();
                byte[] data = client.DownloadData(baseUrl + "Version.txt");
                // The body is decoded as UTF-8. Every failure is logged and returns "", which
                // CheckVersion counts as a failed attempt.
                result = Encoding.UTF8.GetString(data);
                OnLogWriteFile("readremoteVersion - " + result);
            }
            catch (WebException webEx)
            {
                OnLogWriteFile("readremoteVersion WebException - " + webEx.ToString());
            }
            catch (Exception ex)
            {
                OnLogWriteFile("readremoteVersion Exception - " + ex.ToString());
            }

            return result;
        }

        private void WriteSettings()
        {
            // ReadSettings runs first so that empty fields are filled from the file and are not
            // written back as blanks. This only helps devices other than 1 and 2, because for
            // those two devices ReadSettings only fills the server port.
            ReadSettings();
            string settingsPath = Application.StartupPath + "\\settings.txt";
            // Devices 1 and 2 write the same eight keys. Other devices write only the HTTP
            // settings and the server port, because they have no phone number, phone address, PC
            // address or firmware version to save.
            if (m_nPhoneDevice == 1)
            {
                gfunct.WriteINI("Program Settings", "HttpServer", m_strRecHTTPServer, settingsPath);
                gfunct.WriteINI("Program Settings", "HttpPort", m_strRecHTTPPort, settingsPath);
                gfunct.WriteINI("Program Settings", "HttpChar", m_strRecHTTPCharacterset, settingsPath);
                gfunct.WriteINI("Program Settings", "MyPhoneNo", m_strMyPhoneNo, settingsPath);
                gfunct.WriteINI("Program Settings", "MyPhoneIP", m_strMyPhoneIp, settingsPath);
                gfunct.WriteINI("Program Settings", "MyPCIP", m_strMyPCIp, settingsPath);
                gfunct.WriteINI("Program Settings", "FWVer", m_strZiPhoneVersion, settingsPath);
                gfunct.WriteINI("Program Settings", "SocketPort_Server", m_strServerPort, settingsPath);
            }
            else if (m_nPhoneDevice == 2)
            {
                gfunct.WriteINI("Program Settings", "HttpServer", m_strRecHTTPServer, settingsPath);
                gfunct.WriteINI("Program Settings", "HttpPort", m_strRecHTTPPort, settingsPath);
                gfunct.WriteINI("Program Settings", "HttpChar", m_strRecHTTPCharacterset, settingsPath);
                gfunct.WriteINI("Program Settings", "MyPhoneNo", m_strMyPhoneNo, settingsPath);
                gfunct.WriteINI("Program Settings", "MyPhoneIP", m_strMyPhoneIp, settingsPath);
                gfunct.WriteINI("Program Settings", "MyPCIP", m_strMyPCIp, settingsPath);
                gfunct.WriteINI("Program Settings", "FWVer", m_strZiPhoneVersion, settingsPath);
                gfunct.WriteINI("Program Settings", "SocketPort_Server", m_strServerPort, settingsPath);
            }
            else
            {
                gfunct.WriteINI("Program Settings", "HttpServer", m_strRecHTTPServer, settingsPath);
                gfunct.WriteINI("Program Settings", "HttpPort", m_strRecHTTPPort, settingsPath);
                gfunct.WriteINI("Program Settings", "HttpChar", m_strRecHTTPCharacterset, settingsPath);
                gfunct.WriteINI("Program Settings", "SocketPort_Server", m_strServerPort, settingsPath);
            }

            // The record path is refreshed from GetRecordPath and saved for every device before
            // SetSettingsData runs.
            m_strRecordLocalPath = GetRecordPath();
            gfunct.WriteINI("Program Settings", "RecordPath", m_strRecordLocalPath, settingsPath);

            SetSettingsData();
        }

        private void ReadSettings()
        {
            string settingsPath = Application.StartupPath + "\\settings.txt";
            // Each read happens only when the field is empty, so values already in memory win over
            // the file. Devices 1 and 2 load only the server port.
            if (m_nPhoneDevice == 1)
            {
                if (m_strServerPort.Length == 0)
                {
                    m_strServerPort = gfunct.ReadINI("Program Settings", "SocketPort_Server", settingsPath);
                }
            }
            else if (m_nPhoneDevice == 2)
            {
                if (m_strServerPort.Length == 0)
                {
                    m_strServerPort = gfunct.ReadINI("Program Settings", "SocketPort_Server", settingsPath);
                }
            }
            else
            {
                if (m_strRecHTTPServer.Length == 0)
                {
                    m_strRecHTTPServer = gfunct.ReadINI("Program Settings", "HttpServer", settingsPath);
                }


                if (m_strRecHTTPPort.Length == 0)
                {
                    m_strRecHTTPPort = gfunct.ReadINI("Program Settings", "HttpPort", settingsPath);
                }


                if (m_strRecHTTPCharacterset.Length == 0)
                {
                    m_strRecHTTPCharacterset = gfunct.ReadINI("Program Settings", "HttpChar", settingsPath);
                }


                if (m_strServerPort.Length == 0)
                {
                    m_strServerPort = gfunct.ReadINI("Program Settings", "SocketPort_Server", settingsPath);
                }


                if (m_strRecordLocalPath.Length == 0)
                {
                    m_strRecordLocalPath = gfunct.ReadINI("Program Settings", "RecordPath", settingsPath);
                }
            }
        }

        private bool SettingZiPhone(bool bType)
        {
            bool result = false;
            // The bool passed to SetZiPhone has no effect on the result, which comes only from
            // whether the phone socket could be created.
            if (SetZiPhone(bType))
            {
                Console.WriteLine("SettingZiPhone --> TRUE\r\n");
                result = true;
            }
            else
            {
                Console.WriteLine("SettingZiPhone --> FALSE\r\n");
                result = false;
            }

            return result;
        }

        private bool SetZiPhone(bool bType)
        {
            string phoneIp = "";
            // The phone address is looked up from m_strEndPoint. A "fail" reply keeps the previous
            // m_strMyPhoneIp, so the socket is attempted against the last known address.
            phoneIp = axZiPhonex1.GetZixIP(m_strEndPoint);
            Console.WriteLine(phoneIp);


            if (phoneIp.Equals("fail"))
            {
                Console.WriteLine("Failed");
            }
            else
            {
                Console.WriteLine(phoneIp);
                m_strMyPhoneIp = phoneIp;
            }

            OnLogWriteFile("SetZiPhone - m_strMyPhoneIp : " + m_strMyPhoneIp.ToString());

            // The result is true only if SocketCreate succeeds.
            if (axZiPhonex1.SocketCreate(m_strMyPhoneIp))
            {
                bType = true;
            }
            else
            {
                bType = false;
            }

            // The PC address is refreshed from the control whether or not the socket was created.
            m_strMyPCIp = axZiPhonex1.GetLocalIP();
            return bType;
        }

        private string GetLocalip()
        {
            string result = "";
            try
            {
                IPHostEntry hostEntry = Dns.GetHostByName(Dns.GetHostName());
                // Each pass overwrites result, so the method returns the last address in the
                // host's list. It returns "" when the list is empty or the lookup throws.
                foreach (IPAddress address in hostEntry.AddressList)
                {
                    result = address.ToString();
                }
            }
            catch (Exception ex)
            {
                OnLogWriteFile("GetLocalip Exception - " + ex.Message);
            }

            return result;
        }

        protected override void WndProc(ref Message m)
        {
            // Windows sends this message when the session is ending. Setting the flag before the
            // base handler runs lets Form1_FormClosing allow the close instead of hiding the
            // window.
            if (m.Msg == WM_QUERYENDSESSION)
            {
                systemShutdown = true;
            }

            base.WndProc(ref m);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a system shutdown lets the window actually close, after a full teardown.
            if (systemShutdown == true)
            {
                OnCloseElraRex();
                OnLogWriteFile("System Shutdown");
                OnLogWriteFile("=================================================================================");
                e.Cancel = false;
            }
            else
            {
                // During a call in tel mode a close request is ignored and the window stays
                // visible. Any other user close hides the window and leaves it running.
                if (m_bIsCall && m_bIsTelMode)
                {
                    e.Cancel = true;
                    return;
                }

                e.Cancel = true;
                this.Hide();
            }
        }

        private void DeleteMdb()
        {
            // Rows are kept if either send-result column equals '511'. NULL counts as not '511',
            // because a plain <> comparison with NULL is not true in SQL.
            string query = "DELETE FROM tb_log WHERE (Rec_Send_Result<>'511' OR Rec_Send_Result is null) AND (Rec_Ziphone_Send_Result<>'511' OR Rec_Ziphone_Send_Result is null)";
            m_CMyMdb.DeleteDB(query);
            // The database is compacted after the delete to reclaim the file space freed by the
            // removed rows.
            m_CMyMdb.CompactAccessDB();
        }

        private void OnCloseElraRex()
        {
            // OnLogOut does nothing in tel mode, but the logout message below is still sent.
            OnLogOut();
            m_strCommandTemp = "ZOUT|" + m_strMessageVersion + "|";
            m_strSendMessage = "|105";
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 28);

            Process currentProcess = Process.GetCurrentProcess();
            string processName = currentProcess.ProcessName;
            // Teardown runs only when this is the single process with this name. The server stops
            // first, then a one-second pause comes before the database and mutex are closed and
            // the process is killed.
            if (Process.GetProcessesByName(processName).Length == 1)
            {
                if (m_ServerSocketTCP != null)
                {
                    m_ServerSocketTCP.StopServer();
                }


                Thread.Sleep(1000);
                if (m_CMyMdb != null)
                {
                    m_CMyMdb.MsAccessClose();
                }


                if (mutex != null)
                {
                    mutex.Close();
                }


                notifyIcon1.Visible = false;
                notifyIcon1.Dispose();

                OnLogWriteFile("Close ElraRex");
                OnLogWriteFile("=================================================================================");
                // Killing the process ends it immediately, so nothing after this point in the
                // shutdown path runs.
                currentProcess.Kill();
            }
        }

        private bool OnLogOut()
        {
            bool result = false;
            // Device teardown happens only outside tel mode. m_nPhoneDevice picks the control: 3
            // uses axZiPhonePlus1, 2 uses axZiphonexusb1, and any other value uses axZiPhonex1.
            if (m_bIsTelMode == false)
            {
                if (m_nPhoneDevice == 3)
                {
                    // The connection flag and auto-answer are reset before the device calls, so
                    // they change even if SetUseButton or CloseDevice throws.
                    m_bIsZiPhone2Connected = false;
                    m_strAutoAnsUse = "N";
                    try
                    {
                        axZiPhonePlus1.SetUseButton();
                        axZiPhonePlus1.CloseDevice();
                    }
                    catch (Exception ex)
                    {
                        OnLogWriteFile("OnLogOut ZiPhonePlus1 Exception - " + ex.Message);
                    }
                }
                else if (m_nPhoneDevice == 2)
                {
                    try
                    {
                        // Feature settings are changed and DND is cleared only when m_bIsDND is
                        // set, and only then is the device closed. Any exception skips the rest of
                        // the block, is logged, and does not stop the state reset below.
                        axZiphonexusb1.SetKeyPadUse(1);
                        axZiphonexusb1.SetFtpUse(1, 0);
                        axZiphonexusb1.SetPickupDisable(0);
                        if (m_bIsDND)
                        {
                            axZiphonexusb1.SetDND(0);
                        }

                        axZiphonexusb1.CloseDevice();
                    }
                    catch (Exception ex)
                    {
                        OnLogWriteFile("OnLogOut axZiphonexusb1 Exception - " + ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        // axZiPhonex1 has its own method forms, for example SetFtpUse with one
                        // argument and SetDND with none, and its socket is closed through
                        // SocketClose.
                        axZiPhonex1.SetKeyPadUse(0);
                        axZiPhonex1.SetFtpUse(0);
                        axZiPhonex1.SetPickUpDisable(0);
                        if (m_bIsDND)
                        {
                            axZiPhonex1.SetDND();
                        }

                        axZiPhonex1.SocketClose();
                    }
                    catch (Exception ex)
                    {
                        OnLogWriteFile("OnLogOut axZiPhonex1 Exception - " + ex.Message);
                    }
                }

                // The first-connect flag is cleared and OnInitialization runs after the device
                // step even if that step threw. The method returns false only in tel mode, where
                // it does nothing.
                m_bIsFirstConnect = false;
                result = true;
                OnInitialization();
            }

            return result;
        }

        private void IsAppRunning()
        {
            Process currentProcess = Process.GetCurrentProcess();
            string processName = currentProcess.ProcessName;
            // More than one process with this executable's name means another copy is running.
            // This copy shows a message, removes its tray icon and kills itself, and the empty
            // catch lets startup continue if that teardown throws.
            if (Process.GetProcessesByName(processName).Length > 1)
            {
                try
                {
                    MessageBox.Show(Application.ProductName + "'s already opened.");
                    notifyIcon1.Visible = false;
                    notifyIcon1.Dispose();
                    currentProcess.Kill();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
