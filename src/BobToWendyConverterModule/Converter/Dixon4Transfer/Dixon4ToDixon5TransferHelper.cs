/*
 * Copies eccentricity measurement settings from one view model to another of the same type. The
 * evaluation and key source are mapped onto the destination's own option lists, and the rest is
 * copied directly. Cutoff frequencies and sub/over speed are carried over only when the source
 * marks its measurement settings as custom.
 */
using System.Linq;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;
using GalriLio.ProfileDixon.Dual.Eccentricity;
using FenbeRio;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer
{
    public static class Dixon4ToDixon5TransferHelper
    {
        public static void Transfer(Dixon4EccentricityMeasurementViewModel src,
            Dixon4EccentricityMeasurementViewModel dst)
        {
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            // Unlike the evaluation lookup, First throws InvalidOperationException when no
            // destination key source has the source's Value.
            dst.SelectedKeySource = dst.KeySources.First(x => x.Value == src.SelectedKeySource.Value);

            // When the source flag is false, the destination keeps its current flag and its own
            // cutoff and speed-limit values.
            if (src.GetCustomSettings("^Measurement$"))
            {
                dst.SetCustomSettings("^Measurement$", true);
                dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
                dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
                dst.SubSpeed = src.SubSpeed;
                dst.OverSpeed = src.OverSpeed;
            }

            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.SpeedTolerance = src.SpeedTolerance;
            dst.NominalSpeed = src.NominalSpeed;
            dst.MeasuringShiftµm = src.MeasuringShiftµm;
            dst.MeasuringShift = src.MeasuringShift;
            dst.MeasuringEnd = src.MeasuringEnd;
            dst.MeasuringBegin = src.MeasuringBegin;
            dst.MeasurementDisplayName = src.MeasurementDisplayName;
            dst.EditorDeviceContext = src.EditorDeviceContext;
            dst.CurrentShift = src.CurrentShift;
            dst.SelectedOutOfSpeedRangeSuppressionMode = src.SelectedOutOfSpeedRangeSuppressionMode;
        }
    }
}
