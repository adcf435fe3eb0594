/*
 * Wraps a text string as an outgoing device command with id 0x80DA and turns it into a fixed-size
 * ASCII payload. It only supports sending, because Deserialize throws.
 */
using System.Text;
using ByteSerializer;


namespace ValdeVia.Commands
{
    public class SendText : WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol.IWendyCommand, ByteSerializable, CustomByteSerializable
    {
        private const int PayloadLen = 52;
        private string _text;

        public SendText(string text)
        {
            this._text = text;
        }

        public ushort GetCmdId()
        {
            return 0x80DA;
        }

        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return PayloadLen;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            // This passes the same PayloadLen that GetByteLength reports, so the declared length
            // and the requested serialized length stay in step if the constant changes.
            return ByteSerializer.ByteSerializer.ToByteArray(_text, PayloadLen, Encoding.ASCII, true);
        }

        public void Deserialize(byte[] input, IncludeInStreamAttribute info)
        {
            throw new System.NotSupportedException();
        }
    }
}
