using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ElraRex.Tests
{
    /// <summary>
    /// A real FTP server on 127.0.0.1 (Debian's python3-pyftpdlib, run by Debian's python3), user
    /// "user", password "pass", serving a folder of its own.
    /// </summary>
    internal sealed class FtpServer : IDisposable
    {
        public readonly int Port = Bar.FreePort();
        public readonly string Root = Path.Combine(Path.GetTempPath(), "elrarex-ftp-" + Guid.NewGuid().ToString("N"));
        readonly Process process;

        public FtpServer()
        {
            Directory.CreateDirectory(Root);
            process = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + Port + " -w -u user -P pass -d " + Root)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            });
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", Port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// The upload field of ZSET, or the FTP fields of SDRF and RFDL, for this server.
        /// </summary>
        public string Upload(string folder, string password = "pass")
        {
            return "F|127.0.0.1|" + Port + "|user|" + password + "|" + folder;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit(5000);
            Directory.Delete(Root, true);
        }
    }
}
