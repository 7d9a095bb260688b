// Stand-in for GSF.Identity.UserInfo: answers from this machine's local account database
// (/etc/passwd and /etc/shadow) instead of a directory service.
using System;
using System.IO;
using System.Linq;

namespace GSF.Identity
{
    public class UserInfo
    {
        private readonly string m_userName;

        public UserInfo(string loginID)
        {
            // The domain before the last backslash is ignored; GSF's UserInfo uses it to choose
            // the directory to ask.
            m_userName = loginID.Split('\\').Last();
        }

        public int UserAccountControl { get; private set; } = -1;

        public void Initialize()
        {
            if (!ReadFields("/etc/passwd").Any())
            {
                UserAccountControl = -1;
                return;
            }

            int flags = 0x0200;
            string[] shadow = ReadFields("/etc/shadow");

            if (shadow.Length > 7)
            {
                long today = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalDays;

                if (shadow[1].StartsWith("!") || (long.TryParse(shadow[7], out long expires) && expires <= today))
                    flags |= 0x0002;

                if (shadow[4].Length == 0)
                    flags |= 0x10000;

                if (shadow[1].Length == 0)
                    flags |= 0x0020;
            }

            UserAccountControl = flags;
        }

        private string[] ReadFields(string path)
        {
            try
            {
                return File.ReadLines(path).Select(line => line.Split(':')).FirstOrDefault(fields => fields[0] == m_userName) ?? new string[0];
            }
            catch (IOException)
            {
                return new string[0];
            }
            catch (UnauthorizedAccessException)
            {
                return new string[0];
            }
        }
    }
}
