/*
 * Handles events from the ZiPhonex phone control during a call: keypad input, mute, missed calls,
 * far-end hang-up, transfers, pickups, SIP registration, device state and recording start, stop
 * and path reports. Most handlers set shared Form1 fields, send a message through
 * ServerSendMessage and update the TB_LOG row whose index is held in m_nIndexDB through m_CMyMdb.
 * The pickup branch of DevAdditionFunction inserts a new row and resets m_nIndexDB to the last
 * index, so later handlers such as DevCallid and DevPartnerBye write to that row, while
 * DevMissedCall advances m_nIndexDB by one after its update. DevRecCodec starts recording through
 * SetStartLocalRecord, which reuses m_strRecordFileName when DevRecPath or earlier code has
 * already set it. String helpers at the end cut fields out of '|'-separated text and filter dialed
 * numbers, and DelegateReceiveDataTCP hands received TCP data to the UI thread.
 */
using System;
using System.Windows.Forms;
using System.IO;

using ADOX;

// For W32 API
using System.Net.Sockets;
using System.Web;

using System.Resources;

using System.ServiceProcess;

namespace ElraRex
{
	/// <summary>
	/// Form1에 대한 요약 설명입니다.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Collects keypad digits into the transfer number while m_bIsTransfer is set, and into the
		/// customer number otherwise, then reports every key to the server with agent "T" or "C"
		/// respectively.
		/// </summary>
		private void axZiPhonex1_DevInput(object sender, AxZiPhonexLib._DZiPhonexEvents_DevInputEvent e)
		{
			char nButtonVal = (char)e.inChar;

			OnLogWriteFile("axZiPhonex1_DevInput - " + nButtonVal);

			string strAgent;
			strAgent = "C";
			if(m_bIsTransfer)
			{
				strAgent = "T";
				// "#" and "*" are still reported to the server, but they are never added to either
				// number buffer.
				if(nButtonVal.ToString() != "#" && nButtonVal.ToString() != "*")
				{
					if(nButtonVal.ToString() == "<")
					{
						if(m_strTransfer.Length != 0)
							m_strTransfer = m_strTransfer.Substring(0, m_strTransfer.Length-1);
						// "<" works as backspace and is reported as "B". For example, buffer
						// "0212" becomes "021" and the message tail is "|B|C". On an empty buffer
						// nothing is removed, but "B" is still sent.
						nButtonVal = 'B';
					}
					else
						m_strTransfer += nButtonVal.ToString();
				}
			}
			else
			{
				strAgent = "C";
				if(nButtonVal.ToString() != "#" && nButtonVal.ToString() != "*")
				{
					if(nButtonVal.ToString() == "<")
					{
						if(m_strCustPhoneNo.Length != 0)
							m_strCustPhoneNo = m_strCustPhoneNo.Substring(0, m_strCustPhoneNo.Length-1);
						nButtonVal = 'B';
					}
					else
						m_strCustPhoneNo += nButtonVal.ToString();
				}
			}
			// The server message is the command header "IPUT|" plus the version, followed by
			// "|key|agent", e.g. "|5|T" for key 5 during a transfer.
			m_strCommandTemp = "IPUT|" + m_strMessageVersion + "|";
			m_strSendMessage = "|" + nButtonVal.ToString() + "|" + strAgent;
			ServerSendMessage(m_strCommandTemp, m_strSendMessage, 29);
		}


		/// <summary>
		/// Records a missed call: it notifies the server, writes the caller id, end time and flag
		/// "M" into the current row, then moves m_nIndexDB on by one and calls OnInitialization.
		/// </summary>
		private void axZiPhonex1_DevMissedCall(object sender, AxZiPhonexLib._DZiPhonexEvents_DevMissedCallEvent e)
		{
			OnLogWriteFile("axZiPhonex1_DevMissedCall - " + e.szCid.ToString());
			
			m_strCallFlag = "M";

			m_strMissedCall = e.szCid.ToString();
			GetWindowTime(ref m_strCallEndDate, ref m_strCallEndTime);

			m_strCommandTemp = "MSCL|" + m_strMessageVersion + "|";
			m_strSendMessage = "|" + m_strMissedCall;
			ServerSendMessage(m_strCommandTemp, m_strSendMessage, 25);

			string strSql1;
			strSql1 = "UPDATE TB_LOG SET Missed_Call = '" + SqlEscape(m_strMissedCall) + "', Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', CallFlag = '" + SqlEscape(m_strCallFlag) + "' WHERE [Index] = " + m_nIndexDB.ToString();
			m_CMyMdb.UpdateDB(strSql1);
			// The index is advanced only after the update, so the missed-call data lands on the
			// row that was current when the event arrived.
			m_nIndexDB += 1;

			OnInitialization(); 
			OnLogWriteFile("--------------------------------------------------------------------------");
		}

