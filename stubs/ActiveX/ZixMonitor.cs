// Stand-in for the call-monitoring ActiveX control (axZixMonitor1): it lets a supervisor listen
// in on an IP phone's call by the phone's address. This is not the monitor: every method only
// writes its call to standard output and answers success; the event comes only from the event
// channel (EventChannel.cs).
using StubControls;

namespace AxZIXMONITORLib
{
    public class AxZixMonitor : StubControl
    {
        public event _DZixMonitorEvents_DevMoniterStateEventHandler DevMoniterState;

        public bool StartMonitor(string strIP, string strMode)
        {
            return Call(nameof(StartMonitor), true, strIP, strMode);
        }

        public bool StopMonitor()
        {
            return Call(nameof(StopMonitor), true);
        }
    }

    public delegate void _DZixMonitorEvents_DevMoniterStateEventHandler(object sender, _DZixMonitorEvents_DevMoniterStateEvent e);

    public class _DZixMonitorEvents_DevMoniterStateEvent
    {
        public int iState;

        public _DZixMonitorEvents_DevMoniterStateEvent(int iState)
        {
            this.iState = iState;
        }
    }
}
