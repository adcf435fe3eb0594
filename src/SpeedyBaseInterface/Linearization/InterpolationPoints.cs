/*
 * Describes the interpolation support for a sensor: which cable lengths are preferred and whether
 * there are enough of them to interpolate. The sensor Guid is resolved lazily from SensorNameId,
 * Variant and CfgVersions through the component database. MatchesSelection tests that Guid alone.
 */
using System;
using System.Linq;
using System.Reflection;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using log4net;
using SpeedyBaseInterface.BaseData;

namespace SpeedyBaseInterface.Linearization;

public class InterpolationPoints : IDataValid
{
    private readonly IDatabase _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
    private Guid _sensorGuid = Guid.Empty;

    public InterpolationPoints()
    {
    }

    public string SensorNameId { get; set; }

    public Guid SensorGuid
    {
        get
        {
            // Only a successful lookup is cached; otherwise the query runs again on each read.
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

        set { }
    }

    public int ValidType { get; set; }
    public string Variant { get; set; }
    public ushort[] CfgVersions { get; set; }
    public float[] PreferredCableLengths { get; set; }

    public bool MatchesSelection(ISpeedyCfgDataKey speedyKey,
        FilterFlag filter = FilterFlag.CHECK_ALL)
    {
        filter = filter.ToCheckWithout();
        if (Log.IsDebugEnabled)
            Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", MethodBase.GetCurrentMethod()?.Name,
                speedyKey.ToString(), filter);
        // Only the sensor Guid is compared, both here and in the flag branch; variant and version
        // are not part of this match.
        if (filter.Equals(FilterFlag.CHECK_ALL))
        {
            return SensorGuid == speedyKey.SensorId;
        }

        // With CHECK_WITHOUT_SENSOR_ID set, every entry matches.
        return filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_ID) || SensorGuid == speedyKey.SensorId;
    }

    public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
    {
        return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
    }

    /// <summary>
    /// Returns true from three preferred lengths on, for example [5, 10, 15], while two lengths
    /// give false. PreferredCableLengths must be set, because a null array throws.
    /// </summary>
    public bool SupportsInterpolation => PreferredCableLengths.Length > 2;

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
}
