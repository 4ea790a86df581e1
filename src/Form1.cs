/*
 * Holds the state of a Windows Forms main window: hosted ActiveX controls, labels and text boxes,
 * a tray icon with its context menu, TCP server and client sockets, database and settings objects,
 * and many boolean flags and counters, all of which start out false, zero or null except the
 * database index. It also declares Win32 message constants and a kernel32 import for setting the
 * system clock. On disposal, the designer's components container is released first and then the
 * base form.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using MYClass;

namespace ElraRex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// 15 (0x000F) is the Win32 WM_PAINT message ID, the message that asks a window to redraw
        /// itself.
        /// </summary>
        const int WM_PAINT = 15;
        /// <summary>
        /// Win32 SetSystemTime reads the SYSTEMTIME as UTC and returns nonzero on success and zero
        /// on failure. The struct is passed by reference to match the native pointer parameter.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetSystemTime", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern uint SetSystemTime(ref SYSTEMTIME lpSystemTime);
        /// <summary>
        /// Container that owns the designer-created components. Dispose releases it only when it is
        /// non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private AxZIPHONEPLAYERLib.AxZiPhonePlayer axZiPhonePlayer1;
        private AxZiPhonexLib.AxZiPhonex axZiPhonex1;
        private AxFtpCientOCXLib.AxFtpCientOCX axFtpCientOCX1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_SendMessage;
        private System.Windows.Forms.TextBox textBox_ReceiveMessage;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private AxZIXMONITORLib.AxZixMonitor axZixMonitor1;
        private AxIRLINKCLIENTSOCKETLib.AxIrlinkClientSocket axIrlinkClientSocket1;
        private AxIrClientLib.AxIrClient axIrClient1;
        private AxZIPHONEXUSBLib.AxZiphonexusb axZiphonexusb1;
        private AxZIPHONEPLUSLib.AxZiPhonePlus axZiPhonePlus1;
        private AxIRLINKMEDIALib.AxIrLinkMedia axIrLinkMedia1;
        private System.Windows.Forms.PictureBox zigatelogo;
        private System.Windows.Forms.PictureBox stick_1;
        private System.Windows.Forms.PictureBox stick_2;
        private System.Windows.Forms.PictureBox btnMenu;
        private System.Windows.Forms.PictureBox stick_4;
        private System.Windows.Forms.PictureBox zigateconnect;
        private System.Windows.Forms.PictureBox crmconnect;
        private System.Windows.Forms.Label label_version;
        private System.Windows.Forms.ToolStripMenuItem OpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem CloseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem TopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem BottomToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;
        private bool systemShutdown;
        /// <summary>
        /// WM_DESTROY (2) is sent when a window is being destroyed.
        /// </summary>
        private const int WM_DESTROY = 2;
        /// <summary>
        /// WM_QUERYENDSESSION (17, 0x0011) is sent when the user session is ending, at logoff or
        /// shutdown.
        /// </summary>
        private const int WM_QUERYENDSESSION = 17;
        private bool m_bIsDebug = false;
        #region variables
        #region dailplus variable
        #region member variables
        private ServerSocketTCP m_ServerSocketTCP = null;
        private ClientSocketTCP m_ClientSocketTCP = null;
        private CMyMdb m_CMyMdb = null;
        private CSettings m_CSettings = null;
        private bool m_bIsMICMute = false;
        /// <summary>
        /// Starts at 1 while m_nOldIndexDB starts at 0, so the two indices differ until code makes
        /// them equal.
        /// </summary>
        private long m_nIndexDB = 1;
        private long m_nOldIndexDB = 0;
        private System.Threading.Mutex mutex;
        private bool m_bIsCall = false;
        private int m_nIsInBound = 0;
        private bool m_bIsTelMode = false;
        private bool m_bIsDND = false;
        private bool m_bIsDownload = false;
        private bool m_bIsPlay = false;
        private bool m_bIsPartnerBye = false;
        private bool m_bIsSetting = false;
        private bool m_bIsMonitor = false;
        private bool m_bIsAdminDownload = false;
        private bool m_bIsBell = false;
        private bool m_bIsZiPhone2Connected = false;
        private bool m_bIsTransfer = false;
        private bool m_bIsGetCIDForAutoAns = false;
        #endregion
        #region private member variables
        private bool m_bIsAutoAns = false;
        private Thread DevInputThread;
        #endregion
        #region function variables
        private int m_nRecordingFailedCount = 0;
        private bool m_bIsFirstConnect = false;
        private bool m_bIsCRMConnect = false;
        private bool m_bIsCheckDNDFirst = false;
        private int m_nUploadTotalCount = 0;
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// When disposing is true, the call came from Dispose() rather than a finalizer, so managed
        /// components may be released. The null check covers a form whose container was never
        /// created. base.Dispose must run in both cases so the form releases its own resources and
        /// window handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
