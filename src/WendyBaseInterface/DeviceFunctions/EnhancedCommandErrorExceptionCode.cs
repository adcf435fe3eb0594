using DravaRia.AtgCommunication;

namespace WendyBaseInterface.DeviceFunctions
{
    /// <summary>
    /// Error codes of EnhancedCommandErrorException that the callers act on, taken from the card's
    /// result codes (EnhancedCommandExecutionErrorCodes).
    /// </summary>
    public enum EnhancedCommandErrorExceptionCode : uint
    {
        /// <summary>
        /// The device is busy with another command; the command can be sent again a little later.
        /// </summary>
        ProtocolError = EnhancedCommandExecutionErrorCodes.BUSY,

        /// <summary>
        /// The command was not executed because it changes nothing, e.g. a new password that
        /// matches the current one.
        /// </summary>
        SourceDestinationMatch = EnhancedCommandExecutionErrorCodes.NOT_EXECUTED
    }
}
