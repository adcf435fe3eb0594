using System.Reflection;
using System.Runtime.CompilerServices;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WendyBaseInterface.WendyProfile;
using CommonMeasurement = CommonProfileModule.Profile.AbsoluteShaftVibration.AbsoluteShaftVibrationMeasurementViewModel;
using CommonSensorInput = CommonProfileModule.Profile.SensorInputViewModel;
using Dixon2Measurement = BrinoLia.ProfileDixon.AbsoluteShaftVibration.Dixon2AbsoluteShaftVibrationMeasurementViewModel;
using DixonMeasurement = DixonProfileModule.ProfileDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationMeasurementViewModel;
using DixonSensorInput = DixonProfileModule.ProfileDixon.SensorInputViewModel;

namespace DeviceUtility.Tests.DixonProfile
{
    /// <summary>
    /// The upper limit of the measuring range of the absolute shaft vibration, whose only evaluation
    /// is displacement 0-P. The view models and their sensor inputs listen through WPF's
    /// PropertyChangedEventManager in their constructors, so they are left unconstructed; the input
    /// works out its ranges from the selected sensor as the program does.
    /// </summary>
    [TestClass]
    public class AbsoluteShaftVibrationTests
    {
        // 0.125 V per mm/s: the seismic input's AC range of ±4 V spans 64 mm/s peak to peak.
        private static readonly SeismicSensor Sensor = new SeismicSensor { Sensitivity = 0.125f };

        // Set without reflection, which would run the Dixon view model's type initializer (its
        // default time window registers a text with the i18n manager, which needs WPF).
        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_feeder1")]
        private static extern ref ISensorInputExt Feeder1(DixonMeasurement measurement);

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_feeder1")]
        private static extern ref ISensorInput Feeder1(CommonMeasurement measurement);

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_displacement0P")]
        private static extern ref Evaluation Displacement0P(Dixon2Measurement measurement);

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_displacementPP")]
        private static extern ref Evaluation DisplacementPP(Dixon2Measurement measurement);

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_displacementRMS")]
        private static extern ref Evaluation DisplacementRMS(Dixon2Measurement measurement);

        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_selectedEvaluation")]
        private static extern ref Evaluation SelectedEvaluation(Dixon2Measurement measurement);

        private static T Input<T>(string updateRanges)
        {
            var input = RuntimeHelpers.GetUninitializedObject(typeof(T));
            typeof(T).GetField("_selectSensor", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(input, Sensor);
            typeof(T).GetMethod(updateRanges, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(input, null);
            return (T)input;
        }

        /// <summary>
        /// The Dixon card offers half the peak-to-peak span as its 0-P limit, as Dixon2 does for its
        /// 0-P (it offered the whole span, so a range transferred to Dixon2 lay above Dixon2's limit).
        /// </summary>
        [TestMethod]
        public void DixonRangeMax_IsHalfThePeakToPeakSpan()
        {
            var measurement = (DixonMeasurement)RuntimeHelpers.GetUninitializedObject(typeof(DixonMeasurement));
            Feeder1(measurement) = Input<DixonSensorInput>("UpdateRangesAndCo");

            Assert.AreEqual(64.0, measurement.GetValuePeakPeak(false, 1));
            Assert.AreEqual(32.0, measurement.MRangeMax);
        }

        /// <summary>
        /// Dixon2's default 0-P evaluation offers half the peak-to-peak span, P-P the whole span.
        /// </summary>
        [TestMethod]
        public void Dixon2RangeMax_ForItsDefault0P_IsHalfThePeakToPeakSpan()
        {
            var measurement = (Dixon2Measurement)RuntimeHelpers.GetUninitializedObject(typeof(Dixon2Measurement));
            Feeder1(measurement) = Input<DixonSensorInput>("UpdateRangesAndCo");
            Displacement0P(measurement) = (Evaluation)RuntimeHelpers.GetUninitializedObject(typeof(Evaluation));
            DisplacementPP(measurement) = (Evaluation)RuntimeHelpers.GetUninitializedObject(typeof(Evaluation));
            DisplacementRMS(measurement) = (Evaluation)RuntimeHelpers.GetUninitializedObject(typeof(Evaluation));

            SelectedEvaluation(measurement) = Displacement0P(measurement);
            Assert.AreEqual(32.0, measurement.MRangeMax);
            SelectedEvaluation(measurement) = DisplacementPP(measurement);
            Assert.AreEqual(64.0, measurement.MRangeMax);
        }

        /// <summary>
        /// The cards of the first family (Wendy, Zalmevan2) offer half the peak-to-peak span as the
        /// 0-P limit too, so their ranges carry over to the Dixon cards unchanged (they offered the
        /// whole span).
        /// </summary>
        [TestMethod]
        public void CommonRangeMax_IsHalfThePeakToPeakSpan()
        {
            var measurement = (CommonMeasurement)RuntimeHelpers.GetUninitializedObject(typeof(CommonMeasurement));
            Feeder1(measurement) = Input<CommonSensorInput>("UpdataRangesAndCo");

            Assert.AreEqual(32.0, measurement.MRangeMax);
        }
    }
}
