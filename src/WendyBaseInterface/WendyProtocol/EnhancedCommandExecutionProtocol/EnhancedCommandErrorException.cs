/*
 * Exception holding the numeric error code of a failed enhanced command.
 */
using System;

namespace WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol
{
    #region Exceptions
    public class EnhancedCommandErrorException : Exception
    {
        public EnhancedCommandErrorException(uint errorCode)
        {
            this.ErrorCode = errorCode;
        }

        public uint ErrorCode { get; private set; }

        public override string ToString()
        {
            // The base constructor gets no message, so the error code shows up only here and in
            // ErrorCode.
            return String.Format("{0}; ErrorCode: {1}", base.ToString(), ErrorCode);
        }
    }
    #endregion
}
