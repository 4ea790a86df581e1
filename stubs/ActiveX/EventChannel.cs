// The way into the stand-ins' events. The real controls raise their events when something happens
// on the device; the stand-ins raise them when told to over a local TCP connection.
//
// When the environment variable DEVICE_STUB_PORT is set, one listener per process takes
// connections on 127.0.0.1 at that port. Each text line (UTF-8, ending in \n or \r\n) reads
//     <control name> <event> [args...]
// for example "axZiPhonex1 DevBell 1". The event is raised on the UI thread with the arguments
// converted to its event class's constructor parameters, and the line is answered with "OK" once
// the handlers have run, or with "ERR <what was wrong>".
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StubControls
{
    internal static class EventChannel
    {
        private static readonly object s_lock = new object();
        private static bool s_bStarted;

        /// <summary>Starts the listener once per process, if DEVICE_STUB_PORT is set.</summary>
        internal static void Start()
        {
            lock (s_lock)
            {
                if (s_bStarted)
                    return;
                s_bStarted = true;
            }

            string strPort = Environment.GetEnvironmentVariable("DEVICE_STUB_PORT");
            if (string.IsNullOrEmpty(strPort))
                return;

            int nPort;
            if (!int.TryParse(strPort, NumberStyles.None, CultureInfo.InvariantCulture, out nPort) || nPort < 1 || nPort > 65535)
            {
                Console.WriteLine("DEVICE_STUB_PORT is not a port: " + strPort);
                return;
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, nPort);
            try
            {
                listener.Start();
            }
            catch (SocketException ex)
            {
                Console.WriteLine("DEVICE_STUB_PORT " + nPort + ": " + ex.Message);
                return;
            }

            Thread thread = new Thread(() => Accept(listener));
            thread.IsBackground = true;
            thread.Name = "DEVICE_STUB_PORT listener";
            thread.Start();
        }

        private static void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    continue;
                }

                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Name = "DEVICE_STUB_PORT connection";
                thread.Start();
            }
        }

        /// <summary>Answers each line of one connection until the client closes it.</summary>
        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                using (StreamReader reader = new StreamReader(stream, new UTF8Encoding(false)))
                using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
                {
                    string strLine;
                    while ((strLine = reader.ReadLine()) != null)
                    {
                        writer.Write(Answer(strLine) + "\n");
                        writer.Flush();
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static string Answer(string strLine)
        {
            string[] words = strLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
                return "ERR expected: <control name> <event> [args...]";

            StubControl control = StubControl.Find(words[0]);
            if (control == null)
                return "ERR unknown control " + words[0];

            string[] args = new string[words.Length - 2];
            Array.Copy(words, 2, args, 0, args.Length);

            string strError = control.RaiseEvent(words[1], args);
            if (strError == null)
                return "OK";
            return "ERR " + strError.Replace("\r", " ").Replace("\n", " ");
        }
    }
}
