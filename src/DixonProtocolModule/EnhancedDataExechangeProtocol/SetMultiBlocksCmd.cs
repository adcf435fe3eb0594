/*
 * Serialises a batch of configuration blocks into one data exchange command payload and turns
 * numeric response codes into exceptions. GetCommandPayload puts a four-byte block count in front
 * of the concatenated block bytes. HandleResponse and TimedOut record the outcome on the base
 * command and report it through the optional Callback.
 */
using System;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DixonProtocolModule.EnhancedDataExechangeProtocol {
    /// <summary>
    ///     Used to bulk set configuration blocks in a single command
    /// </summary>
    public class SetMultiBlocksCmd : AbstractDataExchangeCmd {
        private readonly AbstractBlock[] _blocks;

        public SetMultiBlocksCmd(AbstractBlock[] blocks, ushort seqNo)
          : base(seqNo, 20) {
            _blocks = blocks;
        }

        public Action<Exception> Callback { get; set; }


        public override byte[] GetCommandPayload() {
            long totalbytes = 0;

            //First Calculate total overall length
            foreach (var block in _blocks)
                totalbytes += block.GetBlockBytes().Length;

            // The blocks are walked twice, once for sizes and once for copies, so each block's
            // GetBlockBytes must return the same length both times. For example, two blocks of 3
            // and 5 bytes give a 12-byte payload: the count at bytes 0–3 and the blocks at 4–6 and
            // 7–11. With no blocks, the payload is just the 4-byte count.
            var payload = new byte[totalbytes + 4];

            // Insert The block cnt

            Buffer.BlockCopy(BitConverter.GetBytes(_blocks.Length), 0, payload, 0, 4);
            // BitConverter writes the count in the host machine's byte order.
            int offset = 4;

            //Then serialise these into it.
            foreach (var block in _blocks) {
                var bytes = block.GetBlockBytes();
                Buffer.BlockCopy(bytes, 0, payload, offset, bytes.Length);
                offset += bytes.Length;
            }

            return payload;
        }

        public override void HandleResponse(uint errorCode, byte[] responsePayload) {
            // These are set before the switch, so they hold even when code 23 throws.
            ErrorCode = errorCode;
            Done = true;
            switch (errorCode) {
                case 0:
                    Callback?.Invoke(null);
                    break;
                case 7:
                    ErrorException = new AuthorisationRequiredException("");
                    Callback?.Invoke(new AuthorisationRequiredException(""));
                    break;
                case 22:
                    ErrorException = new InvalidSysProgStateDataExchangeException("");
                    Callback?.Invoke(new InvalidSysProgStateDataExchangeException(""));
                    break;
                //Validation Error
                case 23:
                    ErrorException = new BlockValidationFailedException("");
                    Callback?.Invoke(new BlockValidationFailedException(""));
                    // The callback has already run, and the exception still reaches the caller of
                    // HandleResponse.
                    throw new BlockValidationFailedException("");
                default:
                    ErrorException = new EnhancedDataExchangeException(ErrorCode, "");
                    Callback?.Invoke(new EnhancedDataExchangeException(ErrorCode, ""));
                    break;
            }
        }

        public override void TimedOut() {
            ErrorException = new TimeoutException();
            Callback?.Invoke(new TimeoutException());
        }
    }
}
