/*
 * When the database has no record for an exact key, these methods derive temperature-compensation
 * and easy-calibration records by interpolation. Each looks for an exact match in its flattened
 * record sets (tempCompConvSets, easyCalibrationSets) first. Otherwise it finds stored records at
 * three cable lengths that agree with the key on everything else, and interpolates every numeric
 * field at the key's SystemCableLength through GetInterpolationValue. If the needed cable lengths
 * are missing, it throws an InterpolationException that carries a default record and a localized
 * message from i18nManager. Two helpers work over DAC data: one builds a 27-entry dictionary from
 * a 3x3 parameter grid, the other lists the distinct cable lengths stored for a key in
 * baseDacSets.
 */
using CommonUIInterfaces.I18n;
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.Interpolation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
    public partial class SpeedyCfgDatabaseImpl : ISpeedyCfgDatabase
    {
        #region [Private Methods]
        /// <summary>
        /// Meant to be used in the case where there are no temperature-compensation settings for the exact speedy-key
        /// Gets the three curves of LTD Nonlinearity correction coefficients that correspond to the appropriate filter as set in the speedy key
        /// Then calculates the value of the three at the target cable length setting
        /// </summary>
        /// <param name="speedyKey"></param>
        /// <returns>An instance of TemperatureCompensationConverter containing the Analog Correction Coefficients, or NULL</returns>
        private TemperatureCompensationConverter InterpolateTempCompConv(ISpeedyCfgDataKey speedyKey)
        {
            // SelectMany flattens the sets into one sequence, and FirstOrDefault takes the first
            // record, in set order, whose selection matches the key exactly. If one is found it is
            // returned as is and nothing is interpolated.
            TemperatureCompensationConverter ret = tempCompConvSets.SelectMany(x => x).
                                                                    FirstOrDefault(x => x.MatchesSelection(speedyKey));
            // Only a miss reaches the interpolation path, so a stored record always wins over a
            // computed one.
            if (null == ret)
            {
                // Only the speedyKey needs to be cloned because this method does not modify the value of the speedyKey in any way.
                // This is not a requirement for the other called methods so they can use speedyKey directly
                IList<float> tempCableLengths = null;
                // The returned count is the number of stored cable lengths that match the key.
                // tempCableLengths holds at least the first of them when count is 1 or more.
                int count = GetTempCompConvCableLengthValues(speedyKey, out tempCableLengths);
                // Zero matching lengths gives no points to interpolate from, so the method gives
                // up here rather than index into an empty list below.
                if (count < 1)
                {
                    // The resource string is a format template; string.Format fills its
                    // placeholder with the localized name of the record type, so the same message
                    // text serves both interpolation methods.
                    String msg = (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgErrorMissingDataForInterpolating_X"] as String);
                    var dictValid = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
                    string tempString = dictValid["lblTemperatureCompensationConverter"] as string;
                    msg = string.Format(msg, tempString);

                    // The exception carries the default record built for this key along with
                    // IsValid = false and IsDefault = true. It is thrown instead of returning
                    // null.
                    throw new InterpolationException<TemperatureCompensationConverter>(GetDefaultTempCompConv(speedyKey), msg)
                    {
                        IsValid = false,
                        IsDefault = true
                    };
                }

                // FilterFlag.None is used when three or more cable lengths exist. It is switched
                // to SensorFilter only in the fallback branch below, and the same flag is passed
                // to all three lookups.
                FilterFlag filterFlag = FilterFlag.None;

                // Each clone becomes a lookup key that differs from speedyKey only in
                // SystemCableLength. The caller's key keeps its own cable length, which is the
                // target of the interpolation.
                ISpeedyCfgDataKey tempKeyParam0 = speedyKey.Clone();
                ISpeedyCfgDataKey tempKeyParam1 = speedyKey.Clone();
                ISpeedyCfgDataKey tempKeyParam2 = speedyKey.Clone();
                // With lengths [5, 10, 20], for example, the three clones get 5, 10 and 20. With
                // [5, 10, 20, 40], only 5, 10 and 20 are used and 40 is ignored.
                if (2 < count)  // It will never be more than 3 however in the rare case of more than 3, Dac[0], [1] and [2] will be used
                {
                    tempKeyParam0.SystemCableLength = tempCableLengths.ElementAt(0);
                    tempKeyParam1.SystemCableLength = tempCableLengths.ElementAt(1);
                    tempKeyParam2.SystemCableLength = tempCableLengths.ElementAt(2);
                }
                else // normally there are three (from the database) but this method could be used against a speedyKeyTempCompConv
                {    // In the case of incomplete/incorrect data[1,2] will be duplicates
                    // With one or two lengths, all three clones take element 0. With [5, 10], for
                    // example, every clone gets 5, the second length goes unused, and the three
                    // points handed to GetInterpolationValue are identical.
                    tempKeyParam0.SystemCableLength = tempCableLengths.ElementAt(0);
                    tempKeyParam1.SystemCableLength = tempCableLengths.ElementAt(0);
                    tempKeyParam2.SystemCableLength = tempCableLengths.ElementAt(0);
                    // In this branch the three record lookups below match with SensorFilter
                    // instead of None.
                    filterFlag = FilterFlag.SensorFilter;
                }

                // Each lookup takes the first flattened record matching its clone key. The three
                // results are the source points for every coefficient below.
                TemperatureCompensationConverter tempCompConv0 = tempCompConvSets.SelectMany(x => x).
                                                               FirstOrDefault(x => x.MatchesSelection(tempKeyParam0, filterFlag));

                TemperatureCompensationConverter tempCompConv1 = tempCompConvSets.SelectMany(x => x).
                                                                FirstOrDefault(x => x.MatchesSelection(tempKeyParam1, filterFlag));

                TemperatureCompensationConverter tempCompConv2 = tempCompConvSets.SelectMany(x => x).
                                                                FirstOrDefault(x => x.MatchesSelection(tempKeyParam2, filterFlag));

                // The new record is keyed to the caller's speedyKey. Each of the ten coefficients
                // is computed separately from three (cable length, value) points evaluated at
                // speedyKey.SystemCableLength, and only ValueY of each result is kept.
                ret = new TemperatureCompensationConverter(speedyKey)
                {
                    Kfactor0 = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.Kfactor0,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.Kfactor0,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.Kfactor0,
                                                            speedyKey.SystemCableLength).ValueY,
                    Kfactor1 = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.Kfactor1,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.Kfactor1,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.Kfactor1,
                                                            speedyKey.SystemCableLength).ValueY,
                    Kfactor2 = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.Kfactor2,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.Kfactor2,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.Kfactor2,
                                                            speedyKey.SystemCableLength).ValueY,
                    Kfactor3 = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.Kfactor3,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.Kfactor3,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.Kfactor3,
                                                            speedyKey.SystemCableLength).ValueY,
                    A0m = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.A0m,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.A0m,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.A0m,
                                                            speedyKey.SystemCableLength).ValueY,
                    A1m = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.A1m,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.A1m,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.A1m,
                                                            speedyKey.SystemCableLength).ValueY,
                    A2m = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.A2m,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.A2m,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.A2m,
                                                            speedyKey.SystemCableLength).ValueY,
                    A0n = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.A0n,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.A0n,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.A0n,
                                                            speedyKey.SystemCableLength).ValueY,
                    A1n = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.A1n,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.A1n,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.A1n,
                                                            speedyKey.SystemCableLength).ValueY,
                    A2n = GetInterpolationValue(tempKeyParam0.SystemCableLength, tempCompConv0.A2n,
                                                            tempKeyParam1.SystemCableLength, tempCompConv1.A2n,
                                                            tempKeyParam2.SystemCableLength, tempCompConv2.A2n,
                                                            speedyKey.SystemCableLength).ValueY,
                };
            }
            // The result is either the stored exact match or the freshly interpolated record; the
            // interpolated one is not added to tempCompConvSets.
            return ret;
        }

        /// <summary>
        /// Easy-calibration version of the lookup-then-interpolate pattern. The cable lengths come
        /// as a fixed triple and a bool success flag rather than a list and a count, and the record
        /// lookups use MatchesSelection without a filter flag.
        /// </summary>
        private EasyCalibration InterpolateEasyCalibrationData(ISpeedyCfgDataKey speedyKey)
        {
            // An exact match in the flattened easyCalibrationSets is returned unchanged, and the
            // rest of the method runs only on a miss.
            EasyCalibration ret = easyCalibrationSets.SelectMany(x => x).
                            FirstOrDefault(x => x.MatchesSelection(speedyKey));
            if (null == ret)
            {
                // Returned speedyKey does not need to be cloned as it is not modified
                Tuple<float, float, float> tempCableLengths = null;
                // A false result means no usable triple of cable lengths exists for this key, and
                // tempCableLengths is not read in that case.
                if (!GetEasyCalibrationCableLengthValues(speedyKey, out tempCableLengths))
                {
                    String msg = (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgErrorMissingDataForInterpolating_X"] as String);
                    var dictValid = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
                    string tempString = (dictValid["lblAutoCalibrationSettings"] as string);
                    // This fills the same shared error template as the temperature-compensation
                    // path, with the easy-calibration label in place of the converter label.
                    msg = string.Format(msg, tempString);

                    // As in InterpolateTempCompConv, the exception carries the default
                    // easy-calibration record for the key, flagged as invalid and default.
                    throw new InterpolationException<EasyCalibration>(GetDefaultEasyCalibration(speedyKey), msg)
                    {
                        IsValid = false,
                        IsDefault = true
                    };
                }

                // Item1, Item2 and Item3 each give one clone's cable length. There is no branch
                // for fewer than three lengths here, so duplicates, if any, come from the triple
                // itself.
                ISpeedyCfgDataKey tempKeyParam0 = speedyKey.Clone();
                tempKeyParam0.SystemCableLength = tempCableLengths.Item1;
                EasyCalibration easyCalibration0 = easyCalibrationSets.SelectMany(x => x).
                                                               FirstOrDefault(x => x.MatchesSelection(tempKeyParam0));

                ISpeedyCfgDataKey tempKeyParam1 = speedyKey.Clone();
                tempKeyParam1.SystemCableLength = tempCableLengths.Item2;
                EasyCalibration easyCalibration1 = easyCalibrationSets.SelectMany(x => x).
                                                                FirstOrDefault(x => x.MatchesSelection(tempKeyParam1));

                ISpeedyCfgDataKey tempKeyParam2 = speedyKey.Clone();
                tempKeyParam2.SystemCableLength = tempCableLengths.Item3;
                EasyCalibration easyCalibration2 = easyCalibrationSets.SelectMany(x => x).
                                                                FirstOrDefault(x => x.MatchesSelection(tempKeyParam2));

                // Twelve fields are interpolated from the three records at
                // speedyKey.SystemCableLength. Ugl1 and UglTol are cast to int, which drops any
                // fractional part toward zero, so an interpolated 12.9 is stored as 12 and -3.7 as
                // -3.
                ret = new EasyCalibration(speedyKey)
                {
                    ECalDac1 = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.ECalDac1,
                                                     tempCableLengths.Item2, easyCalibration1.ECalDac1,
                                                     tempCableLengths.Item3, easyCalibration2.ECalDac1,
                                                     speedyKey.SystemCableLength).ValueY,
                    ECalDac2 = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.ECalDac2,
                                                     tempCableLengths.Item2, easyCalibration1.ECalDac2,
                                                     tempCableLengths.Item3, easyCalibration2.ECalDac2,
                                                     speedyKey.SystemCableLength).ValueY,
                    Fsens1 = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.Fsens1,
                                                     tempCableLengths.Item2, easyCalibration1.Fsens1,
                                                     tempCableLengths.Item3, easyCalibration2.Fsens1,
                                                     speedyKey.SystemCableLength).ValueY,
                    FsensTol = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.FsensTol,
                                                     tempCableLengths.Item2, easyCalibration1.FsensTol,
                                                     tempCableLengths.Item3, easyCalibration2.FsensTol,
                                                     speedyKey.SystemCableLength).ValueY,
                    Ugl1 = (int)GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.Ugl1,
                                                     tempCableLengths.Item2, easyCalibration1.Ugl1,
                                                     tempCableLengths.Item3, easyCalibration2.Ugl1,
                                                     speedyKey.SystemCableLength).ValueY,
                    UglTol = (int)GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.UglTol,
                                                     tempCableLengths.Item2, easyCalibration1.UglTol,
                                                     tempCableLengths.Item3, easyCalibration2.UglTol,
                                                     speedyKey.SystemCableLength).ValueY,
                    SensAMG1 = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.SensAMG1,
                                                     tempCableLengths.Item2, easyCalibration1.SensAMG1,
                                                     tempCableLengths.Item3, easyCalibration2.SensAMG1,
                                                     speedyKey.SystemCableLength).ValueY,
                    SensANG1 = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.SensANG1,
                                                     tempCableLengths.Item2, easyCalibration1.SensANG1,
                                                     tempCableLengths.Item3, easyCalibration2.SensANG1,
                                                     speedyKey.SystemCableLength).ValueY,
                    SensAMO1 = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.SensAMO1,
                                                     tempCableLengths.Item2, easyCalibration1.SensAMO1,
                                                     tempCableLengths.Item3, easyCalibration2.SensAMO1,
                                                     speedyKey.SystemCableLength).ValueY,
                    SensANO1 = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.SensANO1,
                                                     tempCableLengths.Item2, easyCalibration1.SensANO1,
                                                     tempCableLengths.Item3, easyCalibration2.SensANO1,
                                                     speedyKey.SystemCableLength).ValueY,
                    FTUglCal = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.FTUglCal,
                                                     tempCableLengths.Item2, easyCalibration1.FTUglCal,
                                                     tempCableLengths.Item3, easyCalibration2.FTUglCal,
                                                     speedyKey.SystemCableLength).ValueY,
                    FTFSensCal = GetInterpolationValue(tempCableLengths.Item1, easyCalibration0.FTFSensCal,
                                                     tempCableLengths.Item2, easyCalibration1.FTFSensCal,
                                                     tempCableLengths.Item3, easyCalibration2.FTFSensCal,
                                                     speedyKey.SystemCableLength).ValueY,
                };
            }
            // A computed record is returned to the caller but not stored in easyCalibrationSets,
            // so the next call with the same key interpolates again.
            return ret;
        }

        /// <summary>
        /// dacParams is read as a 3x3 grid: row 0 holds three boxed ints (the CableLength1..3 part
        /// of each key), row 1 holds three boxed ints (the _10, _20 and _30 parts), and row 2 holds
        /// three Guids (the three suffixes). Each entry fetches one BaseDac through GetBaseData for
        /// one combination.
        /// </summary>
        private Dictionary<String, BaseDac> GetAllKnownDacValues(IEnumerable<IBaseDacSet> dataBase,
                                            object[,] dacParams,
                                            ISpeedyCfgDataKey speedyKey)
        {
            // The casts are unboxing conversions, so a cell holding a boxed long or short throws
            // InvalidCastException, a null cell throws NullReferenceException, and a grid smaller
            // than 3x3 throws IndexOutOfRangeException. For example, "CableLength2_30_X35CrMo17"
            // uses dacParams[0,1], dacParams[1,2] and dacParams[2,2]. The collection initializer
            // calls Add, so the 27 distinct literal keys are required; a repeated key would throw
            // ArgumentException.
            Dictionary<String, BaseDac> ret = new Dictionary<string, BaseDac>()
            {
                {"CableLength1_10_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,0], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength2_10_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,0], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength3_10_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,0], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength1_20_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,1], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength2_20_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,1], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength3_20_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,1], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength1_30_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,2], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength2_30_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,2], (Guid)dacParams[2,0], speedyKey, dataBase)},
                {"CableLength3_30_42CrMo4", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,2], (Guid)dacParams[2,0], speedyKey, dataBase)},

                {"CableLength1_10_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,0], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength2_10_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,0], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength3_10_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,0], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength1_20_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,1], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength2_20_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,1], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength3_20_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,1], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength1_30_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,2], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength2_30_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,2], (Guid)dacParams[2,1], speedyKey, dataBase)},
                {"CableLength3_30_26NiCrMoV14", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,2], (Guid)dacParams[2,1], speedyKey, dataBase)},

                {"CableLength1_10_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,0], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength2_10_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,0], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength3_10_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,0], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength1_20_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,1], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength2_20_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,1], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength3_20_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,1], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength1_30_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,0], (int)dacParams[1,2], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength2_30_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,1], (int)dacParams[1,2], (Guid)dacParams[2,2], speedyKey, dataBase)},
                {"CableLength3_30_X35CrMo17", GetBaseData<IBaseDacSet, BaseDac>((int)dacParams[0,2], (int)dacParams[1,2], (Guid)dacParams[2,2], speedyKey, dataBase)},
            };
            // All 27 combinations are fetched eagerly, and each value is whatever GetBaseData
            // returned for its combination.
            return ret;
        }

        /// <summary>
        /// Gets the three known Cable Lengths (Caliper Guids Adjusted) returns the total number found
        /// </summary>
        /// <param name="speedyKey"></param>
        /// <param name="cableLengths"></param>
        /// <param name="flags"></param>
        /// <returns>the total number of found cable lengths; at most the first 3 are put into cableLengths</returns>
        private int GetDacCableLengthValues(ISpeedyCfgDataKey speedyKey, out IList<float> cableLengths, FilterFlag flags = FilterFlag.SensorFilter)
        {
            // These locals are used only in the three-or-more branch; the other paths return
            // before reading them.
            float cl0 = 0;
            float cl1 = 0;
            float cl2 = 0;
            // cableLengths is assigned an empty list before any check, so callers get a non-null
            // list even when the key is null or nothing matches.
            cableLengths = new List<float>();
            // A null key skips the query and falls through to return 0 with the empty list.
            if (null != speedyKey)
            {
                // The matching DACs are grouped by exact float equality of SystemCableLength,
                // keeping the first DAC of each group, and sorted ascending. For example, matches
                // at 10, 5, 10, 20 and 15 give the distinct, ordered lengths 5, 10, 15 and 20.
                // dacs is a deferred query, so every Count and ElementAt call below runs the
                // filter, grouping and sort again over baseDacSets.
                IOrderedEnumerable<BaseDac> dacs = baseDacSets.SelectMany(x => x).
                                        Where(x => x.MatchesSelection(speedyKey, flags)).
                                        GroupBy(x => x.SystemCableLength).Select(x => x.First()).
                                        OrderBy(x => x.SystemCableLength);
                // Three or more distinct lengths fill the list with exactly three entries, while
                // the return value keeps the full count.
                if (2 < dacs.Count())
                {
                    // Because of the ascending sort, the three shortest distinct lengths are
                    // taken. In the example above, cableLengths becomes [5, 10, 15].
                    cl0 = dacs.ElementAt(0).SystemCableLength;
                    cl1 = dacs.ElementAt(1).SystemCableLength;
                    cl2 = dacs.ElementAt(2).SystemCableLength;
                    cableLengths = new List<float>() { cl0, cl1, cl2 };
                    // With four distinct lengths this returns 4 while the list holds 3, so a count
                    // above 3 signals that extra lengths were left out of the list.
                    return dacs.Count();
                }
                else if (0 < dacs.Count())
                {
                    // One or two distinct lengths are all copied in ascending order. Matches at 20
                    // and 5, for example, give [5, 20] and a return value of 2.
                    foreach (BaseDac dac in dacs)
                    {
                        cableLengths.Add(dac.SystemCableLength);
                    }
                    // In this branch the returned count equals the list length.
                    return dacs.Count();
                }
            }
            // Reached for a null key or when no DAC matches the key under the given flags; the out
            // list stays empty.
            return 0;
        }

        #endregion [Private Methods]
    }
}
