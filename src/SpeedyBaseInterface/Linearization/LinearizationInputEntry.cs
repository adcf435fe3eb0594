/*
 * Describes one linearization input table, a list of ushort values stored under LinearizationIn,
 * along with the sensor, variant, configuration versions, range, cable length and detune it
 * belongs to. The sensor Guid is resolved lazily from SensorNameId, Variant and CfgVersions
 * through the component database. MatchesSelection decides whether the entry applies to a
 * configuration key, with filter flags that drop individual criteria. Unlike the temperature
 * compensation types, it returns false for a null key instead of dereferencing it.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using SpeedyBaseInterface.BaseData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SpeedyBaseInterface.Linearization
{
    public class LinearizationInputEntry : IDataValid
    {
        #region IDataValid Member

        /// <summary>
        /// Resolved through the service locator on construction of every instance, so an IDatabase
        /// must already be registered.
        /// </summary>
        private IDatabase _componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();

        private Guid _sensorGuid = Guid.Empty;

        public string SensorNameId { get; set; }

        public Guid SensorGuid
        {
            get 
            {
                // Variant and CfgVersions must be set before the first read because the query uses
                // them. A hit is cached, and a miss leaves Guid.Empty so the query runs again on
                // the next read.
                if (_sensorGuid == Guid.Empty && !string.IsNullOrEmpty(SensorNameId))
                {
                    var sensor = _componentDatabase.GetComponent<CommonDeviceInterface.ComponentsDatabase.AbstractEZEddyCurrentSensor>
                        (s=>s.NameId == SensorNameId && s.Variant == Variant && s.ValidForCfgVersion(CfgVersions)).FirstOrDefault();
                    if (sensor != null)
                    {
                        _sensorGuid = sensor.ID;
                    }
                    else
                    {
                        if(Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("No linearization input entry found for NameId: {0}", SensorNameId);
                        }
                    }
                }
                return _sensorGuid;
            }
            // Assignments have no effect; the Guid comes only from the lookup.
            set { }
        }

        public int MRange { get; set; }

        public float SystemCableLength { get; set; }

        public int Detune { get; set; }

        /// <summary>
        /// Serialized as a LinearizationIn element holding one Entry child per value.
        /// </summary>
        [XmlArray("LinearizationIn")]
        [XmlArrayItem("Entry")]
        public List<ushort> LinearizationIn { get; set; }

        public int ValidType { get; set; }

        public string Variant { get; set; }

        [XmlArray("CfgVersions")]
        [XmlArrayItem("Version")]
        public ushort[] CfgVersions{ get; set; }

        public bool MatchesSelection(ISpeedyCfgDataKey speedyKey, FilterFlag filter = FilterFlag.CHECK_ALL)
        {
            // The filter is passed through ToCheckWithout before any flag is tested.
            filter = filter.ToCheckWithout();
            if(Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, speedyKey?.ToString(), filter);
            }

            // A null key matches nothing; the log call above already tolerates null through ?. .
            if (speedyKey == null)
            {
                return false;
            }

            if (filter.Equals(FilterFlag.CHECK_ALL))
            {
                // Six criteria must all hold, with short-circuiting, so the sensor lookup runs
                // first. SystemCableLength must match exactly as a float.
                return SensorGuid == speedyKey.SensorId
                        && Variant == speedyKey.Variant
                        && IsVersionCompatible(speedyKey)
                        && MRange == speedyKey.MRange
                        && SystemCableLength == speedyKey.SystemCableLength
                        && Detune == speedyKey.Detune;
            }
            else
            {
                // Each set CHECK_WITHOUT flag skips one comparison. With CHECK_WITHOUT_CFG_VERSION
                // set, for example, CfgVersions may be null and the entry can still match.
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
            // Null CfgVersions gives false; otherwise the key's version must appear in the array.
            return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
        }

        #endregion

        #region Constructors
        public LinearizationInputEntry()
        {
        }

        #endregion

        private static readonly log4net.ILog Log
            = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
