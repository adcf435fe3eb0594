/*
 * Ushort error and acknowledgement codes for the protocol; ACK (121) and NACK (31) equal the
 * STResps byte values 0x79 and 0x1F.
 */
namespace SpeedyConverterModule.Protocol
{
    public enum ErrorIDs : ushort
    {
        ACK = 121,
        NACK = 31,
        BUSY = 32,
        CONFIG_VERSION_ERROR = 33,
        TIMEOUT = 1,
        /// <summary>
        /// Implicitly numbered after TIMEOUT, so SEQID_UNKNOWN is 2, TELEGRAMID_UNKNOWN 3 and
        /// REJECTED 4.
        /// </summary>
        SEQID_UNKNOWN,
        TELEGRAMID_UNKNOWN,
        REJECTED,
        Unknown = 0x7FFF
    }
}
