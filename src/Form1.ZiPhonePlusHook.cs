/*
 * Handles phone-device events for a call: hook changes, key input, mute toggles and the creation
 * of recording files. It drives the phone control, the recording control, the server message
 * channel and the TB_LOG table. When the handset goes off-hook, m_nIsInBound and m_strCommand
 * decide the path. An inbound answer goes through Inbound and updates an existing log row. An
 * outbound call (CLNB), a pickup (PUPH) or a plain manual off-hook inserts a new row, and each
 * path picks a codec, builds a dated record path and starts writing the recording. On hook-on the
 * row is closed with end times and m_nIndexDB moves forward, so the file name and index set during
 * a call must stay in step with the later recording-file events.
 */
using System;
using System.Windows.Forms;

using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;

namespace ElraRex
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Answers an inbound call by taking the phone off-hook, starting a recording and reporting
		/// to the server. With bAutoAns false it sends ANPH and updates the existing row at
		/// m_nIndexDB. With bAutoAns true it sends ATCL with the caller ID and writes nothing to
		/// the database. It never inserts a row, so the manual case relies on a row already
		/// existing at m_nIndexDB.
		/// </summary>
		private void Inbound(Boolean bAutoAns)
		{
			string strBoxFlag = "T";//0
			m_bIsTelMode = true;

			// When IsOnOffMode reports true, instruction 171 is sent before the off-hook
			// instruction 166. The CLNB and PUPH paths repeat this pair; the manual off-hook path
			// sends only 166.
			if(axZiPhonePlus1.IsOnOffMode())
				axZiPhonePlus1.SetInstruct(171);
		
			axZiPhonePlus1.SetInstruct(166); //hook off

			axIrLinkMedia1.SetRecordZiphone(true);

			// If the configured codec cannot be selected, the field is replaced with "MS-G723
			// Codec". This happens before GetRecordFileName runs, so the generated name gets the
			// matching "wav" extension.
			if(!axIrLinkMedia1.CodecSelect(m_strRecordCodec))
			{
				m_strRecordCodec = "MS-G723 Codec";
				axIrLinkMedia1.CodecSelect(m_strRecordCodec);
			}
			m_strRecordLocalPath = GetRecordPath();//1
			// A record name that is already set is reused. Only an empty name is generated, and
			// since Inbound does not set m_strCallStartDate or m_strCallStartTime, a generated
			// name uses whatever values those fields already hold.
			if (m_strRecordFileName.Length == 0)
			{
				m_strRecordFileName = GetRecordFileName();//2
			}
			m_strRecordFullPath = m_strRecordLocalPath + m_strRecordFileName;
			string szTempDate = "";

			// Only the time part is kept in a field; the date goes to a local that is not used
			// further.
			GetWindowTime(ref szTempDate,ref m_strConnectStartTime); //3
			//record start
			
			axIrLinkMedia1.SetRecordZiphone(true);//4
			// Capture starts before the file write. The recording control later reports the
			// created file to axIrLinkMedia1_DevCreateRecordFile, which compares that path with
			// m_strRecordFullPath.
			axIrLinkMedia1.SetWaveStart(1);//5
			axIrLinkMedia1.SetWriteFileStart(1, m_strRecordFullPath); //6

			m_strAgentStartTime = m_strConnectStartTime;

			// An empty answer method defaults to "M" before it is sent or logged.
			if(m_strAnswerMethode.Length == 0)
				m_strAnswerMethode = "M";

			if (!bAutoAns)
			{
				m_strCallFlag = "U";
				m_strCommandTemp = "ANPH|" + m_strMessageVersion + "|"; 
				m_strSendMessage = "|" + m_strAnswerMethode + "|" + strBoxFlag; 
				ServerSendMessage(m_strCommandTemp,m_strSendMessage,3);
				//log db start
				String strQuery = "UPDATE TB_LOG SET Connect_Start_Time = '" + SqlEscape(m_strConnectStartTime) + 
						"', Answer_Methode = '" + SqlEscape(m_strAnswerMethode) +
						"', CallFlag = '" + SqlEscape(m_strCallFlag) + 
					"' WHERE [Index] = " + m_nIndexDB;

				// Updates only Connect_Start_Time, Answer_Methode and CallFlag on the row whose
				// Index equals m_nIndexDB.
				m_CMyMdb.UpdateDB(strQuery); // 7
			}
			else
			{
				// The auto-answer path flags the call "A" and reports the caller ID m_strCID
				// instead of the answer method.
				m_strCallFlag = "A";
				m_strCommandTemp = "ATCL|" + m_strMessageVersion + "|"; 
				m_strSendMessage = "|" + strBoxFlag + "|" + m_strCID; 
				ServerSendMessage(m_strCommandTemp,m_strSendMessage,3);
			}	
		}
		
		/// <summary>
		/// A hookFlag of 3 is treated as off-hook and every other value as hook-on. Off-hook is
		/// tested in this order: inbound (m_nIsInBound 1), then the CLNB command, then PUPH, and
		/// otherwise a manual lift. Hook-on does anything only while m_bIsTelMode is true.
		/// </summary>
		private void axZiPhonePlus1_DevHook(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevHookEvent e)
		{
			OnLogWriteFile("axZiPhonePlus1_DevHook - " + e.hookFlag.ToString());
			String strBoxFlag = "";   
			String strQuery;
			if (e.hookFlag == 3)  //1.off-hook
			{
				try
				{
					// When the recording device check returns false, IZSD is sent with "|N|M". An
					// exception from the check is swallowed so the off-hook handling still runs.
					if(!axIrLinkMedia1.IsZiphoneSoundDevice() )
					{
						OnLogWriteFile("DevHook - Is not ziphone sound device");
						
						m_strCommandTemp = "IZSD|" + m_strMessageVersion + "|";
						m_strSendMessage = "|N|M";
						ServerSendMessage(m_strCommandTemp,m_strSendMessage,0);
					}
				}
				catch(Exception)
				{}
			 
				// Auto answer is used only when m_strAutoAnsUse is exactly "Y" and m_bIsAutoAns is
				// true; every other combination answers manually.
				if (m_nIsInBound == 1)
				{
					if (m_strAutoAnsUse.CompareTo("Y") == 0)
					{
						if (m_bIsAutoAns)
							 Inbound(true);
						 else
							Inbound(false);
					}
					else
					{
						Inbound(false);
					}
				}	
				else if (m_strCommand.CompareTo("CLNB") == 0)  //call to bank
				{
					// For an outbound call, m_nIsInBound becomes 2 and the dial string comes from
					// m_strCustPhoneNoTemp. The log row and the CLNB message use m_strCustPhoneNo.
					m_strCallFlag = "U";
					m_bIsTelMode = true;
					strBoxFlag = "T";	
			
					m_nIsInBound = 2;
					axZiPhonePlus1.SetDialStr(m_strCustPhoneNoTemp);
					if(axZiPhonePlus1.IsOnOffMode()) // on hook off
						axZiPhonePlus1.SetInstruct(171);					
					
					axZiPhonePlus1.SetInstruct(166); //hook off

					axIrLinkMedia1.SetRecordZiphone(true);

					if(!axIrLinkMedia1.CodecSelect(m_strRecordCodec))
					{
						m_strRecordCodec = "MS-G723 Codec";
						axIrLinkMedia1.CodecSelect(m_strRecordCodec);
					}
			
					// Call start, connect start and agent start share one timestamp, and the
					// record file name is built from this call's start date and time.
					GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);

					m_strRecordLocalPath = GetRecordPath();//1

					if (m_strRecordFileName.Length == 0)
					{
						m_strRecordFileName = GetRecordFileName();//2
					}
					m_strRecordFullPath = m_strRecordLocalPath + m_strRecordFileName;

					// Connect start and agent start are both set to the call start time captured
					// just above.
					m_strConnectStartTime = m_strAgentStartTime = m_strCallStartTime;

					// Inserts a new row with 32 columns and 32 values in matching order, so a
					// column added here needs a value at the same position. The end date and time
					// start out as the start values, and the hook-on update replaces them. In_Out
					// is 'O'.
					strQuery = "insert into [TB_LOG]"
						+ " ([Call_Start_Date]"                  //Call_Start_Date
						+ ", [Call_Start_Time]"
						+ ", [Call_End_Date]"
						+ ", [Call_End_Time]"
						+ ", [Connect_Start_Time]"
						+ ", [Phone_VER]"
						+ ", [Phone_IP]"
						+ ", [PC_IP]"
						+ ", [System_Methode]"
						+ ", [HookOff_Methode]"
						+ ", [Cust_Phone]"
						+ ", [Agent_Phone]"
						+ ", [Rec_Codec]"
						+ ", [Rec_Name]"
						+ ", [Rec_Http_Server]"
						+ ", [Rec_Http_Port]"
						+ ", [Rec_Http_Folder]"
						+ ", [Rec_Http_Methode]"
						+ ", [Rec_Http_Char]"
						+ ", [Rec_Local_Path]"
						+ ", [SIP_Call_ID]"
						+ ", [ZiPhone_Type]"
						+ ", [CallFlag]"
						+ ", [Rec_FTP_IP_MEM]"
						+ ", [Rec_FTP_Port_MEM]"
						+ ", [Rec_FTP_ID_MEM]"
						+ ", [Rec_FTP_PW_MEM]"
						+ ", [Rec_FTP_IP_PC]"
						+ ", [Rec_FTP_Port_PC]"
						+ ", [Rec_FTP_ID_PC]"
						+ ", [Rec_FTP_PW_PC]"
						
						+ ", [In_Out])"	
						+ " values ('" + SqlEscape(m_strCallStartDate)
						+ "', '" + SqlEscape(m_strCallStartTime)
						+ "', '" + SqlEscape(m_strCallStartDate)
						+ "', '" + SqlEscape(m_strCallStartTime)
						+ "', '" + SqlEscape(m_strConnectStartTime)					
						+ "', '" + SqlEscape(m_strZiPhoneVersion)
						+ "', '" + SqlEscape(m_strMyPhoneIp)
						+ "', '" + SqlEscape(m_strMyPCIp)
						+ "', '" + SqlEscape(m_strSystemMethode)
						+ "', '" + SqlEscape(m_strHookOffMethode)
						+ "', '" + SqlEscape(m_strCustPhoneNo)
						+ "', '" + SqlEscape(m_strMyPhoneNo)
						+ "', '" + SqlEscape(m_strRecordCodec)
						+ "', '" + SqlEscape(m_strRecordFileName)

						+ "', '" + SqlEscape(m_strRecHTTPServer)
						+ "', '" + SqlEscape(m_strRecHTTPPort)
						+ "', '" + SqlEscape(m_strRecHTTPFolder)
						+ "', '" + SqlEscape(m_strRecHTTPStoreMethode)
						+ "', '" + SqlEscape(m_strRecHTTPCharacterset)

						+ "', '" + SqlEscape(m_strRecordLocalPath)
						+ "', '" + SqlEscape(m_strSipCallID)
						+ "', '" + SqlEscape(m_strZiPhoneType)
						+ "','" + SqlEscape(m_strCallFlag)
						+ "','" + SqlEscape(m_strZiphoneFTPServerAddr)
						+ "','" + SqlEscape(m_strZiphoneFTPPort)						
						+ "','" + SqlEscape(m_strZiphoneFTPID)
						+ "','" + SqlEscape(m_strZiphoneFTPPW)

						+ "','" + SqlEscape(m_strLocalFTPServerAddr)
						+ "','" + SqlEscape(m_strLocalFTPPort)						
						+ "','" + SqlEscape(m_strLocalFTPID)
						+ "','" + SqlEscape(m_strLocalFTPPW)

						+ "','O')";

			 
					// The new row's index is not read here. Hook-on finds it later through
					// GetDBLastIndex.
					m_CMyMdb.InsertDB(strQuery);
					m_strCommandTemp = "CLNB|" + m_strMessageVersion + "|"; 
					m_strSendMessage = "|" + m_strHookOffMethode + "|" + m_strCustPhoneNo + "|" + strBoxFlag; 
					ServerSendMessage(m_strCommandTemp,m_strSendMessage,1);

					//record start
					axIrLinkMedia1.SetRecordZiphone(true);
					axIrLinkMedia1.SetWaveStart(1);
					axIrLinkMedia1.SetWriteFileStart(1, m_strRecordFullPath);
				}
				else if (m_strCommand.CompareTo("PUPH") == 0)
				{	// 그룹 PICK UP
					// A group pickup flags the call "P", sets m_nIsInBound to 1 and dials
					// m_strPickupNumber. Unlike CLNB, it sends its message before inserting the
					// row, and it logs the row as 'I'.
					m_strCallFlag = "P";
					m_bIsTelMode = true;
					strBoxFlag = "T";

					m_nIsInBound = 1;

					GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);

					m_strConnectStartTime = m_strAgentStartTime = m_strCallStartTime;

					axZiPhonePlus1.SetDialStr(m_strPickupNumber);
					
					if(axZiPhonePlus1.IsOnOffMode()) 
						axZiPhonePlus1.SetInstruct(171);
		
					axZiPhonePlus1.SetInstruct(166); //hook off

					if(!axIrLinkMedia1.CodecSelect(m_strRecordCodec))
					{
						m_strRecordCodec = "MS-G723 Codec";
						axIrLinkMedia1.CodecSelect(m_strRecordCodec);
					}

					m_strRecordLocalPath = GetRecordPath();//1

					// Both branches build the same full path. A generated name uses the call start
					// captured just above.
					if (m_strRecordFileName.Length == 0)
					{
						m_strRecordFileName = GetRecordFileName();//2
						m_strRecordFullPath = m_strRecordLocalPath + m_strRecordFileName;
					}
					else
					{
						m_strRecordFullPath = m_strRecordLocalPath + m_strRecordFileName;
					}

					m_strCommandTemp = "PUPH|" + m_strMessageVersion + "|"; 
					m_strSendMessage = "|" + m_strAnswerMethode + "|" + strBoxFlag; 
					ServerSendMessage(m_strCommandTemp, m_strSendMessage, 5);

					//log db start
					strQuery = "insert into [TB_LOG]"
						+ " ([Call_Start_Date]"                  //Call_Start_Date
						+ ", [Call_Start_Time]"
						+ ", [Call_End_Date]"
						+ ", [Call_End_Time]"
						+ ", [Connect_Start_Time]"
						+ ", [Phone_VER]"
						+ ", [Phone_IP]"
						+ ", [PC_IP]"
						+ ", [System_Methode]"
						+ ", [HookOff_Methode]"
						+ ", [Cust_Phone]"
						+ ", [Agent_Phone]"
						+ ", [Rec_Codec]"
						+ ", [Rec_Name]"
						+ ", [Rec_Http_Server]"
						+ ", [Rec_Http_Port]"
						+ ", [Rec_Http_Folder]"
						+ ", [Rec_Http_Methode]"
						+ ", [Rec_Http_Char]"
						+ ", [Rec_Local_Path]"
						+ ", [SIP_Call_ID]"
						
						+ ", [ZiPhone_Type]"
						+ ", [CallFlag]"
					
						+ ", [Rec_FTP_IP_MEM]"
						+ ", [Rec_FTP_Port_MEM]"
						+ ", [Rec_FTP_ID_MEM]"
						+ ", [Rec_FTP_PW_MEM]"
						+ ", [Rec_FTP_IP_PC]"
						+ ", [Rec_FTP_Port_PC]"
						+ ", [Rec_FTP_ID_PC]"
						+ ", [Rec_FTP_PW_PC]"

					

						+ ", [In_Out])"	      
						+ " values ('" + SqlEscape(m_strCallStartDate)
						+ "','" + SqlEscape(m_strCallStartTime)
						+ "', '" + SqlEscape(m_strCallStartDate)
						+ "','" + SqlEscape(m_strCallStartTime)
						+ "', '" + SqlEscape(m_strConnectStartTime)					
						+ "','" + SqlEscape(m_strZiPhoneVersion)

						+ "', '" + SqlEscape(m_strMyPhoneIp)
						+ "', '" + SqlEscape(m_strMyPCIp)
						+ "', '" + SqlEscape(m_strSystemMethode)
						+ "', '" + SqlEscape(m_strHookOffMethode)
						+ "', '" + SqlEscape(m_strCustPhoneNo)
						+ "', '" + SqlEscape(m_strMyPhoneNo)
						+ "', '" + SqlEscape(m_strRecordCodec)
						+ "', '" + SqlEscape(m_strRecordFileName)
						+ "', '" + SqlEscape(m_strRecHTTPServer)
						+ "', '" + SqlEscape(m_strRecHTTPPort)
						+ "', '" + SqlEscape(m_strRecHTTPFolder)
						+ "', '" + SqlEscape(m_strRecHTTPStoreMethode)
						+ "', '" + SqlEscape(m_strRecHTTPCharacterset)

						+ "', '" + SqlEscape(m_strRecordLocalPath)
						+ "', '" + SqlEscape(m_strSipCallID)
					
						+ "', '" + SqlEscape(m_strZiPhoneType)
						+ "','" + SqlEscape(m_strCallFlag)
						+ "','" + SqlEscape(m_strZiphoneFTPServerAddr)
						+ "','" + SqlEscape(m_strZiphoneFTPPort)						
						+ "','" + SqlEscape(m_strZiphoneFTPID)
						+ "','" + SqlEscape(m_strZiphoneFTPPW)

						+ "','" + SqlEscape(m_strLocalFTPServerAddr)
						+ "','" + SqlEscape(m_strLocalFTPPort)						
						+ "','" + SqlEscape(m_strLocalFTPID)
						+ "','" + SqlEscape(m_strLocalFTPPW)
					
						+ "','I')";

					// Uses the same 32-column layout as the outbound insert, but In_Out is 'I'.
					m_CMyMdb.InsertDB(strQuery); // 7

					//record start
					axIrLinkMedia1.SetRecordZiphone(true);
					axIrLinkMedia1.SetWaveStart(1);
					axIrLinkMedia1.SetWriteFileStart(1, m_strRecordFullPath);
				}
				else
				{
					// A manual lift with no pending command. It forces HookOff_Methode to "M",
					// sets no dial string and sends only instruction 166.
					m_strCallFlag = "U";
					m_bIsTelMode = true;
					strBoxFlag = "T";
			
					m_nIsInBound = 2;
					m_strHookOffMethode = "M";

					axZiPhonePlus1.SetInstruct(166);

					//record start
					axIrLinkMedia1.SetRecordZiphone(true);

					if(!axIrLinkMedia1.CodecSelect(m_strRecordCodec))
					{
						m_strRecordCodec = "MS-G723 Codec";
						axIrLinkMedia1.CodecSelect(m_strRecordCodec);
					}

					GetWindowTime( ref m_strCallStartDate, ref m_strCallStartTime);

					m_strConnectStartTime = m_strAgentStartTime = m_strCallStartTime;

					m_strRecordLocalPath = GetRecordPath();//1
					// Unlike the other paths, this one always regenerates the name, so a leftover
					// m_strRecordFileName is never reused here.
					m_strRecordFileName = GetRecordFileName();//2
					m_strRecordFullPath = m_strRecordLocalPath + m_strRecordFileName;
							
					strQuery = "insert into [TB_LOG]"
						+ " ([Call_Start_Date]"                  //Call_Start_Date
						+ ", [Call_Start_Time]"
						+ ", [Call_End_Date]"
						+ ", [Call_End_Time]"
						+ ", [Connect_Start_Time]"
						+ ", [Phone_VER]"
						+ ", [Phone_IP]"
						+ ", [PC_IP]"
						+ ", [System_Methode]"
						+ ", [HookOff_Methode]"
						+ ", [Cust_Phone]"
						+ ", [Agent_Phone]"
						+ ", [Rec_Codec]"
						+ ", [Rec_Name]"
						+ ", [Rec_Http_Server]"
						+ ", [Rec_Http_Port]"
						+ ", [Rec_Http_Folder]"
						+ ", [Rec_Http_Methode]"
						+ ", [Rec_Http_Char]"
						+ ", [Rec_Local_Path]"
						+ ", [SIP_Call_ID]"
						
						+ ", [ZiPhone_Type]"
						+ ", [CallFlag]"
					
						+ ", [Rec_FTP_IP_MEM]"
						+ ", [Rec_FTP_Port_MEM]"
						+ ", [Rec_FTP_ID_MEM]"
						+ ", [Rec_FTP_PW_MEM]"
						+ ", [Rec_FTP_IP_PC]"
						+ ", [Rec_FTP_Port_PC]"
						+ ", [Rec_FTP_ID_PC]"
						+ ", [Rec_FTP_PW_PC]"

						+ ", [In_Out])"	            
						+ " values ('" + SqlEscape(m_strCallStartDate)
						+ "', '" + SqlEscape(m_strCallStartTime)
						+ "', '" + SqlEscape(m_strCallStartDate)
						+ "', '" + SqlEscape(m_strCallStartTime)
						+ "', '" + SqlEscape(m_strConnectStartTime)
						+ "', '" + SqlEscape(m_strZiPhoneVersion)
						+ "', '" + SqlEscape(m_strMyPhoneIp)
						+ "', '" + SqlEscape(m_strMyPCIp)
						+ "', '" + SqlEscape(m_strSystemMethode)
						+ "', '" + SqlEscape(m_strHookOffMethode)
						+ "', '" + SqlEscape(m_strCustPhoneNo)
						+ "', '" + SqlEscape(m_strMyPhoneNo)
						+ "', '" + SqlEscape(m_strRecordCodec)
						+ "', '" + SqlEscape(m_strRecordFileName)
						+ "', '" + SqlEscape(m_strRecHTTPServer)
						+ "', '" + SqlEscape(m_strRecHTTPPort)
						+ "', '" + SqlEscape(m_strRecHTTPFolder)
						+ "', '" + SqlEscape(m_strRecHTTPStoreMethode)
						+ "', '" + SqlEscape(m_strRecHTTPCharacterset)

						+ "', '" + SqlEscape(m_strRecordLocalPath)
						+ "', '" + SqlEscape(m_strSipCallID)
					
						+ "', '" + SqlEscape(m_strZiPhoneType)
						+ "','" + SqlEscape(m_strCallFlag)
						+ "','" + SqlEscape(m_strZiphoneFTPServerAddr)
						+ "','" + SqlEscape(m_strZiphoneFTPPort)						
						+ "','" + SqlEscape(m_strZiphoneFTPID)
						+ "','" + SqlEscape(m_strZiphoneFTPPW)

						+ "','" + SqlEscape(m_strLocalFTPServerAddr)
						+ "','" + SqlEscape(m_strLocalFTPPort)						
						+ "','" + SqlEscape(m_strLocalFTPID)
						+ "','" + SqlEscape(m_strLocalFTPPW)
					
						+ "','O')";

					// The row is inserted first, then CLNB is sent, then recording starts, the
					// same order as the CLNB path.
					m_CMyMdb.InsertDB(strQuery); // 7
					m_strCommandTemp = "CLNB|" + m_strMessageVersion + "|"; 
					m_strSendMessage = "|" + m_strHookOffMethode + "|" + m_strCustPhoneNo + "|" + strBoxFlag; 
					ServerSendMessage(m_strCommandTemp,m_strSendMessage,1);
					
					axIrLinkMedia1.SetRecordZiphone(true);
					axIrLinkMedia1.SetWaveStart(1);
					axIrLinkMedia1.SetWriteFileStart(1, m_strRecordFullPath);
				}
			}
			else  
			{  				
				// m_bIsTelMode is cleared just below, so a repeated hook-on event, or one with no
				// earlier off-hook, does nothing.
				if (m_bIsTelMode)
				{
					m_bIsGetCIDForAutoAns = false; //auto answering

					m_bIsTransfer = false;
					m_strPartnerByeFlag = "1";
					m_bIsTelMode = false;
					strBoxFlag = "P";
				
					// Wave capture is stopped and instruction 167 is sent before the end time is
					// taken.
					axIrLinkMedia1.SetWaveStart(0);
					axZiPhonePlus1.SetInstruct(167);

					GetWindowTime(ref m_strCallEndDate, ref m_strCallEndTime);
					// The hook-on method keeps its earlier value only when the current command is
					// HKON; any other command sets it to "M".
					if (m_strCommand.CompareTo("HKON") != 0)
						m_strHookOnMethode = "M";

					m_strConnectEndTime = m_strAgentEndTime = m_strCallEndTime;

					m_strCommandTemp = "HKON|" + m_strMessageVersion + "|"; 
					m_strSendMessage = "|" + m_strHookOnMethode + "|" + strBoxFlag; 
					ServerSendMessage(m_strCommandTemp,m_strSendMessage,2);
					// The index is re-read before the update so that the update hits the newest
					// row, normally the one inserted at off-hook.
					m_nIndexDB = GetDBLastIndex();

					strQuery = "UPDATE TB_LOG SET Connect_End_Time = '" + SqlEscape(m_strConnectEndTime) + "', " 
						+ "HookOn_Methode = '" + SqlEscape(m_strHookOnMethode) + "', "
						+ "Call_End_Date = '" + SqlEscape(m_strCallEndDate) + "', " 
						+ "Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', "  
						+ "Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "', "
						+ "Rec_Name = '" + SqlEscape(m_strRecordFileName) + "', "

						+ "Transfer = '" + SqlEscape(m_strTransfer) + "', "
						+ "PartnerByeFlag = '" + SqlEscape(m_strPartnerByeFlag) + "'"
						+ " WHERE [Index] = " + m_nIndexDB;

					m_CMyMdb.UpdateDB(strQuery);

					//record stop
					m_nOldIndexDB = m_nIndexDB;
					// Example: if the last index is 41, row 41 is updated, m_nOldIndexDB becomes
					// 41 and m_nIndexDB becomes 42. A later Inbound or DevCreateRecordFile update
					// then targets 42.
					m_nIndexDB++;
					m_bIsCall = false;

					// HangUP 후 음악 중지
					if (m_strAutoAnsUse.CompareTo("Y") == 0 && m_bIsAutoAns)
					{
						// 녹음중지( 음악감지기로 )
						axZiPhonePlus1.SetInstruct(165); 
						// Only when auto answer was in use, the media player is closed between
						// instructions 165 and 172.
						axWindowsMediaPlayer1.close();
                        // hook off ->음악감지
						axZiPhonePlus1.SetInstruct(172); 
					}
				}
			}
		}

		/// <summary>
		/// Builds "date_time.extension" from the call start fields and the current codec. For
		/// example, date D, time T and codec "G711U" give "D_T.au". The codec, including any
		/// fallback, must be settled before this is called.
		/// </summary>
		private String GetRecordFileName()
		{
			String szName;
			szName = m_strCallStartDate + "_" + m_strCallStartTime + "." + GetExtensionFromCodec();
			
			return szName;
		}
		
		/// <summary>
		/// Builds a folder from part of Environment.SystemDirectory, then "ZiPhone\", then an
		/// eight-digit year, month and day, for example month 3 and day 7 give "03" and "07".
		/// Directory.CreateDirectory creates any missing folders and does not fail when they
		/// already exist.
		/// </summary>
		private String GetRecordPath()
		{
			String strPath;
			DateTime dtNow = DateTime.Now;
			strPath = GetStringFromString(Environment.SystemDirectory, 0, 3) + "ZiPhone\\" 
					+ String.Format("{0:0000}{1:00}{2:00}", dtNow.Year, dtNow.Month, dtNow.Day) + "\\";
			Directory.CreateDirectory(strPath);
			
			return strPath;
		}

		/// <summary>
		/// Matches codec names exactly with case-sensitive comparisons. Any unlisted name, like
		/// "Ogg Vobis Codec", yields "ogg".
		/// </summary>
		private String  GetExtensionFromCodec()
		{
			String strExtension = "ogg";
			
			if (m_strRecordCodec.CompareTo("Ogg Vobis Codec") == 0)
			{
				strExtension = "ogg";
			}
			else if (m_strRecordCodec.CompareTo("G-723.1 Codec") == 0)
			{
				strExtension = "vox";
			}
			else if (m_strRecordCodec.CompareTo("IR-Link Codec") == 0)
			{
				strExtension = "vox";
			}
			else if (m_strRecordCodec.CompareTo("MS-G723 Codec") == 0 || m_strRecordCodec.CompareTo("MSG723.1") == 0)
			{
				strExtension = "wav";
			}
			else if (m_strRecordCodec.CompareTo("G723.1") == 0 || m_strRecordCodec.CompareTo("G711U") == 0) 
			{
				strExtension = "au";
			}
			
			return strExtension;
		}

		/// <summary>
		/// The loop sleeps one second per pass and stops once i exceeds 3, so it blocks the calling
		/// thread for four sleeps (i = 1 to 4). It then sends TRAN with the digits that DevInput
		/// collected and updates the row at m_nIndexDB. The end date and time it writes are the
		/// ones set at hook-on.
		/// </summary>
		private void WaitTransferDevInput()
		{
			int i = 0;

			do
			{
				Thread.Sleep(1000);
				i ++;

				if (i > 3)
					break;

			} while(true);

			m_strHookOnMethode = "M";
			m_strCallFlag = "T";
			axZiPhonePlus1.IsTELMode();
			
			m_strCommandTemp = "TRAN|" + m_strMessageVersion + "|"; 
			m_strSendMessage = "|" + m_strHookOnMethode + "|" + m_strTransMode + "|" + m_strTransfer; 
			ServerSendMessage(m_strCommandTemp,m_strSendMessage,4);

			String strQuery = "UPDATE TB_LOG SET Call_End_Date = '" + SqlEscape(m_strCallEndDate) + "', " 
				+ "Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', "  
				+ "Bell_IN = '" + SqlEscape(m_strBellIN) + "', " 
				+ "Transfer = '" + SqlEscape(m_strTransfer) + "', "
				+ "Trans_Mode = '" + SqlEscape(m_strTransMode) + "', "
				+ "CallFlag = '" + SqlEscape(m_strCallFlag) + "'"
				+ " WHERE [Index] = " + m_nIndexDB;

			m_CMyMdb.UpdateDB(strQuery);
		}

		/// <summary>
		/// 'F' starts a transfer: it sets m_bIsTransfer, clears m_strTransfer, sends TRAN with an
		/// empty target and updates the row. After that, each key is appended and sent as IPUT
		/// tagged "T". For example, 'F','1','2' leave m_strTransfer as "12". Keys outside a
		/// transfer are tagged "C". Hook-on clears m_bIsTransfer.
		/// </summary>
		private void axZiPhonePlus1_DevInput(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevInputEvent e)
		{
			OnLogWriteFile("DevInput - " + e.inChar.ToString());
			if (e.inChar == 'F')  // TRANSFER
			{
			 	m_bIsTransfer = true;
				m_strHookOnMethode = "M";
				m_strCallFlag = "T";
				m_strTransMode = "A";
				m_strTransfer = "";
			
				m_strCommandTemp = "TRAN|" + m_strMessageVersion + "|"; 
				m_strSendMessage = "|" + m_strHookOnMethode + "|" + m_strTransMode + "|" + m_strTransfer; 
				ServerSendMessage(m_strCommandTemp,m_strSendMessage,4);

				String strQuery = "UPDATE TB_LOG SET Transfer = '" + SqlEscape(m_strTransfer) + "'" 
					+ ", Trans_Mode = '" + SqlEscape(m_strTransMode) + "'"
					+ ", CallFlag = '" + SqlEscape(m_strCallFlag) + "'"
					+ " WHERE [Index] = " + m_nIndexDB;

				m_CMyMdb.UpdateDB(strQuery);
			}
			else
			{
				String strInOut = "C";
				
				Char cInput = (Char)e.inChar;
				
				if (m_bIsTransfer)
				{
					strInOut = "T";
					m_strTransfer += cInput;
				}
				else
				{
					strInOut = "C";
				}
			
				m_strCommandTemp = "IPUT|" + m_strMessageVersion + "|"; 
				m_strSendMessage = "|" + cInput + "|" + strInOut; 
				ServerSendMessage(m_strCommandTemp, m_strSendMessage, 29);
			}
		}

		/// <summary>
		/// An onOffFlag of 1 maps to "N" and any other value to "F". Each change is sent as MIMT.
		/// </summary>
		private void axZiPhonePlus1_DevOnOff(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevOnOffEvent e)
		{
			OnLogWriteFile("DevMute - " + e.onOffFlag.ToString());
			if (e.onOffFlag == 1)
			{
				m_strMICMute = "N"; //MIC mute off
			}
			else
			{
				m_strMICMute = "F"; //MIC free
			}

			m_strCommandTemp = "MIMT|" + m_strMessageVersion + "|"; 
			m_strSendMessage = "|" + m_strMICMute; 
			ServerSendMessage(m_strCommandTemp,m_strSendMessage,7);
		}   

		/// <summary>
		/// Recording and reverse events are only written to the log file.
		/// </summary>
		private void axZiPhonePlus1_DevRecord(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevRecordEvent e)
		{
			OnLogWriteFile("DevRecord - " + e.recFlag.ToString());
		}

		private void axZiPhonePlus1_DevReverse(object sender, AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevReverseEvent e)
		{
			OnLogWriteFile("DevReverse - " + e.reverseFlag.ToString());
		}

		/// <summary>
		/// Runs when the recording control reports a file. nEvent 1 with a path equal to
		/// m_strRecordFullPath updates the row at m_nIndexDB and sends RESE with 210. nEvent 1 with
		/// another path changes only the name and timestamps. Any other nEvent marks the row failed
		/// and sends RESE with 212. Any exception is logged and dropped.
		/// </summary>
		private void axIrLinkMedia1_DevCreateRecordFile(object sender, AxIRLINKMEDIALib._DIrLinkMediaEvents_DevCreateRecordFileEvent e)
		{
			OnLogWriteFile("DevCreateRecordFile - " + e.nEvent.ToString() + ", " + e.szRecordRFile);
			String strLocal = "FALSE";
			try
			{
				// The failure counter is reset on every report, whether the file was created or
				// not.
				m_nRecordingFailedCount = 0;
				GetWindowTime(ref m_strRecStartDate, ref m_strRecStartTime);
				// The date folder is the one GetRecordPath gave the recording, on the system drive;
				// a path shorter than that prefix throws into the catch below.
				String strPath = GetRecordPath();
				// Overwrites the shared record name that the hook-on update writes to Rec_Name.
				// For example, folder P and reported path P + "x.wav" give "x.wav".
				m_strRecordFileName = e.szRecordRFile.Substring(strPath.Length);
				
				if (e.nEvent == 1)
				{
					// 파일 체크
					if (m_strRecordFullPath.CompareTo(e.szRecordRFile) == 0)
					{
						m_strRecordSendResult = "516"; //녹음 존재
						m_strRecordCreate = "S";
						strLocal = "TRUE";
						
						String strQuery = "UPDATE TB_LOG SET Rec_Send_Result = '" + SqlEscape(m_strRecordSendResult)
							+ "', Rec_Create = '" + SqlEscape(m_strRecordCreate) + "'"
							+ ", Rec_IsLocal = '" + strLocal + "'"
							+ ", Rec_Start_Date = '" + SqlEscape(m_strRecStartDate) + "'"
							+ ", Rec_Start_Time = '" + SqlEscape(m_strRecStartTime) + "'"
							+ ", Rec_Start = '" + "210" + "'"
							+ ", Rec_Name = '" + SqlEscape(m_strRecordFileName) + "'"
							+ " WHERE [Index] = " + m_nIndexDB;

						// The update result is only printed to the console; RESE is sent either
						// way.
						if (m_CMyMdb.UpdateDB(strQuery) == true)
						{
							Console.WriteLine("성공");
						}
						else
						{
							Console.WriteLine("실패");
						}

						m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
						m_strSendMessage = "|" + m_strRecordFileName + "|" + "S" + "|" + "210" + "|"+ "L" + "|" + m_strRecordLocalPath;
						ServerSendMessage(m_strCommandTemp,m_strSendMessage,19);
					}
					
				}
				else
				{
					m_strRecordSendResult = "517";
					m_strRecordCreate = "F";
					strLocal = "FALSE";

					String strQuery = "UPDATE TB_LOG SET Rec_Send_Result = '" + SqlEscape(m_strRecordSendResult)
						+ "', Rec_Create = '" + SqlEscape(m_strRecordCreate) + "'"
						+ ", Rec_IsLocal = '" + strLocal + "'"
						+ " WHERE Rec_Name = '" + SqlEscape(m_strRecordFileName) + "'";

					m_CMyMdb.UpdateDB(strQuery);

					m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
					m_strSendMessage ="|" + m_strRecordFileName + "|" + "S" + "|" + "212" + "|"+ "L" + "|" + m_strRecordLocalPath;
					ServerSendMessage(m_strCommandTemp,m_strSendMessage,19);
				}
			}
			catch(Exception ex)
			{
				OnLogWriteFile("DevCreateRecordFile - Exception : " + ex.Message);
			}
		}
	}
}
