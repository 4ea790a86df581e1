/*
 * Each test disposes its Bar through a using block and first logs in as "3" through the shared
 * LogIn. It then sends messages, feeds device events and waits for output, replies or database
 * values in a fixed order, so any step that comes out of order or never comes fails the test. The
 * sleep is the only place where timing between two steps is set by the test itself.
 */
using System.Threading;
using Xunit;

namespace ElraRex.Tests
{
    /// <summary>
    /// The analogue phone adapter with the PC's sound card: what differs from the IP phone.
    /// </summary>
    public class AdapterPhoneTests
    {
        /// <summary>
        /// Logging in is not done until CreateDevice has shown True, the adapter's DevConnect 1 has
        /// been fed and a ZSET reply holding |101| has come back, so each test starts from a
        /// connected phone.
        /// </summary>
        static void LogIn(Bar bar)
        {
            bar.LogIn("3");
            bar.ExpectOutput("axZiPhonePlus1.CreateDevice() = True");
            bar.Device("axZiPhonePlus1 DevConnect 1");
            bar.Expect("ZSET", "|101|");
        }

        [Fact]
        public void LogInDialAndHookOn()
        {
            using (var bar = new Bar())
            {
                LogIn(bar);
                bar.Send("CLNB|1.0|00002|02-11||");
                bar.ExpectOutput("axZiPhonePlus1.SetHookTEL() = True");
                // The agent lifts the handset a moment later.
                Thread.Sleep(1100);
                bar.Device("axZiPhonePlus1 DevHook 3");
                // The dial string is the number from CLNB with its dash taken out: "02-11" is
                // dialled as 0211.
                bar.ExpectOutput("axZiPhonePlus1.SetDialStr(0211) = True");
                Assert.Equal("O", bar.Db("SELECT In_Out FROM tb_log WHERE Cust_Phone = '02-11'"));
                // The recording is named after the call's logged start.
                string start = bar.Db("SELECT Call_Start_Date || '_' || Call_Start_Time FROM tb_log WHERE Cust_Phone = '02-11'");
                // The folder is the first eight characters of the start string read from tb_log,
                // and the file is the whole string with .wav, so both come from the same logged
                // row as the expected path.
                bar.ExpectOutput("axIrLinkMedia1.SetWriteFileStart(1, ZiPhone\\" + start.Substring(0, 8) + "\\" + start + ".wav) = True");
                bar.Send("HKON|1.0|00003||");
                bar.ExpectOutput("axZiPhonePlus1.SetHookPC() = True");
            }
        }

        [Fact]
        public void AutoAnswerPlaysTheGreeting()
        {
            using (var bar = new Bar())
            {
                LogIn(bar);
                bar.Send("AUTO|1.0|00002|1");
                bar.ExpectOutput("axZiPhonePlus1.SetInstruct(172) = True");
                bar.Device("axZiPhonePlus1 DevGoingOut 1");
                bar.Expect("AUTO", "|S");
                bar.Device("axZiPhonePlus1 DevBell 1");
                bar.Device("axZiPhonePlus1 DevCidData 0211");
                bar.ExpectOutput("axZiPhonePlus1.SetInstruct(164) = True");
                bar.ExpectOutput("ARS.wav");
                bar.ExpectOutput("axZiPhonePlus1.SetHookPC() = True");
            }
        }

        [Fact]
        public void RecordingThatStopsIsReported()
        {
            using (var bar = new Bar())
            {
                LogIn(bar);
                // With no call in progress, a DevIsRecording 0 from the media control is enough to
                // bring an ERRM reply carrying 922.
                bar.Device("axIrLinkMedia1 DevIsRecording 0");
                bar.Expect("ERRM", "|922|");
            }
        }
    }
}
