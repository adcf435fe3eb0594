/*
 * Measures dynamic pressure in mBar on one channel by overriding the vibration measurement base.
 * Three evaluations (zero-to-peak, peak-to-peak, RMS) are each paired with one scalar source. The
 * source's value is one float field of a shared StatusData block. Selecting an evaluation switches
 * the published scalar source, and UpdateMeasuringRange pushes one range into all three sources.
 * The full-scale value MRangeMax is derived from the sensor's valid AC voltage span. Every
 * evaluation uses the same acquisition setting, and the channel offers no analyses.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using CommonUIInterfaces.I18n;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure
{
    public class DynamicPressureMeasurementViewModel : ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel
    {
        /// <summary>
        /// Evaluation instances are compared by reference elsewhere in this class, so these objects
        /// must stay the ones listed in AvailableEvaluations.
        /// </summary>
        protected Evaluation _dynamicPressure0P;
        protected Evaluation _dynamicPressurePP;
        protected Evaluation _dynamicPressureRMS;

        // Scalar Sources
        private NumericScalarSource _scalarDynamicPressure0P;
        private NumericScalarSource _scalarDynamicPressurePP;
        private NumericScalarSource _scalarDynamicPressureRMS;


        public DynamicPressureMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Ignores the evaluation: every selection, including null, gets a new DynamicPressureAcq.
        /// </summary>
        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new DynamicPressureAcq();
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // Empty array, so this channel offers no analyses.
            return new ZalmevanAnalysisViewModel(channelNumber, feeder, new AnalysisEnum[] { });
        }

        /// <summary>
        /// Intentionally adds nothing, so this measurement contributes no extra config groups.
        /// </summary>
        protected override void AddAdditionalConfigGroups(List<CommonDeviceInterface.Profile.ProfileConfigGroup> configGroups)
        {
        }

        protected override void InitEvaluations()
        {
            // The ids 33, 34 and 35 are what GetEvalId returns for these evaluations.
            _dynamicPressure0P = new Evaluation("CommonProfileModule", "lblPressure0P", "unit_mBar", (byte)33);
            _dynamicPressurePP = new Evaluation("CommonProfileModule", "lblPressurePP", "unit_mBar", (byte)34);
            _dynamicPressureRMS = new Evaluation("CommonProfileModule", "lblPressureRMS", "unit_mBar", (byte)35);
        }

        /// <summary>
        /// Only the mBar unit sets the list. Any other unit leaves AvailableEvaluations as it was.
        /// </summary>
        protected override void UpdateAvailableEvaluations(string sensorUnit)
        {
            if (sensorUnit == "unit_mBar")
                AvailableEvaluations = new List<Evaluation> { _dynamicPressure0P, _dynamicPressurePP, _dynamicPressureRMS };
            // With no selection, the first evaluation (zero-to-peak after an mBar update) is
            // chosen. An existing selection is kept and only re-announced so bindings refresh.
            if (SelectedEvaluation == null)
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            else
                RaisePropertyChanged("SelectedEvaluation");
        }

        /// <summary>
        /// Reads the id stored on the evaluation itself, so it needs a non-null selection.
        /// </summary>
        protected override byte GetEvalId(Evaluation _selectedEvaluation)
        {
            return _selectedEvaluation.EvaluationId;
        }

        /// <summary>
        /// Assumes InitScalarSources has already created all three sources. The same range goes to
        /// all of them, whichever evaluation is selected.
        /// </summary>
        protected override void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDynamicPressure0P.RangeMin = rangeMin;
            _scalarDynamicPressure0P.RangeMax = rangeMax;

            _scalarDynamicPressurePP.RangeMin = rangeMin;
            _scalarDynamicPressurePP.RangeMax = rangeMax;

            _scalarDynamicPressureRMS.RangeMin = rangeMin;
            _scalarDynamicPressureRMS.RangeMax = rangeMax;
        }

        protected override void InitScalarSources()
        {
            // All three value sources read the same StatusData block at the channel's address and
            // differ only in the field they pick. Each has its own Source address. RangeMax is
            // left for UpdateMeasuringRange to set.
            _scalarDynamicPressure0P = new NumericScalarSource("Pressure 0-P", "CommonProfileModule", "lblPressure0P")
            {
                ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, (byte)ChannelNumber, 0), s => s._Zero2Peak),
                UnitId = "unit_mBar",
                RangeMin = 0.0,
                Source = new BlockAddress(3, (byte)ChannelNumber, 4)
            };

            _scalarDynamicPressurePP = new NumericScalarSource("Pressure P-P", "CommonProfileModule", "lblPressurePP")
            {
                ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, (byte)ChannelNumber, 0), s => s._Peak2Peak),
                UnitId = "unit_mBar",
                RangeMin = 0.0,
                Source = new BlockAddress(3, (byte)ChannelNumber, 2)
            };

            _scalarDynamicPressureRMS = new NumericScalarSource("Pressure RMS", "CommonProfileModule", "lblPressureRMS")
            {
                ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, (byte)ChannelNumber, 0), s => s._RMS),
                UnitId = "unit_mBar",
                RangeMin = 0.0,
                Source = new BlockAddress(3, (byte)ChannelNumber, 3)
            };
        }

        /// <summary>
        /// If the selection matches none of the three evaluations, ScalarSources keeps its previous
        /// list.
        /// </summary>
        protected override void UpdateScalarSource()
        {
            if (SelectedEvaluation == _dynamicPressure0P)
                ScalarSources = new List<AbstractScalarSource> { _scalarDynamicPressure0P };
            else if (SelectedEvaluation == _dynamicPressurePP)
                ScalarSources = new List<AbstractScalarSource> { _scalarDynamicPressurePP };
            else if (SelectedEvaluation == _dynamicPressureRMS)
                ScalarSources = new List<AbstractScalarSource> { _scalarDynamicPressureRMS };
        }

        public override double MRangeMax
        {
            get
            {
                // Full voltage span times the volt-to-unit factor gives the peak-to-peak full
                // scale. For example, a valid AC range of −5 V to 5 V with a factor of 10 gives
                // 100.
                double range = Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) * _feeder.Volt2SIFactor;

                // The result is scaled for a sine. Zero-to-peak is half the span (50 in the
                // example), peak-to-peak is the span (100), and RMS is the span divided by 2√2
                // (about 35.36). An unmatched selection gets the full span.
                if (SelectedEvaluation == _dynamicPressure0P)
                    return range / 2;
                else if (SelectedEvaluation == _dynamicPressurePP)
                    return range;
                else if (SelectedEvaluation == _dynamicPressureRMS)
                    return range / (2 * Math.Sqrt(2));
                else
                    return range;
            }
        }
    }
}
