/*
 * Holds a multi-state reading as a numeric state plus its label text, with value equality on both
 * parts. InitializeData fills both parts from a raw byte buffer, or takes the label from the
 * caller instead.
 */
using System;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    public class MultiStateObject
    {
        public ushort usValue { get; set; }
        public string strValue { get; set; }

        public MultiStateObject()
        {
            usValue = 0;
            strValue = "";
        }

        public override bool Equals(object otherMultiStateObject)
        {
            // Matching on the exact runtime type means a subclass instance never equals a base
            // instance.
            if (otherMultiStateObject == null || otherMultiStateObject.GetType() != this.GetType())
                return false;

            MultiStateObject other = (MultiStateObject)otherMultiStateObject;
            return (this.usValue == other.usValue && this.strValue == other.strValue );
        }

        public override int GetHashCode()
        {
            // Equal objects give equal hashes; a null strValue contributes 0, so only usValue
            // counts.
            return usValue ^ (strValue == null ? 0 : strValue.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", usValue, strValue);
        }

        internal void InitializeData(byte[] inValueByte, string valueAsString = null)
        {
            // The first 8 bytes are read as a double and rounded to ushort, so 3.0 gives 3; values
            // outside 0 to 65535 make Convert throw.
            usValue = Convert.ToUInt16(BitConverter.ToDouble(inValueByte, 0));
            if (valueAsString == null)
            {
                // Decodes 14 bytes starting at offset 2, so the buffer must hold at least 16
                // bytes.
                strValue = Encoding.Default.GetString(inValueByte, 2, 14).TrimEnd(new[] { '\0' }).Trim();
            }
            else
                strValue = valueAsString;
        }
    }
}
