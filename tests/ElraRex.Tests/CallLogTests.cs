/*
 * Drives calls through the CRM socket and the device channel, then reads the call log's tb_log
 * table straight from the program's ElraRex.mdb with Bar.Db. Each test has its own Bar, whose
 * folder gets no copied ElraRex.mdb, so every row read comes from that test's own calls.
 */
using Xunit;

namespace ElraRex.Tests
{
    public class CallLogTests
    {
        [Fact]
        public void DialledCallLeavesItsRowWithNumberDirectionAndEndTime()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Send("CLNB|1.0|00002|0212345678||");
                bar.Device("axZiPhonex1 DevCallTry");
                // Expect matches the whole prefix, so this waits for a message such as
                // "CLNB|1.0|00002|A|0212345678|T", with any version and any five-digit message
                // number.
                bar.Expect("CLNB", "|A|0212345678|T");
                Assert.Equal("O", bar.Db("SELECT In_Out FROM tb_log WHERE Cust_Phone = '0212345678'"));
                // Db gives "" both when no row matches and when the column is NULL, so this holds
                // while the call has no end time or no row yet has a hook-on method.
                Assert.Equal("", bar.Db("SELECT Call_End_Time FROM tb_log WHERE HookOn_Methode IS NOT NULL"));

                bar.Device("axZiPhonex1 DevHook 1");
                bar.Expect("HKON", "|M|P");
                // Once the hook-on has been reported, the same call's row has an end time of
                // exactly six digits.
                Assert.Matches(@"^\d{6}$", bar.Db("SELECT Call_End_Time FROM tb_log WHERE Cust_Phone = '0212345678' AND HookOn_Methode = 'M'"));
            }
        }

        [Fact]
        public void AfterARestartNewRowsFollowTheHighestStoredIndex()
        {
            using (var bar = new Bar())
            {
                bar.LogIn();
                bar.Device("axZiPhonex1 DevBell 1");
                bar.Device("axZiPhonex1 DevMissedCall 021111");
                // Restart kills the process and starts it again in the same folder, so the
                // database survives while the received CRM text is cleared. The new process needs
                // its own log-in.
                bar.Restart();
                bar.LogIn();
                bar.Device("axZiPhonex1 DevBell 1");
                bar.Device("axZiPhonex1 DevCidData 022222");
                // The first run stored one row (the missed call at index 1), so the restarted
                // program's next row must take index 2 rather than start again at 1.
                Assert.Equal("2", bar.Db("SELECT [Index] FROM tb_log WHERE CID = '022222'"));
                Assert.Equal("021111", bar.Db("SELECT Missed_Call FROM tb_log WHERE [Index] = 1"));
            }
        }
    }
}
