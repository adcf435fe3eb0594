/*
 * Copies the user-editable settings of an absolute shaft vibration measurement from a Dixon2 view
 * model onto a Dixon4 one in a single static call. Each value is assigned one property at a time.
 * The destination must already exist, with its available evaluations loaded.
 */
using System.Linq;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;
using FenbeRio;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer
{
    public class Dixon2ToDixon4TransferHelper
    {
        public static void Transfer(Dixon2AbsoluteShaftVibrationMeasurementViewModel src,
            Dixon4AbsoluteShaftVibrationMeasurementViewModel dst)
        {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            // The evaluation is not copied but looked up by EvaluationId among the destination's
            // own options. If none matches, FirstOrDefault leaves it null, and a null source
            // evaluation throws.
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            dst.PointId = src.PointId;
            dst.MeasuringRange = src.MeasuringRange;
            dst.SelectedKeySource = src.SelectedKeySource;
            dst.NominalSpeed = src.NominalSpeed;
            dst.SubSpeed = src.SubSpeed;
            dst.OverSpeed = src.OverSpeed;
            dst.SpeedTolerance = src.SpeedTolerance;
            dst.RotationsPerCycleStationary = src.RotationsPerCycleStationary;
            dst.RotationsPerCycleInstationary = src.RotationsPerCycleInstationary;
            dst.Sensor1CutoffFrequency = src.Sensor1CutoffFrequency;
            dst.Sensor1Damping = src.Sensor1Damping;
            dst.SelectedTimeWindow = src.SelectedTimeWindow;
        }
    }
}
