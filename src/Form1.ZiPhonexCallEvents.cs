/*
 * Handles the ZiPhonex control's device events (ring, dial tone, caller ID, connection, DND, DTMF,
 * errors, FTP recording status, firmware version and hook changes) by updating shared form fields,
 * writing to the TB_LOG table through m_CMyMdb and reporting to the server through
 * ServerSendMessage. Every server message is built as a command header "CODE|version|" plus a
 * payload starting with "|". A ring or dial-tone event inserts a new TB_LOG row and stores its
 * index in m_nIndexDB. Later caller-ID, connect, FTP-create and hook events update that row.
 * Hook-on back to IPMOD closes the call and advances m_nIndexDB. How dial-tone and hook events
 * classify a call depends on m_strCommand (CLNB, PUPH, ANPH, HKON, TRAN), which is set outside
 * these handlers.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ElraRex
{
    public partial class Form1 : Form
    {
        //ZIPHONE_bell_evnet 인수에 대한 함수
        //BellStatus ( 0 : offHook, 1 : onHook, 7 : ipMod, 99 : Ring Off )
        private void axZiPhonex1_DevBell(object sender, AxZiPhonexLib._DZiPhonexEvents_DevBellEvent e)
        {
            // The raw bell code is logged before the switch, so codes that fall to the empty
            // default branch, such as 7 or 99, still leave a trace.
            OnLogWriteFile("axZiPhonex1_DevBell - " + e.nBell.ToString());
            
            switch (e.nBell)
            {
                case 1: // onHook 발신 의뢰
                    // Marks the call as inbound; DevHook sets 2 for calls it treats as outbound.
                    m_nIsInBound = 1; //1 : Inbound, 2 : Outbound;

                    // "N" records that a ring was seen. DevCallConnected and the hook-off branch
                    // of DevHook test for this value to treat the call as an answered inbound
                    // call.
                    m_strBellIN = "N";
                    m_strCallFlag = "U";

                    // The ring time doubles as the call start time. The insert below also writes
                    // it into the end columns, so the row has end values until DevHook overwrites
                    // them at hook-on.
                    GetWindowTime(ref m_strBellStartDate, ref m_strBellStartTime);
                    m_strCallStartDate = m_strBellStartDate;
                    m_strCallStartTime = m_strBellStartTime;

                    // The server receives "BLIN|version|" with payload "|N" while ringing; the
                    // off-hook branch below sends "|F" under the same command.
                    m_strCommandTemp = "BLIN|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|" + m_strBellIN;

                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 23);
                    // Inserts an inbound row (In_Out 'I') whose start and end date/time are both
                    // the ring time. The agent phone number, IP addresses, recording HTTP/FTP
                    // settings and codec are copied from the current form fields.
                    string strTemp = "insert into [TB_LOG] ([Call_Start_Date], [Call_Start_Time], [Call_End_Date], [Call_End_Time], [Bell_IN], [Agent_Phone], [Phone_IP], [PC_IP], [Rec_Http_Server], [Rec_Http_Port], [Rec_Http_Folder], [Rec_Http_Methode], [Rec_Http_Char], [Phone_VER], [System_Methode], [ZiPhone_Type], [CallFlag], [Rec_FTP_IP_MEM], [Rec_FTP_Port_MEM], [Rec_FTP_ID_MEM], [Rec_FTP_PW_MEM], [Rec_FTP_IP_PC], [Rec_FTP_Port_PC], [Rec_FTP_ID_PC], [Rec_FTP_PW_PC], [Rec_Local_Path], [Rec_Codec], [In_Out]) values ('" + m_strCallStartDate + "','" + m_strCallStartTime + "','" + m_strCallStartDate + "','" + m_strCallStartTime + "','" + m_strBellIN + "','" + m_strMyPhoneNo + "','" + m_strMyPhoneIp + "','" + m_strMyPCIp + "', '" + m_strRecHTTPServer + "', '" + m_strRecHTTPPort + "', '" + m_strRecHTTPFolder + "', '" + m_strRecHTTPStoreMethode + "', '" + m_strRecHTTPCharacterset + "', '" + m_strZiPhoneVersion + "', '" + m_strSystemMethode + "','" + m_strZiPhoneType + "','" + m_strCallFlag + "','" + m_strZiphoneFTPServerAddr + "','" + m_strZiphoneFTPPort + "','" + m_strZiphoneFTPID + "','" + m_strZiphoneFTPPW + "','" + m_strLocalFTPServerAddr + "','" + m_strLocalFTPPort + "','" + m_strLocalFTPID + "','" + m_strLocalFTPPW + "','" + m_strRecordLocalPath + "','" + m_strRecordCodec + "', 'I')";
                    m_CMyMdb.InsertDB(strTemp);
                    // The new row's index is read right after the insert. The caller-ID, connect
                    // and hook handlers then update that row through m_nIndexDB.
                    m_nIndexDB = GetDBLastIndex();

                    break;
                // On off-hook, the ring end time is stored and the bell state goes to the server
                // as "F".
                case 0: // off Hook 응답
                    GetWindowTime(ref m_strBellEndDate, ref m_strBellEndTime);

                    m_strCommandTemp = "BLIN|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|F";

                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 23);
                    // This update targets the last row in the table, as returned by
                    // GetDBLastIndex, instead of m_nIndexDB; it sets the end time and Bell_IN to
                    // 'F'.
                    Int64 nTemp = GetDBLastIndex();
                    string strBellEndDB = "UPDATE TB_LOG SET Call_End_Date = '" + m_strBellEndDate + "', Call_End_Time = '" + m_strBellEndTime + "', Bell_IN = 'F' WHERE [Index] = " + nTemp.ToString();
                    m_CMyMdb.UpdateDB(strBellEndDB);

                    break;
                default:
                    break;
            }
        }

        //ZIPHONE_ConnectdEvent 인수에 대한 함수
        private void axZiPhonex1_DevCallConnected(object sender, EventArgs e)
        {
            // Marks telephone mode; DevHook resets this to false when the line returns to IPMOD.
            m_bIsTelMode = true;
            OnLogWriteFile("axZiPhonex1_DevCallConnected");
            
            Console.WriteLine("axZiPhonex1_DevCallConnected");
            
            // "S" is kept in m_strIsCallConnected to note that the connection happened.
            m_strIsCallConnected = "S";
            string strTimeTemp = "";
            String strConnectDate = "";

            // Only the connect time is kept in a field; the date is read into a local.
            GetWindowTime(ref strConnectDate, ref m_strConnectStartTime);

            // After a ring, every timing field is set to the ring start time, and Call_Start_Time
            // is added to the update. On other paths strTimeTemp stays empty, so only the date and
            // connect times change, and m_strConnectEndTime keeps whatever value it last had.
            if (m_strBellIN.CompareTo("N") == 0)
            {
                m_strAgentStartTime = m_strConnectStartTime = m_strConnectEndTime = m_strCustStartTime = m_strCallStartTime;
                strTimeTemp = "Call_Start_Time = '" + m_strAgentStartTime + "', ";
            }

            String strTemp;
            // Updates the current call row chosen by m_nIndexDB, which the ring or dial-tone
            // insert set.
            strTemp = "UPDATE TB_LOG SET " + strTimeTemp
                + "Call_Start_Date = '" + m_strCallStartDate + "', "
                + "Connect_Start_Time = '" + m_strConnectStartTime + "', "
                + "Connect_End_Time = '" + m_strConnectEndTime + "' "
                + "WHERE [Index] = " + m_nIndexDB;
            m_CMyMdb.UpdateDB(strTemp);
            // DevHook performs its end-of-call work at hook-on only while m_bIsCall is true.
            m_bIsCall = true;


            // The server gets "CACT|version|" with an empty payload to signal the connection.
            m_strCommandTemp = "CACT|" + m_strMessageVersion + "|";
            m_strSendMessage = "";

            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 31);
        }

        //ZIPHONE_DIALTONE_EVENT 인수에 대한 함수
        private void axZiPhonex1_DevCallTry(object sender, EventArgs e)
        {
            OnLogWriteFile("axZiPhonex1_DevCallTry");

            Console.WriteLine("axZiPhonex1_DevCallTry");
            m_bIsTelMode = true;
            // strChannel is the last field of the CLNB payload; with m_bIsTelMode set just above,
            // it comes out as "T".
            string strChannel = "";
            if (m_bIsTelMode)
            {
                strChannel = "T";
            }
            else
            {
                strChannel = "P";
            }

            // A pickup only sets flag "P" and inserts no row; m_bIsCall is still set at the end of
            // the method.
            if (m_strCommand.CompareTo("PUPH") == 0) // pick up
            {
                m_strCallFlag = "P";
            }
            else // pick up 이 아니면
            {
                // When the flag is already "P", this dial tone comes back from a pickup. The
                // method returns at once, with no row inserted, no CLNB sent and m_bIsCall left
                // unchanged.
                if ( m_strCallFlag.CompareTo("P") == 0 ) // pickup 에서 돌아 올때
                    return;
                else // 아웃바운드 거나 인바운드 이면.
                {
                    // The hook-off method is set to "M" unless the current command is CLNB; for
                    // CLNB it keeps the value set elsewhere.
                    if (m_strCommand.CompareTo("CLNB") != 0) // 아웃바운드가 아니면
                    {
                        m_strHookOffMethode = "M"; // 아웃바운드 거나 인바운드 이면
                    }

                    m_strCallFlag = "U";

                    // A fresh start time is taken for the outgoing call, and the connect start
                    // time is set equal to it.
                    GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);
                    m_strConnectStartTime = m_strCallStartTime;

                    string strTemp;
                    // Inserts an outbound row (In_Out 'O') with start and end both at the dial
                    // time. The customer number and recording file name pass through SqlEscape
                    // before they are embedded; the other values are embedded as they are.
                    strTemp = "insert into [TB_LOG] ([Call_Start_Date], [Call_Start_Time], " //0
                    + "[Call_End_Date], [Call_End_Time], [Phone_VER], [Phone_IP], [PC_IP], " //5
                    + "[System_Methode], [HookOff_Methode], [Cust_Phone], [Agent_Phone], "  //9
                    + "[Rec_Codec], [Rec_Name], [Rec_Http_Server], [Rec_Http_Port], " //13
                    + "[Rec_Http_Folder], [Rec_Http_Methode], [Rec_Http_Char], "  //16
                    + "[ZiPhone_Type], [CallFlag], [Rec_FTP_IP_MEM], [Rec_FTP_Port_MEM], " //20
                    + "[Rec_FTP_ID_MEM], [Rec_FTP_PW_MEM], [Rec_FTP_IP_PC], [Rec_FTP_Port_PC], " //24
                    + "[Rec_FTP_ID_PC], [Rec_FTP_PW_PC], [Rec_Local_Path], [In_Out]) values ('" //28
                    + m_strCallStartDate + "'," //29
                    + "'" + m_strCallStartTime + "', '" //31
                    + m_strCallStartDate + "'," //32
                    + "'" + m_strCallStartTime + "', '" //34
                    + m_strZiPhoneVersion + "', '" //36
                    + m_strMyPhoneIp + "', " + "'" + m_strMyPCIp + "', '" + m_strSystemMethode + "', '" + m_strHookOffMethode + "', '" + SqlEscape(m_strCustPhoneNo) + "', '" + m_strMyPhoneNo + "', '" + m_strRecordCodec + "', '" + SqlEscape(m_strRecordFileName) + "', '" + m_strRecHTTPServer + "', '" + m_strRecHTTPPort + "', '" + m_strRecHTTPFolder + "', '" + m_strRecHTTPStoreMethode + "', '" + m_strRecHTTPCharacterset + "', '" + m_strZiPhoneType + "','" + m_strCallFlag + "','" + m_strZiphoneFTPServerAddr + "','" + m_strZiphoneFTPPort + "','" + m_strZiphoneFTPID + "','" + m_strZiphoneFTPPW + "','" + m_strLocalFTPServerAddr + "','" + m_strLocalFTPPort + "','" + m_strLocalFTPID + "','" + m_strLocalFTPPW + "','" + m_strRecordLocalPath + "','O')";

                    m_CMyMdb.InsertDB(strTemp);
                    // As in the ring path, m_nIndexDB is taken from the newest row, so later
                    // events update this call.
                    m_nIndexDB = GetDBLastIndex();

                    m_strCommandTemp = "CLNB|" + m_strMessageVersion + "|";
                    // The payload is "|method|customer number|channel", for example "|M|1234|T".
                    m_strSendMessage = "|" + m_strHookOffMethode + "|" + m_strCustPhoneNo + "|" + strChannel;
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 1);
                }
            }
            m_bIsCall = true;
            Console.WriteLine("axZiPhonex1_DevCallTry");
        }

        //ZIPHONE_CIDDATA_EVENT 인수에 대한 함수
        private void axZiPhonex1_DevCidData(object sender, AxZiPhonexLib._DZiPhonexEvents_DevCidDataEvent e)
        {

            OnLogWriteFile("axZiPhonex1_DevCidData - " + e.szPhoneNum.ToString());
            
            // The caller number becomes both the CID and the customer number. DevHook later writes
            // the customer number into Cust_Phone again.
            m_strCustPhoneNo = m_strCID = e.szPhoneNum.ToString();

            m_strCommandTemp = "CIIF|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + m_strCID;

            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 24);

            String strTemp;
            // Updates the row chosen by m_nIndexDB. For an inbound call, that is the row the ring
            // inserted.
            strTemp = "UPDATE TB_LOG SET CID = '" + SqlEscape(m_strCID) + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB;
            m_CMyMdb.UpdateDB(strTemp);
            
        }

        //ZIPHONE_ConnectEvent 인수에 대한 함수
        private void axZiPhonex1_DevConnect(object sender, AxZiPhonexLib._DZiPhonexEvents_DevConnectEvent e)
        {
            OnLogWriteFile("axZiPhonex1_DevConnect - " + e.nCon.ToString());
            
            // nCon 1 and 2 are both handled as a connection and 3 as a disconnection; any other
            // value is only logged.
            if (e.nCon == 1 || e.nCon == 2) //연결이 되었습니다.
            {
                // The PC's own IP is passed to the device with SetRecIP.
                axZiPhonex1.SetRecIP(m_strMyPCIp, 0);
                
                short tmpSel = 1;

                // The codec name maps to a selector: "G723.1" to 1, "G711U" to 2, "MSG723.1" to 3,
                // and any other name (for example "G729") also to 3. Every branch assigns a value,
                // so the initial 1 is always overwritten.
                if ( m_strRecordCodec.CompareTo("G723.1") == 0 )
                {
                    tmpSel = 1;
                }
                else if (m_strRecordCodec.CompareTo("G711U") == 0)
                {
                    tmpSel = 2;
                }
                else if (m_strRecordCodec.CompareTo("MSG723.1") == 0)
                {
                    tmpSel = 3;
                }
                else
                {
                    tmpSel = 3;
                }

                axZiPhonex1.SetSelectCodec(tmpSel);
                axZiPhonex1.IsDNDmode();

                // Turns the on/off status display on; the disconnect branch turns it off.
                SetZiPhoneOnOffBMP(true); //상태를 표시하는 쓰로드를 켜는 차수이다.

                m_bIsFirstConnect = true;

                // The extension the device reports becomes the agent's phone number. That number
                // goes into later TB_LOG inserts and ZSET payloads.
                m_strMyPhoneNo = m_strEndPoint = e.szExt;

                // Of the three device controls on the form, only the ZiPhonex one is left visible.
                axZiPhonex1.Visible = true;
                axIrLinkMedia1.Visible = false;
                axZiphonexusb1.Visible = false;
                Console.WriteLine("axZiPhonex1_DevConnect" + e.nCon.ToString());
            }
            else if (e.nCon == 3) // 연결이 끊어 졌ㅅ브니다.
            {

                SetZiPhoneOnOffBMP(false);

                m_strCommandTemp = "ZSET|" + m_strMessageVersion + "|";
                // The ZSET payload uses code 102 here and 101 in DevfwVerCheck. Its other fields
                // are the PC IP, device version, phone IP and phone number, followed by a field
                // taken from Environment.SystemDirectory through GetStringFromString(…, 0, 1).
                m_strSendMessage = "|102|" + m_strMyPCIp + "|" + m_strZiPhoneVersion + "|" + m_strMyPhoneIp + "|" + m_strMyPhoneNo + "|" + GetStringFromString(Environment.SystemDirectory,0,1);

                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0); //Agent's ziphone error 

                // After reporting to the server, error 907 is raised with an empty status.
                OnErrorSend(907, ""); //device_connect event 
            }
        }

        //DND 를 켜거나 끌 때 이벤트처리
        private void axZiPhonex1_DevDND(object sender, AxZiPhonexLib._DZiPhonexEvents_DevDNDEvent e)
        {
            OnLogWriteFile("axZiPhonex1_DevDND - " + e.dnd.ToString());
            Console.WriteLine("axZiPhonex1_DevDND - " + e.dnd.ToString());
            // The first DND event after start is consumed here and never reported to the server.
            // If it shows 1, SetDND is called. The flag then stays true, so every later event
            // takes the reporting path.
            if ( !m_bIsCheckDNDFirst )
            {
                m_bIsCheckDNDFirst = true;
                if ( e.dnd == 1 )
                {
                    axZiPhonex1.SetDND();
                }
                return;
            }
            
            string strTemp = "F";

            // A value of 1 maps to m_bIsDND true and payload "N"; any other value maps to false
            // and "F".
            if (e.dnd == 1)
            {
                m_bIsDND = true;
                strTemp = "N";
            }
            else
            {
                m_bIsDND = false;
                strTemp = "F";
            }

            //dnd상태에 따라 server쪽에 알려 준다.
            m_strCommandTemp = "SDND|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + strTemp;

            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 13); // DND를 보낸다.
                    
        }

        //ZIPHONE_DTMR_EVET 에 대한 이벤트처리
        private void axZiPhonex1_DevDTMFReceiver(object sender, AxZiPhonexLib._DZiPhonexEvents_DevDTMFReceiverEvent e)
        {
            OnLogWriteFile("axZiPhonex1_DevDTMFReceiver - " + e.num.ToString());

            // e.num is cast to a char, so it carries a character code; for example, 49 becomes
            // "1".
            m_strDTMF = ((char)e.num).ToString();
            // Digits accumulate in m_strDTMFGroup across events; this handler never clears it.
            m_strDTMFGroup += m_strDTMF;
            m_strCommandTemp = "DTMF|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + m_strDTMF;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 18);
            Console.WriteLine(e.num.ToString());
        }

        //ZIPHONE_ERROR_EVENT 에 대한 이벤트처리
        private void axZiPhonex1_DevErrorCode(object sender, AxZiPhonexLib._DZiPhonexEvents_DevErrorCodeEvent e)
        {
            OnLogWriteFile("DevErrorCode - " + e.code.ToString());

            int chk = 0;
            // Device codes 1–3 map to 901–903 and 4–9 map to 927–932; any other code, including 0,
            // maps to 900. For example, code 5 is sent as 928, with e.status passed through.
            switch(e.code)
            {
                case 1:
                    chk = 901;
                    break;
                case 2:
                    chk = 902;
                    break;
                case 3:
                    chk = 903;
                    break;
                case 4:
                    chk = 927;
                    break;
                case 5:
                    chk = 928;
                    break;
                case 6:
                    chk = 929;
                    break;
                case 7:
                    chk = 930;
                    break;
                case 8:
                    chk = 931;
                    break;
                case 9:
                    chk = 932;
                    break;
                default:
                    chk = 900;
                    break;
            }
            OnErrorSend(chk, e.status);
        }

        //ZIPHONE_FTP_FILEINFO_EVENT 에 대한 이벤트처리
        private void axZiPhonex1_DevFTPInfo(object sender, AxZiPhonexLib._DZiPhonexEvents_DevFTPInfoEvent e)
        {
            OnLogWriteFile("axZiPhonex1_DevFTPInfo - " + e.chk.ToString() + ", " + e.filename.ToString() + ", " + e.ip.ToString());
            
            Console.WriteLine("axZiPhonex1_DevFTPInfo");

            // isLocal becomes "TRUE" only for chk 1 and is stored in Rec_Ziphone_IsLocal.
            string isLocal = "FALSE";

            // Nothing happens when the record method is 1; DevfwVerCheck turns the device's FTP
            // use off for that method.
            if (m_nIsRecordMethode != 1)
            {
                // The upload status stays "F" unless chk is 0. Unlisted chk values keep "F" and
                // leave the previous send result unchanged.
                m_strZiphoneFileUploadStatus = "F";

                // chk 0–5 maps to send results 510–515; chk 6 is the recording-file creation
                // event.
                switch (e.chk) //0 : Record End, 1 : Com, 2 : Io, 3 : Path, 4 : User, 5 : Passwd, 6 : Create
                {
                    case 0:
                        m_strZiphoneFileUploadStatus = "S";
                        m_strZiphoneRecordSendResult = "510";
                        isLocal = "FALSE";
                        break;
                    case 1:
                        m_strZiphoneRecordSendResult = "511";
                        isLocal = "TRUE";
                        break;
                    case 2:
                        m_strZiphoneRecordSendResult = "512";
                        isLocal = "FALSE";
                        break;
                    case 3:
                        m_strZiphoneRecordSendResult = "513";
                        isLocal = "FALSE";
                        break;
                    case 4:
                        m_strZiphoneRecordSendResult = "514";
                        isLocal = "FALSE";
                        break;
                    case 5:
                        m_strZiphoneRecordSendResult = "515";
                        isLocal = "FALSE";
                        break;
                    case 6:
                        // The recording start time is taken when the file is created.
                        GetWindowTime(ref m_strZiphoneRecStartDate, ref m_strZiphoneRecStartTime);
                        // An FTP directory is created only when a folder is configured.
                        if(m_strZiphoneFTPFolder.Length != 0)
                            axZiPhonex1.MakeFtpDir(m_strZiphoneFTPFolder);

                        // A file name that is already set is pushed to the device; otherwise the
                        // name the device reports is adopted.
                        if (m_strZiphoneRecordFileName.Length != 0)
                        {
                            axZiPhonex1.SetFtpFileName(m_strZiphoneRecordFileName);
                        }
                        else
                        {
                            m_strZiphoneRecordFileName = e.filename;
                        }

                        m_strZiphoneRecordSendResult = "516";
                        m_strZiphoneRecordCreate = "S";
                        
                        string strZiphoneCreateDB;
                        // Writes the creation details into the current call row by m_nIndexDB,
                        // with start code '210'.
                        strZiphoneCreateDB = "UPDATE TB_LOG SET Rec_Ziphone_Send_Result = '" + m_strZiphoneRecordSendResult + "', Rec_Ziphone_Create = '" + m_strZiphoneRecordCreate + "', Rec_Ziphone_Local_Path = '" + m_strRecordLocalPath + "', Rec_Ziphone_Name = '" + SqlEscape(m_strZiphoneRecordFileName) + "', Rec_Ziphone_Start_Date = '" + m_strZiphoneRecStartDate + "', Rec_Ziphone_Start_Time = '" + m_strZiphoneRecStartTime + "', Rec_Ziphone_IsLocal = '" + isLocal + "', Rec_FTP_Folder_MEM = '" + m_strZiphoneFTPFolder + "', Rec_Ziphone_Start = '210' WHERE [Index] = " + m_nIndexDB;
                        m_CMyMdb.UpdateDB(strZiphoneCreateDB);
                        m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
                        // RESE with "S|210" marks the recording start; DevHook sends "E|211" for
                        // the end.
                        m_strSendMessage = "|" + m_strZiphoneRecordFileName + "|S|210|M|" + m_strRecordLocalPath;

                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 20); //E2.1.6. RESE
                        break;
                    default:
                        break;
                }
                // Every chk other than 6 is treated as an upload result, including values the
                // switch does not list.
                if (e.chk != 6)
                {
                    // A pending rename applies only when its name equals the uploaded file name.
                    // On a match, the row keyed by the old name is renamed, and
                    // m_strZiphoneRecordFileName takes the new name. CRFN reports the outcome with
                    // "S" or "F" in either case.
                    if (m_strZiphoneChangeRecordFileName.Length != 0)
                    {
                        
                        string strRecordChange = "F";
                        if (m_strZiphoneChangeRecordFileName == e.filename)
                        {
                            strRecordChange = "S";
                            string strChangeDB = "UPDATE TB_LOG SET Rec_Ziphone_Name = '" + SqlEscape(m_strZiphoneChangeRecordFileName) + "' WHERE Rec_Ziphone_Name = '" + SqlEscape(m_strZiphoneRecordFileName) + "'";
                            m_CMyMdb.UpdateDB(strChangeDB);
                        }

                        m_strCommandTemp = "CRFN|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strZiphoneRecordFileName + "|" + m_strZiphoneChangeRecordFileName + "|" + strRecordChange + "|" + "M";

                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 14); // Rename을 보낸다.

                        if (strRecordChange.CompareTo("S") == 0)
                        {
                            m_strZiphoneRecordFileName = m_strZiphoneChangeRecordFileName;
                        }
                    }

                    // The upload date and time are taken now; the recording end date and time come
                    // from fields set elsewhere.
                    GetWindowTime(ref m_strZiphoneFileUploadDate, ref m_strZiphoneFileUploadTime);
                    string strTemp;
                    // The row is found by recording name rather than m_nIndexDB, which DevHook
                    // advances at call end. After a successful rename, the row already carries
                    // e.filename, so the match still succeeds.
                    strTemp = "UPDATE TB_LOG SET Rec_Ziphone_Send_Result = '" + m_strZiphoneRecordSendResult
                       + "', Rec_Ziphone_Create = '" + m_strZiphoneRecordCreate
                       + "', Rec_Ziphone_End_Date = '" + m_strZiphoneRecEndDate + "', Rec_Ziphone_End_Time = '" + m_strZiphoneRecEndTime
                       + "', Rec_Ziphone_IsLocal = '" + isLocal
                       + "', Rec_File_Ziphone_Upload_Date = '" + m_strZiphoneFileUploadDate
                       + "', Rec_File_Ziphone_Upload_Time = '" + m_strZiphoneFileUploadTime
                       + "' WHERE Rec_Ziphone_Name = '" + SqlEscape(e.filename) + "'";
                    m_CMyMdb.UpdateDB(strTemp);

                    m_strCommandTemp = "SSRF|" + m_strMessageVersion + "|";
                    // SSRF reports the file name, the 51x result code and "M".
                    m_strSendMessage = "|" + e.filename + "|" + m_strZiphoneRecordSendResult + "|M";
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 20);
                }
            }
        }

        //ZIPHONE_DEVICE_VERSION_EVENT 에 대한 이벤트처리
        private void axZiPhonex1_DevfwVerCheck(object sender, AxZiPhonexLib._DZiPhonexEvents_DevfwVerCheckEvent e)
        {
            OnLogWriteFile("DevfwVerCheck - " + e.ver.ToString());
            
            Console.WriteLine("axZiPhonex1_DevfwVerCheck - " + e.ver);

            // The firmware version is stored for the ZSET message and for the Phone_VER column of
            // later inserts.
            m_strZiPhoneVersion = e.ver;

            m_strCommandTemp = "ZSET|" + m_strMessageVersion + "|";
            m_strSendMessage = "|101|" + m_strMyPCIp + "|" + m_strZiPhoneVersion + "|" + m_strMyPhoneIp + "|" + m_strMyPhoneNo + "|" + GetStringFromString(Environment.SystemDirectory,0,1);

            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0); //Agent's ziphone check
            // Clearing m_strCommand means that, until it is set again, dial-tone and hook events
            // fall into their branches for no command.
            m_strCommand = "";

            // Record method 1 disables device FTP. Any other method sets the FTP server address
            // and credentials first, then enables FTP.
            if (m_nIsRecordMethode == 1)
            {
                axZiPhonex1.SetFtpUse(0);
            }
            else
            {
                axZiPhonex1.SetFtpFirstServerInfo(m_strZiphoneFTPServerAddr, m_strZiphoneFTPID, m_strZiphoneFTPPW);
                axZiPhonex1.SetFtpUse(1);
            }

            WriteSettings();
        }

        //ZIPHONE_HOOK_EVENT 에 대한 이벤트처리
        private void axZiPhonex1_DevHook(object sender, AxZiPhonexLib._DZiPhonexEvents_DevHookEvent e)
        {
            OnLogWriteFile("axZiPhonex1_DevHook - " + e.hookFlag.ToString());

            Console.WriteLine("axZiPhonex1_DevHook");

            //HookOff ( 4 : Agent, 1 : IPMOD, 3 : Phone, 0 : 해당없음 )
            if (e.hookFlag == 1)
            {
                m_bIsTelMode = false;
                String strChannel = "P";
                m_bIsTransfer = false; //IPMOD로 돌아오면 Transfer Event 끝남.
                // End-of-call work runs only if DevCallConnected or DevCallTry marked a call;
                // otherwise the customer numbers are just cleared.
                if (m_bIsCall)
                {
                    // The recording-end RESE and Rec_Ziphone_End '211' are written only when
                    // device FTP is in use, that is, when the record method is not 1.
                    if (m_nIsRecordMethode != 1) //외부파일 경로 FTP기능을 사용할 때만 종료_ 이벤트 발생
                    {
                        m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strZiphoneRecordFileName + "|E|211|M|" + m_strRecordLocalPath;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 2);

                        string strRecordComplete = "UPDATE TB_LOG SET Rec_Ziphone_End = '211' WHERE [Index] = " + m_nIndexDB;
                        m_CMyMdb.UpdateDB(strRecordComplete);
                    }

                    // If the partner has not already hung up, the end time is taken and the row is
                    // closed with PartnerByeFlag "1". If the partner has, only the HKON message is
                    // sent.
                    if (!m_bIsPartnerBye)
                    {
                        GetWindowTime(ref m_strCallEndDate, ref m_strCallEndTime);

                        
                        m_strPartnerByeFlag = "1";

                        // An HKON command keeps a pickup flag "P" and otherwise sets "U". TRAN
                        // becomes HKON with flag "T". Any other command records a manual hook-on
                        // method "M".
                        if (m_strCommand.CompareTo("HKON") == 0)
                        {
                            if (m_strCallFlag != "P")
                                m_strCallFlag = "U";
                        }
                        else if (m_strCommand.CompareTo("TRAN") == 0)
                        {
                            m_strCommand = "HKON";
                            m_strCallFlag = "T";

                        }
                        else
                        {
                            m_strHookOnMethode = "M";
                        }

                        m_strCommandTemp = "HKON|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strHookOnMethode + "|" + strChannel;

                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 2);

                        // The connect and agent end times are set to the call end time.
                        m_strConnectEndTime = m_strAgentEndTime = m_strCallEndTime;

                        String sTemp;
                        sTemp = "UPDATE TB_LOG SET Connect_End_Time = '" + m_strConnectEndTime + "', " + "HookOn_Methode = '" + m_strHookOnMethode
                        + "', " + "Call_End_Date = '" + m_strCallEndDate + "', " + "Call_End_Time = '" + m_strCallEndTime
                        + "', " + "Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "', " + "Rec_Name = '" + SqlEscape(m_strRecordFileName)
                        + "', " + "Transfer = '" + m_strTransfer + "', " + "CallFlag = '" + m_strCallFlag  + "', " + "PartnerByeFlag = '" + m_strPartnerByeFlag
                        + "' WHERE [Index] = " + m_nIndexDB;
                        m_CMyMdb.UpdateDB(sTemp);
                        Console.WriteLine(sTemp);
                    }
                    else
                    {
                        m_strCommandTemp = "HKON|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strHookOnMethode + "|" + strChannel;

                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 2);
                    }

                    // The finished row's index is kept in m_nOldIndexDB and m_nIndexDB moves one
                    // past it; for example, 41 becomes 42. The next ring or dial-tone insert
                    // resets m_nIndexDB from GetDBLastIndex.
                    if (m_bIsCall)
                    {
                        m_nOldIndexDB = m_nIndexDB;
                        m_nIndexDB++;
                        m_bIsCall = false; // 녹취 파일 생성하므로 false;
                    }
                }
                else
                {
                    m_strCustPhoneNoTemp = m_strCustPhoneNo = "";
                }

                // Recording is stopped with SetRecSE(0) for every record method except 2.
                if (m_nIsRecordMethode != 2) //녹취 기능을 사용하지 않는 설정일 때만 Rec를 중지
                {
                    axZiPhonex1.SetRecSE(0);
                }

                // The partner-bye flag is reset so the next call starts from "not hung up".
                m_bIsPartnerBye = false;

                // When m_strRecordCreate is "F", OnInitialization runs and the handler returns.
                if (m_strRecordCreate.CompareTo("F") == 0)
                {
                    OnInitialization();
                    return;
                }
            }//IPMOD Leg EndEvent
            else if (e.hookFlag == 3)
            {
                m_bIsTelMode = true;

                String strChannel = "T";

                // A click-to-dial (CLNB) marks the call outbound with flag "U"; the row was
                // already inserted in DevCallTry.
                if (m_strCommand.CompareTo("CLNB") == 0)
                {
                    m_nIsInBound = 2; // 1 : In_Bound, 2: Out_Bound

                    m_strCallFlag = "U";
                }
                else if (m_strCommand.CompareTo("ANPH") == 0) // 셋트로 전화 받을 때
                {
                    // Answering with the set stamps a new start time. ANPH goes out with channel
                    // "T", and the current row gets that time as both its start and end.
                    GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);

                    m_strCommandTemp = "ANPH|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|" + m_strAnswerMethode + "|T";

                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 3);

                    string strInbound;
                    strInbound = "UPDATE TB_LOG SET Answer_Methode = '" + m_strAnswerMethode + "', Call_Start_Time = '" + m_strCallStartTime + "', Call_End_Date = '" + m_strCallStartDate + "', Call_End_Time = '" + m_strCallStartTime + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB;
                    m_CMyMdb.UpdateDB(strInbound);
                }
                else if(m_strCommand.CompareTo("PUPH") == 0)
                {
                    Console.WriteLine("pick up");
                    m_strCallFlag = "P";
             

                }
                else // com Dialer 에서 전화 걸었을 때
                {
                    // With no recognised command, the hook-off counts as manual. If a ring was
                    // seen, it is reported as a manual answer (ANPH "M"); otherwise the call is
                    // marked outbound.
                    m_strHookOffMethode = "M";

                    if (m_strBellIN.CompareTo("N") == 0)
                    {
                        m_strAnswerMethode = "M";
                        GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);

                        m_strCommandTemp = "ANPH|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strAnswerMethode + "|" + strChannel;

                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 3);

                        string strInbound;
                        strInbound = "UPDATE TB_LOG SET Call_Start_Date = '" + m_strCallStartDate + "', Answer_Methode = '" + m_strAnswerMethode + "', Call_Start_Time = '" + m_strCallStartTime + "', Call_End_Date = '" + m_strCallStartDate + "', Call_End_Time = '" + m_strCallStartTime + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB;
                        m_CMyMdb.UpdateDB(strInbound);
                    }
                    else
                    {
                        m_nIsInBound = 2;
                    }
                }
                Console.WriteLine("tel Mode");
            }//IPMOD HOOK
        }
    }
}
