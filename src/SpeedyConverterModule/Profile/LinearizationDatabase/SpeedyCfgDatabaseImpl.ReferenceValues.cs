/*
 * Looks up reference values for a sensor key in the shared sets baseDacSets,
 * interpolationPointsSets and tempCompConvSets, and builds a fixed table of temperature
 * compensation sensor records. The three Get…Values methods share one pattern: keep the records
 * that MatchesSelection accepts for the key and a FilterFlag, keep the first record for each
 * distinct value, sort ascending, write the values to an out list and return a count. When three
 * or more distinct values match, only the first three go into the list, but the returned count can
 * be larger. GetAllKnownTempCompSensValues fills the same 27 string keys on both of its paths. The
 * compensated path looks up each entry with GetBaseData, using parameters taken from the tcParams
 * grid.
 */
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Linearization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
    public partial class SpeedyCfgDatabaseImpl : ISpeedyCfgDatabase
    {
        /// <summary>
        /// Ermittelt alle zu einem bestimmten Sensor passenden Kabellängen (systemCableLength) in einem Suchset
        /// </summary>
        /// <param name="speedyKey"></param>
        /// <param name="cableLengths"></param>
        /// <returns></returns>
        private int GetDacPreferredCableLengthValues(ISpeedyCfgDataKey speedyKey, out IList<float> cableLengths,
                                                                                        FilterFlag flags = FilterFlag.SENSORSETTINGS)
        {
            // These locals only carry the first three values into the new list, so their zero
            // start values are never returned.
            float cableLength1 = 0;
            float cableLength2 = 0;
            float cableLength3 = 0;

            // The out list is assigned before the null check, so on a null key or when nothing
            // matches the caller still gets an empty list and a return of 0.
            cableLengths = new List<float>();

            if (speedyKey != null)
            {
                //(SENSORSETTINGS ist default) wähle alle Basedacs aus, die das Pattern auf dem Schlüssel ergeben
                IOrderedEnumerable<BaseDac> interpretedResult = baseDacSets.SelectMany(x => x)
                                                                        .Where(x => x.MatchesSelection(speedyKey, flags))
                                                                        .GroupBy(x => x.SystemCableLength)
                                                                                               .Select(x => x.First())
                                                                                               .OrderBy(x => x.SystemCableLength);


                //bevorzugt aus den Interpolationspoints
                //(ANYCABLELENGTH ist default) las mA Vorgabe spielt keine Rolle
                InterpolationPoints prefCableLengthResults = interpolationPointsSets.SelectMany(x => x)
                                                                        .Where(x => x.MatchesSelection(speedyKey, FilterFlag.ANYCABLELENGTH))
                                                                        .FirstOrDefault();

                // Preferred lengths from the first matching interpolation point set win over the
                // BaseDac lengths, but only when there are at least three of them. This lookup
                // always uses ANYCABLELENGTH, not the flags argument. With only one or two
                // preferred lengths the method falls through to the BaseDac branch.
                if (prefCableLengthResults != null && prefCableLengthResults.PreferredCableLengths.Count() > 2)
                {
                    // The three values are taken in stored order with no sorting, unlike the
                    // BaseDac branch; any preferred lengths after the third are ignored.
                    cableLength1 = prefCableLengthResults.PreferredCableLengths.ElementAt(0);
                    cableLength2 = prefCableLengthResults.PreferredCableLengths.ElementAt(1);
                    cableLength3 = prefCableLengthResults.PreferredCableLengths.ElementAt(2);
                    cableLengths = new List<float>() { cableLength1, cableLength2, cableLength3 };
                    // This is always 3, because the list was just built with exactly three items.
                    return cableLengths.Count();
                }
                else if(interpretedResult.Count() > 0)
                {
                    // interpretedResult is a deferred query, so Count() and this loop each rerun
                    // the filter, grouping and sort. Example: matches with SystemCableLength 10,
                    // 5, 10 form two groups, ordered 5 then 10. The list becomes {5, 10} and the
                    // method returns 2.
                    foreach (BaseDac baseDac in interpretedResult)
                    {
                        cableLengths.Add(baseDac.SystemCableLength);
                    }

                   // In this branch the count equals the number of values just added to
                   // cableLengths.
                   return interpretedResult.Count();
                }
            }

            return 0;
        }

        /// <summary>
        /// Ermittelt alle zu einem bestimmten Sensor passenden MRanges in einem Suchset
        /// </summary>
        /// <param name="speedyKey"></param>
        /// <param name="mRanges"></param>
        /// <returns></returns>
        private int GetDacMRangeValues(ISpeedyCfgDataKey speedyKey, out IList<float> mRanges,
                                                                        FilterFlag flags = FilterFlag.ANYMRANGE)
        {
            // As in the cable length lookup, these only stage the first three values.
            float mRange1 = 0;
            float mRange2 = 0;
            float mRange3 = 0;

            // The out list is set first, so callers always receive a list, even for a null key.
            mRanges = new List<float>();

            if (speedyKey != null)
            {

                //wähle alle Basedacs aus, die den speedyKey ergeben
                IOrderedEnumerable < BaseDac > interpretedResult = baseDacSets.SelectMany(x => x)
                                                                        .Where(x => x.MatchesSelection(speedyKey, flags))
                                                                        .GroupBy(x => x.MRange)
                                                                                              .Select(x => x.First())
                                                                                              .OrderBy(x => x.MRange);

                // With three or more distinct MRange values, the list gets the three smallest, but
                // the return is the full distinct count. Example: MRange values 16, 1, 4, 2, 8
                // give the list {1, 2, 4} and a return of 5. So the return value must not be used
                // as the list length here.
                if (interpretedResult.Count() > 2)
                {
                    mRange1 = interpretedResult.ElementAt(0).MRange;
                    mRange2 = interpretedResult.ElementAt(1).MRange;
                    mRange3 = interpretedResult.ElementAt(2).MRange;
                    mRanges = new List<float>() { mRange1, mRange2, mRange3 };
                    return interpretedResult.Count();
                }
                else if (interpretedResult.Count() > 0)
                {
                    foreach (BaseDac baseDac in interpretedResult)
                    {
                        // OrderBy already ran, so values are added in ascending MRange order.
                        // Records that share an MRange were reduced to the first one in the
                        // grouping.
                        mRanges.Add((float)baseDac.MRange);
                    }

                    return interpretedResult.Count();
                }
            }

            return 0;
        }

        /// <summary>
        /// Ermittelt alle zu einem bestimmten Sensor passenden Kabellängen (systemCableLength) in einem Suchset
        /// </summary>
        /// <param name="speedyKey"></param>
        /// <param name="cableLengths"></param>
        /// <returns></returns>
        private int GetTempCompConvCableLengthValues(ISpeedyCfgDataKey speedyKey, out IList<float> cableLengths,
                                                                                        FilterFlag flags = FilterFlag.SENSORSETTINGS)
        {
            // Staging locals for the first three converter cable lengths; they are not returned on
            // their own.
            float cableLength1 = 0;
            float cableLength2 = 0;
            float cableLength3 = 0;

            // Set before the null check so the out parameter is assigned on every path.
            cableLengths = new List<float>();

            if (speedyKey != null)
            {
                //wähle alle Basedacs aus, die den speedyKey ergeben
                IOrderedEnumerable<TemperatureCompensationConverter> interpretedResult = tempCompConvSets.SelectMany(x => x)
                                                                        .Where(x => x.MatchesSelection(speedyKey, flags))
                                                                        .GroupBy(x => x.SystemCableLength)
                                                                       .Select(x => x.First())
                                                                       .OrderBy(x => x.SystemCableLength);


                // This method has no preferred-length source. The converter records themselves are
                // reduced to distinct SystemCableLength values and sorted, and with three or more
                // of them the list holds the three smallest. The return is the total distinct
                // count, so for distinct lengths 2, 5, 7, 12 the list is {2, 5, 7} and the return
                // is 4.
                if (interpretedResult.Count() > 2)
                {
                    cableLength1 = interpretedResult.ElementAt(0).SystemCableLength;
                    cableLength2 = interpretedResult.ElementAt(1).SystemCableLength;
                    cableLength3 = interpretedResult.ElementAt(2).SystemCableLength;
                    cableLengths = new List<float>() { cableLength1, cableLength2, cableLength3 };
                    return interpretedResult.Count();
                }
                else if (interpretedResult.Count() > 0)
                {
                    // The loop variable is a TemperatureCompensationConverter despite its name.
                    // Lengths come out ascending because interpretedResult is ordered.
                    foreach (TemperatureCompensationConverter baseDac in interpretedResult)
                    {
                        cableLengths.Add(baseDac.SystemCableLength);
                    }
                    // Equals the number of lengths added, since fewer than three distinct values
                    // reach this branch.
                    return interpretedResult.Count();
                }
            }

            // Reached for a null key or when no converter matches the key and flags.
            return 0;
        }


        /// <summary>
        /// Erstellt temporär für den Sensortyp eine Auflistung des Inhaltes der Tabelle der TempCompSens
        /// (Wurde irgendwann mal ausgwählt, um die Tabelle in der GUI anzeigen zu lassen, deren Abarbeitung sonst sehr lange dauert)
        /// </summary>
        /// <param name="dataBase"></param>
        /// <param name="tcParams"></param>
        /// <param name="speedyKey"></param>
        /// <returns></returns>
        private Dictionary<string, TemperatureCompensationSensor> GetAllKnownTempCompSensValues(IEnumerable<ITemperatureCompensationSensorSet> dataBase, Object[,] tcParams,
            ISpeedyCfgDataKey speedyKey)
        {
            // Keys have the form CableLength{1..3}_{10|20|30}_{label}, with three labels, making
            // 27 entries. Both branches add the same key set, so callers can index either result
            // the same way. Dictionary.Add throws on a repeated key, so every key must appear once
            // per branch.
            Dictionary<string, TemperatureCompensationSensor> availabletempCompData = new Dictionary<string, TemperatureCompensationSensor>();
            // When this check is false, all 27 keys share one record. That record is the first one
            // whose SensorGuid equals speedyKey.SensorId and whose NeedsTempComp is 0, or null
            // when no record qualifies.
            if (!IsSensorWithTemperaturCompensation(speedyKey))
            {
                TemperatureCompensationSensor tempSens = dataBase.SelectMany(x => x)
                                                           .Where(x => x.SensorGuid == speedyKey.SensorId && x.NeedsTempComp == 0)
                                                              .FirstOrDefault();

                // The same reference is stored under every key, so a change made through one entry
                // is seen through all the others.
                availabletempCompData.Add("CableLength1_10_42CrMo4", tempSens); //damit es eh leer ist
                availabletempCompData.Add("CableLength2_10_42CrMo4", tempSens);
                availabletempCompData.Add("CableLength3_10_42CrMo4", tempSens);

                availabletempCompData.Add("CableLength1_20_42CrMo4", tempSens);
                availabletempCompData.Add("CableLength2_20_42CrMo4", tempSens);
                availabletempCompData.Add("CableLength3_20_42CrMo4", tempSens);

                availabletempCompData.Add("CableLength1_30_42CrMo4", tempSens);
                availabletempCompData.Add("CableLength2_30_42CrMo4", tempSens);
                availabletempCompData.Add("CableLength3_30_42CrMo4", tempSens);

                availabletempCompData.Add("CableLength1_10_26NiCrMoV14", tempSens);
                availabletempCompData.Add("CableLength2_10_26NiCrMoV14", tempSens);
                availabletempCompData.Add("CableLength3_10_26NiCrMoV14", tempSens);

                availabletempCompData.Add("CableLength1_20_26NiCrMoV14", tempSens);
                availabletempCompData.Add("CableLength2_20_26NiCrMoV14", tempSens);
                availabletempCompData.Add("CableLength3_20_26NiCrMoV14", tempSens);

                availabletempCompData.Add("CableLength1_30_26NiCrMoV14", tempSens);
                availabletempCompData.Add("CableLength2_30_26NiCrMoV14", tempSens);
                availabletempCompData.Add("CableLength3_30_26NiCrMoV14", tempSens);

                availabletempCompData.Add("CableLength1_10_X35CrMo17", tempSens);
                availabletempCompData.Add("CableLength2_10_X35CrMo17", tempSens);
                availabletempCompData.Add("CableLength3_10_X35CrMo17", tempSens);

                availabletempCompData.Add("CableLength1_20_X35CrMo17", tempSens);
                availabletempCompData.Add("CableLength2_20_X35CrMo17", tempSens);
                availabletempCompData.Add("CableLength3_20_X35CrMo17", tempSens);

                availabletempCompData.Add("CableLength1_30_X35CrMo17", tempSens);
                availabletempCompData.Add("CableLength2_30_X35CrMo17", tempSens);
                availabletempCompData.Add("CableLength3_30_X35CrMo17", tempSens);
            }
            else
            {
                // tcParams is read as a 3x3 grid. Row 0 is an int chosen by the CableLength index,
                // row 1 an int chosen by the middle number (10, 20, 30 map to columns 0, 1, 2),
                // and row 2 a Guid chosen by the label. The unboxing casts need a boxed int or
                // Guid in exactly those cells, or they throw InvalidCastException. A grid smaller
                // than 3x3 throws IndexOutOfRangeException. Every entry is a separate GetBaseData
                // lookup over dataBase.
                availabletempCompData.Add("CableLength1_10_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 0], (Guid)tcParams[2, 0], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_10_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 0], (Guid)tcParams[2, 0], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_10_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 0], (Guid)tcParams[2, 0], speedyKey, dataBase));

                // The middle number 20 selects column 1 of row 1. For example,
                // "CableLength3_20_42CrMo4" uses tcParams[0,2], tcParams[1,1] and tcParams[2,0].
                availabletempCompData.Add("CableLength1_20_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 1], (Guid)tcParams[2, 0], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_20_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 1], (Guid)tcParams[2, 0], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_20_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 1], (Guid)tcParams[2, 0], speedyKey, dataBase));

                // For 30, row 1 is read from column 2, while rows 0 and 2 follow the same scheme
                // as above.
                availabletempCompData.Add("CableLength1_30_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 2], (Guid)tcParams[2, 0], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_30_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 2], (Guid)tcParams[2, 0], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_30_42CrMo4", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 2], (Guid)tcParams[2, 0], speedyKey, dataBase));


                // This block differs from the 42CrMo4 block only in reading the Guid from
                // tcParams[2,1].
                availabletempCompData.Add("CableLength1_10_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 0], (Guid)tcParams[2, 1], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_10_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 0], (Guid)tcParams[2, 1], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_10_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 0], (Guid)tcParams[2, 1], speedyKey, dataBase));

                availabletempCompData.Add("CableLength1_20_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 1], (Guid)tcParams[2, 1], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_20_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 1], (Guid)tcParams[2, 1], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_20_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 1], (Guid)tcParams[2, 1], speedyKey, dataBase));

                // Example: "CableLength2_30_26NiCrMoV14" is built from tcParams[0,1],
                // tcParams[1,2] and tcParams[2,1].
                availabletempCompData.Add("CableLength1_30_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 2], (Guid)tcParams[2, 1], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_30_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 2], (Guid)tcParams[2, 1], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_30_26NiCrMoV14", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 2], (Guid)tcParams[2, 1], speedyKey, dataBase));


                // The X35CrMo17 block reads the Guid from tcParams[2,2]; the int columns follow
                // the same pattern as the first two blocks.
                availabletempCompData.Add("CableLength1_10_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 0], (Guid)tcParams[2, 2], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_10_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 0], (Guid)tcParams[2, 2], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_10_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 0], (Guid)tcParams[2, 2], speedyKey, dataBase));

                availabletempCompData.Add("CableLength1_20_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 1], (Guid)tcParams[2, 2], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_20_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 1], (Guid)tcParams[2, 2], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_20_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 1], (Guid)tcParams[2, 2], speedyKey, dataBase));

                // These are the last three of the 27 lookups. If a key is added or removed, the
                // non-compensated branch must change the same way to keep both key sets equal.
                availabletempCompData.Add("CableLength1_30_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 0], (int)tcParams[1, 2], (Guid)tcParams[2, 2], speedyKey, dataBase));
                availabletempCompData.Add("CableLength2_30_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 1], (int)tcParams[1, 2], (Guid)tcParams[2, 2], speedyKey, dataBase));
                availabletempCompData.Add("CableLength3_30_X35CrMo17", GetBaseData<ITemperatureCompensationSensorSet, TemperatureCompensationSensor>((int)tcParams[0, 2], (int)tcParams[1, 2], (Guid)tcParams[2, 2], speedyKey, dataBase));
            }

            // Always holds 27 entries. On the non-compensated path the values can all be null.
            return availabletempCompData;
        }
    }
}
