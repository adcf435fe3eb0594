using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace GarnoTor.TelterenProtocol.EnhancedCommandExecutionProtocol
{
    /// <summary>
    /// Command execution of the ComCard Pro (Telteren) system; an export of its own, so that it
    /// does not compete with the Wendy IEnhancedCommandExecution.
    /// </summary>
    public interface ITelterenCommandExecution : IEnhancedCommandExecution
    {
    }
}
