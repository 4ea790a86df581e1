using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

namespace ElraRex.Tests
{
    /// <summary>
    /// The built ElraRex.exe run as an agent's PC runs it: under Mono, in a folder of its own,
    /// with its settings on free ports of 127.0.0.1 and an update server that serves Version.txt.
    /// The test is the CRM on the settings port and the phone device on DEVICE_STUB_PORT.
    /// </summary>
    internal sealed class Bar : IDisposable
    {
        public const string Version = "0.00003";
        static readonly HashSet<int> givenPorts = new HashSet<int>();
        static readonly Random random = new Random();
        public readonly string Dir;
        public readonly int CrmPort = FreePort();
        public readonly int DevicePort = FreePort();
        readonly HttpListener updateServer = new HttpListener();
        Process process;
        readonly StringBuilder output = new StringBuilder();
        readonly StringBuilder received = new StringBuilder();
        int receivedSeen;
        TcpClient crm;
        StreamReader deviceReader;
        StreamWriter deviceWriter;

        public Bar(string remoteVersion = Version, bool connect = true, string settings = "")
        {
            string programDir = typeof(Bar).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProgramDir").Value;
            Dir = Path.Combine(Path.GetTempPath(), "elrarex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            foreach (string file in Directory.GetFiles(programDir))
            {
                // A call log that the README's start left there is not this test's.
                if (Path.GetFileName(file) == "ElraRex.mdb")
                {
                    continue;
                }

                File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            }

            int httpPort = FreePort();
            File.WriteAllText(Path.Combine(Dir, "settings.txt"), "[Program Settings]\r\nSocketPort_Server=" + CrmPort + "\r\n" + settings);
            File.WriteAllText(Path.Combine(Dir, "Program_Settings.txt"), "[Program Settings]\r\nVersion=" + Version + "\r\nhttp=http://127.0.0.1:" + httpPort + "/\r\n");
            updateServer.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            updateServer.Start();
            new Thread(() => ServeVersion(remoteVersion)) { IsBackground = true }.Start();

            Start();
            if (connect)
            {
                try
                {
                    Connect();
                }
                catch (Exception)
                {
                    // No using statement ends a bar whose constructor failed.
                    Dispose();
                    throw;
                }
            }
        }

        void Start()
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "ElraRex.exe") + "\"")
            {
                WorkingDirectory = Dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["DEVICE_STUB_PORT"] = DevicePort.ToString();
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// Ends the bar as a crash would and starts it again in the same folder.
        /// </summary>
        public void Restart()
        {
            process.Kill();
            process.WaitForExit(10000);
            crm.Close();
            crm = null;
            deviceWriter = null;
            lock (received)
            {
                received.Clear();
                receivedSeen = 0;
            }

            Start();
            Connect();
        }

        public bool HasExited
        {
            get { return process.WaitForExit(0); }
        }

        public void WaitForExit()
        {
            Assert.True(process.WaitForExit(20000), "the bar did not end:\n" + Output);
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        /// <summary>
        /// Connects as the CRM once the bar listens, and reads what it sends.
        /// </summary>
        public void Connect()
        {
            DateTime until = DateTime.Now.AddSeconds(60);
            while (crm == null)
            {
                try
                {
                    crm = new TcpClient("127.0.0.1", CrmPort);
                }
                catch (SocketException)
                {
                    Assert.False(HasExited || DateTime.Now > until, "the bar does not listen on " + CrmPort + ":\n" + Output);
                    Thread.Sleep(200);
                }
            }

            new Thread(ReadCrm) { IsBackground = true }.Start();
            // The server takes the connection on its own thread; give it time before a command.
            Thread.Sleep(300);
        }

        /// <summary>
        /// Sends one CRM command, UTF-16LE with no terminator, and gives the bar time to read it
        /// on its own.
        /// </summary>
        public void Send(string command)
        {
            byte[] data = Encoding.Unicode.GetBytes(command);
            crm.GetStream().Write(data, 0, data.Length);
            Thread.Sleep(400);
        }

        /// <summary>
        /// Sends the commands' first bytes, then the rest a moment later, as TCP may deliver them.
        /// </summary>
        public void SendSplit(string commands, int firstBytes)
        {
            byte[] data = Encoding.Unicode.GetBytes(commands);
            crm.GetStream().Write(data, 0, firstBytes);
            Thread.Sleep(300);
            crm.GetStream().Write(data, firstBytes, data.Length - firstBytes);
            Thread.Sleep(400);
        }

        /// <summary>
        /// Closes the CRM's connection and opens a new one, as a CRM that starts again does.
        /// </summary>
        public void Reconnect()
        {
            crm.Close();
            crm = null;
            Connect();
        }

        /// <summary>
        /// Waits for the next CRM message of that command whose fields, after the version and
        /// the message number, begin with these.
        /// </summary>
        public Match Expect(string command, string fields)
        {
            return ExpectPattern(command + @"\|[^|]*\|\d{5}" + Regex.Escape(fields));
        }

        /// <summary>
        /// Waits for the next CRM message that matches, after those already expected.
        /// </summary>
        public Match ExpectPattern(string pattern, int seconds = 20)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                lock (received)
                {
                    Match match = new Regex(pattern).Match(received.ToString(), receivedSeen);
                    if (match.Success)
                    {
                        receivedSeen = match.Index + match.Length;
                        return match;
                    }

                    Assert.True(DateTime.Now < until, "no CRM message like " + pattern + " in:\n" + received.ToString().Substring(receivedSeen) + "\nstdout:\n" + Output);
                }

                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Raises a device event through the stand-ins' channel and checks that it was taken.
        /// </summary>
        public void Device(string line)
        {
            if (deviceWriter == null)
            {
                // A line that is never answered fails the test rather than holding the run.
                var client = new TcpClient("127.0.0.1", DevicePort) { ReceiveTimeout = 20000 };
                deviceReader = new StreamReader(client.GetStream());
                deviceWriter = new StreamWriter(client.GetStream()) { AutoFlush = true };
            }

            deviceWriter.WriteLine(line);
            Assert.Equal("OK", deviceReader.ReadLine());
        }

        /// <summary>
        /// Waits until the program has written the line to its standard output.
        /// </summary>
        public void ExpectOutput(string text, int seconds = 20)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (Output.Contains(text) == false)
            {
                Assert.True(DateTime.Now < until, "no output " + text + " in:\n" + Output);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The first column of the first row from the call log, "" when none.
        /// </summary>
        public string Db(string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Dir, "ElraRex.mdb")))
            {
                connection.Open();
                using (var command = new SqliteCommand(sql, connection))
                {
                    object value = command.ExecuteScalar();
                    return value == null || value is DBNull ? "" : value.ToString();
                }
            }
        }

