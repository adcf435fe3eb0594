namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Units of the band and energy in band analysis results. The base card has no band
    /// integration, so both results keep the unit of the sensor; a card with integration derives
    /// its own helper.
    /// </summary>
    public class AnalysisUnitHelper
    {
        private static AnalysisUnitHelper _instance;

        public static AnalysisUnitHelper Instance
        {
            get { return _instance ?? (_instance = new AnalysisUnitHelper()); }
        }

        public virtual string GetBandAnalysisUnitId(bool integrate, string originSensorUnit)
        {
            return originSensorUnit;
        }

        public virtual string GetEnergyInBandAnalysisUnitId(bool integrate, string originSensorUnit)
        {
            return originSensorUnit;
        }
    }
}
