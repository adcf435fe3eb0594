/*
 * Holds a larger coefficient set (five m and n terms, four g, o and s terms) plus NeedsTempComp,
 * tied to a sensor, a material and the same range, cable and detune fields used for matching. Both
 * the sensor and the material are stored as Guids. Either the key constructor fills them, or they
 * are resolved lazily from SensorNameId and MaterialNameId through the component database on first
 * read. MatchesSelection compares seven criteria against a configuration key, material included,
 * and each can be switched off by filter flag. Reading MaterialGuid can also fill MaterialNr, so
 * that property depends on the getter having run.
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
    public class TemperatureCompensationSensor : IBaseDataEntry, IDataValid
    {
        /// <summary>
        /// Resolved from the service locator at construction, so any instance, including a
        /// deserialized one, needs an IDatabase registered first.
        /// </summary>
        private IDatabase _componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();

        private Guid _sensorGuid = Guid.Empty;

        /// <summary>
        /// Guid.Empty marks the material as unresolved and lets MaterialGuid try a lookup by
        /// MaterialNameId.
        /// </summary>
        private Guid _materialGuid = Guid.Empty;

        public TemperatureCompensationSensor()
        {
        }

        public TemperatureCompensationSensor(ISpeedyCfgDataKey key)
        {
            // Fixing both Guids here means neither lookup ever runs for this instance, so
            // MaterialNr is not filled by MaterialGuid.
            _sensorGuid = key.SensorId;
            Variant = key.Variant;
            // A single-version array: only the key's own CfgVersion passes IsVersionCompatible.
            CfgVersions = new ushort[] { key.CfgVersion };
            MRange = key.MRange;
            SystemCableLength = key.SystemCableLength;
            Detune = key.Detune;
            _materialGuid = key.Material;
            A0m = 0; A1m = 0; A2m = 0; A3m = 0; A4m = 0;
            A0n = 0; A1n = 0; A2n = 0; A3n = 0; A4n = 0;
            A0g = 0; A1g = 0; A2g = 0; A3g = 0;
            A0o = 0; A1o = 0; A2o = 0; A3o = 0;
            A0s = 0; A1s = 0; A2s = 0; A3s = 0;
        }

        public string SensorNameId { get; set; }

        public Guid SensorGuid
        {
            get
            {
                // Variant and CfgVersions must already be set because the query filters on them. A
                // found ID is cached, while a miss keeps Guid.Empty and repeats the query on each
                // read.
                if (_sensorGuid == Guid.Empty && !string.IsNullOrEmpty(SensorNameId))
                {
                    var sensor = _componentDatabase.GetComponent<AbstractEZEddyCurrentSensor>(s => s.NameId == SensorNameId && s.Variant == Variant && s.ValidForCfgVersion(CfgVersions))
                                                   .FirstOrDefault();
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
            // Writes are dropped; SensorGuid only reflects the constructor value or the lookup.
            set { }
        }

        public int MRange { get; set; }

        public float SystemCableLength { get; set; }

        public int Detune { get; set; }

        public string MaterialNameId { get; set; }
        
        /// <summary>
        /// Filled as a side effect of a successful MaterialGuid lookup; it is not derived from the
        /// Guid otherwise.
        /// </summary>
        public string MaterialNr { get; set; }

        public Guid MaterialGuid
        {
            get
            {
                // Only the NameId is used in this query, unlike the sensor lookup. On a hit both
                // the Guid and MaterialNr are set, and the Guid is cached from then on.
                if (_materialGuid == Guid.Empty && !string.IsNullOrEmpty(MaterialNameId))
                {
                    var material = _componentDatabase.GetComponent<MaterialComponent>(s => s.NameId == MaterialNameId).FirstOrDefault();
                    if (material != null)
                    {
                        _materialGuid = material.ID;
                        MaterialNr = material.MaterialNumber;
                    }
                    else
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("No material component found for NameId: {0}", MaterialNameId);
                        }
                    }
                }
                return _materialGuid;
            }
            // Assignments are ignored; the value comes only from the key constructor or the
            // lookup.
            set { }
        }

        public float A0m { get; set; }

        public float A1m { get; set; }

        public float A2m { get; set; }

        public float A3m { get; set; }

        public float A4m { get; set; }

        public float A0n { get; set; }

        public float A1n { get; set; }

        public float A2n { get; set; }

        public float A3n { get; set; }

        public float A4n { get; set; }

        public float A0g { get; set; }

        public float A1g { get; set; }

        public float A2g { get; set; }

        public float A3g { get; set; }

        public float A0o { get; set; }

        public float A1o { get; set; }

        public float A2o { get; set; }

        public float A3o { get; set; }

        public float A0s { get; set; }

        public float A1s { get; set; }

        public float A2s { get; set; }

        public float A3s { get; set; }

        public int ValidType { get; set; }

        public int NeedsTempComp { get; set; }

        public string Variant { get; set; }

        [XmlArray("CfgVersions")]
        [XmlArrayItem("Version")]
        public ushort[] CfgVersions { get; set; }

        public override string ToString()
        {
            // Twenty-two coefficients joined by tabs in declaration order, m, n, g, o, then s
            // terms.
            string parameters = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}\t{20}\t{21}",
                                                 A0m, A1m, A2m, A3m, A4m,
                                                 A0n, A1n, A2n, A3n, A4n,
                                                 A0g, A1g, A2g, A3g,
                                                 A0o, A1o, A2o, A3o,
                                                 A0s, A1s, A2s, A3s
                                              );
            // A null CfgVersions appears as an empty list, and the material is shown by NameId,
            // not by Guid.
            return string.Format("Sensor: {0}, Variant: {1}, CfgVersion: {2}, MRange: {3}, CableLength: {4}, Detune: {5}, Material: {6}, NeedsTempComp: {7}, Valid: {8}, Parameters:\t{9}",
                                                    SensorNameId, Variant, string.Join(",", CfgVersions ?? new ushort[0]),MRange, SystemCableLength, Detune, MaterialNameId, NeedsTempComp, ValidType, parameters);
        }

        public bool MatchesSelection(ISpeedyCfgDataKey speedyKey, FilterFlag filter = FilterFlag.CHECK_ALL)
        {
            // speedyKey must be non-null, since every comparison dereferences it. The filter
            // passes through ToCheckWithout before any test.
            filter = filter.ToCheckWithout();
            if(Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, speedyKey.ToString(), filter);
            }
            if (filter.Equals(FilterFlag.CHECK_ALL))
            {
                // Besides the six converter criteria, the resolved MaterialGuid must equal the
                // key's Material. Short-circuiting means the material lookup only runs if
                // everything before it matched.
                return SensorGuid == speedyKey.SensorId
                       && Variant == speedyKey.Variant
                       && IsVersionCompatible(speedyKey)
                       && MRange == speedyKey.MRange
                       && SystemCableLength == speedyKey.SystemCableLength
                       && Detune == speedyKey.Detune
                       && MaterialGuid == speedyKey.Material;
            }
            else
            {
                // A set CHECK_WITHOUT flag skips its criterion. For example, with
                // CHECK_WITHOUT_MATERIAL_ID set, one entry serves a key for any material, and
                // MaterialGuid is never read, so no material lookup happens.
                if (
                       (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_ID) || SensorGuid == speedyKey.SensorId)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT) || Variant == speedyKey.Variant)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CFG_VERSION) || IsVersionCompatible(speedyKey))
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MRANGE) || MRange == speedyKey.MRange)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CABLE_LENGTH) || SystemCableLength == speedyKey.SystemCableLength)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_DETUNE) || Detune == speedyKey.Detune)
                    && (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MATERIAL_ID) || MaterialGuid == speedyKey.Material)
                    )
                    return true;
                else
                    return false;
            }
        }
        public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
        {
            // False for null CfgVersions. Otherwise the key's version must be one of the listed
            // values, e.g. {1, 2} with version 2 gives true.
            return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
        }

        #region Logging
        private static readonly log4net.ILog Log
            = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion Logging
    }
}
