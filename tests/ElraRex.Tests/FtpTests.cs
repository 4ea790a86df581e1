/*
 * Each test runs a real FTP server and a Bar, sends an FTP command from the CRM, and checks the
 * file on the other side. The usings dispose the Bar first and the server last.
 */
using System.IO;
using Xunit;

namespace ElraRex.Tests
{
    public class FtpTests
    {
        [Fact]
        public void SdrfUploadsTheListedFile()
        {
            using (var ftp = new FtpServer())
            using (var bar = new Bar())
            {
                // The bar's folder is its working directory, so the bare name "local.wav" in the
                // command refers to this file.
                File.WriteAllText(Path.Combine(bar.Dir, "local.wav"), "sound");
                bar.LogIn();
                // In SDRF the port follows the password, unlike the ip|port order of
                // FtpServer.Upload.
                bar.Send("SDRF|1.0|00002|E|1|F|127.0.0.1|user|pass|" + ftp.Port + "|remote.wav|/up/|local.wav|");
                bar.Expect("SDRF", "|F|local.wav|remote.wav|S|1|1");
                // The remote folder "/up/" lies under the server's root, so the upload lands in
                // Root/up.
                Assert.Equal("sound", File.ReadAllText(Path.Combine(ftp.Root, "up", "remote.wav")));
            }
        }

        [Fact]
        public void RfdlDownloadsAndPlays()
        {
            using (var ftp = new FtpServer())
            using (var bar = new Bar())
            {
                Directory.CreateDirectory(Path.Combine(ftp.Root, "rec"));
                File.WriteAllText(Path.Combine(ftp.Root, "rec", "call.wav"), "sound");
                bar.LogIn();
                bar.Send("RFDL|1.0|00002|F|127.0.0.1|user|pass|" + ftp.Port + "|call.wav|/rec/|got.wav||Y");
                // The reply names the local path relative to the bar's folder, which the next line
                // reads.
                bar.Expect("RFDL", "|F|download/got.wav|S|S|Y");
                Assert.Equal("sound", File.ReadAllText(Path.Combine(bar.Dir, "download", "got.wav")));
                bar.ExpectOutput("axZiPhonePlayer1.StartPlaySoundDlg(download/got.wav, 5) = True");
            }
        }
    }
}
