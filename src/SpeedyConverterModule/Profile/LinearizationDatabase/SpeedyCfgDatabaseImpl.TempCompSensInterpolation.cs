using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Interpolation;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.Interpolation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
  public partial class SpeedyCfgDatabaseImpl : ISpeedyCfgDatabase
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private readonly IInterpolation interpolation = new InterpolationImpl();

    /// <summary>
    /// The 3-point interpolation (InterpolationImpl) through (x1, y1), (x2, y2), (x3, y3), taken at x.
    /// </summary>
    private InterpolationValue GetInterpolationValue(float x1, double y1, float x2, double y2, float x3, double y3, float x)
    {
      return interpolation.CalculateInterpolationValue(x, new List<InterpolationValue>
      {
        new InterpolationValue { Order = 1, ValueX = x1, ValueY = (float)y1 },
        new InterpolationValue { Order = 2, ValueX = x2, ValueY = (float)y2 },
        new InterpolationValue { Order = 3, ValueX = x3, ValueY = (float)y3 }
      });
    }

    /// <summary>
    /// The DAC record stored for the key with the given cable length, measuring range and material.
    /// </summary>
    private BaseDac GetBaseDac(int systemCableLength, int mRange, Guid material, ISpeedyCfgDataKey speedyKey)
    {
      return GetBaseData<IBaseDacSet, BaseDac>(systemCableLength, mRange, material, speedyKey, baseDacSets);
    }

    /// <summary>
    /// The record of the sets stored for the key with the given cable length, measuring range and
    /// material; null when there is none.
    /// </summary>
    private TEntry GetBaseData<TSet, TEntry>(int systemCableLength, int mRange, Guid material, ISpeedyCfgDataKey speedyKey, IEnumerable<TSet> dataBase)
      where TSet : IEnumerable<TEntry>
      where TEntry : IDataValid
    {
      ISpeedyCfgDataKey key = speedyKey.Clone();
      key.SystemCableLength = systemCableLength;
      key.MRange = mRange;
      key.Material = material;
      return dataBase.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(key, FilterFlag.None));
    }

    /// <summary>
    /// The three shortest cable lengths with easy-calibration records for the key's other settings;
    /// false when there are fewer than three.
    /// </summary>
    private bool GetEasyCalibrationCableLengthValues(ISpeedyCfgDataKey speedyKey, out Tuple<float, float, float> cableLengths)
    {
      cableLengths = null;
      List<float> lengths = easyCalibrationSets.SelectMany(x => x)
                                               .Where(x => x.MatchesSelection(speedyKey, FilterFlag.ANYCABLELENGTH))
                                               .Select(x => x.SystemCableLength)
                                               .Distinct()
                                               .OrderBy(x => x)
                                               .ToList();
      if (lengths.Count < 3)
      {
        return false;
      }
      cableLengths = new Tuple<float, float, float>(lengths[0], lengths[1], lengths[2]);
      return true;
    }

    /// <summary>
    /// Returns the sensor temperature-compensation record for the key. A sensor without compensation
    /// gets its record with NeedsTempComp 0, or a record of zeros; otherwise one is interpolated from
    /// three reference cable lengths, as for the converter compensation.
    /// </summary>
    private TemperatureCompensationSensor InterpolateTempCompSens(ISpeedyCfgDataKey speedyKey)
    {
      TemperatureCompensationSensor ret = tempCompSensSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(speedyKey));
      if (ret != null)
      {
        return ret;
      }

      if (!IsSensorWithTemperaturCompensation(speedyKey))
      {
        return tempCompSensSets.SelectMany(x => x).FirstOrDefault(x => x.SensorGuid == speedyKey.SensorId && x.NeedsTempComp == 0)
               ?? new TemperatureCompensationSensor(speedyKey);
      }

      List<float> cableLengths = tempCompSensSets.SelectMany(x => x)
                                                 .Where(x => x.MatchesSelection(speedyKey, FilterFlag.SENSORSETTINGS))
                                                 .Select(x => x.SystemCableLength)
                                                 .Distinct()
                                                 .OrderBy(x => x)
                                                 .ToList();
      if (cableLengths.Count < 1)
      {
        string msg = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblTemperatureCompensationSensor"]);
        throw new InterpolationException<TemperatureCompensationSensor>(new TemperatureCompensationSensor(speedyKey), msg)
        {
          IsValid = false,
          IsDefault = true
        };
      }

      // With fewer than three lengths the first one stands for all three points, as in
      // InterpolateTempCompConv.
      float[] x = cableLengths.Count > 2
                  ? new[] { cableLengths[0], cableLengths[1], cableLengths[2] }
                  : new[] { cableLengths[0], cableLengths[0], cableLengths[0] };
      TemperatureCompensationSensor[] refs = x.Select(length =>
      {
        ISpeedyCfgDataKey key = speedyKey.Clone();
        key.SystemCableLength = length;
        return tempCompSensSets.SelectMany(s => s).FirstOrDefault(s => s.MatchesSelection(key, FilterFlag.None));
      }).ToArray();

      ret = new TemperatureCompensationSensor(speedyKey) { NeedsTempComp = refs[0].NeedsTempComp };
      foreach (PropertyInfo coefficient in typeof(TemperatureCompensationSensor).GetProperties().Where(p => p.PropertyType == typeof(float) && p.Name.StartsWith("A")))
      {
        coefficient.SetValue(ret, GetInterpolationValue(x[0], (float)coefficient.GetValue(refs[0]),
                                                        x[1], (float)coefficient.GetValue(refs[1]),
                                                        x[2], (float)coefficient.GetValue(refs[2]),
                                                        speedyKey.SystemCableLength).ValueY);
      }
      return ret;
    }
  }
}
