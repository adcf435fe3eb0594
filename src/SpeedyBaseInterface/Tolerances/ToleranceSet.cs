using System.Linq;
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Linearization;

namespace SpeedyBaseInterface.Tolerances
{
    //
    // Summary:
    //     The Tolerancesset type.
    public class ToleranceSet : IDataValid
    {
        public int ValidType { get; set; } = 1;

        public string SensorType { get; set; }

        public string Converter { get; set; }

        public float MRange { get; set; }

        public float CableLength { get; set; }

        public float CableExtLength { get; set; }

        public bool IsForMaterial42CrMo4 { get; set; }

        public int CalibrationType { get; set; }

        public int Detune { get; set; }

        public float Gap { get; set; }

        public float PositiveLinTolerance { get; set; }

        public float NegativeLinTolerance { get; set; }

        public float PositiveCenterPointTolerance { get; set; }

        public float NegativeCenterPointTolerance { get; set; }

        public float IsfTolerance { get; set; }

        public bool DiffLinValid { get; set; }

        public float DiffLinRange { get; set; }

        public string Variant { get; set; }

        /// <summary>
        /// Only the versions listed here are accepted by IsVersionCompatible; leave it null or
        /// empty to exclude the set from every version.
        /// </summary>
        public ushort[] CfgVersions { get; set; }

        /// <summary>
        /// Compares the fields a tolerance set holds as the key does (variant, config version,
        /// measuring range, cable length, detune); sensor and material are held by name, not by id.
        /// </summary>
        public bool MatchesSelection(ISpeedyCfgDataKey speedyKey, FilterFlag filter = FilterFlag.CHECK_ALL)
        {
            filter = filter.ToCheckWithout();
            return (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT) || Variant == speedyKey.Variant)
                && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CFG_VERSION) || IsVersionCompatible(speedyKey))
                && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MRANGE) || MRange == speedyKey.MRange)
                && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CABLE_LENGTH) || CableLength == speedyKey.SystemCableLength)
                && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_DETUNE) || Detune == speedyKey.Detune);
        }

        //
        // Summary:
        //     Check if this ToleranceSet is compatible with the given key
        //
        //
        // Parameters:
        //   speedyKey:
        //     The key with wich this ToleranceSet should be compatible
        //
        // Returns:
        //     True if it is/False if not
        public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
        {
            // A null or empty CfgVersions makes this return false, so such a set matches no
            // configuration version. When CfgVersions is non-null, a null speedyKey throws
            // NullReferenceException. Duplicate version entries do not change the result.
            return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
        }
    }
}
