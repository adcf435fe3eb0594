using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: Register / Unregister for periodic data
    /// Request telegram payload:
    ///     Offset  Length  Data type   Value   0       2       SHORT      register (0 or 1)     1       1       SHORT      data to register
    /// Response telegram payload:
    ///     Offset  Length  Data type   Value     0       2       USHORT_LE  error bitmask
    ///     Error codes 1, 64, 128. See SPEEDY_COMMAND.    2       4       *          measurement data
    ///     Data as in 2.27.
    /// 
    /// Register: 2 bytes for TelegID; 2 bytes for SequID; 2 bytes: 0 bzw. 1 (unregister bzw. register); 1 byte = selected data to register
    /// Unregister: PayloadData; 2 bytes for TelegID; 2 bytes for SequID; 2 bytes: 1 bzw. 0 (register bzw. unregister); 1 byte = selected data to unregister
    /// </summary>
    public class UnregisterDataCmd : AbstractCommand
    {
        public UnregisterDataCmd()
            : base(TelegramType.UNREGISTER_DATA_CMD)
        {
        }

        /// <summary>
        /// Same 5-byte layout as RegisterDataCmd. Only the telegram id differs, and it tells the
        /// device to unregister.
        /// </summary>
        public override ProtocolFrameTelegram GetRequest()
        {
            IEnumerable<byte> retVal = new List<byte>();

            retVal = retVal.Concat(BitConverter.GetBytes((ushort)TelegramId));
            retVal = retVal.Concat(BitConverter.GetBytes(SeqId));
            retVal = retVal.Concat(new List<byte> { RegisterDataId });

            return new ProtocolFrameTelegram()
            {
                ProtocolID = 1,
                ProtocolData = retVal.ToArray()
            };
        }


        /// <summary>
        /// 0x01, Current Value
        /// 0x02, Minimum Value
        /// 0x04, Maximum Value
        /// 0x08, Amplitude Value
        /// 0x10, Signal-Status (Measuring Range)
        /// 0x20, Quality (Alarm Status)
        /// 0x40, not used
        /// 0x80, not used
        /// 
        /// Error handling Example: if e – Peer Device Not available – occurred, TxxTELEGRAM(A)_HEADER.Result is 3 and the RegDataId from TxxTELEGRAM(B)_DATA is 0x84.
        /// If no Peer Device is available, but you still tried to register RegDataId “Current Value”, TxxTELEGRAM(A)_HEADER.Result is 3 and RegDataId is 0x81.
        /// </summary>
        public byte RegisterDataId { get; set; }
    }
}
