/*
 * Prints the first command-line argument, then the UserAccountControl value of a UserInfo built
 * from it.
 */
using System;
using GSF.Identity;

namespace UserAccountControlTest {
    class Program {
        static void Main(string[] args) {
            // args[0] must exist; running with no arguments throws IndexOutOfRangeException.
            UserInfo userInfo = new UserInfo(args[0]);
            userInfo.Initialize();
            Console.WriteLine(args[0]);
            Console.WriteLine(userInfo.UserAccountControl);
        }
    }
}
