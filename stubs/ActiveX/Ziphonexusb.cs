// Stand-in for the USB phone's ActiveX control (axZiphonexusb1): the phone on the PC's USB port
// that the program dials, answers and transfers through, and that records calls on the PC or
// uploads them by FTP. This is not the phone: every method only writes its call to standard
// output and answers success (1; CreateDevice answers 2, "newly connected"); the events come
// only from the event channel (EventChannel.cs).
using System;
using StubControls;

namespace AxZIPHONEXUSBLib
{
    /// <summary>
    /// The answers are fixed in the code and no argument changes them: each method hands its name,
    /// its fixed answer and its arguments to Call, and no value passed in is checked, so an empty
    /// dial string or any codec or server number gets the same result.
    /// </summary>
    public class AxZiphonexusb : StubControl
    {
        public event EventHandler DevPickup;
        public event _DZiphonexusbEvents_DevRecPathEventHandler DevRecPath;
        public event _DZiphonexusbEvents_DevMicMuteEventHandler DevMicMute;
        public event _DZiphonexusbEvents_DevRecStartEndEventHandler DevRecStartEnd;
        public event _DZiphonexusbEvents_DevCallidEventHandler DevCallid;
        public event _DZiphonexusbEvents_DevDNDEventHandler DevDND;
        public event _DZiphonexusbEvents_DevRecCodecEventHandler DevRecCodec;
        public event _DZiphonexusbEvents_DevBellEventHandler DevBell;
        public event EventHandler DevPartnerBye;
        public event EventHandler DevCallTry;
        public event _DZiphonexusbEvents_DevCallStateEventHandler DevCallState;
        public event EventHandler DevTransfer;
        public event EventHandler DevCallConnected;
        public event _DZiphonexusbEvents_DevSelectCodecEventHandler DevSelectCodec;
        public event _DZiphonexusbEvents_DevDTMFReceiverEventHandler DevDTMFReceiver;
        public event _DZiphonexusbEvents_DevMissedCallEventHandler DevMissedCall;
        public event _DZiphonexusbEvents_DevInputEventHandler DevInput;
        public event _DZiphonexusbEvents_DevCidDataEventHandler DevCidData;
        public event _DZiphonexusbEvents_DevHookEventHandler DevHook;
        public event _DZiphonexusbEvents_DevErrorCodeEventHandler DevErrorCode;
        public event _DZiphonexusbEvents_DevConnectEventHandler DevConnect;
        public event _DZiphonexusbEvents_DevRecStatusEventHandler DevRecStatus;
        public event _DZiphonexusbEvents_DevFTPInfoEventHandler DevFTPInfo;
        public event _DZiphonexusbEvents_DevRedialEventHandler DevRedial;

        /// <summary>Answers 2: the phone was connected just now (1 would be "already connected").</summary>
        public short CreateDevice()
        {
            return Call(nameof(CreateDevice), (short)2);
        }

        public short CloseDevice()
        {
            return Call(nameof(CloseDevice), (short)1);
        }

        public string GetLocalIP()
        {
            return Call(nameof(GetLocalIP), LocalIPv4());
        }

        public short SetSelectCodec(short nCodec)
        {
            return Call(nameof(SetSelectCodec), (short)1, nCodec);
        }

        public short SetDND(short nDND)
        {
            return Call(nameof(SetDND), (short)1, nDND);
        }

        public short SetMicMute(short nMute)
        {
            return Call(nameof(SetMicMute), (short)1, nMute);
        }

        public short SetKeyPadUse(short nUse)
        {
            return Call(nameof(SetKeyPadUse), (short)1, nUse);
        }

        public short SetPickupDisable(short nDisable)
        {
            return Call(nameof(SetPickupDisable), (short)1, nDisable);
        }

        public short SetFtpUse(short nServer, short nUse)
        {
            return Call(nameof(SetFtpUse), (short)1, nServer, nUse);
        }

        public short SetFtpServerInfo(short nServer, string strIP, string strID, string strPW)
        {
            return Call(nameof(SetFtpServerInfo), (short)1, nServer, strIP, strID, strPW);
        }

        public short SetFtpFileName(string strFileName, string strFolder)
        {
            return Call(nameof(SetFtpFileName), (short)1, strFileName, strFolder);
        }