        /// <summary>
        /// Logs the ZiPhoneX phone in: ZSET, then the phone's connect and firmware events, up to
        /// the 101 reply. Record L records on the PC; ftp names the PC upload's
        /// FTP|ip|port|id|pw|folder or HTTP fields.
        /// </summary>
        public void LogIn(string type = "1", string record = "L", string upload = "F|127.0.0.1|21|user|pass|/")
        {
            Send("ZSET|1.0|00001|MSG723.1|" + type + "|127.0.0.1|201|" + record + "|" + upload + "|127.0.0.1|user|pass|/mem|||||");
            if (type == "1" || type == "2")
            {
                Device("axZiPhonex1 DevConnect 1 201");
                Device("axZiPhonex1 DevfwVerCheck 2.1");
                Expect("ZSET", "|101|");
            }
        }

        /// <summary>
        /// Runs an X tool (xdotool, xwininfo) on the display and gives what it printed.
        /// </summary>
        public static string X(string tool, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>
        /// A port that is free now and that no other call has given. It lies below the system's
        /// range for outgoing connections, so that none of them takes it before it is listened on.
        /// </summary>
        public static int FreePort()
        {
            lock (givenPorts)
            {
                while (true)
                {
                    int port = random.Next(22000, 32000);
                    if (givenPorts.Add(port))
                    {
                        try
                        {
                            var listener = new TcpListener(IPAddress.Any, port);
                            listener.Start();
                            listener.Stop();
                            return port;
                        }
                        catch (SocketException)
                        {
                        }
                    }
                }
            }
        }

        void ServeVersion(string remoteVersion)
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = updateServer.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/Version.txt" ? remoteVersion : "");
                    context.Response.StatusCode = body.Length == 0 ? 404 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        void ReadCrm()
        {
            byte[] buffer = new byte[8192];
            var decoder = Encoding.Unicode.GetDecoder();
            try
            {
                int count;
                while ((count = crm.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    char[] chars = new char[count];
                    int length = decoder.GetChars(buffer, 0, count, chars, 0);
                    lock (received)
                    {
                        received.Append(chars, 0, length);
                    }
                }
            }
            catch (Exception)
            {
                // The bar closed the connection.
            }
        }

        public void Dispose()
        {
            if (HasExited == false)
            {
                process.Kill();
            }

            process.WaitForExit(10000);
            if (crm != null)
            {
                crm.Close();
            }

            updateServer.Close();
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
