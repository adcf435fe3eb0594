/*
 * Supplies the S-Max relative shaft vibration measurement to the shared base view model, which is
 * given both sensor feeders. It returns a new acquisition setting on each request, builds each
 * channel's analysis view model with band, energy-in-band and order analyses, and marks itself as
 * not low frequency. It offers five time windows, from 100 ms to 2000 ms.
 */
#region using

using System.Collections.Generic;
using CommonDAVFramework.Attributes;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using log4net;
using WendyBaseInterface.WendyProfile;

#endregion

namespace DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration
{
    [I18N("TorvoZo")]
    public class SmaxRsvMeasurementViewModel : AbstractSMaxMeasurementViewModel, IResetCustomSetting
    {

        #region Fields

        private IEnumerable<TimeWindow> _availableTimeWindows;

        #endregion

        #region Constructors

        public SmaxRsvMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
            : base(feeder1, feeder2)
        {

        }

        #endregion

        #region Private Members

        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // Every call returns a new instance, whatever evaluation is passed.
            return new RelativeShaftVibrationAcq();
        }

        #endregion

        #region Protected Members

        protected override DixonAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // Each channel gets the same three analyses, paired with the feeder and channel number
            // supplied by the caller.
            return new DixonAnalysisViewModel(channelNumber, feeder, true, this, AnalysisEnum.BandAnalysis,
                AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The key and the display name use the same label string.
        /// </summary>
        public override string MeasurementKey => "lblSMaxRelativeShaftVibration";

        public override string Name => "lblSMaxRelativeShaftVibration";

        public override bool IsLowFrequencyMeasurement => false;

        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            // The list is built on the first call only.
            if (_availableTimeWindows == null) {
                _availableTimeWindows = new List<TimeWindow>()
                    {
                        TimeWindowImplHelper.OneHundredMs,
                        TimeWindowImplHelper.TwoHundredMs,
                        TimeWindowImplHelper.FiveHundredMs,
                        TimeWindowImplHelper.OneThousandMs,
                        TimeWindowImplHelper.TwoThousandMs
                    };
            }

            // Later calls return the same cached list instance, so all callers share it.
            return _availableTimeWindows;
        }

        #endregion
    }
}
