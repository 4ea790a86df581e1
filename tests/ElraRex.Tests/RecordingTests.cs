/*
 * Runs calls with recording on the PC and checks the recorder's messages, the rename and the
 * upload. The bar only tells the device where to record, so Record reads that path from the
 * program's output, writes a small file there in the bar's folder, and returns the path for the
 * device events that follow. Each test then reports the recording's start and end, has the CRM
 * rename it through HKON, and checks the RESE, CRFN and SSRF replies, the file on the FTP or HTTP
 * server, and the upload result in tb_log.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ElraRex.Tests
{
    /// <summary>
    /// Recordings made on the PC: started and ended by the device's events, renamed at the CRM's
    /// request, and uploaded to a server on 127.0.0.1.
    /// </summary>
    public class RecordingTests
    {
        // Writes the recording where the device was told to write it, as the device would, and
        // gives its path as the device reports it. told is the call's output up to the path.
        static string Record(Bar bar, string folder, string told)
        {
            // Waiting first makes sure the call is in the output before the regex below reads it.
            bar.ExpectOutput(told);
            // The lazy group stops at the first ") = True": an output of "...SetRecPath(a.wav) =
            // True" with folder "ZiPhone\" gives "ZiPhone\a.wav".
            string path = folder + Regex.Match(bar.Output, Regex.Escape(told) + @"(.+?)\) = True").Groups[1].Value;
            // The path uses backslashes as the device reports it; they become slashes to name the
            // file under the bar's folder on this system.
            string file = Path.Combine(bar.Dir, path.Replace('\\', '/'));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "sound");
            return path;
        }

        [Fact]
        public void IpPhoneRecordingIsRenamedAndUploadedByFtp()
        {
            using (var ftp = new FtpServer())
            using (var bar = new Bar())
            {
                bar.LogIn("1", "L", ftp.Upload("/rec/"));
                bar.Send("CLNB|1.0|00002|0211||");
                bar.Device("axZiPhonex1 DevCallTry");
                bar.Device("axZiPhonex1 DevRecCodec 3");
                bar.ExpectOutput("axZiPhonex1.SetRecSE(1) = True");
                string path = Record(bar, "ZiPhone\\", "axZiPhonex1.SetRecPath(");
                // The name is whatever follows the last backslash; a path with none gives
                // LastIndexOf -1, so the whole path is the name.
                string name = path.Substring(path.LastIndexOf('\\') + 1);
                bar.Device("axZiPhonex1 DevRecPath " + path);
                bar.Device("axZiPhonex1 DevRecStartEnd 1");
                bar.Expect("RESE", "|" + name + "|S|210|L|");

                // The new name travels with the hook-on, so the rename and the upload come after
                // the recording ends.
                bar.Send("HKON|1.0|00003|new.wav|");
                bar.Device("axZiPhonex1 DevHook 1");
                bar.Device("axZiPhonex1 DevRecStartEnd 0");
                bar.Expect("RESE", "|" + name + "|E|211|L|");
                bar.Expect("CRFN", "|" + name + "|new.wav|S|L");
                // The file is uploaded under its new name, so the FTP root holds rec/new.wav.
                bar.Expect("SSRF", "|new.wav|510|L");
                Assert.Equal("sound", File.ReadAllText(Path.Combine(ftp.Root, "rec", "new.wav")));
                Assert.Equal("510", bar.Db("SELECT Rec_Send_Result FROM tb_log WHERE Cust_Phone = '0211'"));
            }
        }

        [Fact]
        public void RefusedUploadIsReported()
        {
            using (var ftp = new FtpServer())
            using (var bar = new Bar())
            {
                // The server refuses this password, so the upload fails; the 924 error precedes
                // the SSRF message.
                bar.LogIn("1", "L", ftp.Upload("/", "wrong"));
                bar.Send("CLNB|1.0|00002|0211||");
                bar.Device("axZiPhonex1 DevCallTry");
                bar.Device("axZiPhonex1 DevRecCodec 3");
                string path = Record(bar, "ZiPhone\\", "axZiPhonex1.SetRecPath(");
                bar.Device("axZiPhonex1 DevRecPath " + path);
                bar.Device("axZiPhonex1 DevRecStartEnd 1");
                bar.Device("axZiPhonex1 DevHook 1");
                bar.Device("axZiPhonex1 DevRecStartEnd 0");
                bar.Expect("ERRM", "|924|");
                // A pattern is used because the file name field before 512 is not checked here.
                bar.ExpectPattern(@"SSRF\|[^|]*\|\d{5}\|[^|]*\|512\|L");
                Assert.Equal("511", bar.Db("SELECT Rec_Send_Result FROM tb_log WHERE Cust_Phone = '0211'"));
            }
        }

        // The adapter phone records through the sound card: an inbound call answered on the
        // handset, then the recorder's events.
        static string AdapterCall(Bar bar, string upload)
        {
            // Type 3 skips LogIn's IP phone events; the adapter's own DevConnect below brings the
            // 101 reply.
            bar.LogIn("3", "L", upload);
            bar.Device("axZiPhonePlus1 DevConnect 1");
            bar.Expect("ZSET", "|101|");
            bar.Device("axZiPhonePlus1 DevBell 1");
            bar.Device("axZiPhonePlus1 DevHook 3");
            bar.Expect("ANPH", "|M|T");
            // The folder is empty because the path follows the told text directly.
            string path = Record(bar, "", "axIrLinkMedia1.SetWriteFileStart(1, ");
            string name = path.Substring(path.LastIndexOf('\\') + 1);
            bar.Device("axIrLinkMedia1 DevCreateRecordFile 1 " + path);
            bar.Expect("RESE", "|" + name + "|S|210|L|");
            bar.Send("HKON|1.0|00003|new.wav|");
            bar.Device("axIrLinkMedia1 DevCloseRecordFile 1 " + path);
            bar.Expect("RESE", "|" + name + "|E|211|L|");
            bar.Expect("CRFN", "|" + name + "|new.wav|S|L");
            // Here the upload reply names the recorded file, not new.wav as in the IP phone test.
            bar.Expect("SSRF", "|" + name + "|510|L");
            Assert.Equal("510", bar.Db("SELECT Rec_Send_Result FROM tb_log WHERE Rec_Name = '" + name + "'"));
            return name;
        }

        [Fact]
        public void AdapterPhoneRecordingIsUploadedByFtp()
        {
            using (var ftp = new FtpServer())
            using (var bar = new Bar())
            {
                string name = AdapterCall(bar, ftp.Upload("/rec/"));
                Assert.Equal("sound", File.ReadAllText(Path.Combine(ftp.Root, "rec", name)));
            }
        }

        [Fact]
        public void AdapterPhoneRecordingIsUploadedByHttp()
        {
            // The listener below answers only one request, on its own thread, with the body
            // "Success".
            int port = Bar.FreePort();
            string received = null;
            using (var http = new HttpListener())
            using (var bar = new Bar())
            {
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                new Thread(() =>
                {
                    HttpListenerContext context = http.GetContext();
                    // The query string and the body are joined so that both the file name and its
                    // contents can be looked for.
                    received = context.Request.Url.Query + new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] body = Encoding.ASCII.GetBytes("Success");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }) { IsBackground = true }.Start();

                AdapterCall(bar, "H|http://127.0.0.1:" + port + "/upload|rec|U||");
                // received is set on the listener's thread; AdapterCall returns only after the
                // SSRF reply, so the upload request has already been read by then.
                Assert.Contains("srcname=new.wav", received);
                Assert.Contains("sound", received);
            }
        }
    }
}
