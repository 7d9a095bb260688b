using System;


namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary> 
    /// Exception that describes errors detected by the eDNA .NET API
    /// </summary>
    public class EzDNAApiNetException : ApplicationException
    {
        /// <summary>
        /// Create EzDNAApiNetException that
        /// returns neither an exception message nor an eDNA return value.  Use only
        /// when there is was a failure but no specific reason for the failure that
        /// can be captured.
        /// </summary>
        public EzDNAApiNetException()
        : base()
        {
        }

        /// <summary>
        /// Create EzDNAApiNetException that
        /// returns exception message but not an eDNA return value. Use only
        /// when there is was a failure but no eDNA return value available.
        /// </summary>
        /// <param name="message">
        /// Explanation of the error condition.  This is returned by the
        /// .Message method.
        /// </param>
        public EzDNAApiNetException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Create EzDNAApiNetException that returns an exception message and 
        /// the eDNAReturnValue.
        /// </summary>
        /// <param name="message">
        /// Explanation of the error condition.  This is returned by the
        /// .Message method.
        /// </param>
        /// <param name="eDNAReturnValue">
        /// Return value from an eDNA function call.  This is returned with
        /// the .eDNAReturnValue property.
        /// </param>
        public EzDNAApiNetException(string message, int eDNAReturnValue)
        : base(message)
        {
            _returnValue = eDNAReturnValue;
            // Marks the code as supplied, even when it is 0, so the property reports it rather
            // than the sentinel.
            _returnValueSet = true;
        }

        /// <summary>
        /// Create EzDNAApiNetException that returns an exception message and an inner exception.
        /// </summary>
        /// <param name="message">
        /// Explanation of the error condition.  This is returned by the .Message method.
        /// </param>
        /// <param name="innerException">
        /// The Exception that was the cause of this exception.  This can be of any valid exception
        /// class.  The inner exception is returned by the .InnerException method.
        /// </param>
        public EzDNAApiNetException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Return the return value from an eDNA or EzDNA function call that experienced and error.
        /// </summary>
        /// <see cref="EzDNAApiNetException(string, int)">
        /// Use the eDNAReturnValue constructor to set this property.
        /// </see>
        public int eDNAReturnValue
        {
            get
            {
                // The flag alone decides whether a code exists; _returnValue is never inspected
                // for that.
                if (!_returnValueSet)
                {
                    // With no return code set, this sentinel is reported instead, so a real return
                    // code of Int32.MinValue cannot be told apart from no code at all.
                    return Int32.MinValue;
                }
                return _returnValue;
            }
        }

        private int _returnValue;
        /// <summary>
        /// Kept apart from _returnValue because that field defaults to 0, which could be a genuine
        /// return code. Only the (string, int) constructor sets it; every other constructor leaves
        /// it false.
        /// </summary>
        private bool _returnValueSet;
    }
}
