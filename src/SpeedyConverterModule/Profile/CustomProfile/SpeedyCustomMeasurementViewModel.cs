/*
 * View model for a custom Speedy measurement profile. It follows OutputType through two change
 * detectors, and ResetChanges makes both of them take the current state as their baseline again.
 * WriteToContainer copies the DAC, material, calibration and compensation values of a
 * SpeedyCustomConfigProfile into the configuration's Bson document. GetMRangeMinMax turns the
 * profile's SensorGap into measuring range limits. The measuring range, material and detuning
 * properties are each marked Active("false").
 */
using BsonParser;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

using CommonDeviceInterface.ComponentsDatabase;

using CommonDeviceInterfaces.ComponentsDatabase;

using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Linearization;

using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SpeedyConverterModule.Profile.CustomProfile
{
    [I18N("SpeedyConverterModule")]
    public class SpeedyCustomMeasurementViewModel : AbstractSpeedyMeasurementViewModel
    {
        #region Fields
        /// <summary>
        /// The two detectors watch the same property. One drives HasChanges and the other drives
        /// HasChangesExt, so each flag can be reset without touching the other.
        /// </summary>
        protected ChangeDetector<SpeedyCustomMeasurementViewModel> _changeDetector;
        protected ChangeDetector<SpeedyCustomMeasurementViewModel> _changeDetectorExt;

        /// <summary>
        /// These defaults only back the property getters. WriteToContainer reads the range and
        /// detuning from the profile's BaseDacSet instead.
        /// </summary>
        private MeasuringRangeSelect _selectedMeasuringRange = MeasuringRangeSelect.ONE;
        private DetuningSelect _selectedDetuning = DetuningSelect.NONE;

        #endregion

        #region Construction
        public SpeedyCustomMeasurementViewModel(AbstractSpeedyConfigProfile parent, AbstractSpeedyDAVViewModel feeder) : base(parent)
        {
            Init(feeder);
        }
        #endregion

        #region AbstractSpeedyMeasurementViewModel

        protected override void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SpeedyCustomMeasurementViewModel>(this);
            _changeDetector.SetHasChanges = x =>
            {
                HasChanges = x;
            };

            // Only OutputType is tracked. Changing SelectedMeasuringRange or SelectedDetuning
            // leaves HasChanges and HasChangesExt as they are.
            _changeDetector.Add(x => x.OutputType);

            _changeDetector.SetOriginals();

            _changeDetectorExt = new ChangeDetector<SpeedyCustomMeasurementViewModel>(this);
            _changeDetectorExt.SetHasChanges = x =>
            {
                HasChangesExt = x;
            };

            _changeDetectorExt.Add(x => x.OutputType);

            _changeDetectorExt.SetOriginals();
        }

        protected override void ResetChanges()
        {
            // Both detectors are reset together, so HasChanges and HasChangesExt start again from
            // the same baseline.
            _changeDetector.SetOriginals();
            _changeDetectorExt.SetOriginals();
        }

        /// <summary>
        /// Writes the custom profile's EZ value set into the configuration. Nothing is written
        /// unless Profile is a SpeedyCustomConfigProfile. Exceptions are logged and rethrown.
        /// </summary>
        public override void WriteToContainer(AbstractSpeedyConfig config, bool tempCompSensDefault = false)
        {
            if (AbstractSpeedyDAVViewModel.Log.IsDebugEnabled)
            {
                AbstractSpeedyDAVViewModel.Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                if (Profile is SpeedyCustomConfigProfile prof)
                {
                    BaseDac dac = prof.EZValueSet.BaseDacSet;
                    // These come from the profile's DAC set and not from SelectedMeasuringRange or
                    // SelectedDetuning.
                    int mrange = dac.MRange;
                    int detune = dac.Detune;

                    // Uses the material selected in the UI if there is one, otherwise the material
                    // from the profile.
                    MaterialComponent mat = SelectedMaterial ?? prof.EZValueSet.Material;
                    TemperatureCompensationConverter converter = prof.EZValueSet.TempCompConv;
                    TemperatureCompensationSensor tempCompSen = prof.EZValueSet.TempCompSensor;
                    EasyCalibration easyCalib = prof.EZValueSet.EasyCalibration;

                    // MRange is stored in tenths, e.g. 15 is written as factor 1.5.
                    config.BSon.SetElement("Settings.UI.MeasuringRangeFactor", mrange / 10F);
                    config.BSon.SetElement("Settings.UI.Detune", detune);
                    config.BSon.SetElement("Settings.UI.TargetMat", mat.Name);
                    // ISO output writes 8 and any other OutputType writes 7.87.
                    config.BSon.SetElement("Settings.UI.UOut", OutputType == OuputSensitivitySelect.ISO ? 8F : 7.87F);

                    // The default linearization is written before the specific values below, so
                    // those values override any overlap.
                    WriteDefaultLinearizationValues(config);
                    // Passing null as the points argument writes the default points only; the
                    // profile supplies none here.
                    WriteDefaultLinearizationPoints(config, null);

                    // The GUID is written as a string. The material's display name is already in
                    // Settings.UI.TargetMat.
                    config.BSon.SetElement("Settings.ConfigRestore.TargetMatGUID", mat.ID.ToString());


                    // These target fields are written only for custom materials when a config
                    // version above 3 is present. NaN sensitivity is written as 1 and missing
                    // names as "".
                    if (dac.CfgVersions.Any(x => x > AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_3) && mat.IsCustomComponent)
                    {
                        config.BSon.SetElement("Settings.ConfigRestore.TrgtSens", float.IsNaN(mat.Sensitivity) ? 1 : mat.Sensitivity);
                        config.BSon.SetElement("Settings.ConfigRestore.TrgtUSName", string.IsNullOrEmpty(mat.Name_US) ? "" : mat.Name_US);
                        config.BSon.SetElement("Settings.ConfigRestore.TargetMatNo", string.IsNullOrEmpty(mat.MaterialNumber) ? "" : mat.MaterialNumber);
                    }

                    // The DAC values are cast to float before they are stored, so the Bson
                    // elements hold the float type.
                    config.BSon.SetElement("Settings.Debug.Dac1Value", (float)dac.Dac1);
                    config.BSon.SetElement("Settings.Debug.Dac2Value", (float)dac.Dac2);
                    config.BSon.SetElement("Settings.Debug.UOutOffset", (float)dac.UOutOffset);

                    // Easy calibration and temperature compensation are written last. Any overlap
                    // with the keys above resolves in their favour.
                    AbstractSpeedyMeasurementViewModel.WriteEasyCalibrationValues(config, easyCalib, dac);
                    AbstractSpeedyConfig.WriteCompensationValues(config, converter, tempCompSen, dac.CfgVersions, tempCompSensDefault);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with its original stack. When this
                // happens, the closing debug line below is never written.
                AbstractSpeedyDAVViewModel.Log.Error(ex, ex);
                throw;
            }
            if (AbstractSpeedyDAVViewModel.Log.IsDebugEnabled)
            {
                AbstractSpeedyDAVViewModel.Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }


        #endregion
        #region Inherited Props

        #region MeasuringRange   

        /// <summary>
        /// Falls back to 0.5 to 2.5 when the profile has no sensor gap.
        /// </summary>
        public override Tuple<float, float> GetMRangeMinMax(SpeedyCfgDataKey speedyCfgDataKey = null)
        {
            // The null-conditional chain together with the type pattern sends a missing profile, a
            // profile of another type, or a missing EZValueSet or SensorGap to the fallback range.
            if ((Profile as SpeedyCustomConfigProfile)?.EZValueSet?.SensorGap is SensorGap s)
            {
                return GetMRangeMinMax(s);
            }
            return new Tuple<float, float>(0.5f, 2.5f);
        }

        /// <summary>
        /// Builds the range around Gap, scales it, then shifts it by Gap plus any negative minimum.
        /// Example: Gap 2, MRangeValue 2, MRange 10 give 1..3, then 3..5. With Gap 1, MRangeValue 4
        /// the range is -1..3, the shift is 2, and the result is 1..5.
        /// </summary>
        public static Tuple<float, float> GetMRangeMinMax(SensorGap sensorGap)
        {

            // MRange is stored in tenths, so 10 gives a factor of 1 and 15 gives 1.5.
            float measurementRangeFactor = sensorGap.MRange / 10F;
            double halfMRange = sensorGap.MRangeValue / 2.0;
            double min = (sensorGap.Gap - halfMRange) * measurementRangeFactor;
            double max = (sensorGap.Gap + halfMRange) * measurementRangeFactor;

            double gapMove = sensorGap.Gap;
            // The shift keeps the lower limit at or above Gap. If min is negative, min plus Gap
            // plus |min| equals exactly Gap. Otherwise the result is min plus Gap.
            if (min < 0)
            {
                gapMove += Math.Abs(min);
            }
            min += gapMove;
            max += gapMove;

            return new Tuple<float, float>((float)min, (float)max);

        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        [DisplayName("lblMeasuringRangeMultiplier")]
        [Description("ttMeasuringRangeMultiplier")]
        [Group("Measurement")]
        [Order(10), Active("false")]
        public override MeasuringRangeSelect SelectedMeasuringRange { get => _selectedMeasuringRange; set { _selectedMeasuringRange = value; RaisePropertyChanged(); } }

        #endregion

        #region MaterialDetuningView
        /// <summary>
        /// Marks a component as obsolete only when it is not a custom component.
        /// </summary>
        private string GetObsName(BaseComponent comp)
        {
            // Both checks run against _componentDatabase. A custom component that is also obsolete
            // keeps its plain name. Any other obsolete one is shown as, for example, "(Obsolete:
            // X)".
            if (_componentDatabase.IsObsolete(comp.ID) && !_componentDatabase.IsCustomComponent(comp.ID))
            {
                return string.Format("({0}: {1})", "Obsolete", comp.NameNew);
            }
            return comp.NameNew;
        }


        [DisplayName("lblSelectedMaterial")]
        [Description("ttSelectedMaterial")]
        [Group("Measurement")]
        [Order(20)]
        [ActionHook("materialBtn", "...", "")]
        [Active("false")]
        public override string Material
        {
            get
            {
                // The getter reads the backing field _selectedMaterial and shows "" when nothing
                // is selected.
                return _selectedMaterial == null ? "" : GetObsName(_selectedMaterial);
            }
        }

        /// <summary>
        /// Custom profiles accept any material without substitution.
        /// </summary>
        protected override MaterialComponent GetCheckedMaterial(MaterialComponent materialToCheck)
        {
            return materialToCheck;
        }


        [DisplayName("lblSelectedDetuning")]
        [Description("ttSelectedDetuning")]
        [Group("Measurement")]
        [Order(30)]
        [RangeValidator(Min = "0", Max = "2")]
        [Active("false")]
        public override DetuningSelect SelectedDetuning { get => _selectedDetuning; set { _selectedDetuning = value; RaisePropertyChanged(); } }
        #endregion

        #endregion
    }

}
