/*
 * Holds one linearization output table, a list of ushort entries, for a sensor, variant,
 * configuration versions, measuring range, cable length and detune. It decides whether the table
 * applies to a configuration key. The sensor Guid is resolved lazily from SensorNameId, Variant
 * and CfgVersions through the component database, and only a found sensor is cached.
 * MatchesSelection compares the six key fields, or those the filter flags leave in, using
 * IsVersionCompatible for the version test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using log4net;
using SpeedyBaseInterface.BaseData;

namespace SpeedyBaseInterface.Linearization;

public class LinearizationOutputEntry : IDataValid
{
    private readonly IDatabase _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
    private Guid _sensorGuid = Guid.Empty;

    public LinearizationOutputEntry()
    {
    }

    public string SensorNameId { get; set; }

    public Guid SensorGuid
    {
        get
        {
            // The lookup runs on every read until a sensor is found, and it depends on Variant and
            // CfgVersions being set.
            if (_sensorGuid == Guid.Empty && !string.IsNullOrEmpty(SensorNameId))
            {
                var sensor =
                    _componentDatabase.GetComponent<AbstractEZEddyCurrentSensor>(s =>
                        s.NameId == SensorNameId && s.Variant == Variant && s.ValidForCfgVersion(CfgVersions))
                        .FirstOrDefault();
                if (sensor != null)
                    _sensorGuid = sensor.ID;
                else
                    Log.DebugFormat("No linearization output entry found for NameId: {0}", SensorNameId);
            }

            return _sensorGuid;
        }
        set { }
    }

    public int MRange { get; set; }
    public float SystemCableLength { get; set; }
    public int Detune { get; set; }

    /// <summary>
    /// Serialized as a LinearizationOut element with one Entry child per value.
    /// </summary>
    [XmlArray("LinearizationOut")]
    [XmlArrayItem("Entry")]
    public List<ushort> LinearizationOut { get; set; }

    public int ValidType { get; set; }
    public string Variant { get; set; }

    [XmlArray("CfgVersions")]
    [XmlArrayItem("Version")]
    public ushort[] CfgVersions { get; set; }

    public bool MatchesSelection(ISpeedyCfgDataKey speedyKey, FilterFlag filter = FilterFlag.CHECK_ALL)
    {
        filter = filter.ToCheckWithout();
        if (Log.IsDebugEnabled)
            Log.DebugFormat(">{0}(speedyKey: {1}, filter: {2})", MethodBase.GetCurrentMethod()?.Name,
                speedyKey?.ToString(), filter);
        // A null key never matches. The debug log above uses ?. so that it can run before this
        // check without throwing.
        if (speedyKey == null) return false;
        if (filter.Equals(FilterFlag.CHECK_ALL))
        {
            // Material is not part of this match. The float cable length must be exactly equal.
            return SensorGuid == speedyKey.SensorId && Variant == speedyKey.Variant &&
                   IsVersionCompatible(speedyKey) && MRange == speedyKey.MRange &&
                   SystemCableLength == speedyKey.SystemCableLength && Detune == speedyKey.Detune;
        }

        // Each set CHECK_WITHOUT flag drops one test. For example, CHECK_WITHOUT_DETUNE lets an
        // entry with Detune 1 match a key with Detune 2 if the rest agree.
        if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_ID) || SensorGuid == speedyKey.SensorId)
            if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_SENSOR_VARIANT) || Variant == speedyKey.Variant)
                if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CFG_VERSION) || IsVersionCompatible(speedyKey))
                    if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_MRANGE) || MRange == speedyKey.MRange)
                        if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_CABLE_LENGTH) ||
                            SystemCableLength == speedyKey.SystemCableLength)
                            if (filter.HasFlag(FilterFlag.CHECK_WITHOUT_DETUNE) || Detune == speedyKey.Detune)
                                return true;

        return false;
    }

    public bool IsVersionCompatible(ISpeedyCfgDataKey speedyKey)
    {
        // Null CfgVersions is treated as incompatible.
        return CfgVersions != null && CfgVersions.Contains(speedyKey.CfgVersion);
    }

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
}
