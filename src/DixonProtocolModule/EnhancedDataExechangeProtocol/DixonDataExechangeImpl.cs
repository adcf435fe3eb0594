/*
 * Adds bulk block setting to the inherited data exchange implementation. Each call builds one
 * SetMultiBlocksCmd with a fresh sequence number and sends it either synchronously or with a
 * completion callback.
 */
using System;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
 

namespace DixonProtocolModule.EnhancedDataExechangeProtocol {
    [Export(typeof(IDixonDataExechange))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DixonDataExechangeImpl : EnhancedDataExechangeImpl, IDixonDataExechange {
        public void SetMultiBlocks(AbstractBlock[] blocks) {
            var setMultiBlocksCmd = new SetMultiBlocksCmd(blocks, GetNextSeqNo());
            SendAndProcessResponse(setMultiBlocksCmd);
        }

        public void SetMultiBlocksAsync(AbstractBlock[] blocks, Action<Exception> callback) {
            // The command invokes this callback itself, passing null on success or an exception on
            // an error code or timeout.
            var setMultiBlocksCmd = new SetMultiBlocksCmd(blocks, GetNextSeqNo()) {Callback = callback};
            Send(setMultiBlocksCmd);
        }
    }
}
