/*
 * Runs a TCP server that accepts clients on a port (20501 unless another is given) and gives each
 * accepted socket a long key and its own reader thread, storing both in two hashtables under that
 * key. The accept loop runs on a thread started by StartServer, which must be called first. Reader
 * threads decode incoming bytes as UTF-16 text, cut the text at the first null character and pass
 * it to the parent form. When a connection ends, its reader closes the socket and removes both
 * entries. StopServer aborts the stored threads, closes connected sockets and stops the listener.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Text;
using System.Windows.Forms;

namespace ElraRex
{
    /// <summary>
    /// @Server Socket
    /// </summary>
    internal class ServerSocketTCP
    {
        /// <summary>
        /// Maps each connection key (a boxed long) to its accepted Socket; entries are added under
        /// lock(this) in the accept loop and removed in StopTheThread.
        /// </summary>
        private Hashtable HTSocketHolder = new Hashtable();
        /// <summary>
        /// Holds reader threads under the same keys as HTSocketHolder, plus the accept thread that
        /// StartServer stores under the counter's value at that moment, so StopServer aborts that
        /// thread along with the readers.
        /// </summary>
        private Hashtable HTThreadHolder = new Hashtable();
        private Form1 m_ParentForm;
        private TcpListener m_ServerTCPListener;
        /// <summary>
        /// Static, so every instance draws connection keys from the same counter; the accept loop
        /// resets it to 1 once it reaches 5000.
        /// </summary>
        private static long m_ConnectedSocketCount = 0;
        private int MaximumConnected = 5000;
        /// <summary>
        /// Overwritten on each accept, so SendMSG and SendDummyMSG write to the most recently
        /// accepted client.
        /// </summary>
        private Socket TCPListenerAcceptSocket;

        protected int m_nPort_TCP;

        public ServerSocketTCP(Form1 main)
        {            
            m_nPort_TCP = 20501;
            m_ParentForm  = main;
        }

        public ServerSocketTCP(Form1 main, int nPort)
        {
            m_nPort_TCP = nPort;
            m_ParentForm = main;
        }

        ~ServerSocketTCP()
        {
            StopServer();
        }
        
        public void SetPort(int nPort)
        {
            m_nPort_TCP = nPort;
        }

        public int GetPort()
        {
            return m_nPort_TCP;
        }

        // SendMSG
        public bool SendMSG(string strMSG)
        {
            try
            {
                // Before any client is accepted this field is null; the resulting exception is
                // caught below, logged with code 909, and false is returned.
                if(TCPListenerAcceptSocket.Connected)
                {
                    byte[]  SendMsg;
                    // Trim drops leading and trailing whitespace first; UTF-16 gives two bytes per
                    // character, so "AB" is sent as 4 bytes.
                    SendMsg = System.Text.Encoding.Unicode.GetBytes(strMSG.Trim());
                    TCPListenerAcceptSocket.Send(SendMsg, 0, SendMsg.Length, 0);

                    m_ParentForm.OnLogWriteFile("Send - " + strMSG);
					m_ParentForm.SetTextToSendBox(strMSG);
                    return true;
                }
                else // Not Connected Socket
                {
                    m_ParentForm.OnErrorLog(909, "SendMSG : Client Not Conncted");   
                    return false;
                }
            }
            catch (System.Exception exMSG)
            {
                m_ParentForm.OnErrorLog(909, "SendMSG : " + exMSG.Message);
                return false;
            }   
        }

        /// <summary>
        /// Sends like SendMSG, but writes nothing to the form or log; an exception is only printed
        /// to the console.
        /// </summary>
        public bool SendDummyMSG(string strMSG)
        {
            try
            {
                if (TCPListenerAcceptSocket.Connected)
                {
                    byte[]  SendMsg;
                    SendMsg = System.Text.Encoding.Unicode.GetBytes(strMSG.Trim());
                    TCPListenerAcceptSocket.Send(SendMsg, 0, SendMsg.Length, 0);
                    return true;
                }
                else // Not Connected Socket
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Blocks in AcceptSocket on the thread from StartServer; the loop has no exit of its own.
        /// </summary>
        public void WaitingFromClientConnect()
        {
            while(true)
            {
                TCPListenerAcceptSocket = m_ServerTCPListener.AcceptSocket();

                // The counter is incremented while below 5000, otherwise reset to 1: after key
                // 5000 the next accept starts from 1.
                if(m_ConnectedSocketCount < 5000)
                    Interlocked.Increment(ref m_ConnectedSocketCount);
                else
                    m_ConnectedSocketCount = 1;

                // Once MaximumConnected entries exist, the accepted socket gets no key entry and
                // no reader thread.
                if(HTSocketHolder.Count < MaximumConnected)
                {
                    // Skips keys still in use. For example, if keys 1 and 2 are still held after a
                    // wrap, the new connection gets 3. This probe can pass 5000.
                    while (HTSocketHolder.Contains(m_ConnectedSocketCount)) 
                    {
                        Interlocked.Increment(ref m_ConnectedSocketCount);
                    }
                    
                    Thread thSocket = new Thread(new ParameterizedThreadStart(ReadingServerSocket));

                    // Guards the adds against StopTheThread removing entries on reader threads at
                    // the same time.
                    lock(this)
                    {
                        HTSocketHolder.Add(m_ConnectedSocketCount, TCPListenerAcceptSocket);
                        HTThreadHolder.Add(m_ConnectedSocketCount, thSocket);
                    }
                    // The key goes in as a boxed long, which ReadingServerSocket casts back to
                    // long.
                    thSocket.Start(m_ConnectedSocketCount);
                }
            }
        }

        /// <summary>
        /// Each reader thread is handed its key by the accept loop when it is started, so a quick
        /// second accept does not change which socket it reads.
        /// </summary>
        public void ReadingServerSocket(object ConnectedSocketKey)
        {
            long RealConnectedSocket = (long)ConnectedSocketKey;
            // The entry is added before the thread starts, so this lookup finds it.
            Socket serverSocket = (Socket)HTSocketHolder[RealConnectedSocket];
            // A UTF-16 character split between two reads is completed by the next one.
            Decoder ReceiveDecoder = System.Text.Encoding.Unicode.GetDecoder();

            while(true)
            {
                if(serverSocket.Connected)
                {
                    // A fresh 4056-byte buffer is made for each read.
                    byte[] nReadData = new byte[4056];
                    try 
                    {
                        int nReadCount = serverSocket.Receive(nReadData, nReadData.Length, 0);

                        // Receive returning 0 means the peer closed the connection.
                        if (nReadCount > 0) // Receive Data
                        {
                            string ReceiveMsg = null;

                            // @Unicode: only the nReadCount bytes read are decoded, and the text
                            // is cut at the first null character.
                            char[] ReceiveChars = new char[ReceiveDecoder.GetCharCount(nReadData, 0, nReadCount)];
                            ReceiveDecoder.GetChars(nReadData, 0, nReadCount, ReceiveChars, 0);
                            ReceiveMsg = new string(ReceiveChars);
                            int nPos   = ReceiveMsg.IndexOf("\0");
                            if (nPos >= 0)
                                ReceiveMsg = ReceiveMsg.Substring(0, nPos);

                            m_ParentForm.DelegateReceiveDataTCP(ReceiveMsg);                                                  
                        }
                        else
                        {
                            // Logs code 909, sets the form's on/off picture to off on the UI
                            // thread, then leaves the loop.
                            m_ParentForm.OnErrorLog(909, "ReadingServerSocket : Connect Error");   
                            // The form's pictures and the log-out are changed on the UI thread, as
                            // the received data is handled there.
                            m_ParentForm.Invoke(new MethodInvoker(delegate { m_ParentForm.SetCRMOnOffBMP(false); }));
                            break;
                        }
                    }
                    catch(System.Exception e)
                    {
                        Console.WriteLine("ReadingServerSocket - " + e.Message);
																
                        // An exception while the socket still reports connected is only printed,
                        // and reading continues; the loop ends only once the socket is
                        // disconnected.
                        if(!serverSocket.Connected)
                        {
                            m_ParentForm.Invoke(new MethodInvoker(delegate { m_ParentForm.SetCRMOnOffBMP(false); }));
                            m_ParentForm.OnErrorLog(909, "ReadingServerSocket Exception : " + e.Message);   
                            break;
                        }
                    }
                }
                else
                {
                    // Closed elsewhere, or a failed send: nothing more can be read.
                    break;
                }
            }
            
            // The finished connection's socket is released with its entry.
            serverSocket.Close();
            StopTheThread(RealConnectedSocket);
        }

        private void StopTheThread(long RealConnectedSocket)
        {
            // The thread is read before the entries are removed, so it can still be aborted
            // afterwards.
            Thread curThread = (Thread)HTThreadHolder[RealConnectedSocket];
            lock(this)
            {
                HTSocketHolder.Remove(RealConnectedSocket);
                HTThreadHolder.Remove(RealConnectedSocket);
            }    
            // Called from the reader thread itself, so this aborts the current thread, raising
            // ThreadAbortException and ending it here.
            curThread.Abort();
        }

        public void StartServer()
        {
            // Listens on all local addresses at the configured port; Start throws if the port is
            // taken, and that is not caught here.
            m_ServerTCPListener = new TcpListener(m_nPort_TCP);
            m_ServerTCPListener.Start();

            try
            {
                Thread ServerTCP = new Thread(new ThreadStart(WaitingFromClientConnect));
                // Added without a lock, before any reader exists.
                HTThreadHolder.Add(m_ConnectedSocketCount, ServerTCP);
                ServerTCP.Start();
            }
            catch (System.Exception e)
            {
                Console.WriteLine("StartServer - " + e.Message);
                m_ParentForm.OnErrorLog(909, "StartServer : " + e.Message);   
            }
        }

        public void StopServer()
        {
            // Thread Abort
            foreach (Thread CurThread in HTThreadHolder.Values)
            {
                if(CurThread.IsAlive)
                {
                    CurThread.Abort();
                }
            }
            
            // Socket Close
            foreach (Socket CurSocket in HTSocketHolder.Values)
            {
                if(CurSocket.Connected)
                {
                    CurSocket.Close();
                }
            }
            
            // Lets StopServer run, for example from the finalizer, even when StartServer was never
            // called.
            if(m_ServerTCPListener != null)
            {
                m_ServerTCPListener.Stop();
            }
        }
    }
}
