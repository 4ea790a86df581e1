/*
 * Runs the USB phone through the CRM commands used for the IP phone. Device events are fed through
 * Bar.Device, and the tests check the calls made on axZiphonexusb1, the replies, and rows in
 * tb_log. Each test runs the local LogIn helper first.
 */
using Xunit;

namespace ElraRex.Tests
{
    /// <summary>
    /// The USB phone: what differs from the IP phone, and its own events.
    /// </summary>
    public class UsbPhoneTests
    {
        /// <summary>
        /// ZSET is answered twice. The 102 reply comes after CreateDevice, and the 101 reply comes
        /// only once the DevConnect event has been fed.
        /// </summary>
        static void LogIn(Bar bar)
        {
            bar.Send("ZSET|1.0|00001|MSG723.1|4|127.0.0.1|201|L|F|127.0.0.1|21|user|pass|/|127.0.0.1|user|pass|/mem|||||");
            bar.ExpectOutput("axZiphonexusb1.CreateDevice() = 2");
            bar.Expect("ZSET", "|102|");
            bar.Device("axZiphonexusb1 DevConnect 1 201 e1 127.0.0.1 3.0");
            bar.Expect("ZSET", "|101|");
        }

        [Fact]
        public void LogInDialAnswerAndHookOn()
        {
            using (var bar = new Bar())
            {
                LogIn(bar);
                bar.Send("CLNB|1.0|00002|02-11||");
                // The dashes in 02-11 are dropped from the dial string but kept in the CLNB reply
                // after DevCallTry.
                bar.ExpectOutput("axZiphonexusb1.SetDialStr(0211) = 1");
                bar.Device("axZiphonexusb1 DevCallTry");
                bar.Expect("CLNB", "|A|02-11|T");
                bar.Send("HKON|1.0|00003||");
                // HKON leads to SetHookMode(1) and ANPH to SetHookMode(3), and each reply waits
                // for the matching DevHook event.
                bar.ExpectOutput("axZiphonexusb1.SetHookMode(1) = 1");
                bar.Device("axZiphonexusb1 DevHook 1");
                bar.Expect("HKON", "|A|P");
                // The hook-on after this outgoing dial is logged with method A and In_Out O.
                Assert.Equal("O", bar.Db("SELECT In_Out FROM tb_log WHERE HookOn_Methode = 'A'"));

                bar.Device("axZiphonexusb1 DevBell 1");
                // DevBell alone produces BLIN before any answer command is sent.
                bar.Expect("BLIN", "|N");
                bar.Send("ANPH|1.0|00004||");
                bar.ExpectOutput("axZiphonexusb1.SetHookMode(3) = 1");
                bar.Device("axZiphonexusb1 DevHook 3");
                bar.Expect("ANPH", "|A|T");
            }
        }

        [Fact]
        public void EventsHandedOnLikeTheIpPhones()
        {
            using (var bar = new Bar())
            {
                LogIn(bar);
                bar.Device("axZiphonexusb1 DevInput 53");
                // DevInput 53 comes back as IPUT with 5 and C.
                bar.Expect("IPUT", "|5|C");
                bar.Device("axZiphonexusb1 DevMicMute 1");
                bar.Expect("MIMT", "|N");
                bar.Device("axZiphonexusb1 DevBell 1");
                // DevMissedCall after a bell reports MSCL with the number and logs that row with
                // CallFlag M.
                bar.Device("axZiphonexusb1 DevMissedCall 0211");
                bar.Expect("MSCL", "|0211");
                Assert.Equal("M", bar.Db("SELECT CallFlag FROM tb_log WHERE Missed_Call = '0211'"));

                // PUPH is sent before DevPickup, and its reply follows the event; the call is
                // logged incoming with CallFlag P.
                bar.Send("PUPH|1.0|00002||");
                bar.Device("axZiphonexusb1 DevPickup");
                bar.Expect("PUPH", "|A|T");
                Assert.Equal("I", bar.Db("SELECT In_Out FROM tb_log WHERE CallFlag = 'P'"));
                bar.Device("axZiphonexusb1 DevRecCodec 3");
                // Only the end of the output is matched, since the recording name before .wav
                // varies.
                bar.ExpectOutput(".wav, 1) = 1");
                bar.Device("axZiphonexusb1 DevRecStartEnd 1");
                // RESE must carry a five-digit field, a .wav name, then S, 210 and L.
                bar.ExpectPattern(@"RESE\|[^|]*\|\d{5}\|[^|]+\.wav\|S\|210\|L\|");
                bar.Device("axZiphonexusb1 DevTransfer");
                bar.Expect("TRAN", "|M|B|");
                bar.Device("axZiphonexusb1 DevPartnerBye");
                // After DevTransfer and DevPartnerBye, the row with CallFlag T holds
                // PartnerByeFlag 0.
                Assert.Equal("0", bar.Db("SELECT PartnerByeFlag FROM tb_log WHERE CallFlag = 'T'"));
            }
        }
    }
}
