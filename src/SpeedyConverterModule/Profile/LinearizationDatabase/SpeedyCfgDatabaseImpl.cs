/*
 * Answers configuration lookups keyed by an ISpeedyCfgDataKey, either by searching the
 * MEF-imported data sets or by forwarding to the Interpolate methods. Direct lookups flatten every
 * imported set and return the first entry the key matches, or null when none does. Linearization
 * data is built from both the output entry and the input entry for the same key. The helpers build
 * zero-filled default records named after the sensor, and a 3x3 parameter table that throws a
 * localized InterpolationException when its input is missing. Localized strings are loaded once,
 * on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.Interpolation;
using log4net;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
    [Export(typeof(ISpeedyCfgDatabase))]
    public partial class SpeedyCfgDatabaseImpl : ISpeedyCfgDatabase
    {
        /// <summary>
        /// Each collection holds several sets, and lookups flatten them with SelectMany, so a key
        /// matched by entries in two sets gets the one enumerated first.
        /// </summary>
        [Import]
        IEnumerable<IBaseDacSet> baseDacSets;    //imported by MEF-Framework
        [Import]
        IEnumerable<IInterpolationPointsSet> interpolationPointsSets;   //imported by MEF-Framework
        [Import]
        IEnumerable<ILinearizationInputSet> linearizationInputSets;     //imported by MEF-Framework
        [Import]
        IEnumerable<ILinearizationOutputSet> linearizationOutputSets;   //imported by MEF-Framework
        [Import]
        IEnumerable<ISensorGapSet> sensorGapSets;   //imported by MEF-Framework
        [Import]
        IEnumerable<ITemperatureCompensationConverterSet> tempCompConvSets; //imported by MEF-Framework
        [Import]
        IEnumerable<ITemperatureCompensationSensorSet> tempCompSensSets;    //imported by MEF-Framework
        [Import]
        IEnumerable<IEasyCalibrationSet> easyCalibrationSets;   //imported by MEF-Framework
        /// <summary>
        /// Used here only to find the EddyCurrentSensor whose ID equals the key's SensorId, so the
        /// default records can carry its NameId.
        /// </summary>
        [Import]
        IDatabase _componentDatabase;
        [Import]
        Ii18nManager i18nManager;
        /// <summary>
        /// Backing field for the Strings property; it stays null until the first localized message
        /// is needed.
        /// </summary>
        private ResourceDictionary _strings;

        public BaseDac GetBaseDac(ISpeedyCfgDataKey speedyKey)
        {
            return InterpolateDacs(speedyKey);
        }

        public TemperatureCompensationSensor GetTemperaturCompensationSensor(ISpeedyCfgDataKey speedyKey)
        {
            return InterpolateTempCompSens(speedyKey);
        }

        public TemperatureCompensationConverter GetTemperaturCompensationConverter(ISpeedyCfgDataKey speedyKey)
        {
            return InterpolateTempCompConv(speedyKey);
        }

        public IEnumerable<LinearizationDataEntry> GetLinearizationData(ISpeedyCfgDataKey speedyKey)
        {
            // The output entry is passed before the input entry, and either may be null when
            // nothing matches. OutputType is cast straight to OuputSensitivitySelect, so the key's
            // value must be one of that enum's values.
            return AbstractSpeedyConfig.GetLinearizationData(GetLinearizationOutput(speedyKey), GetLinearizationInput(speedyKey), (OuputSensitivitySelect)speedyKey.OutputType);
        }

        public LinearizationOutputEntry GetLinearizationOutput(ISpeedyCfgDataKey speedyCfgDataKey)
        {
            // MatchesSelection gets 0 as its second argument, as in the input and sensor gap
            // lookups.
            return linearizationOutputSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(speedyCfgDataKey, 0));
        }

        public LinearizationInputEntry GetLinearizationInput(ISpeedyCfgDataKey speedyCfgDataKey)
        {
            return linearizationInputSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(speedyCfgDataKey, 0));
        }

        public EasyCalibration GetEasyCalibrationData(ISpeedyCfgDataKey speedyKey)
        {
            return InterpolateEasyCalibrationData(speedyKey);
        }

        public SensorGap GetSensorGap(ISpeedyCfgDataKey speedyKey)
        {
            return sensorGapSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(speedyKey, 0));
        }

        public bool IsSensorWithTemperaturCompensation(ISpeedyCfgDataKey speedyKey)
        {
            // Matches on SensorGuid alone, unlike the other lookups, which use MatchesSelection.
            var tcs = tempCompSensSets.SelectMany(x => x).FirstOrDefault(x => x.SensorGuid == speedyKey.SensorId);
            // If no entry exists, tcs is null and the comparison gives false. Only a NeedsTempComp
            // of exactly 1 yields true.
            return tcs?.NeedsTempComp == 1;
        }

        // tools

        private TemperatureCompensationConverter GetDefaultTempCompConv(ISpeedyCfgDataKey speedyKey)
        {
            // SensorNameId stays null when the database has no such sensor. MRange and cable
            // length come from the key, and all six coefficients are zero.
            TemperatureCompensationConverter tcc = new TemperatureCompensationConverter
            {
                SensorNameId = _componentDatabase.GetComponent<EddyCurrentSensor>(s => s.ID == speedyKey.SensorId).FirstOrDefault()?.NameId,
                MRange = speedyKey.MRange,
                SystemCableLength = speedyKey.SystemCableLength,
                A0m = 0f,
                A1m = 0f,
                A2m = 0f,
                A0n = 0f,
                A1n = 0f,
                A2n = 0f
            };
            return tcc;
        }
        private EasyCalibration GetDefaultEasyCalibration(ISpeedyCfgDataKey speedyKey)
        {
            // Like the converter default, but with no MRange field. Every calibration value starts
            // at zero.
            EasyCalibration ec = new EasyCalibration
            {
                SensorNameId = _componentDatabase.GetComponent<EddyCurrentSensor>(s => s.ID == speedyKey.SensorId).FirstOrDefault()?.NameId,
                SystemCableLength = speedyKey.SystemCableLength,
                ECalDac1 = 0f,
                ECalDac2 = 0f,
                Fsens1 = 0f,
                FsensTol = 0f,
                Ugl1 = 0,
                UglTol = 0,
                SensAMG1 = 0f,
                SensANG1 = 0f,
                SensAMO1 = 0f,
                SensANO1 = 0f,
                FTUglCal = 0f,
                FTFSensCal = 0f
            };
            return ec;
        }

        /// <summary>
        /// Row 0 holds cable lengths, row 1 measuring ranges, and row 2 three fixed GUIDs. With
        /// three or more values, the first three are used. With one or two, the first fills all
        /// three columns, so {5.0, 10.0} gives 5, 5, 5. Convert.ToInt32 rounds to the nearest
        /// integer and sends ties to even: 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        private object[,] GetDefaultParams(IList<float> cableLengths, IList<float> mRanges)
        {
            object[,] result = new object[3, 3];

            if (cableLengths != null && cableLengths.Count > 2)
            {
                result[0, 0] = Convert.ToInt32(cableLengths.ElementAt(0));
                result[0, 1] = Convert.ToInt32(cableLengths.ElementAt(1));
                result[0, 2] = Convert.ToInt32(cableLengths.ElementAt(2));
            }
            else if (cableLengths != null && cableLengths.Count > 0)
            {
                result[0, 0] = Convert.ToInt32(cableLengths.ElementAt(0));
                result[0, 1] = Convert.ToInt32(cableLengths.ElementAt(0));
                result[0, 2] = Convert.ToInt32(cableLengths.ElementAt(0));
            }
            else
            {
                // The label names the missing quantity in the message. The exception carries the
                // list itself, which may be null, and marks itself neither valid nor default.
                string exceptionMessage = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblCableLength"]);
                throw new InterpolationException<IList<float>>(cableLengths, exceptionMessage) { IsValid = false, IsDefault = false };
            }

            if (mRanges != null && mRanges.Count > 2)
            {
                result[1, 0] = Convert.ToInt32(mRanges.ElementAt(0));
                result[1, 1] = Convert.ToInt32(mRanges.ElementAt(1));
                result[1, 2] = Convert.ToInt32(mRanges.ElementAt(2));
            }
            else if (mRanges != null && mRanges.Count > 0)
            {
                result[1, 0] = Convert.ToInt32(mRanges.ElementAt(0));
                result[1, 1] = Convert.ToInt32(mRanges.ElementAt(0));
                result[1, 2] = Convert.ToInt32(mRanges.ElementAt(0));
            }
            else
            {
                // Reached only after the cable lengths were filled. A null or empty range list
                // discards that work and throws.
                string exceptionMessage = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblMRange"]);
                throw new InterpolationException<IList<float>>(mRanges, exceptionMessage) { IsValid = false, IsDefault = false };
            }

            // Column j of the GUID row pairs with column j of the two rows above.
            result[2, 0] = Guid.Parse("CBFC33CA-F74D-4305-89D8-CEC5A62DA519");
            result[2, 1] = Guid.Parse("52872BEE-EEBE-41DC-9150-F50ED984E7F6");
            result[2, 2] = Guid.Parse("2D5DF671-A13E-4633-8620-70F2C1FECC39");

            return result;
        }

        ResourceDictionary Strings
        {
            get
            {
                // i18nManager must already be imported when a message is first built, because the
                // dictionary is fetched here and then reused for every later read.
                if (_strings == null)
                {
                    _strings = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
                }
                return _strings;
            }
        }

    }
}
