using SpeedyConverterModule.Protocol.Telegrams;

namespace SpeedyConverterModule.Protocol.Commands
{
    /// <summary>
    /// SpeedyConverter: Calibrate system
    /// Request telegram payload: CALIB_DATA,  see: table 2.27
    /// Response telegram payload: none
    /// </summary>
    public class StartCalibrationCmd : AbstractCommand
    {
        public StartCalibrationCmd()
            : base(TelegramType.CALIB_CMD)
        {
        }
    }
}
