/*
 * Each test starts its own Bar, logs the phone in (ZSET, then the phone's connect and firmware
 * events, up to the 101 reply), and then mixes CRM commands, sent with Send, with device events,
 * raised with Device. Replies are checked with Expect, the program's calls to the phone with
 * ExpectOutput, and the call log with Db. Expect searches only after the previous match, so
 * expectations must follow the order of the messages. ExpectOutput searches all output so far, so
 * its place is less strict.
 */
using Xunit;

namespace ElraRex.Tests
{
    /// <summary>
    /// The jobs on the ZiPhoneX IP phone: the CRM's commands, the device's events, the reports.
    /// </summary>
    public class PhoneTests
    {
        [Fact]
        public void LogInThenThePhoneDisconnects()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                // The socket to the phone is opened during log-in; the output is searched from its
                // start, so the line may already be there.
                bar.ExpectOutput("axZiPhonex1.SocketCreate(127.0.0.1) = True");
                // A DevConnect with state 3, where log-in used 1, makes the bar send a 102 ZSET
                // and then a 907 error, in that order.
                bar.Device("axZiPhonex1 DevConnect 3 201");
                bar.Expect("ZSET", "|102|");
                bar.Expect("ERRM", "|907|");
            }
        }

        [Fact]
        public void DialTellsTheDeviceTheNumberWithoutDashesAndRefusesAnEmptyOne()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                // The dash and the space are removed before the number reaches the device:
                // "02-1234 5678" becomes "0212345678".
                bar.Send("CLNB|1.0|00002|02-1234 5678||");
                bar.ExpectOutput("axZiPhonex1.SetDialStr(0212345678) = True");
                // The number field is empty here, which the bar answers with error 923.
                bar.Send("CLNB|1.0|00003|||");
                bar.Expect("ERRM", "|923|");
            }
        }

        [Fact]
        public void InboundCallAnsweredByTheCrm()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Device("axZiPhonex1 DevBell 1");
                bar.Expect("BLIN", "|N");
                // The caller's number is both reported to the CRM and stored as the CID of an
                // inbound row.
                bar.Device("axZiPhonex1 DevCidData 0212345678");
                bar.Expect("CIIF", "|0212345678");
                Assert.Equal("I", bar.Db("SELECT In_Out FROM tb_log WHERE CID = '0212345678'"));
                // Jet's words inside a value are the value's, not SQL to rewrite.
                bar.Device("axZiPhonex1 DevCallid a'b TOP 1 index");
                // The value is read back from the same row unchanged, quote and words included.
                Assert.Equal("a'b TOP 1 index", bar.Db("SELECT SIP_Call_ID FROM tb_log WHERE CID = '0212345678'"));

                // The answer is only asked of the device; the ANPH reply waits for the device's
                // DevHook 3 event.
                bar.Send("ANPH|1.0|00002||");
                bar.ExpectOutput("axZiPhonex1.SetHookTEL() = True");
                bar.Device("axZiPhonex1 DevHook 3");
                bar.Expect("ANPH", "|A|T");
                bar.Device("axZiPhonex1 DevCallConnected");
                // With empty fields this matches any CACT message.
                bar.Expect("CACT", "");
                Assert.Equal("A", bar.Db("SELECT Answer_Methode FROM tb_log WHERE CID = '0212345678'"));
            }
        }

        [Fact]
        public void InboundCallAnsweredOnTheHandset()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Device("axZiPhonex1 DevBell 1");
                // Without an ANPH from the CRM before the off-hook event, the answer is reported
                // and stored as M rather than A.
                bar.Device("axZiPhonex1 DevHook 3");
                bar.Expect("ANPH", "|M|T");
                Assert.Equal("M", bar.Db("SELECT Answer_Methode FROM tb_log WHERE In_Out = 'I'"));
            }
        }

        [Fact]
        public void MissedCall()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Device("axZiPhonex1 DevBell 1");
                bar.Device("axZiPhonex1 DevMissedCall 0212345678");
                bar.Expect("MSCL", "|0212345678");
                Assert.Equal("M", bar.Db("SELECT CallFlag FROM tb_log WHERE Missed_Call = '0212345678'"));
            }
        }

        [Fact]
        public void HookOnByTheCrmAndByTheFarEnd()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                // A second CLNB/DevCallTry pair below starts a new call, which becomes row 2 of
                // this test's log.
                bar.Send("CLNB|1.0|00002|0211||");
                bar.Device("axZiPhonex1 DevCallTry");
                // The CRM's hook-on is first sent to the device; only the device's DevHook 1 that
                // follows turns it into the A reply.
                bar.Send("HKON|1.0|00003||");
                bar.ExpectOutput("axZiPhonex1.SetHookPC() = True");
                bar.Device("axZiPhonex1 DevHook 1");
                bar.Expect("HKON", "|A|P");
                Assert.Equal("A", bar.Db("SELECT HookOn_Methode FROM tb_log WHERE Cust_Phone = '0211'"));

                bar.Device("axZiPhonex1 DevCallTry");
                bar.Device("axZiPhonex1 DevPartnerBye");
                // The far end's bye is stored on the second call's row before any hook-on is
                // reported.
                Assert.Equal("0", bar.Db("SELECT PartnerByeFlag FROM tb_log WHERE [Index] = 2"));
                bar.Device("axZiPhonex1 DevHook 1");
                // A hook-on that the CRM did not request is reported with M.
                bar.Expect("HKON", "|M|P");
            }
        }

        [Fact]
        public void TransferWithTheKeysTypedAndDtmf()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("CLNB|1.0|00002|0211||");
                bar.Device("axZiPhonex1 DevCallTry");
                bar.Device("axZiPhonex1 DevHook 3");
                // The reply carries 5 for the event's 53, and 6 for the 54 below; its last field
                // is C before the transfer and T after it.
                bar.Device("axZiPhonex1 DevInput 53");
                bar.Expect("IPUT", "|5|C");
                // The dash is removed from the transfer number before it reaches the device, as
                // with dialling.
                bar.Send("TRAN|1.0|00003|B|02-555");
                bar.ExpectOutput("axZiPhonex1.SetTransfer(02555) = True");
                bar.Device("axZiPhonex1 DevAdditionFunction 2");
                // The device's DevAdditionFunction 2 confirms the transfer requested above.
                bar.Expect("TRAN", "|A|B|02555");
                bar.Device("axZiPhonex1 DevInput 54");
                bar.Expect("IPUT", "|6|T");
                bar.Device("axZiPhonex1 DevDTMFReceiver 55");
                bar.Expect("DTMF", "|7");
                // The transferred call's row records the transfer number and a T flag.
                Assert.Equal("T", bar.Db("SELECT CallFlag FROM tb_log WHERE Transfer = '02555'"));
            }
        }

        [Fact]
        public void PickUp()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("PUPH|1.0|00002||");
                bar.ExpectOutput("axZiPhonex1.SetPickup() = True");
                // Pickup completes on the device's DevAdditionFunction 4 event, which also writes
                // an inbound row with a P flag.
                bar.Device("axZiPhonex1 DevAdditionFunction 4");
                bar.Expect("PUPH", "|A|T");
                Assert.Equal("I", bar.Db("SELECT In_Out FROM tb_log WHERE CallFlag = 'P'"));
            }
        }

        [Fact]
        public void MuteDoNotDisturbAndButtons()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("MIMT|1.0|00002|N");
                bar.ExpectOutput("axZiPhonex1.SetMicMute() = True");
                bar.Device("axZiPhonex1 DevMute 1");
                bar.Expect("MIMT", "|N");

                // The first DND event is the phone's own state at start, and is not reported.
                bar.Device("axZiPhonex1 DevDND 0");
                // Because the DND 0 above was not reported, the SDND expected below can only come
                // from this DND 1.
                bar.Send("SDND|1.0|00003|N");
                bar.ExpectOutput("axZiPhonex1.SetDND() = True");
                bar.Device("axZiPhonex1 DevDND 1");
                bar.Expect("SDND", "|N");

                bar.Send("USBT|1.0|00004|U");
                bar.Expect("USBT", "|T");
                // The USBT reply is checked before this output, which ExpectOutput finds wherever
                // it stands.
                bar.ExpectOutput("axZiPhonex1.SetKeyPadUse(0) = True");
            }
        }

        [Fact]
        public void MonitoringAndPlayback()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("MONI|1.0|00002|S|127.0.0.1|0");
                bar.ExpectOutput("axZixMonitor1.StartMonitor(127.0.0.1, mix) = True");
                bar.Device("axZixMonitor1 DevMoniterState 0");
                // The monitor's state event 0 gives the S reply with 801.
                bar.Expect("MONI", "|S|S|801");

                bar.Send("RFPL|1.0|00003|http://127.0.0.1/rec.wav|U|Y|");
                bar.Expect("RFPL", "|S|610");
                // Unlike the http URL above, this bare file name gets F with 618.
                bar.Send("RFPL|1.0|00004|missing.wav|U|Y|");
                bar.Expect("RFPL", "|F|618");
            }
        }

        [Fact]
        public void LogOut()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("ZOUT|1.0|00002");
                bar.Expect("ZOUT", "|103");
                bar.ExpectOutput("axZiPhonex1.SocketClose() = True");
                bar.Send("CLNB|1.0|00003|0211||");
                // After logging out, a dial command gets an NSET reply rather than being carried
                // out.
                bar.Expect("NSET", "");
            }
        }

        [Fact]
        public void DeviceErrorsAreReported()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Device("axZiPhonex1 DevErrorCode 1 no line");
                // Error code 1 maps to ERRM 901, while the unlisted 42 below falls back to 900.
                bar.Expect("ERRM", "|901|");
                bar.Device("axZiPhonex1 DevErrorCode 42 unknown");
                bar.Expect("ERRM", "|900|");
            }
        }
    }
}
