/*
 * Holds a set of float coefficients (A0m to A2n and four K factors) together with the key fields
 * they apply to: sensor, variant, configuration versions, measuring range, cable length and
 * detune. MatchesSelection tests those fields against a configuration key and can skip some of
 * them by filter flag. Instances come from the key constructor, which fixes the sensor Guid
 * directly, or from the parameterless one with properties set afterwards, for example by
 * XmlSerializer. In the second case SensorGuid is looked up lazily in the component database from
 * SensorNameId, Variant and CfgVersions.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Linearization;
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace SpeedyBaseInterface.Configuration
{
    public class TemperatureCompensationConverter : IDataValid
    {
        #region IDataValid Member

        /// <summary>
        /// Resolved from the service locator when each instance is created, so an IDatabase must be
        /// registered before any instance is constructed, including one built by a deserializer.
        /// </summary>
        private IDatabase _componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();

        /// <summary>
        /// Guid.Empty here means the sensor is not yet known, which makes SensorGuid attempt a
        /// lookup.
        /// </summary>
        private Guid _sensorGuid = Guid.Empty;

        public TemperatureCompensationConverter()
        {
        }

        /// <summary>
        /// CfgVersions becomes a one-element array holding the key's version, so
        /// IsVersionCompatible holds for exactly that version. The key's Material and OutputType
        /// are not kept.
        /// </summary>
        public TemperatureCompensationConverter(ISpeedyCfgDataKey key)
        {
            _sensorGuid = key.SensorId;
            Variant = key.Variant;
            CfgVersions = new ushort[] { key.CfgVersion };
            MRange = key.MRange;
            SystemCableLength = key.SystemCableLength;
            Detune = key.Detune;
            A0m = 0; A1m = 0;  A2m = 0;
            A0n = 0; A1n = 0; A2n = 0;
        }


        public string SensorNameId { get; set; }

        public Guid SensorGuid
        {
            get
            {
                // The query uses Variant and CfgVersions, so both must be set before the first
                // read. A hit is cached, and later changes to SensorNameId, Variant or CfgVersions
                // no longer alter the result. A miss leaves Guid.Empty and repeats the query on
                // every read.
                if (_sensorGuid == Guid.Empty && !string.IsNullOrEmpty(SensorNameId))
                {
                    var sensor = _componentDatabase.GetComponent<AbstractEZEddyCurrentSensor>(s => s.NameId == SensorNameId && s.Variant == Variant && s.ValidForCfgVersion(CfgVersions)).FirstOrDefault();
                    if (sensor != null)
                    {
                        _sensorGuid = sensor.ID;
                    }
                    else
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("No sensor component found for NameId: {0}", SensorNameId);
                        }
                    }
                }
                return _sensorGuid;
            }
            // Assignments are discarded; the value comes only from the key constructor or the
            // lookup.
            set { }
        }

        public int MRange { get; set; }

        public float SystemCableLength { get; set; }

        public int Detune { get; set; }

        public float A0m { get; set; }

        public float A1m { get; set; }

        public float A2m { get; set; }

        public float A0n { get; set; }

        public float A1n { get; set; }

        public float A2n { get; set; }

        public float Kfactor0 { get; set; }

        public float Kfactor1 { get; set; }

        public float Kfactor2 { get; set; }

        public float Kfactor3 { get; set; }

        public int ValidType { get; set; }

        public string Variant { get; set; }

        /// <summary>
        /// Serialized as a CfgVersions element with one Version child per entry.
        /// </summary>
        [XmlArray("CfgVersions")]
        [XmlArrayItem("Version")]
        public ushort[] CfgVersions { get; set; }


        public override string ToString()
        {
            // A null CfgVersions prints as an empty list; Detune is not part of the text.
            return string.Format("Sensor: {0}, Variant: {1}, CfgVersion: {2}, MRange: {3}, CableLength: {4}, A0m: {5}, A1m: {6}, A2m: {7}, A0n: {8}, A1n: {9}, A2n: {10}, KFactor0: {11}, KFactor1: {12}, KFactor2: {13}, KFactor3: {14}, Valid: {15}",
                                                    SensorNameId, Variant, string.Join(",", CfgVersions ?? new ushort[0]), MRange, SystemCableLength, A0m, A1m, A2m, A0n, A1n, A2n, Kfactor0, Kfactor1, Kfactor2, Kfactor3, ValidType);
        }

        public bool MatchesSelection(ISpeedyCfgDataKey speedyKey, FilterFlag filter = FilterFlag.CHECK_ALL)
        {
            // speedyKey must be non-null, since every comparison dereferences it. The filter goes
            // through ToCheckWithout before any flag is tested.
            filter = filter.ToCheckWithout();
            if(Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, speedyKey.ToString(), filter);
            }
            if (filter.Equals(FilterFlag.CHECK_ALL))
            {
                // All six criteria must hold. && short-circuits, so the SensorGuid lookup runs
                // first and the remaining checks stop at the first mismatch. Cable length is an
                // exact float comparison.
                return SensorGuid == speedyKey.SensorId
                        && Variant == speedyKey.Variant
                        && IsVersionCompatible(speedyKey)
                        && MRange == speedyKey.MRange
                        && SystemCableLength == speedyKey.SystemCableLength
                        && Detune == speedyKey.Detune
                        ;
            }
            else
            {
                // Each CHECK_WITHOUT flag that is set drops one criterion. For example, with
                // CHECK_WITHOUT_MRANGE set, an entry with MRange 2 still matches a key with MRange
                // 5 if the other five fields agree.
                if (
                       (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_ID) || SensorGuid == speedyKey.SensorId)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT) || Variant == speedyKey.Variant)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CFG_VERSION) || IsVersionCompatible(speedyKey))
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MRANGE) || MRange == speedyKey.MRange)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CABLE_LENGTH) || SystemCableLength == speedyKey.SystemCableLength)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_DETUNE) || Detune == speedyKey.Detune)
                    )
                    return true;
                else
                    return false;
            }
        }

        public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
        {
            // False when CfgVersions is null. Otherwise it is true only if the key's version is
            // listed: {3, 4} with key version 4 gives true, and with 5 gives false.
            return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
        }

        #endregion

        #region Logging
        private static readonly log4net.ILog Log
            = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion Logging
    }
}
