// Stand-in for the IP phone's ActiveX control (axZiPhonex1): the network desk phone that the
// program dials, answers and transfers through, and that records calls on the PC or uploads
// them by FTP. This is not the phone: every method only writes its call to standard output and
// answers success; the events come only from the event channel (EventChannel.cs).
using System;
using System.Net;
using StubControls;

namespace AxZiPhonexLib
{
    public class AxZiPhonex : StubControl
    {
        /// <summary>
        /// DevRejectCall, DevPartnerBye, DevCallTry and DevCallConnected use plain EventHandler, so
        /// the channel raises them with EventArgs.Empty and refuses any words given after the event
        /// name.
        /// </summary>
        public event EventHandler DevRejectCall;
        public event _DZiPhonexEvents_DevRecordFailEventHandler DevRecordFail;
        public event _DZiPhonexEvents_DevAdditionFunctionEventHandler DevAdditionFunction;
        public event _DZiPhonexEvents_DevRecPathEventHandler DevRecPath;
        public event _DZiPhonexEvents_DevMuteEventHandler DevMute;
        public event _DZiPhonexEvents_DevPInfoEventHandler DevPInfo;
        public event _DZiPhonexEvents_DevRecStartEndEventHandler DevRecStartEnd;
        public event _DZiPhonexEvents_DevCallidEventHandler DevCallid;
        public event _DZiPhonexEvents_DevDNDEventHandler DevDND;
        public event _DZiPhonexEvents_DevSipRegisterEventHandler DevSipRegister;
        public event _DZiPhonexEvents_DevRecCodecEventHandler DevRecCodec;
        public event _DZiPhonexEvents_DevSMSEventHandler DevSMS;
        public event _DZiPhonexEvents_DevBellEventHandler DevBell;
        public event _DZiPhonexEvents_DevStateEventHandler DevState;
        public event EventHandler DevPartnerBye;
        public event _DZiPhonexEvents_DevHookEventHandler DevHook;
        public event EventHandler DevCallTry;
        public event EventHandler DevCallConnected;
        public event _DZiPhonexEvents_DevUserBtnEventHandler DevUserBtn;
        public event _DZiPhonexEvents_DevfwVerCheckEventHandler DevfwVerCheck;
        public event _DZiPhonexEvents_DevDTMFReceiverEventHandler DevDTMFReceiver;
        public event _DZiPhonexEvents_DevRecStatusEventHandler DevRecStatus;
        public event _DZiPhonexEvents_DevMissedCallEventHandler DevMissedCall;
        public event _DZiPhonexEvents_DevInputEventHandler DevInput;
        public event _DZiPhonexEvents_DevCidDataEventHandler DevCidData;
        public event _DZiPhonexEvents_DevUpdateCountEventHandler DevUpdateCount;
        public event _DZiPhonexEvents_DevErrorCodeEventHandler DevErrorCode;
        public event _DZiPhonexEvents_DevConnectEventHandler DevConnect;
        public event _DZiPhonexEvents_DevFTPInfoEventHandler DevFTPInfo;
        public event _DZiPhonexEvents_DevRedialEventHandler DevRedial;

        /// <summary>Finding the phone on the network is not possible here, so the answer is always "fail".</summary>
        public string GetZixIP(string strEndPoint)
        {
            return Call(nameof(GetZixIP), "fail", strEndPoint);
        }

        /// <summary>Answers whether strIP is an IP address.</summary>
        public bool SocketCreate(string strIP)
        {
            IPAddress address;
            // A null strIP is tested as an empty string and answers false. Any text that
            // IPAddress.TryParse accepts answers true, IPv6 forms included, and no socket is
            // opened.
            return Call(nameof(SocketCreate), IPAddress.TryParse(strIP ?? "", out address), strIP);
        }

        public bool SocketClose()
        {
            return Call(nameof(SocketClose), true);
        }

        public string GetLocalIP()
        {
            return Call(nameof(GetLocalIP), LocalIPv4());
        }

        public bool SetRecIP(string strIP, short nFlag)
        {
            return Call(nameof(SetRecIP), true, strIP, nFlag);
        }

