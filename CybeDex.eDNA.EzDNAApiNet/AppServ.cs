/*
 * Wraps native application-server file functions from ezdnaapi.dll, turning buffer-filling imports
 * into methods with out string results. Each wrapper sizes its StringBuilder buffers, passes
 * Capacity + 1 as the length, trims trailing nulls and whitespace, and returns the native status;
 * a nonzero status empties the string outs. The name lookups take an Index and, in two cases,
 * report a total count through an out int.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    using System.Text;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds no state; each public method either imports directly or forwards to a private import
    /// with the same name.
    /// </summary>
    public static class AppServ
    {
        [DllImport("ezdnaapi.dll")]
        public static extern int AppServReadFileToPath(string Service, string App, string FileName, string ResultPath, int Silent);

        [DllImport("ezdnaapi.dll")]
        static extern int AppServDlgReadFileToPath(string FileResultPath, string Filter, StringBuilder Service, int LenService, StringBuilder App, int LenApp, StringBuilder File, int LenFile, int Silent);

        /// <summary>
        /// Buffers hold 20 characters for Service and 50 each for App and File, so lengths 21, 51
        /// and 51 are passed; Silent is forwarded unchanged.
        /// </summary>
        public static int AppServDlgReadFileToPath(string FileResultPath, string Filter, out string Service, out string App, out string File, int Silent)
        {
            StringBuilder sbService = new StringBuilder(20);
            StringBuilder sbApp = new StringBuilder(50);
            StringBuilder sbFile = new StringBuilder(50);
            int Result = AppServDlgReadFileToPath(FileResultPath, Filter, sbService, sbService.Capacity + 1, sbApp, sbApp.Capacity + 1, sbFile, sbFile.Capacity + 1, Silent);
            if (Result == 0)
            {
                Service = sbService.ToString().TrimEnd('\0').Trim();
                App = sbApp.ToString().TrimEnd('\0').Trim();
                File = sbFile.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Service = "";
                App = "";
                File = "";
            }
            return Result;
        }

        [DllImport("ezdnaapi.dll")]
        public static extern int AppServWriteFileFromPath(string Service, string App, string FileName, string SourcePath);

        [DllImport("ezdnaapi.dll")]
        static extern int AppServDlgWriteFileFromPath(string FileSourcePath, string Filter, string DefaultType, StringBuilder Service, int nService, StringBuilder App, int nApp, StringBuilder File, int nFile);

        /// <summary>
        /// Uses the same 20/50/50 buffer sizes as the read variant, but takes DefaultType and no
        /// Silent argument.
        /// </summary>
        public static int AppServDlgWriteFileFromPath(string FileSourcePath, string Filter, string DefaultType, out string Service, out string App, out string File)
        {
            StringBuilder sbService = new StringBuilder(20);
            StringBuilder sbApp = new StringBuilder(50);
            StringBuilder sbFile = new StringBuilder(50);
            int Result = AppServDlgWriteFileFromPath(FileSourcePath, Filter, DefaultType, sbService, sbService.Capacity + 1, sbApp, sbApp.Capacity + 1, sbFile, sbFile.Capacity + 1);
            if (Result == 0)
            {
                Service = sbService.ToString().TrimEnd('\0').Trim();
                App = sbApp.ToString().TrimEnd('\0').Trim();
                File = sbFile.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Service = "";
                App = "";
                File = "";
            }
            return Result;
        }

        [DllImport("ezdnaapi.dll")]
        static extern int AppServGetFileName(string Service, string Application, int Index, out int TotalFiles, StringBuilder FileName, int FileNameLen);

        /// <summary>
        /// TotalFiles is written by native regardless of Result, while FileName is kept only when
        /// Result is zero; the 128-character buffer passes a length of 129.
        /// </summary>
        public static int AppServGetFileName(string Service, string Application, int Index, out int TotalFiles, out string FileName)
        {
            StringBuilder sb = new StringBuilder(128);
            int Result = AppServGetFileName(Service, Application, Index, out TotalFiles, sb, sb.Capacity + 1);
            FileName = Result == 0 ? sb.ToString().TrimEnd('\0').Trim() : "";
            return Result;
        }

        [DllImport("ezdnaapi.dll")]
        static extern int AppServGetNextFileName(int Index, StringBuilder FileName, int FileNameLen);

        /// <summary>
        /// Takes only an Index, with no Service or Application, and shares the 128-character buffer
        /// and the empty-on-failure rule.
        /// </summary>
        public static int AppServGetNextFileName(int Index, out string FileName)
        {
            StringBuilder sb = new StringBuilder(128);
            int Result = AppServGetNextFileName(Index, sb, sb.Capacity + 1);
            FileName = Result == 0 ? sb.ToString().TrimEnd('\0').Trim() : "";
            return Result; ;
        }

        [DllImport("ezdnaapi.dll")]
        static extern int AppServGetAppName(string Service, int Index, out int TotalApps, StringBuilder App, int AppLen);

        /// <summary>
        /// Mirrors AppServGetFileName for application names: TotalApps comes straight from native
        /// and AppName is empty on a nonzero Result.
        /// </summary>
        public static int AppServGetAppName(string Service, int Index, out int TotalApps, out string AppName)
        {
            StringBuilder sb = new StringBuilder(128);
            int Result = AppServGetAppName(Service, Index, out TotalApps, sb, sb.Capacity + 1);
            AppName = Result == 0 ? sb.ToString().TrimEnd('\0').Trim() : "";
            return Result;
        }
    }
}
