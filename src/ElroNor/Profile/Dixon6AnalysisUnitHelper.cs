/*
 * Maps a sensor unit id to the unit id used for band and energy-in-band analysis results; when
 * integration is requested, acceleration units map to velocity units.
 */
using DixonProfileModule.ProfileDixon;

namespace ElroNor.Profile
{
    public class Dixon6AnalysisUnitHelper : AnalysisUnitHelper
    {
        private static AnalysisUnitHelper _instance;

        public static AnalysisUnitHelper Instance
        {
            // Created on first access and cached in _instance, so later reads return the same
            // object.
            get { return _instance ?? (_instance = new Dixon6AnalysisUnitHelper()); }
        }

        public override string GetBandAnalysisUnitId(bool integrate, string originSensorUnit)
        {
            if (!integrate)
            {
                return originSensorUnit;
            }
            // Integrated band results: g and mm/s² give mm/s, m/s² gives m/s, and any other unit,
            // including a velocity unit, gives unit_none.
            switch (originSensorUnit)
            {
                //倍频程分析 来源通道 ACC / mg / g --> VEL
                case "unit_gravity":
                case "unit_millimeter_per_second_squared":
                    return "unit_millimeter_per_second";
                case "unit_meter_per_second_squared":
                    return "unit_meter_per_second";
                default:
                    return "unit_none";
            }
        }

        public override string GetEnergyInBandAnalysisUnitId(bool integrate, string originSensorUnit)
        {
            if (!integrate)
            {
                return originSensorUnit;
            }
            // Compared with GetBandAnalysisUnitId, m/s² and mm/s² each give a unit a thousand
            // times smaller (mm/s and µm/s), while g gives mm/s in both.
            switch (originSensorUnit)
            {
                //比能量分析 ACC/mg/g  --> VEL
                case "unit_gravity":
                case "unit_meter_per_second_squared":
                    return "unit_millimeter_per_second";
                case "unit_millimeter_per_second_squared":
                    return "unit_micrometer_per_second";
                default:
                    return "unit_none";
            }
        }
    }
}
