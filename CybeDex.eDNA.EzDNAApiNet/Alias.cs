/*
 * Exposes native alias-management functions from ednaxmlremote.dll and ezdnaapi.dll as static
 * P/Invoke methods, with managed wrappers wherever the native side fills caller-supplied character
 * buffers. Each wrapper allocates StringBuilder buffers, passes Capacity + 1 as their length,
 * converts the filled text to trimmed strings, and returns the native status code unchanged.
 * GetAlias and GetAliasHistory hand back an int Key through an out parameter, and separate Size,
 * Rec and RemoveKey imports each take a Key. Zero is the only status the wrappers treat as success
 * when deciding whether to keep string results.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    using System;
    using System.Text;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds no fields; every member is static and either is an extern import or calls one, so
    /// nothing is shared between calls on the managed side.
    /// </summary>
    public static class Alias
    {
        /// <summary>
        /// The int return is the native status, while the identifier of the added alias comes back
        /// separately through AliasID.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint = "AddAliasVB")]
        public static extern int AddAlias(string HTTPServerURL, string Server, int Type, string Alias, string Orig, int Status, string Notes, out int AliasID);

        [DllImport("ednaxmlremote.dll", EntryPoint = "DeleteAliasVB")]
        public static extern int DeleteAlias(string HTTPServerURL, string Server, int Type, string Alias, int AliasID);

        [DllImport("ednaxmlremote.dll", EntryPoint = "UpdateAliasVB")]
        public static extern int UpdateAlias(string HTTPServerURL, string Server, int Type, string Alias, int AliasID, string Orig, int Status, string Notes);

        [DllImport("ezdnaapi.dll")]
        public static extern int EzAliasResolveServerUrl();

        /// <summary>
        /// The private import takes its length as UInt16, so the public wrapper of the same name
        /// casts; its 1025 fits, but a capacity above 65534 would not.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        static extern int EzAliasGetServerUrl(StringBuilder ServerURL, UInt16 nServerURL);

        public static int EzAliasGetServerUrl(out string AliasServerURL)
        {
            // A capacity of 1024 gives a length argument of 1025.
            StringBuilder sb = new StringBuilder(1024);
            int Result = EzAliasGetServerUrl(sb, (UInt16)(sb.Capacity + 1));
            // TrimEnd('\0') drops trailing null characters before Trim strips surrounding
            // whitespace; on any nonzero Result the URL is returned as an empty string rather than
            // partial buffer text.
            AliasServerURL = Result == 0 ? sb.ToString().TrimEnd('\0').Trim() : "";
            return Result;
        }

        [DllImport("ednaxmlremote.dll", EntryPoint = "GetLastAliasErrorVB")]
        static extern int GetLastAliasError(StringBuilder sbError, int ErrorSize);

        /// <summary>
        /// Unlike the other wrappers, Error is taken from the buffer whatever Result is, so a
        /// nonzero status still yields the buffer's trimmed text, which may be empty.
        /// </summary>
        public static int GetLastAliasError(out string Error)
        {
            StringBuilder sb = new StringBuilder(1024);
            int Result = GetLastAliasError(sb, sb.Capacity + 1);
            Error = sb.ToString().TrimEnd('\0').Trim();
            return Result;
        }

        /// <summary>
        /// AliasID and Alias are both passed in; the lookup's Key is returned through the out
        /// parameter.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasVB")]
        public static extern int GetAlias(string HTTPServerURL, string Server, int Type, string Alias, int AliasID, out int Key);

        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasVBRemoveKey")]
        public static extern int GetAliasRemoveKey(int Key);

        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasVBSize")]
        public static extern int GetAliasSize(int Key);

        /// <summary>
        /// The private import fills three caller buffers and five ints; the public overload below
        /// hides the buffer and size arguments.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasVBRec")]
        static extern int GetAliasRec(int Key, int Record, StringBuilder Server, int ServerSize, out int Type, StringBuilder Alias, int AliasSize, out int AliasID, StringBuilder Orig, int OrigSize, out int Status, out int RetVal);

        /// <summary>
        /// Reads one record, chosen by Record under Key, into three 300-character buffers, passing
        /// a length of 301 for each; the int outs come straight from native, while the string outs
        /// are set to empty when Result is nonzero.
        /// </summary>
        public static int GetAliasRec(int Key, int Record, out string Server, out int Type, out string Alias, out int AliasID, out string Orig, out int Status, out int RetVal)
        {
            StringBuilder sbServer = new StringBuilder(300);
            StringBuilder sbAlias = new StringBuilder(300);
            StringBuilder sbOrig = new StringBuilder(300);
            int Result = GetAliasRec(Key, Record, sbServer, sbServer.Capacity + 1, out Type, sbAlias, sbAlias.Capacity + 1, out AliasID, sbOrig, sbOrig.Capacity + 1, out Status, out RetVal);
            if (Result == 0)
            {
                Server = sbServer.ToString().TrimEnd('\0').Trim();
                Alias = sbAlias.ToString().TrimEnd('\0').Trim();
                Orig = sbOrig.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Server = "";
                Alias = "";
                Orig = "";
            }
            return Result;
        }

        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasHistoryVB")]
        public static extern int GetAliasHistory(string HTTPServerURL, string Server, int Type, string Orig, out int Key);

        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasHistoryVBRemoveKey")]
        public static extern int GetAliasHistoryRemoveKey(int Key);

        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasHistoryVBSize")]
        public static extern int GetAliasHistorySize(int Key);

        [DllImport("ednaxmlremote.dll", EntryPoint = "GetAliasHistoryVBRec")]
        static extern int GetAliasHistoryRec(int Key, int Record, StringBuilder Server, int ServerSize, out int Type, StringBuilder Alias, int AliasSize, out int AliasID, StringBuilder Orig, int OrigSize, out int Status, StringBuilder Notes, int NotesSize, StringBuilder UpdateTime, int UpdateTimeSize, out int UpdateUTCTime, StringBuilder UpdatedBy, int UpdatedBySize);

        /// <summary>
        /// Same scheme as GetAliasRec widened to six 300-capacity buffers; UpdateUTCTime is an int
        /// written directly by native next to the UpdateTime text, and all six strings become empty
        /// on a nonzero Result.
        /// </summary>
        public static int GetAliasHistoryRec(int Key, int Record, out string Server, out int Type, out string Alias, out int AliasID, out string Orig, out int Status, out string Notes, out string UpdateTime, out int UpdateUTCTime, out string UpdatedBy)
        {
            StringBuilder sbServer = new StringBuilder(300);
            StringBuilder sbAlias = new StringBuilder(300);
            StringBuilder sbOrig = new StringBuilder(300);
            StringBuilder sbNotes = new StringBuilder(300);
            StringBuilder sbUpdateTime = new StringBuilder(300);
            StringBuilder sbUpdatedBy = new StringBuilder(300);
            int Result = GetAliasHistoryRec(Key, Record, sbServer, sbServer.Capacity + 1, out Type, sbAlias, sbAlias.Capacity + 1, out AliasID, sbOrig, sbOrig.Capacity + 1, out Status, sbNotes, sbNotes.Capacity + 1, sbUpdateTime, sbUpdateTime.Capacity + 1, out UpdateUTCTime, sbUpdatedBy, sbUpdatedBy.Capacity + 1);
            if (Result == 0)
            {
                Server = sbServer.ToString().TrimEnd('\0').Trim();
                Alias = sbAlias.ToString().TrimEnd('\0').Trim();
                Orig = sbOrig.ToString().TrimEnd('\0').Trim();
                Notes = sbNotes.ToString().TrimEnd('\0').Trim();
                UpdateTime = sbUpdateTime.ToString().TrimEnd('\0').Trim();
                UpdatedBy = sbUpdatedBy.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Server = "";
                Alias = "";
                Orig = "";
                Notes = "";
                UpdateTime = "";
                UpdatedBy = "";
            }
            return Result;
        }

        [DllImport("ezdnaapi.dll")]
        public static extern int EzAliasSetServerUrl(string AliasServerURL);

        [DllImport("ezdnaapi.dll")]
        static extern int EzAliasSetServerUrlIpPort(string IP_Address, UInt16 Port);

        /// <summary>
        /// Validates the port text before converting it to the UInt16 the native function needs,
        /// returning -1 without calling native on bad input; a null Port throws
        /// NullReferenceException in the loop.
        /// </summary>
        public static int EzAliasSetServerUrlIpPort(string IP_Address, string Port)
        {
            // Rejecting any non-digit blocks forms TryParse would accept, such as " 80" or "+80",
            // so only plain digit strings reach parsing.
            foreach (char c in Port)
                if (!Char.IsDigit(c))
                    return -1;

            UInt16 PortNumber;
            // Catches what the digit loop lets through: an empty string, or a value too large for
            // UInt16 such as "70000"; "8080" parses to 8080 and is forwarded.
            if (!UInt16.TryParse(Port, out PortNumber))
                return -1;

            return EzAliasSetServerUrlIpPort(IP_Address, PortNumber);
        }

        [DllImport("ezdnaapi.dll")]
        public static extern int EzAliasLoadServer();

        [DllImport("ezdnaapi.dll")]
        public static extern int EzAliasUnloadServer();
    }
}
