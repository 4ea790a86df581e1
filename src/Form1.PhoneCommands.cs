/*
 * Turns four-letter server commands into actions on one of three phone controls and sends replies
 * back over the server TCP socket. ZiphoneXusbCommand and Ziphone2Command each branch on
 * m_strCommand. A branch either acts on its own control, calls a shared On... handler, or starts a
 * worker thread. The handlers choose a control by m_nPhoneDevice (1, 2, or any other value). In
 * TEL mode they mostly update the current TB_LOG row instead of driving the device. Every reply in
 * this code goes through ServerSendMessage, which joins "CODE|version|", a five-digit message
 * number and the body, and sends them one at a time under a mutex.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Web;
using System.ServiceProcess;

namespace ElraRex
{
    public partial class Form1 : Form
    {
        #region "Commands"
        /// <summary>
        /// Dispatcher used with the USB control axZiphonexusb1. Each branch tests m_strCommand for
        /// one code, in order. Any code not listed ends in error 904, including AUTO, which only
        /// Ziphone2Command accepts. RCSD is accepted but does nothing and sends no reply.
        /// </summary>
        private void ZiphoneXusbCommand(string strReceiveData)
        {
            // Status from the USB control. Most calls below treat 1 as success; CreateDevice
            // instead uses 1 and 2 for two connect states.
            Int16 lReturn;

            #region "ZSET - Connect to Server or Cancel the timer and then dialing a number."
            if (m_strCommand.CompareTo("ZSET") == 0)
            {
                #region "First Connceting when run ElraRex"
                // CreateDevice is called only while m_bIsFirstConnect is false. Once it is true,
                // ZSET skips the device and goes straight to the 107 reply in the outer else.
                if (!m_bIsFirstConnect)
                {
                    lReturn = axZiphonexusb1.CreateDevice();
                    // A result of 1 sends nothing back. Only 2 produces a ZSET reply, and any
                    // other value is reported as error 916.
                    if (lReturn == 1)       // Already Connecting
                    {
                    }
                    else if (lReturn == 2)  // First Connecting
                    {
                        // UserID
                        if (m_strZiPhoneVersion.Length == 0)
                        {
                            // The reply code depends on whether a version string is known: an
                            // empty m_strZiPhoneVersion gives 102, otherwise 107.
                            m_strCommandTemp = "ZSET" + '|' + m_strMessageVersion + '|';
                            // Body fields in order: reply code, PC IP, version, phone IP, phone
                            // number, and a value derived from System.Environment.SystemDirectory.
                            m_strSendMessage = '|' + "102" + '|' + m_strMyPCIp
                                             + '|' + m_strZiPhoneVersion + '|' + m_strMyPhoneIp
                                             + '|' + m_strMyPhoneNo + '|' + GetStringFromString(System.Environment.SystemDirectory, 0, 1); // USERID

                            // Slot 0 of m_strMessageNo is used for every ZSET reply, in both
                            // dispatchers. A number already held there is reused; otherwise
                            // ServerSendMessage draws a fresh one.
                            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
                        }
                        else
                        {
                            m_strCommandTemp = "ZSET" + '|' + m_strMessageVersion + '|';
                            m_strSendMessage = '|' + "107" + '|' + m_strMyPCIp
                                             + '|' + m_strZiPhoneVersion + '|' + m_strMyPhoneIp
                                             + '|' + m_strMyPhoneNo + '|' + GetStringFromString(System.Environment.SystemDirectory, 0, 1); // USERID

                            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
                        }
                    }
                    else
                    {
                        OnErrorSend(916, "Can not Connect ZiphoneXusb");
                    }
                }
                else
                {
                    // Repeat ZSET after the first connect: the device is left alone and the answer
                    // is always 107.
                    m_strCommandTemp = "ZSET" + '|' + m_strMessageVersion + '|';
                    m_strSendMessage = '|' + "107" + '|' + m_strMyPCIp
                                    + '|' + m_strZiPhoneVersion + '|' + m_strMyPhoneIp
                                    + '|' + m_strMyPhoneNo + '|' + GetStringFromString(System.Environment.SystemDirectory, 0, 1); // USERID

                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
                }
                #endregion
            }
            #endregion
            #region "CLNB - Call Account"

            else if (m_strCommand.CompareTo("CLNB") == 0)
            {
                // Device choice happens inside the handler by m_nPhoneDevice, so this dispatcher
                // does not check which control is in use.
                OnCallNumber();
            }
            #endregion
            #region "HKON - Hook On"
            else if (m_strCommand.CompareTo("HKON") == 0)
            {
                OnHookOn();
            }
            #endregion
            #region "ANPH - Answer Phone"
            else if (m_strCommand.CompareTo("ANPH") == 0)
            {
                OnAnswerPhone();
            }
            #endregion
            #region "TRAN - Transfer"
            else if (m_strCommand.CompareTo("TRAN") == 0)
            {
                OnTransfer();
            }
            #endregion
            #region "PUPH - Phone Pick Up"
            else if (m_strCommand.CompareTo("PUPH") == 0)
            {
                OnPickUp();
            }
            #endregion
            #region "RCSD - Dial Tone Generation"
            else if (m_strCommand.CompareTo("RCSD") == 0)
            {

            }
            #endregion
            #region "RFPL - Inbound / Outbound Recording & Playing"
            else if (m_strCommand.CompareTo("RFPL") == 0)
            {
                OnRecordPlay();
            }
            #endregion
            #region "MIMT - PHONEUSB & SPEAKERUSB ComMute Control"
            else if (m_strCommand.CompareTo("MIMT") == 0)
            {
                // m_strMICMute carries the requested state as N or F. If m_bIsMICMute is set and N
                // is asked, or clear and F is asked, the request is echoed at once with no device
                // call. The other two combinations call SetMicMute.
                if (m_bIsMICMute)
                {
                    if (m_strMICMute.CompareTo("N") == 0)
                    {
                        m_strCommandTemp = "MIMT" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + m_strMICMute;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 7);
                    }
                    else
                    {
                        // A reply is sent only when SetMicMute returns something other than 1. A
                        // return of 1 sends no MIMT reply from this branch.
                        lReturn = axZiphonexusb1.SetMicMute(0);
                        if (lReturn != 1)
                        {
                            // The body is forced to N before sending, whatever value was
                            // requested.
                            m_strMICMute = "N";
                            m_strCommandTemp = "MIMT" + '|' + m_strMessageVersion + '|';
                            m_strSendMessage = '|' + m_strMICMute;
                            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 7);
                        }

                    }
                }
                else
                {
                    if (m_strMICMute.CompareTo("F") == 0)
                    {
                        m_strCommandTemp = "MIMT" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + m_strMICMute;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 7);
                    }
                    else
                    {
                        lReturn = axZiphonexusb1.SetMicMute(1);
                        if (lReturn != 1)
                        {
                            // Mirror of the case above: the body is forced to F and sent only when
                            // SetMicMute(1) does not return 1.
                            m_strMICMute = "F";
                            m_strCommandTemp = "MIMT" + '|' + m_strMessageVersion + '|';
                            m_strSendMessage = '|' + m_strMICMute;
                            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 7);
                        }
                    }
                }
            }
            #endregion
            #region "CHST - Change Settings"
            else if (m_strCommand.CompareTo("CHST") == 0)
            {
                // Settings are shown before the CHST reply goes out. The body is empty, so the
                // sent text ends with the message number.
                ShowSettings();
                m_strCommandTemp = "CHST" + '|' + m_strMessageVersion + '|';
                m_strSendMessage = "";
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 10);
            }
            #endregion
            #region "SDRF - Save Define Record File"
            else if (m_strCommand.CompareTo("SDRF") == 0)
            {
                // The SDRF upload runs on its own thread, so this method returns at once and sends
                // no reply. A new Thread is a foreground thread by default, so it can keep the
                // process alive until it finishes.
                System.Threading.ThreadStart thrStart = new System.Threading.ThreadStart(StartSDRFUploadFile);
                System.Threading.Thread thr = new System.Threading.Thread(thrStart);
                thr.Start();
            }
            #endregion
            #region "SDND - Do / Do Not use DND"
            else if (m_strCommand.CompareTo("SDND") == 0)
            {
                // With N requested, SetDND(1) is called only while m_bIsDND is clear. If it is
                // already set, the N reply goes out with no device call. The F side mirrors this
                // with SetDND(0) when m_bIsDND is set.
                if (m_strSetDND.CompareTo("N") == 0)
                {
                    if (!m_bIsDND)     // Not Use DND
                    {
                        lReturn = axZiphonexusb1.SetDND(1);
                        // As in MIMT, the SDND reply from a device call is sent only when the
                        // control does not return 1.
                        if (lReturn != 1)
                        {
                            m_strCommandTemp = "SDND" + '|' + m_strMessageVersion + '|';
                            m_strSendMessage = '|' + "N";
                            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 13);
                        }
                    }
                    else
                    {
                        m_strCommandTemp = "SDND" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + "N";
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 13);
                    }
                }
                else
                {
                    if (m_bIsDND)     // Do DND
                    {
                        lReturn = axZiphonexusb1.SetDND(0);
                        if (lReturn != 1)
                        {
                            m_strCommandTemp = "SDND" + '|' + m_strMessageVersion + '|';
                            m_strSendMessage = '|' + "F";
                            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 13);
                        }
                    }
                    else
                    {
                        m_strCommandTemp = "SDND" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + "F";
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 13);
                    }
                }
            }
            #endregion
            #region "CLSZ - Close ElraRex Client"
            else if (m_strCommand.CompareTo("CLSZ") == 0)
            {
                // The service is stopped before the client is closed.
                OnStopService();
                OnCloseElraRex();
            }
            #endregion
            #region "USBT - USB-Phone Button Usbility"
            else if (m_strCommand.CompareTo("USBT") == 0)
            {
                // strResult starts as F and becomes T only when SetKeyPadUse returns 1. Any
                // m_strUseButton other than U, including empty, takes the second branch.
                string strResult = "F";

                if (m_strUseButton.CompareTo("U") == 0)
                {
                    // For U, pickup-disable is cleared and keypad use is set; the else branch sets
                    // the opposite pair. The SetPickupDisable result does not affect the reply.
                    axZiphonexusb1.SetPickupDisable(0);
                    lReturn = axZiphonexusb1.SetKeyPadUse(1);
                    if (lReturn == 1)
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
                    axZiphonexusb1.SetPickupDisable(1);
                    lReturn = axZiphonexusb1.SetKeyPadUse(0);
                    if (lReturn == 1)
                    {
                        strResult = "T";
                    }
                    else
                    {
                        strResult = "F";
                    }

                }

                // The USBT reply is sent in every case, in slot 16.
                m_strCommandTemp = "USBT" + '|' + m_strMessageVersion + '|';
                m_strSendMessage = '|' + strResult;
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 16);
            }
            #endregion
            #region "MONI - Set Isolated Monitoring"
            else if (m_strCommand.CompareTo("MONI") == 0)
            {
                SetMonitor();
            }
            #endregion
            #region "ZOUT - Ziphone Log Out"
            else if (m_strCommand.CompareTo("ZOUT") == 0)
            {
                // 104 is sent unless OnLogOut returns true. In that case 103 is sent after both
                // status images are switched off and m_bIsSetting is cleared.
                string strResult = "104";
                if (OnLogOut())
                {
                    strResult = "103";
                    SetCRMOnOffBMP(false);
                    SetZiPhoneOnOffBMP(false);
                    m_bIsSetting = false;
                }

                m_strCommandTemp = "ZOUT" + '|' + m_strMessageVersion + '|';
                m_strSendMessage = '|' + strResult;
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 28);
            }
            #endregion
            #region "RFDL - Recording Download File"
            else if (m_strCommand.CompareTo("RFDL") == 0)
            {
                // The RFDL download runs on a separate foreground thread, like SDRF, with no reply
                // from here.
                System.Threading.ThreadStart thrStart = new System.Threading.ThreadStart(DownloadAndRecordingThread);
                System.Threading.Thread thr = new System.Threading.Thread(thrStart);
                thr.Start();
            }
            #endregion
            else
            {
                // Unknown command: error 904 with an empty message argument.
                OnErrorSend(904, "");
            }

        }

        /// <summary>
        /// Same command set as the USB dispatcher, but for axZiPhonePlus1, whose calls return bool
        /// instead of a status number. RCSD and SDND are not handled here and so end in error 904.
        /// AUTO is handled only here.
        /// </summary>
        private void Ziphone2Command(string strReceiveData)
        {
            #region "ZSET - Connect to Server or Cancel the timer and then dialing a number."
            if (m_strCommand.CompareTo("ZSET") == 0)
            {
                #region "First Connceting when run ElraRex"
                // m_bIsZiPhone2Connected is not set true anywhere in this method; ZOUT only clears
                // it.
                if (!m_bIsZiPhone2Connected)
                {
                    // When CreateDevice succeeds, the recording codec is selected and no ZSET
                    // reply is sent. When it fails, the 102 reply goes out.
                    if (axZiPhonePlus1.CreateDevice() == true)
                    {
                        // If the configured codec name is rejected, m_strRecordCodec is replaced
                        // with the MS-G723 name and selected again. The field keeps the new name
                        // afterwards.
                        if (axIrLinkMedia1.CodecSelect(m_strRecordCodec) != true)
                        {
                            m_strRecordCodec = "MS-G723 Codec";
                            axIrLinkMedia1.CodecSelect(m_strRecordCodec);
                        }
                    }
                    else
                    {
                        m_strCommandTemp = "ZSET" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + "102" + '|' + m_strMyPCIp
                                         + '|' + m_strZiPhoneVersion + '|' + m_strMyPhoneIp
                                         + '|' + m_strMyPhoneNo + '|' + GetStringFromString(System.Environment.SystemDirectory, 0, 1);   // USERID

                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
                    }
                }
                else
                {
                    // Already connected: answers 107 without touching the device.
                    m_strCommandTemp = "ZSET" + '|' + m_strMessageVersion + '|';
                    m_strSendMessage = '|' + "107" + '|' + m_strMyPCIp
                                    + '|' + m_strZiPhoneVersion + '|' + m_strMyPhoneIp
                                    + '|' + m_strMyPhoneNo + '|' + GetStringFromString(System.Environment.SystemDirectory, 0, 1);   // USERID

                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 0);
                }
                #endregion
            }
            #endregion
            #region "CLNB - Call Account"

            else if (m_strCommand.CompareTo("CLNB") == 0)
            {
                OnCallNumber();
            }
            #endregion
            #region "HKON - Hook On"
            else if (m_strCommand.CompareTo("HKON") == 0)
            {
                OnHookOn();
            }
            #endregion
            #region "ANPH - Answer Phone"
            else if (m_strCommand.CompareTo("ANPH") == 0)
            {
                OnAnswerPhone();
            }
            #endregion
            #region "PUPH - Phone Pick Up"
            else if (m_strCommand.CompareTo("PUPH") == 0)
            {
                OnPickUp();
            }
            #endregion
            #region "TRAN - Transfer"
            else if (m_strCommand.CompareTo("TRAN") == 0)
            {
                OnTransfer();
            }
            #endregion
            #region "RFPL - Inbound / Outbound Recording & Playing"
            else if (m_strCommand.CompareTo("RFPL") == 0)
            {
                OnRecordPlay();
            }
            #endregion
            #region "MIMT - PHONEUSB & SPEAKERUSB ComMute Control"
            else if (m_strCommand.CompareTo("MIMT") == 0)
            {
                // Same echo rule as the USB branch, but keyed on IsOnOffMode() instead of
                // m_bIsMICMute. Both device paths send the same instruction code 0xAB, and neither
                // sends a MIMT reply from here.
                if (axZiPhonePlus1.IsOnOffMode())
                {
                    if (m_strMICMute.CompareTo("N") == 0)
                    {
                        m_strCommandTemp = "MIMT" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + m_strMICMute;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 7);
                    }
                    else
                    {
                        axZiPhonePlus1.SetInstruct(0xAB);
                    }
                }
                else
                {
                    if (m_strMICMute.CompareTo("F") == 0)
                    {
                        m_strCommandTemp = "MIMT" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + m_strMICMute;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 7);
                    }
                    else
                    {
                        axZiPhonePlus1.SetInstruct(0xAB);
                    }
                }
            }
            #endregion
            #region "CHST - Change Settings"
            else if (m_strCommand.CompareTo("CHST") == 0)
            {
                ShowSettings();
                m_strCommandTemp = "CHST" + '|' + m_strMessageVersion + '|';
                m_strSendMessage = "";
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 10);
            }
            #endregion
            #region "SDRF - Save Define Record File"
            else if (m_strCommand.CompareTo("SDRF") == 0)
            {
                System.Threading.ThreadStart thrStart = new System.Threading.ThreadStart(StartSDRFUploadFile);
                System.Threading.Thread thr = new System.Threading.Thread(thrStart);
                thr.Start();
            }
            #endregion
            #region "CLSZ - Close ElraRex Client"
            else if (m_strCommand.CompareTo("CLSZ") == 0)
            {
                OnStopService();
                OnCloseElraRex();
            }
            #endregion
            #region "USBT - USB-Phone Button Usbility"
            else if (m_strCommand.CompareTo("USBT") == 0)
            {
                string strResult = "F";

                if (m_strUseButton.CompareTo("U") == 0)
                {

                    // SetUseButton and SetNotUseButton return bool, which maps straight to T or F.
                    if (axZiPhonePlus1.SetUseButton())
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
                    if (axZiPhonePlus1.SetNotUseButton())
                    {
                        strResult = "T";
                    }
                    else
                    {
                        strResult = "F";
                    }

                }

                m_strCommandTemp = "USBT" + '|' + m_strMessageVersion + '|';
                m_strSendMessage = '|' + strResult;
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 16);
            }
            #endregion
            #region "MONI - Set Isolated Monitoring"
            else if (m_strCommand.CompareTo("MONI") == 0)
            {
                SetMonitor();
            }
            #endregion
            #region "ZOUT - Ziphone Log Out"
            else if (m_strCommand.CompareTo("ZOUT") == 0)
            {
                string strResult = "104";
                if (OnLogOut())
                {
                    strResult = "103";
                    SetCRMOnOffBMP(false);
                    SetZiPhoneOnOffBMP(false);
                    m_bIsSetting = false;
                    // Clearing m_bIsZiPhone2Connected makes the next ZSET create the device again
                    // instead of only sending the reconnect reply.
                    m_bIsZiPhone2Connected = false;
                }

                m_strCommandTemp = "ZOUT" + '|' + m_strMessageVersion + '|';
                m_strSendMessage = '|' + strResult;
                ServerSendMessage(m_strCommandTemp, m_strSendMessage, 28);
            }
            #endregion
            #region "RFDL - Recording Download File"
            else if (m_strCommand.CompareTo("RFDL") == 0)
            {
                System.Threading.ThreadStart thrStart = new System.Threading.ThreadStart(DownloadAndRecordingThread);
                System.Threading.Thread thr = new System.Threading.Thread(thrStart);
                thr.Start();
            }
            #endregion
            #region "AUTO - Auto Command"
            else if (m_strCommand.CompareTo("AUTO") == 0)
            {
                // AUTO sends one instruction code to the device and no reply.
                axZiPhonePlus1.SetInstruct(0xAC);
            }
            #endregion
            else
            {
                OnErrorSend(904, "");
            }

        }
        #endregion
        #region "Action Commands"
        /// <summary>
        /// Starts an outgoing call on the device chosen by m_nPhoneDevice. The emptiness check uses
        /// m_strCustPhoneNo, but devices 1 and 2 dial m_strCustPhoneNoTemp. The ZiPhonePlus path
        /// passes no number and only calls SetHookTEL.
        /// </summary>
        private void OnCallNumber()
        {
            OnLogWriteFile("==========================================================================");
            // Error 923 when no customer number is set; nothing is dialled and no row is updated.
            if (m_strCustPhoneNo.Length == 0)
            {
                OnErrorSend(923, "");
                return;
            }

            if (m_nPhoneDevice == 1)
            {
                // In TEL mode, the TB_LOG row at m_nIndexDB gets the recording file name before
                // dialling, and the dial result is not checked. Outside TEL mode, a failed dial is
                // reported as 919 CLNB.
                if (m_bIsTelMode == true)
                {
                    // 파일명 업데이트
                    string strSql = "UPDATE TB_LOG SET Rec_Name = '" + SqlEscape(m_strRecordFileName) + "' WHERE [Index] = " + m_nIndexDB.ToString();
                    m_CMyMdb.UpdateDB(strSql);
                    axZiPhonex1.SetDialStr(m_strCustPhoneNoTemp);
                }
                else
                {
                    if (!axZiPhonex1.SetDialStr(m_strCustPhoneNoTemp))
                    {
                        OnErrorSend(919, "CLNB");
                    }
                }
            }
            else if (m_nPhoneDevice == 2)
            {
                if (m_bIsTelMode == true)
                {
                    // 파일명 업데이트
                    string strSql = "UPDATE TB_LOG SET Rec_Name = '" + SqlEscape(m_strRecordFileName) + "' WHERE [Index] = " + m_nIndexDB.ToString();
                    m_CMyMdb.UpdateDB(strSql);
                    axZiphonexusb1.SetDialStr(m_strCustPhoneNoTemp);
                }
                else
                {
                    // The USB control returns 1 on success, where axZiPhonex1 returns bool.
                    if (axZiphonexusb1.SetDialStr(m_strCustPhoneNoTemp) != 1)
                    {
                        OnErrorSend(919, "CLNB");
                    }
                }

            }
            else
            {
                // The start time is stamped only if none is set yet, so a repeated CLNB keeps the
                // first time. OnInitialization clears it between calls.
                if (m_strCallStartTime.Length == 0)
                {
                    GetWindowTime(ref m_strCallStartDate, ref m_strCallStartTime);
                }

                if (!axZiPhonePlus1.SetHookTEL())
                {
                    OnErrorSend(919, "CLNB");
                }
            }

        }

        private void OnHookOn()
        {
            // When slot 2 of m_strMessageNo holds the text undefined, hook-on is skipped with no
            // error and no reply.
            if (m_strMessageNo[2] == "undefined")
            {
                return;
            }

            if (m_nPhoneDevice == 1)
            {
                // A changed recording name is handed to the control before SetHookPC, so it is
                // already set when the hook changes.
                if (m_strZiphoneChangeRecordFileName.Length != 0)
                {
                    axZiPhonex1.SetFtpFileName(m_strZiphoneChangeRecordFileName);
                }

                if (!axZiPhonex1.SetHookPC())
                {
                    OnErrorSend(920, "HKON");
                }
            }
            else if (m_nPhoneDevice == 2)
            {
                if (m_strZiphoneChangeRecordFileName.Length != 0)
                {
                    // A failed rename is only logged; the hook change below still runs.
                    if (axZiphonexusb1.SetFtpFileName(m_strZiphoneChangeRecordFileName, m_strZiphoneFTPFolder) != 1)
                    {
                        OnLogWriteFile("Memory change file name failed");
                    }
                }

                // HKON uses mode 1 on the USB control and ANPH uses mode 3. Any return other than
                // 1 is reported as 920 HKON.
                if (axZiphonexusb1.SetHookMode(1) != 1)
                {
                    OnErrorSend(920, "HKON");
                }
            }
            else
            {
                if (!axZiPhonePlus1.SetHookPC())
                {
                    OnErrorSend(920, "HKON");
                }
            }

        }

        /// <summary>
        /// In TEL mode no device call is made. The ANPH reply goes out in slot 3 with T, then the
        /// current TB_LOG row gets the answer method, call times and customer number. Outside TEL
        /// mode the device is told to answer, and only a failure is reported, as 919 ANPH.
        /// </summary>
        private void OnAnswerPhone()
        {
            if (m_nPhoneDevice == 1)
            {
                if (m_bIsTelMode == true)
                {
                    // 디비 보내기
                    m_strCommandTemp = "ANPH" + '|' + m_strMessageVersion + '|';
                    m_strSendMessage = '|' + m_strAnswerMethode + '|' + 'T';
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 3);

                    // Every string value passes through SqlEscape. The row index is a number and
                    // is appended as text.
                    string strSql = "UPDATE TB_LOG SET Answer_Methode = '" + SqlEscape(m_strAnswerMethode) + "', " +
                                    "Call_Start_Time = '" + SqlEscape(m_strCallStartTime) + "', " +
                                    "Call_End_Date = '" + SqlEscape(m_strCallEndDate) + "', " +
                                    "Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', " +
                                    "Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' " +
                                    "WHERE [Index] = " + m_nIndexDB.ToString();
                    m_CMyMdb.UpdateDB(strSql);
                }
                else
                {
                    if (axZiPhonex1.SetHookTEL())
                    {
                        Console.WriteLine("Answer phone");
                    }
                    else
                    {
                        OnErrorSend(919, "ANPH");
                    }
                }
            }
            else if (m_nPhoneDevice == 2)
            {
                if (m_bIsTelMode == true)
                {
                    m_strCommandTemp = "ANPH" + '|' + m_strMessageVersion + '|';
                    m_strSendMessage = '|' + m_strAnswerMethode + '|' + 'T';
                    ServerSendMessage(m_strCommandTemp, m_strSendMessage, 3);

                    string strSql = "UPDATE TB_LOG SET Answer_Methode = '" + SqlEscape(m_strAnswerMethode) + "', " +
                                    "Call_Start_Time = '" + SqlEscape(m_strCallStartTime) + "', " +
                                    "Call_End_Date = '" + SqlEscape(m_strCallEndDate) + "', " +
                                    "Call_End_Time = '" + SqlEscape(m_strCallEndTime) + "', " +
                                    "Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' " +
                                    "WHERE [Index] = " + m_nIndexDB.ToString();
                    m_CMyMdb.UpdateDB(strSql);

                }
                else
                {
                    if (axZiphonexusb1.SetHookMode(3) == 1)
                    {
                        Console.WriteLine("Answer phone");
                    }
                    else
                    {
                        OnErrorSend(919, "ANPH");
                    }
                }
            }
            else
            {
                if (!axZiPhonePlus1.SetHookTEL())
                {
                    OnErrorSend(919, "ANPH");
                }
            }

        }

        /// <summary>
        /// Modes B and A choose SetTransfer or SetTransferA on the first device, and 1 or 2 as the
        /// mode number on the USB control. Any other m_strTransMode does nothing and reports
        /// nothing.
        /// </summary>
        private void OnTransfer()
        {
            if (m_nPhoneDevice == 1)
            {
                if (m_bIsTelMode == true)
                {
                    if (m_strTransMode == "B")
                    {
                        if (!axZiPhonex1.SetTransfer(m_strTransfer))
                        {
                            OnErrorSend(919, "TRAN");
                        }
                    }
                    else if (m_strTransMode == "A")
                    {
                        if (!axZiPhonex1.SetTransferA(m_strTransfer))
                        {
                            OnErrorSend(919, "TRAN");
                        }
                    }

                }
                else
                {
                    // Outside TEL mode, the row before the current one is updated. With m_nIndexDB
                    // at 57, the UPDATE targets [Index] = 56.
                    long idx = m_nIndexDB - 1;
                    string strSql = "UPDATE TB_LOG SET Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "', " +
                                    "Rec_Name = '" + SqlEscape(m_strRecordFileName) + "' " +
                                    "WHERE [Index] = " + idx.ToString();
                    m_CMyMdb.UpdateDB(strSql);
                }
            }
            else if (m_nPhoneDevice == 2)
            {
                if (m_bIsTelMode == true)
                {
                    if (m_strTransMode == "B")
                    {
                        if (axZiphonexusb1.SetTransfer(m_strTransfer, 1) != 1)
                        {
                            OnErrorSend(919, "TRAN");
                        }
                    }
                    else if (m_strTransMode == "A")
                    {
                        if (axZiphonexusb1.SetTransfer(m_strTransfer, 2) != 1)
                        {
                            OnErrorSend(919, "TRAN");
                        }
                    }
                }
                else
                {
                    long idx = m_nIndexDB - 1;
                    string strSql = "UPDATE TB_LOG SET Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "', " +
                                    "Rec_Name = '" + SqlEscape(m_strRecordFileName) + "' " +
                                    "WHERE [Index] = " + idx.ToString();
                    m_CMyMdb.UpdateDB(strSql);
                }
            }
            else
            {
                // The ZiPhonePlus path acts only when the control reports TEL mode; otherwise the
                // method returns with no reply.
                if (axZiPhonePlus1.IsTELMode())
                {
                    // On success, the transfer number is dialled after the instruction,
                    // m_bIsTransfer is set, the TRAN reply goes out in slot 4, and the row is
                    // updated. On failure, the same reply body is sent with m_bIsTransfer cleared.
                    // The body alone therefore does not show the outcome.
                    if (axZiPhonePlus1.SetInstruct(0xA9))
                    {
                        axZiPhonePlus1.SetDialStr(m_strTransfer);
                        m_bIsTransfer = true;

                        m_strCommandTemp = "TRAN" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + m_strHookOnMethode + '|' + m_strTransMode + '|' + m_strTransfer;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 4);

                        string strSql = "UPDATE TB_LOG SET Bell_IN = '" + SqlEscape(m_strBellIN) + "', " +
                                        "Transfer = '" + SqlEscape(m_strTransfer) + "', " +
                                        "Trans_Mode = '" + SqlEscape(m_strTransMode) + "' " +
                                        "WHERE [Index] = " + m_nIndexDB.ToString();
                        m_CMyMdb.UpdateDB(strSql);
                    }
                    else
                    {
                        m_bIsTransfer = false;

                        m_strCommandTemp = "TRAN" + '|' + m_strMessageVersion + '|';
                        m_strSendMessage = '|' + m_strHookOnMethode + '|' + m_strTransMode + '|' + m_strTransfer;
                        ServerSendMessage(m_strCommandTemp, m_strSendMessage, 4);
                    }
                }
            }

        }

        /// <summary>
        /// In TEL mode, the caller ID and customer number are stored on the current row. Otherwise
        /// the device picks up; on ZiPhonePlus that is SetHookTEL, the same call ANPH uses.
        /// </summary>
        private void OnPickUp()
        {
            if (m_nPhoneDevice == 1)
            {
                if (m_bIsTelMode == true)
                {
                    string strSql = "UPDATE TB_LOG SET CID = '" + SqlEscape(m_strCID) + "', " +
                                    "Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' " +
                                    "WHERE [Index] = " + m_nIndexDB.ToString();
                    m_CMyMdb.UpdateDB(strSql);
                }
                else
                {
                    if (!axZiPhonex1.SetPickup())
                    {
                        OnErrorSend(919, "PUPH");
                    }
                }
            }
            else if (m_nPhoneDevice == 2)
            {
                if (m_bIsTelMode == true)
                {
                    string strSql = "UPDATE TB_LOG SET CID = '" + SqlEscape(m_strCID) + "', " +
                                    "Cust_Phone = '" + SqlEscape(m_strCustPhoneNo) + "' " +
                                    "WHERE [Index] = " + m_nIndexDB.ToString();
                    m_CMyMdb.UpdateDB(strSql);
                }
                else
                {
                    if (axZiphonexusb1.SetPickup() != 1)
                    {
                        OnErrorSend(919, "PUPH");
                    }
                }
            }
            else
            {
                if (!axZiPhonePlus1.SetHookTEL())
                {
                    OnErrorSend(919, "PUPH");
                }
            }

        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside '...' in the SQL text: it's becomes
        /// it''s. No other character is changed. Null is returned as null, and string concatenation
        /// then adds nothing, giving ''.
        /// </summary>
        private static string SqlEscape(string strValue)
        {
            if (strValue == null)
            {
                return null;
            }

            return strValue.Replace("'", "''");
        }
        #endregion

        #region "Set Call Time"
        /// <summary>
        /// Both strings come from one DateTime.Now reading, so date and time describe the same
        /// instant: 9:05:07 gives 090507, and the date is yyyyMMdd. The incoming values are only
        /// printed before being overwritten. Each format has its own try, so one failure still
        /// leaves the other result.
        /// </summary>
        private void GetWindowTime(ref string strDate, ref string strTime)
        {
            Console.WriteLine("date : " + strDate + "  time : " + strTime);
            DateTime CurTime = DateTime.Now;
            try
            {
                strTime = String.Format("{0:00}{1:00}{2:00}", CurTime.Hour, CurTime.Minute, CurTime.Second);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            try
            {
                strDate = String.Format("{0:0000}{1:00}{2:00}", CurTime.Year, CurTime.Month, CurTime.Day);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
        #endregion
        #region "Server time synchronisation"
        /// <summary>
        /// Reads the server date and time, moves them back 9 hours and sets the Windows clock with
        /// SetSystemTime, which expects UTC. The server clock is therefore treated as UTC+9.
        /// Example: server 10:30:00 gives 01:30:00; server 03:00:00 gives 18:00:00 on the previous
        /// day, with DateTime handling the day, month and year rollover.
        /// </summary>
        public void Time_Sync()
        {
            string strDate = "";
            string strTime = "";

            // This waits until the server answers with both a date and a time, trying every 100 ms
            // with no limit, since the parse below needs both: strDate + strTime must make exactly
            // 14 digits, yyyyMMddHHmmss.
            do
            {
                GetServerTime(ref strDate, ref strTime);
                System.Threading.Thread.Sleep(100);
            } while (strDate.Length == 0 || strTime.Length == 0);

            string strResult = strDate + strTime;
            // An exact format with a fixed en-US culture keeps the parse the same whatever the
            // machine's culture is.
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");

            SYSTEMTIME systimeNew;
            systimeNew = new SYSTEMTIME();
            string systemTime;
            DateTime date = DateTime.ParseExact(strResult, "yyyyMMddHHmmss", provider);

            // The shifted time is formatted back to 14 digits, so the fixed Substring offsets
            // below pick year 0-4, month 4-6, day 6-8, hour 8-10, minute 10-12, second 12-14.
            systemTime = date.AddHours(-9).ToString("yyyyMMddHHmmss");

            systimeNew.wYear = (UInt16)int.Parse(systemTime.Substring(0, 4));
            systimeNew.wMonth = (UInt16)int.Parse(systemTime.Substring(4, 2));
            systimeNew.wDay = (UInt16)int.Parse(systemTime.Substring(6, 2));
            systimeNew.wHour = (UInt16)int.Parse(systemTime.Substring(8, 2));
            systimeNew.wMinute = (UInt16)int.Parse(systemTime.Substring(10, 2));
            systimeNew.wSecond = (UInt16)int.Parse(systemTime.Substring(12, 2));
            // Milliseconds are set to 100 rather than taken from the server.
            systimeNew.wMilliseconds = 100;

            uint result = SetSystemTime(ref systimeNew);

            // SetSystemTime returns zero on failure. That case is only printed, and the log line
            // below is written either way.
            if (result == 0)
            {
                Console.WriteLine("failed SetSystemTime");
            }

            OnLogWriteFile("Time_Sync - " + strDate + ", " + strTime);
        }
        #endregion
        #region "Server Send Message & Client Receive Message"
        /// <summary>
        /// Sends strCommand, then a five-digit number, then strMsg. Slot nPos of m_strMessageNo
        /// supplies the number when non-empty; otherwise the shared counter m_strMessageNoTemp is
        /// advanced and stored in the slot. Example: command MIMT|v|, counter 00042 and body |N
        /// give MIMT|v|00043|N. The slot and m_strCommandTemp are then cleared, so the next send on
        /// that slot draws a new number.
        /// </summary>
        private bool ServerSendMessage(string strCommand, string strMsg, int nPos)
        {
            // The mutex covers the counter, the slot and the send, plus a 10 ms pause. Sends from
            // the UI thread and the upload threads therefore go out one at a time and at least 10
            // ms apart.
            mutex.WaitOne();
            Boolean bSend = false;
            int nMessageNo;

            if (m_strMessageNo[nPos].Length == 0)
            {
                try
                {
                    // The counter wraps: 99999 plus one is over the limit and becomes 00000. A
                    // counter that does not parse also restarts at 00000.
                    nMessageNo = int.Parse(m_strMessageNoTemp) + 1;

                    if (nMessageNo > 99999)
                    {
                        nMessageNo = 0;
                    }

                    m_strMessageNoTemp = String.Format("{0:00000}", nMessageNo);
                }
                catch (System.Exception)
                {
                    m_strMessageNoTemp = "00000";
                }

                m_strMessageNo[nPos] = m_strMessageNoTemp;
            }

            m_ServerSocketTCP.SendMSG(strCommand + m_strMessageNo[nPos] + strMsg);
            // The result is true whenever SendMSG returns without throwing.
            bSend = true;

            Console.WriteLine("dev - " + m_strMessageNo[nPos]);

            m_strMessageNo[nPos] = "";
            m_strCommandTemp = "";

            System.Threading.Thread.Sleep(10);

            mutex.ReleaseMutex();

            return bSend;
        }
        #endregion

        /// <summary>
        /// Plays a recording from a URL or a local file and reports it as RFPL in slot 6 with S or
        /// F and a code. Codes: 610 and 611 for URL success and failure; 616 and 617 for a file;
        /// 618 for a missing file; 614 for any exception. Example: a URL that starts playing gives
        /// |S|610.
        /// </summary>
        private void SetPlayerPlay(string strRecordURL, bool bIsURL)
        {
            string strResult = "";
            string strCode = "614";

            try
            {
                if (bIsURL)
                {
                    string strUploadResult = "P";
                    string strFileNameType = "crm req";
                    string strSuccess = "";

                    if (axZiPhonePlayer1.StartURLPlay(strRecordURL, 5))
                    {
                        strSuccess = "S";
                        strResult = "S";
                        strCode = "610";
                    }
                    else
                    {
                        strSuccess = "F";
                        strResult = "F";
                        strCode = "611";
                    }
                    // The web request passes the m_strRecordURL field, not the strRecordURL
                    // argument, together with P and crm req. It runs for both URL outcomes, with S
                    // or F in strSuccess.
                    RequestWeb_URLPlay(m_strRecordURL, strUploadResult, strFileNameType, strSuccess);
                }
                else
                {
                    if (File.Exists(strRecordURL))
                    {
                        if (axZiPhonePlayer1.StartPlaySoundDlg(strRecordURL, 5))
                        {
                            strResult = "S";
                            strCode = "616";
                        }
                        else
                        {
                            strResult = "F";
                            strCode = "617";
                        }
                    }
                    else
                    {
                        strResult = "F";
                        strCode = "618";
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                strResult = "F";
                strCode = "614";
            }

            m_strCommandTemp = "RFPL" + '|' + m_strMessageVersion + '|';
            m_strSendMessage = '|' + strResult + '|' + strCode;
            ServerSendMessage(m_strCommandTemp, m_strSendMessage, 6);
        }

        #region "Variable Init"
        /// <summary>
        /// Resets per-call state: strings become empty, flags false or 0, and m_strIsCallConnected
        /// becomes F. The loop needs m_strMessageNo to hold at least 40 slots. m_strMessageNoTemp
        /// is not reset, so message numbers continue across calls.
        /// </summary>
        public void OnInitialization()
        {
            m_strReceiveMessage = "";
            m_strSendMessage = "";

            m_strCommand = "";
            m_strMessageVersion = "";

            for (int i = 0; i < 40; i++)
            {
                m_strMessageNo[i] = "";
            }

            m_strHookOffMethode = "";
            m_strHookOnMethode = "";
            m_strAnswerMethode = "";


            m_strCallStartTime = "";
            m_strCallEndTime = "";
            m_strConnectStartTime = "";
            m_strConnectEndTime = "";
            m_strCustStartTime = "";
            m_strCustEndTime = "";
            m_strAgentStartTime = "";
            m_strAgentEndTime = "";
            m_strRecStartDate = "";
            m_strRecStartTime = "";
            m_strRecEndDate = "";
            m_strRecEndTime = "";

            m_strCustPhoneNo = "";
            m_strCustPhoneNoTemp = "";

            m_strSipCallID = "";

            m_strRecordFileName = "";
            m_strChangeRecordFileName = "";
            m_strZiphoneRecordFileName = "";
            m_strZiphoneChangeRecordFileName = "";

            m_strCID = "";
            m_strBellIN = "";
            m_strDTMF = "";
            m_strDTMFGroup = "";
            m_strMICMute = "";
            m_strTransfer = "";
            m_strMissedCall = "";
            m_strErrorCode = "";
            m_strErrorMessage = "";
            m_strState_Code = "";
            m_strState_MSG = "";
            m_nIsInBound = 0;
            m_strCallFlag = "";
            m_bIsTransfer = false;
            m_strIsCallConnected = "F";

        }
        #endregion

        #region "Error Send"
        /// <summary>
        /// Logs through OnErrorLog, then sends ERRM in slot 22 with the code and the
        /// m_strErrorMessage field. The strErrorMessage argument reaches only OnErrorLog. For
        /// example, a 919 error sends a body starting |919|. Any exception, including one from the
        /// send, is written to the log file and not rethrown.
        /// </summary>
        public void OnErrorSend(int nErrorCode, string strErrorMessage)
        {
            try
            {
                OnErrorLog(nErrorCode, strErrorMessage);
                // Local strings: the upload threads report errors too, beside the UI thread.
                string strCommand = "ERRM" + '|' + m_strMessageVersion + '|';
                string strMessage = '|' + nErrorCode.ToString() + '|' + m_strErrorMessage;
                ServerSendMessage(strCommand, strMessage, 22);
            }
            catch (System.Exception ex)
            {
                OnLogWriteFile("OnErrorSend : " + ex.Message);
            }

        }
        #endregion

    }
}
