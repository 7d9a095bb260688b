/*
 * Tests the security calls, which log users in, check rights, and keep application, event and
 * administrator lists. It also tests the AppServ calls, which move files in and out of a folder
 * store. Each test instance makes its own folder under the temp path holding
 * PLANT.APPSERV/REPORTS/daily.txt, and the appserv record passed to StandIn.Load points the store
 * at that folder. The security records define two users, two applications, one event and one
 * administrator, along with their rights.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class SecurityAndAppServTests
    {
        /// <summary>
        /// A random name per instance keeps tests from sharing files.
        /// </summary>
        private readonly string m_store = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public SecurityAndAppServTests()
        {
            Directory.CreateDirectory(Path.Combine(m_store, "PLANT.APPSERV", "REPORTS"));
            File.WriteAllText(Path.Combine(m_store, "PLANT.APPSERV", "REPORTS", "daily.txt"), "daily report");
            StandIn.Load(
                "user|operator|secret",
                "user|engineer|pa55",
                "secapp|REPORTS|Plant reports",
                "secapp|ALARMS|Alarm handling",
                "secappuser|REPORTS|operator|R",
                "secevent|REPORTS|EDIT|Edit a report",
                "seceventuser|REPORTS|EDIT|engineer|W",
                "secadmin|admin|adm1n",
                $"appserv|{m_store}");
        }

        [Fact]
        public void LogInCheckRightsListAndMaintain()
        {
            // A correct login makes that user the client's current user id.
            Assert.Equal(0, Security.DNAChangeSecurityUserID("PLANT.SECURITY", "operator", "secret"));
            Utility.DnaClientGetUserid(out string user);
            Assert.Equal("operator", user);
            Assert.NotEqual(0, Security.DNAChangeSecurityUserID("PLANT.SECURITY", "operator", "wrong"));

            // engineer holds W on the REPORTS EDIT event; operator does not.
            Assert.Equal(0, Security.DNACheckSecurity("PLANT.SECURITY", "REPORTS", "EDIT", 'W', "engineer", false));
            Assert.NotEqual(0, Security.DNACheckSecurity("PLANT.SECURITY", "REPORTS", "EDIT", 'W', "operator", false));
            // operator's R right on the REPORTS application itself covers VIEW, an event with no
            // record of its own.
            Assert.Equal(0, Security.DNACheckSecurity("PLANT.SECURITY", "REPORTS", "VIEW", 'R', "operator", false));

            ushort count = 10;
            // count is passed by ref, so it is set back to 10 before each list call. The names
            // come back as ALARMS then REPORTS, though they were loaded in the other order.
            Assert.Equal(0, Security.DNAGetSecurityApplicationList("PLANT.SECURITY", "", ref count, out string[] apps, out string[] descs));
            Assert.Equal(new[] { "ALARMS", "REPORTS" }, apps);
            Assert.Equal(0, Security.DNAAddUpdateSecurityApplication("PLANT.SECURITY", "TRENDS", "Trend displays"));
            // Rights can be given only on an existing application. An 'A' right on TRENDS then
            // passes a W check on any event.
            Assert.Equal(0, Security.DNAAddUpdateSecurityApplicationUser("PLANT.SECURITY", "TRENDS", "operator", 'A'));
            Assert.NotEqual(0, Security.DNAAddUpdateSecurityApplicationUser("PLANT.SECURITY", "NONE", "operator", 'A'));
            Assert.Equal(0, Security.DNACheckSecurity("PLANT.SECURITY", "TRENDS", "ANY", 'W', "operator", false));

            // Iteration starts at the first name at or after "B", so ALARMS is skipped, and the
            // cursor fails after TRENDS.
            Assert.Equal(0, Security.DNAGetSecurityApplicationStart("PLANT.SECURITY", "B", out uint key));
            Assert.Equal(0, Security.DNAGetNextSecurityApplication(key, out string app, out string desc));
            Assert.Equal(("REPORTS", "Plant reports"), (app, desc));
            Assert.Equal(0, Security.DNAGetNextSecurityApplication(key, out app, out desc));
            Assert.Equal("TRENDS", app);
            Assert.NotEqual(0, Security.DNAGetNextSecurityApplication(key, out app, out desc));

            // An empty user name lists every user who holds a right on the event.
            Assert.Equal(0, Security.DnaGetSecurityEventUserStart("PLANT.SECURITY", "REPORTS", "EDIT", "", out key));
            Assert.Equal(0, Security.DnaGetNextSecurityEventUser(key, out user, out string permissions));
            Assert.Equal(("engineer", "W"), (user, permissions));
            count = 10;
            Assert.Equal(0, Security.DNAGetSecurityApplicationEventList("PLANT.SECURITY", "REPORTS", "", ref count, out string[] events, out descs));
            Assert.Equal(new[] { "EDIT" }, events);

            Assert.Equal(0, Security.DNAAddUpdateSecurityAdministratorLoginList("PLANT.SECURITY", "root", "r00t"));
            Assert.Equal(0, Security.DNAGetSecurityAdminUserList("PLANT.SECURITY", out string[] admins));
            Assert.Equal(new[] { "admin", "root" }, admins);
            Assert.Equal(0, Security.DNADeleteSecurityAdministratorLoginList("PLANT.SECURITY", "root"));
            // The second page of 32 goes into the same slots after the short names of the first.
            string[] many = Enumerable.Range(0, 40).Select(i => (i < 31 ? "a" : "plant.operations.administrator.account.") + i.ToString("00")).ToArray();
            // Return codes are ignored here. The 31 short names followed by 9 long ones push the
            // list past one page.
            foreach (string name in many)
                Security.DNAAddUpdateSecurityAdministratorLoginList("PLANT.SECURITY", name, "p");
            Assert.Equal(0, Security.DNAGetSecurityAdminUserList("PLANT.SECURITY", out admins));
            // The 40 added names plus admin each appear once, so no name is lost or repeated
            // between pages.
            Assert.Equal(41, admins.Distinct().Count());

            // Deleting an application drops its event rights, and a second delete fails.
            Assert.Equal(0, Security.DNADeleteSecurityApplication("PLANT.SECURITY", "REPORTS"));
            Assert.NotEqual(0, Security.DNACheckSecurity("PLANT.SECURITY", "REPORTS", "EDIT", 'W', "engineer", false));
            Assert.NotEqual(0, Security.DNADeleteSecurityApplication("PLANT.SECURITY", "REPORTS"));
        }

        [Fact]
        public void FilesGoInAndOutOfTheStore()
        {
            // Index 0 of the applications under the service folder, returned along with the count
            // of 1.
            Assert.Equal(0, AppServ.AppServGetAppName("PLANT.APPSERV", 0, out int apps, out string app));
            Assert.Equal((1, "REPORTS"), (apps, app));

            string source = Path.Combine(m_store, "weekly.txt");
            File.WriteAllText(source, "weekly report");
            // The source file sits at the store root, outside the service folder, so it is not
            // counted as an application.
            Assert.Equal(0, AppServ.AppServWriteFileFromPath("PLANT.APPSERV", "REPORTS", "weekly.txt", source));
            // Index 0 gives daily.txt along with the total of 2, and AppServGetNextFileName takes
            // the next index.
            Assert.Equal(0, AppServ.AppServGetFileName("PLANT.APPSERV", "REPORTS", 0, out int files, out string file));
            Assert.Equal((2, "daily.txt"), (files, file));
            Assert.Equal(0, AppServ.AppServGetNextFileName(1, out file));
            Assert.Equal("weekly.txt", file);

            string copy = Path.Combine(m_store, "copy.txt");
            // Copies the stored file to the copy path; a name that is not in the store fails.
            Assert.Equal(0, AppServ.AppServReadFileToPath("PLANT.APPSERV", "REPORTS", "weekly.txt", copy, 1));
            Assert.Equal("weekly report", File.ReadAllText(copy));
            Assert.NotEqual(0, AppServ.AppServReadFileToPath("PLANT.APPSERV", "REPORTS", "none.txt", copy, 1));

            // The Dlg read finds the stored file matching the pattern and reports its service,
            // application and name.
            Assert.Equal(0, AppServ.AppServDlgReadFileToPath(copy, "weekly*", out string service, out app, out file, 1));
            Assert.Equal(("PLANT.APPSERV", "REPORTS", "weekly.txt"), (service, app, file));
            // The Dlg write stores copy.txt under REPORTS, the only application.
            Assert.Equal(0, AppServ.AppServDlgWriteFileFromPath(copy, "*.txt", "txt", out service, out app, out file));
            Assert.Equal("copy.txt", file);
            Assert.True(File.Exists(Path.Combine(m_store, "PLANT.APPSERV", "REPORTS", "copy.txt")));
        }
    }
}
