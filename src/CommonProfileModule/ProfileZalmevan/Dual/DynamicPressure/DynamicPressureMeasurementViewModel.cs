/*
 * Models the dynamic pressure measurement of one channel as three mbar evaluations (zero-to-peak,
 * peak-to-peak and RMS). Each evaluation is paired with a scalar source that reads its value from
 * the channel's status block. The methods override base hooks. InitEvaluations and
 * InitScalarSources create the objects that the other methods compare against by reference.
 * UpdateAvailableEvaluations offers them only for mbar sensors, UpdateScalarSource exposes the
 * source that matches the selected evaluation, and MRangeMax derives the range limit from the
 * feeder's valid AC input span. GetEvalId yields IDs 33 to 35, while GetEvaluation also accepts 1
 * to 3.
 */
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan.Dual.DynamicPressure
{
    public class DynamicPressureMeasurementViewModel : ZalmevanAbstractVibrationMeasurementViewModel
    {
        /// <summary>
        /// Created in InitEvaluations; the selection is matched against these exact instances by
        /// reference.
        /// </summary>
        protected Evaluation _dynamicPressure0P;
        protected Evaluation _dynamicPressurePP;
        protected Evaluation _dynamicPressureRMS;

         #region Scalar Sources
        /// <summary>
        /// Null until InitScalarSources runs; UpdateMeasuringRange and UpdateScalarSource
        /// dereference them.
        /// </summary>
        private NumericScalarSource _scalarDynamicPressure0P;
        private NumericScalarSource _scalarDynamicPressurePP;
        private NumericScalarSource _scalarDynamicPressureRMS;

        #endregion

        #region Initialization
        public DynamicPressureMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // The evaluation argument is ignored: every evaluation gets a fresh
            // DynamicPressureAcq.
            return new DynamicPressureAcq();
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new ZalmevanAnalysisViewModel(channelNumber, feeder);
        }

        protected override void AddAdditionalConfigGroups(List<ProfileConfigGroup> configGroups)
        {
            // no further
        }

        protected override void InitEvaluations()
        {
            // The last argument is the evaluation ID that GetEvalId returns and that GetEvaluation
            // searches for.
            _dynamicPressure0P = new Evaluation("CommonProfileModule", "lblPressure0P", "unit_mBar", 33);
            _dynamicPressurePP = new Evaluation("CommonProfileModule", "lblPressurePP", "unit_mBar", 34);
            _dynamicPressureRMS = new Evaluation("CommonProfileModule", "lblPressureRMS", "unit_mBar", 35);
        }

        protected override void UpdateAvailableEvaluations(string sensorUnit)
        {
            // only pressure sensors provide evaluations for this measurement group
            if (sensorUnit == "unit_mBar")
            {
                // For any other sensor unit the list is not replaced, so AvailableEvaluations
                // keeps its previous contents. The step below picks the first entry only when
                // nothing is selected yet, and it leaves an existing selection in place even if
                // that selection is not in the list.
                AvailableEvaluations = new List<Evaluation>
                {
                    _dynamicPressure0P, _dynamicPressurePP, _dynamicPressureRMS
                };
            }

            // if an evaluation is already selected, only notify about it
            if (SelectedEvaluation != null)
                RaisePropertyChanged(nameof(SelectedEvaluation));
            else
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
        }

        protected override byte GetEvalId(Evaluation _selectedEvaluation)
        {
            // Returns the stored ID, so for the three evaluations built here the result is 33, 34
            // or 35, never 1 to 3.
            return _selectedEvaluation.EvaluationId;
        }

        protected override Evaluation GetEvaluation(byte evalId)
        {
            // Maps the short IDs 1, 2 and 3 onto 33, 34 and 35, then recurses so the lookup falls
            // through to the list search. For example, evalId 2 becomes GetEvaluation(34), which
            // returns the PP evaluation if AvailableEvaluations holds it and null otherwise. Any
            // other ID is searched for directly.
            if (evalId == 1)
                return GetEvaluation(33);
            if (evalId == 2)
                return GetEvaluation(34);
            if (evalId == 3)
                return GetEvaluation(35);
            return AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId);
        }

        protected override void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            // All three sources get the same range, whichever evaluation is currently selected.
            _scalarDynamicPressure0P.RangeMin = rangeMin;
            _scalarDynamicPressure0P.RangeMax = rangeMax;
            _scalarDynamicPressurePP.RangeMin = rangeMin;
            _scalarDynamicPressurePP.RangeMax = rangeMax;
            _scalarDynamicPressureRMS.RangeMin = rangeMin;
            _scalarDynamicPressureRMS.RangeMax = rangeMax;
        }

        protected override void InitScalarSources()
        {
            // The three sources differ only in name, label, the StatusData field read from block
            // (24, channel) and the last component of their Source address. Each starts with
            // RangeMin 0, and RangeMax is left to UpdateMeasuringRange.
            _scalarDynamicPressure0P = new NumericScalarSource("Pressure 0-P", "CommonProfileModule", "lblPressure0P");
            _scalarDynamicPressure0P.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, (byte) ChannelNumber), s => s._Zero2Peak);
            _scalarDynamicPressure0P.UnitId = "unit_mBar";
            _scalarDynamicPressure0P.RangeMin = 0.0;
            _scalarDynamicPressure0P.Source = new BlockAddress(3, (byte) ChannelNumber, 4);

            _scalarDynamicPressurePP = new NumericScalarSource("Pressure P-P", "CommonProfileModule", "lblPressurePP");
            _scalarDynamicPressurePP.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, (byte) ChannelNumber), s => s._Peak2Peak);
            _scalarDynamicPressurePP.UnitId = "unit_mBar";
            _scalarDynamicPressurePP.RangeMin = 0.0;
            _scalarDynamicPressurePP.Source = new BlockAddress(3, (byte) ChannelNumber, 2);

            _scalarDynamicPressureRMS = new NumericScalarSource("Pressure RMS", "CommonProfileModule", "lblPressureRMS");
            _scalarDynamicPressureRMS.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, (byte) ChannelNumber), s => s._RMS);
            _scalarDynamicPressureRMS.UnitId = "unit_mBar";
            _scalarDynamicPressureRMS.RangeMin = 0.0;
            _scalarDynamicPressureRMS.Source = new BlockAddress(3, (byte) ChannelNumber, 3);
        }

        protected override void UpdateScalarSource()
        {
            // Compares by reference with the evaluation fields. If SelectedEvaluation is none of
            // them, for example null, ScalarSources keeps its previous value.
            if (SelectedEvaluation == _dynamicPressure0P)
            {
                ScalarSources = new List<AbstractScalarSource>
                {
                    _scalarDynamicPressure0P
                };
            }
            else if (SelectedEvaluation == _dynamicPressurePP)
            {
                ScalarSources = new List<AbstractScalarSource>
                {
                    _scalarDynamicPressurePP
                };
            }
            else if (SelectedEvaluation == _dynamicPressureRMS)
            {
                ScalarSources = new List<AbstractScalarSource>
                {
                    _scalarDynamicPressureRMS
                };
            }
        }

        public override double MRangeMax
        {
            get
            {
                // Full span of the feeder's valid AC input scaled by Volt2SIFactor. Example: a
                // range of -5 to 5 with factor 100 gives |5 - (-5)| * 100 = 1000.
                double maxRange = System.Math.Abs(_feeder.ValidACRangeMax - _feeder.ValidACRangeMin) *
                                  _feeder.Volt2SIFactor;
                // These follow the sine relations peak = P-P / 2 and RMS = peak / sqrt(2). With a
                // span of 1000, 0-P returns 500, P-P returns 1000 and RMS returns 1000 / (2 *
                // sqrt(2)) ≈ 353.6.
                if (SelectedEvaluation == _dynamicPressure0P)
                    return maxRange/2;
                if (SelectedEvaluation == _dynamicPressurePP)
                    return maxRange;
                if (SelectedEvaluation == _dynamicPressureRMS)
                    return maxRange / (2 * System.Math.Sqrt(2));
                // With no selection, or one outside the three evaluations, the full span is
                // returned.
                return maxRange;
            }
        }// range from prior feeder module
        #endregion
    }
}
