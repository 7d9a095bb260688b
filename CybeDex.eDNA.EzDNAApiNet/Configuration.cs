/*
 * Wraps the native ezdnaapi.dll configuration and lookup functions for .NET callers. Private
 * extern declarations are paired with public methods that allocate fixed-size StringBuilder,
 * string or byte buffers, call the native function and turn the filled buffers into trimmed .NET
 * strings or arrays. Nearly every wrapper treats a native return of 0 as success; otherwise it
 * hands back empty strings or null while still returning the native code. Some lookups take two
 * steps that share state: DNAGetRTNum sizes a buffer before a bulk fetch that splitStringRecords
 * cuts into fixed-width records, and entry and next-entry calls, or find, size, record and
 * remove-key calls, share a key from the first call. CM_HEADER_GROUP and CM_2A_GROUP hold
 * fixed-width ASCII byte fields packed with Pack = 1 for the native record functions, and expose
 * them as string properties that round-trip through ISerializable.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Reflection;

using System.Collections;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Static and field-free, so each method depends only on its arguments and on what the native
    /// calls return. The nested record classes are the only objects that carry data from one call
    /// to the next, such as a header and group read by ReadCMRecordsEx and later handed to
    /// WriteCMRecordsEx.
    /// </summary>
    public static class Configuration
    {
        #region Attributes

        /// <summary>
        /// Pair of site and service name strings. The Obsolete attribute makes the compiler warn
        /// wherever it is referenced, and no method in this class takes or returns it.
        /// </summary>
        [Obsolete]
        public struct SITE_SERVICE
        {
            public String site;                          // IN
            public String service;                       // IN
        }

        #endregion 

        #region Methods

        /// <summary>
        /// Both buffer lengths are UInt16, so neither buffer can be described to the native side as
        /// longer than 65535 bytes. ActualLengthReceived is set by the native call. The caller must
        /// size ReceiveBuffer at least as large as ReceiveBufferLength, because the marshaler only
        /// passes the array and does not check that claim.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        public static extern Int32 DclCall(String Service,
                                            Byte[] SendBuffer, UInt16 SendBufferLength,
                                            Byte[] ReceiveBuffer, UInt16 ReceiveBufferLength,
                                            out UInt16 ActualLengthReceived);


        /// <summary>
        /// Takes only a buffer and no length, so the public overload of the same name decides how
        /// much room the native side gets. That overload is the only caller.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientSvcDirName")]
        private static extern Int32 DnaClientSvcDirName(StringBuilder Service);
        /// <summary>
        /// The C# name GetDbServError binds to the export GetDBServError through EntryPoint. It is
        /// reached only through GetConfigurationError, which supplies the buffer and its length.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "GetDBServError")]
        private static extern Int32 GetDbServError(Int32 nErrorCode, StringBuilder strErrorDescription, Int32 cbErrorDescription);
        /// <summary>
        /// The C# name DnaClientSvcConnect binds to the export DnaClientSvcDirConnect. Renaming the
        /// method leaves the binding unchanged, but editing EntryPoint changes which export is
        /// called.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientSvcDirConnect")]
        public static extern Int32 DnaClientSvcConnect(String Service);
        /// <summary>
        /// Both strings are marshaled as ANSI, the default when no CharSet is given, and are passed
        /// straight through.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientNativeDSConnect")]
        public static extern Int32 DnaClientNativeDSConnect(String Service, String Service_type);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientDisconnect")]
        public static extern Int32 DnaClientDisconnect(String Service);

        /// <summary>
        /// The RT list wrappers below call this first. Only CurrentRecord feeds their buffer sizes;
        /// MaxRecords is received and then discarded by them.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTNum")]
        public static extern Int32 DNAGetRTNum(String Service,
                                            out UInt32 MaxRecords,
                                            out UInt32 CurrentRecord
                                            );

        /// <summary>
        /// Each of the nine output buffers is paired with its own length. DnaGetRTRefs(String, out
        /// …) passes Capacity + 1 for every one.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetRTRefs")]
        private static extern Int32 DnaGetRTRefs(String Service, StringBuilder Security, Int32 LenSecurity,
                                                StringBuilder Alarm, Int32 LenAlarm,
                                                StringBuilder History, Int32 LenHistory,
                                                StringBuilder Config, Int32 LenConfig,
                                                StringBuilder ConfigTable, Int32 LenConfigTable,
                                                StringBuilder Admin, Int32 LenAdmin,
                                                StringBuilder SysLog, Int32 LenSysLog,
                                                StringBuilder Aux1, Int32 LenAux1,
                                                StringBuilder Aux2, Int32 LenAux2);
        /// <summary>
        /// Has no length arguments at all, unlike SplitPointNameEx below, so the wrapper's
        /// StringBuilder capacities are the only bound on what the native side writes.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "SplitPointName")]
        private static extern Int32 SplitPointName(String FullPointName, StringBuilder Site, StringBuilder Service, StringBuilder PointId);
        /// <summary>
        /// Same split as SplitPointName but with an Int32 length after each buffer. The wrapper
        /// passes Capacity + 1 in each of those slots.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "SplitPointNameEx")]
        private static extern Int32 SplitPointNameEx(String FullPointName, StringBuilder Site, Int32 SiteLen, StringBuilder Service, Int32 ServiceLen, StringBuilder PointId, Int32 PointIdLen);
        /// <summary>
        /// Takes a status word and returns an Int32 result from the native side with no wrapper
        /// around it.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "IsDigital")]
        public static extern Int32 IsDigital(UInt16 Status);
        /// <summary>
        /// The length is a UInt16, so the wrapper casts Capacity + 1 down to it. A capacity of 256
        /// gives 257, which fits.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ShortIdFromLongId")]
        private static extern Int32 ShortIdFromLongId(String Service, String LongId, StringBuilder PointName, UInt16 LenPointName);
        /// <summary>
        /// Same UInt16 length convention as ShortIdFromLongId. The wrapper sizes the LongId buffer
        /// at 256 characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "LongIdFromShortId")]
        private static extern Int32 LongIdFromShortId(String PointName, StringBuilder LongId, UInt16 LenLongId);
        [DllImport("ezdnaapi.dll", EntryPoint = "ShortIdFromLongIdCaseSensitive")]
        private static extern Int32 ShortIdFromLongIdCaseSensitive(String Service, String LongId, StringBuilder PointName, UInt16 LenPointName);
        /// <summary>
        /// The [In, Out] attributes make the marshaler copy the header and group fields into the
        /// call and back into the same managed objects afterwards, which is how the native side
        /// fills the caller's records.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ReadCMRecords")]
        public static extern Int32 ReadCMRecords(String Point, [In, Out, MarshalAs(UnmanagedType.LPStruct)]CM_HEADER_GROUP HEADER, [In, Out, MarshalAs(UnmanagedType.LPStruct)]CM_2A_GROUP GROUP, Int32 iForUpdate);
        /// <summary>
        /// Adds iFlashMessage to ReadCMRecords. The public overload further down always passes 0
        /// for both iForUpdate and iFlashMessage.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ReadCMRecordsEx")]
        public static extern Int32 ReadCMRecordsEx(String Point, [In, Out, MarshalAs(UnmanagedType.LPStruct)]CM_HEADER_GROUP HEADER, [In, Out, MarshalAs(UnmanagedType.LPStruct)]CM_2A_GROUP GROUP, Int32 iForUpdate, Int32 iFlashMessage);

        /// <summary>
        /// Ten output buffer and length pairs for reference fields 01 to 10, followed by
        /// iFlashMessage. The wrapper of the same name sizes each buffer at 256 characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ReadCMRecordsRefFields")]
        private static extern Int32 ReadCMRecordsRefFields(String Point,
                                                                 StringBuilder RefField01, UInt16 LenRefField01,
                                                                 StringBuilder RefField02, UInt16 LenRefField02,
                                                                 StringBuilder RefField03, UInt16 LenRefField03,
                                                                 StringBuilder RefField04, UInt16 LenRefField04,
                                                                 StringBuilder RefField05, UInt16 LenRefField05,
                                                                 StringBuilder RefField06, UInt16 LenRefField06,
                                                                 StringBuilder RefField07, UInt16 LenRefField07,
                                                                 StringBuilder RefField08, UInt16 LenRefField08,
                                                                 StringBuilder RefField09, UInt16 LenRefField09,
                                                                 StringBuilder RefField10, UInt16 LenRefField10,
                                                                 Int32 iFlashMessage);

        /// <summary>
        /// Without [Out], the marshaler copies HEADER and GROUP into the call only, so anything the
        /// native side changes in them is not copied back. WriteCMRecords reaches this with
        /// FlashMessage fixed at 0.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "WriteCMRecordsEx")]
        public static extern Int32 WriteCMRecordsEx(CM_HEADER_GROUP HEADER, CM_2A_GROUP GROUP, Int32 ReplaceExisting, Int32 TickleService, Int32 FlashMessage);
        /// <summary>
        /// By default a Boolean parameter is marshaled as a four-byte Win32 BOOL. Existing is
        /// written by the native call, while the three Boolean flags are inputs.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "WriteCMRedundantRecords")]
        public static extern Int32 WriteCMRedundantRecords(CM_HEADER_GROUP HEADER, CM_2A_GROUP GROUP, out bool Existing, Boolean ReplaceExisting, Boolean TickleService, Boolean FlashMessage);

        /// <summary>
        /// All ten reference-field values are input strings. No managed wrapper adds buffers here,
        /// so callers invoke it directly.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "WriteCMRecordsRefFields")]
        public static extern Int32 WriteCMRecordsRefFields(
                                        String strPoint,
                                        String strRefField01, String strRefField02,
                                        String strRefField03, String strRefField04,
                                        String strRefField05, String strRefField06,
                                        String strRefField07, String strRefField08,
                                        String strRefField09, String strRefField10,
                                        Int32 iTickleService, Int32 iFlashMessage);

        /// <summary>
        /// Removes by point name. TickleService is passed through as an Int32 flag.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DeleteCMRecords")]
        public static extern Int32 DeleteCMRecords(String Point, Int32 TickleService);
        /// <summary>
        /// Same as DeleteCMRecords with an added FlashMessage flag.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DeleteCMRecordsEx")]
        public static extern Int32 DeleteCMRecordsEx(String Point, Int32 TickleService, Int32 FlashMessage);

        /// <summary>
        /// The wrapper passes the service-type buffer's Capacity + 1 in the nType slot, and
        /// receives the two counts as out values.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "GetCMRecCnts")]
        private static extern Int32 GetCMRecCnts(String szServiceName, StringBuilder szServiceType, UInt16 nType, out Int32 existCnt, out Int32 maxCnt);
        /// <summary>
        /// Starts a service walk: Key comes back as an out value and is what DnaGetNextServiceEntry
        /// takes to continue from here.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetServiceEntry")]
        private static extern Int32 DnaGetServiceEntry(String ServiceType, String StartSvcName, out UInt32 Key,
                                                    StringBuilder SvcName, UInt16 LenSvcName,
                                                    StringBuilder SvcDesc, UInt16 LenSvcDesc,
                                                    StringBuilder SvcType, UInt16 LenSvcType,
                                                    StringBuilder Status, UInt16 LenStatus);
        /// <summary>
        /// Continues the walk from the Key produced by DnaGetServiceEntry. Its four buffers have
        /// the same roles and UInt16 lengths as the first-entry call.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextServiceEntry")]
        private static extern Int32 DnaGetNextServiceEntry(UInt32 Key, StringBuilder SvcName, UInt16 LenServiceName,
                                                                            StringBuilder SvcDesc,
                                                                            UInt16 LenServiceDescription,
                                                                            StringBuilder SvcType,
                                                                            UInt16 LenServiceType, StringBuilder Status,
                                                                            UInt16 LenStatus);
        /// <summary>
        /// Each array is passed as an array of LPStr pointers with [In, Out], so the wrapper
        /// pre-fills every element with nulls of the width given in the matching length argument
        /// before calling.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetServiceList")]
        private static extern Int32 DnaGetServiceList(UInt16 Count, String ServiceType, String StartSvcName,
                                                                            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                                            String[] SvcName, UInt16 LenSvcName,
                                                                            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                                            String[] SvcDesc,
                                                                            UInt16 LenSvcDesc,
                                                                            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                                            String[] SvcType,
                                                                            UInt16 LenSvcType,
                                                                            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                                            String[] Status, UInt16 LenStatus);
        /// <summary>
        /// Values is a Double array, which is blittable. The wrapper allocates it with Count
        /// elements so the native side can write into it directly; the string arrays are pre-filled
        /// like those in DnaGetServiceList.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetPointListEx")]
        private static extern Int32 DnaGetPointListEx(UInt16 Count, String strServiceName, UInt32 uIndex,
                                                [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                String[] PointIDs, UInt16 LenPointID, Double[] Values,
                                                [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                String[] Times, UInt16 LenTime,
                                                [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                String[] Statuss, UInt16 LenStatus,
                                                [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                String[] Descriptions, UInt16 LenDescription,
                                                [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                                String[] Unitss, UInt16 LenUnits);
        /// <summary>
        /// Starts a point walk at StartingOffset and returns Key for DnaGetNextPointEntry. The time
        /// comes back as text and is converted by the wrapper.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetPointEntryEx")]
        private static extern Int32 DnaGetPointEntryEx(String ServiceName, UInt32 StartingOffset, out UInt32 Key,
                                                                StringBuilder PointName, UInt16 LenPoint, out Double Value,
                                                                StringBuilder Time,
                                                                UInt16 LenTime, StringBuilder Status, UInt16 LenStatus,
                                                                StringBuilder Description, UInt16 LenDescription,
                                                                StringBuilder Units, UInt16 LenUnits);
        /// <summary>
        /// Continues a point walk from the Key returned by DnaGetPointEntryEx, filling the same
        /// five text fields and the value.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextPointEntry")]
        private static extern Int32 DnaGetNextPointEntry(UInt32 Key, StringBuilder PointName, UInt16 LenPoint,
                                                                out Double Value, StringBuilder Time, UInt16 LenTime,
                                                                StringBuilder Status, UInt16 LenStatus,
                                                                StringBuilder Description, UInt16 LenDescription,
                                                                StringBuilder Units, UInt16 LenUnits);
        /// <summary>
        /// Single output buffer with a UInt16 length. The wrapper gives it 1024 characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectPoint")]
        private static extern Int32 DnaSelectPoint(StringBuilder Point, UInt16 LenPoint);
        /// <summary>
        /// Two buffers, history then point, each with its own UInt16 length. Its wrapper reads a
        /// return of 1 as success, not 0.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectHistoryPoint")]
        private static extern Int32 DnaSelectHistoryPoint(StringBuilder History, UInt16 LenHistory, StringBuilder Point,
                                                                UInt16 LenPoint);
        /// <summary>
        /// LenPoints is passed by reference: the wrapper sends the buffer size in and reads back
        /// whatever value the native call leaves there when it returns -2.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectHistoryPoints")]
        private static extern Int32 DnaSelectHistoryPoints(StringBuilder History, UInt16 LenHistory, StringBuilder Points, ref Int32 LenPoints);
        /// <summary>
        /// The length is UInt16, so the largest length that can be described is 65535. The wrapper
        /// uses exactly that.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectPoints")]
        private static extern Int32 DnaSelectPoints(StringBuilder Points, UInt16 LenPoint);
        /// <summary>
        /// InitialPoint, ExtendedId and SinglePointSelect are passed through unchanged from the
        /// wrapper's caller.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectPointsEx")]
        private static extern Int32 DnaSelectPointsEx(String InitialPoint, StringBuilder Point, UInt16 BufferSize, Int32 ExtendedId, Int32 SinglePointSelect);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectService")]
        private static extern Int32 DnaSelectService(String ServiceType, StringBuilder Service, UInt16 LenService);
        /// <summary>
        /// These three return Int32 results directly to callers with no wrapper.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ExtendedIDAvailable")]
        public static extern Int32 ExtendedIDAvailable(String ServiceName);
        [DllImport("ezdnaapi.dll", EntryPoint = "DoesIdExist")]
        public static extern Int32 DoesIdExist(String Point);
        [DllImport("ezdnaapi.dll", EntryPoint = "DoesExtendedIdExist")]
        public static extern Int32 DoesExtendedIdExist(String ServiceName, String ExtendedId);
        /// <summary>
        /// UInt16 length; the wrapper sizes the extended-id buffer at 150 characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ExtendedIdFromShortId")]
        private static extern Int32 ExtendedIdFromShortId(String ShortId, StringBuilder ExtendedId,
                                                                UInt16 LenExtendedId);
        /// <summary>
        /// UInt16 length; the wrapper sizes the short-id buffer at 300 characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ShortIdFromExtendedId")]
        private static extern Int32 ShortIdFromExtendedId(String ServiceName, String ExtendedId, StringBuilder ShortId,
                                                                UInt16 LenShortId);
        /// <summary>
        /// Neither output buffer has a length argument, so the wrapper's capacities of 30 for the
        /// service name and 255 for the short id bound what the native side can write.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ResolveId2ShortId")]
        private static extern Int32 ResolveId2ShortId(String FullName, StringBuilder ServiceName,
                                                                StringBuilder ShortId, Int32 bKnownShortId);
        /// <summary>
        /// UInt16 length; the wrapper sizes the buffer at 1024 characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetExtendedDescription")]
        private static extern Int32 DNAGetExtendedDescription(String ServiceName, StringBuilder ExtendedDesc,
                                                                UInt16 LenExtendedDesc);

        /// <summary>
        /// The C# name DNAGetRTRedundancyStatus binds to the export DnaGetRtsRedundancyStatus. All
        /// three results are out values and there is no wrapper.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetRtsRedundancyStatus")]
        public static extern Int32 DNAGetRTRedundancyStatus(String Service, out UInt16 Status, out Int32 Remote, out Int32 Connected);

        /// <summary>
        /// Unlike most imports, the buffer length here is a UInt32 and numPoints is passed by
        /// reference. The wrapper reads numPoints back to learn how many fixed-width records the
        /// buffer holds.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTIds")]
        private static extern Int32 DNAGetRTIds(String ServiceName, StringBuilder PTList, UInt32 LenPTList, ref UInt16 numPoints);

        /// <summary>
        /// Same calling pattern as DNAGetRTIds, with 25-character records.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTDescriptions")]
        private static extern Int32 DNAGetRTDescriptions(String ServiceName, StringBuilder DescList, UInt32 LenDescList, ref UInt16 numPoints);

        /// <summary>
        /// Same calling pattern, with 138-character records that splitStringRecords cuts into two
        /// slices each.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtIds")]
        private static extern Int32 DNAGetRTExtIds(String ServiceName,StringBuilder ExtPTList, UInt32 LenExtPTList, ref UInt16 numPoints);

        /// <summary>
        /// Sorted counterpart of DNAGetRTExtIds, with the identical buffer layout.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtIdsSorted")]
        private static extern Int32 DNAGetRTExtIdsSorted(String ServiceName,StringBuilder ExtPTList, UInt32 LenExtPTList, ref UInt16 numPoints);

        /// <summary>
        /// Same calling pattern, with 225-character records.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtDescriptions")]
        private static extern Int32 DNAGetRTExtDescriptions(String ServiceName,StringBuilder ExtDescList, UInt32 LenExtDescList, ref UInt16 numPoints);

        /// <summary>
        /// Sorted counterpart of DNAGetRTExtDescriptions, with the identical buffer layout.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtDescriptionsSorted")]
        private static extern Int32 DNAGetRTExtDescriptionsSorted(String ServiceName,StringBuilder ExtDescList, UInt32 LenExtDescList, ref UInt16 numPoints);

        /// <summary>
        /// Returns bool, which the default marshaling reads as a four-byte BOOL. The wrapper gives
        /// ShortId a 9-character buffer.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaCompressedPointSearch")]
        private static extern bool DNACompressedPointSearch(String ServiceName, StringBuilder ShortId, Int32 LenShortId);
    
        /// <summary>
        /// Points is a raw byte buffer rather than a StringBuilder. The wrapper decodes it as ASCII
        /// after the call, and NumberPoint reports how many entries were written.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaCompressedMultiPointSearch")]
        private static extern bool DNACompressedMultiPointSearch(String ServiceName, Byte[] Points, Int32 LenPoint, Int32 MaxPoints, out Int32 NumberPoint);

        /// <summary>
        /// Search entry point. Every criterion is an input string, and nKey is the out key that
        /// EzFindPointsSize, EzFindPointsRec and EzFindPointsRemoveKey take.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPoints")]
        public static extern Int32 EzFindPoints(String strSite, String strService, String strShortID, String strLongID,
		                                    String strExtID, String strDescription, String strExtDescription,
	                                        String strPointType, String strUnits, out Int32 nKey);

        /// <summary>
        /// Takes the key from EzFindPoints and returns an Int32 from the native side.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsSize")]
        public static extern Int32 EzFindPointsSize(Int32 nKey);

        /// <summary>
        /// Reads record nRecord of the result set named by nKey into nine buffers, each with an
        /// Int32 size.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsRec")]
        private static extern Int32 EzFindPointsRec(Int32 nKey, Int32 nRecord, StringBuilder strSite, Int32 SiteSize,
	                                        StringBuilder strService, Int32 ServiceSize,
	                                        StringBuilder strShortID, Int32 ShortIDSize,
	                                        StringBuilder strLongID, Int32 LongIDSize,
	                                        StringBuilder strExtID, Int32 ExtIDSize,
	                                        StringBuilder strDescription, Int32 DescriptionSize,
                                            StringBuilder strExtDescription, Int32 ExtDescriptionSize,
	                                        StringBuilder strPointType, Int32 PointTypeSize,
	                                        StringBuilder strUnits, Int32 UnitsSize);
        
        /// <summary>
        /// Takes the key from EzFindPoints. This is the last step in the find, size, record and
        /// remove-key sequence the shared key links.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsRemoveKey")]
        public static extern Int32 EzFindPointsRemoveKey(Int32 nKey);

        /// <summary>
        /// Error text buffer and its size. The wrapper gives it 256 characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsGetLastError")]
        private static extern Int32 EzFindPointsGetLastError(StringBuilder strError, Int32 ErrorSize);

        /// <summary>
        /// Extends EzFindPoints with ten reference-field criteria and an nID input, and returns its
        /// own key through nKey.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPoints")]
        public static extern Int32 EzSimpleFindPoints(String strSite, String strService, String strShortID, String strLongID,
		                                    String strExtID, String strDescription, String strExtDescription,
	                                        String strPointType, String strUnits, String strReferenceField01,
                                            String strReferenceField02, String strReferenceField03, String strReferenceField04,
                                            String strReferenceField05, String strReferenceField06, String strReferenceField07,
                                            String strReferenceField08, String strReferenceField09, String strReferenceField10, Int32 nID ,
                                            out Int32 nKey);

        /// <summary>
        /// Takes a key from EzSimpleFindPoints and returns an Int32 from the native side.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsSize")]
        public static extern Int32 EzSimpleFindPointsSize(Int32 nKey);

        /// <summary>
        /// Same nine fields as EzFindPointsRec plus ten reference-field buffers, and nID comes back
        /// as an out value per record.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsRec")]
        private static extern Int32 EzSimpleFindPointsRec(Int32 nKey, Int32 nRecord, StringBuilder strSite, Int32 SiteSize,
	                                        StringBuilder strService, Int32 ServiceSize,
	                                        StringBuilder strShortID, Int32 ShortIDSize,
	                                        StringBuilder strLongID, Int32 LongIDSize,
	                                        StringBuilder strExtID, Int32 ExtIDSize,
	                                        StringBuilder strDescription, Int32 DescriptionSize,
                                            StringBuilder strExtDescription, Int32 ExtDescriptionSize,
	                                        StringBuilder strPointType, Int32 PointTypeSize,
	                                        StringBuilder strUnits, Int32 UnitsSize,
                                            StringBuilder strReferenceField01, Int32 ReferenceField01Size,
                                            StringBuilder strReferenceField02, Int32 ReferenceField02Size,
                                            StringBuilder strReferenceField03, Int32 ReferenceField03Size,
                                            StringBuilder strReferenceField04, Int32 ReferenceField04Size,
                                            StringBuilder strReferenceField05, Int32 ReferenceField05Size,
                                            StringBuilder strReferenceField06, Int32 ReferenceField06Size,
                                            StringBuilder strReferenceField07, Int32 ReferenceField07Size,
                                            StringBuilder strReferenceField08, Int32 ReferenceField08Size,
                                            StringBuilder strReferenceField09, Int32 ReferenceField09Size,
                                            StringBuilder strReferenceField10, Int32 ReferenceField10Size,
                                            out Int32 nID);
        
        /// <summary>
        /// Takes a key from EzSimpleFindPoints, ending that sequence just as EzFindPointsRemoveKey
        /// ends the EzFindPoints one.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsRemoveKey")]
        public static extern Int32 EzSimpleFindPointsRemoveKey(Int32 nKey);

        /// <summary>
        /// Error text buffer and its size for the simple-find family. The wrapper gives it 256
        /// characters.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsGetLastError")]
        private static extern Int32 EzSimpleFindPointsGetLastError(StringBuilder strError, Int32 ErrorSize);

        /// <summary>
        /// dotnet equivelent to LPCSTR DnaClientSvcDirName(void)
        /// </summary>
        public static Int32 DnaClientSvcDirName(out String Service)
        {
            // The native call receives no length, so this 18-character capacity is the only bound
            // on the service name it writes.
            StringBuilder strService = new StringBuilder(18);
            Int32 retVal = DnaClientSvcDirName(strService);
            // The TrimEnd('\0') call drops trailing nulls and Trim then drops surrounding
            // whitespace, so a blank-padded name comes back without its padding. Any nonzero
            // return gives "" instead.
            Service = retVal == 0 ? strService.ToString().TrimEnd('\0').Trim() : "";
            return retVal;
        }

        public static Int32 GetConfigurationError(Int32 nErrorCode, out String strErrorDescription)
        {
            // The call passes Capacity + 1, which is 201, so the native side is told about room
            // for 200 characters plus the terminating null.
            StringBuilder strDescription = new StringBuilder(200);
            // nErrorCode is forwarded unchanged; this method only adds buffer handling around
            // GetDbServError.
            Int32 retVal = GetDbServError(nErrorCode, strDescription, strDescription.Capacity + 1);
            strErrorDescription = retVal == 0 ? strDescription.ToString().TrimEnd('\0').Trim() : "";
            return retVal;
        }

        public static Int32 DnaGetRTRefs(String Service, out String Security, out String Alarm,
                                                 out String History,
                                                 out String Config, out String ConfigTable, out String Admin,
                                                 out String SysLog, out String Aux1, out String Aux2)
        {
            // Nine 64-character buffers, each announced to the native call as 65 via Capacity + 1,
            // so any reference name longer than 64 characters cannot come back whole.
            StringBuilder strSecurity = new StringBuilder(64);
            StringBuilder strAlarm = new StringBuilder(64);
            StringBuilder strHistory = new StringBuilder(64);
            StringBuilder strConfig = new StringBuilder(64);
            StringBuilder strConfigTable = new StringBuilder(64);
            StringBuilder strAdmin = new StringBuilder(64);
            StringBuilder strSysLog = new StringBuilder(64);
            StringBuilder strAux1 = new StringBuilder(64);
            StringBuilder strAux2 = new StringBuilder(64);
            
            Int32 retVal = DnaGetRTRefs(Service, 
                strSecurity, strSecurity.Capacity + 1,
                strAlarm, strAlarm.Capacity + 1,
                strHistory, strHistory.Capacity + 1,
                strConfig, strConfig.Capacity + 1,
                strConfigTable, strConfigTable.Capacity + 1,
                strAdmin, strAdmin.Capacity + 1,
                strSysLog, strSysLog.Capacity + 1,
                strAux1, strAux1.Capacity + 1,
                strAux2, strAux2.Capacity + 1);

            // All nine outputs are set together: either all trimmed on 0, or all "" on any other
            // code. Callers never see a partial mix.
            if (retVal == 0)
            {
                Security = strSecurity.ToString().TrimEnd('\0').Trim();
                Alarm = strAlarm.ToString().TrimEnd('\0').Trim();
                History = strHistory.ToString().TrimEnd('\0').Trim();
                Config = strConfig.ToString().TrimEnd('\0').Trim();
                ConfigTable = strConfigTable.ToString().TrimEnd('\0').Trim();
                Admin = strAdmin.ToString().TrimEnd('\0').Trim();
                SysLog = strSysLog.ToString().TrimEnd('\0').Trim();
                Aux1 = strAux1.ToString().TrimEnd('\0').Trim();
                Aux2 = strAux2.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Security = "";
                Alarm = "";
                History = "";
                Config = "";
                ConfigTable = "";
                Admin = "";
                SysLog = "";
                Aux1 = "";
                Aux2 = "";
            }

            return retVal;
        }

        public static Int32 SplitPointName(String FullPointName, out String Site, out String Service,
                                                           out String PointId)
        {
            // This native call takes no length arguments, so these capacities are the only limit
            // on what it writes. Keep them cybedex with SplitPointNameEx.
            StringBuilder strSite = new StringBuilder(10);
            StringBuilder strService = new StringBuilder(10);
            StringBuilder strPointId = new StringBuilder(1000);
            // Unlike SplitPointNameEx, no lengths are passed, so site and service beyond 10
            // characters or point ids beyond 1000 have nowhere to go in these buffers.
            Int32 retVal = SplitPointName(FullPointName, strSite, strService, strPointId);

            // On failure all three outputs become "", so an empty Site alone does not mean the
            // split failed; check the returned code.
            if (retVal == 0)
            {
                Site = strSite.ToString().TrimEnd('\0').Trim();
                Service = strService.ToString().TrimEnd('\0').Trim();
                PointId = strPointId.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Site = "";
                Service = "";
                PointId = "";
            }
            return retVal;
        }

        public static Int32 SplitPointNameEx(String FullPointName, out String Site, out String Service, out String PointId)
        {
            StringBuilder strSite = new StringBuilder(10);
            StringBuilder strService = new StringBuilder(10);
            StringBuilder strPointId = new StringBuilder(1000);
            // Each length is Capacity + 1: 11 for site, 11 for service and 1001 for the point id,
            // matching SplitPointName's capacities so both overloads return the same widths.
            Int32 retVal = SplitPointNameEx(FullPointName, strSite, strSite.Capacity + 1, strService, strService.Capacity + 1, strPointId, strPointId.Capacity + 1);

            if (retVal == 0)
            {
                Site = strSite.ToString().TrimEnd('\0').Trim();
                Service = strService.ToString().TrimEnd('\0').Trim();
                PointId = strPointId.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Site = "";
                Service = "";
                PointId = "";
            }
            return retVal;
        }

        public static Int32 ShortIdFromLongId(String Service, String LongId, out String PointName)
        {
            StringBuilder strPointName = new StringBuilder(256);
            // The explicit UInt16 cast is needed because the import's length parameter is UInt16.
            // Here 256 + 1 = 257, well inside range.
            Int32 retVal = ShortIdFromLongId(Service, LongId, strPointName, (UInt16)(strPointName.Capacity + 1));
            // On a nonzero return PointName is "" rather than null, matching LongIdFromShortId and
            // ShortIdFromLongIdCaseSensitive.
            PointName = retVal == 0 ? strPointName.ToString().TrimEnd('\0').Trim() : "";
            return retVal;
        }

        public static Int32 LongIdFromShortId(String PointName, out String LongId)
        {
            StringBuilder strLongId = new StringBuilder(256);
            // Same 256-character sizing and trimming as ShortIdFromLongId, going the other way
            // from a point name to its long id.
            Int32 retVal = LongIdFromShortId(PointName, strLongId, (UInt16)(strLongId.Capacity + 1));
            LongId = retVal == 0 ? strLongId.ToString().TrimEnd('\0').Trim() : "";
            return retVal;
        }

        public static Int32 ShortIdFromLongIdCaseSensitive(String Service, String LongId, out String PointName)
        {
            StringBuilder strPointName = new StringBuilder(256);
            // Identical buffering to ShortIdFromLongId; only the native export differs.
            Int32 retVal = ShortIdFromLongIdCaseSensitive(Service, LongId, strPointName, (UInt16)(strPointName.Capacity + 1));
            PointName = retVal == 0 ? strPointName.ToString().TrimEnd('\0').Trim() : "";
            return retVal;
        }

        public static Int32 ReadCMRecordsEx(String Point, out CM_HEADER_GROUP HEADER, out CM_2A_GROUP GROUP)
        {
            // Both constructors allocate every byte array at its SizeConst length, so the objects
            // already match the packed layout the native side fills.
            HEADER = new CM_HEADER_GROUP();
            GROUP = new CM_2A_GROUP();
            // Both flags are fixed at 0; callers needing other values for iForUpdate or
            // iFlashMessage must call the public extern directly.
            return ReadCMRecordsEx(Point, HEADER, GROUP, 0, 0);
        }

        public static Int32 ReadCMRecordsRefFields(
            String strPointName,
            out String strRefField01,
            out String strRefField02,
            out String strRefField03,
            out String strRefField04,
            out String strRefField05,
            out String strRefField06,
            out String strRefField07,
            out String strRefField08,
            out String strRefField09,
            out String strRefField10,
            Int32 iFlashMessage)
        {
            // Ten 256-character buffers, each announced as 257, one for each reference field 01 to
            // 10 in order.
            StringBuilder refCell01 = new StringBuilder(256);
            StringBuilder refCell02 = new StringBuilder(256);
            StringBuilder refCell03 = new StringBuilder(256);
            StringBuilder refCell04 = new StringBuilder(256);
            StringBuilder refCell05 = new StringBuilder(256);
            StringBuilder refCell06 = new StringBuilder(256);
            StringBuilder refCell07 = new StringBuilder(256);
            StringBuilder refCell08 = new StringBuilder(256);
            StringBuilder refCell09 = new StringBuilder(256);
            StringBuilder refCell10 = new StringBuilder(256);
            // The argument order pairs each buffer with its own length, so reordering any pair
            // would send one field's size alongside another's buffer.
            Int32 retVal = ReadCMRecordsRefFields(strPointName,
                refCell01, (UInt16)(refCell01.Capacity + 1),
                refCell02, (UInt16)(refCell02.Capacity + 1),
                refCell03, (UInt16)(refCell03.Capacity + 1),
                refCell04, (UInt16)(refCell04.Capacity + 1),
                refCell05, (UInt16)(refCell05.Capacity + 1),
                refCell06, (UInt16)(refCell06.Capacity + 1),
                refCell07, (UInt16)(refCell07.Capacity + 1), 
                refCell08, (UInt16)(refCell08.Capacity + 1), 
                refCell09, (UInt16)(refCell09.Capacity + 1), 
                refCell10, (UInt16)(refCell10.Capacity + 1), iFlashMessage);
            
            // All ten outputs are set together: trimmed text on 0, "" for every field on any other
            // code.
            if (retVal == 0)
            {
                strRefField01 = refCell01.ToString().TrimEnd('\0').Trim();
                strRefField02 = refCell02.ToString().TrimEnd('\0').Trim();
                strRefField03 = refCell03.ToString().TrimEnd('\0').Trim();
                strRefField04 = refCell04.ToString().TrimEnd('\0').Trim();
                strRefField05 = refCell05.ToString().TrimEnd('\0').Trim();
                strRefField06 = refCell06.ToString().TrimEnd('\0').Trim();
                strRefField07 = refCell07.ToString().TrimEnd('\0').Trim();
                strRefField08 = refCell08.ToString().TrimEnd('\0').Trim();
                strRefField09 = refCell09.ToString().TrimEnd('\0').Trim();
                strRefField10 = refCell10.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                strRefField01 = "";
                strRefField02 = "";
                strRefField03 = "";
                strRefField04 = "";
                strRefField05 = "";
                strRefField06 = "";
                strRefField07 = "";
                strRefField08 = "";
                strRefField09 = "";
                strRefField10 = "";
            }

            return retVal;
        }

        public static Int32 WriteCMRecords(CM_HEADER_GROUP HEADER, CM_2A_GROUP GROUP, Int32 ReplaceExisting, Int32 TickleService)
        {
            // Forwards to WriteCMRecordsEx with FlashMessage fixed at 0; ReplaceExisting and
            // TickleService pass through unchanged.
            return WriteCMRecordsEx(HEADER, GROUP, ReplaceExisting, TickleService, 0);
        }

        public static Int32 GetCMRecCnts(String szServiceName, out String szServiceType, out Int32 existCnt, out Int32 maxCnt)
        {
            // A 20-character buffer whose Capacity + 1, 21, goes in the nType position of the
            // native call.
            StringBuilder serviceType = new StringBuilder(20);
            Int32 retVal = GetCMRecCnts(szServiceName, serviceType, (UInt16)(serviceType.Capacity + 1), out existCnt, out maxCnt);
            // existCnt and maxCnt are set by the native call whatever it returns; only
            // szServiceType is replaced by "" on failure.
            szServiceType = retVal == 0 ? serviceType.ToString().TrimEnd('\0').Trim() : "";
            return retVal;
        }

        public static Int32 DnaGetServiceEntry(String ServiceType, String StartSvcName, out UInt32 Key, out String SvcName,
                                             out String SvcDesc, out String SvcType, out String Status)
        {
            // Capacities are 20 for the name, 35 for the description, and 20 each for type and
            // status. DnaGetNextServiceEntry uses the same sizes so each step of a walk returns
            // the same widths.
            StringBuilder serviceName = new StringBuilder(20);
            StringBuilder serviceDescription = new StringBuilder(35);
            StringBuilder serviceType = new StringBuilder(20);
            StringBuilder status = new StringBuilder(20);
            // Key is written even on a nonzero return and must come from a successful call here
            // before it is passed to DnaGetNextServiceEntry.
            Int32 retVal = DnaGetServiceEntry(ServiceType, StartSvcName, out Key, 
                                            serviceName, (UInt16)(serviceName.Capacity + 1),
                                            serviceDescription, (UInt16)(serviceDescription.Capacity + 1),
                                            serviceType, (UInt16)(serviceType.Capacity + 1),
                                            status, (UInt16)(status.Capacity + 1));
            // All four texts are set together: trimmed on 0, "" on any other code.
            if (retVal == 0)
            {
                SvcName = serviceName.ToString().TrimEnd('\0').Trim();
                SvcDesc = serviceDescription.ToString().TrimEnd('\0').Trim();
                SvcType = serviceType.ToString().TrimEnd('\0').Trim();
                Status = status.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                SvcName = "";
                SvcDesc = "";
                SvcType = "";
                Status = "";
            }
            return retVal;
        }

        public static Int32 DnaGetNextServiceEntry(UInt32 Key, out String SvcName, out String SvcDesc,
                                                         out String SvcType, out String Status)
        {
            // Same 20/35/20/20 capacities as DnaGetServiceEntry, so a walk's first and later
            // entries are cut off at the same lengths.
            StringBuilder serviceName = new StringBuilder(20);
            StringBuilder serviceDescription = new StringBuilder(35);
            StringBuilder serviceType = new StringBuilder(20);
            StringBuilder status = new StringBuilder(20);
            // Key is the value DnaGetServiceEntry returned; this call continues from it.
            Int32 retVal = DnaGetNextServiceEntry(Key,
                                                        serviceName, (UInt16)(serviceName.Capacity + 1),
                                                        serviceDescription,
                                                        (UInt16)(serviceDescription.Capacity + 1), serviceType,
                                                        (UInt16)(serviceType.Capacity + 1), status,
                                                        (UInt16)(status.Capacity + 1));
            if (retVal == 0)
            {
                SvcName = serviceName.ToString().TrimEnd('\0').Trim();
                SvcDesc = serviceDescription.ToString().TrimEnd('\0').Trim();
                SvcType = serviceType.ToString().TrimEnd('\0').Trim();
                Status = status.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                SvcName = "";
                SvcDesc = "";
                SvcType = "";
                Status = "";
            }
            return retVal;
        }

        public static Int32 DnaGetServiceList(UInt16 Count, String ServiceType, String StartSvcName, out String[] SvcName,
                                                           out String[] SvcDesc, out String[] SvcType,
                                                           out String[] Status)
        {
            // With Count of 0 all four arrays are empty, yet the native call still runs and its
            // code is returned.
            String[] serviceName = new String[Count];
            String[] serviceDescription = new String[Count];
            String[] serviceType = new String[Count];
            String[] status = new String[Count];

            // Each element is pre-filled with nulls at the width the call announces: 20 for names,
            // 35 for descriptions, 10 for types and 20 for status. Types are capped at 10 here,
            // unlike the 20-character buffer in the single-entry wrappers.
            for (Int32 i = 0; i < Count; i++)
            {
                serviceName[i] = new String('\0', 20);
                serviceDescription[i] = new String('\0', 35);
                serviceType[i] = new String('\0', 10);
                status[i] = new String('\0', 20);
            }

            // The literal lengths 20, 35, 10 and 20 must stay equal to the pre-fill widths above,
            // since the native side is told those sizes for every element.
            Int32 retVal = DnaGetServiceList(Count, ServiceType, StartSvcName,
                                                        serviceName, 20, serviceDescription, 35,
                                                        serviceType, 10, status, 20);
            // On success fresh arrays receive trimmed copies; on failure every array is null
            // rather than empty, unlike the single-entry wrappers that return "".
            if (retVal == 0)
            {
                SvcName = new String[Count];
                SvcDesc = new String[Count];
                SvcType = new String[Count];
                Status = new String[Count];
                for (Int32 i = 0; i < Count; i++)
                {
                    SvcName[i] = serviceName[i].TrimEnd('\0').Trim();
                    SvcDesc[i] = serviceDescription[i].TrimEnd('\0').Trim();
                    SvcType[i] = serviceType[i].TrimEnd('\0').Trim();
                    Status[i] = status[i].TrimEnd('\0').Trim();
                }
            }
            else
            {
                SvcName = null;
                SvcDesc = null;
                SvcType = null;
                Status = null;
            }

            return retVal;
        }

        public static Int32 DnaGetPointList(UInt16 Count, String Service, UInt16 usIndex, out String[] arrPointID,
                                                                out Double[] arrValue, out String[] arrTime, out String[] arrStatus, 
                                                                out String[] arrDescription, out String[] arrUnits)
        {
            // Widens the UInt16 index to UInt32 and delegates, so both overloads share one
            // implementation and one set of buffer widths.
            return DnaGetPointListEx(Count, Service, (UInt32)usIndex, out arrPointID, out arrValue, out arrTime, out arrStatus, out arrDescription, out arrUnits);
        }

        public static Int32 DnaGetPointListEx(UInt16 Count, String Service, UInt32 uIndex, out String[] arrPointID,
                                                           out Double[] arrValue, out String[] arrTime, out String[] arrStatus,
                                                           out String[] arrDescription, out String[] arrUnits)
        {
            // Five text arrays of Count elements, plus arrValue allocated directly as the output
            // so the native call writes values into it.
            String[] pointID = new String[Count];
            String[] time = new String[Count];
            String[] status = new String[Count];
            String[] description = new String[Count];
            String[] units = new String[Count];
            arrValue = new Double[Count];

            // Pre-fill widths are 30 for point ids, 30 for times, 20 for status, 30 for
            // descriptions and 20 for units. These must match the literal lengths in the call
            // below.
            for (Int32 i = 0; i < Count; i++)
            {
                pointID[i] = new String('\0', 30);
                time[i] = new String('\0', 30);
                status[i] = new String('\0', 20);
                description[i] = new String('\0', 30);
                units[i] = new String('\0', 20);
            }

            // The lengths 30, 30, 20, 30 and 20 repeat the pre-fill widths; changing one side
            // without the other announces a size the element does not have.
            Int32 retVal = DnaGetPointListEx(Count, Service, uIndex,
                                   pointID, 30, arrValue,
                                   time, 30,
                                   status, 20,
                                   description, 30,
                                   units, 20);
            // On success each text is trimmed into a new array; arrValue is already the array the
            // native call wrote.
            if (retVal == 0)
            {
                arrPointID = new String[Count];
                arrTime = new String[Count];
                arrStatus = new String[Count];
                arrDescription = new String[Count];
                arrUnits = new String[Count];

                for (Int32 i = 0; i < Count; i++)
                {
                    arrPointID[i] = pointID[i].TrimEnd('\0').Trim();
                    arrTime[i] = time[i].TrimEnd('\0').Trim();
                    arrStatus[i] = status[i].TrimEnd('\0').Trim();
                    arrDescription[i] = description[i].TrimEnd('\0').Trim();
                    arrUnits[i] = units[i].TrimEnd('\0').Trim();
                }
            }
            else
            {
                // Failure nulls every output including arrValue, even though it was allocated
                // before the call.
                arrPointID = null;
                arrValue = null;
                arrTime = null;
                arrStatus = null;
                arrDescription = null;
                arrUnits = null;
            }
            return retVal;
        }

        public static Int32 DnaGetPointEntry(String ServiceName, UInt16 StartingOffset, out UInt32 Key,
                                                              out String PointName, out Double Value, out DateTime Time,
                                                              out String Status, out String Description,
                                                              out String Units)
        {
            // Widens StartingOffset from UInt16 to UInt32 and delegates, so both overloads share
            // buffer sizes and conversion.
            return DnaGetPointEntryEx(ServiceName, (UInt32)StartingOffset, out Key, out PointName, out Value, out Time, 
                                        out Status, out Description, out Units);
        }

        public static Int32 DnaGetPointEntryEx(String ServiceName, UInt32 StartingOffset, out UInt32 Key,
                                                        out String PointName, out Double Value, out DateTime Time,
                                                        out String Status, out String Description, out String Units)
        {
            // Capacities are 30 for the name, 35 for the time, 30 for status, 35 for the
            // description and 30 for units. Each is announced as Capacity + 1, and
            // DnaGetNextPointEntry mirrors them.
            StringBuilder pointName = new StringBuilder(30);
            StringBuilder time = new StringBuilder(35);
            StringBuilder status = new StringBuilder(30);
            StringBuilder description = new StringBuilder(35);
            StringBuilder units = new StringBuilder(30);
            // Key and Value are out values set by the native call; Key is what
            // DnaGetNextPointEntry takes next.
            Int32 retVal = DnaGetPointEntryEx(ServiceName, StartingOffset, out Key, pointName,
                                            (UInt16)(pointName.Capacity + 1), out Value, time,
                                            (UInt16)(time.Capacity + 1), status,
                                            (UInt16)(status.Capacity + 1), description,
                                            (UInt16)(description.Capacity + 1), units,
                                            (UInt16)(units.Capacity + 1));
            if (retVal == 0)
            {
                PointName = pointName.ToString().TrimEnd('\0').Trim();
                // The time comes back as text and is trimmed before History.FormatTimeToDateTime
                // turns it into a DateTime, so this method has no date parsing of its own.
                Time = History.FormatTimeToDateTime(time.ToString().TrimEnd('\0').Trim());
                Status = status.ToString().TrimEnd('\0').Trim();
                Description = description.ToString().TrimEnd('\0').Trim();
                Units = units.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // On failure Time is DateTime.MinValue, the sentinel that distinguishes "no entry"
                // from a real timestamp; text outputs become "".
                PointName = "";
                Time = DateTime.MinValue;
                Status = "";
                Description = "";
                Units = "";
            }
            return retVal;
        }

        public static Int32 DnaGetNextPointEntry(UInt32 Key, out String PointName, out Double Value, out DateTime Time,
                                                     out String Status, out String Description, out String Units)
        {
            // Same five capacities as DnaGetPointEntryEx so entries from either step of a walk are
            // sized alike.
            StringBuilder pointName = new StringBuilder(30);
            StringBuilder time = new StringBuilder(35);
            StringBuilder status = new StringBuilder(30);
            StringBuilder description = new StringBuilder(35);
            StringBuilder units = new StringBuilder(30);
            // Key is the value from DnaGetPointEntryEx, or from the Ex overload's UInt16 wrapper.
            Int32 retVal = DnaGetNextPointEntry(Key, pointName, (UInt16)(pointName.Capacity + 1), out Value, time,
                                                 (UInt16)(time.Capacity + 1), status,
                                                 (UInt16)(status.Capacity + 1), description,
                                                 (UInt16)(description.Capacity + 1), units,
                                                 (UInt16)(units.Capacity + 1));
            if (retVal == 0)
            {
                PointName = pointName.ToString().TrimEnd('\0').Trim();
                // Converted the same way as in DnaGetPointEntryEx, through
                // History.FormatTimeToDateTime after trimming.
                Time = History.FormatTimeToDateTime(time.ToString().TrimEnd('\0').Trim());
                Status = status.ToString().TrimEnd('\0').Trim();
                Description = description.ToString().TrimEnd('\0').Trim();
                Units = units.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                PointName = "";
                Time = DateTime.MinValue;
                Status = "";
                Description = "";
                Units = "";
            }
            return retVal;
        }

        public static Int32 DnaSelectPoint(out String Point)
        {
            // A 1024-character buffer announced as 1025.
            StringBuilder point = new StringBuilder(1024);
            Int32 retVal = DnaSelectPoint(point, (UInt16)(point.Capacity + 1));
            // Returns null on any nonzero code, unlike the ""-returning lookups above, so callers
            // must null-check Point.
            Point = retVal == 0 ? point.ToString().TrimEnd('\0').Trim() : null;
            return retVal;
        }

        public static Int32 DnaSelectHistoryPoint(out String History, out String Point)
        {
            // Point gets 28 characters and History 20, each announced as Capacity + 1.
            StringBuilder point = new StringBuilder(28);
            StringBuilder history = new StringBuilder(20);
            Int32 retVal = DnaSelectHistoryPoint(history, (UInt16)(history.Capacity + 1), point, (UInt16)(point.Capacity + 1));
            // This native call reports success as 1. The wrapper maps 1 to 0 and any other value
            // to -1, so the native failure code does not reach the caller.
            if (retVal == 1)
            {
                History = history.ToString().TrimEnd('\0').Trim();
                Point = point.ToString().TrimEnd('\0').Trim();
                retVal = 0;
            }
            else
            {
                History = "";
                Point = "";
                retVal = -1;
            }
            return retVal;
        }

        public static Int32 DnaSelectHistoryPoints(out String History, out String[] Points, ref Int32 LenPoints)
        {
            // A LenPoints of 0 means use the default capacity of 65534. Otherwise the caller's
            // value becomes the capacity; for example 1000 gives a capacity of 1000.
            StringBuilder points = new StringBuilder(LenPoints == 0 ? 65534 : LenPoints);
            StringBuilder history = new StringBuilder(20);
            // The size sent is Capacity + 1: 65535 for the default, or 1001 when LenPoints is
            // 1000. It is held in a separate variable because the native call writes back through
            // this reference.
            Int32 tempLenPoints = points.Capacity + 1;
            Int32 retVal = DnaSelectHistoryPoints(history, (UInt16)(history.Capacity + 1), points, ref tempLenPoints);
            // A return of -2 is handled like success, so whatever the buffer holds is still parsed
            // and handed back; only then is LenPoints overwritten.
            if (retVal == 0 || retVal == -2)
            {
                History = history.ToString().TrimEnd('\0').Trim();
                // Entries are separated by '|'. An empty buffer still yields a one-element array
                // containing "".
                Points = points.ToString().TrimEnd('\0').Trim().Split('|');
                if (retVal == -2)
                {
                    // Only a -2 return copies the value the native call left in tempLenPoints into
                    // LenPoints. After 0 the caller's LenPoints stays as passed in.
                    LenPoints = tempLenPoints;
                }
            }
            else
            {
                History = "";
                Points = null;
            }
            return retVal;
        }

        public static Int32 DnaSelectPoints(out String[] Points)
        {
            // Capacity + 1 would be 65536, one past UInt16.MaxValue, so the literal 65535 goes to
            // the native call instead.
            StringBuilder points = new StringBuilder(65535);
            Int32 retVal = DnaSelectPoints(points, 65535);
            // Split on '|'. This path trims whitespace but has no explicit TrimEnd('\0') step,
            // unlike DnaSelectPointsEx.
            Points = retVal == 0 ? points.ToString().Trim().Split('|') : null;
            return retVal;
        }

        public static Int32 DnaSelectPointsEx(String InitialPoint, out String[] Points, Int32 ExtendedId, Int32 SinglePointSelect)
        {
                StringBuilder points = new StringBuilder(65535);
            // Same 65535 sizing as DnaSelectPoints; the three extra arguments pass through
            // unchanged.
            Int32 retVal = DnaSelectPointsEx(InitialPoint, points, 65535, ExtendedId, SinglePointSelect);
            // Null on any nonzero code; otherwise the '|'-separated list is split into an array.
            Points = retVal == 0 ? points.ToString().TrimEnd('\0').Trim().Split('|') : null;
            return retVal;
        }

        public static Int32 DnaSelectService(String ServiceType, out String Service)
        {
            // A 1024-character buffer announced as 1025; ServiceType passes through unchanged.
            StringBuilder service = new StringBuilder(1024);
            Int32 retVal = DnaSelectService(ServiceType, service, (UInt16)(service.Capacity + 1));
            Service = retVal == 0 ? service.ToString().TrimEnd('\0').Trim() : null;
            return retVal;
        }

        public static Int32 ExtendedIdFromShortId(String ShortId, out String ExtendedId)
        {
            // A 150-character buffer announced as 151. ExtendedId is null on failure.
            StringBuilder extendedId = new StringBuilder(150);
            Int32 retVal = ExtendedIdFromShortId(ShortId, extendedId, (UInt16)(extendedId.Capacity + 1));
            ExtendedId = retVal == 0 ? extendedId.ToString().TrimEnd('\0').Trim() : null;
            return retVal;
        }

        public static Int32 ShortIdFromExtendedId(String ServiceName, String ExtendedId, out String ShortId)
        {
            // A 300-character buffer announced as 301. ShortId is null on failure.
            StringBuilder shortId = new StringBuilder(300);
            Int32 retVal = ShortIdFromExtendedId(ServiceName, ExtendedId, shortId, (UInt16)(shortId.Capacity + 1));
            ShortId = retVal == 0 ? shortId.ToString().TrimEnd('\0').Trim() : null;
            return retVal;
        }

        public static Int32 ResolveId2ShortId(String FullName, out String ServiceName,
                                           out String ShortId, Int32 bKnownShortId)
        {
            Int32 retval;
            // Neither buffer's size is passed to the native call, so these capacities, 255 and 30,
            // are the only bounds.
            StringBuilder tempshortId = new StringBuilder(255);
            StringBuilder serviceName = new StringBuilder(30);
            // bKnownShortId passes through as an Int32 flag, with no interpretation on this side.
            retval = ResolveId2ShortId(FullName, serviceName, tempshortId, bKnownShortId);
            // Both outputs are set together: trimmed on 0, "" on any other code.
            if (retval == 0)
            {
                ServiceName = serviceName.ToString().TrimEnd('\0').Trim();
                ShortId = tempshortId.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                ServiceName = "";
                ShortId = "";
            }
            return retval;
        }

        public static Int32 DNAGetExtendedDescription(String Point, out String ExtendedDescription)
        {
            // A 1024-character buffer announced as 1025. The parameter named Point is forwarded as
            // the native ServiceName argument.
            StringBuilder extendedDescription = new StringBuilder(1024);
            Int32 retVal = DNAGetExtendedDescription(Point, extendedDescription, (UInt16)(extendedDescription.Capacity + 1));
            ExtendedDescription = retVal == 0 ? extendedDescription.ToString().TrimEnd('\0').Trim() : null;
            return retVal;
        }

        public static Int32 DNAGetRTIds(String ServiceName, out String[] IDList, out UInt16 NumberPoint)
        {
            UInt32 MaxPoints, CurrentPoints;
            // The first step fetches the current record count, which sizes the buffer for the id
            // list fetched next.
            Int32 retVal = Configuration.DNAGetRTNum(ServiceName, out MaxPoints, out CurrentPoints);
            // Outputs are set before any branching, so a failed or empty count returns NumberPoint
            // 0 and IDList null.
            NumberPoint = 0;
            IDList = null;

            // With zero current points no buffer is built and the return is DNAGetRTNum's 0, so
            // success can come with a null list.
            if ((retVal == 0) && (CurrentPoints > 0))
            {
                // Each point id takes 9 characters in the native buffer, so 100 points need a
                // 900-character buffer. The same 9 is passed to splitStringRecords and must stay
                // cybedex with it.
                Int32 len = (Int32)CurrentPoints * 9;
                StringBuilder points = new StringBuilder(len);
                // retVal is replaced with the fetch's own code. NumberPoint is written by this
                // call, and that count, not CurrentPoints, decides how many records are cut.
                if ((retVal = Configuration.DNAGetRTIds(ServiceName, points, (UInt32)len, ref NumberPoint)) == 0)
                {
                    splitStringRecords(points.ToString(), out IDList, NumberPoint, 9);
                }
            }
            return retVal;
        }

        public static Int32 DNAGetRTDescriptions(String ServiceName, out String[] DescriptionList, out UInt16 NumberPoint)
        {
            UInt32 MaxPoints, CurrentPoints;
            Int32 retVal = Configuration.DNAGetRTNum(ServiceName, out MaxPoints, out CurrentPoints);
            NumberPoint = 0;
            DescriptionList = null;

            if ((retVal == 0) && (CurrentPoints > 0))
            {
                // Each description takes 25 characters, so 100 points need a 2500-character
                // buffer; the same 25 goes to splitStringRecords.
                Int32 len = (Int32)CurrentPoints * 25;
                StringBuilder points = new StringBuilder(len);
                if ((retVal = Configuration.DNAGetRTDescriptions(ServiceName, points, (UInt32)len, ref NumberPoint)) == 0)
                {
                    // With no sub-record size each record becomes one trimmed entry: NumberPoint 3
                    // yields entries from offsets 0, 25 and 50.
                    splitStringRecords(points.ToString(), out DescriptionList, NumberPoint, 25);
                }
            }
            return retVal;
        }

        public static Int32 DNAGetRTExtIds(String ServiceName, out String[] ExtendedIDList, out UInt16 NumberPoint)
        {
            UInt32 MaxPoints, CurrentPoints;
            Int32 retVal = Configuration.DNAGetRTNum(ServiceName, out MaxPoints, out CurrentPoints);
            NumberPoint = 0;
            ExtendedIDList = null;

            if ((retVal == 0) && (CurrentPoints > 0))
            {
                // 138 characters per record: 40 points need 5520 characters.
                Int32 len = (Int32)CurrentPoints * 138;
                StringBuilder points = new StringBuilder(len);
                if ((retVal = Configuration.DNAGetRTExtIds(ServiceName, points, (UInt32)len, ref NumberPoint)) == 0)
                {
                    // A sub-record size of 9 cuts each 138-character record into a 129-character
                    // slice and a 9-character slice. NumberPoint 2 gives four entries, from
                    // offsets 0, 129, 138 and 267.
                    splitStringRecords(points.ToString(), out ExtendedIDList, NumberPoint, 138, 9);
                }
            }
            return retVal;
        }

        public static Int32 DNAGetRTExtIdsSorted(String ServiceName, out String[] ExtendedIDList, out UInt16 NumberPoint)
        {
            UInt32 MaxPoints, CurrentPoints;
            Int32 retVal = Configuration.DNAGetRTNum(ServiceName, out MaxPoints, out CurrentPoints);
            NumberPoint = 0;
            ExtendedIDList = null;

            if ((retVal == 0) && (CurrentPoints > 0))
            {
                // Same 138-character records as DNAGetRTExtIds; only the native export differs.
                Int32 len = (Int32)CurrentPoints * 138;
                StringBuilder points = new StringBuilder(len);
                if ((retVal = Configuration.DNAGetRTExtIdsSorted(ServiceName, points, (UInt32)len, ref NumberPoint)) == 0)
                {
                    // Same two-slice split as DNAGetRTExtIds, giving 2 × NumberPoint entries.
                    splitStringRecords(points.ToString(), out ExtendedIDList, NumberPoint, 138, 9);
                }
            }
            return retVal;
        }
        public static Int32 DNAGetRTExtDescriptions(String ServiceName, out String[] ExtDescriptionList, out UInt16 NumberPoint)
        {
            UInt32 MaxPoints, CurrentPoints;
            Int32 retVal = Configuration.DNAGetRTNum(ServiceName, out MaxPoints, out CurrentPoints);
            NumberPoint = 0;
            ExtDescriptionList = null;

            if ((retVal == 0) && (CurrentPoints > 0))
            {
                // 225 characters per record: 10 points need a 2250-character buffer.
                Int32 len = (Int32)CurrentPoints * 225;
                StringBuilder points = new StringBuilder(len);
                if ((retVal = Configuration.DNAGetRTExtDescriptions(ServiceName, points, (UInt32)len, ref NumberPoint)) == 0)
                {
                    // One entry per record, each a trimmed 225-character slice.
                    splitStringRecords(points.ToString(), out ExtDescriptionList, NumberPoint, 225);
                }
            }
            return retVal;
        }

        public static Int32 DNAGetRTExtDescriptionsSorted(String ServiceName, out String[] ExtDescriptionList, out UInt16 NumberPoint)
        {
            UInt32 MaxPoints, CurrentPoints;
            Int32 retVal = Configuration.DNAGetRTNum(ServiceName, out MaxPoints, out CurrentPoints);
            NumberPoint = 0;
            ExtDescriptionList = null;

            if ((retVal == 0) && (CurrentPoints > 0))
            {
                // Same 225-character sizing as DNAGetRTExtDescriptions for the sorted export.
                Int32 len = (Int32)CurrentPoints * 225;
                StringBuilder points = new StringBuilder(len);
                if ((retVal = Configuration.DNAGetRTExtDescriptionsSorted(ServiceName, points, (UInt32)len, ref NumberPoint)) == 0)
                {
                    // One trimmed entry per 225-character record.
                    splitStringRecords(points.ToString(), out ExtDescriptionList, NumberPoint, 225);
                }
            }
            return retVal;
        }

        public static Boolean DNACompressedPointSearch(String ServiceName, out String Point)
        {
            // A 9-character buffer announced as 10.
            StringBuilder pointId = new StringBuilder(9);
            Boolean bRetval = DNACompressedPointSearch(ServiceName, pointId, pointId.Capacity + 1);
            // Returns a bool rather than a code; Point is null when it is false.
            Point = bRetval ? pointId.ToString().TrimEnd('\0').Trim() : null;
            return bRetval;
        }

        public static Boolean DNACompressedMultiPointSearch(String ServiceName, out String[] Points, Int32 MaxPoints, out Int32 NumberPoint)
        {
            // MaxPoints entries of 9 bytes each: a MaxPoints of 4 gives a 36-byte buffer, and 9 is
            // also passed as the per-entry width.
            Int32 len = (Int32)MaxPoints * 9;
            Byte[] tempPoints = new Byte[len];

            if (DNACompressedMultiPointSearch(ServiceName, tempPoints, 9, MaxPoints, out NumberPoint))
            {
                // Decodes the whole buffer, including unused space, as ASCII; the split that
                // follows separates entries at the null bytes.
                String pointsTemp = Encoding.ASCII.GetString(tempPoints, 0, len);
                // Split stops at NumberPoint pieces and drops empty ones, so the last piece holds
                // whatever text remains after the earlier separators.
                Points = pointsTemp.Split(new String[] { "\0" }, NumberPoint, StringSplitOptions.RemoveEmptyEntries);
                for (Int32 i = 0; i < NumberPoint; i++)
                {
                    // Removes trailing nulls and whitespace from each piece, which matters most
                    // for the last one since it carries the buffer's remainder.
                    Points[i] = Points[i].TrimEnd('\0').Trim();
                }
                return true;
            }
            else
            {
                // On false NumberPoint is forced to 0 even if the native call set it, and Points
                // is null.
                NumberPoint = 0;
                Points = null;
                return false;
            }
        }

        public static Int32 EzFindPointsRec(Int32 nKey, Int32 nRecord, out String strSite, out String strService, 
                                          out String strShortID, out String strLongID, out String strExtID, 
                                          out String strDescription, out String strExtDescription, out String strPointType, 
                                          out String strUnits)
        {
            // Capacities are 10 for site, service and short id, 62 for long id, 152 for extended
            // id, 33 for the description, 230 for the extended description, 3 for point type and
            // 32 for units. Each is announced as Capacity + 1.
            StringBuilder site = new StringBuilder(10);             // OUT
	        StringBuilder service = new StringBuilder(10);          // OUT
	        StringBuilder shortid = new StringBuilder(10);          // OUT
	        StringBuilder longid = new StringBuilder(62);           // OUT
	        StringBuilder extid = new StringBuilder(152);           // OUT
	        StringBuilder description = new StringBuilder(33);      // OUT
            StringBuilder extDescription = new StringBuilder(230);  // OUT
	        StringBuilder pointtype = new StringBuilder(3);         // OUT
	        StringBuilder units = new StringBuilder(32);            // OUT
            // The (Int32)(UInt16) casts leave every size unchanged because all of them are below
            // 65536.
            Int32 retVal = EzFindPointsRec(nKey, nRecord, site, (Int32)(UInt16) (site.Capacity + 1),
									        service, (Int32)(UInt16) (service.Capacity + 1), 
									        shortid, (Int32)(UInt16) (shortid.Capacity + 1),
									        longid, (Int32)(UInt16) (longid.Capacity + 1),
									        extid, (Int32)(UInt16) (extid.Capacity + 1),
									        description, (Int32)(UInt16) (description.Capacity + 1),
                                            extDescription, (Int32)(UInt16) (extDescription.Capacity + 1),
									        pointtype, (Int32)(UInt16) (pointtype.Capacity + 1),
									        units, (Int32)(UInt16) (units.Capacity + 1));
            // All nine outputs are set together: trimmed on 0, "" on any other code.
            if (retVal == 0)
            {
                strSite = site.ToString().TrimEnd('\0').Trim();
                strService = service.ToString().TrimEnd('\0').Trim();
                strShortID = shortid.ToString().TrimEnd('\0').Trim();
                strLongID = longid.ToString().TrimEnd('\0').Trim();
                strExtID = extid.ToString().TrimEnd('\0').Trim();
                strDescription = description.ToString().TrimEnd('\0').Trim();
                strExtDescription = extDescription.ToString().TrimEnd('\0').Trim();
                strPointType = pointtype.ToString().TrimEnd('\0').Trim();
                strUnits = units.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                strSite = "";
                strService = "";
                strShortID = "";
                strLongID = "";
                strExtID = "";
                strDescription = "";
                strExtDescription = "";
                strPointType = "";
                strUnits = "";
            }

            return retVal;
        }

        public static int EzFindPointsGetLastError(out String strError)
        {
            // A 256-character buffer announced as 257.
            StringBuilder error = new StringBuilder(256);
            Int32 retVal = EzFindPointsGetLastError(error, error.Capacity + 1);
            // Null on a nonzero return, unlike EzFindPointsRec's "" outputs.
            strError = retVal == 0 ? error.ToString().TrimEnd('\0').Trim() : null;
            return retVal;
        }

        public static Int32 EzSimpleFindPointsRec(Int32 nKey, Int32 nRecord, out String strSite, out String strService,
                                          out String strShortID, out String strLongID, out String strExtID,
                                         out String strDescription, out String strExtDescription, out String strPointType,
                                         out String strUnits, out String strReferenceField01, out String strReferenceField02, 
                                         out String strReferenceField03, out String strReferenceField04, out String strReferenceField05, 
                                         out String strReferenceField06, out String strReferenceField07, out String strReferenceField08, 
                                         out String strReferenceField09, out String strReferenceField10, out Int32 nID)
        {
            // The first nine capacities match EzFindPointsRec exactly, so both find families
            // return fields of the same widths.
            StringBuilder site = new StringBuilder(10);             // OUT
	        StringBuilder service = new StringBuilder(10);          // OUT
	        StringBuilder shortid = new StringBuilder(10);          // OUT
	        StringBuilder longid = new StringBuilder(62);           // OUT
	        StringBuilder extid = new StringBuilder(152);           // OUT
	        StringBuilder description = new StringBuilder(33);      // OUT
            StringBuilder extDescription = new StringBuilder(230);  // OUT
	        StringBuilder pointtype = new StringBuilder(3);         // OUT
	        StringBuilder units = new StringBuilder(32);            // OUT
            // Each reference field gets 251 characters, announced as 252.
            StringBuilder refField01 = new StringBuilder(251);      // OUT
            StringBuilder refField02 = new StringBuilder(251);      // OUT
            StringBuilder refField03 = new StringBuilder(251);      // OUT
            StringBuilder refField04 = new StringBuilder(251);      // OUT
            StringBuilder refField05 = new StringBuilder(251);      // OUT
            StringBuilder refField06 = new StringBuilder(251);      // OUT
            StringBuilder refField07 = new StringBuilder(251);      // OUT
            StringBuilder refField08 = new StringBuilder(251);      // OUT
            StringBuilder refField09 = new StringBuilder(251);      // OUT
            StringBuilder refField10 = new StringBuilder(251);      // OUT

            // nID is an out value written by the native call whatever it returns; the texts below
            // are set only from the return code.
            Int32 retVal = EzSimpleFindPointsRec(nKey, nRecord, site, (Int32)(UInt16) (site.Capacity + 1),
									        service, (Int32)(UInt16) (service.Capacity + 1), 
									        shortid, (Int32)(UInt16) (shortid.Capacity + 1),
									        longid, (Int32)(UInt16) (longid.Capacity + 1),
									        extid, (Int32)(UInt16) (extid.Capacity + 1),
									        description, (Int32)(UInt16) (description.Capacity + 1),
                                            extDescription, (Int32)(UInt16) (extDescription.Capacity + 1),
									        pointtype, (Int32)(UInt16) (pointtype.Capacity + 1),
									        units, (Int32)(UInt16) (units.Capacity + 1),
                                            refField01, (Int32)(UInt16) (refField01.Capacity + 1),
                                            refField02, (Int32)(UInt16) (refField02.Capacity + 1),
                                            refField03, (Int32)(UInt16) (refField03.Capacity + 1),
                                            refField04, (Int32)(UInt16) (refField04.Capacity + 1),
                                            refField05, (Int32)(UInt16) (refField05.Capacity + 1),
                                            refField06, (Int32)(UInt16) (refField06.Capacity + 1),
                                            refField07, (Int32)(UInt16) (refField07.Capacity + 1),
                                            refField08, (Int32)(UInt16) (refField08.Capacity + 1),
                                            refField09, (Int32)(UInt16) (refField09.Capacity + 1),
                                            refField10, (Int32)(UInt16) (refField10.Capacity + 1),
                                            out nID);
            // All nineteen texts are set together: trimmed on 0, "" on any other code.
            if (retVal == 0)
            {
                strSite = site.ToString().TrimEnd('\0').Trim();
                strService = service.ToString().TrimEnd('\0').Trim();
                strShortID = shortid.ToString().TrimEnd('\0').Trim();
                strLongID = longid.ToString().TrimEnd('\0').Trim();
                strExtID = extid.ToString().TrimEnd('\0').Trim();
                strDescription = description.ToString().TrimEnd('\0').Trim();
                strExtDescription = extDescription.ToString().TrimEnd('\0').Trim();
                strPointType = pointtype.ToString().TrimEnd('\0').Trim();
                strUnits = units.ToString().TrimEnd('\0').Trim();
                strReferenceField01 = refField01.ToString().TrimEnd('\0').Trim();
                strReferenceField02 = refField02.ToString().TrimEnd('\0').Trim();
                strReferenceField03 = refField03.ToString().TrimEnd('\0').Trim();
                strReferenceField04 = refField04.ToString().TrimEnd('\0').Trim();
                strReferenceField05 = refField05.ToString().TrimEnd('\0').Trim();
                strReferenceField06 = refField06.ToString().TrimEnd('\0').Trim();
                strReferenceField07 = refField07.ToString().TrimEnd('\0').Trim();
                strReferenceField08 = refField08.ToString().TrimEnd('\0').Trim();
                strReferenceField09 = refField09.ToString().TrimEnd('\0').Trim();
                strReferenceField10 = refField10.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                strSite = "";
                strService = "";
                strShortID = "";
                strLongID = "";
                strExtID = "";
                strDescription = "";
                strExtDescription = "";
                strPointType = "";
                strUnits = "";
                strReferenceField01 = "";
                strReferenceField02 = "";
                strReferenceField03 = "";
                strReferenceField04 = "";
                strReferenceField05 = "";
                strReferenceField06 = "";
                strReferenceField07 = "";
                strReferenceField08 = "";
                strReferenceField09 = "";
                strReferenceField10 = "";
            }

            return retVal;
        }

        public static Int32 EzSimpleFindPointsGetLastError(out String strError)
        {
            // A 256-character buffer announced as 257; null on a nonzero return.
            StringBuilder error = new StringBuilder(256);
            Int32 retVal = EzSimpleFindPointsGetLastError(error, error.Capacity + 1);
            strError = retVal == 0 ? error.ToString().TrimEnd('\0').Trim() : null;
            return retVal;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Cuts a fixed-width records buffer into trimmed strings. Without a sub-record size each
        /// recordSize-wide slice becomes one entry. With one, each record is cut into a leading
        /// slice of recordSize − subRecordSize characters followed by a slice of subRecordSize
        /// characters.
        /// </summary>
        private static void splitStringRecords(String records, out String[] result, Int32 recordCount, Int32 recordSize, Int32 subRecordSize = 0)
        {
            // Width of the first slice of each record: 138 with a sub-record size of 9 gives 129,
            // and with no sub-record size it is the full recordSize.
            Int32 rs0 = subRecordSize > 0 ? recordSize - subRecordSize : recordSize;
            Int32 rs1 = subRecordSize;
            Int32 start = 0;
            // With a sub-record size each record gives two slices, so the array holds two
            // entries per record.
            result = new String[recordCount * (subRecordSize > 0 ? 2 : 1)];
            // recordSize is reused as the width of the slice about to be taken, so it starts at
            // the first-slice width.
            recordSize = rs0;

            for (Int32 i = 0; i < result.Length; i++)
            {
                // Substring throws ArgumentOutOfRangeException if the native call returned a
                // shorter buffer than these slices need.
                result[i] = records.Substring(start, recordSize).TrimEnd('\0').Trim();
                // Advances by the slice just taken, so the next Substring starts right after it.
                start += recordSize;
                if (subRecordSize > 0)
                {
                    // Even indexes take the leading slice, so the next width is rs1; odd indexes
                    // take the trailing slice, so the next is rs0. With 129 and 9 the widths run
                    // 129, 9, 129, 9.
                    recordSize = (i & 1) == 0 ? rs1 : rs0;
                }
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Pack = 1 with sequential layout places the byte arrays back to back in declaration order
        /// with no padding. The native image is their size sum, 908 bytes, so reordering or
        /// resizing a field shifts every later offset.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class CM_2A_GROUP : ISerializable
        {
            /// <summary>
            /// Each SizeConst must equal the length the constructor allocates for the same field,
            /// since the marshaler lays out exactly SizeConst bytes for it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            private Byte[] sigA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] scan_periodA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] invert_digital_senseA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] digital_alarm_stringA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] digital_norm_stringA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] high_oor_enabledA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] high_oor_valueA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] high_alarm_enabledA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] high_alarm_valueA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] high_warning_enabledA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] high_warning_valueA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] low_warning_enabledA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] low_warning_valueA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] low_alarm_enabledA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] low_alarm_valueA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] low_oor_enabledA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] low_oor_valueA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] report_alarmA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private Byte[] alarm_priorityA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] alarm_siteA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] alarm_serviceA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] report_historyA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            private Byte[] report_force_historyA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            private Byte[] force_periodA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            private Byte[] minimum_periodA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private Byte[] history_expire_daysA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] history_dead_bandA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] history_siteA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] history_serviceA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private Byte[] system_numberA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] backup_siteA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] backup_serviceA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] analog_display_topA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private Byte[] analog_display_bottomA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_01A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_02A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_03A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_04A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_05A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_06A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_07A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_08A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_09A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_10A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_11A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_12A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_13A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_14A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_15A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_16A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_17A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_18A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_19A;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private Byte[] spare_20A;

            /// <summary>
            /// Every property follows this pattern: the getter decodes the whole array as ASCII and
            /// strips trailing nulls and whitespace, returning "" if the array is null. The setter
            /// encodes the value as ASCII and writes it with setBytes, so non-ASCII characters
            /// become '?' and a null value makes GetBytes throw ArgumentNullException.
            /// </summary>
            public String sig
            {
                get { return sigA == null ? "" : Encoding.ASCII.GetString(sigA).TrimEnd('\0').Trim(); }
                set { setBytes(ref sigA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Eight bytes wide: a longer value keeps only its first eight characters, and a
            /// shorter one is padded with nulls.
            /// </summary>
            public String scan_period
            {
                get { return scan_periodA == null ? "" : Encoding.ASCII.GetString(scan_periodA).TrimEnd('\0').Trim(); }
                set { setBytes(ref scan_periodA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// One byte wide: setting "YES" stores only 'Y', and reading it back gives "Y".
            /// </summary>
            public String invert_digital_sense
            {
                get { return invert_digital_senseA == null ? "" : Encoding.ASCII.GetString(invert_digital_senseA).TrimEnd('\0').Trim(); }
                set { setBytes(ref invert_digital_senseA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Sixteen bytes wide, as are the other text and value fields below that use 16; longer
            /// input is cut at 16 characters.
            /// </summary>
            public String digital_alarm_string
            {
                get { return digital_alarm_stringA == null ? "" : Encoding.ASCII.GetString(digital_alarm_stringA).TrimEnd('\0').Trim(); }
                set { setBytes(ref digital_alarm_stringA, Encoding.ASCII.GetBytes(value)); }
            }

            public String digital_norm_string
            {
                get { return digital_norm_stringA == null ? "" : Encoding.ASCII.GetString(digital_norm_stringA).TrimEnd('\0').Trim(); }
                set { setBytes(ref digital_norm_stringA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// This and the other *_enabled fields are single bytes, so only the first character of
            /// a setter value is kept.
            /// </summary>
            public String high_oor_enabled
            {
                get { return high_oor_enabledA == null ? "" : Encoding.ASCII.GetString(high_oor_enabledA).TrimEnd('\0').Trim(); }
                set { setBytes(ref high_oor_enabledA, Encoding.ASCII.GetBytes(value)); }
            }

            public String high_oor_value
            {
                get { return high_oor_valueA == null ? "" : Encoding.ASCII.GetString(high_oor_valueA).TrimEnd('\0').Trim(); }
                set { setBytes(ref high_oor_valueA, Encoding.ASCII.GetBytes(value)); }
            }

            public String high_alarm_enabled
            {
                get { return high_alarm_enabledA == null ? "" : Encoding.ASCII.GetString(high_alarm_enabledA).TrimEnd('\0').Trim(); }
                set { setBytes(ref high_alarm_enabledA, Encoding.ASCII.GetBytes(value)); }
            }

            public String high_alarm_value
            {
                get { return high_alarm_valueA == null ? "" : Encoding.ASCII.GetString(high_alarm_valueA).TrimEnd('\0').Trim(); }
                set { setBytes(ref high_alarm_valueA, Encoding.ASCII.GetBytes(value)); }
            }

            public String high_warning_enabled
            {
                get { return high_warning_enabledA == null ? "" : Encoding.ASCII.GetString(high_warning_enabledA).TrimEnd('\0').Trim(); }
                set { setBytes(ref high_warning_enabledA, Encoding.ASCII.GetBytes(value)); }
            }

            public String high_warning_value
            {
                get { return high_warning_valueA == null ? "" : Encoding.ASCII.GetString(high_warning_valueA).TrimEnd('\0').Trim(); }
                set { setBytes(ref high_warning_valueA, Encoding.ASCII.GetBytes(value)); }
            }

            public String low_warning_enabled
            {
                get { return low_warning_enabledA == null ? "" : Encoding.ASCII.GetString(low_warning_enabledA).TrimEnd('\0').Trim(); }
                set { setBytes(ref low_warning_enabledA, Encoding.ASCII.GetBytes(value)); }
            }

            public String low_warning_value
            {
                get { return low_warning_valueA == null ? "" : Encoding.ASCII.GetString(low_warning_valueA).TrimEnd('\0').Trim(); }
                set { setBytes(ref low_warning_valueA, Encoding.ASCII.GetBytes(value)); }
            }

            public String low_alarm_enabled
            {
                get { return low_alarm_enabledA == null ? "" : Encoding.ASCII.GetString(low_alarm_enabledA).TrimEnd('\0').Trim(); }
                set { setBytes(ref low_alarm_enabledA, Encoding.ASCII.GetBytes(value)); }
            }

            public String low_alarm_value
            {
                get { return low_alarm_valueA == null ? "" : Encoding.ASCII.GetString(low_alarm_valueA).TrimEnd('\0').Trim(); }
                set { setBytes(ref low_alarm_valueA, Encoding.ASCII.GetBytes(value)); }
            }

            public String low_oor_enabled
            {
                get { return low_oor_enabledA == null ? "" : Encoding.ASCII.GetString(low_oor_enabledA).TrimEnd('\0').Trim(); }
                set { setBytes(ref low_oor_enabledA, Encoding.ASCII.GetBytes(value)); }
            }

            public String low_oor_value
            {
                get { return low_oor_valueA == null ? "" : Encoding.ASCII.GetString(low_oor_valueA).TrimEnd('\0').Trim(); }
                set { setBytes(ref low_oor_valueA, Encoding.ASCII.GetBytes(value)); }
            }

            public String report_alarm
            {
                get { return report_alarmA == null ? "" : Encoding.ASCII.GetString(report_alarmA).TrimEnd('\0').Trim(); }
                set { setBytes(ref report_alarmA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Four bytes wide: "12345" would be stored and read back as "1234".
            /// </summary>
            public String alarm_priority
            {
                get { return alarm_priorityA == null ? "" : Encoding.ASCII.GetString(alarm_priorityA).TrimEnd('\0').Trim(); }
                set { setBytes(ref alarm_priorityA, Encoding.ASCII.GetBytes(value)); }
            }

            public String alarm_site
            {
                get { return alarm_siteA == null ? "" : Encoding.ASCII.GetString(alarm_siteA).TrimEnd('\0').Trim(); }
                set { setBytes(ref alarm_siteA, Encoding.ASCII.GetBytes(value)); }
            }

            public String alarm_service
            {
                get { return alarm_serviceA == null ? "" : Encoding.ASCII.GetString(alarm_serviceA).TrimEnd('\0').Trim(); }
                set { setBytes(ref alarm_serviceA, Encoding.ASCII.GetBytes(value)); }
            }

            public String report_history
            {
                get { return report_historyA == null ? "" : Encoding.ASCII.GetString(report_historyA).TrimEnd('\0').Trim(); }
                set { setBytes(ref report_historyA, Encoding.ASCII.GetBytes(value)); }
            }

            public String report_force_history
            {
                get { return report_force_historyA == null ? "" : Encoding.ASCII.GetString(report_force_historyA).TrimEnd('\0').Trim(); }
                set { setBytes(ref report_force_historyA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Six bytes, as is minimum_period; longer input is cut at six characters.
            /// </summary>
            public String force_period
            {
                get { return force_periodA == null ? "" : Encoding.ASCII.GetString(force_periodA).TrimEnd('\0').Trim(); }
                set { setBytes(ref force_periodA, Encoding.ASCII.GetBytes(value)); }
            }

            public String minimum_period
            {
                get { return minimum_periodA == null ? "" : Encoding.ASCII.GetString(minimum_periodA).TrimEnd('\0').Trim(); }
                set { setBytes(ref minimum_periodA, Encoding.ASCII.GetBytes(value)); }
            }

            public String history_expire_days
            {
                get { return history_expire_daysA == null ? "" : Encoding.ASCII.GetString(history_expire_daysA).TrimEnd('\0').Trim(); }
                set { setBytes(ref history_expire_daysA, Encoding.ASCII.GetBytes(value)); }
            }

            public String history_dead_band
            {
                get { return history_dead_bandA == null ? "" : Encoding.ASCII.GetString(history_dead_bandA).TrimEnd('\0').Trim(); }
                set { setBytes(ref history_dead_bandA, Encoding.ASCII.GetBytes(value)); }
            }

            public String history_site
            {
                get { return history_siteA == null ? "" : Encoding.ASCII.GetString(history_siteA).TrimEnd('\0').Trim(); }
                set { setBytes(ref history_siteA, Encoding.ASCII.GetBytes(value)); }
            }

            public String history_service
            {
                get { return history_serviceA == null ? "" : Encoding.ASCII.GetString(history_serviceA).TrimEnd('\0').Trim(); }
                set { setBytes(ref history_serviceA, Encoding.ASCII.GetBytes(value)); }
            }

            public String system_number
            {
                get { return system_numberA == null ? "" : Encoding.ASCII.GetString(system_numberA).TrimEnd('\0').Trim(); }
                set { setBytes(ref system_numberA, Encoding.ASCII.GetBytes(value)); }
            }

            public String backup_site
            {
                get { return backup_siteA == null ? "" : Encoding.ASCII.GetString(backup_siteA).TrimEnd('\0').Trim(); }
                set { setBytes(ref backup_siteA, Encoding.ASCII.GetBytes(value)); }
            }

            public String backup_service
            {
                get { return backup_serviceA == null ? "" : Encoding.ASCII.GetString(backup_serviceA).TrimEnd('\0').Trim(); }
                set { setBytes(ref backup_serviceA, Encoding.ASCII.GetBytes(value)); }
            }

            public String analog_display_top
            {
                get { return analog_display_topA == null ? "" : Encoding.ASCII.GetString(analog_display_topA).TrimEnd('\0').Trim(); }
                set { setBytes(ref analog_display_topA, Encoding.ASCII.GetBytes(value)); }
            }

            public String analog_display_bottom
            {
                get { return analog_display_bottomA == null ? "" : Encoding.ASCII.GetString(analog_display_bottomA).TrimEnd('\0').Trim(); }
                set { setBytes(ref analog_display_bottomA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// The twenty spare fields are each 32 bytes and follow the same getter and setter
            /// pattern as every other field here.
            /// </summary>
            public String spare_01
            {
                get { return spare_01A == null ? "" : Encoding.ASCII.GetString(spare_01A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_01A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_02
            {
                get { return spare_02A == null ? "" : Encoding.ASCII.GetString(spare_02A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_02A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_03
            {
                get { return spare_03A == null ? "" : Encoding.ASCII.GetString(spare_03A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_03A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_04
            {
                get { return spare_04A == null ? "" : Encoding.ASCII.GetString(spare_04A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_04A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_05
            {
                get { return spare_05A == null ? "" : Encoding.ASCII.GetString(spare_05A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_05A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_06
            {
                get { return spare_06A == null ? "" : Encoding.ASCII.GetString(spare_06A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_06A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_07
            {
                get { return spare_07A == null ? "" : Encoding.ASCII.GetString(spare_07A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_07A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_08
            {
                get { return spare_08A == null ? "" : Encoding.ASCII.GetString(spare_08A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_08A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_09
            {
                get { return spare_09A == null ? "" : Encoding.ASCII.GetString(spare_09A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_09A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_10
            {
                get { return spare_10A == null ? "" : Encoding.ASCII.GetString(spare_10A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_10A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_11
            {
                get { return spare_11A == null ? "" : Encoding.ASCII.GetString(spare_11A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_11A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_12
            {
                get { return spare_12A == null ? "" : Encoding.ASCII.GetString(spare_12A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_12A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_13
            {
                get { return spare_13A == null ? "" : Encoding.ASCII.GetString(spare_13A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_13A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_14
            {
                get { return spare_14A == null ? "" : Encoding.ASCII.GetString(spare_14A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_14A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_15
            {
                get { return spare_15A == null ? "" : Encoding.ASCII.GetString(spare_15A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_15A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_16
            {
                get { return spare_16A == null ? "" : Encoding.ASCII.GetString(spare_16A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_16A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_17
            {
                get { return spare_17A == null ? "" : Encoding.ASCII.GetString(spare_17A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_17A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_18
            {
                get { return spare_18A == null ? "" : Encoding.ASCII.GetString(spare_18A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_18A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_19
            {
                get { return spare_19A == null ? "" : Encoding.ASCII.GetString(spare_19A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_19A, Encoding.ASCII.GetBytes(value)); }
            }

            public String spare_20
            {
                get { return spare_20A == null ? "" : Encoding.ASCII.GetString(spare_20A).TrimEnd('\0').Trim(); }
                set { setBytes(ref spare_20A, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Allocates every array at its SizeConst length. setBytes needs a non-null destination
            /// of the right size, and the marshaled layout needs arrays that match SizeConst.
            /// </summary>
            public CM_2A_GROUP()
            {
                sigA = new Byte[2];
                scan_periodA = new Byte[8];
                invert_digital_senseA = new Byte[1];
                digital_alarm_stringA = new Byte[16];
                digital_norm_stringA = new Byte[16];
                high_oor_enabledA = new Byte[1];
                high_oor_valueA = new Byte[16];
                high_alarm_enabledA = new Byte[1];
                high_alarm_valueA = new Byte[16];
                high_warning_enabledA = new Byte[1];
                high_warning_valueA = new Byte[16];
                low_warning_enabledA = new Byte[1];
                low_warning_valueA = new Byte[16];
                low_alarm_enabledA = new Byte[1];
                low_alarm_valueA = new Byte[16];
                low_oor_enabledA = new Byte[1];
                low_oor_valueA = new Byte[16];
                report_alarmA = new Byte[1];
                alarm_priorityA = new Byte[4];
                alarm_siteA = new Byte[8];
                alarm_serviceA = new Byte[8];
                report_historyA = new Byte[1];
                report_force_historyA = new Byte[1];
                force_periodA = new Byte[6];
                minimum_periodA = new Byte[6];
                history_expire_daysA = new Byte[4];
                history_dead_bandA = new Byte[16];
                history_siteA = new Byte[8];
                history_serviceA = new Byte[8];
                system_numberA = new Byte[4];
                backup_siteA = new Byte[8];
                backup_serviceA = new Byte[8];
                analog_display_topA = new Byte[16];
                analog_display_bottomA = new Byte[16];
                spare_01A = new Byte[32];
                spare_02A = new Byte[32];
                spare_03A = new Byte[32];
                spare_04A = new Byte[32];
                spare_05A = new Byte[32];
                spare_06A = new Byte[32];
                spare_07A = new Byte[32];
                spare_08A = new Byte[32];
                spare_09A = new Byte[32];
                spare_10A = new Byte[32];
                spare_11A = new Byte[32];
                spare_12A = new Byte[32];
                spare_13A = new Byte[32];
                spare_14A = new Byte[32];
                spare_15A = new Byte[32];
                spare_16A = new Byte[32];
                spare_17A = new Byte[32];
                spare_18A = new Byte[32];
                spare_19A = new Byte[32];
                spare_20A = new Byte[32];
            }

            /// <summary>
            /// Chains to the parameterless constructor first so every array exists before the
            /// property setters copy into it. GetString throws SerializationException if a key is
            /// missing from the info.
            /// </summary>
            protected CM_2A_GROUP(SerializationInfo info, StreamingContext context)
                : this()
            {
                sig = info.GetString("sig");
                scan_period = info.GetString("scan_period");
                invert_digital_sense = info.GetString("invert_digital_sense");
                digital_alarm_string = info.GetString("digital_alarm_string");
                digital_norm_string = info.GetString("digital_norm_string");
                high_oor_enabled = info.GetString("high_oor_enabled");
                high_oor_value = info.GetString("high_oor_value");
                high_alarm_enabled = info.GetString("high_alarm_enabled");
                high_alarm_value = info.GetString("high_alarm_value");
                high_warning_enabled = info.GetString("high_warning_enabled");
                high_warning_value = info.GetString("high_warning_value");
                low_warning_enabled = info.GetString("low_warning_enabled");
                low_warning_value = info.GetString("low_warning_value");
                low_alarm_enabled = info.GetString("low_alarm_enabled");
                low_alarm_value = info.GetString("low_alarm_value");
                low_oor_enabled = info.GetString("low_oor_enabled");
                low_oor_value = info.GetString("low_oor_value");
                report_alarm = info.GetString("report_alarm");
                alarm_priority = info.GetString("alarm_priority");
                alarm_site = info.GetString("alarm_site");
                alarm_service = info.GetString("alarm_service");
                report_history = info.GetString("report_history");
                report_force_history = info.GetString("report_force_history");
                force_period = info.GetString("force_period");
                minimum_period = info.GetString("minimum_period");
                history_expire_days = info.GetString("history_expire_days");
                history_dead_band = info.GetString("history_dead_band");
                history_site = info.GetString("history_site");
                history_service = info.GetString("history_service");
                system_number = info.GetString("system_number");
                backup_site = info.GetString("backup_site");
                backup_service = info.GetString("backup_service");
                analog_display_top = info.GetString("analog_display_top");
                analog_display_bottom = info.GetString("analog_display_bottom");
                spare_01 = info.GetString("spare_01");
                spare_02 = info.GetString("spare_02");
                spare_03 = info.GetString("spare_03");
                spare_04 = info.GetString("spare_04");
                spare_05 = info.GetString("spare_05");
                spare_06 = info.GetString("spare_06");
                spare_07 = info.GetString("spare_07");
                spare_08 = info.GetString("spare_08");
                spare_09 = info.GetString("spare_09");
                spare_10 = info.GetString("spare_10");
                spare_11 = info.GetString("spare_11");
                spare_12 = info.GetString("spare_12");
                spare_13 = info.GetString("spare_13");
                spare_14 = info.GetString("spare_14");
                spare_15 = info.GetString("spare_15");
                spare_16 = info.GetString("spare_16");
                spare_17 = info.GetString("spare_17");
                spare_18 = info.GetString("spare_18");
                spare_19 = info.GetString("spare_19");
                spare_20 = info.GetString("spare_20");
            }

            /// <summary>
            /// Prints every property as a quoted value on its own line, with blank lines separating
            /// the signature, the digital, limit, alarm, history, routing and spare groups.
            /// </summary>
            public override String ToString()
            {
                StringBuilder text = new StringBuilder();
                text.Append("sig:                   \"").Append(sig).Append('"').AppendLine().AppendLine();
                text.Append("scan_period:           \"").Append(scan_period).Append('"').AppendLine();
                text.Append("invert_digital_sense:  \"").Append(invert_digital_sense).Append('"').AppendLine();
                text.Append("digital_alarm_string:  \"").Append(digital_alarm_string).Append('"').AppendLine();
                text.Append("digital_norm_string:   \"").Append(digital_norm_string).Append('"').AppendLine().AppendLine();
                text.Append("high_oor_enabled:      \"").Append(high_oor_enabled).Append('"').AppendLine();
                text.Append("high_oor_value:        \"").Append(high_oor_value).Append('"').AppendLine();
                text.Append("high_alarm_enabled:    \"").Append(high_alarm_enabled).Append('"').AppendLine();
                text.Append("high_alarm_value:      \"").Append(high_alarm_value).Append('"').AppendLine();
                text.Append("high_warning_enabled:  \"").Append(high_warning_enabled).Append('"').AppendLine();
                text.Append("high_warning_value:    \"").Append(high_warning_value).Append('"').AppendLine();
                text.Append("low_warning_enabled:   \"").Append(low_warning_enabled).Append('"').AppendLine();
                text.Append("low_warning_value:     \"").Append(low_warning_value).Append('"').AppendLine();
                text.Append("low_alarm_enabled:     \"").Append(low_alarm_enabled).Append('"').AppendLine();
                text.Append("low_alarm_value:       \"").Append(low_alarm_value).Append('"').AppendLine();
                text.Append("low_oor_enabled:       \"").Append(low_oor_enabled).Append('"').AppendLine();
                text.Append("low_oor_value:         \"").Append(low_oor_value).Append('"').AppendLine().AppendLine();
                text.Append("report_alarm:          \"").Append(report_alarm).Append('"').AppendLine();
                text.Append("alarm_priority:        \"").Append(alarm_priority).Append('"').AppendLine();
                text.Append("alarm_site:            \"").Append(alarm_site).Append('"').AppendLine();
                text.Append("alarm_service:         \"").Append(alarm_service).Append('"').AppendLine().AppendLine();
                text.Append("report_history:        \"").Append(report_history).Append('"').AppendLine();
                text.Append("report_force_history:  \"").Append(report_force_history).Append('"').AppendLine();
                text.Append("force_period:          \"").Append(force_period).Append('"').AppendLine();
                text.Append("history_expire_days:   \"").Append(history_expire_days).Append('"').AppendLine();
                text.Append("history_dead_band:     \"").Append(history_dead_band).Append('"').AppendLine().AppendLine();
                text.Append("history_site:          \"").Append(history_site).Append('"').AppendLine();
                text.Append("history_service:       \"").Append(history_service).Append('"').AppendLine();
                text.Append("system_number:         \"").Append(system_number).Append('"').AppendLine();
                text.Append("backup_site:           \"").Append(backup_site).Append('"').AppendLine();
                text.Append("backup_service:        \"").Append(backup_service).Append('"').AppendLine();
                text.Append("analog_display_top:    \"").Append(analog_display_top).Append('"').AppendLine();
                text.Append("analog_display_bottom: \"").Append(analog_display_bottom).Append('"').AppendLine().AppendLine();
                text.Append("spare_01:              \"").Append(spare_01).Append('"').AppendLine();
                text.Append("spare_02:              \"").Append(spare_02).Append('"').AppendLine();
                text.Append("spare_03:              \"").Append(spare_03).Append('"').AppendLine();
                text.Append("spare_04:              \"").Append(spare_04).Append('"').AppendLine();
                text.Append("spare_05:              \"").Append(spare_05).Append('"').AppendLine();
                text.Append("spare_06:              \"").Append(spare_06).Append('"').AppendLine();
                text.Append("spare_07:              \"").Append(spare_07).Append('"').AppendLine();
                text.Append("spare_08:              \"").Append(spare_08).Append('"').AppendLine();
                text.Append("spare_09:              \"").Append(spare_09).Append('"').AppendLine();
                text.Append("spare_10:              \"").Append(spare_10).Append('"').AppendLine();
                text.Append("spare_11:              \"").Append(spare_11).Append('"').AppendLine();
                text.Append("spare_12:              \"").Append(spare_12).Append('"').AppendLine();
                text.Append("spare_13:              \"").Append(spare_13).Append('"').AppendLine();
                text.Append("spare_14:              \"").Append(spare_14).Append('"').AppendLine();
                text.Append("spare_15:              \"").Append(spare_15).Append('"').AppendLine();
                text.Append("spare_16:              \"").Append(spare_16).Append('"').AppendLine();
                text.Append("spare_17:              \"").Append(spare_17).Append('"').AppendLine();
                text.Append("spare_18:              \"").Append(spare_18).Append('"').AppendLine();
                text.Append("spare_19:              \"").Append(spare_19).Append('"').AppendLine();
                text.Append("spare_20:              \"").Append(spare_20).Append('"').AppendLine();
                return text.ToString();
            }

            /// <summary>
            /// The keys written here must match the keys the serialization constructor reads;
            /// renaming one side breaks the round trip for that field.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("sig", sig);
                info.AddValue("scan_period", scan_period);
                info.AddValue("invert_digital_sense", invert_digital_sense);
                info.AddValue("digital_alarm_string", digital_alarm_string);
                info.AddValue("digital_norm_string", digital_norm_string);
                info.AddValue("high_oor_enabled", high_oor_enabled);
                info.AddValue("high_oor_value", high_oor_value);
                info.AddValue("high_alarm_enabled", high_alarm_enabled);
                info.AddValue("high_alarm_value", high_alarm_value);
                info.AddValue("high_warning_enabled", high_warning_enabled);
                info.AddValue("high_warning_value", high_warning_value);
                info.AddValue("low_warning_enabled", low_warning_enabled);
                info.AddValue("low_warning_value", low_warning_value);
                info.AddValue("low_alarm_enabled", low_alarm_enabled);
                info.AddValue("low_alarm_value", low_alarm_value);
                info.AddValue("low_oor_enabled", low_oor_enabled);
                info.AddValue("low_oor_value", low_oor_value);
                info.AddValue("report_alarm", report_alarm);
                info.AddValue("alarm_priority", alarm_priority);
                info.AddValue("alarm_site", alarm_site);
                info.AddValue("alarm_service", alarm_service);
                info.AddValue("report_history", report_history);
                info.AddValue("report_force_history", report_force_history);
                info.AddValue("force_period", force_period);
                info.AddValue("minimum_period", minimum_period);
                info.AddValue("history_expire_days", history_expire_days);
                info.AddValue("history_dead_band", history_dead_band);
                info.AddValue("history_site", history_site);
                info.AddValue("history_service", history_service);
                info.AddValue("system_number", system_number);
                info.AddValue("backup_site", backup_site);
                info.AddValue("backup_service", backup_service);
                info.AddValue("analog_display_top", analog_display_top);
                info.AddValue("analog_display_bottom", analog_display_bottom);
                info.AddValue("spare_01", spare_01);
                info.AddValue("spare_02", spare_02);
                info.AddValue("spare_03", spare_03);
                info.AddValue("spare_04", spare_04);
                info.AddValue("spare_05", spare_05);
                info.AddValue("spare_06", spare_06);
                info.AddValue("spare_07", spare_07);
                info.AddValue("spare_08", spare_08);
                info.AddValue("spare_09", spare_09);
                info.AddValue("spare_10", spare_10);
                info.AddValue("spare_11", spare_11);
                info.AddValue("spare_12", spare_12);
                info.AddValue("spare_13", spare_13);
                info.AddValue("spare_14", spare_14);
                info.AddValue("spare_15", spare_15);
                info.AddValue("spare_16", spare_16);
                info.AddValue("spare_17", spare_17);
                info.AddValue("spare_18", spare_18);
                info.AddValue("spare_19", spare_19);
                info.AddValue("spare_20", spare_20);
            }

            /// <summary>
            /// Uses reflection over the public properties, so the table has one entry per property
            /// keyed by its name, holding its current trimmed string value.
            /// </summary>
            public Hashtable PropertyValues()
            {
                Hashtable values = new Hashtable();
                // GetType() returns the runtime type, so a subclass's extra public properties
                // would also be included; Hashtable.Add throws if two properties share a name.
                foreach (PropertyInfo property in GetType().GetProperties())
                {
                    values.Add(property.Name, property.GetValue(this, null));
                }
                return values;
            }

            /// <summary>
            /// Copies up to dest.Length bytes from src and zeroes the rest. With an 8-byte dest and
            /// "AB", the result is 'A', 'B' and six zero bytes. With "ABCDEFGHIJ", dest holds
            /// "ABCDEFGH" and the zeroing loop does not run, because it starts past the end.
            /// </summary>
            private void setBytes(ref Byte[] dest, Byte[] src)
            {
                Buffer.BlockCopy(src, 0, dest, 0, Math.Min(src.Length, dest.Length));
                // Zeroing clears leftovers from a longer earlier value; without it, setting "AB"
                // over "ABCDEFGH" would leave "ABCDEFGH" unchanged after the first two bytes.
                for (Int32 i = src.Length; i < dest.Length; i++)
                {
                    dest[i] = 0;
                }
            }
        }

        /// <summary>
        /// Same packed sequential layout as CM_2A_GROUP; its eleven arrays total 144 bytes in
        /// declaration order, and changing any SizeConst or order shifts the native offsets.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class CM_HEADER_GROUP : ISerializable
        {
            /// <summary>
            /// Each SizeConst here must equal the constructor's allocation and the fixed length the
            /// getter passes to GetString.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] siteA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] serviceA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] point_idA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            private Byte[] long_idA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] point_versionA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            private Byte[] point_typeA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            private Byte[] descA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] unitsA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private Byte[] cm_record_typeA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private Byte[] L2_point_typeA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            private Byte[] L2_sizeA;

            /// <summary>
            /// Getters decode exactly the declared width, here bytes 0 to 7, which relies on the
            /// constructor having allocated at least that many bytes. Setters go through setBytes
            /// with the same truncation and null padding as CM_2A_GROUP.
            /// </summary>
            public String site
            {
                get { return siteA == null ? "" : Encoding.ASCII.GetString(siteA, 0, 8).TrimEnd('\0').Trim(); }
                set { setBytes(ref siteA, Encoding.ASCII.GetBytes(value)); }
            }

            public String service
            {
                get { return serviceA == null ? "" : Encoding.ASCII.GetString(serviceA, 0, 8).TrimEnd('\0').Trim(); }
                set { setBytes(ref serviceA, Encoding.ASCII.GetBytes(value)); }
            }

            public String point_id
            {
                get { return point_idA == null ? "" : Encoding.ASCII.GetString(point_idA, 0, 8).TrimEnd('\0').Trim(); }
                set { setBytes(ref point_idA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Sixty bytes wide: long ids longer than 60 ASCII characters are cut on assignment.
            /// </summary>
            public String long_id
            {
                get { return long_idA == null ? "" : Encoding.ASCII.GetString(long_idA, 0, 60).TrimEnd('\0').Trim(); }
                set { setBytes(ref long_idA, Encoding.ASCII.GetBytes(value)); }
            }

            public String point_version
            {
                get { return point_versionA == null ? "" : Encoding.ASCII.GetString(point_versionA, 0, 8).TrimEnd('\0').Trim(); }
                set { setBytes(ref point_versionA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Two bytes wide, so only the first two characters of an assigned type are kept.
            /// </summary>
            public String point_type
            {
                get { return point_typeA == null ? "" : Encoding.ASCII.GetString(point_typeA, 0, 2).TrimEnd('\0').Trim(); }
                set { setBytes(ref point_typeA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Twenty-four bytes wide; the description is cut at 24 characters.
            /// </summary>
            public String desc
            {
                get { return descA == null ? "" : Encoding.ASCII.GetString(descA, 0, 24).TrimEnd('\0').Trim(); }
                set { setBytes(ref descA, Encoding.ASCII.GetBytes(value)); }
            }

            public String units
            {
                get { return unitsA == null ? "" : Encoding.ASCII.GetString(unitsA, 0, 8).TrimEnd('\0').Trim(); }
                set { setBytes(ref unitsA, Encoding.ASCII.GetBytes(value)); }
            }

            public String cm_record_type
            {
                get { return cm_record_typeA == null ? "" : Encoding.ASCII.GetString(cm_record_typeA, 0, 4).TrimEnd('\0').Trim(); }
                set { setBytes(ref cm_record_typeA, Encoding.ASCII.GetBytes(value)); }
            }

            public String L2_point_type
            {
                get { return L2_point_typeA == null ? "" : Encoding.ASCII.GetString(L2_point_typeA, 0, 8).TrimEnd('\0').Trim(); }
                set { setBytes(ref L2_point_typeA, Encoding.ASCII.GetBytes(value)); }
            }

            public String L2_size
            {
                get { return L2_sizeA == null ? "" : Encoding.ASCII.GetString(L2_sizeA, 0, 6).TrimEnd('\0').Trim(); }
                set { setBytes(ref L2_sizeA, Encoding.ASCII.GetBytes(value)); }
            }

            /// <summary>
            /// Allocates each array at its SizeConst length so the getters' fixed-length decoding
            /// and setBytes both find arrays of the expected size.
            /// </summary>
            public CM_HEADER_GROUP()
            {
                siteA = new Byte[8];
                serviceA = new Byte[8];
                point_idA = new Byte[8];
                long_idA = new Byte[60];
                point_versionA = new Byte[8];
                point_typeA = new Byte[2];
                descA = new Byte[24];
                unitsA = new Byte[8];
                cm_record_typeA = new Byte[4];
                L2_point_typeA = new Byte[8];
                L2_sizeA = new Byte[6];
            }

            /// <summary>
            /// Chains to this() so the arrays exist before the setters copy into them. A missing
            /// key makes GetString throw SerializationException.
            /// </summary>
            protected CM_HEADER_GROUP(SerializationInfo info, StreamingContext context)
                : this()
            {
                site = info.GetString("site");
                service = info.GetString("service");
                point_id = info.GetString("point_id");
                long_id = info.GetString("long_id");
                point_version = info.GetString("point_version");
                point_type = info.GetString("point_type");
                desc = info.GetString("desc");
                units = info.GetString("units");
                cm_record_type = info.GetString("cm_record_type");
                L2_point_type = info.GetString("L2_point_type");
                L2_size = info.GetString("L2_size");
            }

            /// <summary>
            /// One quoted line per field, in a fixed order and without blank separator lines.
            /// </summary>
            public override String ToString()
            {
                StringBuilder text = new StringBuilder();
                text.Append("site:           \"").Append(site).Append('"').AppendLine();
                text.Append("service:        \"").Append(service).Append('"').AppendLine();
                text.Append("point_id:       \"").Append(point_id).Append('"').AppendLine();
                text.Append("long_id:        \"").Append(long_id).Append('"').AppendLine();
                text.Append("point_version:  \"").Append(point_version).Append('"').AppendLine();
                text.Append("desc:           \"").Append(desc).Append('"').AppendLine();
                text.Append("units:          \"").Append(units).Append('"').AppendLine();
                text.Append("cm_record_type: \"").Append(cm_record_type).Append('"').AppendLine();
                text.Append("L2_point_type:  \"").Append(L2_point_type).Append('"').AppendLine();
                text.Append("L2_size:        \"").Append(L2_size).Append('"').AppendLine();
                return text.ToString();
            }

            /// <summary>
            /// Keys must match those read by the serialization constructor for each field to
            /// survive a round trip.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("site", site);
                info.AddValue("service", service);
                info.AddValue("point_id", point_id);
                info.AddValue("long_id", long_id);
                info.AddValue("point_version", point_version);
                info.AddValue("point_type", point_type);
                info.AddValue("desc", desc);
                info.AddValue("units", units);
                info.AddValue("cm_record_type", cm_record_type);
                info.AddValue("L2_point_type", L2_point_type);
                info.AddValue("L2_size", L2_size);
            }

            /// <summary>
            /// Builds a name-to-value table by reflection over the public properties, giving the
            /// trimmed string of each header field.
            /// </summary>
            public Hashtable PropertyValues()
            {
                Hashtable values = new Hashtable();
                foreach (PropertyInfo property in GetType().GetProperties())
                {
                    values.Add(property.Name, property.GetValue(this, null));
                }
                return values;
            }

            /// <summary>
            /// Same copy-then-zero logic as CM_2A_GROUP.setBytes: values longer than the field are
            /// cut, and shorter ones are padded with zero bytes so no earlier content remains.
            /// </summary>
            private void setBytes(ref Byte[] dest, Byte[] src)
            {
                Buffer.BlockCopy(src, 0, dest, 0, Math.Min(src.Length, dest.Length));
                for (Int32 i = src.Length; i < dest.Length; i++)
                {
                    dest[i] = 0;
                }
            }
        }

        #endregion
    }
}
