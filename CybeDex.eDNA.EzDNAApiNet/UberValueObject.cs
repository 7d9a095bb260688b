using System;
using System.Linq;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// UberValueObject C# object to handle 5 types of data from a tag.
    /// </summary>
    public class UberValueObject
    {
        /// <summary>
        /// UberValueObject C# object to handle 5 types of data from a tag.
        /// </summary>
        public UberValueObject()
        {
            // A new object starts as an empty string value with an empty multi-state object, so
            // ToString and Equals work before any data is set.
            uberDataTypeEnum = UberDataTypeEnum.UDR_DATA_TYPE_STRING;
            strValue = "";
            multiStateObject = new MultiStateObject();
        }

        /// <summary>
        /// UberValueObject constructor given data that is sent to/from the EzDNAApi.  The data type
        /// and value byte from EzDNAApi are the inputs.  This UberValueObject code will do its magic.
        /// </summary>
        /// <param name="inDataType">UberDataTypeEnum</param>
        /// <param name="inValueByte">byte data, often 2 or 4 or 8 bytes long.</param>
        /// <param name="valueAsString">Supplied value as a string.  This is not always supplied.</param>
        public UberValueObject(byte inDataType, byte[] inValueByte, string valueAsString = null)
        {
            // The defaults are set before InitializeData because that method's switch assigns
            // nothing for an unrecognised type code. With such a code, the value fields keep these
            // defaults.
            uberDataTypeEnum = UberDataTypeEnum.UDR_DATA_TYPE_STRING;
            strValue = "";
            multiStateObject = new MultiStateObject();

            InitializeData(inDataType, inValueByte, valueAsString);
        }

        /// <summary>
        /// Standard Equals that every object has.  This UberValueObject has extra data so we need to compare
        /// everything.
        /// </summary>
        /// <param name="otherUberObject">The other UberValueObject to compare to this one.</param>
        public override bool Equals(Object otherUberObject)
        {
            // GetType is compared exactly, so an instance of a derived class never equals a base
            // instance.
            if (otherUberObject == null || otherUberObject.GetType() != this.GetType())
            {
                return false;
            }

            UberValueObject otherUberObjectCast = (UberValueObject)otherUberObject;
            // Objects of different data types are unequal even when their values would convert to
            // each other, for example a double 1.0 and a float 1.0.
            if (this.uberDataTypeEnum != otherUberObjectCast.uberDataTypeEnum)
            {
                return false;
            }

            // Only the field that belongs to the current data type is compared. The other fields
            // may differ between two objects that are equal.
            switch (this.uberDataTypeEnum)
            {
                case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                    return (this.strValue == otherUberObjectCast.strValue);
                case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                    return (this.dValue == otherUberObjectCast.dValue);
                case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                    return (this.fValue == otherUberObjectCast.fValue);
                case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                    return (this.i64Value == otherUberObjectCast.i64Value);
                case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:
                    return this.multiStateObject.Equals(otherUberObjectCast.multiStateObject);
            }

            // This is reached only when the type value is outside the five handled cases.
            return false;
        }

        /// <summary>
        /// Another standard C# method that needs to be overrided.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the same field that Equals compares for the data type.
            switch (this.uberDataTypeEnum)
            {
                case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                    return this.strValue == null ? 0 : this.strValue.GetHashCode();
                case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                    return this.dValue.GetHashCode();
                case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                    return this.fValue.GetHashCode();
                case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                    return this.i64Value.GetHashCode();
                case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:
                    return this.multiStateObject.GetHashCode();
            }

            return 0;
        }
        /// <summary>
        /// get the string of whatever data value this UberValueObject is.  The data type can be queried from
        /// this object to cast the return value if desired.
        /// </summary>
        public override String ToString()
        {
            // The text comes from the field selected by the current data type. Number formatting
            // follows the current culture. An unhandled type gives "".
            switch (this.uberDataTypeEnum)
            {
                case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                    return this.strValue;
                case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                    return this.dValue.ToString();
                case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                    return this.fValue.ToString();
                case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                    return this.i64Value.ToString();
                case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:
                    return this.multiStateObject.ToString();
            }

            return "";
        }

        /// <summary>
        /// Given the incoming EzDNAApi data types, create the correct UberValueObject framework.
        /// </summary>
        private void InitializeData(byte inDataType, byte[] inValueByte, string valueAsString = null)
        {
            // The byte is cast without validation. Values that are not defined enum members fall
            // through the switch and leave the type-specific fields unset.
            uberDataTypeEnum = (UberDataTypeEnum)inDataType;
            switch (uberDataTypeEnum)
            {
                case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                    strValue = Encoding.Default.GetString(inValueByte).TrimEnd('\0');
                    // Text shorter than a number's width leaves that number at 0.
                    dValue = inValueByte.Length < 8 ? 0 : BitConverter.ToDouble(inValueByte, 0);
                    fValue = inValueByte.Length < 4 ? 0 : BitConverter.ToSingle(inValueByte, 0);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                    // BitConverter reads in the machine's byte order starting at offset 0. It
                    // needs at least 8 bytes here, 4 for a single and 8 for an Int64. A shorter
                    // array throws ArgumentException, and a null array throws
                    // ArgumentNullException.
                    dValue = BitConverter.ToDouble(inValueByte, 0);
                    // The float copy can lose precision. For example, 0.1 as a double becomes
                    // about 0.100000001 as a float. Equals for the DOUBLE type compares dValue
                    // only.
                    fValue = Convert.ToSingle(dValue);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                    fValue = BitConverter.ToSingle(inValueByte, 0);
                    // Widening float to double is exact, so dValue equals fValue here.
                    dValue = Convert.ToDouble(fValue);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                    i64Value = BitConverter.ToInt64(inValueByte, 0);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:
                    // valueAsString is used only for multi-state values. The other types ignore
                    // it.
                    multiStateObject.InitializeData(inValueByte, valueAsString);
                    break;
            }
        }

        /// <summary>
        /// Data type of the uberDataTypeEnum.  Could be string, double, float, int64.
        /// </summary>
        public UberDataTypeEnum uberDataTypeEnum { get; set; }

        /// <summary>
        /// String version of value if it is a string.
        /// </summary>
        public string strValue { get; set; }

        /// <summary>
        /// Double version of value if it is a double.
        /// </summary>
        public double dValue { get; set; }

        /// <summary>
        /// Float version of value if it is a float.
        /// </summary>
        public float fValue { get; set; }

        /// <summary>
        /// Int64 version of value if it is an int64.
        /// </summary>
        public Int64 i64Value { get; set; }

        /// <summary>
        /// MultiStateObject to verify a multi-state tag.
        /// </summary>
        public MultiStateObject multiStateObject { get; set; }
    }
}