		/// <summary>
		/// Mirrors the microphone mute state: nMuteOn 1 gives "N" and m_bIsMICMute true; any other
		/// value gives "F" and false. Either way, the letter is sent in a MIMT message.
		/// </summary>
		private void axZiPhonex1_DevMute(object sender, AxZiPhonexLib._DZiPhonexEvents_DevMuteEvent e)
		{
			OnLogWriteFile("DevMute - " + e.nMuteOn.ToString());

			if(e.nMuteOn == 1)
			{
				m_strMICMute = "N";
				m_bIsMICMute = true;
			}
			else
			{
				m_strMICMute = "F";
				m_bIsMICMute = false;

			}

			m_strCommandTemp = "MIMT|" + m_strMessageVersion + "|";
			m_strSendMessage = "|" + m_strMICMute;
			ServerSendMessage(m_strCommandTemp, m_strSendMessage, 7);


		}

		/// <summary>
		/// Runs when the other party hangs up. It marks m_bIsPartnerBye, stamps one end time into
		/// the customer, connect and call end fields, and writes them with the number and record
		/// file name to the current row.
		/// </summary>
		private void axZiPhonex1_DevPartnerBye(object sender, System.EventArgs e)
		{
			OnLogWriteFile("DevPartnerBye");

			m_bIsPartnerBye = true;

			GetWindowTime(ref m_strCallEndDate, ref m_strCustEndTime);
			// All three end-time fields get the same value read by GetWindowTime into
			// m_strCustEndTime.
			m_strConnectEndTime = m_strCallEndTime = m_strCustEndTime;

			// A call already flagged "T" by the transfer branch of DevAdditionFunction keeps that
			// flag; every other call is marked "U".
			if(m_strCallFlag != "T")
				m_strCallFlag = "U";
			m_strPartnerByeFlag = "0";
			m_strHookOnMethode = "M";
			
			string strSql1;
			strSql1 = "UPDATE TB_LOG SET Call_End_Time = '"  + SqlEscape(m_strCustEndTime)     + "', Call_End_Date = '" + SqlEscape(m_strCallEndDate)      + "', Connect_End_Time = '"    + SqlEscape(m_strConnectEndTime)  + "', "
				    + "PartnerByeFlag = '" + SqlEscape(m_strPartnerByeFlag) + "', " 
					+ "HookOn_Methode = '" + SqlEscape(m_strHookOnMethode)  + "', Cust_Phone = '"  + SqlEscape(m_strCustPhoneNo)    + "', Rec_Name = '"    + SqlEscape(m_strRecordFileName) + "', " 
					+ "CallFlag = '"       + SqlEscape(m_strCallFlag)       + "' WHERE [Index] = "   + m_nIndexDB.ToString();
			m_CMyMdb.UpdateDB(strSql1);
		}

		private void axZiPhonex1_DevPInfo(object sender, AxZiPhonexLib._DZiPhonexEvents_DevPInfoEvent e)
		{
		}

