/*
 * Drives the program end to end through a Bar fixture. Each test opens its own Bar in a using
 * block, so each run is torn down before the next. It then sends pipe-separated commands over the
 * CRM port and checks the replies, output lines, the settings file, the window list and the exit.
 * Most tests call LogIn first.
 */
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace ElraRex.Tests
{
    public class StartTests
    {
        [Fact]
        public void ListensOnTheSettingsPortAndAnswersNsetBeforeZset()
        {
            using (var bar = new Bar())
            {
                bar.Send("CLNB|1.0|00001|0212345678||");
                // No ZSET has been sent here, so this CLNB is answered with NSET and an empty
                // remainder instead of its own reply.
                bar.Expect("NSET", "");
            }
        }

        [Fact]
        public void ConnectionsOpenedTogetherAndCommandsSplitMidCharacterAreRead()
        {
            using (var bar = new Bar())
            {
                // A CRM that opens two connections at once and closes them, several times over.
                for (int i = 0; i < 10; i++)
                {
                    var first = new TcpClient("127.0.0.1", bar.CrmPort);
                    var second = new TcpClient("127.0.0.1", bar.CrmPort);
                    // The pause lets both connections stand together before they close, and the
                    // second pause spaces the rounds apart.
                    Thread.Sleep(200);
                    first.Close();
                    second.Close();
                    Thread.Sleep(200);
                }

                // After the connection churn, a fresh connection must still be served, and the
                // login runs on it before the split commands.
                bar.Reconnect();
                bar.LogIn();
                // The first read ends one byte into the second command.
                bar.SendSplit("CLNB|1.0|00002|0211||HKON|1.0|00003||", "CLNB|1.0|00002|0211||".Length * 2 + 1);
                // Both commands must run, so the byte held back from the first read has to be
                // joined with the rest.
                bar.ExpectOutput("axZiPhonex1.SetDialStr(0211) = True");
                bar.ExpectOutput("axZiPhonex1.SetHookPC() = True");
            }
        }

        [Fact]
        public void NewerVersionAsksThenStartsTheUpdaterAndEnds()
        {
            using (var bar = new Bar("9.9", false))
            {
                // The question takes the key once it has the focus, so Return is pressed while it
                // stands.
                for (int i = 0; i < 100 && bar.HasExited == false; i++)
                {
                    // Polling stops after 100 rounds of 200 ms, about 20 seconds, or earlier once
                    // the program has exited.
                    if (Bar.X("xwininfo", "-root -children").Contains("\"ElraRex update\""))
                    {
                        Bar.X("xdotool", "key Return");
                    }

                    Thread.Sleep(200);
                }

                // The updater output must follow the answered question, and then the process must
                // end by itself.
                bar.ExpectOutput("AutoUpgrade stand-in started");
                bar.WaitForExit();
            }
        }

        [Fact]
        public void ZsetWritesThePhonesNumberAndAddressToSettings()
        {
            // The starting file holds a comment line and an [Other] section with a lower-case
            // myphoneno, so kept lines can be told from written ones.
            using (var bar = new Bar(settings: "; other lines stay\r\n[Other]\r\nmyphoneno=kept\r\n"))
            {
                bar.LogIn();
                string settings = File.ReadAllText(Path.Combine(bar.Dir, "settings.txt"));
                Assert.Contains("; other lines stay", settings);
                Assert.Contains("myphoneno=kept", settings);
                // The settings text is the failure message, so a failing run shows the whole file.
                Assert.True(settings.IndexOf("MyPhoneNo=201") < settings.IndexOf("[Other]"), settings);
                Assert.Contains("MyPhoneIP=127.0.0.1", settings);
                Assert.Contains("FWVer=2.1", settings);
                Assert.Contains("SocketPort_Server=" + bar.CrmPort, settings);
            }
        }

        [Fact]
        public void ChstShowsTheSettingsWindow()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("CHST|1.0|00002");
                bar.Expect("CHST", "");
                // The window list is read right after the CHST reply, so the window must already
                // be listed by then.
                Assert.Contains("\"Settings\"", Bar.X("xwininfo", "-root -children"));
            }
        }

        [Fact]
        public void ClszSendsZoutAndEndsTheProgram()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("CLSZ|1.0|00002");
                // After CLSZ, ZOUT with 105 is expected before the process exits on its own.
                bar.Expect("ZOUT", "|105");
                bar.WaitForExit();
            }
        }
    }
}
