using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;

using ADOX;

using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.IO;

using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using System.ServiceProcess;

//***************************
// 간편통합용 모듈 - ElraRex GC - 2005.09.11
//***************************
namespace ElraRex
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        public void OnErrorLog(int nErrorCode, string strErrorMessage)
        {
            try
            {
                string[] strErrorMessageArray = new string[]{
                    "",
                    "Port Error",
                    "Other IP Access : ",
                    "Record Error",
                    "Command Error",
                    "Data is not available - ",
                    "Connect Error - CRM",
                    "Connect Error - ZiphoneX",
                    "Socket Create Error - ",
                    "ServerSocket Error - ",
                    "MDB Error - ",
                    "Failed Access Http Server - ",
                    "Connect Error - Ziphone2",
                    "Message Error - Over Pipe",
                    "Message Error - Under Pipe",
                    "Memo Error - Over Length : ",
                    "",
                    "WAS Insert Fail",
                    "WAS Update Fail",
                    "Failed Call Mode - ",
                    "Failed PC Mode - ",
                    "",
                    "Be Not Recording",
                    "Empty Call Number",
                    "Record File Upload Failed",
                    "",
                    "Login WAS Error - ",
                    "IP format is not - ",
                    "socket-related error occurred(SocketCreate) - ",
                    "socket-related error occurred(GetZixIP) - ",
                    "socket-related error occurred(GetZixNum) - ",
                    "socket-related error occurred(checkZixConnectOcx) - ",
                    "Disconnect Ziphone and OCX - "
                };

                m_strErrorCode = nErrorCode.ToString();
                m_strErrorMessage = strErrorMessageArray[nErrorCode - 900] + strErrorMessage;

                OnLogWriteFile("Error - Code : " + m_strErrorCode + " MSG : " + m_strErrorMessage);
            }
            catch (System.Exception ex)
            {
                OnLogWriteFile("OnErrorLog Exception : " + ex.Message);
            }
        }

        private void axZiPhonePlayer1_PlaySoundStop(object sender, AxZIPHONEPLAYERLib._DZiPhonePlayerEvents_PlaySoundStopEvent e)
        {
            OnLogWriteFile("PlaySoundStop");

            if (e.bNextFile == 0)
            {
                axZiPhonePlayer1.SetZiPhoneExit();
            }

            m_strCommandTemp = "PSSP|" + m_strMessageVersion + "|";
            m_strSendMessage = "";
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 21);
        }

        // On/Off 버튼에 대한 image 변경 처리
        public void SetCRMOnOffBMP(bool bIsOn)
        {
            if (bIsOn)
            {
                crmconnect.Image = Properties.Resources.crm_on;
                m_bIsCRMConnect = true;
            }
            else
            {
                crmconnect.Image = Properties.Resources.crm_off;
                m_bIsCRMConnect = false;

                OnErrorLog(906, "");
                try
                {
                    if (OnLogOut())
                    {
                        SetZiPhoneOnOffBMP(false);
                    }
                }
                catch (System.Exception ex)
                {
                    OnLogWriteFile("SetOnOffBMP Exception - " + ex.Message);
                }

            }
        }

        public void SetZiPhoneOnOffBMP(bool bIsOn)
        {
            if (bIsOn)
            {
                zigateconnect.Image = Properties.Resources.ziphone_on;
            }
            else
            {
                zigateconnect.Image = Properties.Resources.ziphone_off;
            }
        }

        private void OnLogOutDataClear()
        {
            m_strMyPhoneNo = "";
            m_strMyPhoneIp = "";
            m_strMyPCIp = "";
            m_strReceiveMessage = "";
            m_strSendMessage = "";
            m_strCommand = "";
            m_strCommandTemp = "";

            m_nPhoneDevice = 1;
        }

        public void OnLogWriteFile(string strMessage)
        {
            DateTime tTime = DateTime.Now;                                                              // DateTime를 사용해 현재 시간 가져오기

            string strMonth = tTime.ToString("yyyyMM");                                                 // 년월일 분리해서 Directory 생성
            string strDay = tTime.ToString("yyyyMMdd");

            string strTime = String.Format("{0:00}:{1:00}:{2:00}:{3:000}", tTime.Hour, tTime.Minute, tTime.Second, tTime.Millisecond); // 현재시간 시,분,초,밀리초

            try
            {
                System.IO.Directory.CreateDirectory(GetStringFromString(Environment.SystemDirectory, 0, 3) + "IRLink\\Log\\" + strMonth); // 시스템 드라이브 + IRLink\\Log\\ + 연월 폴더 생성

                System.IO.StreamWriter LogFile = new System.IO.StreamWriter(GetStringFromString(Environment.SystemDirectory, 0, 3) + "IRLink\\Log\\" + strMonth +
                    "\\ElraRex_" + strDay + ".log", true);              // LogFile 생성 Stream
                                                                                                        // ElraRex_년월일.log 파일명이 생성됨.
                LogFile.WriteLine("[" + strTime + "]  " + strMessage);                                  // LogFile에 한줄 작성, [시:분:초:밀리초]  메시지 형식으로 들어감.
                LogFile.Close();                                                                        // Stream 종료
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);                                                     // Exception 메시지 출력 '해당 Log를 쓰는데 Exception인 경우'
            }
        }

        public bool EncryptFile(string strKey, string ReadFilename, string WriteFilename, bool bIsAscii, bool bFileChange)
        {
            bool bRet = false;
            FileStream ReadStream = null;
            FileStream WriteStream = null;

            try
            {
                // 파일 Stream 열기
                ReadStream = new FileStream(
                    ReadFilename, FileMode.Open, FileAccess.Read, FileShare.None);
                WriteStream = new FileStream(
                    WriteFilename, FileMode.Create, FileAccess.Write);

                // DES 암호화 서비스 생성
                DESCryptoServiceProvider DesServiceProvider = new DESCryptoServiceProvider();

                // 키 설정
                if (bIsAscii)
                {
                    DesServiceProvider.Key = Encoding.ASCII.GetBytes(strKey);
                    DesServiceProvider.IV = Encoding.ASCII.GetBytes(strKey);
                }
                else
                {
                    DesServiceProvider.Key = Encoding.UTF8.GetBytes(strKey);
                    DesServiceProvider.IV = Encoding.UTF8.GetBytes(strKey);
                }

                ICryptoTransform ctEncryptor = DesServiceProvider.CreateEncryptor();
                // 암호화 서비스 공급자에 비밀키 인스턴스 만들기
                CryptoStream CryptStream = new CryptoStream(WriteStream, ctEncryptor, CryptoStreamMode.Write);
                // 메모리 만들기
                byte[] inputBuffer = new byte[ReadStream.Length];

                ReadStream.Read(inputBuffer, 0, inputBuffer.Length); //파일을 메모리로 읽습니다.
                CryptStream.Write(inputBuffer, 0, inputBuffer.Length); //버퍼 내용을 파일로 씁니다.

                // 임시 버퍼의 변수 처리
                WriteStream.Flush();

                // 물리적 파일처리
                CryptStream.Close();
                ReadStream.Close();
                WriteStream.Close();

                if (bFileChange)
                {
                    // 암호화가 된 파일만 남기기
                    FileInfo ReadFile = new FileInfo(ReadFilename);
                    if (ReadFile.Exists)
                    {
                        try
                        {
                            ReadFile.Delete();
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine("FileDel - " + ex.Message);
                            return bRet;
                        }
                    }

                    FileInfo WriteFile = new FileInfo(WriteFilename);
                    if (WriteFile.Exists)
                    {
                        try
                        {
                            WriteFile.MoveTo(ReadFilename);
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine("FileMove - " + ex.Message);
                            return bRet;
                        }
                    }
                }

                bRet = true;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("EncryptFile - " + ex.Message);
            }
            finally
            {
                // An error part-way leaves no file open.
                if (ReadStream != null) ReadStream.Close();
                if (WriteStream != null) WriteStream.Close();
            }

            return bRet;
        }

        public bool DecryptFile(string strKey, string ReadFilename, string WriteFilename, bool bIsAscii, bool bFileChange)
        {
            bool bRet = false;
            FileStream fsInput = null;
            StreamWriter sw = null;

            try
            {
                // DES 복호화 서비스 생성
                DESCryptoServiceProvider DesServiceProvider = new DESCryptoServiceProvider();

                // 키 설정
                if (bIsAscii)
                {
                    DesServiceProvider.Key = Encoding.ASCII.GetBytes(strKey);
                    DesServiceProvider.IV = Encoding.ASCII.GetBytes(strKey);
                }
                else
                {
                    DesServiceProvider.Key = Encoding.UTF8.GetBytes(strKey);
                    DesServiceProvider.IV = Encoding.UTF8.GetBytes(strKey);
                }

                fsInput = new FileStream(ReadFilename,
                FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

                ICryptoTransform ctDecryptor = DesServiceProvider.CreateDecryptor();

                CryptoStream cs = new CryptoStream(fsInput,
                    ctDecryptor , CryptoStreamMode.Read);

                StreamReader sr = new StreamReader(cs);
                sw = new StreamWriter(WriteFilename);
                sw.Write(sr.ReadToEnd());

                sw.Flush();
                sw.Close();

                fsInput.Close();

                if (bFileChange)
                {
                    // 복호화된 파일만 남기기
                    FileInfo ReadFile = new FileInfo(ReadFilename);
                    if (ReadFile.Exists)
                    {
                        try
                        {
                            ReadFile.Delete();
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine("FileDel - " + ex.Message);
                            return bRet;
                        }
                    }

                    FileInfo WriteFile = new FileInfo(WriteFilename);
                    if (WriteFile.Exists)
                    {
                        try
                        {
                            WriteFile.MoveTo(ReadFilename);
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine("FileMove - " + ex.Message);
                            return bRet;
                        }
                    }
                }

                bRet = true;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("DecryptFile - " + ex.Message);
            }
            finally
            {
                // A wrong key fails part-way; neither file is left open.
                if (fsInput != null) fsInput.Close();
                if (sw != null) sw.Close();
            }

            return bRet;
        }


        private void OnOffBmp_Click(object sender, EventArgs e)
        {
            Console.WriteLine("OnOffBmp_Click\r\n");
        }

        private string GetKorEncoding(string strKor, string strCharSet)
        {
            string strRet = "";

            if (strCharSet.CompareTo("EUC-KR") == 0 || strCharSet.CompareTo("euc-kr") == 0)
            {
                strRet = System.Web.HttpUtility.UrlEncode(strKor, Encoding.GetEncoding("euc-kr"));
            }
            else
            {
                strRet = System.Web.HttpUtility.UrlEncode(strKor, Encoding.GetEncoding("UTF-8"));
            }

            return strRet;
        }

        private string GetKorDecoding(string strKor, string strCharSet)
        {
            string strRet = "";

            strRet = strKor;
            return strRet;
        }

        private string SetHttpData(string strPage, string strSetData)
        {
            Console.WriteLine("SetHttpData - " + strPage + ", " + strSetData);

            return GetHttpPage(strPage, strSetData);
        }

        private string GetHttpData(string strPage, string strGetData)
        {
            string strRet = "";

            strRet = GetHttpPage(strPage, strGetData);

            // A page without the key or without "end" after it, or no page at all, gives "".
            int nKey = strRet.IndexOf(strGetData);
            int nStart = nKey + strGetData.Length + 1;
            int nEnd = (nKey < 0 || nStart > strRet.Length) ? -1 : strRet.IndexOf("end", nStart) - 1;
            if (nEnd < nStart)
            {
                return "";
            }

            Console.WriteLine(GetStringFromString(strRet, nStart, nEnd - nStart));

            return GetStringFromString(strRet, nStart, nEnd - nStart);
        }

        private bool GetServerTime(ref string strGetDate, ref string strGetTime)
        {
            bool bRet = false;

            string strRet = "";

            if (strRet.Length != 0)
            {
                int nStart = strRet.IndexOf("TIME=") + 5;
                int nEnd = strRet.IndexOf("|", nStart);

                strGetDate = GetStringFromString(strRet, nStart, nEnd - nStart);

                nStart = strRet.IndexOf("|", nEnd) + 1;
                nEnd = strRet.IndexOf("|", nStart);

                strGetTime = GetStringFromString(strRet, nStart, nEnd - nStart);
                bRet = true;
            }
            else
            {
                strGetDate = "";
                strGetTime = "";
                bRet = false;
            }

            return bRet;
        }

        private string GetHttpPage(string strPage, string strGetData)
        {
            string strRet = "";
            HttpWebResponse obj_HttpWebResponse = null;

            System.Console.WriteLine(strPage + ", " + strGetData);

            try
            {
                string strHttp = strPage;
                OnLogWriteFile("GetHttpPage - " + strHttp + ", " + strGetData);
                System.Console.WriteLine(strHttp);

                //지정된 URL로 request 생성
                HttpWebRequest obj_HttpWebRequest = (HttpWebRequest)WebRequest.Create(strHttp);

                byte[] bufferPost = Encoding.GetEncoding(m_strHTTPCharacterset).GetBytes(strGetData);

                //request 데이터 전송 시작
                obj_HttpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=" + m_strHTTPCharacterset; //acceptable content types
                obj_HttpWebRequest.Method = "POST";
                obj_HttpWebRequest.ContentLength = bufferPost.Length;

                //request 객체에 메모리 스트림 할당
                Stream dataStream = obj_HttpWebRequest.GetRequestStream();
                dataStream.Write(bufferPost, 0, bufferPost.Length);
                //stream close
                dataStream.Close();
                //request 전송 끝                          

                //response 생성
                obj_HttpWebResponse = (HttpWebResponse)obj_HttpWebRequest.GetResponse();

                StreamReader oReader = new StreamReader(obj_HttpWebResponse.GetResponseStream(), Encoding.GetEncoding(m_strHTTPCharacterset));

                string strResult = oReader.ReadToEnd();
                oReader.Close();
                obj_HttpWebResponse.Close();

                strRet = strResult;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("GetHttpPage : " + ex.Message);
                OnErrorLog(911, ex.Message);

                strRet = "";
            }
            finally
            {
                // Closing the response also closes the reader's stream, after an error too.
                if (obj_HttpWebResponse != null) obj_HttpWebResponse.Close();
            }

            return strRet;
        }

        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void ShowSettings()
        {
            m_CSettings.Show();
        }

        private void HideSettings()
        {
            m_CSettings.Hide();
        }

        private void SetSettingsData()
        {
            m_CSettings.OnListItemClear();
            // 로그인시에
            if (m_nPhoneDevice == 1)
            {
                m_CSettings.SetData("My Phone No", m_strMyPhoneNo);
                m_CSettings.SetData("My Phone IP", m_strMyPhoneIp);
                m_CSettings.SetData("My PC IP", m_strMyPCIp);
                m_CSettings.SetData("FW Version", m_strZiPhoneVersion);
                m_CSettings.SetData("Record Server", m_strRecHTTPServer);
                m_CSettings.SetData("Record Port", m_strRecHTTPPort);
                m_CSettings.SetData("Record Folder", m_strRecHTTPFolder);
                m_CSettings.SetData("Record Char", m_strRecHTTPCharacterset);
                m_CSettings.SetData("Record Upload Page", m_strHttpRecPage);
                m_CSettings.SetData("Socket Port Server", m_strServerPort);
                m_CSettings.SetData("Record Path", m_strRecordLocalPath);
            }
            else if (m_nPhoneDevice == 2)
            {
                // 버전정보가 들어온경우
                m_CSettings.SetData("My Phone No", m_strMyPhoneNo);
                m_CSettings.SetData("My Phone IP", m_strMyPhoneIp);
                m_CSettings.SetData("My PC IP", m_strMyPCIp);
                m_CSettings.SetData("FW Version", m_strZiPhoneVersion);
                m_CSettings.SetData("Record Server", m_strRecHTTPServer);
                m_CSettings.SetData("Record Port", m_strRecHTTPPort);
                m_CSettings.SetData("Record Folder", m_strRecHTTPFolder);
                m_CSettings.SetData("Record Char", m_strRecHTTPCharacterset);
                m_CSettings.SetData("Record Upload Page", m_strHttpRecPage);
                m_CSettings.SetData("Socket Port Server", m_strServerPort);
                m_CSettings.SetData("Record Path", m_strRecordLocalPath);
            }
            else
            {
                m_CSettings.SetData("Record Server", m_strRecHTTPServer);
                m_CSettings.SetData("Record Port", m_strRecHTTPPort);
                m_CSettings.SetData("Record Folder", m_strRecHTTPFolder);
                m_CSettings.SetData("Record Char", m_strRecHTTPCharacterset);
                m_CSettings.SetData("Record Upload Page", m_strHttpRecPage);
                m_CSettings.SetData("Socket Port Server", m_strServerPort);
                m_CSettings.SetData("Record Path", m_strRecordLocalPath);
            }
        }

        private delegate void DelegateURLPlay(string strUrl, string strPlay);

        public void CallHistoryURLPlay(string strUrl, string strPlay)
        {
            DelegateURLPlay del = new DelegateURLPlay(HistoryURLPlay);
            this.Invoke(del, new object[] { strUrl, strPlay });
        }

        private void HistoryURLPlay(string strUrl, string strPlay)
        {
            string strReturn = "S";
            string strErrorCode = "614";

            try
            {
                if (strPlay.CompareTo("S") == 0)
                {
                    if (strUrl.Length != 0)
                    {
                        // Log써서 History 처리한 URL Check
                        OnLogWriteFile("URLPlay - " + strUrl);
                        
                        if (axZiPhonePlayer1.StartURLPlay(strUrl, 5) == true)
                        {
                            strReturn = "S";
                            strErrorCode = "610";
                        }
                        else
                        {
                            OnLogWriteFile("URLPlay Fail 611");
                            strReturn = "F";
                            strErrorCode = "611";
                        }
                    }
                    else
                    {
                        OnLogWriteFile("URLPlay Fail 613");
                        strReturn = "F";
                        strErrorCode = "613";
                    }
                }
                else
                {
                    OnLogWriteFile("URLPlay Fail 615");
                    strReturn = "F";
                    strErrorCode = "615";
                }
            }
            catch (System.Exception e)
            {
                OnLogWriteFile("URLPlay Exception - " + e.Message);
                System.Console.WriteLine(e.Message);
                strReturn = "F";
                strErrorCode = "614";
            }

            m_strCommandTemp = "RFPL|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + strReturn + "|" + strErrorCode;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 6);
        }

        // Ziphone 연결 상태 체크 이벤트
        // Ziphone2
        private void axZiPhonePlus1_DevConnect(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevConnectEvent e)
        {
            OnLogWriteFile("axZiPhonePlus1_DevConnect - " + e.cntFlag.ToString());

            string strZiPhoneStatus = "";
            m_strMyPCIp = GetLocalip();

            if (e.cntFlag == 1)     // Connect
            {
                axZiPhonePlus1.SetFlashTime(short.Parse(m_strFlashTime));

                if (m_strDialToneTime.Length != 0)
                {
                    axZiPhonePlus1.SetDialToneOnTime(short.Parse(m_strDialToneTime));
                    axZiPhonePlus1.SetDialToneOffTime(short.Parse(m_strDialToneTime));
                }

                if (m_strJapanCode == "J")
                {
                    // CIDOnTime이 설정되지 않은 경우 1000으로 처리함
                    if (m_strJapanCIDTime.Length == 0) { m_strJapanCIDTime = "1000"; }

                    short nCIDOnTime = 1000;

                    try { nCIDOnTime = short.Parse(m_strJapanCIDTime); }
                    catch (System.Exception) { nCIDOnTime = 1000; }

                    if ((nCIDOnTime < 500) || (nCIDOnTime > 1500)) { nCIDOnTime = 1000; }

                    axZiPhonePlus1.SetCIDSelect(1, nCIDOnTime);
                }
                else
                {
                    short nCIDOnTime = 1000;

                    axZiPhonePlus1.SetCIDSelect(0, nCIDOnTime);
                }

                strZiPhoneStatus = "101";
                m_bIsZiPhone2Connected = true;

                SetZiPhoneOnOffBMP(true);

#if!UseZiPhone2
                axIrLinkMedia1.Visible = true;
                axZiPhonex1.Visible = false;
                axZiphonexusb1.Visible = false;
#endif
                if (m_strAutoAnsUse.CompareTo("Y") == 0)
                {
                    if (axZiPhonePlus1.IsGoingOut())
                    {
                        m_bIsAutoAns = true;
                        OnLogWriteFile("Auto Ans On");
                    }
                    else
                    {
                        m_bIsAutoAns = false;
                        OnLogWriteFile("Auto Ans off");
                    }
                }

                // ZiphoneSoundDevice가 Direct로 잡히지 않아서 Software로 잡혀 Record되지 않는 경우 해결처리
                try
                {
                    if (axIrLinkMedia1.IsZiphoneSoundDevice() == false)
                    {
                        OnLogWriteFile("DevConnect - Is not ziphone sound device");

                        m_strCommandTemp = "IZSD|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|N|C";
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
                    }
                }
                catch (System.Exception) { }

                WriteSettings();
            }
            else
            {
                SetZiPhoneOnOffBMP(false);
                strZiPhoneStatus = "102";
                OnErrorSend(912, "");
            }

            m_strCommandTemp = "ZSET|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + strZiPhoneStatus + "|" + m_strMyPCIp + "|" + m_strZiPhoneVersion + "|" + m_strMyPhoneIp + "|" + m_strMyPhoneNo + "|" + GetStringFromString(Environment.SystemDirectory, 0, 1);
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
        }

        private void OnBellCountThread()
        {
            int nSecond = 0;

            do
            {
                System.Threading.Thread.Sleep(1000);
                nSecond++;
            } while (nSecond < 20);

            m_bIsBell = false;
        }

        private void RunAutoAnsTimer()
        {
            int i = 0;
            long nAutoAnsTime = 180;
            try
            {
                nAutoAnsTime = long.Parse(m_strAutoAnsTime);
            }
            catch (System.Exception) { nAutoAnsTime = 180; }

            for (i = 0; i < 5; i++)
            {
                System.Threading.Thread.Sleep(1000);
                if (m_bIsGetCIDForAutoAns == true)
                {
                    i = 5;
                }
            }
            m_bIsGetCIDForAutoAns = false;

            // This runs on its own thread, so the controls are called on the UI thread.
            Invoke(new MethodInvoker(delegate { axZiPhonePlus1.SetInstruct(164); }));
            
		    Invoke(new MethodInvoker(delegate { axWindowsMediaPlayer1.URL = System.Windows.Forms.Application.StartupPath + "\\ARS.wav"; }));
		    Console.WriteLine(System.Windows.Forms.Application.StartupPath + "\\ARS.wav");

            for (i = 0; i < nAutoAnsTime; i++)
            {
                System.Threading.Thread.Sleep(1000);
            }

            if (m_bIsAutoAns)
            {
                Invoke(new MethodInvoker(delegate { axZiPhonePlus1.SetHookPC(); }));
            }
        }

        // Ziphone2
        private void axZiPhonePlus1_DevBell(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevBellEvent e)
        {
            OnLogWriteFile("axZiPhonePlus1_DevBell - " + e.bellFlag.ToString());

            string strSql = "";
            switch (e.bellFlag)
            {
                case 1:     // 벨 울리기
                    m_bIsBell = true;
                    try
                    {
                        m_nIsInBound = 1;
                        m_strBellIN = "N";
                        m_strCallFlag = "U";
					
                        GetWindowTime(ref m_strBellStartDate, ref m_strBellStartTime);

                        m_strCallStartDate = m_strBellStartDate;
                        m_strCallStartTime = m_strBellStartTime;

                        strSql = "insert into [TB_LOG] ([Call_Start_Date], [Call_Start_Time], [Call_End_Date], [Call_End_Time], [Bell_IN], [Agent_Phone], [Phone_IP], [PC_IP], [Rec_Http_Server], [Rec_Http_Port], [Rec_Http_Folder], [Rec_Http_Methode], [Rec_Http_Char], [Phone_VER], [System_Methode], [ZiPhone_Type], [CallFlag], [Rec_FTP_IP_MEM], [Rec_FTP_Port_MEM], [Rec_FTP_ID_MEM], [Rec_FTP_PW_MEM], [Rec_FTP_IP_PC], [Rec_FTP_Port_PC], [Rec_FTP_ID_PC], [Rec_FTP_PW_PC], [Rec_Local_Path], [Rec_Codec], [In_Out]) values ('"
                        + SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strCallStartTime) + "','" + SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strCallStartTime) + "','" + SqlEscape(m_strBellIN) + "','" + SqlEscape(m_strMyPhoneNo) + "','" + SqlEscape(m_strMyPhoneIp) + "','" + SqlEscape(m_strMyPCIp) + "', '"
                        + SqlEscape(m_strRecHTTPServer) + "', '" + SqlEscape(m_strRecHTTPPort) + "', '" + SqlEscape(m_strRecHTTPFolder) + "', '" + SqlEscape(m_strRecHTTPStoreMethode) + "', '" + SqlEscape(m_strRecHTTPCharacterset) + "', '" + SqlEscape(m_strZiPhoneVersion) + "', '" + SqlEscape(m_strSystemMethode) + "','" + SqlEscape(m_strZiPhoneType) +"','"+SqlEscape(m_strCallFlag)+
                        "','"+ SqlEscape(m_strZiphoneFTPServerAddr) + "','" + SqlEscape(m_strZiphoneFTPPort)  + "','" + SqlEscape(m_strZiphoneFTPID) + "','" + SqlEscape(m_strZiphoneFTPPW) + "','" + SqlEscape(m_strLocalFTPServerAddr) + "','" + SqlEscape(m_strLocalFTPPort) + "','"+ SqlEscape(m_strLocalFTPID) + "','" + SqlEscape(m_strLocalFTPPW) + "','" + SqlEscape(m_strRecordLocalPath) + "','" + SqlEscape(m_strRecordCodec) + "', 'I')";
                        m_CMyMdb.InsertDB(strSql);

                        m_nIndexDB = GetDBLastIndex();
                        
                        m_strCommandTemp = "BLIN|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strBellIN;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 23);

                        // Auto-Ans 의뢰 Thread 생성
                        if (m_strAutoAnsUse.CompareTo("Y") == 0)
                        {
                            if (axZiPhonePlus1.IsGoingOut())
                            {
                                m_bIsAutoAns = true;
                                OnLogWriteFile("DevBell - Auto ans mode on");
                                System.Threading.ThreadStart thrOnOff = new ThreadStart(RunAutoAnsTimer);
                                System.Threading.Thread thrRun = new Thread(thrOnOff);
                                thrRun.Start();
                            }
                            else
                            {
                                m_bIsAutoAns = false;
                                OnLogWriteFile("DevBell - Auto ans mode off");
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        m_bIsBell = false;
                        System.Console.WriteLine(ex.Message);
                    }
                    break;
                case 0:     // 벨 끊기
                    {
                        m_bIsBell = false;

                        m_strCallFlag = "M";

                        // 벨오프 시 누락번호를 보내줌
                        m_strMissedCall = m_strCID;

                        GetWindowTime(ref m_strCallEndDate, ref m_strCallEndTime);

                        m_strCommandTemp = "MSCL|" + m_strMessageVersion + "|";
                        m_strSendMessage = "|" + m_strMissedCall;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 25);

                        strSql = "UPDATE TB_LOG SET Missed_Call = '" + SqlEscape(m_strMissedCall) + "', Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', CallFlag = '" + SqlEscape(m_strCallFlag) + "' WHERE [Index] = " + m_nIndexDB;
                        m_CMyMdb.UpdateDB(strSql);

                        m_nIndexDB++;

                        OnInitialization();
                    }
                                OnLogWriteFile("--------------------------------------------------------------------------");
                    break;
            }
        }

        // Ziphone2
        private void axZiPhonePlus1_DevCidData(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevCidDataEvent e)
        {
            OnLogWriteFile("axZiPhonePlus1_DevCidData - " + e.szPhoneNum.ToString());
            m_strCustPhoneNo = m_strCID = e.szPhoneNum.ToString();

            m_strCommandTemp = "CIIF|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + m_strCID;

            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 24);

            string strSql = "UPDATE TB_LOG SET CID = '" + SqlEscape(m_strCID) + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB;
            m_CMyMdb.UpdateDB(strSql);

            m_bIsGetCIDForAutoAns = true;
        }

        // Ziphone2
        private void axZiPhonePlus1_DevCidDataJpn(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevCidDataJpnEvent e)
        {
            OnLogWriteFile("axZiPhonePlus1_DevCidDataJpn - " + e.szPhoneNum.ToString());
            m_strCustPhoneNo = m_strCID = e.szPhoneNum.ToString();

            m_strCommandTemp = "CIIF|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + m_strCID;

            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 24);

            string strSql = "UPDATE TB_LOG SET CID = '" + SqlEscape(m_strCID) + "', Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' WHERE [Index] = " + m_nIndexDB;
            m_CMyMdb.UpdateDB(strSql);

            m_bIsGetCIDForAutoAns = true;
        }

        private void axZiPhonePlus1_DevGoingOut(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevGoingOutEvent e)
        {
            if (m_strAutoAnsUse.CompareTo("Y") == 0)
            {
                if (e.goingOutFlag == 1)
                {
                    m_bIsAutoAns = true;
                    OnLogWriteFile("axZiPhonePlus1_DevGoingOut - Auto Ans On");
                    m_strCommandTemp = "AUTO|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|S";
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 24);
                }
                else
                {
                    m_bIsAutoAns = false;
                    OnLogWriteFile("axZiPhonePlus1_DevGoingOut - Auto Ans Off");
                    m_strCommandTemp = "AUTO|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|E";
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 24);
                }
            }
            else
            {
                OnLogWriteFile("axZiPhonePlus1_DevGoingOut - Don't use");
            }
        }
    }
}