		/// <summary>
		/// Maps the reported codec number to a name in m_strRecordCodec and starts recording. An
		/// unknown value leaves m_strRecordCodec unchanged but still passes selection 3.
		/// </summary>
		private void axZiPhonex1_DevRecCodec(object sender, AxZiPhonexLib._DZiPhonexEvents_DevRecCodecEvent e)
		{
			Console.WriteLine(e.r_c.ToString());
			OnLogWriteFile("axZiPhonex1_DevRecCodec - " + e.r_c.ToString());
			int nZiCodeSelect = 0;
			switch(e.r_c)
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
					nZiCodeSelect = 3;
					break;

				default:
					nZiCodeSelect = 3;
					break;
			}
			// The second argument 1 selects the axZiPhonex1 branch of SetStartLocalRecord.
			SetStartLocalRecord(nZiCodeSelect, 1);
		}

		/// <summary>
		/// Starts local recording on one of two controls: axZiPhonex1 when nIsZiphoneX is 1,
		/// axZiphonexusb1 otherwise. Nothing happens when m_nIsRecordMethode is 2. Exceptions are
		/// caught and logged, so a failed start never reaches the calling event handler.
		/// </summary>
		private void SetStartLocalRecord(int nCodeSelect, int nIsZiphoneX)
		{
			try
			{
				if(nIsZiphoneX == 1)
				{
					// In this branch a failed SetRecPath is only logged, and SetRecSE(1) is still
					// called afterwards.
					if(m_nIsRecordMethode != 2)
					{
						System.DateTime dtNow = System.DateTime.Now;
						//녹취 경로 잡기
						m_strRecordLocalPath = GetRecordPath();
						
						// The relative path is the date folder plus the file name, for example
						// "20240105\" + name.
						string strTempPath = String.Format("{0:0000}{1:00}{2:00}", dtNow.Year, dtNow.Month, dtNow.Day) + "\\"; //폴더생성
						// A name that is already set is reused, so a name taken from DevRecPath or
						// an earlier call is kept rather than regenerated.
						if(m_strRecordFileName.Length == 0)
							m_strRecordFileName = GetRecordFileName();
						strTempPath += m_strRecordFileName;
						
						if(axZiPhonex1.SetRecPath(strTempPath) == true)
						{
							OnLogWriteFile("SetRecPaht Sucess");
						}
						else
						{
							OnLogWriteFile("SetRecPaht Fail");
						}

						if(axZiPhonex1.SetRecSE(1) == true)
						{
							System.Console.WriteLine("녹취 시작");
							OnLogWriteFile("SetStartLocalRecord start");
						}
						else
						{
							System.Console.WriteLine("녹취 시작 실패");
							OnLogWriteFile("SetStartLocalRecord start fail - " + strTempPath);
						}
					}
				}
				else
				{
					// Same path building as the branch above, but the USB control takes the path
					// directly in SetRecSE instead of a separate SetRecPath call.
					if(m_nIsRecordMethode != 2)
					{
						System.DateTime dtNow = System.DateTime.Now;
						//녹취 경로 잡기
						m_strRecordLocalPath = GetRecordPath();
						
						string strTempPath = String.Format("{0:0000}{1:00}{2:00}", dtNow.Year, dtNow.Month, dtNow.Day) + "\\"; //폴더생성
						if(m_strRecordFileName.Length == 0)
							m_strRecordFileName = GetRecordFileName();
						strTempPath += m_strRecordFileName;

						int RESULT;
						// The USB control returns an int, and only 1 counts as started. Any other
						// value is logged as a failure together with that value.
						RESULT = axZiphonexusb1.SetRecSE(1, strTempPath, 1);
						if(RESULT == 1) //녹취 시작
						{
							System.Console.WriteLine("녹취 시작");
							OnLogWriteFile("SetStartLocalRecord start");
						}
						else
						{
							System.Console.WriteLine("녹취 시작 실패 - " + RESULT.ToString());
							OnLogWriteFile("SetStartLocalRecord start fail - " + RESULT.ToString());
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				OnLogWriteFile("SetStartLocalRecord - " + ex.Message);
			}
		}

		private void axZiPhonex1_DevRecordFail(object sender, AxZiPhonexLib._DZiPhonexEvents_DevRecordFailEvent e)
		{
		}

		/// <summary>
		/// Takes the recording path reported by the control and keeps the part after the
		/// "&lt;drive&gt;ZiPhone\&lt;date&gt;\" prefix as m_strRecordFileName. The full path goes
		/// to m_strRecordFullPath.
		/// </summary>
		private void axZiPhonex1_DevRecPath(object sender, AxZiPhonexLib._DZiPhonexEvents_DevRecPathEvent e)
		{
			Console.WriteLine(e.path);
			OnLogWriteFile("axZiPhonex1_DevRecPath - " + e.path);
	#region 실제 정보
			string strFullPath = e.path;
			System.DateTime dtNow = System.DateTime.Now;
			// The drive comes from the first three characters of the system directory, e.g.
			// "C:\Windows\system32" gives "C:\", so the prefix is "C:\ZiPhone\" plus the
			// eight-digit date folder.
			string strRecPath = GetStringFromString(System.Environment.SystemDirectory, 0, 3) + "ZiPhone\\" + String.Format("{0:0000}{1:00}{2:00}", dtNow.Year, dtNow.Month, dtNow.Day) + "\\";

			// Only the prefix length is used, not its text. For example, "C:\ZiPhone\<date>\a.wav"
			// yields "a.wav" as long as the reported path starts with a prefix of that length.
			string strRecordFileNameTemp = strFullPath.Substring(strRecPath.Length);
			if(strRecordFileNameTemp != m_strRecordFileName)
				m_strRecordFileName = strRecordFileNameTemp;
	#endregion

			m_strRecordFullPath = e.path;
		}

		/// <summary>
		/// Handles recording start (flag 1) and end (flag 0) by sending a RESE message and updating
		/// TB_LOG. Any other flag does nothing beyond the log line.
		/// </summary>
		private void axZiPhonex1_DevRecStartEnd(object sender, AxZiPhonexLib._DZiPhonexEvents_DevRecStartEndEvent e)
		{
			OnLogWriteFile("axZiPhonex1_DevRecStartEnd - " + e.nFlag.ToString());
			
			string strSql = "";
			string strRecEndFlag = "";
			long nMaxIndex = 0;

			switch(e.nFlag)
			{
				case 0: //record end
	#region record End Event
					GetWindowTime(ref m_strRecEndDate, ref m_strRecEndTime);

					//ZiPhone 녹취 종료 시간 파악
					m_strZiphoneRecEndDate = m_strRecEndDate;
					m_strZiphoneRecEndTime = m_strRecEndTime;

					//End File Send
					m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
					m_strSendMessage = "|" + m_strRecordFileName + "|E" + "|211|L|" + m_strRecordLocalPath;
					ServerSendMessage(m_strCommandTemp, m_strSendMessage, 19);

					// The end event records result "511" and end code 211, against the start
					// event's "516" and 210.
					m_strRecordSendResult = "511";
					strRecEndFlag = "TRUE"; //LOCAL

					// The end update targets the row from GetDBLastIndex rather than m_nIndexDB.
					nMaxIndex = GetDBLastIndex();
					strSql = "UPDATE TB_LOG SET Rec_End_Time = '" + SqlEscape(m_strRecEndTime) + "', Rec_End_Date = '" + SqlEscape(m_strRecEndDate) + "', Rec_Send_Result = '" + SqlEscape(m_strRecordSendResult) + "', "
						   + "Rec_End = '211', Rec_IsLocal = '" + strRecEndFlag + "', Rec_Ziphone_End_Date = '" + SqlEscape(m_strZiphoneRecEndDate) + "', Rec_Ziphone_End_Time = '" + SqlEscape(m_strZiphoneRecEndTime) + "' WHERE [Index] = " + nMaxIndex.ToString();
					m_CMyMdb.UpdateDB(strSql);

					//녹취 파일명 변경
					if(m_strChangeRecordFileName.Length != 0)
					{
						// Renaming runs only when a replacement name has been set, and always
						// before DevCloseRecordFile is called.
						ChangeRecordFile();
					}

					DevCloseRecordFile();
	#endregion
					break;
				// The start event writes the start time, local path and file name into the row at
				// m_nIndexDB and marks Rec_Create "S".
				case 1: //record start
	#region record start Event
					GetWindowTime(ref m_strRecStartDate, ref m_strRecStartTime);

					m_strCommandTemp = "RESE|" + m_strMessageVersion + "|";
					m_strSendMessage = "|" + m_strRecordFileName + "|S" + "|210|L|" + m_strRecordLocalPath;
					ServerSendMessage(m_strCommandTemp, m_strSendMessage, 19);
					m_strRecordSendResult = "516";
					m_strRecordCreate = "S";
					strRecEndFlag = "TRUE"; // LOCAL

					strSql = "UPDATE TB_LOG SET Rec_Send_Result = '" + SqlEscape(m_strRecordSendResult) + "', Rec_Start_Date = '" + SqlEscape(m_strRecStartDate) + "', "
						   + "Rec_Start_Time = '" + SqlEscape(m_strRecStartTime)  + "', Rec_Start = '210', Rec_Create = '" + SqlEscape(m_strRecordCreate) + "', "
						   + "Rec_Local_Path = '" + SqlEscape(m_strRecordLocalPath) + "', Rec_Name = '" + SqlEscape(m_strRecordFileName) + "', Rec_IsLocal = '" + strRecEndFlag + "' WHERE [Index] = " + m_nIndexDB.ToString();
					m_CMyMdb.UpdateDB(strSql);
	#endregion
					break;
			}
		}

		/// <summary>
		/// Turns the record status into state codes 12 ("Record On") or 13 ("Record Off"). Any
		/// other value keeps the previous code and message but still sets m_strCommand to "ZSIF".
		/// </summary>
		private void axZiPhonex1_DevRecStatus(object sender, AxZiPhonexLib._DZiPhonexEvents_DevRecStatusEvent e)
		{
			OnLogWriteFile("axZiPhonex1_DevRecStatus - " + e.r_chk.ToString());
			
			switch(e.r_chk)
			{
				case 0:
					m_strState_Code = "12";
					m_strState_MSG = "Record On";
					break;
				case 1:
					m_strState_Code = "13";
					m_strState_MSG = "Record Off";
					break;
			}
			// m_strCommand is shared state; DevAdditionFunction compares it with "TRAN" and "PUPH"
			// to choose manual method flags.
			m_strCommand = "ZSIF";
		}
		/// <summary>
		/// Replaces the customer number with the redialed number, so later row updates and DevInput
		/// backspacing work on it.
		/// </summary>
		private void axZiPhonex1_DevRedial(object sender, AxZiPhonexLib._DZiPhonexEvents_DevRedialEvent e)
		{
			OnLogWriteFile("axZiPhonex1_DevRedial - " + e.number.ToString());
			
			m_strCustPhoneNo = e.number;
		}
		private void axZiPhonex1_DevRejectCall(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Maps SIP registration results 0 to 4 onto state codes 7 to 11. These do not overlap
		/// DevState's codes 0 to 6 or the record codes 12 and 13. An unknown status keeps the
		/// previous code and message.
		/// </summary>
		private void axZiPhonex1_DevSipRegister(object sender, AxZiPhonexLib._DZiPhonexEvents_DevSipRegisterEvent e)
		{
	#region SIP 인증시remember
			OnLogWriteFile("DevSipRegister - " + e.sipstatus.ToString());

			switch(e.sipstatus)
			{
				case 0:
					m_strState_Code = "7";
					m_strState_MSG = "Sip Register OK";
					break;
				case 1:
					m_strState_Code = "8";
					m_strState_MSG = "Sip Register Password fail";
					break;
				case 2:
					m_strState_Code = "9";
					m_strState_MSG = "Sip Register Number fail";
					break;
				case 3:
					m_strState_Code = "10";
					m_strState_MSG = "Sip Register Server fail";
					break;
				case 4:
					m_strState_Code = "11";
					m_strState_MSG = "Sip Register Not response";
					break;
			}
	#endregion
			m_strCommand = "ZSIF";
		}

		private void axZiPhonex1_DevSMS(object sender, AxZiPhonexLib._DZiPhonexEvents_DevSMSEvent e)
		{
		}

		/// <summary>
		/// The state number itself becomes the code string, e.g. state 5 gives "5" with "phone
		/// mode: Connected Call". An unknown state updates the code but leaves the old message in
		/// place.
		/// </summary>
		private void axZiPhonex1_DevState(object sender, AxZiPhonexLib._DZiPhonexEvents_DevStateEvent e)
		{
			OnLogWriteFile("DevState - " + e.state.ToString());
			
			m_strState_Code = e.state.ToString();
			switch(e.state)
			{
				case 0:
					m_strState_MSG = "connected fail";
					break;
				case 1:
					m_strState_MSG = "line busy";
					break;
				case 2:
					m_strState_MSG = "phone mode:IDLE";
					break;
				case 3:
					m_strState_MSG = "phone mode: Make Call";
					break;
				case 4:
					m_strState_MSG = "phone mode: Call Try";
					break;
				case 5:
					m_strState_MSG = "phone mode: Connected Call";
					break;
				case 6:
					m_strState_MSG = "phone mode: Ringing";
					break;
			}
			m_strCommand = "ZSIF";
		}

		private void axZiPhonex1_DevUpdateCount(object sender, AxZiPhonexLib._DZiPhonexEvents_DevUpdateCountEvent e)
		{
		}
		private void axZiPhonex1_DevUserBtn(object sender, AxZiPhonexLib._DZiPhonexEvents_DevUserBtnEvent e)
		{
		}

		private void axZiPhonex1_DevAdditionFunction(object sender, AxZiPhonexLib._DZiPhonexEvents_DevAdditionFunctionEvent e)
		{
			/*
				메시지 구분	RawData v2.1
						1 - SipRingIn
						2 - TRANSFER
						3 - ATTEND TRANSFER
						4 - Pick UP
						5 - SILENCE_OFF
						6 - SILENCE_ON
			*/

			OnLogWriteFile("axZiPhonex1_DevAdditionFunction - " + e.additionchk.ToString());
			System.Console.WriteLine("axZiPhonex1_DevAdditionFunction - " + e.additionchk.ToString());
			// strAnswer is only sent by the pickup branch, as the last field of the PUPH message.
			string strAnswer = "T";
			switch(e.additionchk)
			{
				case 2:
				{
					// Setting m_bIsTransfer makes DevInput collect later keypad digits into
					// m_strTransfer, and makes DevPartnerBye keep the "T" flag.
					m_strCallFlag = "T";
					m_bIsTransfer = true;
					// The hook-on method is forced to "M" unless the current command is already
					// "TRAN".
					if(m_strCommand.CompareTo("TRAN") != 0)
						m_strHookOnMethode = "M";

					GetWindowTime(ref m_strCallEndDate, ref m_strCallEndTime);
					m_strCommandTemp = "TRAN|" + m_strMessageVersion + "|";
					m_strSendMessage = "|" + m_strHookOnMethode + "|" + m_strTransMode + "|" + m_strTransfer;
					ServerSendMessage(m_strCommandTemp, m_strSendMessage, 4);

					string strSql2;
					strSql2 = "UPDATE TB_LOG SET Call_End_Date = '" + SqlEscape(m_strCallEndDate) + "', Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', " 
							+ "Bell_IN = '" + SqlEscape(m_strBellIN) + "', Transfer = '" + SqlEscape(m_strTransfer) + "', Trans_Mode = '" + SqlEscape(m_strTransMode) + "', "
							+ "CallFlag = '" + SqlEscape(m_strCallFlag) + "' WHERE [Index] = " + m_nIndexDB.ToString();
					m_CMyMdb.UpdateDB(strSql2);
					break;
				}
				case 3: //AttendTransfer
					break;
				// Pickup opens a new TB_LOG row for an incoming call ('I'). The answer method
				// becomes "M" unless the current command is "PUPH".
				case 4: //Pick UP
				{
					m_strCallFlag = "P";
					m_bIsCall = true;
					if(m_strCommand.CompareTo("PUPH") != 0)
						m_strAnswerMethode = "M";
					GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);
					string strSql3;
					// The row is filled from fields held at this moment. Call_End_Date receives
					// m_strCallStartDate, and the end and connect times are whatever earlier
					// events left in those fields.
					strSql3 = "insert into [TB_LOG] ([Call_Start_Date], [Connect_Start_Time], " 
							+ "[Connect_End_Time], [System_Methode], [Answer_Methode], "
							+ "[Call_Start_Time], [Call_End_Date], [Call_End_Time], "
							+ "[Cust_Phone], [Agent_Phone], [Phone_IP], [PC_IP], "
							+ "[Rec_Http_Server], [Rec_Http_Port], [Rec_Http_Folder], [Rec_Http_Methode], [Rec_Http_Char], "
							+ "[Phone_VER], [ZiPhone_Type], [CallFlag], [SIP_Call_ID], [CID], "
							+ "[Rec_FTP_IP_MEM], [Rec_FTP_Port_MEM], [Rec_FTP_ID_MEM], [Rec_FTP_PW_MEM], "
							+ "[Rec_FTP_IP_PC], [Rec_FTP_Port_PC], [Rec_FTP_ID_PC], [Rec_FTP_PW_PC], [Rec_Local_Path], "
							+ "[Rec_Codec], [In_Out]) "
							+ "values ('" + SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strConnectStartTime) + "','" 
							+ SqlEscape(m_strConnectEndTime) + "','" + SqlEscape(m_strSystemMethode) + "','" + SqlEscape(m_strAnswerMethode) + "','"
							+ SqlEscape(m_strCallStartTime) + "','" + SqlEscape(m_strCallStartDate) + "','" + SqlEscape(m_strCallEndTime) + "','"  
							+ SqlEscape(m_strCustPhoneNo) + "','" + SqlEscape(m_strMyPhoneNo) + "','" + SqlEscape(m_strMyPhoneIp) + "','" + SqlEscape(m_strMyPCIp) + "','"
							+ SqlEscape(m_strRecHTTPServer) + "', '" + SqlEscape(m_strRecHTTPPort) + "', '" + SqlEscape(m_strRecHTTPFolder) + "', '" + SqlEscape(m_strRecHTTPStoreMethode) + "', '" + SqlEscape(m_strRecHTTPCharacterset) + "', '"
							+ SqlEscape(m_strZiPhoneVersion) + "', '" + SqlEscape(m_strZiPhoneType) + "','" + SqlEscape(m_strCallFlag) + "','" + SqlEscape(m_strSipCallID) + "','" + SqlEscape(m_strCID) + "','"
							+ SqlEscape(m_strZiphoneFTPServerAddr) + "','" + SqlEscape(m_strZiphoneFTPPort) + "','" + SqlEscape(m_strZiphoneFTPID) + "','" + SqlEscape(m_strZiphoneFTPPW) + "','"
							+ SqlEscape(m_strLocalFTPServerAddr) + "','" + SqlEscape(m_strLocalFTPPort) + "','" + SqlEscape(m_strLocalFTPID) + "','" + SqlEscape(m_strLocalFTPPW) + "','" + SqlEscape(m_strRecordLocalPath) + "','"
							+ SqlEscape(m_strRecordCodec) + "', 'I')";
					m_CMyMdb.InsertDB(strSql3);
					// Re-reading the last index points m_nIndexDB at the inserted row, so
					// DevCallid, DevPartnerBye and DevRecStartEnd's start branch update it.
					m_nIndexDB = GetDBLastIndex();

					m_strCommandTemp = "PUPH|" + m_strMessageVersion + "|";
					m_strSendMessage = "|" + m_strAnswerMethode + "|" + strAnswer;
					ServerSendMessage(m_strCommandTemp, m_strSendMessage, 5);
					break;
				}
			}
		}

		/// <summary>
		/// Stores the SIP call id and writes it into the row at m_nIndexDB, so it lands on
		/// whichever row the pickup or earlier call set as current.
		/// </summary>
		private void axZiPhonex1_DevCallid(object sender, AxZiPhonexLib._DZiPhonexEvents_DevCallidEvent e)
		{
			OnLogWriteFile("axZiPhonex1_DevCallid - " + e.szCallid.ToString());
			
			m_strSipCallID = e.szCallid;
			
			string strSql7 = "UPDATE TB_LOG SET SIP_Call_ID = '" + SqlEscape(m_strSipCallID) + "' WHERE [Index] = " + m_nIndexDB.ToString();
			m_CMyMdb.UpdateDB(strSql7);
		}

		/// <summary>
		/// Returns the text before the first occurrence of strSubData, or the whole string when it
		/// is absent. For example, ("abc|def", "|") gives "abc", and an empty strSubData gives ""
		/// because IndexOf returns 0.
		/// </summary>
		private string GetStringFromString(string strData          , string strSubData)
		{
			int     nIndex      = strData.IndexOf(strSubData);
			string  strReturn   = string.Empty;

			if (nIndex == -1) // not found
				strReturn = strData;
			else
			{
				try
				{
					strReturn = strData.Substring(0, nIndex);
				}
				catch(System.Exception ex)
				{
					System.Console.WriteLine("GetStringFormString - " + ex.Message);
				}
			}

			return strReturn;
		}
		
		/// <summary>
		/// Safe substring: returns "" when nStartPos is at or past the end. When Substring throws
		/// because the range overruns or the start is negative, the exception is written to the
		/// console and "" is returned. For example, ("abc", 1, 5) gives "".
		/// </summary>
		private string GetStringFromString(string strData          , int nStartPos, int nLength)
		{
			string strReturn   = string.Empty;

			if(nStartPos < strData.Length)
			{
				try
				{
					strReturn = strData.Substring(nStartPos, nLength);
				}
				catch(System.Exception ex)
				{
					System.Console.WriteLine("GetStringFormString - " + ex.Message);
				}
				return strReturn;
			}
			else
				return "";
		}

		/// <summary>
		/// Reads characters after nStartPos up to the next '|', returning them and leaving
		/// nStartPos on that delimiter, so repeated calls walk a '|'-separated message. For
		/// "A|12|X" with nStartPos 1, it returns "12" with nStartPos 4; the next call returns "X".
		/// </summary>
		private string GetMessageAnalysis(string strData, ref int nStartPos)
		{
			string strTempData = "";
			string strReturnData = "";

			do
			{
				strTempData = "";
				// Reading one past nStartPos means the caller must position nStartPos on the
				// delimiter before the field.
				strTempData = GetStringFromString(strData, nStartPos + 1, 1);
				// A '\0' or the end of the string also ends the field, returning what was
				// collected without moving past the last character read.
				if(strTempData == "\0" || strTempData == "")
					return strReturnData;
				if(strTempData.CompareTo("|") != 0)
					strReturnData += strTempData;
				nStartPos += 1;
			}while(strTempData.CompareTo("|") != 0);

			System.Console.WriteLine(strReturnData);
			return strReturnData;
		}

		/// <summary>
		/// Keeps only dial characters: digits, "*" and "#". When m_nPhoneDevice is neither 1 nor 2,
		/// "," is kept as well. For example, "02-123,4" becomes "021234", or "02123,4" with the comma
		/// kept.
		/// </summary>
		private string CheckHyphen(string strData) //서버로 보내는 HyPhen 처리
		{
			string strTempStr		= "";
			string OrgStr = "";
			int j = 0;

			// The do-while reads once even for empty input. GetStringFromString then returns "",
			// nothing matches, and the result is "".
			do
			{
				OrgStr = GetStringFromString(strData, j, 1);
				// Device types 1 and 2 use the same digit, "*" and "#" filter; only other device
				// values also keep ",".
				if(m_nPhoneDevice == 1)
				{
					if(OrgStr.CompareTo("*") == 0 || OrgStr.CompareTo("#") == 0 ||
						OrgStr.CompareTo("1") == 0 || OrgStr.CompareTo("2") == 0 ||
						OrgStr.CompareTo("3") == 0 || OrgStr.CompareTo("4") == 0 ||
						OrgStr.CompareTo("5") == 0 || OrgStr.CompareTo("6") == 0 ||
						OrgStr.CompareTo("7") == 0 || OrgStr.CompareTo("8") == 0 ||
						OrgStr.CompareTo("9") == 0 || OrgStr.CompareTo("0") == 0)
							strTempStr += OrgStr;
				}
				else if(m_nPhoneDevice == 2)
				{
					if(OrgStr.CompareTo("*") == 0 || OrgStr.CompareTo("#") == 0 ||
						OrgStr.CompareTo("1") == 0 || OrgStr.CompareTo("2") == 0 ||
						OrgStr.CompareTo("3") == 0 || OrgStr.CompareTo("4") == 0 ||
						OrgStr.CompareTo("5") == 0 || OrgStr.CompareTo("6") == 0 ||
						OrgStr.CompareTo("7") == 0 || OrgStr.CompareTo("8") == 0 ||
						OrgStr.CompareTo("9") == 0 || OrgStr.CompareTo("0") == 0)
							strTempStr += OrgStr;
				}
				else
				{
					if(OrgStr.CompareTo("*") == 0 || OrgStr.CompareTo("#") == 0 ||
						OrgStr.CompareTo("1") == 0 || OrgStr.CompareTo("2") == 0 ||
						OrgStr.CompareTo("3") == 0 || OrgStr.CompareTo("4") == 0 ||
						OrgStr.CompareTo("5") == 0 || OrgStr.CompareTo("6") == 0 ||
						OrgStr.CompareTo("7") == 0 || OrgStr.CompareTo("8") == 0 ||
						OrgStr.CompareTo("9") == 0 || OrgStr.CompareTo("0") == 0 || 
						OrgStr.CompareTo(",") == 0)
							strTempStr += OrgStr;
				}
				j += 1;
			}while(j < strData.Length);

			return strTempStr;
		}

		public void SetTextToSendBox(string strData)
		{
			textBox_SendMessage.Text = strData;
		}

		private delegate void DelegateTCPReceiveData(string strReceiveData);

		/// <summary>
		/// Control.Invoke runs ReceiveDataTCP on the form's UI thread and waits for it to finish,
		/// which lets a socket thread pass data without touching controls itself.
		/// </summary>
		public void DelegateReceiveDataTCP(string strReceiveData)
		{
			this.Invoke(new DelegateTCPReceiveData(ReceiveDataTCP), new object[] { strReceiveData }); //DATA 처리
		}
	}

}
