/*
 * Moves recordings and other files between this PC and servers over FTP or HTTP, and reports each
 * outcome to the server through ServerSendMessage as pipe-separated commands (RESE, SSRF, CRFN,
 * RFDL, SDRF, MONI) that start with m_strMessageVersion. When the recording device closes a file,
 * the handler records the end time, applies any pending rename, uploads the file, updates its
 * TB_LOG row through m_CMyMdb, sends SSRF, and then resets with OnInitialization.
 * DevCloseRecordFile runs a similar sequence on a new thread, using FTP only. HTTP downloads name
 * the local file after the last URL segment, refuse names that resolve outside the target folder,
 * and may start playback on the ZiPhone player. The other handlers drive the tray icon and menu
 * button, start and stop the monitor, and throttle the recording-failure error. State is shared
 * through m_ fields, including m_strCommandTemp and m_strSendMessage, which every sender except
 * the upload thread fills just before it calls ServerSendMessage.
 */
using System;
using System.Data.OleDb;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using ZiPhonexLib;
using IRLINKMEDIALib;

namespace ElraRex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs on the form when the recording control closes a file. It sends RESE, renames the
        /// file if a rename is pending, uploads the file, updates TB_LOG, sends SSRF and resets
        /// state. The whole body is inside one try. An exception at any step is only logged, and
        /// every step after it is skipped.
        /// </summary>
        private void axIrLinkMedia1_DevCloseRecordFile(object sender, AxIRLINKMEDIALib._DIrLinkMediaEvents_DevCloseRecordFileEvent e)
        {
            OnLogWriteFile("DevCloseRecordFile - " + e.nEvent.ToString());
            OnLogWriteFile("DevCloseRecordFile - " + e.szRecordRFile.ToString());
            
            try
            {

                // The end date and time are taken first, so TB_LOG stores the moment the file
                // closed and not the moment the upload finished.
                GetWindowTime(ref m_strRecEndDate, ref m_strRecEndTime);
                // Removes the record-folder prefix from the device path, so "C:\rec\a.wav" with a
                // record path of "C:\rec\" becomes "a.wav". If the device path is shorter than the
                // prefix, Substring throws and nothing is sent. This name is computed once and is
                // used by every message and by the TB_LOG match below.
                string strRecordFile = e.szRecordRFile.Substring(GetRecordPath().Length);
                
		        // An nEvent of 1 is reported with end code 211, and any other value with 213. Both
		        // cases send the same RESE layout, with the local record path as the last field.
		        if(1 == e.nEvent)
                {
			        
			        m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
			        m_strSendMessage = "|" + strRecordFile + "|E|211|L|" + m_strRecordLocalPath;
			        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 19);
                }
                else
                {
                    m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|" + strRecordFile + "|E|213|L|" + m_strRecordLocalPath;
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 19);
                                    
                }

                if(m_strChangeRecordFileName.Length != 0)
                {
                    Thread.Sleep(100);
                    ChangeRecordFile();
                }
                GetDBLastIndex();

                string strFileFullPath = m_strRecordFullPath;

                // 511 is the failure code. It stays in place when the FTP upload fails or when the
                // HTTP branch throws.
                string strUploadResult = "511";
                string strQuery = "";

                //Rec_IsLocal 값
                string strIsLocal = "TRUE";

                GetWindowTime(ref m_strFileUploadDate, ref m_strFileUploadTime);
                Console.WriteLine("axIrLinkMedia1_DevCloseRecordFile - " + m_strRecordFileName);

                // An m_strIsFtp of "F" selects FTP. Any other value, including an empty one,
                // selects HTTP. The FTP remote name is the FTP folder followed by the file name.
                if (m_strIsFtp.CompareTo("F") == 0)
                {
                    OnLogWriteFile("DevCloseRecordFile - FTPUpload");
                    if (FTPUpload(m_strLocalFTPServerAddr, m_strLocalFTPID, m_strLocalFTPPW, m_strLocalFTPPort, m_strLocalFTPFolder + strRecordFile, strFileFullPath, m_strLocalFTPFolder))
                    {
                        OnLogWriteFile("DevCloseRecordFile - FTPUpload : Success");
                        m_strFileUploadStatus = "S";
                        strUploadResult = "510";
                    }
                    else
                    {
                        OnErrorSend(924, "");
                        OnLogWriteFile("DevCloseRecordFile - FTPUpload Fail");
                    }
                }
                else 
                {
                    try
                    {
                        OnLogWriteFile("DevCloseRecordFile - HttpUpload");
                        // The "L" is passed to HttpUpload as the strLocation query parameter.
                        if (HttpUpload(strFileFullPath, m_strRecHTTPServer, m_strRecHTTPFolder, m_strRecHTTPCharacterset, "L"))
                        {
                            OnLogWriteFile("SendRecFile - HttpUpload : Success");
                            m_strFileUploadStatus = "S";
                            strUploadResult = "520";
                        }
                        else
                        {
                            m_strFileUploadStatus = "F";
                            strUploadResult = "521";
                            OnErrorSend(924, "");
                            OnLogWriteFile("SendRecFile - HttpUpload Fail");
                        }

                        // This collapses the HTTP codes 520 and 521 into 510 and 511. SSRF and
                        // TB_LOG therefore see the same codes for both transports. The status is
                        // read from m_strFileUploadStatus, which HttpUpload sets.
                        if (m_strFileUploadStatus.CompareTo("S") == 0)
                        {
                            strUploadResult = "510";
                        }
                        else
                        {
                            strUploadResult = "511";
                        }
                    }
                    catch (Exception ex)
                    {
                        OnLogWriteFile("SendRecFile - HttpUpload Exception : " + ex.Message);
                        Console.WriteLine(ex.Message);
                    }
                }

                // Rec_End is always written as '211', whatever nEvent was. Single quotes are
                // doubled in the FTP folder and in the record name, since both are placed inside
                // SQL string literals. The row is matched by Rec_Name.
                strQuery = "UPDATE TB_LOG SET Rec_End_Date = '" + m_strRecEndDate + "', Rec_End_Time = '" + m_strRecEndTime +
                    "', Rec_End = '211', Rec_File_Upload_Date = '" + m_strFileUploadDate + "', Rec_File_Upload_Time = '" + m_strFileUploadTime +
                    "', Rec_FTP_Folder_PC = '" + (m_strLocalFTPFolder ?? "").Replace("'", "''") + "', Rec_Send_Result = '" + strUploadResult + "', Rec_IsLocal = '" + strIsLocal +"'" +

                "WHERE Rec_Name = '" + strRecordFile.Replace("'", "''") + "'";
                m_CMyMdb.UpdateDB(strQuery);

                // The value 511 is stored in TB_LOG as it is, but it is sent to the server as 512.
                // A failed upload therefore reads 511 in the database and 512 in the SSRF message.
                if (strUploadResult == "511")
                {
                    strUploadResult = "512";
                }

                m_strCommandTemp = "SSRF|" + m_strMessageVersion + "|";
                m_strSendMessage = "|" + strRecordFile + "|" + strUploadResult + "|L";
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 20);

                // State is reset only after SSRF has gone out. When no CRM is connected, the
                // client logs out, and the tray image is switched off only if OnLogOut returns
                // true.
                OnInitialization();
                if (m_bIsCRMConnect == false)
                {
                    if (OnLogOut() == true)
                    {
                        SetZiPhoneOnOffBMP(false);
                    }
                }
              
            }
            catch (Exception ex)
            {
                OnLogWriteFile("DevCloseRecordFile - Exception(out) : " + ex.Message);
            }
        }

        /// <summary>
        /// Renames the local recording to the name the CRM asked for, in the record folder, and
        /// reports CRFN with L as the phone-memory rename reports it with M. On success the file
        /// fields name the renamed file, so the upload sends it and it is not renamed twice.
        /// </summary>
        private void ChangeRecordFile()
        {
            // Stays "F" unless File.Move returns. The CRFN message reports this value either way.
            string strRet = "F";
            // The old name is captured before the fields are overwritten, so the CRFN message can
            // carry both the old name and the new one.
            string strOldName = m_strRecordFileName;
            // In this system's form: MONO_IOMAP does not map backslashes in File.Move.
            string strOldPath = (m_strRecordLocalPath + m_strRecordFileName).Replace('\\', Path.DirectorySeparatorChar);
            // The new file stays in the same folder as the old one, and only the name changes.
            string strNewPath = (m_strRecordLocalPath + m_strChangeRecordFileName).Replace('\\', Path.DirectorySeparatorChar);
            try
            {
                // File.Move throws if the source is missing or the target already exists. In that
                // case all fields stay as they were, including the pending name, so a caller that
                // checks m_strChangeRecordFileName.Length would try the rename again.
                File.Move(strOldPath, strNewPath);
                strRet = "S";
            }
            catch (Exception ex)
            {
                OnLogWriteFile("ChangeRecordFile Exception - " + ex.Message);
            }

            m_strCommandTemp = "CRFN|" + m_strMessageVersion + "|";
            m_strSendMessage = "|" + strOldName + "|" + m_strChangeRecordFileName + "|" + strRet + "|L";
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 14);

            if (strRet.CompareTo("S") == 0)
            {
                m_strRecordFileName = m_strChangeRecordFileName;
                m_strRecordFullPath = strNewPath;
                m_strChangeRecordFileName = "";
            }
        }

        /// <summary>
        /// Delegate used to run DevCloseRecordFile_SendFileThreadStart on the form's thread through
        /// Invoke.
        /// </summary>
        public delegate void DelegateDevCloseRecordFile();

        /// <summary>
        /// Invoke blocks the caller only until the form's thread has started the worker thread. The
        /// upload itself runs after the caller has moved on. Invoke needs the form's window handle
        /// to exist.
        /// </summary>
        public void DevCloseRecordFile()
        {
            Invoke(new DelegateDevCloseRecordFile(DevCloseRecordFile_SendFileThreadStart));            
        }

        /// <summary>
        /// Each call starts a new foreground thread. Such a thread keeps the process alive until
        /// its upload and report have finished.
        /// </summary>
        public void DevCloseRecordFile_SendFileThreadStart()
        {
            ThreadStart ts = new ThreadStart(DevCloseRecordFile_SendFileThread);
            Thread t = new Thread(ts);
            t.Start();
        }

        /// <summary>
        /// This worker variant always uses FTP, whatever m_strIsFtp says. It sends no RESE and does
        /// not stamp an end time, so it writes whatever m_strRecEndDate and m_strRecEndTime already
        /// hold. It uses m_strRecordFileName, the name after any rename, for the remote file and
        /// for SSRF. It waits 1000 ms before the rename.
        /// </summary>
        public void DevCloseRecordFile_SendFileThread()
        {
            if (m_strChangeRecordFileName.Length != 0)
            {
                Thread.Sleep(1000);
                ChangeRecordFile();
            }
            // The TB_LOG row is matched by this index rather than by file name, so the update
            // finds the row even after the file has been renamed.
            long nRecordIndex = GetDBLastIndex();

            string strFileFullPath = m_strRecordFullPath;

            string strUploadResult = "511";
            string strQuery = "";
            string strIsLocal = "TRUE";

            GetWindowTime(ref m_strFileUploadDate, ref m_strFileUploadTime);
            Console.WriteLine("axIrLinkMedia1_DevCloseRecordFile - " + m_strRecordFileName);

             if (FTPUpload(m_strLocalFTPServerAddr, m_strLocalFTPID, m_strLocalFTPPW, m_strLocalFTPPort, m_strLocalFTPFolder + m_strRecordFileName, strFileFullPath, m_strLocalFTPFolder))
             {
                 OnLogWriteFile("DevCloseRecordFile - FTPUpload : Success");
                 m_strFileUploadStatus = "S";
                 strUploadResult = "510";
             }
             else
             {
                 OnErrorSend(924, "");
                 OnLogWriteFile("DevCloseRecordFile - FTPUpload Fail");
             }

            // The result codes are the same as in the event handler: 510 on success and 511 on
            // failure. Rec_End is fixed at '211'.
            strQuery = "UPDATE TB_LOG SET Rec_End_Date = '" + m_strRecEndDate + "', Rec_End_Time = '" + m_strRecEndTime +
                "', Rec_End = '211', Rec_File_Upload_Date = '" + m_strFileUploadDate + "', Rec_File_Upload_Time = '" + m_strFileUploadTime +
                "', Rec_FTP_Folder_PC = '" + (m_strLocalFTPFolder ?? "").Replace("'", "''") + "', Rec_Send_Result = '" + strUploadResult + "', Rec_IsLocal = '" + strIsLocal +
                "' WHERE [Index] = " + nRecordIndex.ToString();
            m_CMyMdb.UpdateDB(strQuery);

            // As in the event handler, 511 stays in the database and is sent as 512.
            if (strUploadResult == "511")
            {
                strUploadResult = "512";
            }

            // This thread builds its message in its own strings, not the fields the UI thread uses.
            string strCommand = "SSRF|" + m_strMessageVersion + "|";
            string strMessage = "|" + m_strRecordFileName + "|" + strUploadResult + "|L";
            ServerSendMessage(strCommand, strMessage, 20);
            OnInitialization();
            if (m_bIsCRMConnect == false)
            {
                if (OnLogOut() == true)
                {
                    SetZiPhoneOnOffBMP(false);
                }
            }
        }
        
        /// <summary>
        /// Downloads a URL into a folder and names the file after the last URL segment. When
        /// m_bIsPlay is set, it then opens the file in the ZiPhone player. It returns true once the
        /// whole response has been written, even if playback fails. Any exception is logged and
        /// gives false.
        /// </summary>
        private bool HttpDownload(string strDownloadUrl, string strFilePath)
        {

            OnLogWriteFile("HttpDownload - " + strDownloadUrl + ", " + strFilePath);

            string strLastChar = "";
            string strDownloadFileName = "";
            bool bResult = false;
            try
            {
                // An empty strFilePath makes Substring(-1) throw. The catch then logs it and
                // returns false.
                strLastChar = strFilePath.Substring(strFilePath.Length - 1);
                strDownloadFileName = strFilePath;
                // The folder is created before it is used. If it already exists, nothing changes.
                System.IO.Directory.CreateDirectory(strDownloadFileName);

                if (strLastChar.CompareTo(@"\") == 0)
                {
                    strDownloadFileName += strDownloadUrl.Substring(strDownloadUrl.LastIndexOf("/") + 1);
                }
                else
                {
                    strDownloadFileName = strDownloadFileName + @"\" + strDownloadUrl.Substring(strDownloadUrl.LastIndexOf("/") + 1);
                }

                // Rejects a URL whose last segment resolves outside the folder. For example,
                // "C:\dl\.." resolves to "C:\", which does not start with "C:\dl\", so an
                // IOException is thrown and false is returned.
                if (!IsPathInsideFolder(strFilePath, strDownloadFileName))
                {
                    throw new IOException("Download file name is outside the download folder : " + strDownloadFileName);
                }

                // A leftover file is deleted first, because FileMode.CreateNew below throws if the
                // file exists.
                if (System.IO.File.Exists(strDownloadFileName))
                {
                    System.IO.File.Delete(strDownloadFileName);
                }

                System.Net.WebRequest req = System.Net.WebRequest.Create(strDownloadUrl);
                // A 20 MiB (20 * 1024 * 1024 bytes) buffer, reused for each read. Read may return
                // fewer bytes than that, and only bytesSize bytes are written each time.
                byte[] fileData = new byte[20971520];

                // For an HTTP error status, GetResponse throws a WebException. The catch turns it
                // into false, and no file is created.
                using (System.IO.Stream str = req.GetResponse().GetResponseStream())
                {
                    using (System.IO.FileStream fs = new System.IO.FileStream(strDownloadFileName, System.IO.FileMode.CreateNew))
                    {
                        int bytesSize = 0;
                        while ((bytesSize = str.Read(fileData, 0, fileData.Length)) > 0)
                        {
                            fs.Write(fileData, 0, bytesSize);
                            fs.Flush();
                        }

                        str.Close();
                        fs.Flush();
                        fs.Close();

                        OnLogWriteFile("HttpDownload - Success");

                        if (m_bIsPlay == true)
                        {
                            OnLogWriteFile("HttpDownload - Play : " + strDownloadFileName);
                            axZiPhonePlayer1.StartPlaySoundDlg(strDownloadFileName, 5);
                        }

                        bResult = true;
                    }
                }
            }
            catch (Exception e)
            {
                OnLogWriteFile("HttpDownload - Fail: " + e.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Checks that a file path lies under a folder by comparing full paths without regard to
        /// case. Trailing separators are trimmed and exactly one is added back, so the folder
        /// "C:\dl" does not match "C:\dl2\a". A path equal to the folder itself fails, because that
        /// path has no trailing separator.
        /// </summary>
        private static bool IsPathInsideFolder(string strFolder, string strFile)
        {
            string strBase = Path.GetFullPath(strFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string strFull = Path.GetFullPath(strFile);
            return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// POSTs the raw file bytes to the server URL, with srcname, srcpath, overwrite, length and
        /// strLocation passed in the query string. It sets m_strFileUploadStatus to "S" or "F" and
        /// returns true only when the response contains "Success" at the point checked below. Any
        /// exception gives "F" and false.
        /// </summary>
        private bool HttpUpload(string strFilePath, string strServerUrl, string strServerFolder, string strCharacterSet, string strLocation)
        {
            bool bResult = false;
            FileStream oFileStream = null;
            System.Net.WebResponse oWebRes = null;
            try
            {
                //쿠키사용.
                System.Net.CookieContainer oCookieContainer = new System.Net.CookieContainer();

                //기타 업로드 파라메터...
                string strFileName = "";
                string strFolderName = "";


                // FileInfo is used only for the length in the query string. Reading Length throws
                // for a missing file, and the catch reports that as a failed upload.
                System.IO.FileInfo oFileInfo = new System.IO.FileInfo(strFilePath);

                //전송해야할 파일정보
                strFileName = GetKorEncoding(Path.GetFileName(strFilePath), strCharacterSet); 

                // Both the file name and the folder go through GetKorEncoding with the given
                // character set before they are placed in the query string.
                strFolderName = GetKorEncoding(strServerFolder, strCharacterSet);
                //파라메터 스트링 문자열 만들기..
                string strParam = "?srcname=" + strFileName + "&srcpath=" + strFolderName + "&overwrite=yes&length=" + oFileInfo.Length + "&strLocation=" + strLocation;

                //전송할 CGI URL
                string strCgiUrl = strServerUrl + strParam;

                //더이상 사용안함.
                oFileInfo = null;

                //cgi request 
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strCgiUrl);

                //기타정보 설정
                //리퀘스트 헤더정보 설정
                req.CookieContainer = oCookieContainer;

                req.ContentType = "multipart/form-data;";

                //POST-MODE 로 설정.
                req.Method = "POST";

                //로컬 파일을 열어서
                oFileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                // ContentLength is taken from the same open stream that is sent below, so the
                // declared length matches the bytes written.
                long lngUploadFileSize = oFileStream.Length;

                req.ContentLength = lngUploadFileSize;

                //http 쓰기를 위해 ..Stream 을 가져온다.
                Stream oSendStream = req.GetRequestStream();

                //File을 읽어서 전송하는 루틴..
                byte[] yReadBuffer = new byte[Math.Min(4096, (int)oFileStream.Length)];
                // The buffer is the file size capped at 4096, so a 1000-byte file uses a 1000-byte
                // buffer. For an empty file the buffer is 0 bytes, Read returns 0 at once, and the
                // body is empty.
                int nFileReadLength = 0;

                while ((nFileReadLength = oFileStream.Read(yReadBuffer, 0,
                                                               yReadBuffer.Length)) != 0)
                {
                    oSendStream.Write(yReadBuffer, 0,
                                              nFileReadLength);
                }
                // The request stream is closed before GetResponse, which completes the request
                // body.
                oSendStream.Close();

                //리스폰스 결과를 읽어본다.
                oWebRes = req.GetResponse();

                //리스폰스 바디 가져오기(HEADER정보가 아님에 주의..)
                Stream oReceiveStream = oWebRes.GetResponseStream(); ;
                StreamReader oStreamReader = new StreamReader(oReceiveStream);

                string strResult = oStreamReader.ReadToEnd();

                // The check starts at the first capital S in the body and takes 7 characters. "OK
                // Success" gives "Success", which is a pass. "Saved Success" gives "Saved S",
                // which is a failure. With no S, or fewer than 7 characters after it, Substring
                // throws and the upload counts as failed.
                int nResultPos = strResult.IndexOf("S");
                strResult = strResult.Substring(nResultPos, 7);

                if (strResult.CompareTo("Success") == 0)
                {
                    m_strFileUploadStatus = "S";
                    bResult = true;
                }
                else
                {
                    m_strFileUploadStatus = "F";
                    bResult = false;
                }
            }
            catch (Exception e)
            {
                OnLogWriteFile("HttpUpload - Excption : " + e.Message);
                Console.WriteLine("HttpUpload - Excption : " + e.Message);
                m_strFileUploadStatus = "F";
                bResult = false;
            }
            finally
            {
                // The file and the response (with its reader) are released whether the upload
                // worked or not.
                if (oFileStream != null) oFileStream.Close();
                if (oWebRes != null) oWebRes.Close();
            }
             return bResult;
        }

        /// <summary>
        /// Returns the next path segment, including its closing slash, and moves nStartPos to that
        /// slash. For "/a/b/" starting at 0, it returns "a/" (pos 2), then "b/" (pos 4). On the
        /// third call IndexOf gives -1, Substring throws, "" is returned, and nStartPos is left at
        /// -1.
        /// </summary>
        private string GetUnderPath(string strFTPPath, ref int nStartPos)
        {
            string strResult = "";

            int nTempStartPos = nStartPos;

            try
            {
                nStartPos = strFTPPath.IndexOf("/", nStartPos + 1);
                strResult = strFTPPath.Substring(nTempStartPos + 1, nStartPos - nTempStartPos);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return strResult;
        }

     
        /// <summary>
        /// Uploads one file over a passive connection. It first walks the remote folder one segment
        /// at a time, calling RMD on each segment and RCD when RMD returns true. It returns true
        /// only when FtpUpLoad succeeds, and only then sets m_strFileUploadStatus to "S".
        /// </summary>
        private bool FTPUpload(string strFTPIP, string strFTPID, string strFTPPW, string strFTPPort, string strFTPFile, string strLocalFile, string strFTPPath)
        {
            bool bResult = false;
            int nStartPos = 0;
            string strTempFolder = "";

            try
            {
                if (axFtpCientOCX1.OpenPassive(strFTPIP, strFTPID, strFTPPW, Int32.Parse(strFTPPort)) == true)
                {

                    // The do-while runs once more with the empty segment that ends the walk, so
                    // RMD is also called with "".
                    do
                    {
                        strTempFolder = GetUnderPath(strFTPPath, ref nStartPos);
                        if (axFtpCientOCX1.RMD(strTempFolder) == true)
                        {
                            Console.WriteLine(axFtpCientOCX1.RCD(strTempFolder));
                        }
                    }
                    while (strTempFolder.Length != 0);

                    // strFTPFile is the remote name, which callers build as folder plus file name.
                    if (axFtpCientOCX1.FtpUpLoad(strLocalFile, strFTPFile) == true)
                    {
                        bResult = true;
                        m_strFileUploadStatus = "S";
                    }
                    else
                    {
                        OnLogWriteFile("FTPUpload - Passive FtpUpLoad Fail");
                    }
                }
                else
                {
                    OnLogWriteFile("FTPUpload - Open Fail");
                }

                // Close runs after both the open-success and open-failure branches, but not when
                // something inside throws.
                axFtpCientOCX1.Close();
            }
            catch (Exception e)
            {
                OnLogWriteFile("FTPUpload Exception - " + e.Message);   
            }
            return bResult;
        }
        
        /// <summary>
        /// Tries Open first and falls back to OpenPassive only if Open fails. In either case it
        /// calls RCD on strFTPPath and then downloads strFTPFile into strLocalFile. It returns true
        /// only when FtpDownLoad succeeds.
        /// </summary>
        private bool FTPDownload(string strFTPIP, string strFTPID, string strFTPPW, string strFTPPort, string strFTPFile, string strLocalFile, string strFTPPath)
        {
            bool bResult = false;

            try
            {       
                if (axFtpCientOCX1.Open(strFTPIP, strFTPID, strFTPPW, Int32.Parse(strFTPPort)))
                {
                    Console.WriteLine(axFtpCientOCX1.RCD(strFTPPath));
                    if (axFtpCientOCX1.FtpDownLoad(strFTPFile, strLocalFile))
                    {
                        bResult = true;
                        OnLogWriteFile("FtpDownLoad Success");
                    }
                    else
                    {
                        OnLogWriteFile("FTPDownload - Active FTPDownload Fail");
                    }
                }
                else if (axFtpCientOCX1.OpenPassive(strFTPIP, strFTPID, strFTPPW, Int32.Parse(strFTPPort)))
                {
                    Console.WriteLine(axFtpCientOCX1.RCD(strFTPPath));
                    if (axFtpCientOCX1.FtpDownLoad(strFTPFile, strLocalFile))
                    {
                        bResult = true;
                        OnLogWriteFile("FtpDownLoad Success");
                    }
                    else
                    {
                        OnLogWriteFile("FTPDownload - Passive FTPDownload Fail");
                    }
                }
                else
                {
                    OnLogWriteFile("FTPDownload - Open Fail");
                }
                axFtpCientOCX1.Close();
            }
            catch (Exception e)
            {
                OnLogWriteFile("FTPDownload - " + e.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Chooses FTP when m_strIsFTPDownload is "F" and HTTP otherwise. Each path sends its own
        /// RFDL report, so there is nothing left to do here with the HTTP result.
        /// </summary>
        private void DownloadAndRecordingThread()
        {
            if (m_strIsFTPDownload.CompareTo("F") == 0)
            {
                try
                {
                    // The default folder is set only when none is configured, and it is kept in
                    // the field for later calls. It is built with
                    // GetStringFromString(SystemDirectory, 0, 3) plus "download\", and then its
                    // backslashes become forward slashes.
                    if (m_strFTPDownloadLocalFolderName.Length == 0)
                    {
                        m_strFTPDownloadLocalFolderName = GetStringFromString(Environment.SystemDirectory, 0, 3) + "download\\";
                        m_strFTPDownloadLocalFolderName = m_strFTPDownloadLocalFolderName.Replace("\\", "/");
                    }
                    Directory.CreateDirectory(m_strFTPDownloadLocalFolderName);
                    // The local path is the folder and the file name joined directly, so the
                    // folder must end with a separator, as the default above does.
                    FTPDownloadAndRecording(m_strFTPDownloadIP, m_strFTPDownloadID, m_strFTPDownloadPWD, m_strFTPDownloadPort, m_strFTPDownloadRemoteFileName, m_strFTPDownloadLocalFolderName + m_strFTPDownloadLocalFileName, m_strFTPDownloadRemoteFolderName, m_strFTPRecordingFunction);
                }
                catch (Exception e)
                {
                    OnLogWriteFile("DownloadAndRecordingThread - Exception : " + e.Message);
                }
            }
            else
            {
                if (HTTPDownloadAndRecording(m_strHTTPDownloadServerUrl, m_strHTTPDownloadLocalPath, m_strFTPRecordingFunction))
                {
                }
            }
        }

        /// <summary>
        /// Downloads like HttpDownload, with the same naming and folder check. It plays the file
        /// when strPlayFlag is "Y" and reports RFDL with "H". The report is sent after the catch,
        /// so it goes out even when the download throws. In that case the result is "F", and the
        /// file name may be empty or partly built.
        /// </summary>
        private bool HTTPDownloadAndRecording(string strHttpServerUrl, string strHttpDownloadPath, string strPlayFlag)
        {
            bool bResult = false;

            string strResult = "F";
            string strPlayResult = "F";
            string strLastChar = "";
            string strDownloadFileName = "";

            try
            {
                OnLogWriteFile("HTTPDownloadAndRecording - " + strHttpServerUrl + ", " + strHttpDownloadPath);

                strLastChar = strHttpDownloadPath.Substring(strHttpDownloadPath.Length - 1);
                strDownloadFileName = strHttpDownloadPath;
                System.IO.Directory.CreateDirectory(strDownloadFileName);

                if (strLastChar.CompareTo(@"\") == 0)
                {
                    strDownloadFileName += strHttpServerUrl.Substring(strHttpServerUrl.LastIndexOf("/") + 1);
                }
                else
                {
                    strDownloadFileName = strDownloadFileName + @"\" + strHttpServerUrl.Substring(strHttpServerUrl.LastIndexOf("/") + 1);
                }

                if (!IsPathInsideFolder(strHttpDownloadPath, strDownloadFileName))
                {
                    throw new IOException("Download file name is outside the download folder : " + strDownloadFileName);
                }

                if (System.IO.File.Exists(strDownloadFileName))
                {
                    System.IO.File.Delete(strDownloadFileName);
                }

                System.Net.WebRequest req = System.Net.WebRequest.Create(strHttpServerUrl);
                byte[] fileData = new byte[20971520];

                using (System.IO.Stream str = req.GetResponse().GetResponseStream())
                {
                    using (System.IO.FileStream fs = new System.IO.FileStream(strDownloadFileName, System.IO.FileMode.CreateNew))
                    {
                        int bytesSize = 0;
                        while ((bytesSize = str.Read(fileData, 0, fileData.Length)) > 0)
                        {
                            fs.Write(fileData, 0, bytesSize);
                            fs.Flush();
                        }

                        str.Close();
                        fs.Flush();
                        fs.Close();

                        OnLogWriteFile("HTTPDownloadAndRecording - Success");
                        strResult = "S";

                        // The play result stays "F" when playback was not asked for, so an RFDL
                        // with "S|F" can mean either that playback was not requested or that it
                        // failed.
                        if (strPlayFlag.CompareTo("Y") == 0)
                        {
                            OnLogWriteFile("HTTPDownloadAndRecording - Play : " + strDownloadFileName);
                            if (axZiPhonePlayer1.StartPlaySoundDlg(strDownloadFileName, 5) == true)
                            {
                                OnLogWriteFile("HTTPDownloadAndRecording - StartPlaySoundDlg : Success");
                                strPlayResult = "S";
                            }
                            else
                            {
                                OnLogWriteFile("HTTPDownloadAndRecording - StartPlaySoundDlg : Fail");
                            }
                        }
                        bResult = true;
                    }
                }
            }
            catch (Exception e)
            {
                OnLogWriteFile("FTPDownloadAndRecording - " + e.Message);
            }

            m_strCommandTemp = "RFDL|" + m_strMessageVersion + "|";
            m_strSendMessage = "|H|" + strDownloadFileName + "|" + strResult + "|" + strPlayResult + "|" + m_strFTPRecordingFunction;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 30);

            return bResult;

        }

        /// <summary>
        /// Downloads strFTPPath + strFTPFile over a passive connection only. It plays the file when
        /// strPlayFlag is "Y", then reports RFDL with "F", the local path, the download result and
        /// the play result. The report is sent whether or not an exception was caught.
        /// </summary>
        private bool FTPDownloadAndRecording(string strFTPIP, string strFTPID, string strFTPPW, string strFTPPort, string strFTPFile, string strLocalFile, string strFTPPath, string strPlayFlag)
        {
            bool bResult = false;
            string strResult = "F";
            string strPlayResult = "F";

            try
            {
                if (axFtpCientOCX1.OpenPassive(strFTPIP, strFTPID, strFTPPW, Int32.Parse(strFTPPort)) == true)
                {
                    Console.WriteLine(axFtpCientOCX1.RCD(strFTPPath));
                    if (axFtpCientOCX1.DownLoad(strFTPPath + strFTPFile, strLocalFile))
                    {
                        bResult = true;
                        OnLogWriteFile("FTPDownloadAndRecording Success");
                        // The connection is closed before playback starts, so the player works on
                        // a file that is already complete and the FTP session is not held open.
                        axFtpCientOCX1.Close();
                        strResult = "S";
                        if (strPlayFlag.CompareTo("Y") == 0)
                        {
                            OnLogWriteFile("FTPDownloadAndRecording Play");
                            if (axZiPhonePlayer1.StartPlaySoundDlg(strLocalFile, 5))
                            {
                                strPlayResult = "S";
                                OnLogWriteFile("FTPDownloadAndRecording Play Success");
                            }
                            else
                            {
                                OnLogWriteFile("FTPDownloadAndRecording Play Fail");
                            }
                        }
                    }
                    else
                    {
                        OnLogWriteFile("FTPDownloadAndRecording - Passive FTPDownload Fail");
                        axFtpCientOCX1.Close();
                    }
                }
                else
                {
                    OnLogWriteFile("FTPDownloadAndRecording - Open Fail");
                    axFtpCientOCX1.Close();
                }
            }
            catch (Exception e)
            {
                OnLogWriteFile("FTPDownloadAndRecording - Exception : " + e.Message);
            }

            m_strCommandTemp = "RFDL|" + m_strMessageVersion + "|";
            m_strSendMessage = "|F|" + strLocalFile + "|" + strResult + "|" + strPlayResult + "|" + m_strFTPRecordingFunction;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 30);


            return bResult;

        }


        private void OnRecordPlay()
        {
            if (m_bIsDownload == false)
            {
                if (m_strRecordURL.IndexOf("http://") >= 0 || m_strRecordURL.IndexOf("https://") >= 0)
                {
                    SetPlayerPlay(m_strRecordURL, true);
                }
                else
                {
                    SetPlayerPlay(m_strRecordURL, false);
                }
            }
            else
            {
                ThreadStart ts = new ThreadStart(OnFileDownloadThread);
                Thread t = new Thread(ts);
                t.Start();
            }
        }

        /// <summary>
        /// Reports through RequestWeb_URLPlay with the fixed values "D" and "crm req". The play
        /// result is "S" whenever HttpDownload returned true, which happens even if the player
        /// failed to start.
        /// </summary>
        private void OnFileDownloadThread()
        {
            string strSendResult = "D";
            string strSendMessage = "crm req";
            string strPlayResult = "";

            if (HttpDownload(m_strDownloadURL, m_strDownloadPath) == true)
            {
                strPlayResult = "S";
            }
            else
            {
                strPlayResult = "F";
            }
            RequestWeb_URLPlay(m_strDownloadURL, strSendResult, strSendMessage, strPlayResult);
        }

        
        /// <summary>
        /// On a right click, the tray menu is attached and then shown by invoking NotifyIcon's
        /// non-public ShowContextMenu through reflection. This depends on that private method being
        /// present in the loaded Windows Forms library.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;

                //MouseClick메소드 실행을 통한 Contextmenu 보이기
                System.Reflection.MethodInfo method =
                    typeof(NotifyIcon).GetMethod("ShowContextMenu",
                    System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.NonPublic);

                //이제 강제로 ShowContextMenu()메소드를 실행합시다.

                method.Invoke(this.notifyIcon1, null);

            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
        }

        private void OpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
        }

        private void HideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// LocationForm(true) places the bar at the top of the screen, and false places it at the
        /// bottom.
        /// </summary>
        private void TopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LocationForm(true);
        }

        private void BottomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LocationForm(false);
        }

        /// <summary>
        /// Exit from the tray menu works only when no call is active and the phone mode is off.
        /// Otherwise the click does nothing.
        /// </summary>
        private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_bIsCall == false && m_bIsTelMode == false)
            {
                OnStopService();
                OnCloseElraRex();
            }
        }

        // The menu button opens the tray menu at the bar: above the button when the bar is docked
        // at the bottom of the screen, below it when docked at the top.
        private void btnMenu_Click(object sender, EventArgs e)
        {
            // Compares the bar's top edge with the middle of the working area. With a working area
            // top of 0 and a height of 1040, a bar at Top 0 is above 520, so the menu opens below
            // the button.
            if (Top < Screen.PrimaryScreen.WorkingArea.Top + Screen.PrimaryScreen.WorkingArea.Height / 2)
            {
                contextMenuStrip1.Show(btnMenu, new System.Drawing.Point(0, btnMenu.Height), ToolStripDropDownDirection.BelowRight);
            }
            else
            {
                contextMenuStrip1.Show(btnMenu, new System.Drawing.Point(0, 0), ToolStripDropDownDirection.AboveRight);
            }
        }

        // The button has one image, so its back colour shows hover and press.
        private void btnMenu_MouseDown(object sender, MouseEventArgs e)
        {
            btnMenu.BackColor = System.Drawing.Color.Gray;
        }

        private void btnMenu_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button returns it to the hover colour, because the pointer is still
            // over it.
            btnMenu.BackColor = System.Drawing.Color.DimGray;
        }

        private void btnMenu_MouseEnter(object sender, EventArgs e)
        {
            btnMenu.BackColor = System.Drawing.Color.DimGray;
        }

        private void btnMenu_MouseLeave(object sender, EventArgs e)
        {
            // Black is the resting colour.
            btnMenu.BackColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Sends error 922 on the first not-recording report, then counts later reports without
        /// sending. When the count passes 100 it resets to 0, so the next report sends again. 922
        /// therefore goes out on reports 1, 102, 203 and so on. Reports that say recording is
        /// active leave the count unchanged.
        /// </summary>
        private void axIrLinkMedia1_DevIsRecording(object sender, AxIRLINKMEDIALib._DIrLinkMediaEvents_DevIsRecordingEvent e)
        {
            if (e.bIsRecording == false)
            {
                if (m_nRecordingFailedCount == 0)
                {
                    OnErrorSend(922, "");
                    m_nRecordingFailedCount++;
                }
                else if (++m_nRecordingFailedCount > 100)
                {
                    m_nRecordingFailedCount = 0;
                }
            }
        }

        /// <summary>
        /// Maps error numbers 1 to 6 onto codes F|803 to F|808. Any other number leaves the state
        /// empty, so the message ends in "|S|" with nothing after it.
        /// </summary>
        private void axIrLinkMedia1_MonitorError(object sender, AxIRLINKMEDIALib._DIrLinkMediaEvents_MonitorErrorEvent e)
        {
            string strState = "";
            switch (e.nErrNum)
            {
                case 1:
                    strState = "F|803";
                    break;
                case 2:
                    strState = "F|804";
                    break;
                case 3:
                    strState = "F|805";
                    break;
                case 4:
                    strState = "F|806";
                    break;
                case 5:
                    strState = "F|807";
                    break;
                case 6:
                    strState = "F|808";
                    break;
            }
            m_strCommandTemp = "MONI|" + m_strMessageVersion + "|";
            m_strSendMessage = "|S|" + strState;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 17);
        }

        /// <summary>
        /// A state of 0 is reported as S|801, and any other value as F|802.
        /// </summary>
        private void axZixMonitor1_DevMoniterState(object sender, AxZIXMONITORLib._DZixMonitorEvents_DevMoniterStateEvent e)
        {
            string strState = "";
            if (e.iState == 0)
            {
                strState = "S|801";
            }
            else
            {
                strState = "F|802";
            }

            m_strCommandTemp = "MONI|" + m_strMessageVersion + "|";
            m_strSendMessage = "|S|" + strState;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 17);
        }

        /// <summary>
        /// A monitor port of "0" selects the ZixMonitor control, and any other port selects
        /// IrLinkMedia play monitoring on that port. Any m_strMonitor other than "S" means stop.
        /// Starting through ZixMonitor sends no MONI here; the DevMoniterState event reports
        /// instead.
        /// </summary>
        private void SetMonitor()
        {
            string strResult = "F|802";
            if (m_strMonitorPort.CompareTo("0") == 0)
            {
                if (m_strMonitor == "S")
                {
                    axZixMonitor1.StartMonitor(m_strMonitorIP, "mix");
                }
                else
                {
                    if (axZixMonitor1.StopMonitor() == true)
                    {
                        strResult = "S|801";
                    }
                    m_strCommandTemp = "MONI|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|" + m_strMonitor + "|" + strResult;
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 17);
                }
            }
            else
            {
                try
                {
                    if (m_strMonitor == "S")
                    {
                        if (axIrLinkMedia1.StartPlayMonitor(m_strMonitorIP, Int32.Parse(m_strMonitorPort)) == true)
                        {
                            strResult = "S|801";
                        }
                    }
                    else
                    {
                        if (axIrLinkMedia1.StopPlayMonitor() == true)
                        {
                            strResult = "S|801";
                        }
                    }
                    m_strCommandTemp = "MONI|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|" + m_strMonitor + "|" + strResult;
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 17);
                }
                catch(Exception e)
                {
                    OnLogWriteFile("MONI Exception - " + e.Message);
                    m_strCommandTemp = "MONI|" + m_strMessageVersion + "|";
                    m_strSendMessage = "|" + m_strMonitor + "|" + strResult;
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 17);
                }

            }
        }

        /// <summary>
        /// Runs only when m_strUploadStart is "E". It uploads entries 0 through m_nUploadTotalCount
        /// inclusive, choosing FTP or HTTP per entry, and sends an SDRF for each entry. The
        /// per-entry arrays must hold at least m_nUploadTotalCount + 1 items, because they are
        /// indexed outside the try blocks.
        /// </summary>
        private void StartSDRFUploadFile()
        {
            if (m_strUploadStart.CompareTo("E") == 0)
            {
                OnLogWriteFile("StartSDRFUploadFile Start");
                string strMessageSuccess = "F";

                //파일 인덱스
                int nUploadFileCount = 0;
                //파일 업로드 통합 개수
                int nUploadTotalCountTemp = m_nUploadTotalCount + 1;
                // This starting value is replaced at the top of every pass. The reported index is
                // the array position plus one.
                int nUploadFileIndex = nUploadFileCount + 1;

                do
                {
                    nUploadFileIndex = nUploadFileCount + 1;

                    // An entry whose flag is "F" goes over FTP, and every other entry goes over
                    // HTTP.
                    if (m_strIsFTPUpload[nUploadFileCount].CompareTo("F") == 0)
                    {
                        try
                        {
                            if (FTPUpload(m_strFTPUploadIP[nUploadFileCount], m_strFTPUploadID[nUploadFileCount], m_strFTPUploadPW[nUploadFileCount], m_strFTPUploadPort[nUploadFileCount], m_strFTPUploadFileName[nUploadFileCount], m_strFTPUploadLocalFilePath[nUploadFileCount] + m_strFTPUploadLocalFileName[nUploadFileCount], m_strFTPUploadPath[nUploadFileCount]) == true)
                            {
                                OnLogWriteFile("StartSDRFUploadFile - FTPUpload Success");
                                strMessageSuccess = "S";
                            }
                            else
                            {
                                OnLogWriteFile("StartSDRFUploadFile - FTPUpload Failed");
                                strMessageSuccess = "F";
                            }
                        }
                        catch (Exception e)
                        {
                            OnLogWriteFile("StartSDRFUploadFile - Exception : " + e.Message);
                            strMessageSuccess = "F";
                        }
                        m_strCommandTemp = "SDRF|" + m_strMessageVersion + "|";
                        // Reports the total as m_nUploadTotalCount + 1 and the index counting from
                        // 1. With m_nUploadTotalCount of 2, the three messages carry 3|1, 3|2 and
                        // 3|3.
                        m_strSendMessage = "|F|" + m_strFTPUploadLocalFileName[nUploadFileCount] + "|" + m_strFTPUploadFileName[nUploadFileCount] + "|" + strMessageSuccess + "|" + nUploadTotalCountTemp.ToString() + "|" + nUploadFileIndex.ToString();
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 11);

                    }
                    else
                    {
                        try
                        {
                            if (HttpUpload(m_strHTTPUploadLocalFilePath[nUploadFileCount] + m_strHTTPUploadLocalFileName[nUploadFileCount], m_strHTTPUploadServerUrl[nUploadFileCount], m_strHTTPUploadServerPath[nUploadFileCount], m_strHTTPUploadServerChar[nUploadFileCount], "L") == true)
                            {
                                OnLogWriteFile("StartSDRFUploadFile - HTTPUpload Success");
                                strMessageSuccess = "S";
                            }
                            else
                            {
                                OnLogWriteFile("StartSDRFUploadFile - HTTPUpload Failed");
                                strMessageSuccess = "F";
                            }
                        }
                        catch (Exception e)
                        {
                            OnLogWriteFile("StartSDRFUploadFile - Exception : " + e.Message);
                            strMessageSuccess = "F";
                        }
                        m_strCommandTemp = "SDRF|" + m_strMessageVersion + "|";
                        // The HTTP report puts the local file name in both name fields, where the
                        // FTP report puts the remote name in the second field.
                        m_strSendMessage = "|H|" + m_strHTTPUploadLocalFileName[nUploadFileCount] + "|" + m_strHTTPUploadLocalFileName[nUploadFileCount] + "|" + strMessageSuccess + "|" + nUploadTotalCountTemp.ToString() + "|" + nUploadFileIndex.ToString();
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 11);
                    }
                    nUploadFileCount++;
                }
                while (m_nUploadTotalCount >= nUploadFileCount);
                OnLogWriteFile("StartSDRFUploadFile End");
            }
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
        }
    }
}
