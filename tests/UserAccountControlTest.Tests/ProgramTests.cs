/*
 * Runs the program's entry point in process with the console captured and checks its output for a
 * given account: the account name on the first line and an integer on the second, which is −1 when
 * the account is unknown.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace UserAccountControlTest.Tests
{
    public class ProgramTests
    {
        private static string[] RunMain(string account)
        {
            MethodInfo main = Assembly.Load("UserAccountControlTest").EntryPoint;
            TextWriter original = System.Console.Out;
            StringWriter output = new StringWriter();
            System.Console.SetOut(output);
            try
            {
                // The entry point takes the argument array as its single parameter, so the array
                // is wrapped in an object array.
                main.Invoke(null, new object[] { new[] { account } });
            }
            finally
            {
                // The console is restored even if the entry point throws, so later output is not
                // lost.
                System.Console.SetOut(original);
            }
            return output.ToString().Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void PrintsTheNameAndNormalAccountFlagForAnExistingAccount()
        {
            string[] lines = RunMain(@"LOCAL\root");

            Assert.Equal(@"LOCAL\root", lines[0].Trim());
            // Only the 0x0200 bit of the printed integer is checked, so other flag bits may vary.
            Assert.Equal(0x0200, int.Parse(lines[1]) & 0x0200);
        }

        [Fact]
        public void PrintsMinusOneForAnUnknownAccount()
        {
            string[] lines = RunMain("no-such-account-here");

            Assert.Equal("-1", lines[1].Trim());
        }
    }
}
