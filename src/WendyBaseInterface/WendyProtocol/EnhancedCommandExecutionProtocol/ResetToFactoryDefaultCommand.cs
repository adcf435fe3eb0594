/*
 * Command with the fixed id 130 and no fields of its own.
 */
using ByteSerializer;

namespace WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol
{
    #region ...
    public class ResetToFactoryDefaultCommand : IWendyCommand
    {
        public ushort GetCmdId()
        {
            return 130;
        }
    }
    #endregion
}
