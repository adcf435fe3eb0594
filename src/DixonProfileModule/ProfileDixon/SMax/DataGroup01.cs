namespace DixonProfileModule.ProfileDixon.SMax
{
    /// <summary>
    /// Value indexes in the measurement block (component 3) of a channel, as the dual
    /// measurement addresses them: per order Na..Ne (1X..5X) peak, phase, reference peak and
    /// reference phase, the DC gap voltage and the runs-at-nominal-speed flag.
    /// </summary>
    public enum DataGroup01
    {
        SMAX_MessageStatusDataDynShaftValues1X = 24,
        SMAX_MessageStatusDataDynShaftPhases1X = 25,
        SMAX_MessageStatusDataDynShaftValues1XRef = 26,
        SMAX_MessageStatusDataDynShaftPhases1XRef = 27,
        SMAX_MessageStatusDataDynShaftValues2X = 40,
        SMAX_MessageStatusDataDynShaftPhases2X = 41,
        SMAX_MessageStatusDataDynShaftValues2XRef = 42,
        SMAX_MessageStatusDataDynShaftPhases2XRef = 43,
        SMAX_MessageStatusDataDynShaftValues3X = 56,
        SMAX_MessageStatusDataDynShaftPhases3X = 57,
        SMAX_MessageStatusDataDynShaftValues3XRef = 58,
        SMAX_MessageStatusDataDynShaftPhases3XRef = 59,
        SMAX_MessageStatusDataDynShaftValues4X = 72,
        SMAX_MessageStatusDataDynShaftPhases4X = 73,
        SMAX_MessageStatusDataDynShaftValues4XRef = 74,
        SMAX_MessageStatusDataDynShaftPhases4XRef = 75,
        SMAX_MessageStatusDataDynShaftValues5X = 88,
        SMAX_MessageStatusDataDynShaftPhases5X = 89,
        SMAX_MessageStatusDataDynShaftValues5XRef = 90,
        SMAX_MessageStatusDataDynShaftPhases5XRef = 91,
        SMAX_MessageStatusDataDynShaftVoltageDC = 112,
        SMAX_MessageStatusDataDynShaftRunsAtNominalSpeed = 131,
    }
}