        public short SetEqualizerColor(short nRed, short nGreen, short nBlue, short nStyle)
        {
            return Call(nameof(SetEqualizerColor), (short)1, nRed, nGreen, nBlue, nStyle);
        }

        public short SetRecSE(short nStart, string strPath, short nLocal)
        {
            return Call(nameof(SetRecSE), (short)1, nStart, strPath, nLocal);
        }

        public short SetDialStr(string strNumber)
        {
            return Call(nameof(SetDialStr), (short)1, strNumber);
        }

        public short SetHookMode(short nHookMode)
        {
            return Call(nameof(SetHookMode), (short)1, nHookMode);
        }

        public short SetTransfer(string strNumber, short nMode)
        {
            return Call(nameof(SetTransfer), (short)1, strNumber, nMode);
        }

        public short SetPickup()
        {
            return Call(nameof(SetPickup), (short)1);
        }
    }

    public delegate void _DZiphonexusbEvents_DevRecPathEventHandler(object sender, _DZiphonexusbEvents_DevRecPathEvent e);
    public delegate void _DZiphonexusbEvents_DevMicMuteEventHandler(object sender, _DZiphonexusbEvents_DevMicMuteEvent e);
    public delegate void _DZiphonexusbEvents_DevRecStartEndEventHandler(object sender, _DZiphonexusbEvents_DevRecStartEndEvent e);
    public delegate void _DZiphonexusbEvents_DevCallidEventHandler(object sender, _DZiphonexusbEvents_DevCallidEvent e);
    public delegate void _DZiphonexusbEvents_DevDNDEventHandler(object sender, _DZiphonexusbEvents_DevDNDEvent e);
    public delegate void _DZiphonexusbEvents_DevRecCodecEventHandler(object sender, _DZiphonexusbEvents_DevRecCodecEvent e);
    public delegate void _DZiphonexusbEvents_DevBellEventHandler(object sender, _DZiphonexusbEvents_DevBellEvent e);
    public delegate void _DZiphonexusbEvents_DevCallStateEventHandler(object sender, _DZiphonexusbEvents_DevCallStateEvent e);
    public delegate void _DZiphonexusbEvents_DevSelectCodecEventHandler(object sender, _DZiphonexusbEvents_DevSelectCodecEvent e);
    public delegate void _DZiphonexusbEvents_DevDTMFReceiverEventHandler(object sender, _DZiphonexusbEvents_DevDTMFReceiverEvent e);
    public delegate void _DZiphonexusbEvents_DevMissedCallEventHandler(object sender, _DZiphonexusbEvents_DevMissedCallEvent e);
    public delegate void _DZiphonexusbEvents_DevInputEventHandler(object sender, _DZiphonexusbEvents_DevInputEvent e);
    public delegate void _DZiphonexusbEvents_DevCidDataEventHandler(object sender, _DZiphonexusbEvents_DevCidDataEvent e);
    public delegate void _DZiphonexusbEvents_DevHookEventHandler(object sender, _DZiphonexusbEvents_DevHookEvent e);
    public delegate void _DZiphonexusbEvents_DevErrorCodeEventHandler(object sender, _DZiphonexusbEvents_DevErrorCodeEvent e);
    public delegate void _DZiphonexusbEvents_DevConnectEventHandler(object sender, _DZiphonexusbEvents_DevConnectEvent e);
    public delegate void _DZiphonexusbEvents_DevRecStatusEventHandler(object sender, _DZiphonexusbEvents_DevRecStatusEvent e);
    public delegate void _DZiphonexusbEvents_DevFTPInfoEventHandler(object sender, _DZiphonexusbEvents_DevFTPInfoEvent e);
    public delegate void _DZiphonexusbEvents_DevRedialEventHandler(object sender, _DZiphonexusbEvents_DevRedialEvent e);

    public class _DZiphonexusbEvents_DevRecPathEvent
    {
        public string szPath;

        public _DZiphonexusbEvents_DevRecPathEvent(string szPath)
        {
            this.szPath = szPath;
        }
    }

    public class _DZiphonexusbEvents_DevMicMuteEvent
    {
        public int nMuteOn;

        public _DZiphonexusbEvents_DevMicMuteEvent(int nMuteOn)
        {
            this.nMuteOn = nMuteOn;
        }
    }

    public class _DZiphonexusbEvents_DevRecStartEndEvent
    {
        public int nFlag;

