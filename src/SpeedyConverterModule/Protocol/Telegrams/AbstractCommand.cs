using System;
using System.Linq;
using System.Threading;

namespace SpeedyConverterModule.Protocol.Telegrams
{
    /// <summary>
    /// Base of all request/response commands (protocol 1).
    /// Request data:  telegram id (2 bytes), sequence id (2 bytes), payload (RequestData).
    /// Response data: telegram id (2 bytes), sequence id (2 bytes), result (2 bytes, ErrorIDs; ACK
    /// on success), payload (ResponseData).
    /// </summary>
    public abstract class AbstractCommand
    {
        public const int RESPONSE_HEADER_LENGTH = 6;

        private readonly TelegramType telegramId;

        public AbstractCommand(TelegramType telegramId)
        {
            this.telegramId = telegramId;
            CmdCreated = DateTime.Now;
        }

        public TelegramType TelegramId { get { return telegramId; } }

        public ushort SeqId { get; set; }

        /// <summary>
        /// Result of the command: the device's result word, or 1 (timeout) and 4 (rejected) set by
        /// the command handler.
        /// </summary>
        public ushort ErrorId { get; set; }

        public bool Done { get; set; }

        public DateTime CmdCreated { get; set; }

        /// <summary>
        /// Payload sent after the telegram header; empty when null.
        /// </summary>
        public byte[] RequestData { get; set; }

        public byte[] ResponseData { get; private set; }

        public bool Succeeded
        {
            get { return Done && ErrorId == (ushort)ErrorIDs.ACK; }
        }

        public event EventHandler OnDone;

        public void RaiseOnDoneEvent()
        {
            OnDone?.Invoke(this, EventArgs.Empty);
        }

        public virtual ProtocolFrameTelegram GetRequest()
        {
            return new ProtocolFrameTelegram()
            {
                ProtocolID = (ushort)ProtocolIDs.RequestResponse,
                ProtocolData = BitConverter.GetBytes((ushort)TelegramId)
                    .Concat(BitConverter.GetBytes(SeqId))
                    .Concat(RequestData ?? new byte[0])
                    .ToArray()
            };
        }

        /// <summary>
        /// Takes the result and the payload of the response and wakes the threads that wait for
        /// this command.
        /// </summary>
        public void HandleResponse(ProtocolFrameTelegram response)
        {
            lock (this)
            {
                if (response.ProtocolData.Length >= RESPONSE_HEADER_LENGTH)
                {
                    ErrorId = BitConverter.ToUInt16(response.ProtocolData, 4);
                    SetResponseData(response.ProtocolData.Skip(RESPONSE_HEADER_LENGTH).ToArray());
                }
                else
                {
                    ErrorId = (ushort)ErrorIDs.Unknown;
                }
                Done = true;
                RaiseOnDoneEvent();
                Monitor.PulseAll(this);
            }
        }

        protected virtual void SetResponseData(byte[] respData)
        {
            ResponseData = respData;
        }
    }
}
