/*
 * Wraps two native libraries through P/Invoke: ezdnaapi.dll, whose EzChad calls take no server URL
 * argument, and ednaxmlremote.dll, whose query and change calls take an HTTP server URL each time.
 * Most lookups follow one cycle: a query call returns an integer Key, a Size call gives the record
 * count, a Rec call reads one record by zero-based index, and a RemoveKey call releases the set.
 * GetInstanceByParent and GetInstanceByClass run that whole cycle. Each managed Rec wrapper
 * allocates fixed-capacity StringBuilder buffers, passes their lengths, trims the text on a zero
 * return and empties the string outputs on any other return. Native status codes reach the caller
 * unchanged.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Holds no managed state: every member is static, and the only state lives behind the native
    /// calls, such as the record sets named by each Key. A Key is paired with the RemoveKey call of
    /// its own query family, as the helpers pair GetChadInstance with GetChadInstanceRemoveKey.
    /// </summary>
    public static class CHaD
    {
        /// <summary>
        /// Converted with Convert.ToInt32 before it reaches native code, so each member's value is
        /// its position: GetParent 0, GetClass 1, GetPath 2, GetInstance 3. Reordering or inserting
        /// members changes the number sent.
        /// </summary>
        public enum InstanceParameterType
        {
            GetParent,
            GetClass,
            GetPath,
            GetInstance
        }

        /// <summary>
        /// Sent to the native point query as its integer position, GetInstance 0 through GetClass
        /// 4, so member order fixes the number passed; for example GetDescription goes out as 2.
        /// </summary>
        public enum PointParameterType
        {
            GetInstance,
            GetPoint,
            GetDescription,
            GetAttribute,
            GetClass
        }

        /// <summary>
        /// Its only member, GetValue, converts to 0 when EzChadGetInstAttribute passes it to native
        /// code.
        /// </summary>
        public enum AttributeParameterType
        {
            GetValue
        }

        /// <summary>
        /// Public and called directly; the int it returns is the native status code, with no
        /// managed handling around it.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadResolveServerUrl")]
        public static extern int EzChadResolveServerUrl();
        /// <summary>
        /// Passes the URL text straight through; the native result is returned unchanged.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadSetServerUrl")]
        public static extern int EzChadSetServerUrl(string CHaDServerURL);
        /// <summary>
        /// Private because the public overload below takes the port as a string and validates it
        /// before narrowing it to ushort.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadSetServerUrlIpPort")]
        private static extern int EzChadSetServerUrlIpPort(string IP_Address, ushort Port);
        /// <summary>
        /// Validates Port before narrowing it: each failed check returns -1 without calling native
        /// code, so -1 from this method may come from managed validation as well as from the native
        /// call. For example "8080" passes every check and reaches native code as 8080, "70000"
        /// fails the range check and "80a" fails the digit check. A null Port throws at the Length
        /// access.
        /// </summary>
        public static int EzChadSetServerUrlIpPort(string IP_Address, string Port)
        {
            // At most five characters keeps the later Convert.ToUInt32 call from overflowing,
            // since the largest five-digit string, 99999, fits in uint; an empty string would make
            // that conversion throw, so it is refused here.
            if (Port.Length > 5 || Port.Length == 0)
            {
                return -1;
            }
            // Rejects signs, spaces and separators, so text such as "-1" or " 80" returns -1
            // instead of reaching the conversion.
            foreach (char ch in Port)
            {
                if (!char.IsDigit(ch))
                {
                    return -1;
                }
            }
            // Five digits can still exceed ushort: "65535" passes and "65536" returns -1, so
            // Convert.ToUInt16 on the next line cannot overflow.
            if (Convert.ToUInt32(Port) > ushort.MaxValue)
            {
                return -1;
            }
            // Convert.ToUInt16 parses the same digits a second time; the checks above are what let
            // it succeed.
            return EzChadSetServerUrlIpPort(IP_Address, Convert.ToUInt16(Port));
        }

        [DllImport("ezdnaapi.dll", EntryPoint="EzChadLoadServer")]
        public static extern int EzChadLoadServer();
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadUnloadServer")]
        public static extern int EzChadUnloadServer();
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetServerUrl")]
        private static extern int EzChadGetServerUrl(StringBuilder ServerURL, ushort ServerURLLength);
        /// <summary>
        /// Reads the URL into a 1024-character buffer. On a zero return the text is trimmed; on any
        /// other return ChadServerURL is the empty string, so the returned code, not an empty URL,
        /// is what tells a failure apart.
        /// </summary>
        public static int EzChadGetServerUrl(out string ChadServerURL)
        {
            StringBuilder strServerURL = new StringBuilder(1024);
            // The length passed to native code is the buffer capacity plus one, so 1024 gives
            // 1025. The cast to ushort matches the native signature, and a capacity above 65534
            // would wrap.
            int result = EzChadGetServerUrl(strServerURL, (ushort) (strServerURL.Capacity + 1));
            // Only zero counts as success; any nonzero code, positive or negative, takes the
            // empty-string path.
            if (result == 0)
            {
                // TrimEnd('\0') strips trailing NUL characters left from the native buffer.
                // Trim() then removes surrounding whitespace.
                ChadServerURL = strServerURL.ToString().TrimEnd('\0').Trim();
                return result;
            }
            // An out parameter must be assigned on every path, so the failure branch sets the
            // empty string before returning the native code.
            ChadServerURL = "";
            return result;
        }

        [DllImport("ezdnaapi.dll", EntryPoint="EzChadIsServerConnected")]
        public static extern int EzChadIsServerConnected();
        /// <summary>
        /// Lengths in this signature are int, unlike the ushort of EzChadGetServerUrl, so the
        /// wrapper needs no narrowing cast.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadSplitReference")]
        private static extern int EzChadSplitReference(string Reference, StringBuilder ControlName, int ControlNameLength, StringBuilder InstanceName, int InstanceNameLength, StringBuilder AttributeName, int AttributeNameLength);
        /// <summary>
        /// Splits Reference in native code into three parts, each written to its own 1024-character
        /// buffer. All three outputs are set together: either all trimmed results on zero, or all
        /// empty strings on any other code.
        /// </summary>
        public static int EzChadSplitReference(string Reference, out string ControlName, out string InstanceName, out string AttributeName)
        {
            StringBuilder strControlName = new StringBuilder(1024);
            StringBuilder strInstanceName = new StringBuilder(1024);
            StringBuilder strAttributeName = new StringBuilder(1024);
            int result = EzChadSplitReference(Reference, strControlName, strControlName.Capacity + 1, strInstanceName, strInstanceName.Capacity + 1, strAttributeName, strAttributeName.Capacity + 1);
            if (result == 0)
            {
                // For example native text "  Tank1" followed by NUL characters becomes "Tank1":
                // the NULs go first, then the leading spaces.
                ControlName = strControlName.ToString().TrimEnd('\0').Trim();
                InstanceName = strInstanceName.ToString().TrimEnd('\0').Trim();
                AttributeName = strAttributeName.ToString().TrimEnd('\0').Trim();
                return result;
            }
            // Failure empties all three, so an empty AttributeName alone does not tell a reference
            // with no attribute part from a failed split; only the returned code does.
            ControlName = "";
            InstanceName = "";
            AttributeName = "";
            return result;
        }

        [DllImport("ezdnaapi.dll", EntryPoint="EzChadSplitInstAttribPath")]
        private static extern int EzChadSplitInstAttribPath(string Path, StringBuilder InstanceName, int InstanceNameLength, StringBuilder AttributeName, int AttributeNameLength);
        /// <summary>
        /// Same pattern as EzChadSplitReference with two parts: Path goes in, and InstanceName and
        /// AttributeName come back trimmed on zero or empty on any other code.
        /// </summary>
        public static int EzChadSplitInstAttribPath(string Path, out string InstanceName, out string AttributeName)
        {
            StringBuilder strInstanceName = new StringBuilder(1024);
            StringBuilder strAttributeName = new StringBuilder(1024);
            int result = EzChadSplitInstAttribPath(Path, strInstanceName, strInstanceName.Capacity + 1, strAttributeName, strAttributeName.Capacity + 1);
            if (result == 0)
            {
                InstanceName = strInstanceName.ToString().TrimEnd('\0').Trim();
                AttributeName = strAttributeName.ToString().TrimEnd('\0').Trim();
                return result;
            }
            InstanceName = "";
            AttributeName = "";
            return result;
        }

        /// <summary>
        /// Private signature that takes ParameterType as an int; the public overload converts
        /// InstanceParameterType to it.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstance")]
        private static extern int EzChadGetInstance(int ParameterType, string Server, string Parent, int ParentId, string Class, int ClassId, string Path, string Instance, int InstanceId, out int Key);
        /// <summary>
        /// Opens an instance query and returns its Key for EzChadGetInstanceSize,
        /// EzChadGetInstanceRec and EzChadGetInstanceRemoveKey. The enum goes out as its integer
        /// position, for example GetPath as 2, and the native status code is returned unchanged.
        /// </summary>
        public static int EzChadGetInstance(InstanceParameterType ParameterType, string Server, string Parent, int ParentId, string Class, int ClassId, string Path, string Instance, int InstanceId, out int Key)
        {
            return EzChadGetInstance(Convert.ToInt32(ParameterType), "", Parent, ParentId, Class, ClassId, Path, Instance, InstanceId, out Key);
        }

        /// <summary>
        /// Its result is the record total for Key, read by index from zero with
        /// EzChadGetInstanceRec in the same way GetInstanceByParent uses the remote Size and Rec
        /// calls.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstanceSize")]
        public static extern int EzChadGetInstanceSize(int Key);
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstanceRec")]
        private static extern int EzChadGetInstanceRec(int Key, int Record, StringBuilder Server, int ServerLength, StringBuilder Parent, int ParentLength, out int ParentId, StringBuilder Class, int ClassLength, out int ClassId, StringBuilder Path, int PathLength, StringBuilder Instance, int InstanceLength, out int InstanceId);
        /// <summary>
        /// Reads one record of an instance set into five 300-character buffers plus three integer
        /// IDs. On success the strings are trimmed; on failure every output, strings and IDs alike,
        /// is reset, so values left by a failed native call never reach the caller.
        /// </summary>
        public static int EzChadGetInstanceRec(int Key, int Record, out string Server, out string Parent, out int ParentId, out string Class, out int ClassId, out string Path, out string Instance, out int InstanceId)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strParent = new StringBuilder(300);
            StringBuilder strClass = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strInstance = new StringBuilder(300);
            // Record selects the entry within the set named by Key; each buffer's length argument
            // is its capacity plus one, 301 here.
            int result = EzChadGetInstanceRec(Key, Record, strServer, strServer.Capacity + 1, strParent, strParent.Capacity + 1, out ParentId, strClass, strClass.Capacity + 1, out ClassId, strPath, strPath.Capacity + 1, strInstance, strInstance.Capacity + 1, out InstanceId);
            if(result == 0)
            {
                // Trim('\0') strips NUL characters from both ends, unlike the TrimEnd form
                // used in the ednaxmlremote wrappers. The second Trim() removes whitespace.
                Server = strServer.ToString().Trim('\0').Trim();
                Parent = strParent.ToString().Trim('\0').Trim();
                Class = strClass.ToString().Trim('\0').Trim();
                Path = strPath.ToString().Trim('\0').Trim();
                Instance = strInstance.ToString().Trim('\0').Trim();
            }
            else
            {
                Server = "";
                Parent = "";
                // IDs are overwritten here even though the native call already assigned them
                // through out, so a failing call always yields -1 for ParentId, ClassId and
                // InstanceId.
                ParentId = -1;
                Class = "";
                ClassId = -1;
                Path = "";
                Instance = "";
                InstanceId = -1;
            }
            return result;
        }

        /// <summary>
        /// Releases the record set opened by EzChadGetInstance once its records have been read.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstanceRemoveKey")]
        public static extern int EzChadGetInstanceRemoveKey(int Key);
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstAttribute")]
        private static extern int EzChadGetInstAttribute(int ParameterType, int FullValue, string Server, string Parent, string Instance, int InstanceId, string Attribute, int AttributeId, string Path, out int Key);
        /// <summary>
        /// Opens an attribute query for an instance. FullValue becomes 1 or 0 because the native
        /// signature takes an int, and ParameterType becomes 0, the only value
        /// AttributeParameterType has. The returned Key feeds EzChadGetInstAttributeSize and the
        /// three record readers below: the full reader, the Base reader and the PtData reader.
        /// </summary>
        public static int EzChadGetInstAttribute(AttributeParameterType ParameterType, bool FullValue, string Server, string Parent, string Instance, int InstanceId, string Attribute, int AttributeId, string Path, out int Key)
        {
            return EzChadGetInstAttribute(Convert.ToInt32(ParameterType), FullValue ? 1 : 0, "", Parent, Instance, InstanceId, Attribute, AttributeId, Path, out Key);
        }

        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstAttributeSize")]
        public static extern int EzChadGetInstAttributeSize(int Key);
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstAttributeRec")]
        private static extern int EzChadGetInstAttributeRec(int Key, int Record, StringBuilder Server, int ServerLength, StringBuilder Parent, int ParentLength, out int ParentId, StringBuilder Instance, int InstanceLength, out int InstanceId, StringBuilder Attribute, int AttributeLength, out int AttributeId, StringBuilder Path, int PathLength, StringBuilder Type, int TypeLength, out int IsArray, StringBuilder Value, int ValueLength, StringBuilder DataSource, int DataSourceLength, StringBuilder DataPointValueAsString, int DataPointValueAsStringLength, out double DataPointValueAsDouble, StringBuilder DataPointTimeAsString, int DataPointTimeAsStringLength, out int DataPointTimeAsInt, StringBuilder DataPointStatusAsString, int DataPointStatusAsStringLength, out ushort DataPointStatusAsUshort, StringBuilder DataPointDescription, int DataPointDescriptionLength, StringBuilder DataPointUnits, int DataPointUnitsLength, out int RetVal);
        /// <summary>
        /// Reads every field of one attribute record in a single call, the union of what
        /// EzChadGetInstAttributeRecBase and EzChadGetInstAttributeRecPtData return. The eight
        /// descriptive strings use 300-character buffers, while the data point strings use smaller
        /// ones: 64 for the value text, 32 for time and units, 128 for status and description. On
        /// failure every string becomes empty, IDs and RetVal become -1 and the numeric readings
        /// become zero.
        /// </summary>
        public static int EzChadGetInstAttributeRec(int Key, int Record, out string Server, out string Parent, out int ParentId, out string Instance, out int InstanceId, out string Attribute, out int AttributeId, out string Path, out string Type, out bool IsArray, out string Value, out string DataSource, out string DataPointValueAsString, out double DataPointValueAsDouble, out string DataPointTimeAsString, out int DataPointTimeAsInt, out string DataPointStatusAsString, out ushort DataPointStatusAsUshort, out string DataPointDescription, out string DataPointUnits, out int RetVal)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strParent = new StringBuilder(300);
            StringBuilder strInstance = new StringBuilder(300);
            StringBuilder strAttribute = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strType = new StringBuilder(300);
            StringBuilder strValue = new StringBuilder(300);
            StringBuilder strDataSource = new StringBuilder(300);
            StringBuilder strDataPointValueAsString = new StringBuilder(64);
            StringBuilder strDataPointTimeAsString = new StringBuilder(32);
            StringBuilder strDataPointStatusAsString = new StringBuilder(128);
            StringBuilder strDataPointDescription = new StringBuilder(128);
            StringBuilder strDataPointUnits = new StringBuilder(32);
            // The native function reports the array flag as an int; it is held here and turned
            // into a bool after the call.
            int isArrayFlag = 0;
            // RetVal is a second status beside the function result: on success it passes through
            // as the native code wrote it, and on failure it is forced to -1.
            int result = EzChadGetInstAttributeRec(Key, Record, strServer, strServer.Capacity + 1, strParent, strParent.Capacity + 1, out ParentId, strInstance, strInstance.Capacity + 1, out InstanceId, strAttribute, strAttribute.Capacity + 1, out AttributeId, strPath, strPath.Capacity + 1, strType, strType.Capacity + 1, out isArrayFlag, strValue, strValue.Capacity + 1, strDataSource, strDataSource.Capacity + 1, strDataPointValueAsString, strDataPointValueAsString.Capacity + 1, out DataPointValueAsDouble, strDataPointTimeAsString, strDataPointTimeAsString.Capacity + 1, out DataPointTimeAsInt, strDataPointStatusAsString, strDataPointStatusAsString.Capacity + 1, out DataPointStatusAsUshort, strDataPointDescription, strDataPointDescription.Capacity + 1, strDataPointUnits, strDataPointUnits.Capacity + 1, out RetVal);
            if(result == 0)
            {
                Server = strServer.ToString().Trim('\0').Trim();
                Parent = strParent.ToString().Trim('\0').Trim();
                Instance = strInstance.ToString().Trim('\0').Trim();
                Attribute = strAttribute.ToString().Trim('\0').Trim();
                Path = strPath.ToString().Trim('\0').Trim();
                Type = strType.ToString().Trim('\0').Trim();
                // Any nonzero flag maps to true, not only 1; a native value of 2 also gives
                // IsArray true.
                IsArray = isArrayFlag != 0;
                Value = strValue.ToString().Trim('\0').Trim();
                DataSource = strDataSource.ToString().Trim('\0').Trim();
                DataPointValueAsString = strDataPointValueAsString.ToString().Trim('\0').Trim();
                DataPointTimeAsString = strDataPointTimeAsString.ToString().Trim('\0').Trim();
                DataPointStatusAsString = strDataPointStatusAsString.ToString().Trim('\0').Trim();
                DataPointDescription = strDataPointDescription.ToString().Trim('\0').Trim();
                DataPointUnits = strDataPointUnits.ToString().Trim('\0').Trim();
            }
            else
            {
                Server = "";
                Parent = "";
                ParentId = -1;
                Instance = "";
                InstanceId = -1;
                Attribute = "";
                AttributeId = -1;
                Path = "";
                Type = "";
                IsArray = false;
                Value = "";
                DataSource = "";
                DataPointValueAsString = "";
                // Numeric readings fall back to zero rather than -1, so on failure
                // DataPointValueAsDouble 0.0 and DataPointTimeAsInt 0 look the same as genuine
                // zero readings unless the return code is checked.
                DataPointValueAsDouble = 0.0;
                DataPointTimeAsString = "";
                DataPointTimeAsInt = 0;
                DataPointStatusAsString = "";
                DataPointStatusAsUshort = 0;
                DataPointDescription = "";
                DataPointUnits = "";
                RetVal = -1;
            }
            return result;
        }

        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstAttributeRecBase")]
        private static extern int EzChadGetInstAttributeRecBase(int Key, int Record, StringBuilder Server, int ServerLength, StringBuilder Parent, int ParentLength, out int ParentId, StringBuilder Instance, int InstanceLength, out int InstanceId, StringBuilder Attribute, int AttributeLength, out int AttributeId, StringBuilder Path, int PathLength, StringBuilder Type, int TypeLength, out int IsArray, StringBuilder Value, int ValueLength, StringBuilder DataSource, int DataSourceLength, out int RetVal);
        /// <summary>
        /// Reads only the descriptive part of an attribute record, without the data point fields,
        /// using the same 300-character buffers, the same trimming and the same failure defaults as
        /// EzChadGetInstAttributeRec.
        /// </summary>
        public static int EzChadGetInstAttributeRecBase(int Key, int Record, out string Server, out string Parent, out int ParentId, out string Instance, out int InstanceId, out string Attribute, out int AttributeId, out string Path, out string Type, out bool IsArray, out string Value, out string DataSource, out int RetVal)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strParent = new StringBuilder(300);
            StringBuilder strInstance = new StringBuilder(300);
            StringBuilder strAttribute = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strType = new StringBuilder(300);
            StringBuilder strValue = new StringBuilder(300);
            StringBuilder strDataSource = new StringBuilder(300);
            int isArrayFlag = 0;
            int result = EzChadGetInstAttributeRecBase(Key, Record, strServer, strServer.Capacity + 1, strParent, strParent.Capacity + 1, out ParentId, strInstance, strInstance.Capacity + 1, out InstanceId, strAttribute, strAttribute.Capacity + 1, out AttributeId, strPath, strPath.Capacity + 1, strType, strType.Capacity + 1, out isArrayFlag, strValue, strValue.Capacity + 1, strDataSource, strDataSource.Capacity + 1, out RetVal);
            if(result == 0)
            {
                Server = strServer.ToString().Trim('\0').Trim();
                Parent = strParent.ToString().Trim('\0').Trim();
                Instance = strInstance.ToString().Trim('\0').Trim();
                Attribute = strAttribute.ToString().Trim('\0').Trim();
                Path = strPath.ToString().Trim('\0').Trim();
                Type = strType.ToString().Trim('\0').Trim();
                // Same conversion as in the full reader: nonzero means true.
                IsArray = isArrayFlag != 0;
                Value = strValue.ToString().Trim('\0').Trim();
                DataSource = strDataSource.ToString().Trim('\0').Trim();
            }
            else
            {
                Server = "";
                Parent = "";
                ParentId = -1;
                Instance = "";
                InstanceId = -1;
                Attribute = "";
                AttributeId = -1;
                Path = "";
                Type = "";
                IsArray = false;
                Value = "";
                DataSource = "";
                RetVal = -1;
            }
            return result;
        }

        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstAttributeRecPtData")]
        private static extern int EzChadGetInstAttributeRecPtData(int Key, int Record, StringBuilder DataPointValueAsString, int DataPointValueAsStringLength, out double DataPointValueAsDouble, StringBuilder DataPointTimeAsString, int DataPointTimeAsStringLength, out int DataPointTimeAsInt, StringBuilder DataPointStatusAsString, int DataPointStatusAsStringLength, out ushort DataPointStatusAsUshort, StringBuilder DataPointDescription, int DataPointDescriptionLength, StringBuilder DataPointUnits, int DataPointUnitsLength, out int RetVal);
        /// <summary>
        /// Reads only the data point part of an attribute record: value as text and as double, time
        /// as text and as int, status as text and as ushort, plus description and units. Buffer
        /// sizes match those of EzChadGetInstAttributeRec; on failure the strings are emptied, the
        /// numbers become zero and RetVal becomes -1.
        /// </summary>
        public static int EzChadGetInstAttributeRecPtData(int Key, int Record, out string DataPointValueAsString, out double DataPointValueAsDouble, out string DataPointTimeAsString, out int DataPointTimeAsInt, out string DataPointStatusAsString, out ushort DataPointStatusAsUshort, out string DataPointDescription, out string DataPointUnits, out int RetVal)
        {
            // The length argument for this 64-character buffer is 65, and for the 32-character
            // ones 33.
            StringBuilder strDataPointValueAsString = new StringBuilder(64);
            StringBuilder strDataPointTimeAsString = new StringBuilder(32);
            StringBuilder strDataPointStatusAsString = new StringBuilder(128);
            StringBuilder strDataPointDescription = new StringBuilder(128);
            StringBuilder strDataPointUnits = new StringBuilder(32);
            int result = EzChadGetInstAttributeRecPtData(Key, Record, strDataPointValueAsString, strDataPointValueAsString.Capacity + 1, out DataPointValueAsDouble, strDataPointTimeAsString, strDataPointTimeAsString.Capacity + 1, out DataPointTimeAsInt, strDataPointStatusAsString, strDataPointStatusAsString.Capacity + 1, out DataPointStatusAsUshort, strDataPointDescription, strDataPointDescription.Capacity + 1, strDataPointUnits, strDataPointUnits.Capacity + 1, out RetVal);
            if(result == 0)
            {
                DataPointValueAsString = strDataPointValueAsString.ToString().Trim('\0').Trim();
                DataPointTimeAsString = strDataPointTimeAsString.ToString().Trim('\0').Trim();
                DataPointStatusAsString = strDataPointStatusAsString.ToString().Trim('\0').Trim();
                DataPointDescription = strDataPointDescription.ToString().Trim('\0').Trim();
                DataPointUnits = strDataPointUnits.ToString().Trim('\0').Trim();
            }
            else
            {
                DataPointValueAsString = "";
                DataPointValueAsDouble = 0.0;
                DataPointTimeAsString = "";
                DataPointTimeAsInt = 0;
                DataPointStatusAsString = "";
                DataPointStatusAsUshort = 0;
                DataPointDescription = "";
                DataPointUnits = "";
                RetVal = -1;
            }
            return result;
        }

        /// <summary>
        /// Releases the record set opened by EzChadGetInstAttribute.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadGetInstAttributeRemoveKey")]
        public static extern int EzChadGetInstAttributeRemoveKey(int Key);
        /// <summary>
        /// Private form with the native entry point's own name; the public wrapper below is named
        /// EzChadGetPoint.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzGetChadPointEx")]
        private static extern int EzGetChadPointEx(int ParameterType, string Server, string Parent, string Instance, int InstanceId, string Attribute, string Class, string Point, string Description, string DataSource, string SourceType, out int Key);
        /// <summary>
        /// The public name EzChadGetPoint maps to the native entry point EzGetChadPointEx, and the
        /// Size, Rec and RemoveKey members below are renamed the same way, so the native exports
        /// carry the EzGetChadPointEx names. The enum goes out as its position, for example
        /// GetAttribute as 3, and all other arguments pass through unchanged.
        /// </summary>
        public static int EzChadGetPoint(PointParameterType ParameterType, string Server, string Parent, string Instance, int InstanceId, string Attribute, string Class, string Point, string Description, string DataSource, string SourceType, out int Key)
        {
            return EzGetChadPointEx(Convert.ToInt32(ParameterType), Server, Parent, Instance, InstanceId, Attribute, Class, Point, Description, DataSource, SourceType, out Key);
        }

        /// <summary>
        /// Public name EzChadGetPointSize, native entry point EzGetChadPointExSize.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzGetChadPointExSize")]
        public static extern int EzChadGetPointSize(int Key);
        [DllImport("ezdnaapi.dll", EntryPoint="EzGetChadPointExRec")]
        private static extern int EzGetChadPointExRec(int Key, int Record, StringBuilder Server, int ServerLength, StringBuilder Point, int PointLength, StringBuilder Description, int DescriptionLength, out int PointId, StringBuilder Class, int ClassLength, out int ClassId, StringBuilder Attribute, int AttributeLength, out int AttributeId, StringBuilder Path, int PathLength, StringBuilder DataSource, int DataSourceLength, StringBuilder SourceType, int SourceTypeLength);
        /// <summary>
        /// Reads one point record. The buffers differ from the 300 used elsewhere: 512 for Point
        /// and Path and 256 for the rest, giving length arguments of 513 and 257. On failure the
        /// strings are emptied and PointId, ClassId and AttributeId are set to -1.
        /// </summary>
        public static int EzChadGetPointRec(int Key, int Record, out string Server, out string Point, out string Description, out int PointId, out string Class, out int ClassId, out string Attribute, out int AttributeId, out string Path, out string DataSource, out string SourceType)
        {
            StringBuilder strServer = new StringBuilder(256);
            StringBuilder strPoint = new StringBuilder(512);
            StringBuilder strDescription = new StringBuilder(256);
            StringBuilder strClass = new StringBuilder(256);
            StringBuilder strAttribute = new StringBuilder(256);
            StringBuilder strPath = new StringBuilder(512);
            StringBuilder strDataSource = new StringBuilder(256);
            StringBuilder strSourceType = new StringBuilder(256);
            int result = EzGetChadPointExRec(Key, Record, strServer, strServer.Capacity + 1, strPoint, strPoint.Capacity + 1, strDescription, strDescription.Capacity + 1, out PointId, strClass, strClass.Capacity + 1, out ClassId, strAttribute, strAttribute.Capacity + 1, out AttributeId, strPath, strPath.Capacity + 1, strDataSource, strDataSource.Capacity + 1, strSourceType, strSourceType.Capacity + 1);
            if(result == 0)
            {
                Server = strServer.ToString().Trim('\0').Trim();
                Point = strPoint.ToString().Trim('\0').Trim();
                Description = strDescription.ToString().Trim('\0').Trim();
                Class = strClass.ToString().Trim('\0').Trim();
                Attribute = strAttribute.ToString().Trim('\0').Trim();
                Path = strPath.ToString().Trim('\0').Trim();
                DataSource = strDataSource.ToString().Trim('\0').Trim();
                SourceType = strSourceType.ToString().Trim('\0').Trim();
            }
            else
            {
                Server = "";
                Point = "";
                Description = "";
                PointId = -1;
                Class = "";
                ClassId = -1;
                Attribute = "";
                AttributeId = -1;
                Path = "";
                DataSource = "";
                SourceType = "";
            }
            return result;
        }

        /// <summary>
        /// Public name EzChadGetPointRemoveKey, native entry point EzGetChadPointExRemoveKey; it
        /// releases a Key from EzChadGetPoint.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzGetChadPointExRemoveKey")]
        public static extern int EzChadGetPointRemoveKey(int Key);
        /// <summary>
        /// Private, so callers reach it through the DateTime overload at the end of the class,
        /// which formats the date to text.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="EzChadSetEffectiveDate")]
        private static extern int EzChadSetEffectiveDate(string EffectiveDate);
        /// <summary>
        /// From here on the declarations target ednaxmlremote.dll; each public name drops the VB of
        /// its entry point, and each query or change call takes HTTPServerURL first. ClassID comes
        /// back through out, and AddChadClassAttribute and AddChadInstance each accept a ClassID
        /// next to the class name.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="AddChadClassVB")]
        public static extern int AddChadClass(string HTTPServerURL, string Server, string Parent, int ParentID, string Class, out int ClassID);
        /// <summary>
        /// ArrayFlag is a plain int here, unlike the bool the EzChad readers hand back, so callers
        /// do that conversion themselves; AttributeID comes back through out.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="AddChadClassAttributeVB")]
        public static extern int AddChadClassAttribute(string HTTPServerURL, string Server, string Class, int ClassID, string Attribute, string Type, int ArrayFlag, int MaxArrayLength, string ArrayQualifier, out int AttributeID);
        /// <summary>
        /// Takes both a parent and a class, each by name and ID, and returns the new InstanceID
        /// through out.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="AddChadInstanceVB")]
        public static extern int AddChadInstance(string HTTPServerURL, string Server, string Parent, int ParentID, string Class, int ClassID, string Instance, out int InstanceID);
        /// <summary>
        /// Takes the same arguments as UpdateChadInstanceAttribVal below, naming instance,
        /// attribute and value each by text and by ID.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="AddChadInstanceAttribValVB")]
        public static extern int AddChadInstanceAttribVal(string HTTPServerURL, string Server, string Parent, string Instance, int InstanceID, string Attribute, int AttributeID, string AttribVal, int AttribValID, string DataSource);
        /// <summary>
        /// Takes only IDs: an InstanceID such as AddChadInstance returns, and a PointID such as
        /// AddChadDataPoint or AddChadeDnaDataPoint returns.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="AddChadInstanceDataPointVB")]
        public static extern int AddChadInstanceDataPoint(string HTTPServerURL, string Server, int InstanceID, int PointID);
        /// <summary>
        /// Returns PointID through out; it differs from AddChadeDnaDataPoint below by its
        /// DataSource argument.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="AddChadDataPointVB")]
        public static extern int AddChadDataPoint(string HTTPServerURL, string Server, string DataSource, string Point, string ShortPoint, string Description, out int PointID);
        /// <summary>
        /// Same arguments as AddChadDataPoint minus DataSource.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="AddChadeDnaDataPointVB")]
        public static extern int AddChadeDnaDataPoint(string HTTPServerURL, string Server, string Point, string ShortPoint, string Description, out int PointID);
        /// <summary>
        /// The Delete calls have no out values and return only the native status code.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="DeleteChadClassVB")]
        public static extern int DeleteChadClass(string HTTPServerURL, string Server, string Class, int ClassID);
        [DllImport("ednaxmlremote.dll", EntryPoint="DeleteChadClassAttributeVB")]
        public static extern int DeleteChadClassAttribute(string HTTPServerURL, string Server, string Class, int ClassID, string Attribute, int AttributeID);
        [DllImport("ednaxmlremote.dll", EntryPoint="DeleteChadInstanceVB")]
        public static extern int DeleteChadInstance(string HTTPServerURL, string Server, string Parent, string Instance, int InstanceID);
        [DllImport("ednaxmlremote.dll", EntryPoint="DeleteChadInstanceAttribValVB")]
        public static extern int DeleteChadInstanceAttribVal(string HTTPServerURL, string Server, string Parent, string Instance, int InstanceID, string Attribute, int AttributeID);
        /// <summary>
        /// Link removal by IDs only, matching the arguments of AddChadInstanceDataPoint.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="DeleteChadInstanceDataPointVB")]
        public static extern int DeleteChadInstanceDataPoint(string HTTPServerURL, string Server, int InstanceID, int PointID);
        /// <summary>
        /// Same argument list as AddChadInstanceAttribVal.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="UpdateChadInstanceAttribValVB")]
        public static extern int UpdateChadInstanceAttribVal(string HTTPServerURL, string Server, string Parent, string Instance, int InstanceID, string Attribute, int AttributeID, string AttribVal, int AttribValID, string DataSource);
        /// <summary>
        /// Private raw form; the public overload owns the buffer.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetLastChadErrorVB")]
        private static extern int GetLastChadError(StringBuilder sbError, int ErrorSize);
        /// <summary>
        /// Reads the last error text into a 1024-character buffer. Unlike the record readers, Error
        /// is trimmed and returned on every path, whatever the result, so it can hold text even
        /// when the code is nonzero.
        /// </summary>
        public static int GetLastChadError(out string Error)
        {
            StringBuilder strError = new StringBuilder(1024);
            int result = GetLastChadError(strError, strError.Capacity + 1);
            Error = strError.ToString().TrimEnd('\0').Trim();
            return result;
        }

        /// <summary>
        /// ParamType is a raw int here; GetInstanceByParent passes 0 and GetInstanceByClass passes
        /// 1, the same numbers InstanceParameterType.GetParent and GetClass convert to.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstanceVB")]
        public static extern int GetChadInstance(string HTTPServerURL, int ParamType, string Server, string Parent, int ParentID, string Class, int ClassID, string Path, string Instance, int InstanceID, out int Key);
        /// <summary>
        /// GetInstanceByParent and GetInstanceByClass use its result as the record count and loop
        /// from 0 up to it.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstanceVBSize")]
        public static extern int GetChadInstanceSize(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstanceVBRec")]
        private static extern int GetChadInstanceRec(int Key, int Record, StringBuilder Server, int LenServer, StringBuilder Parent, int LenParent, out int ParentID, StringBuilder Class, int LenClass, out int ClassID, StringBuilder Path, int LenPath, StringBuilder Instance, int LenInstance, out int InstanceID);
        /// <summary>
        /// Remote counterpart of EzChadGetInstanceRec with the same 300-character buffers. On
        /// failure only the strings are emptied; ParentID, ClassID and InstanceID keep whatever the
        /// native call wrote, so the return code, not the IDs, marks a failed read.
        /// </summary>
        public static int GetChadInstanceRec(int Key, int Record, out string Server, out string Parent, out int ParentID, out string Class, out int ClassID, out string Path, out string Instance, out int InstanceID)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strParent = new StringBuilder(300);
            StringBuilder strClass = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strInstance = new StringBuilder(300);
            int result = GetChadInstanceRec(Key, Record, strServer, strServer.Capacity + 1, strParent, strParent.Capacity + 1, out ParentID, strClass, strClass.Capacity + 1, out ClassID, strPath, strPath.Capacity + 1, strInstance, strInstance.Capacity + 1, out InstanceID);
            if (result == 0)
            {
                // Trim() does not treat NUL as white space, so only trailing NULs are removed
                // here; a NUL at the very start would survive, where the EzChad readers'
                // Trim('\0') would drop it.
                Server = strServer.ToString().TrimEnd('\0').Trim();
                Parent = strParent.ToString().TrimEnd('\0').Trim();
                Class = strClass.ToString().TrimEnd('\0').Trim();
                Path = strPath.ToString().TrimEnd('\0').Trim();
                Instance = strInstance.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Server = "";
            Parent = "";
            Class = "";
            Path = "";
            Instance = "";
            return result;
        }

        /// <summary>
        /// Called by both helper methods once their loops finish.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstanceVBRemoveKey")]
        public static extern int GetChadInstanceRemoveKey(int Key);
        /// <summary>
        /// The public name differs from its entry point GetChadInstanceByAttributeVB. It takes no
        /// Server or ParamType, only class, attribute and value text, and returns a Key.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstanceByAttributeVB")]
        public static extern int GetChadInstanceByAttributeValue(string HTTPServerURL, string ClassName, string AttributeName, string AttributeValue, out int Key);
        /// <summary>
        /// Opens a class query; its Key is read with GetChadClassSize and GetChadClassRec and
        /// released with GetChadClassRemoveKey.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassVB")]
        public static extern int GetChadClass(string HTTPServerURL, int ParamType, string Server, string Parent, int ParentID, string Class, int ClassID, out int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassVBSize")]
        public static extern int GetChadClassSize(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassVBRec")]
        private static extern int GetChadClassRec(int Key, int Record, StringBuilder Server, int LenServer, StringBuilder Parent, int LenParent, out int ParentID, StringBuilder Class, int LenClass, out int ClassID);
        /// <summary>
        /// Reads one class record into three 300-character buffers; on failure the strings are
        /// emptied while ParentID and ClassID keep the native values.
        /// </summary>
        public static int GetChadClassRec(int Key, int Record, out string Server, out string Parent, out int ParentID, out string Class, out int ClassID)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strParent = new StringBuilder(300);
            StringBuilder strClass = new StringBuilder(300);
            int result = GetChadClassRec(Key, Record, strServer, strServer.Capacity + 1, strParent, strParent.Capacity + 1, out ParentID, strClass, strClass.Capacity + 1, out ClassID);
            if (result == 0)
            {
                Server = strServer.ToString().TrimEnd('\0').Trim();
                Parent = strParent.ToString().TrimEnd('\0').Trim();
                Class = strClass.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Server = "";
            Parent = "";
            Class = "";
            return result;
        }

        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassVBRemoveKey")]
        public static extern int GetChadClassRemoveKey(int Key);
        /// <summary>
        /// Opens an attribute listing for one class, by name and ID; its Key is read with
        /// GetChadClassAttributeSize and GetChadClassAttributeRec and released with
        /// GetChadClassAttributeRemoveKey.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassAttributeVB")]
        public static extern int GetChadClassAttribute(string HTTPServerURL, string Server, string Class, int ClassID, out int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassAttributeVBSize")]
        public static extern int GetChadClassAttributeSize(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassAttributeVBRec")]
        private static extern int GetChadClassAttributeRec(int Key, int Record, StringBuilder Server, int ServerSize, StringBuilder Class, int ClassSize, out int ClassID, StringBuilder Attribute, int AttributeSize, out int AttributeID, StringBuilder Type, int TypeSize, out int Inherited, out int ArrayFlag, out int MaxArrayLength, StringBuilder Array, int ArraySize);
        /// <summary>
        /// Reads one class attribute record. The native Array buffer, held in strArray, comes back
        /// as ArrayQualifier, matching the ArrayQualifier argument of AddChadClassAttribute.
        /// Inherited, ArrayFlag and MaxArrayLength arrive as plain ints without conversion, and on
        /// failure only the five strings are emptied.
        /// </summary>
        public static int GetChadClassAttributeRec(int Key, int Record, out string Server, out string Class, out int ClassID, out string Attribute, out int AttributeID, out string Type, out int Inherited, out int ArrayFlag, out int MaxArrayLength, out string ArrayQualifier)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strClass = new StringBuilder(300);
            StringBuilder strAttribute = new StringBuilder(300);
            StringBuilder strType = new StringBuilder(300);
            StringBuilder strArray = new StringBuilder(300);
            int result = GetChadClassAttributeRec(Key, Record, strServer, strServer.Capacity + 1, strClass, strClass.Capacity + 1, out ClassID, strAttribute, strAttribute.Capacity + 1, out AttributeID, strType, strType.Capacity + 1, out Inherited, out ArrayFlag, out MaxArrayLength, strArray, strArray.Capacity + 1);
            if (result == 0)
            {
                Server = strServer.ToString().TrimEnd('\0').Trim();
                Class = strClass.ToString().TrimEnd('\0').Trim();
                Attribute = strAttribute.ToString().TrimEnd('\0').Trim();
                Type = strType.ToString().TrimEnd('\0').Trim();
                ArrayQualifier = strArray.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Server = "";
            Class = "";
            Attribute = "";
            Type = "";
            ArrayQualifier = "";
            return result;
        }

        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadClassAttributeVBRemoveKey")]
        public static extern int GetChadClassAttributeRemoveKey(int Key);
        /// <summary>
        /// Remote counterpart of EzChadGetInstAttribute, but ParamType and FullValue are raw ints,
        /// so callers do the enum and bool conversions themselves.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstAttributeVB")]
        public static extern int GetChadInstAttribute(string HTTPServerURL, int ParamType, int FullValue, string Server, string Parent, string Instance, int InstanceID, string Attribute, int AttributeID, string Path, out int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstAttributeVBSize")]
        public static extern int GetChadInstAttributeSize(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstAttributeVBRec")]
        private static extern int GetChadInstAttributeRec(int Key, int Record, StringBuilder Server, int LenServer, StringBuilder Parent, int LenParent, out int ParentID, StringBuilder Instance, int LenInstance, out int InstanceID, StringBuilder Attribute, int LenAttribute, out int AttributeID, StringBuilder Path, int LenPath, StringBuilder Type, int LenType, out int ArrayFlag, StringBuilder AttributeValue, int LenAttributeValue, StringBuilder DataSource, int LenDataSource, StringBuilder PointValueString, int LenPointValueString, out double PointValue, StringBuilder TimeString, int LenUtcTimeString, out int UtcTime, StringBuilder StatusString, int LenStatusString, out int Status, StringBuilder Description, int LenDescription, StringBuilder Units, int LenUnits, out int RetVal);
        /// <summary>
        /// Reads every field of one remote attribute record. Each buffer holds 300 characters
        /// except Parent, which holds 500, so its length argument is 501. Status comes back as int
        /// where the EzChad reader uses ushort. On failure the thirteen strings are emptied, while
        /// ArrayFlag, PointValue, UtcTime, Status, RetVal and the IDs keep the native values.
        /// </summary>
        public static int GetChadInstAttributeRec(int Key, int Record, out string Server, out string Parent, out int ParentID, out string Instance, out int InstanceID, out string Attribute, out int AttributeID, out string Path, out string Type, out int ArrayFlag, out string AttributeValue, out string DataSource, out string PointValueString, out double PointValue, out string TimeString, out int UtcTime, out string StatusString, out int Status, out string Description, out string Units, out int RetVal)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strParent = new StringBuilder(500);
            StringBuilder strInstance = new StringBuilder(300);
            StringBuilder strAttribute = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strType = new StringBuilder(300);
            StringBuilder strAttributeValue = new StringBuilder(300);
            StringBuilder strDataSource = new StringBuilder(300);
            StringBuilder strPointValueString = new StringBuilder(300);
            StringBuilder strTimeString = new StringBuilder(300);
            StringBuilder strStatusString = new StringBuilder(300);
            StringBuilder strDescription = new StringBuilder(300);
            StringBuilder strUnits = new StringBuilder(300);
            int result = GetChadInstAttributeRec(Key, Record, strServer, strServer.Capacity + 1, strParent, strParent.Capacity + 1, out ParentID, strInstance, strInstance.Capacity + 1, out InstanceID, strAttribute, strAttribute.Capacity + 1, out AttributeID, strPath, strPath.Capacity + 1, strType, strType.Capacity + 1, out ArrayFlag, strAttributeValue, strAttributeValue.Capacity + 1, strDataSource, strDataSource.Capacity + 1, strPointValueString, strPointValueString.Capacity + 1, out PointValue, strTimeString, strTimeString.Capacity + 1, out UtcTime, strStatusString, strStatusString.Capacity + 1, out Status, strDescription, strDescription.Capacity + 1, strUnits, strUnits.Capacity + 1, out RetVal);
            if (result == 0)
            {
                Server = strServer.ToString().TrimEnd('\0').Trim();
                Parent = strParent.ToString().TrimEnd('\0').Trim();
                Instance = strInstance.ToString().TrimEnd('\0').Trim();
                Attribute = strAttribute.ToString().TrimEnd('\0').Trim();
                Path = strPath.ToString().TrimEnd('\0').Trim();
                Type = strType.ToString().TrimEnd('\0').Trim();
                AttributeValue = strAttributeValue.ToString().TrimEnd('\0').Trim();
                DataSource = strDataSource.ToString().TrimEnd('\0').Trim();
                PointValueString = strPointValueString.ToString().TrimEnd('\0').Trim();
                TimeString = strTimeString.ToString().TrimEnd('\0').Trim();
                StatusString = strStatusString.ToString().TrimEnd('\0').Trim();
                Description = strDescription.ToString().TrimEnd('\0').Trim();
                Units = strUnits.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Server = "";
            Parent = "";
            Instance = "";
            Attribute = "";
            Path = "";
            Type = "";
            AttributeValue = "";
            DataSource = "";
            PointValueString = "";
            TimeString = "";
            StatusString = "";
            Description = "";
            Units = "";
            return result;
        }

        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstAttributeVBRecBase")]
        private static extern int GetChadInstAttributeRecBase(int Key, int Record, StringBuilder Server, int LenServer, StringBuilder Parent, int LenParent, out int ParentID, StringBuilder Instance, int LenInstance, out int InstanceID, StringBuilder Attribute, int LenAttribute, out int AttributeID, StringBuilder Path, int LenPath, StringBuilder Type, int LenType, out int ArrayFlag, StringBuilder AttributeValue, int LenAttributeValue, StringBuilder DataSource, int LenDataSource, out int RetVal);
        /// <summary>
        /// Descriptive part only, like EzChadGetInstAttributeRecBase, with every buffer at 300
        /// characters; on failure the eight strings are emptied and ArrayFlag, RetVal and the IDs
        /// keep the native values.
        /// </summary>
        public static int GetChadInstAttributeRecBase(int Key, int Record, out string Server, out string Parent, out int ParentID, out string Instance, out int InstanceID, out string Attribute, out int AttributeID, out string Path, out string Type, out int ArrayFlag, out string AttributeValue, out string DataSource, out int RetVal)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strParent = new StringBuilder(300);
            StringBuilder strInstance = new StringBuilder(300);
            StringBuilder strAttribute = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strType = new StringBuilder(300);
            StringBuilder strAttributeValue = new StringBuilder(300);
            StringBuilder strDataSource = new StringBuilder(300);
            int result = GetChadInstAttributeRecBase(Key, Record, strServer, strServer.Capacity + 1, strParent, strParent.Capacity + 1, out ParentID, strInstance, strInstance.Capacity + 1, out InstanceID, strAttribute, strAttribute.Capacity + 1, out AttributeID, strPath, strPath.Capacity + 1, strType, strType.Capacity + 1, out ArrayFlag, strAttributeValue, strAttributeValue.Capacity + 1, strDataSource, strDataSource.Capacity + 1, out RetVal);
            if (result == 0)
            {
                Server = strServer.ToString().TrimEnd('\0').Trim();
                Parent = strParent.ToString().TrimEnd('\0').Trim();
                Instance = strInstance.ToString().TrimEnd('\0').Trim();
                Attribute = strAttribute.ToString().TrimEnd('\0').Trim();
                Path = strPath.ToString().TrimEnd('\0').Trim();
                Type = strType.ToString().TrimEnd('\0').Trim();
                AttributeValue = strAttributeValue.ToString().TrimEnd('\0').Trim();
                DataSource = strDataSource.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Server = "";
            Parent = "";
            Instance = "";
            Attribute = "";
            Path = "";
            Type = "";
            AttributeValue = "";
            DataSource = "";
            return result;
        }

        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstAttributeVBRecPtData")]
        private static extern int GetChadInstAttributeRecPtData(int Key, int Record, StringBuilder ValueString, int LenValue, out double Value, StringBuilder TimeString, int LenTime, out int UtcTime, StringBuilder StatusString, int LenStatus, out int Status, StringBuilder Description, int LenDescription, StringBuilder Units, int LenUnits, out int RetVal);
        /// <summary>
        /// Data point part only: five 300-character string buffers plus Value, UtcTime, Status and
        /// RetVal from native code. On failure the strings are emptied and the numbers stay as the
        /// native call wrote them.
        /// </summary>
        public static int GetChadInstAttributeRecPtData(int Key, int Record, out string ValueString, out double Value, out string TimeString, out int UtcTime, out string StatusString, out int Status, out string Description, out string Units, out int RetVal)
        {
            StringBuilder strValueString = new StringBuilder(300);
            StringBuilder strTimeString = new StringBuilder(300);
            StringBuilder strStatusString = new StringBuilder(300);
            StringBuilder strDescription = new StringBuilder(300);
            StringBuilder strUnits = new StringBuilder(300);
            int result = GetChadInstAttributeRecPtData(Key, Record, strValueString, strValueString.Capacity + 1, out Value, strTimeString, strTimeString.Capacity + 1, out UtcTime, strStatusString, strStatusString.Capacity + 1, out Status, strDescription, strDescription.Capacity + 1, strUnits, strUnits.Capacity + 1, out RetVal);
            if (result == 0)
            {
                ValueString = strValueString.ToString().TrimEnd('\0').Trim();
                TimeString = strTimeString.ToString().TrimEnd('\0').Trim();
                StatusString = strStatusString.ToString().TrimEnd('\0').Trim();
                Description = strDescription.ToString().TrimEnd('\0').Trim();
                Units = strUnits.ToString().TrimEnd('\0').Trim();
                return result;
            }
            ValueString = "";
            TimeString = "";
            StatusString = "";
            Description = "";
            Units = "";
            return result;
        }

        /// <summary>
        /// Releases a Key from GetChadInstAttribute; it is shared by the full, Base and PtData
        /// readers since all three read the same Key.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadInstAttributeVBRemoveKey")]
        public static extern int GetChadInstAttributeRemoveKey(int Key);
        /// <summary>
        /// Takes no SourceType, unlike GetChadPointEx below; the record readers differ the same
        /// way, with GetChadPointRec returning no SourceType.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointVB")]
        public static extern int GetChadPoint(string HTTPServerURL, int ParamType, string Server, string Parent, string Instance, int InstanceID, string Attribute, string Class, string Point, string Description, string DataSource, out int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointVBRemoveKey")]
        public static extern int GetChadPointRemoveKey(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointVBSize")]
        public static extern int GetChadPointSize(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointVBRec")]
        private static extern int GetChadPointRec(int Key, int Record, StringBuilder Server, int LenServer, StringBuilder Point, int LenPoint, StringBuilder Description, int LenDescription, out int PointID, StringBuilder Class, int LenClass, out int ClassID, StringBuilder Attribute, int LenAttribute, out int AttributeID, StringBuilder Path, int LenPath, StringBuilder DataSource, int LenDataSource);
        /// <summary>
        /// Reads one point record into seven 300-character buffers; on failure the strings are
        /// emptied while PointID, ClassID and AttributeID keep the native values.
        /// </summary>
        public static int GetChadPointRec(int Key, int Record, out string Server, out string Point, out string Description, out int PointID, out string Class, out int ClassID, out string Attribute, out int AttributeID, out string Path, out string DataSource)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strPoint = new StringBuilder(300);
            StringBuilder strDescription = new StringBuilder(300);
            StringBuilder strClass = new StringBuilder(300);
            StringBuilder strAttribute = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strDataSource = new StringBuilder(300);
            int result = GetChadPointRec(Key, Record, strServer, strServer.Capacity + 1, strPoint, strPoint.Capacity + 1, strDescription, strDescription.Capacity + 1, out PointID, strClass, strClass.Capacity + 1, out ClassID, strAttribute, strAttribute.Capacity + 1, out AttributeID, strPath, strPath.Capacity + 1, strDataSource, strDataSource.Capacity + 1);
            if (result == 0)
            {
                Server = strServer.ToString().TrimEnd('\0').Trim();
                Point = strPoint.ToString().TrimEnd('\0').Trim();
                Description = strDescription.ToString().TrimEnd('\0').Trim();
                Class = strClass.ToString().TrimEnd('\0').Trim();
                Attribute = strAttribute.ToString().TrimEnd('\0').Trim();
                Path = strPath.ToString().TrimEnd('\0').Trim();
                DataSource = strDataSource.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Server = "";
            Point = "";
            Description = "";
            Class = "";
            Attribute = "";
            Path = "";
            DataSource = "";
            return result;
        }

        /// <summary>
        /// Same as GetChadPoint plus a SourceType filter; its Key goes with the GetChadPointEx
        /// Size, Rec and RemoveKey calls, not the GetChadPoint ones.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointExVB")]
        public static extern int GetChadPointEx(string HTTPServerURL, int ParamType, string Server, string Parent, string Instance, int InstanceID, string Attribute, string Class, string Point, string Description, string DataSource, string SourceType, out int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointExVBRemoveKey")]
        public static extern int GetChadPointExRemoveKey(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointExVBSize")]
        public static extern int GetChadPointExSize(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetChadPointExVBRec")]
        private static extern int GetChadPointExRec(int Key, int Record, StringBuilder Server, int LenServer, StringBuilder Point, int LenPoint, StringBuilder Description, int LenDescription, out int PointID, StringBuilder Class, int LenClass, out int ClassID, StringBuilder Attribute, int LenAttribute, out int AttributeID, StringBuilder Path, int LenPath, StringBuilder DataSource, int LenDataSource, StringBuilder SourceType, int LenSourceType);
        /// <summary>
        /// Same as GetChadPointRec plus SourceType, with eight 300-character buffers; the EzChad
        /// reader EzChadGetPointRec uses 256 and 512 instead.
        /// </summary>
        public static int GetChadPointExRec(int Key, int Record, out string Server, out string Point, out string Description, out int PointID, out string Class, out int ClassID, out string Attribute, out int AttributeID, out string Path, out string DataSource, out string SourceType)
        {
            StringBuilder strServer = new StringBuilder(300);
            StringBuilder strPoint = new StringBuilder(300);
            StringBuilder strDescription = new StringBuilder(300);
            StringBuilder strClass = new StringBuilder(300);
            StringBuilder strAttribute = new StringBuilder(300);
            StringBuilder strPath = new StringBuilder(300);
            StringBuilder strDataSource = new StringBuilder(300);
            StringBuilder strSourceType = new StringBuilder(300);
            int result = GetChadPointExRec(Key, Record, strServer, strServer.Capacity + 1, strPoint, strPoint.Capacity + 1, strDescription, strDescription.Capacity + 1, out PointID, strClass, strClass.Capacity + 1, out ClassID, strAttribute, strAttribute.Capacity + 1, out AttributeID, strPath, strPath.Capacity + 1, strDataSource, strDataSource.Capacity + 1, strSourceType, strSourceType.Capacity + 1);
            if (result == 0)
            {
                Server = strServer.ToString().TrimEnd('\0').Trim();
                Point = strPoint.ToString().TrimEnd('\0').Trim();
                Description = strDescription.ToString().TrimEnd('\0').Trim();
                Class = strClass.ToString().TrimEnd('\0').Trim();
                Attribute = strAttribute.ToString().TrimEnd('\0').Trim();
                Path = strPath.ToString().TrimEnd('\0').Trim();
                DataSource = strDataSource.ToString().TrimEnd('\0').Trim();
                SourceType = strSourceType.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Server = "";
            Point = "";
            Description = "";
            Class = "";
            Attribute = "";
            Path = "";
            DataSource = "";
            SourceType = "";
            return result;
        }

        /// <summary>
        /// Opens an instance query by parent and hands back the raw Key, which the caller then
        /// reads and releases with GetChadInstanceSize, GetChadInstanceRec and
        /// GetChadInstanceRemoveKey. Empty strings and -1 fill the class, path and instance
        /// arguments.
        /// </summary>
        public static int GetInstanceByParent(string HTTPServerURL, string Parent, int ParentID, out int Key)
        {
            return GetChadInstance(HTTPServerURL, 0, "", Parent, ParentID, "", -1, "", "", -1, out Key);
        }

        /// <summary>
        /// Runs the whole key cycle and returns only the instance names. Instances is null when the
        /// query fails or the set holds no records; otherwise it has one slot per record, and a
        /// slot whose read failed stays null. For a set of three where record 1 fails, the array is
        /// name, null, name.
        /// </summary>
        public static int GetInstanceByParent(string HTTPServerURL, string Parent, int ParentID, out string[] Instances)
        {
            string server;
            string parent;
            string instance;
            string className;
            string path;
            int key;
            int classID;
            int instanceID;
            // Same query as the Key overload above; the loop later reuses the ParentID parameter
            // as an out target, which changes only this method's copy.
            int result = GetChadInstance(HTTPServerURL, 0, "", Parent, ParentID, "", -1, "", "", -1, out key);
            if (result == 0)
            {
                // count comes from the native Size call; zero or a negative value skips the loop
                // and gives a null array.
                int count = GetChadInstanceSize(key);
                if (count > 0)
                {
                    Instances = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        // result is reassigned on every read, so when count is above zero the
                        // method returns the code of the last record read rather than that of the
                        // query; an earlier failed read shows only as a null slot.
                        if ((result = GetChadInstanceRec(key, i, out server, out parent, out ParentID, out className, out classID, out path, out instance, out instanceID)) == 0)
                        {
                            Instances[i] = instance;
                        }
                    }
                }
                else
                {
                    Instances = null;
                }
                // The Key is released on every path where the query succeeded, including the empty
                // set, so this overload never hands a Key back.
                GetChadInstanceRemoveKey(key);
            }
            else
            {
                Instances = null;
            }
            return result;
        }

        /// <summary>
        /// Counterpart of the Key overload by parent: ParamType 1 with Class and ClassID, and empty
        /// strings or -1 for the rest.
        /// </summary>
        public static int GetInstanceByClass(string HTTPServerURL, string Class, int ClassID, out int Key)
        {
            return GetChadInstance(HTTPServerURL, 1, "", "", -1, Class, ClassID, "", "", -1, out Key);
        }

        /// <summary>
        /// Fills Classes with each record's instance name in the same way as GetInstanceByParent:
        /// null on failure or when the set is empty, and a null slot for each unread record.
        /// </summary>
        public static int GetInstanceByClass(string HTTPServerURL, string Class, int ClassID, out string[] Classes)
        {
            string server;
            string parent;
            string className;
            string instance;
            int key;
            string path;
            int parentID;
            int instanceID;
            // Uses ParamType 1; the loop and Key release follow GetInstanceByParent, including a
            // return code taken from the last record read when the set is not empty.
            int result = GetChadInstance(HTTPServerURL, 1, "", "", -1, Class, ClassID, "", "", -1, out key);
            if (result == 0)
            {
                int count = GetChadInstanceSize(key);
                if (count > 0)
                {
                    Classes = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        // ClassID is reused as the out target, and instance here receives the Instance
                        // field of each record.
                        if ((result = GetChadInstanceRec(key, i, out server, out parent, out parentID, out className, out ClassID, out path, out instance, out instanceID)) == 0)
                        {
                            Classes[i] = instance;
                        }
                    }
                }
                else
                {
                    Classes = null;
                }
                GetChadInstanceRemoveKey(key);
            }
            else
            {
                Classes = null;
            }
            return result;
        }

        /// <summary>
        /// Takes nineteen filter strings plus ID, StartIndex and MaxRows and returns a Key, which
        /// is read with GetDnaPointsSize and GetDnaPointsRec and released with
        /// GetDnaPointsRemoveKey.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="GetDnaPointsVB")]
        public static extern int GetDnaPoints(string HTTPServerURL, string Site, string Service, string ShortID, string LongID, string ExtendedID, string Description, string ExtendedDescription, string PointType, string Unit, string ReferenceField01, string ReferenceField02, string ReferenceField03, string ReferenceField04, string ReferenceField05, string ReferenceField06, string ReferenceField07, string ReferenceField08, string ReferenceField09, string ReferenceField10, int ID, int StartIndex, int MaxRows, out int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetDnaPointsVBSize")]
        public static extern int GetDnaPointsSize(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetDnaPointsVBRemoveKey")]
        public static extern int GetDnaPointsRemoveKey(int Key);
        [DllImport("ednaxmlremote.dll", EntryPoint="GetDnaPointsVBRec")]
        private static extern int GetDnaPointsRec(int Key, int Record, StringBuilder Site, int LenSite, StringBuilder Service, int LenService, StringBuilder ShortID, int LenShortID, StringBuilder LongID, int LenLongID, StringBuilder ExtID, int LenExtID, StringBuilder Desc, int LenDesc, StringBuilder ExtDesc, int LenExtDesc, StringBuilder PointType, int LenPointType, StringBuilder Unit, int LenUnit, StringBuilder Ref1, int LenRef1, StringBuilder Ref2, int LenRef2, StringBuilder Ref3, int LenRef3, StringBuilder Ref4, int LenRef4, StringBuilder Ref5, int LenRef5, StringBuilder Ref6, int LenRef6, StringBuilder Ref7, int LenRef7, StringBuilder Ref8, int LenRef8, StringBuilder Ref9, int LenRef9, StringBuilder Ref10, int LenRef10, out int ID);
        /// <summary>
        /// Reads one point row into nineteen buffers sized per field rather than the uniform 300
        /// used elsewhere, for example 3 characters for PointType, passed as length 4, and 251 for
        /// each reference field, passed as 252. On failure every string is emptied while ID keeps
        /// the native value.
        /// </summary>
        public static int GetDnaPointsRec(int Key, int Record, out string Site, out string Service, out string ShortID, out string LongID, out string ExtendedID, out string Description, out string ExtendedDescription, out string PointType, out string Unit, out string ReferenceField01, out string ReferenceField02, out string ReferenceField03, out string ReferenceField04, out string ReferenceField05, out string ReferenceField06, out string ReferenceField07, out string ReferenceField08, out string ReferenceField09, out string ReferenceField10, out int ID)
        {
            StringBuilder strSite = new StringBuilder(10);
            StringBuilder strService = new StringBuilder(10);
            StringBuilder strShortID = new StringBuilder(10);
            StringBuilder strLongID = new StringBuilder(62);
            StringBuilder strExtID = new StringBuilder(152);
            StringBuilder strDesc = new StringBuilder(33);
            StringBuilder strExtDesc = new StringBuilder(230);
            StringBuilder strPointType = new StringBuilder(3);
            StringBuilder strUnit = new StringBuilder(32);
            StringBuilder strRef1 = new StringBuilder(251);
            StringBuilder strRef2 = new StringBuilder(251);
            StringBuilder strRef3 = new StringBuilder(251);
            StringBuilder strRef4 = new StringBuilder(251);
            StringBuilder strRef5 = new StringBuilder(251);
            StringBuilder strRef6 = new StringBuilder(251);
            StringBuilder strRef7 = new StringBuilder(251);
            StringBuilder strRef8 = new StringBuilder(251);
            StringBuilder strRef9 = new StringBuilder(251);
            StringBuilder strRef10 = new StringBuilder(251);
            int result = GetDnaPointsRec(Key, Record, strSite, strSite.Capacity + 1, strService, strService.Capacity + 1, strShortID, strShortID.Capacity + 1, strLongID, strLongID.Capacity + 1, strExtID, strExtID.Capacity + 1, strDesc, strDesc.Capacity + 1, strExtDesc, strExtDesc.Capacity + 1, strPointType, strPointType.Capacity + 1, strUnit, strUnit.Capacity + 1, strRef1, strRef1.Capacity + 1, strRef2, strRef2.Capacity + 1, strRef3, strRef3.Capacity + 1, strRef4, strRef4.Capacity + 1, strRef5, strRef5.Capacity + 1, strRef6, strRef6.Capacity + 1, strRef7, strRef7.Capacity + 1, strRef8, strRef8.Capacity + 1, strRef9, strRef9.Capacity + 1, strRef10, strRef10.Capacity + 1, out ID);
            if (result == 0)
            {
                Site = strSite.ToString().TrimEnd('\0').Trim();
                Service = strService.ToString().TrimEnd('\0').Trim();
                ShortID = strShortID.ToString().TrimEnd('\0').Trim();
                LongID = strLongID.ToString().TrimEnd('\0').Trim();
                ExtendedID = strExtID.ToString().TrimEnd('\0').Trim();
                Description = strDesc.ToString().TrimEnd('\0').Trim();
                ExtendedDescription = strExtDesc.ToString().TrimEnd('\0').Trim();
                PointType = strPointType.ToString().TrimEnd('\0').Trim();
                Unit = strUnit.ToString().TrimEnd('\0').Trim();
                ReferenceField01 = strRef1.ToString().TrimEnd('\0').Trim();
                ReferenceField02 = strRef2.ToString().TrimEnd('\0').Trim();
                ReferenceField03 = strRef3.ToString().TrimEnd('\0').Trim();
                ReferenceField04 = strRef4.ToString().TrimEnd('\0').Trim();
                ReferenceField05 = strRef5.ToString().TrimEnd('\0').Trim();
                ReferenceField06 = strRef6.ToString().TrimEnd('\0').Trim();
                ReferenceField07 = strRef7.ToString().TrimEnd('\0').Trim();
                ReferenceField08 = strRef8.ToString().TrimEnd('\0').Trim();
                ReferenceField09 = strRef9.ToString().TrimEnd('\0').Trim();
                ReferenceField10 = strRef10.ToString().TrimEnd('\0').Trim();
                return result;
            }
            Site = "";
            Service = "";
            ShortID = "";
            LongID = "";
            ExtendedID = "";
            Description = "";
            ExtendedDescription = "";
            PointType = "";
            Unit = "";
            ReferenceField01 = "";
            ReferenceField02 = "";
            ReferenceField03 = "";
            ReferenceField04 = "";
            ReferenceField05 = "";
            ReferenceField06 = "";
            ReferenceField07 = "";
            ReferenceField08 = "";
            ReferenceField09 = "";
            ReferenceField10 = "";
            return result;
        }

        /// <summary>
        /// Takes the same nineteen filters and ID as GetDnaPoints but no StartIndex or MaxRows, and
        /// reports through an int Total instead of a Key.
        /// </summary>
        [DllImport("ednaxmlremote.dll", EntryPoint="SearchDnaPointVB")]
        public static extern int SearchDnaPoint(string HTTPServerURL, string Site, string Service, string ShortID, string LongID, string ExtendedID, string Description, string ExtendedDescription, string PointType, string Unit, string ReferenceField01, string ReferenceField02, string ReferenceField03, string ReferenceField04, string ReferenceField05, string ReferenceField06, string ReferenceField07, string ReferenceField08, string ReferenceField09, string ReferenceField10, int ID, out int Total);
        /// <summary>
        /// Formats EffectiveDate with DateTime.ToString(), which uses the current culture's general
        /// date and time pattern, so the text sent to native code depends on the thread culture:
        /// the same date comes out month first under en-US and day first under en-GB.
        /// </summary>
        public static int EzChadSetEffectiveDate(DateTime EffectiveDate)
        {
            return EzChadSetEffectiveDate(EffectiveDate.ToString());
        }
    }
}
