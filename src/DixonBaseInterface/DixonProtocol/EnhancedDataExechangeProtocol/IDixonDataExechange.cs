/*
 * Extends the enhanced data exchange with writing several blocks at once, either blocking or
 * asynchronously with an exception-taking callback.
 */
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol
{
    public interface IDixonDataExechange : IEnhancedDataExechange
    {
        void SetMultiBlocks(AbstractBlock[] blocks);
        void SetMultiBlocksAsync(AbstractBlock[] blocks, System.Action<System.Exception> callback);
    }
}