        public _DZiphonexusbEvents_DevRecStartEndEvent(int nFlag)
        {
            this.nFlag = nFlag;
        }
    }

    public class _DZiphonexusbEvents_DevCallidEvent
    {
        public string szCallid;

        public _DZiphonexusbEvents_DevCallidEvent(string szCallid)
        {
            this.szCallid = szCallid;
        }
    }

    public class _DZiphonexusbEvents_DevDNDEvent
    {
        public int nDND;

        public _DZiphonexusbEvents_DevDNDEvent(int nDND)
        {
            this.nDND = nDND;
        }
    }

    public class _DZiphonexusbEvents_DevRecCodecEvent
    {
        public int nCodec;

        public _DZiphonexusbEvents_DevRecCodecEvent(int nCodec)
        {
            this.nCodec = nCodec;
        }
    }

    public class _DZiphonexusbEvents_DevBellEvent
    {
        public int nBell;

        public _DZiphonexusbEvents_DevBellEvent(int nBell)
        {
            this.nBell = nBell;
        }
    }

    public class _DZiphonexusbEvents_DevCallStateEvent
    {
    }

    public class _DZiphonexusbEvents_DevSelectCodecEvent
    {
        public int nCodec;

        public _DZiphonexusbEvents_DevSelectCodecEvent(int nCodec)
        {
            this.nCodec = nCodec;
        }
    }

    public class _DZiphonexusbEvents_DevDTMFReceiverEvent
    {
        public string szNumber;

        public _DZiphonexusbEvents_DevDTMFReceiverEvent(string szNumber)
        {
            this.szNumber = szNumber;
        }
    }

    public class _DZiphonexusbEvents_DevMissedCallEvent
    {
        public string szCid;

        public _DZiphonexusbEvents_DevMissedCallEvent(string szCid)
        {
            this.szCid = szCid;
        }
    }

    public class _DZiphonexusbEvents_DevInputEvent
    {
        /// <summary>The character code of the key.</summary>
        public int nInChar;

        public _DZiphonexusbEvents_DevInputEvent(int nInChar)
        {
            this.nInChar = nInChar;
        }
    }

    public class _DZiphonexusbEvents_DevCidDataEvent
    {
        public string szPhoneNum;

        public _DZiphonexusbEvents_DevCidDataEvent(string szPhoneNum)
        {
            this.szPhoneNum = szPhoneNum;
        }
    }

    public class _DZiphonexusbEvents_DevHookEvent
    {
        public int nHookFlag;

        public _DZiphonexusbEvents_DevHookEvent(int nHookFlag)
        {
            this.nHookFlag = nHookFlag;
        }
    }

    public class _DZiphonexusbEvents_DevErrorCodeEvent
    {
        public int nError;
        public string szMsg;

        public _DZiphonexusbEvents_DevErrorCodeEvent(int nError, string szMsg)
        {
            this.nError = nError;
            this.szMsg = szMsg;
        }
    }

    public class _DZiphonexusbEvents_DevConnectEvent
    {
        public int nConnFlag;
        public string szExt;
        public string szEid;
        public string szIP;
        public string szFW;

        public _DZiphonexusbEvents_DevConnectEvent(int nConnFlag, string szExt, string szEid, string szIP, string szFW)
        {
            this.nConnFlag = nConnFlag;
            this.szExt = szExt;
            this.szEid = szEid;
            this.szIP = szIP;
            this.szFW = szFW;
        }
    }

    public class _DZiphonexusbEvents_DevRecStatusEvent
    {
        public int nStatus;

        public _DZiphonexusbEvents_DevRecStatusEvent(int nStatus)
        {
            this.nStatus = nStatus;
        }
    }

    public class _DZiphonexusbEvents_DevFTPInfoEvent
    {
        public int nState;
        public string szFileName;
        public string szIP;

        public _DZiphonexusbEvents_DevFTPInfoEvent(int nState, string szFileName, string szIP)
        {
            this.nState = nState;
            this.szFileName = szFileName;
            this.szIP = szIP;
        }
    }

    public class _DZiphonexusbEvents_DevRedialEvent
    {
        public string szNumber;

        public _DZiphonexusbEvents_DevRedialEvent(string szNumber)
        {
            this.szNumber = szNumber;
        }
    }
}
