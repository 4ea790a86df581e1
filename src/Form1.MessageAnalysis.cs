/*
 * Parses pipe-delimited command messages received over TCP and acts on them. ReceiveDataTCP trims,
 * shows and logs each message. OnMessageAnalysis then takes the command before the first pipe and
 * uses GetPipeCount and OnComparePipe to check the pipe count against the number that command
 * expects. It copies each field, in order, into shared m_ form fields. ReceiveDataTCP next picks
 * what to run: while m_bIsSetting is true, messages with a correct pipe count go to the handler
 * for the device type chosen by ZSET, ZiphoneXCommand being one of them; otherwise only monitor
 * and admin-download requests are acted on and anything else gets an NSET reply. ZiphoneXCommand
 * drives the ActiveX phone control, starts worker threads for uploads and downloads, and replies
 * through ServerSendMessage.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;							
using System.Threading;
using System.Data.OleDb;							
using System.Data.Sql;                            
using System.Web;
using ADOX;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.ServiceProcess;
using AxWMPLib;
namespace ElraRex
{
	public partial class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Splits a message of the form COMMAND|field|field|... into the form's fields. Returns 0
        /// when the pipe count matches what the command expects, 1 when there are fewer pipes and 2
        /// when there are more. Fields are still read on a mismatch, so only the return value
        /// reports it. TEST and unrecognised commands return 0 without reading any fields.
        /// </summary>
        private int OnMessageAnalysis(string strMessageAnalysis)
		{
			int nError = 0;
            // Every branch below is chosen from this value, and ZiphoneXCommand compares
            // m_strCommand again later, so it must be stored before dispatch.
            m_strCommand = GetStringFromString(strMessageAnalysis, "|");
            // pipe starts at the first separator and each GetMessageAnalysis call advances it. The
            // order of the calls in a branch is therefore the field order of the message, and
            // adding, removing or reordering a call shifts every later field.
            int pipe = strMessageAnalysis.IndexOf("|");
			int nPipeCount = GetPipeCount(strMessageAnalysis);
            // ZSET configures the session and sets m_bIsSetting so ReceiveDataTCP sends later
            // messages to a device handler. It expects 22 pipes: 8 leading fields, 5 FTP or HTTP
            // fields, 4 phone FTP fields and 5 phone timing fields. "ZSET" followed by 22 fields
            // has 22 pipes and gives nError 0.
            if (m_strCommand.CompareTo("ZSET") == 0)
            {
				m_bIsSetting = true;
				nError = OnComparePipe(nPipeCount, 22);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                // Each command stores its message number in its own slot of m_strMessageNo and in
                // m_strMessageNoTemp. The slot index (0 here, 7 for MIMT, 28 for ZOUT) matches the
                // code later passed to ServerSendMessage for that command's reply.
                m_strMessageNoTemp = m_strMessageNo[0] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strRecordCodec = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strZiPhoneType = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMyPhoneIp = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strEndPoint = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                string strIsRecord = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                // "F" selects the local FTP settings for recordings; any other value selects the
                // HTTP settings.
                m_strIsFtp = GetMessageAnalysis(strMessageAnalysis, ref pipe);

                if (m_strIsFtp.CompareTo("F") == 0)
                {
                    m_strLocalFTPServerAddr = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strLocalFTPPort = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strLocalFTPID = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strLocalFTPPW = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strLocalFTPFolder = GetMessageAnalysis(strMessageAnalysis, ref pipe);

                    // An empty FTP folder falls back to the root "/".
                    if (m_strLocalFTPFolder.Length == 0) m_strLocalFTPFolder = "/";
                }
                else
                {
                    m_strRecHTTPServer = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strRecHTTPFolder = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strRecHTTPCharacterset = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    // These two discarded reads make the HTTP branch consume five fields like the
                    // FTP branch, so the phone FTP fields after it stay aligned.
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                }

                m_strZiphoneFTPServerAddr = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                // The port is fixed at "21" and no field is consumed for it, so the next read
                // takes the phone FTP ID.
                m_strZiphoneFTPPort = "21";
                m_strZiphoneFTPID = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strZiphoneFTPPW = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strZiphoneFTPFolder = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strPickupNumber = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strFlashTime = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strDialToneTime = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strJapanCode = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strJapanCIDTime = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                
                // "U" selects UTF-8; any other value, including empty, selects EUC-KR. In the FTP
                // branch m_strRecHTTPCharacterset is not read from this message, so the value it
                // already held is compared.
                if (m_strRecHTTPCharacterset.CompareTo("U") == 0)
                {
                    m_strHTTPCharacterset = "UTF-8";
                }
                else
                {
                    m_strHTTPCharacterset = "EUC-KR";
                }

                m_strSystemMethode = "21001";
                // Recording method: "L" gives 1, "M" gives 2 and any other value gives 3.
                if (strIsRecord.CompareTo("L") == 0)
                {
                    m_nIsRecordMethode = 1;
                }
                else if (strIsRecord.CompareTo("M") == 0)
                {
                    m_nIsRecordMethode = 2;
                }
                else
                {
                    m_nIsRecordMethode = 3;
                }

                // The phone type sets m_nPhoneDevice, which ReceiveDataTCP uses to choose the
                // command handler: "1" or "2" give 1, "3" gives 3 and anything else gives 2. Every
                // branch overwrites the codec read from the message with the same fixed value.
                if (m_strZiPhoneType.CompareTo("1") == 0 || m_strZiPhoneType.CompareTo("2") == 0)
                {
                    m_nPhoneDevice = 1;
                    m_strRecordCodec = "MS-G723 Codec";
                }
                else if (m_strZiPhoneType.CompareTo("3") == 0)
                {
                    m_nPhoneDevice = 3;
                    m_strRecordCodec = "MS-G723 Codec";
					// Only device 3 gets defaults for empty timing fields: "500" for flash time
					// and "150" for dial tone time.
					if (m_strFlashTime.Length == 0) m_strFlashTime = "500";
					if (m_strDialToneTime.Length == 0) m_strDialToneTime = "150";
                }
                else
                {
                    m_nPhoneDevice = 2;
                    m_strRecordCodec = "MS-G723 Codec";
                }

			}
            else if (m_strCommand.CompareTo("CLNB") == 0)
            {
				// CLNB expects 5 pipes: version, message number, customer number, record file name
				// and phone record file name.
				nError = OnComparePipe(nPipeCount, 5);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[1] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strCustPhoneNo = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strZiphoneRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strHookOffMethode = "A";
                // The number as received stays in m_strCustPhoneNo, and the CheckHyphen result
                // goes to a separate field.
                m_strCustPhoneNoTemp = CheckHyphen(m_strCustPhoneNo);
            }
            else if (m_strCommand.CompareTo("HKON") == 0)
            {
				// HKON expects 4 pipes, and its two file names go to the change-record fields
				// rather than the record fields used by CLNB, ANPH and PUPH.
				nError = OnComparePipe(nPipeCount, 4);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[2] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strChangeRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strZiphoneChangeRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strHookOnMethode = "A";
            }
            else if (m_strCommand.CompareTo("ANPH") == 0)
            {
				// ANPH expects 4 pipes and overwrites the record file names that CLNB set.
				nError = OnComparePipe(nPipeCount, 4);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[3] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strZiphoneRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strAnswerMethode = "A";
			}
            else if (m_strCommand.CompareTo("TRAN") == 0)
            {
				// TRAN expects 4 pipes: version, message number, transfer mode and transfer
				// target.
				nError	= OnComparePipe(nPipeCount, 4);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[4] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strTransMode = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strTransfer = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strHookOnMethode = "A";

                // An empty transfer mode defaults to "B".
                if (m_strTransMode.Length == 0) m_strTransMode = "B";

                // Unlike CLNB, the CheckHyphen result replaces the transfer number itself.
                m_strTransfer = CheckHyphen(m_strTransfer);
            }
            else if (m_strCommand.CompareTo("PUPH") == 0)
            {
				// PUPH reads the same fields as ANPH but stores its message number in slot 5.
				nError = OnComparePipe(nPipeCount, 4);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[5] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strZiphoneRecordFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strAnswerMethode = "A";
			}
            else if (m_strCommand.CompareTo("RCSD") == 0)
            {
				// RCSD carries no fields, so only the bare "RCSD" passes; any pipe makes nError 2.
				nError = OnComparePipe(nPipeCount, 0);
			}
            else if (m_strCommand.CompareTo("RFPL") == 0)
            {
				// RFPL expects 6 pipes: version, message number, URL, download mode, play flag and
				// download path.
				nError = OnComparePipe(nPipeCount, 6);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[6] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strDownloadURL = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strRecordURL = m_strDownloadURL;
                string strDownloadMode = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                string strIsPlay = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strDownloadPath = GetMessageAnalysis(strMessageAnalysis, ref pipe);
			
                if (m_strRecordURL.StartsWith("http://", StringComparison.Ordinal) || m_strRecordURL.StartsWith("https://", StringComparison.Ordinal))
                {
                    // "D" sets m_bIsDownload and "U" or "L" clear it. Any other mode leaves it at
                    // its value from the previous message.
                    if (strDownloadMode.CompareTo("U") == 0)
                    {
                        m_bIsDownload = false;
                    }
                    else if (strDownloadMode.CompareTo("D") == 0)
                    {
                        m_bIsDownload = true;
                    }
                    else if (strDownloadMode.CompareTo("L") == 0)
                    {
                        m_bIsDownload = false;
                    }

                    if (strIsPlay.CompareTo("Y") == 0)
                    {
                        m_bIsPlay = true;
                    }
                    else
                    {
                        m_bIsPlay = false;
                    }
                }
                else
                {
                    m_bIsDownload = false;
                }
			}
            else if (m_strCommand.CompareTo("MIMT") == 0)
            {
				// MIMT expects 3 pipes; the mute flag is acted on by ZiphoneXCommand.
				nError = OnComparePipe(nPipeCount, 3);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[7] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMICMute = GetMessageAnalysis(strMessageAnalysis, ref pipe);
			}
            else if (m_strCommand.CompareTo("CHST") == 0)
            {
				// CHST carries only version and message number (2 pipes).
				nError = OnComparePipe(nPipeCount, 2);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[10] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
            }
            else if (m_strCommand.CompareTo("SDRF") == 0)
            {
				// SDRF describes one file per message in 13 pipes: version, message number, start
				// marker, count, FTP flag and eight file fields.
				nError = OnComparePipe(nPipeCount, 13);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[11] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strUploadStart = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strUploadCount = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                // m_nUploadTotalCount picks the array slot for this file. "S" starts a batch at
                // slot 0, and "E" with count "1" is a single-file batch at slot 0. "E" with any
                // other count, and any other marker, move to the next slot. For example S, then a
                // middle message, then E with count 3 fill slots 0, 1 and 2.
                if (m_strUploadStart.CompareTo("S") == 0)
                {
                    m_nUploadTotalCount = 0;
                }
                else if (m_strUploadStart.CompareTo("E") == 0)
                {
                    if (m_strUploadCount.CompareTo("1") == 0)
                    {
                        m_nUploadTotalCount = 0;
                    }
                    else
                    {
                        m_nUploadTotalCount++;
                    }
                }
                else
                {
                    m_nUploadTotalCount++;
                }
                // Only slots 0 to 99 are filled. At 100 or more the file fields are not read and
                // the marker is forced to "E". The counter is not reduced here, so it stays at 100
                // or above until an "S" or a single-file "E".
                if (m_nUploadTotalCount < 100)
                {
                    // The FTP flag chooses which set of arrays receives this slot; the other set
                    // keeps whatever an earlier message left in the same slot.
                    m_strIsFTPUpload[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    if (m_strIsFTPUpload[m_nUploadTotalCount].CompareTo("F") == 0)
                    {
                        m_strFTPUploadIP[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strFTPUploadID[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strFTPUploadPW[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strFTPUploadPort[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strFTPUploadFileName[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strFTPUploadPath[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strFTPUploadLocalFileName[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strFTPUploadLocalFilePath[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    }
                    else
                    {
                        m_strHTTPUploadServerUrl[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strHTTPUploadServerPath[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strHTTPUploadServerChar[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        // These three discarded fields keep the HTTP branch at eight fields, the
                        // same as the FTP branch.
                        GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strHTTPUploadLocalFileName[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                        m_strHTTPUploadLocalFilePath[m_nUploadTotalCount] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    }
                
                }
                else
                {
                    m_strUploadStart = "E";
                }
            }
            else if (m_strCommand.CompareTo("SDND") == 0)
            {
				// SDND expects 3 pipes; the requested do-not-disturb flag is compared with the
				// device state in ZiphoneXCommand.
				nError = OnComparePipe(nPipeCount, 3);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[13] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strSetDND = GetMessageAnalysis(strMessageAnalysis, ref pipe);
			}
            else if (m_strCommand.CompareTo("CLSZ") == 0)
            {
				nError = OnComparePipe(nPipeCount, 2);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[15] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
			}
            else if (m_strCommand.CompareTo("USBT") == 0)
            {
				nError = OnComparePipe(nPipeCount, 3);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[16] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strUseButton = GetMessageAnalysis(strMessageAnalysis, ref pipe);
			}
            else if (m_strCommand.CompareTo("MONI") == 0)
            {
				// MONI sets m_bIsMonitor, which ReceiveDataTCP checks when m_bIsSetting is false.
				// m_bIsMonitor is not cleared anywhere in this method.
				nError = OnComparePipe(nPipeCount, 5);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[17] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMonitor = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMonitorIP = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMonitorPort = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_bIsMonitor = true;
			}
            else if (m_strCommand.CompareTo("ZOUT") == 0)
            {
				nError = OnComparePipe(nPipeCount, 2);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[28] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
			}
            else if (m_strCommand.CompareTo("RFDL") == 0)
            {
				// RFDL expects 12 pipes: version, message number, FTP flag and nine download
				// fields in either branch.
				nError = OnComparePipe(nPipeCount, 12);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[30] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strIsFTPDownload = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                if (m_strIsFTPDownload.CompareTo("F") == 0)
                {
                    m_strFTPDownloadIP = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPDownloadID = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPDownloadPWD = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPDownloadPort = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPDownloadRemoteFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPDownloadRemoteFolderName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPDownloadLocalFileName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPDownloadLocalFolderName = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPRecordingFunction = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                }
                else
                {
                    m_strHTTPDownloadServerUrl = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    // These six discarded fields keep the HTTP branch at nine fields, so the
                    // recording function is read from the same position as in the FTP branch.
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strHTTPDownloadLocalPath = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                    m_strFTPRecordingFunction = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                }
                // This flag makes ReceiveDataTCP start the download thread when m_bIsSetting is
                // false.
                m_bIsAdminDownload = true;
			}
			else if (m_strCommand.CompareTo("AUTO") == 0)
			{
				// AUTO always turns auto answer on, and an empty time defaults to "180".
				nError = OnComparePipe(nPipeCount, 3);
                m_strMessageVersion = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strMessageNoTemp = m_strMessageNo[24] = GetMessageAnalysis(strMessageAnalysis, ref pipe);
                m_strAutoAnsTime = GetMessageAnalysis(strMessageAnalysis, ref pipe);
				m_strAutoAnsUse = "Y";
				if (m_strAutoAnsTime.Length == 0) m_strAutoAnsTime = "180";
			}
            else if (m_strCommand.CompareTo("TEST") == 0)
            {
                // TEST only echoes the message to the console. No pipe check is made, so the
                // result is 0.
                System.Console.WriteLine(strMessageAnalysis);
            }
            return nError;
        }


        /// <summary>
        /// Counts '|' characters by repeatedly cutting the string just after the next pipe. For
        /// example "ZOUT|1|7" becomes "1|7" and then "7", giving 2. An empty string or one with no
        /// pipe gives 0.
        /// </summary>
        private int GetPipeCount(string strPipe)
        {
            int nPipeCount = 0;
            bool blRun = false;
            int nLen = 0;
            if (strPipe.Length > 0)
            {
                
                do
                {
                    nLen = strPipe.IndexOf("|") + 1;
                    if (nLen != 0)
                    {
                        try
                        {
                            // When the pipe is the last character, Substring returns an empty
                            // string, and the next IndexOf gives -1, which ends the loop. If
                            // Substring throws, the loop stops with the count so far.
                            strPipe = strPipe.Substring(nLen);
                            blRun = true;
                            nPipeCount++;
                        }
                        catch (Exception e)
                        {
                            blRun = false;
                            Console.WriteLine(e.Message);
                        }
                    }
                    else
                    {
                        blRun = false;
                        
                    }
                    
                } while (blRun);

                
            }
            return nPipeCount;
        }
		/// <summary>
		/// Maps the actual and expected pipe counts to 0 for equal, 1 for fewer and 2 for more. For
		/// example "HKON|v|n|a" has 3 pipes against 4 expected, giving 1.
		/// </summary>
		private int OnComparePipe(int nPipe, int nCompare)
		{
			int nError = 0;
			if (nPipe == nCompare)
			{
				nError = 0;
			}
			else if (nPipe < nCompare)
			{
				nError = 1;
			}
			else if (nPipe > nCompare)
			{
				nError = 2;
			}
			return nError;
		}
		/// <summary>
		/// Entry point for each received message. After parsing, it decides what to run from the
		/// flags that OnMessageAnalysis left.
		/// </summary>
		private void ReceiveDataTCP(string strReceiveData)
		{
			strReceiveData = strReceiveData.Trim();
            textBox_ReceiveMessage.Text = strReceiveData;
			// The message is logged before parsing, so malformed messages are recorded too.
			OnLogWriteFile("Receive - " + strReceiveData);
			m_strReceiveMessage = strReceiveData;
			
			int nError = OnMessageAnalysis(m_strReceiveMessage);
			// m_bIsSetting stays true from a ZSET until a successful ZOUT logout clears it, so
			// every message in between takes this branch.
			if (m_bIsSetting)
			{
				if (nError == 0)
				{
					// Every well-formed message in this mode, not only ZSET, turns the CRM
					// indicator on before dispatch. The device number set by ZSET selects the
					// handler: 1 for ZiphoneX, 2 for ZiphoneXusb and any other value for Ziphone2.
					SetCRMOnOffBMP(true);
					
					if (m_nPhoneDevice == 1)
					{
						ZiphoneXCommand(strReceiveData);
					}
					else if (m_nPhoneDevice == 2)
					{
						ZiphoneXusbCommand(strReceiveData);
					}
					else
					{
						Ziphone2Command(strReceiveData);
					}
				}
				else if (nError == 2)
				{
					// A message with too many pipes gets error 913 and one with too few gets 914;
					// neither is dispatched.
					OnErrorSend(913, "");
				}
				else if (nError == 1)
				{
					OnErrorSend(914, "");
				}
			}
			else
			{
				// When m_bIsSetting is false, a monitor request takes priority over an admin
				// download.
				if (m_bIsMonitor)
				{
					SetMonitor();
				}
				else if (m_bIsAdminDownload)
				{
					// The download runs on a new thread, and the method returns without sending a
					// reply itself.
					ThreadStart thdStart = new ThreadStart(this.DownloadAndRecordingThread);
					Thread thdMyThread = new Thread(thdStart);
					thdMyThread.Start();
					return;
				}
				else
				{
					
					// Any other message is answered with NSET carrying the received version and
					// code 26.
					m_strCommandTemp  = "NSET|" + m_strMessageVersion + "|";
					m_strSendMessage  = "";
					ServerSendMessage(m_strCommandTemp, m_strSendMessage, 26);
				}
			}
			
		}
	    /// <summary>
	    /// Carries out a parsed command on the ZiphoneX ActiveX control. Each branch returns after
	    /// acting, and a command without a branch, including TEST, is answered with error 904.
	    /// </summary>
	    private void ZiphoneXCommand(string strReceiveData)
		{
			if (this.m_strCommand.CompareTo("ZSET") == 0)
			{
				// While m_bIsFirstConnect is set, ZSET only replies with the PC address, phone
				// version, phone address, phone number and a value taken from
				// Environment.SystemDirectory. It returns without configuring the phone.
				if (this.m_bIsFirstConnect)
				{
					this.m_strCommandTemp = "ZSET|" + this.m_strMessageVersion + "|";
					this.m_strSendMessage = "|107|" + this.m_strMyPCIp + "|" + this.m_strZiPhoneVersion + "|" + this.m_strMyPhoneIp + "|" + this.m_strMyPhoneNo + "|" + GetStringFromString(Environment.SystemDirectory, 0, 1);
					this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 0);
					return;
				}
                // Device logging is switched on before SettingZiPhone runs. If setup returns
                // false, the server receives error 916.
                axZiPhonex1.SetCreateLog(1);
				if (this.SettingZiPhone(true))
				{
					return;
				}
				this.OnErrorSend(916, "Can not Connect ZiphoneX");

			}
			else
				if (this.m_strCommand.CompareTo("CLNB") == 0)
				{
					this.OnCallNumber();
					return;
				}
				else
					if (this.m_strCommand.CompareTo("HKON") == 0)
					{
						this.OnHookOn();
						return;
					}
					else
						if (this.m_strCommand.CompareTo("ANPH") == 0)
						{
							this.OnAnswerPhone();
							return;
						}
						else
							if (this.m_strCommand.CompareTo("TRAN") == 0)
							{
								this.OnTransfer();
								return;
							}
							else
								if (this.m_strCommand.CompareTo("PUPH") == 0)
								{
									this.OnPickUp();
									return;
								}
								else
									if (this.m_strCommand.CompareTo("RCSD") == 0)
									{
										// RCSD is accepted with no action and no reply.
										return;
									}
									else
										if (this.m_strCommand.CompareTo("RFPL") == 0)
										{
											this.OnRecordPlay();
											return;
										}
										else
											if (this.m_strCommand.CompareTo("MIMT") == 0)
											{
												// m_bIsMICMute is compared with the requested flag.
												// Requesting "N" while it is set, or "F" while it is
												// clear, gets a direct MIMT reply echoing the flag
												// with code 7 and no device call. Every other case
												// calls SetMicMute and sends no reply from here.
												if (this.m_bIsMICMute)
												{
													if (this.m_strMICMute.CompareTo("N") == 0)
													{
														this.m_strCommandTemp = "MIMT|" + this.m_strMessageVersion + "|";
														this.m_strSendMessage = "|" + this.m_strMICMute;
														this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 7);
														return;
													}
													this.axZiPhonex1.SetMicMute();
													return;
												}
												else
												{
													if (this.m_strMICMute.CompareTo("F") == 0)
													{
														this.m_strCommandTemp = "MIMT|" + this.m_strMessageVersion + "|";
														this.m_strSendMessage = "|" + this.m_strMICMute;
														this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 7);
														return;
													}
													this.axZiPhonex1.SetMicMute();
													return;
												}
											}
											else
												if (this.m_strCommand.CompareTo("CHST") == 0)
												{
													// The settings are shown before the CHST reply,
													// which has an empty body and code 10.
													this.ShowSettings();
													this.m_strCommandTemp = "CHST|" + this.m_strMessageVersion + "|";
													this.m_strSendMessage = "";
													this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 10);
													return;
												}
												else
													if (this.m_strCommand.CompareTo("SDRF") == 0)
													{
														// The upload runs on its own thread and works from
														// the upload arrays that SDRF parsing filled.
														ThreadStart thdStart = new ThreadStart(this.StartSDRFUploadFile);
														Thread thdMyThread = new Thread(thdStart);
														thdMyThread.Start();
														return;
													}
													else
														if (this.m_strCommand.CompareTo("SDND") == 0)
														{
															// Works like MIMT, but against m_bIsDND. "N" with
															// DND clear, or any other value with DND set, calls
															// SetDND. The remaining cases reply "|N" or "|F"
															// with code 13.
															if (this.m_strSetDND.CompareTo("N") == 0)
															{
																if (!this.m_bIsDND)
																{
																	this.axZiPhonex1.SetDND();
																	return;
																}
																this.m_strCommandTemp = "SDND|" + this.m_strMessageVersion + "|";
																this.m_strSendMessage = "|N";
																this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 13);
																return;
															}
															else
															{
																if (this.m_bIsDND)
																{
																	this.axZiPhonex1.SetDND();
																	return;
																}
																this.m_strCommandTemp = "SDND|" + this.m_strMessageVersion + "|";
																this.m_strSendMessage = "|F";
																this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 13);
																return;
															}
														}
														else
															if (this.m_strCommand.CompareTo("CLSZ") == 0)
															{
																// The service is stopped before the application is
																// closed.
																OnStopService();
																this.OnCloseElraRex();
																return;
															}
															else
																if (this.m_strCommand.CompareTo("USBT") == 0)
																{
																	// "U" passes 0 to both SetPickUpDisable and
																	// SetKeyPadUse, and any other value passes 1. The
																	// reply is "T" only when SetKeyPadUse returns true,
																	// and it is sent with code 16.
																	string strResult = "F";
																	if (this.m_strUseButton.CompareTo("U") == 0)
																	{
																		this.axZiPhonex1.SetPickUpDisable(0);
																		if (this.axZiPhonex1.SetKeyPadUse(0))
																		{
																			strResult = "T";
																		}
																		else
																		{
																			strResult = "F";
																		}
																	}
																	else
																	{
																		this.axZiPhonex1.SetPickUpDisable(1);
																		if (this.axZiPhonex1.SetKeyPadUse(1))
																		{
																			strResult = "T";
																		}
																		else
																		{
																			strResult = "F";
																		}
																	}
																	this.m_strCommandTemp = "USBT|" + this.m_strMessageVersion + "|";
																	this.m_strSendMessage = "|" + strResult;
																	this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 16);
																	return;
																}
																else
																	if (this.m_strCommand.CompareTo("MONI") == 0)
																	{
																		SetMonitor();
																		return;
																	}
																	else
																		if (this.m_strCommand.CompareTo("ZOUT") == 0)
																		{
																			// The reply is "104" unless OnLogOut returns true.
																			// In that case it is "103", both indicators go off,
																			// and m_bIsSetting is cleared so later messages take
																			// the non-setting path of ReceiveDataTCP.
																			string strResult = "104";
																			if (OnLogOut())
																			{
																				strResult = "103";
																				SetCRMOnOffBMP(false);
																				SetZiPhoneOnOffBMP(false);
																				m_bIsSetting = false;
																			}
																			
																			this.m_strCommandTemp = "ZOUT|" + this.m_strMessageVersion + "|";
																			this.m_strSendMessage = "|" + strResult;
																			this.ServerSendMessage(this.m_strCommandTemp, this.m_strSendMessage, 28);
																			return;
																		}
																		else
																			if (this.m_strCommand.CompareTo("RFDL") == 0)
																			{
																				// RFDL runs the same download thread as the
																				// admin-download path in ReceiveDataTCP, using the
																				// fields parsed from this message.
																				ThreadStart thdStart = new ThreadStart(this.DownloadAndRecordingThread);
																				Thread thdMyThread = new Thread(thdStart);
																				thdMyThread.Start();
																				return;
																			}
																			else
																				this.OnErrorSend(904, "");
		}

        
    
	}
}
