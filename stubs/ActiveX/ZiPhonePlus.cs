// Stand-in for the analogue phone adapter's ActiveX control (axZiPhonePlus1): the box between an
// ordinary phone line and the PC that rings, shows the caller's number, takes the line off hook
// and dials; its calls are recorded through the PC's sound card (axIrLinkMedia1). This is not the
// adapter: every method only writes its call to standard output and answers success, except
// IsTELMode, IsOnOffMode and IsGoingOut, which answer from the last DevHook, DevOnOff and
// DevGoingOut event raised through the event channel (EventChannel.cs).
using StubControls;

namespace AxZIPHONEPLUSLib
{
    /// <summary>
    /// Unlike an aximp-made AxHost wrapper, whose methods throw InvalidActiveXStateException until
    /// the ActiveX control is created, this class derives from Control through StubControl. Its
    /// methods therefore answer at any time, even before the form has a window handle.
    /// </summary>
    public class AxZiPhonePlus : StubControl
    {
        /// <summary>
        /// These start at 0, so IsTELMode, IsOnOffMode and IsGoingOut answer false until the
        /// channel raises the matching event. A later value other than 3 (hook) or 1 (the other
        /// two) also reads as false.
        /// </summary>
        private int m_nLastHook;
        private int m_nLastOnOff;
        private int m_nLastGoingOut;

        public event _DZiPhonePlusEvents_DevConnectEventHandler DevConnect;
        public event _DZiPhonePlusEvents_DevCidDataEventHandler DevCidData;
        public event _DZiPhonePlusEvents_DevGoingOutEventHandler DevGoingOut;
        public event _DZiPhonePlusEvents_DevReverseEventHandler DevReverse;
        public event _DZiPhonePlusEvents_DevInputEventHandler DevInput;
        public event _DZiPhonePlusEvents_DevHookEventHandler DevHook;
        public event _DZiPhonePlusEvents_DevBellEventHandler DevBell;
        public event _DZiPhonePlusEvents_DevRecordEventHandler DevRecord;
        public event _DZiPhonePlusEvents_DevOnOffEventHandler DevOnOff;
        public event _DZiPhonePlusEvents_DevCidDataJpnEventHandler DevCidDataJpn;

        public bool CreateDevice()
        {
            return Call(nameof(CreateDevice), true);
        }

        public bool CloseDevice()
        {
            return Call(nameof(CloseDevice), true);
        }

        /// <summary>True when the last DevHook reported 3, the phone off hook (TEL mode).</summary>
        public bool IsTELMode()
        {
            return Call(nameof(IsTELMode), m_nLastHook == 3);
        }

        /// <summary>True when the last DevOnOff reported 1.</summary>
        public bool IsOnOffMode()
        {
            return Call(nameof(IsOnOffMode), m_nLastOnOff == 1);
        }

        /// <summary>True when the last DevGoingOut reported 1.</summary>
        public bool IsGoingOut()
        {
            return Call(nameof(IsGoingOut), m_nLastGoingOut == 1);
        }

        public bool SetUseButton()
        {
            return Call(nameof(SetUseButton), true);
        }

        public bool SetNotUseButton()
        {
            return Call(nameof(SetNotUseButton), true);
        }

        public bool SetInstruct(short nInstruct)
        {
            return Call(nameof(SetInstruct), true, nInstruct);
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

        public bool SetFlashTime(short nTime)
        {
            return Call(nameof(SetFlashTime), true, nTime);
        }

        public bool SetDialToneOnTime(short nTime)
        {
            return Call(nameof(SetDialToneOnTime), true, nTime);
        }

        public bool SetDialToneOffTime(short nTime)
        {
            return Call(nameof(SetDialToneOffTime), true, nTime);
        }

        public bool SetCIDSelect(short nJapan, short nCIDOnTime)
        {
            return Call(nameof(SetCIDSelect), true, nJapan, nCIDOnTime);
        }

        /// <summary>
        /// The channel calls this on the UI thread just before the handlers run, so a DevHook
        /// handler that calls IsTELMode already sees the new hookFlag. Events of every other class
        /// leave the three fields as they were.
        /// </summary>
        protected override void OnEventRaising(string strEvent, object e)
        {
            if (e is _DZiPhonePlusEvents_DevHookEvent)
                m_nLastHook = ((_DZiPhonePlusEvents_DevHookEvent)e).hookFlag;
            else if (e is _DZiPhonePlusEvents_DevOnOffEvent)
                m_nLastOnOff = ((_DZiPhonePlusEvents_DevOnOffEvent)e).onOffFlag;
            else if (e is _DZiPhonePlusEvents_DevGoingOutEvent)
                m_nLastGoingOut = ((_DZiPhonePlusEvents_DevGoingOutEvent)e).goingOutFlag;
        }
    }

