// Stand-in for the PC sound card recorder's ActiveX control (axIrLinkMedia1): it records the
// analogue phone adapter's calls through the PC's sound card into wave files and plays the
// call-monitoring sound. This is not the recorder: every method only writes its call to standard
// output and answers success; no file is written, and the events come only from the event
// channel (EventChannel.cs).
using StubControls;

namespace AxIRLINKMEDIALib
{
    public class AxIrLinkMedia : StubControl
    {
        public event _DIrLinkMediaEvents_DevIsRecordingEventHandler DevIsRecording;
        public event _DIrLinkMediaEvents_DevCloseRecordFileEventHandler DevCloseRecordFile;
        public event _DIrLinkMediaEvents_DevCreateRecordFileEventHandler DevCreateRecordFile;
        public event _DIrLinkMediaEvents_MonitorErrorEventHandler MonitorError;

        public bool CodecSelect(string strCodec)
        {
            return Call(nameof(CodecSelect), true, strCodec);
        }

        public bool IsZiphoneSoundDevice()
        {
            return Call(nameof(IsZiphoneSoundDevice), true);
        }

        public bool SetRecordZiphone(bool bZiphone)
        {
            return Call(nameof(SetRecordZiphone), true, bZiphone);
        }

        public bool SetWaveStart(short nStart)
        {
            return Call(nameof(SetWaveStart), true, nStart);
        }

        public bool SetWriteFileStart(short nStart, string strFileName)
        {
            return Call(nameof(SetWriteFileStart), true, nStart, strFileName);
        }

        public bool StartPlayMonitor(string strIP, int nPort)
        {
            return Call(nameof(StartPlayMonitor), true, strIP, nPort);
        }

        public bool StopPlayMonitor()
        {
            return Call(nameof(StopPlayMonitor), true);
        }
    }

    public delegate void _DIrLinkMediaEvents_DevIsRecordingEventHandler(object sender, _DIrLinkMediaEvents_DevIsRecordingEvent e);
    public delegate void _DIrLinkMediaEvents_DevCloseRecordFileEventHandler(object sender, _DIrLinkMediaEvents_DevCloseRecordFileEvent e);
    public delegate void _DIrLinkMediaEvents_DevCreateRecordFileEventHandler(object sender, _DIrLinkMediaEvents_DevCreateRecordFileEvent e);
    public delegate void _DIrLinkMediaEvents_MonitorErrorEventHandler(object sender, _DIrLinkMediaEvents_MonitorErrorEvent e);

    public class _DIrLinkMediaEvents_DevIsRecordingEvent
    {
        public bool bIsRecording;

        public _DIrLinkMediaEvents_DevIsRecordingEvent(bool bIsRecording)
        {
            this.bIsRecording = bIsRecording;
        }
    }

    public class _DIrLinkMediaEvents_DevCloseRecordFileEvent
    {
        public int nEvent;
        public string szRecordRFile;

        public _DIrLinkMediaEvents_DevCloseRecordFileEvent(int nEvent, string szRecordRFile)
        {
            this.nEvent = nEvent;
            this.szRecordRFile = szRecordRFile;
        }
    }

    public class _DIrLinkMediaEvents_DevCreateRecordFileEvent
    {
        public int nEvent;
        public string szRecordRFile;

        public _DIrLinkMediaEvents_DevCreateRecordFileEvent(int nEvent, string szRecordRFile)
        {
            this.nEvent = nEvent;
            this.szRecordRFile = szRecordRFile;
        }
    }

    public class _DIrLinkMediaEvents_MonitorErrorEvent
    {
        public int nErrNum;

        public _DIrLinkMediaEvents_MonitorErrorEvent(int nErrNum)
        {
            this.nErrNum = nErrNum;
        }
    }
}

namespace IRLINKMEDIALib
{
    /// <summary>
    /// Form1.FileTransfer.cs imports this namespace, where the real control's interop types live,
    /// but uses nothing from it; this type only makes the namespace exist.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
