/*
 * Holds one set of easy-calibration values for a sensor, variant, configuration versions and cable
 * length, and decides whether it applies to a configuration key. An instance comes either from a
 * key, which sets the sensor Guid directly and zeroes every value, or empty. In the empty case the
 * sensor Guid is looked up lazily from SensorNameId in the component database. MatchesSelection
 * checks the four key fields, either all of them or those the filter flags leave in.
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

public class EasyCalibration : IDataValid
{
    private readonly IDatabase _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
    private Guid _sensorGuid = Guid.Empty;

    public EasyCalibration()
    {
    }

    public EasyCalibration(ISpeedyCfgDataKey key)
    {
        // Taking the Guid from the key means the name lookup in SensorGuid does not run later
        // unless that Guid is empty.
        _sensorGuid = key.SensorId;
        Variant = key.Variant;
        CfgVersions = new[] { key.CfgVersion };
        SystemCableLength = key.SystemCableLength;
        // Every calibration value starts at zero.
        ECalDac1 = 0;
        ECalDac2 = 0;
        Fsens1 = 0;
        FsensTol = 0;
        Ugl1 = 0;
        UglTol = 0;
        SensAMG1 = 0;
        SensANG1 = 0;
        SensAMO1 = 0;
        SensANO1 = 0;
        FTUglCal = 0;
        FTFSensCal = 0;
    }

    public string SensorNameId { get; set; }

    public Guid SensorGuid
    {
        get
        {
            // A failed lookup leaves the Guid empty, so the query repeats on each read. Variant
            // and CfgVersions must already be set for it to find the sensor.
            if (_sensorGuid == Guid.Empty && !string.IsNullOrEmpty(SensorNameId))
            {
                var sensor =
                    _componentDatabase.GetComponent<AbstractEZEddyCurrentSensor>(s =>
                        s.NameId == SensorNameId && s.Variant == Variant && s.ValidForCfgVersion(CfgVersions))
                        .FirstOrDefault();

                if (sensor != null)
                    _sensorGuid = sensor.ID;
                else
                    Log.DebugFormat("No EasyCalibration setting found for NameId: {0}", SensorNameId);
            }

            return _sensorGuid;
        }
        // Assigned values are discarded.
        set { }
    }

    public float SystemCableLength { get; set; }
    public float ECalDac1 { get; set; }
    public float ECalDac2 { get; set; }
    public float Fsens1 { get; set; }
    public float FsensTol { get; set; }
    public int Ugl1 { get; set; }
    public int UglTol { get; set; }
    public float SensAMG1 { get; set; }
    public float SensANG1 { get; set; }
    public float SensAMO1 { get; set; }
    public float SensANO1 { get; set; }
    public float FTUglCal { get; set; }
    public float FTFSensCal { get; set; }
    public int ValidType { get; set; }
    public string Variant { get; set; }
    public ushort[] CfgVersions { get; set; }

    public bool MatchesSelection(ISpeedyCfgDataKey speedyKey,
        FilterFlag filter = FilterFlag.CHECK_ALL)
    {
        filter = filter.ToCheckWithout();
        if (Log.IsDebugEnabled)
            Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", MethodBase.GetCurrentMethod()?.Name,
                speedyKey.ToString(), filter);
        // Only sensor, variant, version and cable length take part in the match. The float cable
        // length must match exactly.
        if (filter.Equals(FilterFlag.CHECK_ALL))
        {
            return SensorGuid == speedyKey.SensorId && Variant == speedyKey.Variant &&
                   IsVersionCompatible(speedyKey) &&
                   SystemCableLength == speedyKey.SystemCableLength;
        }

        // A set CHECK_WITHOUT flag skips its test. For example, CHECK_WITHOUT_CABLE_LENGTH lets a
        // 10.0 entry match a 12.5 key when the other three fields agree.
        if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_ID) || SensorGuid == speedyKey.SensorId)
            if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT) || Variant == speedyKey.Variant)
                if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CFG_VERSION) || IsVersionCompatible(speedyKey))
                    if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CABLE_LENGTH) ||
                        SystemCableLength == speedyKey.SystemCableLength)
                        return true;

        return false;
    }

    public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
    {
        return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
    }

    /// <summary>
    /// This field is declared last, but as a static initializer it is set before any instance is
    /// created.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
}
