// Stand-in for the Windows Media Player ActiveX control (axWindowsMediaPlayer1), which plays the
// answering message to the caller when the analogue phone adapter answers by itself. This is not
// a player: setting URL only keeps the value and close() only writes its call to standard output;
// nothing is played.
using StubControls;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : StubControl
    {
        /// <summary>The media to play.</summary>
        public string URL { get; set; }

        public void close()
        {
            Call(nameof(close));
        }
    }
}