        public bool SetSelectCodec(short nCodec)
        {
            return Call(nameof(SetSelectCodec), true, nCodec);
        }

        public bool IsDNDmode()
        {
            return Call(nameof(IsDNDmode), true);
        }

        public bool SetDND()
        {
            return Call(nameof(SetDND), true);
        }

        public bool SetMicMute()
        {
            return Call(nameof(SetMicMute), true);
        }

        public bool SetKeyPadUse(short nUse)
        {
            return Call(nameof(SetKeyPadUse), true, nUse);
        }

        public bool SetPickUpDisable(short nDisable)
        {
            return Call(nameof(SetPickUpDisable), true, nDisable);
        }

        public bool SetCreateLog(short nCreate)
        {
            return Call(nameof(SetCreateLog), true, nCreate);
        }

        public bool SetFtpUse(short nUse)
        {
            return Call(nameof(SetFtpUse), true, nUse);
        }

        public bool SetFtpFirstServerInfo(string strIP, string strID, string strPW)
        {
            return Call(nameof(SetFtpFirstServerInfo), true, strIP, strID, strPW);
        }

        public bool MakeFtpDir(string strFolder)
        {
            return Call(nameof(MakeFtpDir), true, strFolder);
        }

        public bool SetFtpFileName(string strFileName)
        {
            return Call(nameof(SetFtpFileName), true, strFileName);
        }

        public bool SetRecPath(string strPath)
        {
            return Call(nameof(SetRecPath), true, strPath);
        }

        public bool SetRecSE(short nStart)
        {
            return Call(nameof(SetRecSE), true, nStart);
        }

        public bool SetDialStr(string strNumber)
        {
            return Call(nameof(SetDialStr), true, strNumber);
        }

        public bool SetHookPC()
        {
            return Call(nameof(SetHookPC), true);
        }

        public bool SetHookTEL()
        {
            return Call(nameof(SetHookTEL), true);
        }

        public bool SetTransfer(string strNumber)
        {
            return Call(nameof(SetTransfer), true, strNumber);
        }

        public bool SetTransferA(string strNumber)
        {
            return Call(nameof(SetTransferA), true, strNumber);
        }

        public bool SetPickup()
        {
            return Call(nameof(SetPickup), true);
        }
    }

    public delegate void _DZiPhonexEvents_DevRecordFailEventHandler(object sender, _DZiPhonexEvents_DevRecordFailEvent e);
    public delegate void _DZiPhonexEvents_DevAdditionFunctionEventHandler(object sender, _DZiPhonexEvents_DevAdditionFunctionEvent e);
    public delegate void _DZiPhonexEvents_DevRecPathEventHandler(object sender, _DZiPhonexEvents_DevRecPathEvent e);
    public delegate void _DZiPhonexEvents_DevMuteEventHandler(object sender, _DZiPhonexEvents_DevMuteEvent e);
    public delegate void _DZiPhonexEvents_DevPInfoEventHandler(object sender, _DZiPhonexEvents_DevPInfoEvent e);
    public delegate void _DZiPhonexEvents_DevRecStartEndEventHandler(object sender, _DZiPhonexEvents_DevRecStartEndEvent e);
    public delegate void _DZiPhonexEvents_DevCallidEventHandler(object sender, _DZiPhonexEvents_DevCallidEvent e);
    public delegate void _DZiPhonexEvents_DevDNDEventHandler(object sender, _DZiPhonexEvents_DevDNDEvent e);
    public delegate void _DZiPhonexEvents_DevSipRegisterEventHandler(object sender, _DZiPhonexEvents_DevSipRegisterEvent e);
    public delegate void _DZiPhonexEvents_DevRecCodecEventHandler(object sender, _DZiPhonexEvents_DevRecCodecEvent e);
    public delegate void _DZiPhonexEvents_DevSMSEventHandler(object sender, _DZiPhonexEvents_DevSMSEvent e);
    public delegate void _DZiPhonexEvents_DevBellEventHandler(object sender, _DZiPhonexEvents_DevBellEvent e);
    public delegate void _DZiPhonexEvents_DevStateEventHandler(object sender, _DZiPhonexEvents_DevStateEvent e);
    public delegate void _DZiPhonexEvents_DevHookEventHandler(object sender, _DZiPhonexEvents_DevHookEvent e);
    public delegate void _DZiPhonexEvents_DevUserBtnEventHandler(object sender, _DZiPhonexEvents_DevUserBtnEvent e);
    public delegate void _DZiPhonexEvents_DevfwVerCheckEventHandler(object sender, _DZiPhonexEvents_DevfwVerCheckEvent e);
    public delegate void _DZiPhonexEvents_DevDTMFReceiverEventHandler(object sender, _DZiPhonexEvents_DevDTMFReceiverEvent e);
    public delegate void _DZiPhonexEvents_DevRecStatusEventHandler(object sender, _DZiPhonexEvents_DevRecStatusEvent e);
    public delegate void _DZiPhonexEvents_DevMissedCallEventHandler(object sender, _DZiPhonexEvents_DevMissedCallEvent e);
    public delegate void _DZiPhonexEvents_DevInputEventHandler(object sender, _DZiPhonexEvents_DevInputEvent e);
    public delegate void _DZiPhonexEvents_DevCidDataEventHandler(object sender, _DZiPhonexEvents_DevCidDataEvent e);
    public delegate void _DZiPhonexEvents_DevUpdateCountEventHandler(object sender, _DZiPhonexEvents_DevUpdateCountEvent e);
    public delegate void _DZiPhonexEvents_DevErrorCodeEventHandler(object sender, _DZiPhonexEvents_DevErrorCodeEvent e);
    public delegate void _DZiPhonexEvents_DevConnectEventHandler(object sender, _DZiPhonexEvents_DevConnectEvent e);
    public delegate void _DZiPhonexEvents_DevFTPInfoEventHandler(object sender, _DZiPhonexEvents_DevFTPInfoEvent e);
    public delegate void _DZiPhonexEvents_DevRedialEventHandler(object sender, _DZiPhonexEvents_DevRedialEvent e);

