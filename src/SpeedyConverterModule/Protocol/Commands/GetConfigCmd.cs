using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: Get configuration (and status)
    /// Request telegram payload: none
    /// Response telegram payload:
    ///     Offset Length Data type Value
    /// Request telegram payload: Offset Length Data type Value 0      24    CONFIG_DATA_154  compare table 2.28
    ///                           Response telegram payload:
    ///                           Offset Length Data type Value
    ///                           0      2     DWORD_LE   Status (compare table 2.29)
    ///                           2      24    CONFIG_DATA_154   configuration (compare table 2.28)
    ///                           8      14    STATUS_DATA    status (compare table 2.30)
    ///                           Table 2.29: status of the transducer (definition)
    ///                           Status Bit        Description
    ///                           0x00000001    new parameter to be registered by the transducer
    ///                           0x00000002    error in configuration received with command 0x0005
    ///                           0x00000004    renoise activated
    ///                           0x00000008    sync activated
    ///                           0x00000010    automatic symmetry correction activated
    ///                           0x00010000    Signal jump between channels detected. Refer to STATUS_DATA_*.SignalJump
    ///                           0x00020000    Error in trigger configuration. Please check TRIGGER_CONFIG.
    ///                           0x00040000    Error in signal quality detected. Please check SIGNAL_QUALITY.
    ///
    ///                           Table 2.30: STATUS_DATA
    ///                           Offset   Length   Data type        Description    Default value
    ///                           0        1        UCHAR8           trigger   [Bit 5] M1 mapped by trigger [Bit 6] M2 mapped by trigger
    ///                           [Bit 7] M3 mapped by trigger [other bits] reserved
    ///                           0
    ///                           1        7        STATUS_DATA_07   measurement channels data
    ///                           8        6        STATUS_DATA_07   sent data, same as measurement channels data
    ///                           STATUS_DATA_07, see table 2.31
    ///
    ///                               Table 2.31: Reference signal
    ///                               Offset Length Data type Description  Default value
    ///                               0      1      UCHAR8     Is mains reference active (can be requested by peer!)  0
    ///                               1      1      INT8       The mains reference highscore  0
    ///                               2      1      UCHAR8     Error Counter Signal jumps  0
    ///                readonly; <0: signal jump >> influences trigger conf >> Error 0x10000
    /// 
    /// </summary>
    public class GetConfigCmd : AbstractCommand
    {
        public GetConfigCmd()
            : base(TelegramType.GET_CONFIG_CMD)
        {
        }

        /// <summary>
        /// Only passes the data through to the base class. The response layout described above is
        /// not parsed here.
        /// </summary>
        protected override void SetResponseData(byte[] respData)
        {
            base.SetResponseData(respData);
        }
    }
}
