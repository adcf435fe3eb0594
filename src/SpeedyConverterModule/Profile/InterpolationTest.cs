/*
 * Builds a grid of configuration keys from fixed sensor, detune, cable-length, measuring-range,
 * variant and version lists, then runs a lookup check on every key and logs how each one turned
 * out. RunTests fills the key list and hands it to RunTest, which resets the shared static
 * counters and calls one check method per key. Each check method fetches an object from the
 * configuration database inside try/catch and sorts the outcome in its finally block. The outcomes
 * are an error (an exception), a warning (a null result or a result whose key fields differ from
 * the request), or OK (the values are logged). The counters hold state that RunTest and the check
 * methods share, so RunTest must reset them before the loop and read them after it.
 */
using log4net;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.LinearizationDatabase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using CommonServiceLocator;
using SpeedyBaseInterface.Configuration;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// Klasse zum testen der Interpolation eine Dac-Wertes und der Linearisierungsdaten
    /// </summary>
    public static class InterpolationTest
    {
        /// <summary>
        /// The logger is named after the declaring type, found through reflection on the running
        /// method, so every entry is filed under InterpolationTest.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region TestParameter
        /// <summary>
        /// These are the sensor IDs to test. Several of them get extra filtering in RunTests, so a
        /// GUID added here is only limited if it is also added to those conditions.
        /// </summary>
        private static List<Guid> Sensors = new List<Guid> { Guid.Parse("B341081F-193E-4928-A0C3-DFE228ED3B8B"), 
                                                             Guid.Parse("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1"),
                                                             Guid.Parse("9DAD8375-1BBD-4C62-98A8-575F40EE790F"),
                                                             Guid.Parse("11cd3104-12b7-45b1-b779-19e6c5f83757"),
                                                             Guid.Parse("02894df6-ee8e-4a5d-ba76-b5038c2a0697"),
                                                             Guid.Parse("142a9b43-6282-47ed-ab06-16279830cf65"),
                                                             Guid.Parse("3bea008a-efe1-4979-b5dc-4535f31b9c25"),
                                                             Guid.Parse("ec0c3acc-bb96-4641-9001-de8b060b181f")};
        /// <summary>
        /// Together with the lists below, these values form the Cartesian product that RunTests
        /// walks. An entry added to any list multiplies the number of keys.
        /// </summary>
        private static List<int> Detunes = new List<int> { 0, 1, 2 };
        private static List<int> SysCableLengths = new List<int> { 4, 5, 6, 7, 8, 9, 10, 15, 30 };
        private static List<int> MRanges = new List<int> { 10, 15, 20, 25, 30 };
        private static List<string> Variants = new List<string> { "A" };
        private static List<UInt16> CfgVersions = new List<UInt16> { 3 };

        /// <summary>
        /// Shared by RunTest and the check methods. counter is raised before each check, so inside
        /// a check it is the 1-based index of the current key.
        /// </summary>
        private static int counter = 0;
        private static int counterOK = 0;
        private static int counterWarn = 0;
        private static int counterError = 0;
        #endregion

        /// <summary>
        /// This is set when the type initializes, so ServiceLocator.Current must already be
        /// configured before any member of this class is first used. Otherwise the type initializer
        /// throws.
        /// </summary>
        private static IDatabase _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();

        /// <summary>
        /// Starts the test run. Only Dac_Interpolation is passed to RunTest, so the other check
        /// methods run only if they are wired in here.
        /// </summary>
        public static void RunTests()
        {
            // Keeps only material components whose ID equals the single GUID in the predicate. The
            // material loop below therefore runs once per match, and runs zero times if the
            // database has no such component.
            List<Guid> materials = _componentDatabase.GetComponent<MaterialComponent>().
                Where(c => c.ID.Equals(Guid.Parse("CBFC33CA-F74D-4305-89D8-CEC5A62DA519")) /* MATERIAL_GUID_STAHL */).
                Select(c => c.ID).ToList();

            // speedyKeys gets one key per allowed sensor and material pair.
            // speedyKeysEmptyMaterial gets the same grid once per combination with Material set to
            // Guid.Empty.
            List<SpeedyCfgDataKey> speedyKeys = new List<SpeedyCfgDataKey>();
            List<SpeedyCfgDataKey> speedyKeysEmptyMaterial = new List<SpeedyCfgDataKey>();

            // Create all test cases
            foreach (Guid sensorID in Sensors)
            {
                // Sensor 9DAD8375 is kept only with detune 1. Every other sensor runs through all
                // three detune values.
                foreach (int detune in Detunes)
                {
                    // nicht StahlVorStahl-Trafo
                    if (sensorID.Equals(Guid.Parse("9DAD8375-1BBD-4C62-98A8-575F40EE790F")) /* DATA_KEY_SENSOR_ID_STAHL_VOR_STAHL_TRANSFO */ && detune != 1) continue;
                    // Every cable length is combined with every remaining sensor and detune, with
                    // no filtering at this level.
                    foreach (int cableLength in SysCableLengths)
                    {
                        // Measuring-range filters follow. Sensors B341081F and 0D4A1F97 stop at
                        // 20, so they keep 10, 15 and 20, which gives 3 detunes × 9 lengths × 3
                        // ranges = 81 combinations each.
                        foreach (int mRange in MRanges)
                        {
                            // For sensor 9DAD8375 only range 10 remains. With its single detune
                            // this leaves 1 × 9 × 1 = 9 combinations.
                            if (((sensorID.Equals(Guid.Parse("B341081F-193E-4928-A0C3-DFE228ED3B8B")) /* 'DATA_KEY_SENSOR_ID_STAHL_2,5' */ || sensorID.Equals(Guid.Parse("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1")) /* 'DATA_KEY_SENSOR_ID_STAHL_4.0' */) && mRange > 20) ||// Bei beiden Stahlsensoren gibt es nur MBereiche bis 20mm
                               (sensorID.Equals(Guid.Parse("9DAD8375-1BBD-4C62-98A8-575F40EE790F")) /* 'DATA_KEY_SENSOR_ID_STAHL_VOR_STAHL_TRANSFO' */ && mRange > 10)) continue; // Sensor 9 hat nur MBereiche bis 10mm
                            // These four sensors drop ranges 15 and 25 and keep 10, 20 and 30,
                            // which gives 81 combinations each. Sensor 11cd3104 has no range
                            // filter and keeps 3 × 9 × 5 = 135.
                            if (sensorID.Equals(Guid.Parse("02894df6-ee8e-4a5d-ba76-b5038c2a0697")) || 
                                sensorID.Equals(Guid.Parse("142a9b43-6282-47ed-ab06-16279830cf65")) || 
                                sensorID.Equals(Guid.Parse("3bea008a-efe1-4979-b5dc-4535f31b9c25")) ||  
                                sensorID.Equals(Guid.Parse("ec0c3acc-bb96-4641-9001-de8b060b181f")))
                            {
                                // In C#, continue inside a switch applies to the enclosing loop,
                                // which here is the mRange foreach. The matching cases skip to the
                                // next range.
                                switch (mRange)
                                {
                                    case 15:
                                        continue;
                                    case 25:
                                        continue;
                                }
                            }
                            // Variants and CfgVersions each hold one value, so together they add
                            // one key per combination. Across all sensors that makes 162 + 9 + 135
                            // + 324 = 630 empty-material keys.
                            foreach (string variant in Variants)
                            {
                                foreach (UInt16 cfgVersion in CfgVersions)
                                {
                                    // OutputType is fixed at 0 for every generated key.
                                    speedyKeysEmptyMaterial.Add(new SpeedyCfgDataKey { SensorId = sensorID, Detune = detune, SystemCableLength = cableLength, MRange = mRange, Material = Guid.Empty, Variant = variant, CfgVersion = cfgVersion, OutputType = 0 });

                                    foreach (Guid material in materials)
                                    {
                                        // Sensor 9DAD8375 is paired only with material C8AF1FEF,
                                        // and the next line keeps C8AF1FEF away from every other
                                        // sensor. Material CBFC33CA is the only one selected
                                        // above, so it never matches C8AF1FEF and sensor 9DAD8375
                                        // gets no key here.
                                        if (sensorID.Equals(Guid.Parse("9DAD8375-1BBD-4C62-98A8-575F40EE790F")) /* DATA_KEY_SENSOR_ID_STAHL_VOR_STAHL_TRANSFO */ && !material.Equals(Guid.Parse("C8AF1FEF-DEFF-430F-AE20-4B4E0C73AF42")) /* DATA_KEY_MATERIAL_ID_TRANSFO */) continue;
                                        if (!sensorID.Equals(Guid.Parse("9DAD8375-1BBD-4C62-98A8-575F40EE790F")) /* DATA_KEY_SENSOR_ID_STAHL_VOR_STAHL_TRANSFO */ && material.Equals(Guid.Parse("C8AF1FEF-DEFF-430F-AE20-4B4E0C73AF42")) /* DATA_KEY_MATERIAL_ID_TRANSFO */) continue;

                                        // With exactly one matching material, this adds 630 − 9 =
                                        // 621 keys.
                                        speedyKeys.Add(new SpeedyCfgDataKey { SensorId = sensorID, Detune = detune, SystemCableLength = cableLength, MRange = mRange, Material = material, Variant = variant, CfgVersion = cfgVersion, OutputType = 0 });
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The check is passed as a method group. RunTest reads its Method.Name to label the
            // log lines.
            RunTest(speedyKeys, Dac_Interpolation);
        }

        /// <summary>
        /// Runs TheTest once per key in list order. The counters must be zeroed first because they
        /// are static and would otherwise carry totals over from an earlier run.
        /// </summary>
        private static void RunTest(List<SpeedyCfgDataKey> speedyKeys, Action<SpeedyCfgDataKey> TheTest)
        {
            // The header is written at Info, Warn and Error level, so a log that shows only one of
            // these levels still gets the header.
            string str = string.Format("*** created {0} keys to test ({1}) ***", speedyKeys.Count, TheTest.Method.Name);
            Log.Info(str);
            Log.Warn(str);
            Log.Error(str);

            counter = 0;
            counterOK = 0;
            counterWarn = 0;
            counterError = 0;

            foreach (var speedyKey in speedyKeys)
            {
                // counter is incremented before the call so that the check method logs the 1-based
                // number of the key it is handling.
                ++counter;
                TheTest(speedyKey);
            }

            string str1 = string.Format("+++ finished test ({0}) +++", TheTest.Method.Name);
            // "executed" always equals the key count because every key is run, even when earlier
            // keys fail. OK + Warn + Failed should also add up to it, as long as each check raises
            // exactly one counter.
            string str2 = string.Format("+++ total amount of tests created: {0}, executed: {1}, finshed OK: {2}, Warn: {3}, Failed: {4}", speedyKeys.Count, counter, counterOK, counterWarn, counterError);
            Log.Info(str1);
            Log.Info(str2);
            Log.Warn(str1);
            Log.Warn(str2);
            Log.Error(str1);
            Log.Error(str2);
        }

        /// <summary>
        /// Looks up the base DAC for a key and classifies the result. A thrown exception counts as
        /// an error. A null result, or a result whose sensor, range, cable length, material or
        /// detune differs from the key, counts as a warning. Anything else counts as OK.
        /// </summary>
        private static void Dac_Interpolation(SpeedyCfgDataKey speedyKey)
        {
            BaseDac baseDac = null;
            Exception except = null;

            try
            {
                // The `as` cast gives null if the registered service is another implementation.
                // The next call then throws, and the catch below counts that as an error.
                var cfgDatabase = ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>() as SpeedyCfgDatabaseImpl;
                baseDac = cfgDatabase.GetBaseDac(speedyKey);
            }
            catch (Exception e)
            {
                // The exception is stored rather than logged at once, so all classification and
                // logging happens in one place in the finally block.
                except = e;
            }
            finally
            {
                if (except != null)
                {
                    ++counterError;
                    string str = string.Format("# {0} tested: {1}, error: {2}", counter, speedyKey.ToString(), except.Message);
                    Log.Error(str);
                }
                else
                {
                    if (baseDac != null)
                    {
                        // Only these five fields are compared. Differences in Variant, CfgVersion
                        // or OutputType do not produce a warning.
                        if (baseDac.SensorGuid != speedyKey.SensorId ||
                            baseDac.MRange != speedyKey.MRange ||
                            baseDac.SystemCableLength != speedyKey.SystemCableLength ||
                            baseDac.MaterialGuid != speedyKey.Material ||
                            baseDac.Detune != speedyKey.Detune)
                        {
                            // The differing sensor and material are looked up so that the warning
                            // shows the components instead of raw GUIDs. If no component is found,
                            // FirstOrDefault gives null and string.Format prints an empty field.
                            var dataBase = ServiceLocator.Current.GetInstance<IDatabase>();
                            var sensor = dataBase.GetComponent<AbstractEddyCurrentSensor>(s => s.ID == baseDac.SensorGuid).FirstOrDefault();
                            var mat = dataBase.GetComponent<MaterialComponent>(m => m.ID == baseDac.MaterialGuid).FirstOrDefault();

                            ++counterWarn;
                            string str = string.Format("# {0} tested: {1}, differs from result key: Sensor: {2}, MRange: {3}, SystemCableLength: {4}, Material: {5}, Detune: {6}",
                                counter,
                                speedyKey.ToString(),
                                sensor,
                                baseDac.MRange,
                                baseDac.SystemCableLength,
                                mat,
                                baseDac.Detune);

                            Log.Warn(str);
                        }
                        else
                        {
                            ++counterOK;
                            // On a match, both DAC values are logged with tabs between them so
                            // that the lines can be split into columns.
                            string str = string.Format("# {0} tested: {1}\tDac1: {2}\tDac2: {3}",
                                counter,
                                speedyKey.ToString(),
                                baseDac.Dac1,
                                baseDac.Dac2).ToString();
                            Log.Info(str);
                        }
                    }
                    else
                    {
                        ++counterWarn;
                        string str = string.Format("# {0} tested: {1}, result is null (!?)", counter, speedyKey.ToString());
                        Log.Warn(str);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as Dac_Interpolation but checks the temperature-compensation
        /// sensor record, comparing the same five key fields.
        /// </summary>
        private static void TemperatureCompensationSensor_Interpolation(SpeedyCfgDataKey speedyKey)
        {
            TemperatureCompensationSensor tempCompSens = null;
            Exception except = null;

            try
            {
                var cfgDatabase = ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>() as SpeedyCfgDatabaseImpl;

                // Any exception here, including the one from a failed cast, is caught and reported
                // as an error in the finally block.
                tempCompSens = cfgDatabase.GetTemperaturCompensationSensor(speedyKey);
            }
            catch (Exception e)
            {
                except = e;
            }
            finally
            {
                if (except != null)
                {
                    ++counterError;
                    string str = string.Format("# {0} tested: {1}, error: {2}", counter, speedyKey.ToString(), except.Message);
                    Log.Error(str);
                }
                else
                {
                    if (tempCompSens != null)
                    {
                        // A difference in any of sensor, range, cable length, material or detune
                        // makes this a warning. Variant, CfgVersion and OutputType are not
                        // compared.
                        if (tempCompSens.SensorGuid != speedyKey.SensorId ||
                            tempCompSens.MRange != speedyKey.MRange ||
                            tempCompSens.SystemCableLength != speedyKey.SystemCableLength ||
                            tempCompSens.MaterialGuid != speedyKey.Material ||
                            tempCompSens.Detune != speedyKey.Detune)
                        {
                            var dataBase = ServiceLocator.Current.GetInstance<IDatabase>();
                            var sensor = dataBase.GetComponent<AbstractEddyCurrentSensor>(s => s.ID == tempCompSens.SensorGuid).FirstOrDefault();
                            var mat = dataBase.GetComponent<MaterialComponent>(m => m.ID == tempCompSens.MaterialGuid).FirstOrDefault();

                            ++counterWarn;
                            string str = string.Format("# {0} tested: {1}, differs from result key: Sensor: {2}, MRange: {3}, SystemCableLength: {4}, Material: {5}, Detune: {6}",
                                counter,
                                speedyKey.ToString(),
                                sensor,
                                tempCompSens.MRange,
                                tempCompSens.SystemCableLength,
                                mat,
                                tempCompSens.Detune);

                            Log.Warn(str);
                        }
                        else
                        {
                            ++counterOK;
                            // The OK line relies on the record's ToString for its details.
                            string str = string.Format("# {0} tested: {1}\tTempCompSens: {2}",
                                counter,
                                speedyKey.ToString(),
                                tempCompSens.ToString()).ToString();
                            Log.Info(str);
                        }
                    }
                    else
                    {
                        ++counterWarn;
                        string str = string.Format("# {0} tested: {1}, result is null (!?)", counter, speedyKey.ToString());
                        Log.Warn(str);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the temperature-compensation converter record. It follows the same error, warning
        /// and OK scheme, but compares only sensor, range and cable length.
        /// </summary>
        private static void TemperatureCompensationConverter_Interpolation(SpeedyCfgDataKey speedyKey)
        {
            TemperatureCompensationConverter tempCompConv = null;
            Exception except = null;

            try
            {
                var cfgDatabase = ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>() as SpeedyCfgDatabaseImpl;

                tempCompConv = cfgDatabase.GetTemperaturCompensationConverter(speedyKey);
            }
            catch (Exception e)
            {
                except = e;
            }
            finally
            {
                if (except != null)
                {
                    ++counterError;
                    string str = string.Format("# {0} tested: {1}, error: {2}", counter, speedyKey.ToString(), except.Message);
                    Log.Error(str);
                }
                else
                {
                    if (tempCompConv != null)
                    {
                        // Material and detune are not part of this comparison, so a converter
                        // record for another material or detune still counts as OK.
                        if (tempCompConv.SensorGuid != speedyKey.SensorId ||
                            tempCompConv.MRange != speedyKey.MRange ||
                            tempCompConv.SystemCableLength != speedyKey.SystemCableLength)
                        {
                            var dataBase = ServiceLocator.Current.GetInstance<IDatabase>();
                            // Only the sensor is resolved for the warning text because material is
                            // not compared here.
                            var sensor = dataBase.GetComponent<AbstractEddyCurrentSensor>(s => s.ID == tempCompConv.SensorGuid).FirstOrDefault();

                            ++counterWarn;
                            string str = string.Format("# {0} tested: {1}, differs from result key: Sensor: {2}, MRange: {3}, SystemCableLength: {4}",
                                counter,
                                speedyKey.ToString(),
                                sensor,
                                tempCompConv.MRange,
                                tempCompConv.SystemCableLength);

                            Log.Warn(str);
                        }
                        else
                        {
                            ++counterOK;
                            string str = string.Format("# {0} tested: {1}\tTempCompConv: {2}",
                                counter,
                                speedyKey.ToString(),
                                tempCompConv.ToString()).ToString();
                            Log.Info(str);
                        }
                    }
                    else
                    {
                        ++counterWarn;
                        string str = string.Format("# {0} tested: {1}, result is null (!?)", counter, speedyKey.ToString());
                        Log.Warn(str);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the linearization table for a key and logs its inputs and outputs as
        /// comma-separated lists. Unlike the other checks, there is no key comparison: any non-null
        /// result counts as OK and a null result counts as an error.
        /// </summary>
        private static void Linearization_InputOutput(SpeedyCfgDataKey speedyKey)
        {
            IEnumerable<LinearizationDataEntry> lutData = null;
            Exception except = null;

            try
            {
                var cfgDatabase = ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>() as SpeedyCfgDatabaseImpl;
                lutData = cfgDatabase.GetLinearizationData(speedyKey);
            }
            catch (Exception e)
            {
                except = e;
            }
            finally
            {
                if (except != null)
                {
                    ++counterError;
                    string str = string.Format("# {0} tested: {1}, error: {2}", counter, speedyKey.ToString(), except.Message);
                    Log.Error(str);
                }
                else
                {
                    if (lutData != null)
                    {
                        StringBuilder lutIn = new StringBuilder();
                        StringBuilder lutOut = new StringBuilder();

                        // Each entry adds "value," to both builders, so for example inputs 1 and 2
                        // build "1,2,".
                        foreach (var entry in lutData)
                        {
                            lutIn.AppendFormat("{0},", entry.Input);
                            lutOut.AppendFormat("{0},", entry.Output);
                        }
                        // Only the output list has its last character, the trailing comma,
                        // removed. The input list keeps its trailing comma.
                        lutOut = lutOut.Remove(lutOut.Length - 1, 1);

                        ++counterOK;
                        string str = string.Format("# {0} tested: {1}\tLinIn: {2}\tLinOut: {3}",
                            counter,
                            speedyKey.ToString(),
                            lutIn.ToString(), lutOut.ToString()).ToString();
                        Log.Info(str);
                    }
                    else
                    {
                        // A null table is logged at Error level and counted as a failure, whereas
                        // the other checks count a null result as a warning.
                        ++counterError;
                        string str = string.Format("# {0} tested: {1}, result is null (!?)", counter, speedyKey.ToString());
                        Log.Error(str);
                    }
                }
            }
        }
    }
}