    /// <summary>
    /// This class has no fields and only the default constructor, so the channel raises
    /// DevRecordFail with no words and refuses extra words as too many arguments. Aximp makes an
    /// event class only for an event with parameters, so the real class carries fields that this
    /// one lacks.
    /// </summary>
    public class _DZiPhonexEvents_DevRecordFailEvent
    {
    }

    public class _DZiPhonexEvents_DevAdditionFunctionEvent
    {
        public int additionchk;

        public _DZiPhonexEvents_DevAdditionFunctionEvent(int additionchk)
        {
            this.additionchk = additionchk;
        }
    }

    public class _DZiPhonexEvents_DevRecPathEvent
    {
        public string path;

        public _DZiPhonexEvents_DevRecPathEvent(string path)
        {
            this.path = path;
        }
    }

    public class _DZiPhonexEvents_DevMuteEvent
    {
        public int nMuteOn;

        public _DZiPhonexEvents_DevMuteEvent(int nMuteOn)
        {
            this.nMuteOn = nMuteOn;
        }
    }

    /// <summary>
    /// Has no fields, like the DevRecordFail class, so DevPInfo is raised with no words and its
    /// handlers get no data.
    /// </summary>
    public class _DZiPhonexEvents_DevPInfoEvent
    {
    }

    public class _DZiPhonexEvents_DevRecStartEndEvent
    {
        public int nFlag;

        public _DZiPhonexEvents_DevRecStartEndEvent(int nFlag)
        {
            this.nFlag = nFlag;
        }
    }

    public class _DZiPhonexEvents_DevCallidEvent
    {
        public string szCallid;

        public _DZiPhonexEvents_DevCallidEvent(string szCallid)
        {
            this.szCallid = szCallid;
        }
    }

    public class _DZiPhonexEvents_DevDNDEvent
    {
        public int dnd;

        public _DZiPhonexEvents_DevDNDEvent(int dnd)
        {
            this.dnd = dnd;
        }
    }

    public class _DZiPhonexEvents_DevSipRegisterEvent
    {
        public int sipstatus;

        public _DZiPhonexEvents_DevSipRegisterEvent(int sipstatus)
        {
            this.sipstatus = sipstatus;
        }
    }

