/*
 * Connects a TcpClient to a given address and port, then reads from it on a background thread.
 * That thread raises the connected event, reads up to 1024 bytes at a time and passes each chunk
 * to the received event until the server closes the connection or a read fails. It then closes the
 * socket and raises the disconnected event. SendMSG writes text on the same stream. Handlers
 * should be attached before socketClientInit, since the connected event can fire at once, and they
 * run on the receive thread.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ElraRex
{
    internal class ClientSocketTCP
    {
        private TcpClient tcpClient;
        private Thread tcpClientRcvThread;

        private Form1 m_ParentForm;

        public event TcpClientConnectedEventHandle tcpConnectedEvt;
        public event TcpClientDisConnectedEventHandle tcpDisconnectedEvt;
        public event TcpClientReceivedMsgEventHandle tcpCltRcvEvt;
        
        public delegate void TcpClientConnectedEventHandle();
        public delegate void TcpClientDisConnectedEventHandle();
        public delegate void TcpClientReceivedMsgEventHandle(byte[] rcvMsg);
        
        /// <summary>
        /// Loop flag of the receive thread, set true again at the start of each run.
        /// </summary>
        private bool onReceive = true;

        public ClientSocketTCP(Form1 main)
        {
            m_ParentForm = main;
        }
        /// <summary>
        /// Socket 생성.
        /// </summary>
        public bool socketClientInit(String ipaddress, String port)
        {
            try
            {
                // A bad address, a non-numeric port or a refused connection throws, and the method
                // reports it by returning false.
                IPEndPoint epServer = new IPEndPoint(IPAddress.Parse(ipaddress), int.Parse(port));
                tcpClient = new TcpClient();

                tcpClient.Connect(epServer);

                // The thread is started only after Connect has succeeded.
                receiveThread();

                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }
        public bool tcpClientStop()
        {
            try
            {
                // The receive thread stops itself by returning, not by aborting itself before the
                // socket is closed.
                if (tcpClientRcvThread != Thread.CurrentThread)
                    tcpClientRcvThread.Abort();
                tcpClient.Close();
                return true;
            }
            catch (Exception )
            {
                // Called before socketClientInit, the thread and client fields are still null, so
                // the call throws and false is returned.
                return false;
            }
        }

        //Listener가 잡힐때까지 바쁘게 기다리는것이 아닌 listener가 있어야 할 Port에 메시지 수신을 대기.
        public void receiveThread()
        {
            tcpClientRcvThread = new Thread(new ThreadStart(tcpClientThread));
            tcpClientRcvThread.IsBackground = true;
            tcpClientRcvThread.Start();
        }
                
        /// <summary>
        /// Listener로부터의  Tcp Message 를 수신하는 Function.
        /// </summary>
        private void tcpClientThread()
        {            
            try
            {               
                //Listener Request를 받으면 Message Send할 Event 발생.
                if (tcpConnectedEvt != null)
                {
                    tcpConnectedEvt();
                }

                // Resetting the flag here lets a new connection read again after an earlier one
                // stopped the loop.
                onReceive = true;

                NetworkStream srmStream = tcpClient.GetStream();
                
                while (onReceive)
                {
                    // 연결이 된 경우 사용자가 보낸 메시지를 받을때까지 대기.
                    Byte[] rcvMsg = new byte[1024];
                    
                    // Read blocks until data arrives and returns 0 when the server has closed its
                    // side, which ends the loop below.
                    int rcvLength = srmStream.Read(rcvMsg, 0, rcvMsg.Length);

                    if (rcvLength > 0)
                    {
                        if (tcpCltRcvEvt != null)
                        {
                            // Handlers get the rcvLength bytes read; one message may arrive split
                            // across several reads.
                            Array.Resize(ref rcvMsg, rcvLength);
                            tcpCltRcvEvt(rcvMsg);
                        }
                    }
                    else
                    {
                        onReceive = false;
                    }
                }

                tcpClientStop();

                // The server closed the connection.
                if (tcpDisconnectedEvt != null)
                {
                    tcpDisconnectedEvt();
                }
            }
            catch (Exception )
            {                
                // An exception from GetStream or Read ends up here and is treated like a normal
                // close: the socket is closed and the disconnected event is raised.
                onReceive = false;

                tcpClientStop();

                if (tcpDisconnectedEvt != null)
                {
                    tcpDisconnectedEvt();
                }
            }
        }
        /// <summary>
        /// Listener에게 Message Send.
        /// </summary>
        public void SendMSG(String sndMsg)
        {
            // Exceptions from the stream are not caught here; they reach the caller.
            NetworkStream stream_send = tcpClient.GetStream();

            // Encoding.Default depends on the platform and the system settings, so the server must
            // decode with the same encoding.
            Byte[] send_msg = Encoding.Default.GetBytes(sndMsg);

            stream_send.Write(send_msg, 0, send_msg.Length);
        }
    }
}
