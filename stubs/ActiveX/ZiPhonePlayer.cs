// Stand-in for the recording player's ActiveX control (axZiPhonePlayer1): it plays a call
// recording, from a file or a URL, in a small player window. This is not the player: every
// method only writes its call to standard output and answers success; nothing is played, and the
// event comes only from the event channel (EventChannel.cs).
using StubControls;

namespace AxZIPHONEPLAYERLib
{
    public class AxZiPhonePlayer : StubControl
    {
        public event _DZiPhonePlayerEvents_PlaySoundStopEventHandler PlaySoundStop;

        public bool StartURLPlay(string strURL, short nMode)
        {
            return Call(nameof(StartURLPlay), true, strURL, nMode);
        }

        public bool StartPlaySoundDlg(string strFileName, short nMode)
        {
            return Call(nameof(StartPlaySoundDlg), true, strFileName, nMode);
        }

        public bool SetZiPhoneExit()
        {
            return Call(nameof(SetZiPhoneExit), true);
        }
    }

    public delegate void _DZiPhonePlayerEvents_PlaySoundStopEventHandler(object sender, _DZiPhonePlayerEvents_PlaySoundStopEvent e);

    public class _DZiPhonePlayerEvents_PlaySoundStopEvent
    {
        public int bNextFile;

        public _DZiPhonePlayerEvents_PlaySoundStopEvent(int bNextFile)
        {
            this.bNextFile = bNextFile;
        }
    }
}
