using ByteSerializer;

namespace MelvaVan.GalvetoProtocol.EnhancedCommandExecutionProtocol
{
    #region ...
    public class ResetToFactoryDefaultCommand : IGalvetoCommand
    {
        public ushort GetCmdId()
        {
            // Fixed command id that the card recognises for a factory reset.
            return 130;
        }
    }
    #endregion
}
