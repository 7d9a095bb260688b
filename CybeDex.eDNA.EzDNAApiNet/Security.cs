/*
 * Wraps the native ezdnaapi.dll security API, which reads and edits applications, events, their
 * users and access levels, and administrator logins for a named service. The Start imports hand
 * back a uint key through an out parameter, and the public Next wrappers take such a key, fill
 * fixed-width buffers and return one record per call. The List wrappers instead fill caller-sized
 * string arrays in a single native call. Every wrapper returns the native int code as is; outputs
 * are trimmed of NUL and space padding only when that code is 0, and otherwise come back empty or
 * null. DNAGetSecurityAdminUserList pages through the by-index import in blocks of 32 to build one
 * sorted list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Stateless: every member is static and nothing is cached here, so each wrapper depends only
    /// on its arguments and the native library's own state.
    /// </summary>
    public static class Security
    {
        #region Import

        // Util
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetSecurityEventUserStart(string ServiceName, string Application, string Event, string StartingUser, out uint Key);
        /// <summary>
        /// Private import overloaded by the public wrapper of the same name below, which differs
        /// only in taking out strings instead of StringBuilder buffers; callers reach the native
        /// call through that wrapper.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityEventUser") ]
        static extern int DnaGetNextSecurityEventUser(uint Key, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder User, ushort LenUser, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder Perm, ushort LenPerm);
        /// <summary>
        /// The two string arrays are marshaled in and out as arrays of ANSI strings, so the wrapper
        /// must size and pre-fill each slot before the call; the two ushort arguments carry the
        /// per-slot widths.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetSecurityAppicationList")]
        static extern int DNAGetSecurityApplicationList(string Service, string StartingApplication, out UInt16 AppCount, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] AppID, ushort LenAppId, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] AppDesc, ushort LenAppDesc);
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetSecurityAppicationUserList")]
        static extern int DNAGetSecurityApplicationUserList(string Service, string Application, string StartingUser, out UInt16 AppCount, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] UserID, ushort LenUser, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] AuthLevel, ushort LenAuthLevel);
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetSecurityAppicationEventList")]
        static extern int DNAGetSecurityApplicationEventList(string Service, string Application, string StartingEvent, out UInt16 EventCount, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] arrEventID, UInt16 LenEventID, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] arrEventDesc, UInt16 LenEventDesc);
        [DllImport("ezdnaapi.dll")]
        static extern int DNAGetSecurityEventUserList(string Service, string Application, string Event, string StartingUser, out UInt16 UserCount, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] arrUserID, UInt16 LenUserID, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] arrAuthLevel, UInt16 LenAuthLevel);
        /// <summary>
        /// Private like the other list imports; the public overload that takes ref count and out
        /// arrays below is the entry point callers use.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        static extern int DNAGetSecurityAdministratorLoginList(string Service, string StartingUser, out UInt16 UserCount, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] arrUserID, UInt16 LenUserID, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] arrPassword, UInt16 LenPassword);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityAdministratorLoginListStart")]
        public static extern int DNAGetSecurityAdministratorLoginListStart(string Service, string StartingUser, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityAdministratorLoginList")]
        static extern int DNAGetNextSecurityAdministratorLoginList(uint Key, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder User, ushort LenUser, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder Password, ushort LenPassword);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityApplicationStart")]
        public static extern int DNAGetSecurityApplicationStart(string Service, string StartingApplication, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityApplication")]
        static extern int DNAGetNextSecurityApplication(uint Key, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder Application, ushort LenApplication, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder ApplicationDescription, ushort LenAppDescription);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityApplicationUserStart")]
        public static extern int DNAGetSecurityApplicationUserStart(string Service, string Application, string StartingUserID, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityApplicationUser")]
        static extern int DNAGetNextSecurityApplicationUser(uint Key, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder UserID, ushort LenUserID, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder AppAuthLevel, ushort LenAuthLevel);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityEventStart")]
        public static extern int DNAGetSecurityEventStart(string Service, string Application, string StartingEvent, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityEvent")]
        static extern int DNAGetNextSecurityEvent(uint Key, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder Event, ushort LenUserID, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder EventDescription, ushort LenAuthLevel);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityApplication")]
        public static extern int DNAAddUpdateSecurityApplication(string Service, string Application, string ApplicationDescription);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityApplicationUser")]
        public static extern int DNAAddUpdateSecurityApplicationUser(string Service, string Application, string UserID, char Access);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityEvent")]
        public static extern int DNAAddUpdateSecurityEvent(string Service, string Application, string Event, string EventDescription);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityEventUser")]
        public static extern int DNAAddUpdateSecurityEventUser(string Service, string Application, string Event, string UserID, char Access);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityApplicationUser")]
        public static extern int DNADeleteSecurityApplicationUser(string Service, string Application, string UserID);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityEventUser")]
        public static extern int DNADeleteSecurityEventUser(string Service, string Application, string Event, string UserID);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityEvent")]
        public static extern int DNADeleteSecurityEvent(string Service, string Application, string Event);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityApplication")]
        public static extern int DNADeleteSecurityApplication(string Service, string Application);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityAdministratorLoginList")]
        public static extern int DNAAddUpdateSecurityAdministratorLoginList(string Service, string UserID, string Password);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityAdministratorLoginList")]
        public static extern int DNADeleteSecurityAdministratorLoginList(string Service, string UserID);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaChangeSecurityUserId")]
        public static extern int DNAChangeSecurityUserID(string Service, string UserID, string Password);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaChangeSecurityUserIdDlg")]
        public static extern int DNAChangeSecurityUserIDDlg(string Service);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaFreeSecurityCache")]
        public static extern void DNAFreeSecurityCache();
        /// <summary>
        /// Fills up to Count slots of at most LenUserID characters, starting from StartingUserID,
        /// and reports through Count how many it wrote.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityAdminUserListByIndex")]
        static extern int DNAGetSecurityAdminUserListByIndex(string ServiceName, string StartingUserID, out UInt16 Count, [In][Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] UserID, UInt16 LenUserID);
        /// <summary>
        /// The native side takes FlashMessage as a 32-bit int; the public overload at the end
        /// converts a bool into it.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaCheckSecurity")]
        static extern int DNACheckSecurity(string Service, string Application, string Event, UInt16 Access, string User, Int32 FlashMessage);
        #endregion

        #region Public
        /// <summary>
        /// Reads one user and permission pair for the given key into local buffers, then converts
        /// them to trimmed strings.
        /// </summary>
        public static int DnaGetNextSecurityEventUser(uint Key, out string User, out string Permissions)
        {
            // Capacity 65 for the user and 2 for the permission; the length passed to the native
            // call is each capacity plus one, so 66 and 3.
            System.Text.StringBuilder userstr = new System.Text.StringBuilder(65);
            System.Text.StringBuilder permstr = new System.Text.StringBuilder(2);
            int ret = DnaGetNextSecurityEventUser(Key, userstr, (ushort)(userstr.Capacity + 1), permstr, (ushort)(permstr.Capacity + 1));
            // Outputs are read from the buffers only on a 0 return; any other code leaves their
            // contents unused.
            if (ret == 0)
            {
                // TrimEnd('\0') strips the trailing NUL padding left in the buffer. Trim then
                // removes any space padding.
                User = userstr.ToString().TrimEnd('\0').Trim();
                Permissions = permstr.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // Out parameters must be assigned on every path, so a failed read yields empty
                // strings rather than null.
                User = "";
                Permissions = "";
            }
            return ret;
        }
        /// <summary>
        /// AppCount works both ways: on entry it is the number of slots to offer, and on return it
        /// holds the count the native call reports.
        /// </summary>
        public static int DNAGetSecurityApplicationList(string Service, string StartingApplication, ref UInt16 AppCount, out string[] AppID, out string[] AppDesc)
        {
            // Both arrays are sized from the caller's AppCount before the native call overwrites
            // that value through its out parameter.
            string[] ApplicationID = new string[AppCount];
            string[] ApplicationDescription = new string[AppCount];
            int retValue;
            for (int i = 0; i < AppCount; i++)
            {
                // Each slot is filled with NULs to the width passed alongside (9 for IDs, 25 for
                // descriptions), so the marshaled ANSI buffer for that slot has room for that many
                // characters.
                ApplicationID[i] = new string((char)0, 9);
                ApplicationDescription[i] = new string((char)0, 25);
            }
            // The widths 9 and 25 passed here must match the fill widths above; changing one
            // without the other changes what the native call may write into a slot.
            retValue = DNAGetSecurityApplicationList(Service, StartingApplication, out AppCount, ApplicationID, 9, ApplicationDescription, 25);
            if (retValue == 0)
            {
                // Only the first AppCount slots, as reported by the native call, are copied out.
                // If it reports 3 of 10 offered, the result arrays have length 3.
                AppID = new string[AppCount];
                AppDesc = new string[AppCount];
                for (int i = 0; i < AppCount; i++)
                {
                    AppID[i] = ApplicationID[i].ToString().TrimEnd('\0').Trim();
                    AppDesc[i] = ApplicationDescription[i].ToString().TrimEnd('\0').Trim();
                }
            }
            else
            {
                // On a nonzero code both arrays are null, while AppCount still holds whatever the
                // native call wrote.
                AppID = null;
                AppDesc = null;
            }

            return retValue;
        }
        /// <summary>
        /// Same pattern as the application list, with 65-character user IDs and 2-character
        /// authorization levels per slot.
        /// </summary>
        public static int DNAGetSecurityApplicationUserList(string Service, string Application, string StartingUser, ref UInt16 UserCount, out string[] UserID, out string[] AuthLevel)
        {
            string[] UserId = new string[UserCount];
            string[] AuthorizationLevel = new string[UserCount];
            int retValue;
            for (int i = 0; i < UserCount; i++)
            {
                // Widths 65 and 2 here must match the values passed to the native call below.
                UserId[i] = new string((char)0, 65);
                AuthorizationLevel[i] = new string((char)0, 2);
            }
            // UserCount is replaced by the native count, which then bounds the copy loop.
            retValue = DNAGetSecurityApplicationUserList(Service, Application, StartingUser, out UserCount, UserId, 65, AuthorizationLevel, 2);
            if (retValue == 0)
            {
                UserID = new string[UserCount];
                AuthLevel = new string[UserCount];
                for (int i = 0; i < UserCount; i++)
                {
                    UserID[i] = UserId[i].ToString().TrimEnd('\0').Trim();
                    AuthLevel[i] = AuthorizationLevel[i].ToString().TrimEnd('\0').Trim();
                }
            }
            else
            {
                UserID = null;
                AuthLevel = null;
            }
            return retValue;
        }
        /// <summary>
        /// Same pattern as the application list, with 9-character event IDs and 25-character
        /// descriptions per slot.
        /// </summary>
        public static int DNAGetSecurityApplicationEventList(string Service, string Application, string StartingEvent, ref UInt16 EventCount, out string[] EventID, out string[] EventDesc)
        {
            string[] EventId = new string[EventCount];
            string[] EventDescription = new string[EventCount];
            int retValue;
            for (int i = 0; i < EventCount; i++)
            {
                EventId[i] = new string((char)0, 9);
                EventDescription[i] = new string((char)0, 25);
            }
            retValue = DNAGetSecurityApplicationEventList(Service, Application, StartingEvent, out EventCount, EventId, 9, EventDescription, 25);
            if (retValue == 0)
            {
                EventID = new string[EventCount];
                EventDesc = new string[EventCount];
                for (int i = 0; i < EventCount; i++)
                {
                    EventID[i] = EventId[i].ToString().TrimEnd('\0').Trim();
                    EventDesc[i] = EventDescription[i].ToString().TrimEnd('\0').Trim();
                }
            }
            else
            {
                EventID = null;
                EventDesc = null;
            }

            return retValue;
        }
        /// <summary>
        /// Lists users of one event under an application, with 65-character user IDs and
        /// 2-character authorization levels per slot.
        /// </summary>
        public static int DNAGetSecurityEventUserList(string Service, string Application, string Event, string StartingUserID, ref UInt16 UserCount, out string[] UserID, out string[] AuthLevel)
        {
            string[] UserId = new string[UserCount];
            string[] AuthorizationLevel = new string[UserCount];
            int retValue;
            for (int i = 0; i < UserCount; i++)
            {
                UserId[i] = new string((char)0, 65);
                AuthorizationLevel[i] = new string((char)0, 2);
            }
            retValue = DNAGetSecurityEventUserList(Service, Application, Event, StartingUserID, out UserCount, UserId, 65, AuthorizationLevel, 2);
            if (retValue == 0)
            {
                UserID = new string[UserCount];
                AuthLevel = new string[UserCount];
                for (int i = 0; i < UserCount; i++)
                {
                    UserID[i] = UserId[i].ToString().TrimEnd('\0').Trim();
                    AuthLevel[i] = AuthorizationLevel[i].ToString().TrimEnd('\0').Trim();
                }
            }
            else
            {
                UserID = null;
                AuthLevel = null;
            }

            return retValue;
        }
        /// <summary>
        /// Lists administrator logins with 65-character user IDs and 26-character passwords per
        /// slot, using the same in and out count rule as the other list wrappers.
        /// </summary>
        public static int DNAGetSecurityAdministratorLoginList(string Service, string StartingUserID, ref UInt16 UserCount, out string[] UserID, out string[] Password)
        {
            string[] UserId = new string[UserCount];
            string[] UserPassword = new string[UserCount];
            int retValue;
            for (int i = 0; i < UserCount; i++)
            {
                UserId[i] = new string((char)0, 65);
                // The password width 26 must match the value passed to the native call below.
                UserPassword[i] = new string((char)0, 26);
            }
            retValue = DNAGetSecurityAdministratorLoginList(Service, StartingUserID, out UserCount, UserId, 65, UserPassword, 26);
            if (retValue == 0)
            {
                UserID = new string[UserCount];
                Password = new string[UserCount];
                for (int i = 0; i < UserCount; i++)
                {
                    UserID[i] = UserId[i].ToString().TrimEnd('\0').Trim();
                    Password[i] = UserPassword[i].ToString().TrimEnd('\0').Trim();
                }
            }
            else
            {
                UserID = null;
                Password = null;
            }
            return retValue;
        }
        /// <summary>
        /// Reads one administrator login per call; the buffers hold 65 and 26 characters, and 66
        /// and 27 are passed as lengths.
        /// </summary>
        public static int DNAGetNextSecurityAdministratorLoginList(uint Key, out string User, out string Password)
        {
            System.Text.StringBuilder userstr = new StringBuilder(65);
            System.Text.StringBuilder passstr = new System.Text.StringBuilder(26);
            int ret = DNAGetNextSecurityAdministratorLoginList(Key, userstr, (ushort)(userstr.Capacity + 1), passstr, (ushort)(passstr.Capacity + 1));
            if (ret == 0)
            {
                User = userstr.ToString().TrimEnd('\0').Trim();
                Password = passstr.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                User = "";
                Password = "";
            }
            return ret;
        }
        /// <summary>
        /// Reads one application per call; the buffers hold 9 and 25 characters, and 10 and 26 are
        /// passed as lengths.
        /// </summary>
        public static int DNAGetNextSecurityApplication(uint Key, out string Application, out string ApplicationDescription)
        {
            System.Text.StringBuilder appStr = new StringBuilder(9);
            System.Text.StringBuilder desStr = new System.Text.StringBuilder(25);
            int ret = DNAGetNextSecurityApplication(Key, appStr, (ushort)(appStr.Capacity + 1), desStr, (ushort)(desStr.Capacity + 1));
            if (ret == 0)
            {
                Application = appStr.ToString().TrimEnd('\0').Trim();
                ApplicationDescription = desStr.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Application = "";
                ApplicationDescription = "";
            }
            return ret;
        }
        /// <summary>
        /// Reads one application user per call; the buffers hold 65 and 2 characters, and 66 and 3
        /// are passed as lengths.
        /// </summary>
        public static int DNAGetNextSecurityApplicationUser(uint Key, out string UserID, out string AuthorizationLevel)
        {
            System.Text.StringBuilder idstr = new StringBuilder(65);
            System.Text.StringBuilder levelstr = new System.Text.StringBuilder(2);
            int ret = DNAGetNextSecurityApplicationUser(Key, idstr, (ushort)(idstr.Capacity + 1), levelstr, (ushort)(levelstr.Capacity + 1));
            if (ret == 0)
            {
                UserID = idstr.ToString().TrimEnd('\0').Trim();
                AuthorizationLevel = levelstr.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                UserID = "";
                AuthorizationLevel = "";
            }
            return ret;
        }
        /// <summary>
        /// Reads one event per call; the buffers hold 9 and 25 characters, and 10 and 26 are passed
        /// as lengths.
        /// </summary>
        public static int DNAGetNextSecurityEvent(uint Key, out string Event, out string EventDescription)
        {
            System.Text.StringBuilder evenStr = new System.Text.StringBuilder(9);
            System.Text.StringBuilder desStr = new System.Text.StringBuilder(25);
            int ret = DNAGetNextSecurityEvent(Key, evenStr, (ushort)(evenStr.Capacity + 1), desStr, (ushort)(desStr.Capacity + 1));
            if (ret == 0)
            {
                Event = evenStr.ToString().TrimEnd('\0').Trim();
                EventDescription = desStr.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Event = "";
                EventDescription = "";
            }
            return ret;
        }
        /// <summary>
        /// Collects every administrator user ID by calling the by-index import repeatedly in pages
        /// of 32, each page starting from the last ID of the previous page.
        /// </summary>
        public static int DNAGetSecurityAdminUserList(string Service, out string[] UserID)
        {
            // The starting value is overwritten by the out parameter on each call; the page size
            // actually offered is the 32-slot array below.
            UInt16 Count = 32;
            string[] User = new string[32];
            // Key starts empty and afterwards holds the last user ID read, and it is passed as the
            // starting user of the next page.
            string Key = "";
            List<string> UserList = new List<string>();
            int ret;

            // Pre-fills the 32 slots to 65 NULs so each has room for a full user ID.
            for (int i = 0; i < 32; i++)
            {
                User[i] = new string((char)0, 65);
            }
            // The same 32 slots are reused for every page. The native call overwrites them, and
            // Count is reset from its out value on each call.
            while ((ret = DNAGetSecurityAdminUserListByIndex(Service, Key, out Count, User, 65)) == 0)
            {
                // Only the first Count slots of a page are read, as the native call reported.
                for (int i = 0; i < Count; ++i)
                {
                    string UserId = User[i].ToString().TrimEnd('\0').Trim();
                    // An ID equal to the one just read is not added again. If page one ends with B
                    // and page two starts with B, a 32-entry page followed by a 10-entry page
                    // yields 41 IDs.
                    if (Key != UserId)
                    {
                        UserList.Add(UserId);
                    }
                    // Key advances on every entry, so after the loop it holds the page's last ID
                    // for the next call.
                    Key = UserId;
                }
                // A page with fewer than 32 entries ends the loop; a full page of 32 causes
                // another call.
                if ((Int32)Count < 32)
                {
                    break;
                }
                // Each slot comes back cut to the text it got, so it is made 65 characters again
                // before the next page is written into it.
                for (int i = 0; i < 32; i++)
                {
                    User[i] = new string((char)0, 65);
                }
            }
            // Shrinks the list's capacity to its count before the copy below.
            UserList.TrimExcess();
            // Sorting uses the default string comparer, so the result order does not depend on the
            // order of the pages.
            if (ret == 0) { UserList.Sort(); }
            // Any nonzero code, including one from a later page, discards the IDs gathered so far
            // and returns null.
            if (ret == 0)
            {
                UserID = new string[UserList.Count];
                UserList.CopyTo(UserID);
            }
            else
            {
                UserID = null;
            }
            return ret;
        }
        /// <summary>
        /// Single-page form: the caller picks the slot count through Count, and the result keeps
        /// the native order with no removal of repeats and no sort.
        /// </summary>
        public static int DNAGetSecurityAdminUserListByIndex(string ServiceName, string StartingUserID, ref UInt16 Count, out string[] UserID)
        {
            string[] userId = new string[Count];
            int ret;
            for (int i = 0; i < Count; i++)
            {
                userId[i] = new string((char)0, 65);
            }

            // Count is replaced by the number of IDs the native call wrote, and only that many are
            // trimmed and returned.
            ret = DNAGetSecurityAdminUserListByIndex(ServiceName, StartingUserID, out Count, userId, 65);
            if (ret == 0)
            {
                UserID = new string[Count];
                for (int i = 0; i < Count; ++i)
                {
                    UserID[i] = userId[i].ToString().TrimEnd('\0').Trim();
                }
            }
            else
            {
                UserID = null;
            }
            return ret;
        }
        /// <summary>
        /// Public form that takes FlashMessage as a bool and forwards every other argument
        /// unchanged.
        /// </summary>
        public static int DNACheckSecurity(string Service, string Application, string Event, UInt16 Access, string User, bool FlashMessage)
        {
            // Convert.ToInt32 maps true to 1 and false to 0 for the native int parameter.
            return DNACheckSecurity(Service, Application, Event, Access, User, Convert.ToInt32(FlashMessage));
        }
        #endregion
    }
}
