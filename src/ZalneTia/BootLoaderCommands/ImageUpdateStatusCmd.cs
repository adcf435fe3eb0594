using System;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using ByteSerializer;

namespace ZalneTia.BootLoaderCommands
{
    /// <summary>
    /// No payload; sent with command id 112, the card answers with the state of the image it writes.
    /// </summary>
    public class ImageUpdateStatusCmd : IWendyCommandWithResponseData<ImageUpdateStatus>
    {
        public ushort GetCmdId()
        {
            return 0x70; //112
        }

        public ImageUpdateStatus HandleResponsePayload(byte[] payloadBytes)
        {
            if (payloadBytes == null)
                throw new ArgumentNullException("payloadBytes", "payloadBytes is null");

            return ByteSerializer.ByteSerializer.CreateAndFill<ImageUpdateStatus>(payloadBytes);
        }
    }

    /// <summary>
    /// The answer to ImageUpdateStatusCmd: 0 once the image is written and verified, else the card
    /// is still at work.
    /// </summary>
    public class ImageUpdateStatus : ByteSerializable
    {
        [IncludeInStream]
        private uint _status;

        public ImageUpdateStatus()
        {
        }

        public ImageUpdateStatus(uint status)
        {
            _status = status;
        }

        public uint Status
        {
            get
            {
                return _status;
            }
        }
    }
}