    public delegate void _DZiPhonePlusEvents_DevConnectEventHandler(object sender, _DZiPhonePlusEvents_DevConnectEvent e);
    public delegate void _DZiPhonePlusEvents_DevCidDataEventHandler(object sender, _DZiPhonePlusEvents_DevCidDataEvent e);
    public delegate void _DZiPhonePlusEvents_DevGoingOutEventHandler(object sender, _DZiPhonePlusEvents_DevGoingOutEvent e);
    public delegate void _DZiPhonePlusEvents_DevReverseEventHandler(object sender, _DZiPhonePlusEvents_DevReverseEvent e);
    public delegate void _DZiPhonePlusEvents_DevInputEventHandler(object sender, _DZiPhonePlusEvents_DevInputEvent e);
    public delegate void _DZiPhonePlusEvents_DevHookEventHandler(object sender, _DZiPhonePlusEvents_DevHookEvent e);
    public delegate void _DZiPhonePlusEvents_DevBellEventHandler(object sender, _DZiPhonePlusEvents_DevBellEvent e);
    public delegate void _DZiPhonePlusEvents_DevRecordEventHandler(object sender, _DZiPhonePlusEvents_DevRecordEvent e);
    public delegate void _DZiPhonePlusEvents_DevOnOffEventHandler(object sender, _DZiPhonePlusEvents_DevOnOffEvent e);
    public delegate void _DZiPhonePlusEvents_DevCidDataJpnEventHandler(object sender, _DZiPhonePlusEvents_DevCidDataJpnEvent e);

    public class _DZiPhonePlusEvents_DevConnectEvent
    {
        public int cntFlag;

        public _DZiPhonePlusEvents_DevConnectEvent(int cntFlag)
        {
            this.cntFlag = cntFlag;
        }
    }

    public class _DZiPhonePlusEvents_DevCidDataEvent
    {
        public string szPhoneNum;

        public _DZiPhonePlusEvents_DevCidDataEvent(string szPhoneNum)
        {
            this.szPhoneNum = szPhoneNum;
        }
    }

    public class _DZiPhonePlusEvents_DevGoingOutEvent
    {
        public int goingOutFlag;

        public _DZiPhonePlusEvents_DevGoingOutEvent(int goingOutFlag)
        {
            this.goingOutFlag = goingOutFlag;
        }
    }

    public class _DZiPhonePlusEvents_DevReverseEvent
    {
        public int reverseFlag;

        public _DZiPhonePlusEvents_DevReverseEvent(int reverseFlag)
        {
            this.reverseFlag = reverseFlag;
        }
    }

    public class _DZiPhonePlusEvents_DevInputEvent
    {
        /// <summary>The character code of the key.</summary>
        public int inChar;

        public _DZiPhonePlusEvents_DevInputEvent(int inChar)
        {
            this.inChar = inChar;
        }
    }

    public class _DZiPhonePlusEvents_DevHookEvent
    {
        public int hookFlag;

        public _DZiPhonePlusEvents_DevHookEvent(int hookFlag)
        {
            this.hookFlag = hookFlag;
        }
    }

    public class _DZiPhonePlusEvents_DevBellEvent
    {
        public int bellFlag;

        public _DZiPhonePlusEvents_DevBellEvent(int bellFlag)
        {
            this.bellFlag = bellFlag;
        }
    }

    public class _DZiPhonePlusEvents_DevRecordEvent
    {
        public int recFlag;

        public _DZiPhonePlusEvents_DevRecordEvent(int recFlag)
        {
            this.recFlag = recFlag;
        }
    }

    public class _DZiPhonePlusEvents_DevOnOffEvent
    {
        public int onOffFlag;

        public _DZiPhonePlusEvents_DevOnOffEvent(int onOffFlag)
        {
            this.onOffFlag = onOffFlag;
        }
    }

    public class _DZiPhonePlusEvents_DevCidDataJpnEvent
    {
        public string szPhoneNum;

        public _DZiPhonePlusEvents_DevCidDataJpnEvent(string szPhoneNum)
        {
            this.szPhoneNum = szPhoneNum;
        }
    }
}
