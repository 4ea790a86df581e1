// Stand-ins for the two IR-Link client ActiveX controls (axIrClient1, axIrlinkClientSocket1),
// network clients that the form carries but never calls. They are plain stand-ins with nothing
// but what every stand-in has.
using StubControls;

namespace AxIrClientLib
{
    public class AxIrClient : StubControl
    {
    }
}

namespace AxIRLINKCLIENTSOCKETLib
{
    public class AxIrlinkClientSocket : StubControl
    {
    }
}
