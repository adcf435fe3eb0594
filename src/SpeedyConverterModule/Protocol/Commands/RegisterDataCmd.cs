using System;
using System.Collections.Generic;
using System.Linq;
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
    public class RegisterDataCmd : AbstractCommand
    {
        /// <summary>
        /// Builds its own request: telegram id, sequence id, then one RegisterDataId byte, 5 bytes
        /// in all. Example: id 0x0102 and seq 7 give 02 01 07 00 plus the mask byte.
        /// </summary>
        public RegisterDataCmd()
            : base(TelegramType.REGISTER_DATA_CMD)
        {
            
        }

        public override ProtocolFrameTelegram GetRequest()
        {
            IEnumerable<byte> retVal = new List<byte>();

            retVal = retVal.Concat(BitConverter.GetBytes((ushort)TelegramId));
            retVal = retVal.Concat(BitConverter.GetBytes(SeqId));
            // The mask bits may be combined, for example 0x03 requests the current and minimum
            // values. The device sets bit 0x80 in its reply to signal an error.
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
