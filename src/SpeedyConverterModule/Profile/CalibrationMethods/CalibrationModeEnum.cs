namespace SpeedyConverterModule.Profile.CalibrationMethods
{
    /// <summary>
    /// SelectedCalibration (Settings.ConfigRestore.SelectedCalibration) of a calibration method: the
    /// multipoint and manual paths write 1, the automatic path 2, a default configuration 0.
    /// </summary>
    public enum CalibrationModeEnum
    {
        NotAvailableCalibrationMode = 0,
        MultiPointCalibrationMode = 1,
        AutoCalibrationMode = 2,
        EasyCalibrationMode = 3
    }

    /// <summary>
    /// The device's calibration state (SpeedyDevice.CalState) as the multipoint method reads it, in
    /// the numbers of CalibrationStates.
    /// </summary>
    public enum DeviceCalTypeState
    {
        CAL_STATE_RAW = CalibrationStates.NotAvailable,
        CAL_STATE_INIT = CalibrationStates.EasyNotOK,
        CAL_STATE_AUTO_CALIBRATION = CalibrationStates.Auto,
        CAL_STATE_ADVANCED = CalibrationStates.Multipoint
    }
}
