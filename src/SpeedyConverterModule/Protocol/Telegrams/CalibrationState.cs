/*
 * Calibration outcome codes, with Error at 0xFF and Unknown at zero.
 */
namespace SpeedyConverterModule.Protocol.Telegrams
{
    public enum CalibrationState
    {
        Unknown = 0x00,
        FinishedOK = 0x01,
        Error = 0xFF,
    }
}
