/*
 * Handles the events raised by the USB phone control axZiphonexusb1, turning each into shared
 * Form1 state, a TB_LOG row written through m_CMyMdb, and a server message built as a
 * "CODE|version|" prefix plus a "|"-separated payload passed to ServerSendMessage. A call's row is
 * inserted when ringing starts (DevBell, marked 'I') or when dialing starts (DevCallTry, marked
 * 'O'). Its index is kept in m_nIndexDB so the connect, caller ID, SIP call ID, answer and hook-on
 * handlers update that same row, and hook-on after a call advances it. Recording upload reports in
 * DevFTPInfo find rows by recording file name instead. DevCallTry and DevHook branch on
 * m_strCommand, the pending command, to tell command-driven actions from handset ones, and several
 * events are forwarded to the matching axZiPhonex1 handlers.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ServiceProcess;

using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using System.Security.Cryptography;
using System.Web.Mail;
         
using System.Net.Mail;
using System.Web.UI;

namespace ElraRex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Only nConnFlag 1 (connect) and 0 (disconnect) are acted on; any other value is just
        /// logged. Both branches first refresh the PC IP, phone IP, extension and firmware from the
        /// event, so the 101 and 102 messages carry the device's current identity.
        /// </summary>
        private void axZiphonexusb1_DevConnect(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevConnectEvent e)
        {
            short nCodecSelect;

            OnLogWriteFile("axZiphonexusb1_DevConnect - " + e.nConnFlag.ToString() + ", szExt : " + e.szExt + ", szEid : " + e.szEid + ", szIP : " + e.szIP + ", szFW : " + e.szFW);

            if (e.nConnFlag == 1) // Connect
            {
                m_strMyPCIp = axZiphonexusb1.GetLocalIP();
                m_strMyPhoneIp = e.szIP.ToString();
                m_strMyPhoneNo = m_strEndPoint = e.szExt;
                m_strZiPhoneVersion = e.szFW;

                // Maps the configured codec name to the device's codec number: "G723.1" gives 1,
                // "G711U" gives 2, and "MSG723.1" or any other name gives 3. For example,
                // m_strRecordCodec "G711U" leads to SetSelectCodec(2). The initial 1 is always
                // overwritten by one of the branches.
                nCodecSelect = 1;
                if (m_strRecordCodec.CompareTo("G723.1") == 0)
                {
                    nCodecSelect = 1;
                }
                else if (m_strRecordCodec.CompareTo("G711U") == 0)
                {
                    nCodecSelect = 2;
                }
                else if (m_strRecordCodec.CompareTo("MSG723.1") == 0)
                {
                    nCodecSelect = 3;
                }
                else
                {
                    nCodecSelect = 3;
                }
                axZiphonexusb1.SetSelectCodec(nCodecSelect);

                // DND is switched off on every connect.
                axZiphonexusb1.SetDND(0);

                SetZiPhoneOnOffBMP(true);

                m_bIsFirstConnect = true;
                m_strCommandTemp = "ZSET|" + m_strMessageVersion + "|";
                // The payload fields, in order, are code 101, PC IP, firmware, phone IP,
                // extension, then the GetStringFromString result for the system directory.
                m_strSendMessage = "|101|" + m_strMyPCIp + "|" + m_strZiPhoneVersion + "|" + m_strMyPhoneIp + "|" + m_strMyPhoneNo + "|" + GetStringFromString(Environment.SystemDirectory, 0, 1);
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
                // Clears the pending command, so DevCallTry and DevHook start from no command
                // after a connect.
                m_strCommand = "";

                // Record method 1 turns the device's FTP upload off. Any other method first gives
                // the device the ZiPhone FTP server address and credentials and then turns upload
                // on. DevFTPInfo skips all upload reports under method 1, which matches this.
                if (m_nIsRecordMethode == 1)
                {
                    axZiphonexusb1.SetFtpUse(1, 0);
                }
                else
                {
                    axZiphonexusb1.SetFtpServerInfo(1, m_strZiphoneFTPServerAddr, m_strZiphoneFTPID, m_strZiphoneFTPPW);
                    axZiphonexusb1.SetFtpUse(1, 1);
                }

                WriteSettings();
                axZiphonexusb1.SetEqualizerColor(231, 188, 11, 3);

                // Only the USB control stays visible; axIrLinkMedia1 and axZiPhonex1 are hidden.
                axZiphonexusb1.Visible = true;
                axIrLinkMedia1.Visible = false;
                axZiPhonex1.Visible = false;
            }
            else if (e.nConnFlag == 0) // Disconnect
            {
                m_strMyPCIp = axZiphonexusb1.GetLocalIP();
                m_strMyPhoneIp = e.szIP.ToString();
                m_strMyPhoneNo = m_strEndPoint = e.szExt;
                m_strZiPhoneVersion = e.szFW;

                SetZiPhoneOnOffBMP(false);

                // Disconnect sends the same payload layout as connect, with code 102, and then
                // reports 907 through OnErrorSend.
                m_strCommandTemp = "ZSET|" + m_strMessageVersion + "|";
                m_strSendMessage = "|102|" + m_strMyPCIp + "|" + m_strZiPhoneVersion + "|" + m_strMyPhoneIp + "|" + m_strMyPhoneNo + "|" + GetStringFromString(Environment.SystemDirectory, 0, 1);
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);

                OnErrorSend(907, "");
            }
        }

        private void axZiphonexusb1_DevBell(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevBellEvent e)
        {
            string strQuery;
            long nIndex;
            string strQueryTemp;

            OnLogWriteFile("axZiphonexusb1_DevBell - " + e.nBell.ToString());

            // nBell 1 marks the start of ringing and 0 marks its end; other values are only
            // logged.
            switch (e.nBell)
            {
                case 1: // start
                    // Ringing start marks the call inbound and sets m_strBellIN to "N".
                    // DevCallConnected and DevHook later test that value to recognise a ringing
                    // call. The ring time is copied into the call start date and time, so the row
                    // and later updates share it.
                    m_nIsInBound = 1; // Inbound

                    m_strBellIN = "N";
                    m_strCallFlag = "U";
                    GetWindowTime(ref m_strBellStartDate, ref m_strBellStartTime);

                    m_strCallStartDate = m_strBellStartDate;
                    m_strCallStartTime = m_strBellStartTime;

                    m_strCommandTemp = "BLIN|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|" + m_strBellIN;
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 23);

                    // BellIN Call definition, with Rec_Local_Path and Rec_Codec
                    strQuery = "insert into [TB_LOG] ([Call_Start_Date], [Call_Start_Time], [Call_End_Date], [Call_End_Time], [Bell_IN], [Agent_Phone], [Phone_IP], [PC_IP], " +
                        "[Rec_Http_Server], [Rec_Http_Port], [Rec_Http_Folder], [Rec_Http_Methode], [Rec_Http_Char], [Phone_VER], [System_Methode], [ZiPhone_Type], [CallFlag], " +
                        "[Rec_FTP_IP_MEM], [Rec_FTP_Port_MEM], [Rec_FTP_ID_MEM], [Rec_FTP_PW_MEM], [Rec_FTP_IP_PC], [Rec_FTP_Port_PC], [Rec_FTP_ID_PC], [Rec_FTP_PW_PC], [Rec_Local_Path], [Rec_Codec], [In_Out]) values ('" +
                        SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strCallStartTime) + "','" + SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strCallStartTime) + "','" + SqlEscape(m_strBellIN) + "','" +
                        SqlEscape(m_strMyPhoneNo) + "','" + SqlEscape(m_strMyPhoneIp) + "','" + SqlEscape(m_strMyPCIp) + "', '" + SqlEscape(m_strRecHTTPServer) + "', '" + SqlEscape(m_strRecHTTPPort) + "', '" +
                        SqlEscape(m_strRecHTTPFolder) + "', '" + SqlEscape(m_strRecHTTPStoreMethode) + "', '" + SqlEscape(m_strRecHTTPCharacterset) + "', '" + SqlEscape(m_strZiPhoneVersion) + "', '" + SqlEscape(m_strSystemMethode) +
                        "','" + SqlEscape(m_strZiPhoneType) + "','" + SqlEscape(m_strCallFlag) + "','" + SqlEscape(m_strZiphoneFTPServerAddr) + "','" + SqlEscape(m_strZiphoneFTPPort) + "','" + SqlEscape(m_strZiphoneFTPID) + "','" + SqlEscape(m_strZiphoneFTPPW) +
                        "','" + SqlEscape(m_strLocalFTPServerAddr) + "','" + SqlEscape(m_strLocalFTPPort) + "','" + SqlEscape(m_strLocalFTPID) + "','" + SqlEscape(m_strLocalFTPPW) + "','" + SqlEscape(m_strRecordLocalPath) + "','" + SqlEscape(m_strRecordCodec) + "', 'I')";

                    // The row is inserted with both start and end fields set to the ring time, as
                    // placeholders until later updates overwrite the end. 'I' marks it inbound,
                    // and every value passes through SqlEscape before being joined into the SQL
                    // text.
                    m_CMyMdb.InsertDB(strQuery); 

                    // m_nIndexDB now names this row; the connect, caller ID, SIP call ID and hook
                    // handlers update it by that index.
                    m_nIndexDB = GetDBLastIndex();

                    break;
                case 0: // end
                    // Ringing end updates the row that GetDBLastIndex returns at this moment, not
                    // m_nIndexDB, writing the end time and Bell_IN 'F'. m_strBellIN itself is not
                    // changed here and keeps "N".
                    GetWindowTime(ref m_strBellEndDate, ref m_strBellEndTime);
                    m_strCommandTemp = "BLIN|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|F";
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 23);
                    nIndex = GetDBLastIndex();
                    strQueryTemp = "UPDATE TB_LOG SET Call_End_Date = '" + SqlEscape(m_strBellEndDate) + "', Call_End_Time = '" + SqlEscape(m_strBellEndTime) + "', Bell_IN = 'F' WHERE [Index] = " + nIndex.ToString();
                    m_CMyMdb.UpdateDB(strQueryTemp);
                    break;
            }
        }

        private void axZiphonexusb1_DevCallConnected(object sender, EventArgs e)
        {
            String strQuery;

            // Connection puts the form in tel mode and marks the call as connected with "S".
            m_bIsTelMode = true; // Tel Mode

            OnLogWriteFile("axZiphonexusb1_DevCallConnected");
            Console.WriteLine("axZiphonexusb1_DevCallConnected");

            m_strIsCallConnected = "S";      
            String strConnectDate = "";
            GetWindowTime(ref strConnectDate, ref m_strConnectStartTime);

            // Only while m_strBellIN is "N" are the agent start and connect end times set to the
            // connect time. Otherwise m_strConnectEndTime keeps the value it already held, and
            // that value is what gets written to the row.
            if (m_strBellIN.CompareTo("N") == 0)
            {
                m_strAgentStartTime = m_strConnectEndTime = m_strConnectStartTime;
            }
            
            // Call_Start_Date is rewritten from the stored m_strCallStartDate, not from the
            // connect date just read.
            strQuery = "UPDATE TB_LOG SET Call_Start_Date = '" + SqlEscape(m_strCallStartDate) + "', Connect_Start_Time = '" + SqlEscape(m_strConnectStartTime) + "', Connect_End_Time = '" + SqlEscape(m_strConnectEndTime) + "' WHERE [Index] = " + m_nIndexDB;
            m_CMyMdb.UpdateDB(strQuery);

            // Setting m_bIsCall makes the next on-hook event close this call's row and advance
            // m_nIndexDB.
            m_bIsCall = true;
            m_strCommandTemp = "CACT|" + m_strMessageVersion + "|";
            m_strSendMessage = "";
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 31);
        }

        private void axZiphonexusb1_DevCallid(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevCallidEvent e)
        {
            string strQuery;

            OnLogWriteFile("axZiphonexusb1_DevCallid - " + e.szCallid.ToString());

            // The SIP call ID is kept and attached to the current call row.
            m_strSipCallID = e.szCallid;
            
            strQuery = "UPDATE TB_LOG SET SIP_Call_ID = '" + SqlEscape(m_strSipCallID) + "' WHERE [Index] = " + m_nIndexDB;
            m_CMyMdb.UpdateDB(strQuery);
        }

        private void axZiphonexusb1_DevCallState(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevCallStateEvent e)
        {
        }

        private void axZiphonexusb1_DevCallTry(object sender, EventArgs e)
        {
            String strCallFlag = "";
            String strQuery;
            
            m_bIsTelMode = true; // Tel Mode

            OnLogWriteFile("axZiphonexusb1_DevCallTry");

            // m_bIsTelMode was set just above, so strCallFlag is "T" when it is sent in the CLNB
            // payload.
            if(m_bIsTelMode)
            {
                strCallFlag = "T"; // Tel
            }
            else
            {
                strCallFlag = "P"; // Pickup
            }

            // A pending "PUPH" command makes this dial attempt a pickup: the flag becomes "P" and
            // no new row is inserted. If the flag is already "P" and no PUPH is pending, the
            // handler returns before m_bIsCall is set, so it neither inserts a row nor marks a
            // call.
            if (m_strCommand.CompareTo("PUPH") == 0) // Pickup flag
            {
                m_strCallFlag = "P";
            }
            else
            {
                if (m_strCallFlag.CompareTo("P") == 0)
                {
                    // Not Init CallFlag Pickup Save 
                    return;
                }
                else
                {
                    // Hook-off method becomes "M" unless the dial came from a "CLNB" command; in
                    // that case the method already held is kept.
                    if (m_strCommand.CompareTo("CLNB") != 0)
                    {
                        m_strHookOffMethode = "M";
                    }                   

                    m_strCallFlag = "U";

                    // The start time is read once and reused as the connect start time and as the
                    // placeholder end date and time in the row.
                    GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);

                    m_strConnectStartTime = m_strCallStartTime;

                    strQuery = "insert into [TB_LOG] ([Call_Start_Date], [Call_Start_Time], [Call_End_Date], [Call_End_Time], [Phone_VER], [Phone_IP], [PC_IP], " +
                        "[System_Methode], [HookOff_Methode], [Cust_Phone], [Agent_Phone], [Rec_Name], [Rec_Http_Server], [Rec_Http_Port], [Rec_Http_Folder], [Rec_Http_Methode], " +
                        "[Rec_Http_Char], [ZiPhone_Type], [CallFlag], [Rec_FTP_IP_MEM], [Rec_FTP_Port_MEM], [Rec_FTP_ID_MEM], [Rec_FTP_PW_MEM], [Rec_FTP_IP_PC], [Rec_FTP_Port_PC], [Rec_FTP_ID_PC], [Rec_FTP_PW_PC], [Rec_Local_Path], [Rec_Codec], [In_Out]) values ('" +
                        SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strCallStartTime) + "', '" + SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strCallStartTime) + "', '" + SqlEscape(m_strZiPhoneVersion) + "', '" + SqlEscape(m_strMyPhoneIp) + "', '" + SqlEscape(m_strMyPCIp) + "', '" +
                        SqlEscape(m_strSystemMethode) + "', '" + SqlEscape(m_strHookOffMethode) + "', '" + SqlEscape(m_strCustPhoneNo) + "', '" + SqlEscape(m_strMyPhoneNo) + "', '" + SqlEscape(m_strRecordFileName) + "', '" +
                        SqlEscape(m_strRecHTTPServer) + "', '" + SqlEscape(m_strRecHTTPPort) + "', '" + SqlEscape(m_strRecHTTPFolder) + "', '" + SqlEscape(m_strRecHTTPStoreMethode) + "', '" + SqlEscape(m_strRecHTTPCharacterset) + "', '" +
                        SqlEscape(m_strZiPhoneType) + "','" + SqlEscape(m_strCallFlag) + "','" + SqlEscape(m_strZiphoneFTPServerAddr) + "','" + SqlEscape(m_strZiphoneFTPPort) + "','" + SqlEscape(m_strZiphoneFTPID) + "','" + SqlEscape(m_strZiphoneFTPPW) +
                        "','"+SqlEscape(m_strLocalFTPServerAddr)+"','"+SqlEscape(m_strLocalFTPPort)+"','"+SqlEscape(m_strLocalFTPID)+"','"+SqlEscape(m_strLocalFTPPW)+"','"+SqlEscape(m_strRecordLocalPath)+"','"+SqlEscape(m_strRecordCodec)+"', 'O')";
                    // 'O' marks the row outbound. Cust_Phone and Rec_Name take m_strCustPhoneNo
                    // and m_strRecordFileName as they stand at dial time; hook-on writes both
                    // again.
                    m_CMyMdb.InsertDB(strQuery);

                    // This makes the new outbound row the target of all later "WHERE [Index] =
                    // m_nIndexDB" updates until the next hook-on.
                    m_nIndexDB = GetDBLastIndex();

                    m_strCommandTemp = "CLNB|" + m_strMessageVersion + "|";
                    // The payload is the hook-off method, the customer number and the call flag.
                    // For example, a handset dial to "100" sends "|M|100|T".
                    m_strSendMessage = "|" + m_strHookOffMethode + "|" + m_strCustPhoneNo + "|" + strCallFlag;
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 1);
                }
            }

            // This point is reached both after a PUPH pickup and after a new outbound row is
            // inserted.
            m_bIsCall = true;
       
            Console.WriteLine("axZiphonexusb1_DevCallTry");
        }

        private void axZiphonexusb1_DevCidData(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevCidDataEvent e)
        {
            String strQuery;

            OnLogWriteFile("axZiphonexusb1_DevCidData - " + e.szPhoneNum.ToString());

            // The caller ID is kept both as CID and as the customer number, reported in CIIF, and
            // written to both columns of the current row.
            m_strCustPhoneNo = m_strCID = e.szPhoneNum.ToString();
            
            m_strCommandTemp = "CIIF|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + m_strCID;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 24);
            
            strQuery = "UPDATE TB_LOG SET CID = '" + SqlEscape(m_strCID) + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB;
            m_CMyMdb.UpdateDB(strQuery);
        }

        private void axZiphonexusb1_DevDND(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevDNDEvent e)
        {
            OnLogWriteFile("axZiphonexusb1_DevDND - " + e.nDND.ToString());
            Console.WriteLine("axZiphonexusb1_DevDND - " + e.nDND.ToString());

            // While m_bIsCheckDNDFirst is false, the first event is handled specially. If it
            // reports DND on, the device is switched back off and nothing is reported. If it
            // reports DND off, only the first-event flag is set.
            if (m_bIsCheckDNDFirst == false)
            {
                m_bIsCheckDNDFirst = true;
                if (e.nDND == 1) // DND Start
                {
                    axZiphonexusb1.SetDND(0);
                    return;
                }
            }
            else
            {
                String strTemp = "F";

                // Later events keep m_bIsDND in step and report "N" for on or "F" for off in SDND.
                if (e.nDND == 1) // DND Start
                {
                    m_bIsDND = true;
                    strTemp = "N";
                }
                else
                {
                    m_bIsDND = false;
                    strTemp = "F";
                }

                m_strCommandTemp = "SDND|" + m_strMessageVersion + "|";
                m_strSendMessage = "|" + strTemp;
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 13);
            }
        }

        private void axZiphonexusb1_DevDTMFReceiver(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevDTMFReceiverEvent e)
        {
            OnLogWriteFile("axZiphonexusb1_DevDTMFReceiver - " + e.szNumber.ToString());

            // Each digit is sent on its own in a DTMF message and is also appended to
            // m_strDTMFGroup. For example, "1" then "2" add "12" to whatever the group already
            // held.
            m_strDTMF = e.szNumber.ToString();
            m_strDTMFGroup += m_strDTMF;

            m_strCommandTemp = "DTMF|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + m_strDTMF;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 18);
            Console.WriteLine(e.szNumber.ToString());
        }

        /// <summary>
        /// Device errors are only logged, as number and message, with no state change.
        /// </summary>
        private void axZiphonexusb1_DevErrorCode(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevErrorCodeEvent e)
        {
            OnLogWriteFile("DevErrorCode - " + e.nError.ToString() + "-" + e.szMsg.ToString());
        }

        private void axZiphonexusb1_DevFTPInfo(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevFTPInfoEvent e)
        {
            String strRet;
            String strQuery;
            String strIsLoc;

            OnLogWriteFile("axZiphonexusb1_DevFTPInfo - " + e.nState.ToString() + ", " + e.szFileName.ToString() + ", " + e.szIP.ToString());
            Console.WriteLine("axZiphonexusb1_DevFTPInfo");

            strIsLoc = "FALSE";

            // Under record method 1 every upload report is skipped. Otherwise the upload status
            // starts at "F" and becomes "S" only for state 0.
            if(m_nIsRecordMethode != 1)
            {
                m_strZiphoneFileUploadStatus = "F";
                // Each known state sets a result code: 0 gives "510", 1 "511", 2 "512", 3 "513", 4
                // "514", 5 "515" and 6 "516". Only progress (state 1) marks the file as local with
                // "TRUE". An unknown state keeps the previous m_strZiphoneRecordSendResult and
                // falls through to the update below.
                switch (e.nState)
                {
                    case 0: // Success
                        // Success stamps the recording end time that the file-name update below
                        // writes.
                        GetWindowTime(ref m_strZiphoneRecEndDate, ref m_strZiphoneRecEndTime);

                        m_strZiphoneFileUploadStatus = "S";
                        m_strZiphoneRecordSendResult = "510";

                        strIsLoc = "FALSE";
                        break;
                    case 1: // progress
                        m_strZiphoneRecordSendResult = "511";
                        strIsLoc = "TRUE";
                        break;
                    case 2: // Auth Fail
                        m_strZiphoneRecordSendResult = "512";
                        strIsLoc = "FALSE";
                        break;
                    case 3: // Connect Fail
                        m_strZiphoneRecordSendResult = "513";
                        strIsLoc = "FALSE";
                        break;
                    case 4: // Download File Start
                        m_strZiphoneRecordSendResult = "514";
                        strIsLoc = "FALSE";
                        break;
                    case 5: // Download File Success
                        m_strZiphoneRecordSendResult = "515";
                        strIsLoc = "FALSE";
                        break;
                    case 6: // Rec File Start
                        GetWindowTime(ref m_strZiphoneRecStartDate, ref m_strZiphoneRecStartTime);

                        // At recording start, a file name already held is kept and offered to the
                        // device. Only when no name is held does the device's reported name become
                        // the current name.
                        if (m_strZiphoneRecordFileName.Length == 0) // First Record
                        {
                            m_strZiphoneRecordFileName = e.szFileName;
                        }
                        // Keep the device's own file name when renaming fails
                        if (axZiphonexusb1.SetFtpFileName(m_strZiphoneRecordFileName, m_strZiphoneFTPFolder) != 1)
                        {
                            m_strZiphoneRecordFileName = e.szFileName;
                        }
                        m_strZiphoneRecordSendResult = "516";
                        m_strZiphoneRecordCreate = "S";
                        // The start update targets the current call row by index rather than by
                        // file name. It records the name, local path, start date and time, FTP
                        // folder and start code '210'.
                        strQuery = "UPDATE TB_LOG SET Rec_Ziphone_Send_Result = '" + SqlEscape(m_strZiphoneRecordSendResult) + "', Rec_Ziphone_Create = '" + SqlEscape(m_strZiphoneRecordCreate) +
                            "', Rec_Ziphone_Local_Path = '" + SqlEscape(m_strRecordLocalPath) + "', Rec_Ziphone_Name = '" + SqlEscape(m_strZiphoneRecordFileName) + "', Rec_Ziphone_Start_Date = '" +
                            SqlEscape(m_strZiphoneRecStartDate) + "', Rec_Ziphone_Start_Time = '" + SqlEscape(m_strZiphoneRecStartTime) + "', Rec_Ziphone_IsLocal = '" + strIsLoc + "', Rec_FTP_Folder_MEM = '" + SqlEscape(m_strZiphoneFTPFolder) + "', Rec_Ziphone_Start = '210' WHERE [Index] = " + m_nIndexDB;
                        m_CMyMdb.UpdateDB(strQuery);
                      
                        m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
                        // The RESE payload is the file name, "S", 210, "M" and the local path.
                        m_strSendMessage = "|" + m_strZiphoneRecordFileName + "|S|210|M|" + m_strRecordLocalPath;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 20);
                        break;
                }

                // Every state other than recording start ends with an update matched by file name
                // rather than by m_nIndexDB.
                if (e.nState != 6)
                {
                    // A pending rename is confirmed only when the device reports the new name. For
                    // example, with current name "a" and change name "b", an event for "b" renames
                    // rows named "a", sends CRFN "|a|b|S|M" and makes "b" current. An event for
                    // any other name sends the same message with "F" and changes nothing.
                    if (m_strZiphoneChangeRecordFileName.Length != 0)
                    {
                        strRet = "F";
                        if (m_strZiphoneChangeRecordFileName == e.szFileName)
                        {
                            strRet = "S";
                            // Change DB RecordFileName
                            strQuery = "UPDATE TB_LOG SET Rec_Ziphone_Name = '" + SqlEscape(m_strZiphoneChangeRecordFileName) + "' WHERE Rec_Ziphone_Name = '" + SqlEscape(m_strZiphoneRecordFileName) + "'";
                            m_CMyMdb.UpdateDB(strQuery);
                        }

                        m_strCommandTemp = "CRFN|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strZiphoneRecordFileName + "|" + m_strZiphoneChangeRecordFileName + "|" + strRet + "|M";
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 14);

                        if (strRet.CompareTo("S") == 0)
                        {
                            m_strZiphoneRecordFileName = m_strZiphoneChangeRecordFileName;
                        }
                    }
                    
                    // The rename runs first, so the WHERE on e.szFileName below matches the rows
                    // it just renamed.
                    GetWindowTime(ref m_strZiphoneFileUploadDate, ref m_strZiphoneFileUploadTime);

                    strQuery = "UPDATE TB_LOG SET Rec_Ziphone_Send_Result = '" + SqlEscape(m_strZiphoneRecordSendResult) + "', Rec_Ziphone_Create = '" + SqlEscape(m_strZiphoneRecordCreate) +
                         "', Rec_Ziphone_End_Date = '" + SqlEscape(m_strZiphoneRecEndDate) + "', Rec_Ziphone_End_Time = '" + SqlEscape(m_strZiphoneRecEndTime) + "', Rec_Ziphone_IsLocal = '" + strIsLoc + "', Rec_File_Ziphone_Upload_Date = '" + SqlEscape(m_strZiphoneFileUploadDate) + "', Rec_File_Ziphone_Upload_Time = '" + SqlEscape(m_strZiphoneFileUploadTime) + "' WHERE Rec_Ziphone_Name = '" + SqlEscape(e.szFileName) + "'";

                    m_CMyMdb.UpdateDB(strQuery);

                    m_strCommandTemp = "SSRF|" + m_strMessageVersion + "|";
                    // SSRF reports the file name and the result code set above; for example, a
                    // successful upload sends "|name|510|M".
                    m_strSendMessage = "|" + e.szFileName + "|" + m_strZiphoneRecordSendResult + "|M";

                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 20);
                }
            }
        }

        private void axZiphonexusb1_DevHook(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevHookEvent e)
        {
            String strHookFlag;
            String strQuery;
            String strCallFlag;

            OnLogWriteFile("axZiphonexusb1_DevHook - " + e.nHookFlag.ToString());

            Console.WriteLine("axZiphonexusb1_DevHook");
            
            // nHookFlag 1 is on-hook and 3 is in-talk; other values are only logged.
            if (e.nHookFlag == 1) // On hook
            {
                m_bIsTelMode = false; // Tel Mode
                m_bIsTransfer = false; //Transfer
                strHookFlag = "P";
                // Closing work runs only while a call is marked by DevCallTry or DevCallConnected.
                // Without one, the customer number fields are cleared instead.
                if (m_bIsCall)
                {
                    // For every record method except 1, the recording end is sent (RESE "E" with
                    // 211) and Rec_Ziphone_End is set on the current row.
                    if (m_nIsRecordMethode != 1)
                    {
                        m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strZiphoneRecordFileName + "|E|211|M|" + m_strRecordLocalPath;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 2);

                        strQuery = "UPDATE TB_LOG SET Rec_Ziphone_End = '211' WHERE [Index] = " + m_nIndexDB.ToString();
                        m_CMyMdb.UpdateDB(strQuery);
                    }

                    // When the partner has not already said bye, the end time is taken here,
                    // PartnerByeFlag becomes "1", and the call flag and hook-on method are settled
                    // from the pending command.
                    if (m_bIsPartnerBye == false)
                    {
                        GetWindowTime(ref m_strCallEndDate, ref m_strCallEndTime);
                        m_strPartnerByeFlag = "1";
                        // "HKON" keeps a pickup flag "P" and otherwise sets "U". "TRAN" is turned
                        // into "HKON" with flag "T". Any other command leaves hook-on method "M".
                        if (m_strCommand.CompareTo("HKON") == 0)
                        {
                            if (m_strCallFlag != "P")
                            {
                                m_strCallFlag = "U";
                            }
                        }
                        else
                        {
                            if (m_strCommand.CompareTo("TRAN") == 0)
                            {
                                m_strCommand = "HKON";
                                m_strCallFlag = "T";
                            }
                            else
                            {
                                m_strHookOnMethode = "M";
                            }
                        }

                        m_strCommandTemp = "HKON|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strHookOnMethode + "|" + strHookFlag;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 2);

                        // Connect end and agent end both take the call end time. The update writes
                        // them to the current row together with the final customer number,
                        // recording name, transfer value and call flag.
                        m_strConnectEndTime = m_strAgentEndTime = m_strCallEndTime;
                        strQuery = "UPDATE TB_LOG SET Connect_End_Time = '" + SqlEscape(m_strConnectEndTime) + "', HookOn_Methode = '" + SqlEscape(m_strHookOnMethode) + "', Call_End_Date = '" + SqlEscape(m_strCallEndDate) + "', Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "', Rec_Name = '" + SqlEscape(m_strRecordFileName) + "', Transfer = '" + SqlEscape(m_strTransfer) + "', CallFlag = '" + SqlEscape(m_strCallFlag) + "', PartnerByeFlag = '" + SqlEscape(m_strPartnerByeFlag) + "' WHERE [Index] = " + m_nIndexDB;
                        m_CMyMdb.UpdateDB(strQuery);

                        Console.WriteLine(strQuery);
                    }
                    else
                    {
                        // After a partner bye, only the HKON message is sent; this handler does
                        // not update the row.
                        m_strCommandTemp = "HKON|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strHookOnMethode + "|" + strHookFlag;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 2);
                    }

                    if (m_bIsCall)
                    {
                        // The finished row's index is saved in m_nOldIndexDB and m_nIndexDB is
                        // bumped by one. DevBell and DevCallTry replace it with GetDBLastIndex
                        // after their next insert.
                        m_nOldIndexDB = m_nIndexDB;
                        m_nIndexDB++; // Init
                        m_bIsCall = false;
                    }
                }
                else
                {
                    m_strCustPhoneNoTemp = m_strCustPhoneNo = "";
                }

                // Recording is stopped through SetRecSE(0, "", 1) for every record method except
                // 2.
                if (m_nIsRecordMethode != 2)
                {
                    axZiphonexusb1.SetRecSE(0, "", 1);
                }

                // Clears the partner-bye flag so the next call starts without it.
                m_bIsPartnerBye = false;

                // OnInitialization resets the variables only when m_strRecordCreate is "F".
                if (m_strRecordCreate.CompareTo("F") == 0)
                {
                    OnInitialization(); // Init Variable
                }
            }   
            else if (e.nHookFlag == 3) // In Talk
            {
                m_bIsTelMode = true; // Tel Mode
                strCallFlag = "T";

                // In talk, a pending "CLNB" command marks the call outbound (m_nIsInBound 2) with
                // flag "U".
                if (m_strCommand.CompareTo("CLNB") == 0)
                {
                    m_nIsInBound = 2;
                    m_strCallFlag = "U";
                }
                else
                {
                    if (m_strCommand.CompareTo("ANPH") == 0)
                    {
                        // An "ANPH" command means the call was answered by command. ANPH is
                        // reported with the stored answer method, and the row's start time is
                        // written again, with the end fields set to the start until hook-on.
                        m_strCommandTemp = "ANPH|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strAnswerMethode + "|" + strCallFlag;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 3);
                        strQuery = "UPDATE TB_LOG SET Answer_Methode = '" + SqlEscape(m_strAnswerMethode) + "', Call_Start_Time = '" + SqlEscape(m_strCallStartTime) + "', Call_End_Date = '" + SqlEscape(m_strCallStartDate) + "', Call_End_Time = '" + SqlEscape(m_strCallStartTime) + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB.ToString();
                        m_CMyMdb.UpdateDB(strQuery);
                    }
                    else if (m_strCommand.CompareTo("PUPH") == 0) // Pickup
                    {
                        Console.WriteLine("pick up");
                        // Pickup CallFlag Init
                        m_strCallFlag = "P";
                    }
                    else
                    {
                        // With no matching command, the handset was used, so the hook-off method
                        // is "M". If m_strBellIN is "N", this counts as a manual answer of a
                        // ringing call: a new start time is taken, ANPH is sent with method "M",
                        // and the row's start and end fields are set to it. Otherwise the call is
                        // marked outbound.
                        m_strHookOffMethode = "M";

                        // Nobody Background Bell
                        if (m_strBellIN.CompareTo("N") == 0)
                        {
                            m_strAnswerMethode = "M";

                            GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);
                            m_strCommandTemp = "ANPH|" + m_strMessageVersion + "|";
                            m_strSendMessage = "|" + m_strAnswerMethode + "|" + strCallFlag;
                            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 3);
                            strQuery = "UPDATE TB_LOG SET Call_Start_Date = '" + SqlEscape(m_strCallStartDate) + "', Answer_Methode = '" + SqlEscape(m_strAnswerMethode) + "', Call_Start_Time = '" + SqlEscape(m_strCallStartTime) + "', Call_End_Date = '" + SqlEscape(m_strCallStartDate) + "', Call_End_Time = '" + SqlEscape(m_strCallStartTime) + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB.ToString();
                            m_CMyMdb.UpdateDB(strQuery);
                        }
                        else
                        {
                            m_nIsInBound = 2;
                        }
                    }
                }

                Console.WriteLine("tel Mode");
            }   
        }

        // The USB phone's events below do what their ZiPhoneX twins do, so they hand on to them.
        private void axZiphonexusb1_DevInput(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevInputEvent e)
        {
            // Each forwarder copies its single event field into the constructor of the matching
            // ZiPhoneX event type.
            axZiPhonex1_DevInput(sender, new AxZiPhonexLib._DZiPhonexEvents_DevInputEvent(e.nInChar));
        }

        private void axZiphonexusb1_DevMicMute(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevMicMuteEvent e)
        {
            axZiPhonex1_DevMute(sender, new AxZiPhonexLib._DZiPhonexEvents_DevMuteEvent(e.nMuteOn));
        }

        private void axZiphonexusb1_DevMissedCall(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevMissedCallEvent e)
        {
            axZiPhonex1_DevMissedCall(sender, new AxZiPhonexLib._DZiPhonexEvents_DevMissedCallEvent(e.szCid));
        }

        private void axZiphonexusb1_DevPartnerBye(object sender, EventArgs e)
        {
            // The partner-bye EventArgs is passed through unchanged.
            axZiPhonex1_DevPartnerBye(sender, e);
        }

        private void axZiphonexusb1_DevPickup(object sender, EventArgs e)
        {
            // Pickup and transfer both go through axZiPhonex1_DevAdditionFunction and are told
            // apart there by function numbers 4 and 2.
            axZiPhonex1_DevAdditionFunction(sender, new AxZiPhonexLib._DZiPhonexEvents_DevAdditionFunctionEvent(4)); // Pick UP
        }

        private void axZiphonexusb1_DevTransfer(object sender, EventArgs e)
        {
            axZiPhonex1_DevAdditionFunction(sender, new AxZiPhonexLib._DZiPhonexEvents_DevAdditionFunctionEvent(2)); // TRANSFER
        }

        private void axZiphonexusb1_DevRecPath(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecPathEvent e)
        {
            axZiPhonex1_DevRecPath(sender, new AxZiPhonexLib._DZiPhonexEvents_DevRecPathEvent(e.szPath));
        }

        private void axZiphonexusb1_DevRecStartEnd(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecStartEndEvent e)
        {
            axZiPhonex1_DevRecStartEnd(sender, new AxZiPhonexLib._DZiPhonexEvents_DevRecStartEndEvent(e.nFlag));
        }

        private void axZiphonexusb1_DevRecStatus(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecStatusEvent e)
        {
            axZiPhonex1_DevRecStatus(sender, new AxZiPhonexLib._DZiPhonexEvents_DevRecStatusEvent(e.nStatus));
        }

        private void axZiphonexusb1_DevRedial(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRedialEvent e)
        {
            axZiPhonex1_DevRedial(sender, new AxZiPhonexLib._DZiPhonexEvents_DevRedialEvent(e.szNumber));
        }

        /// <summary>
        /// As axZiPhonex1_DevRecCodec, but the recording starts on the USB phone.
        /// </summary>
        private void axZiphonexusb1_DevRecCodec(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecCodecEvent e)
        {
            OnLogWriteFile("axZiphonexusb1_DevRecCodec - " + e.nCodec.ToString());
            // Device codec 1 gives "G723.1" and select 1, 2 gives "G711U" and select 2, and 3
            // gives "MSG723.1" and select 3. Any other number leaves m_strRecordCodec unchanged
            // and still selects 3. This is the reverse of the name-to-number mapping done on
            // connect.
            int nZiCodeSelect = 3;
            switch (e.nCodec)
            {
                case 1:
                    m_strRecordCodec = "G723.1";
                    nZiCodeSelect = 1;
                    break;
                case 2:
                    m_strRecordCodec = "G711U";
                    nZiCodeSelect = 2;
                    break;
                case 3:
                    m_strRecordCodec = "MSG723.1";
                    break;
            }

            SetStartLocalRecord(nZiCodeSelect, 2);
        }

        private void axZiphonexusb1_DevSelectCodec(object sender, AxZIPHONEXUSBLib._DZiphonexusbEvents_DevSelectCodecEvent e)
        {
            OnLogWriteFile("axZiphonexusb1_DevSelectCodec - " + e.nCodec.ToString());
        }
    }
}
