/*
 * Holds a gap value and MRangeValue for a sensor, variant, configuration versions and measuring
 * range, and decides whether it applies to a configuration key. The sensor Guid is looked up
 * lazily from SensorNameId, Variant and CfgVersions in the component database. MatchesSelection
 * compares sensor, variant, version and MRange, either all of them or those the filter flags keep.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using log4net;
using SpeedyBaseInterface.BaseData;

namespace SpeedyBaseInterface.Linearization;

public class SensorGap : IDataValid
{
    private readonly IDatabase _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
    private Guid _sensorGuid = Guid.Empty;

    public SensorGap()
    {
    }

    public string SensorNameId { get; set; }

    public Guid SensorGuid
    {
        get
        {
            // Only a found sensor is cached; a miss queries the database again on the next read.
            if (_sensorGuid == Guid.Empty && !string.IsNullOrEmpty(SensorNameId))
            {
                var sensor =
                    _componentDatabase.GetComponent<AbstractEZEddyCurrentSensor>(s =>
                        s.NameId == SensorNameId && s.Variant == Variant && s.ValidForCfgVersion(CfgVersions))
                        .FirstOrDefault();

                if (sensor != null)
                    _sensorGuid = sensor.ID;
                else
                    Log.DebugFormat("No sensor component found for NameId: {0}", SensorNameId);
            }

            return _sensorGuid;
        }
        // Assigned values are discarded.
        set { }
    }

    public int MRange { get; set; }
    public double MRangeValue { get; set; }
    public double Gap { get; set; }

    public int ValidType { get; set; }
    public string Variant { get; set; }
    
    [XmlArray("CfgVersions")]
    [XmlArrayItem("Version")]
    public ushort[] CfgVersions { get; set; }

    public bool MatchesSelection(ISpeedyCfgDataKey speedyKey,
        FilterFlag filter = FilterFlag.CHECK_ALL)
    {
        filter = filter.ToCheckWithout();
        if (Log.IsDebugEnabled)
            Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", MethodBase.GetCurrentMethod()?.Name,
                speedyKey.ToString(), filter);
        if (filter.Equals(FilterFlag.CHECK_ALL))
        {
            // speedyKey must not be null. Only the integer MRange is compared, and MRangeValue and
            // Gap take no part in matching.
            return SensorGuid == speedyKey.SensorId && Variant == speedyKey.Variant &&
                   IsVersionCompatible(speedyKey) && MRange == speedyKey.MRange;
        }

        // For example, with CHECK_WITHOUT_CFG_VERSION, an entry with CfgVersions {2} matches a key
        // of version 3 when sensor, variant and MRange agree.
        if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_ID) || SensorGuid == speedyKey.SensorId)
            if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT) || Variant == speedyKey.Variant)
                if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CFG_VERSION) || IsVersionCompatible(speedyKey))
                    if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MRANGE) || MRange == speedyKey.MRange)
                        return true;

        return false;
    }

    public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
    {
        // A null CfgVersions array never matches, so such an entry passes only when the version
        // test is skipped.
        return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
    }

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
}