    public class _DZiPhonexEvents_DevRecCodecEvent
    {
        public int r_c;

        public _DZiPhonexEvents_DevRecCodecEvent(int r_c)
        {
            this.r_c = r_c;
        }
    }

    /// <summary>
    /// Has no fields, so DevSMS is raised with no words and its handlers get no data.
    /// </summary>
    public class _DZiPhonexEvents_DevSMSEvent
    {
    }

    public class _DZiPhonexEvents_DevBellEvent
    {
        public int nBell;

        public _DZiPhonexEvents_DevBellEvent(int nBell)
        {
            this.nBell = nBell;
        }
    }

    public class _DZiPhonexEvents_DevStateEvent
    {
        public int state;

        public _DZiPhonexEvents_DevStateEvent(int state)
        {
            this.state = state;
        }
    }

    public class _DZiPhonexEvents_DevHookEvent
    {
        public int hookFlag;

        public _DZiPhonexEvents_DevHookEvent(int hookFlag)
        {
            this.hookFlag = hookFlag;
        }
    }

    /// <summary>
    /// Has no fields, so DevUserBtn is raised with no words and its handlers get no data.
    /// </summary>
    public class _DZiPhonexEvents_DevUserBtnEvent
    {
    }

    public class _DZiPhonexEvents_DevfwVerCheckEvent
    {
        public string ver;

        public _DZiPhonexEvents_DevfwVerCheckEvent(string ver)
        {
            this.ver = ver;
        }
    }

    public class _DZiPhonexEvents_DevDTMFReceiverEvent
    {
        /// <summary>The character code of the digit.</summary>
        public int num;

        public _DZiPhonexEvents_DevDTMFReceiverEvent(int num)
        {
            this.num = num;
        }
    }

    public class _DZiPhonexEvents_DevRecStatusEvent
    {
        public int r_chk;

        public _DZiPhonexEvents_DevRecStatusEvent(int r_chk)
        {
            this.r_chk = r_chk;
        }
    }

    public class _DZiPhonexEvents_DevMissedCallEvent
    {
        public string szCid;

        public _DZiPhonexEvents_DevMissedCallEvent(string szCid)
        {
            this.szCid = szCid;
        }
    }

    public class _DZiPhonexEvents_DevInputEvent
    {
        /// <summary>The character code of the key.</summary>
        public int inChar;

        public _DZiPhonexEvents_DevInputEvent(int inChar)
        {
            this.inChar = inChar;
        }
    }

    public class _DZiPhonexEvents_DevCidDataEvent
    {
        public string szPhoneNum;

        public _DZiPhonexEvents_DevCidDataEvent(string szPhoneNum)
        {
            this.szPhoneNum = szPhoneNum;
        }
    }

    /// <summary>
    /// Has no fields, so DevUpdateCount is raised with no words and its handlers get no data.
    /// </summary>
    public class _DZiPhonexEvents_DevUpdateCountEvent
    {
    }

    public class _DZiPhonexEvents_DevErrorCodeEvent
    {
        public int code;
        public string status;

        public _DZiPhonexEvents_DevErrorCodeEvent(int code, string status)
        {
            this.code = code;
            this.status = status;
        }
    }

    public class _DZiPhonexEvents_DevConnectEvent
    {
        public int nCon;
        public string szExt;

        public _DZiPhonexEvents_DevConnectEvent(int nCon, string szExt)
        {
            this.nCon = nCon;
            this.szExt = szExt;
        }
    }

    public class _DZiPhonexEvents_DevFTPInfoEvent
    {
        public int chk;
        public string filename;
        public string ip;

        public _DZiPhonexEvents_DevFTPInfoEvent(int chk, string filename, string ip)
        {
            this.chk = chk;
            this.filename = filename;
            this.ip = ip;
        }
    }

    public class _DZiPhonexEvents_DevRedialEvent
    {
        public string number;

        public _DZiPhonexEvents_DevRedialEvent(string number)
        {
            this.number = number;
        }
    }
}

namespace ZiPhonexLib
{
    /// <summary>
    /// Form1.FileTransfer.cs imports this namespace, where the real control's interop types live,
    /// but uses nothing from it; this type only makes the namespace exist.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
