/*
 * Holds one set of DAC and coefficient values for a sensor, variant, configuration versions,
 * measuring range, cable length, detune and material, and decides whether it applies to a
 * configuration key. It is built either from a key, which fills the identifiers directly and sets
 * neutral defaults, or empty for XML deserialization. In the empty case only name ids are read,
 * and the sensor and material Guids are resolved lazily through the component database on first
 * access. MatchesSelection compares the key fields, and ToString resolves display names for
 * logging.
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

public class BaseDac : AbstractDac, IBaseDataEntry, IDataValid
{
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
    /// <summary>
    /// Resolved from the service locator on every construction, so the locator must be configured
    /// before any instance is created, including during deserialization.
    /// </summary>
    private readonly IDatabase _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
    private Guid _sensorGuid = Guid.Empty;
    private Guid _materialGuid = Guid.Empty;

    
    /// <summary>
    ///     Default constructor for XML deserialization
    /// </summary>
    public BaseDac()
    {
    }

    /// <summary>
    ///     Configuration Constructor
    /// </summary>
    public BaseDac(ISpeedyCfgDataKey key)
    {
        // Guids come straight from the key, so the name-based lookups in the getters do not run
        // for instances built this way unless the key carries an empty Guid.
        _sensorGuid = key.SensorId;
        Variant = key.Variant;
        CfgVersions = new[] { key.CfgVersion };
        MRange = key.MRange;
        SystemCableLength = key.SystemCableLength;
        Detune = key.Detune;
        _materialGuid = key.Material;
        // Coefficients start at Dac1 = Dac2 = 1 and CN0 = GN0 = 1, with every other term at 0.
        Dac1 = 1;
        Dac2 = 1;
        UOutOffset = 0;
        AN1 = 0;
        AN0 = 0;
        BN1 = 0;
        BN0 = 0;
        CN1 = 0;
        CN0 = 1;
        DN1 = 0;
        DN0 = 0;
        EN1 = 0;
        EN0 = 0;
        FN1 = 0;
        FN0 = 0;
        GN1 = 0;
        GN0 = 1;
    }

    public string SensorNameId { get; set; }

    public Guid SensorGuid
    {
        get
        {
            // The query also filters on Variant and CfgVersions, so their values at the first read
            // decide the result. A failed lookup is not cached and runs again on every later read.
            if (_sensorGuid == Guid.Empty && !string.IsNullOrEmpty(SensorNameId))
            {
                var sensor =
                    _componentDatabase.GetComponent<AbstractEZEddyCurrentSensor>(s =>
                        s.NameId == SensorNameId && s.Variant == Variant && s.ValidForCfgVersion(CfgVersions))
                        .FirstOrDefault();
                if (sensor != null)
                    _sensorGuid = sensor.ID;
                else
                    Log.DebugFormat("No sensor component found for NameId: {0}, Variant: {1}, CfgVersion: {2}; Valid: {3}",
                        SensorNameId, Variant, string.Join(",", CfgVersions ?? new ushort[0]), ValidType);
            }

            return _sensorGuid;
        }
        // Assigned values are discarded; the Guid only comes from the key constructor or the
        // lookup.
        set { }
    }

    public int MRange { get; set; }
    public float SystemCableLength { get; set; }
    public int Detune { get; set; }
    public string MaterialNameId { get; set; }
    public string MaterialNr { get; set; }

    public Guid MaterialGuid
    {
        get
        {
            // Follows the same lazy pattern as SensorGuid, but the material is matched on NameId
            // alone.
            if (_materialGuid == Guid.Empty && !string.IsNullOrEmpty(MaterialNameId))
            {
                var material =
                    _componentDatabase.GetComponent<MaterialComponent>(s => s.NameId == MaterialNameId)
                        .FirstOrDefault();

                if (material != null)
                {
                    _materialGuid = material.ID;
                    // MaterialNr is filled only here, so it stays unset until MaterialGuid has
                    // been read and its lookup succeeded.
                    MaterialNr = material.MaterialNumber;
                }
                else
                {
                    Log.DebugFormat("No material component found for NameId: {0}", MaterialNameId);
                }
            }

            return _materialGuid;

        }
        set { }
    }

    public int ValidType { get; set; }
    public string Variant { get; set; }
    
    [XmlArray("CfgVersions")]
    [XmlArrayItem("Version")]
    public ushort[] CfgVersions { get; set; }

    /// <summary>
    /// Reading SensorGuid and MaterialGuid here can trigger their lookups; when no component is
    /// found, the names format as empty text.
    /// </summary>
    public override string ToString()
    {
        var componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
        var sensor = componentDatabase.GetComponent<AbstractEddyCurrentSensor>(s => s.ID == SensorGuid)
            .FirstOrDefault();
        var material = componentDatabase.GetComponent<MaterialComponent>(m => m.ID == MaterialGuid).FirstOrDefault();
        return string.Format(
            "Sensor: {0}, Variant: {1}, CfgVersion: {2}, MRange: {3}, CableLength: {4}, Detune: {5}, Material: {6}, Dac1: {7}, Dac2: {8}, UOutOffset: {9}, AN1: {10}, AN0: {11}, BN1: {12}, BN0: {13}, CN1: {14}, CN0: {15}, DN1: {16}, DN0: {17}, EN1: {18}, EN0: {19}, FN1: {20}, FN0: {21}, GN1: {22}, GN0: {23}, Valid: {24}",
            sensor?.NameNew, Variant, string.Join(",", CfgVersions ?? new ushort[0]),
            MRange, SystemCableLength, Detune, material?.NameNew, Dac1, Dac2, UOutOffset, 
            AN1, AN0, BN1, BN0, CN1, CN0, DN1, DN0, EN1, EN0, FN1, FN0, GN1, GN0, ValidType);
    }

    public bool MatchesSelection(ISpeedyCfgDataKey speedyKey, FilterFlag filter = FilterFlag.CHECK_ALL)
    {
        // The filter is normalized by ToCheckWithout first, and only the exact CHECK_ALL value
        // takes the strict branch.
        filter = filter.ToCheckWithout();
        if (Log.IsDebugEnabled)
            Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", MethodBase.GetCurrentMethod()?.Name,
                speedyKey.ToString(), filter);
        if (filter.Equals(FilterFlag.CHECK_ALL))
        {
            // speedyKey must not be null. The float cable length has to be exactly equal.
            return SensorGuid == speedyKey.SensorId && Variant == speedyKey.Variant &&
                   IsVersionCompatible(speedyKey) && MRange == speedyKey.MRange &&
                   SystemCableLength == speedyKey.SystemCableLength && Detune == speedyKey.Detune &&
                   MaterialGuid == speedyKey.Material;
        }

        // Each level passes if its CHECK_WITHOUT flag is set or its field matches. For example,
        // with CHECK_WITHOUT_MRANGE | CHECK_WITHOUT_DETUNE, an entry with MRange 2 still matches a
        // key with MRange 3 when the other fields agree.
        if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_ID) || SensorGuid == speedyKey.SensorId)
            if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT) || Variant == speedyKey.Variant)
                if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CFG_VERSION) || IsVersionCompatible(speedyKey))
                    if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MRANGE) || MRange == speedyKey.MRange)
                        if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CABLE_LENGTH) ||
                            SystemCableLength == speedyKey.SystemCableLength)
                            if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_DETUNE) || Detune == speedyKey.Detune)
                                if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MATERIAL_ID) ||
                                    MaterialGuid == speedyKey.Material)
                                    return true;

        return false;
    }

    public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
    {
        // Null CfgVersions never matches. With CfgVersions {3, 4}, a key version of 4 is
        // compatible and 5 is not.
        return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
    }
}
