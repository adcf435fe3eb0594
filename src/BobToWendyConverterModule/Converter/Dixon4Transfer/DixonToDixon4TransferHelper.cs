/*
 * Moves measurement settings from Dixon-generation view models onto their Dixon4 counterparts,
 * with one Transfer overload per measurement type. Each overload first copies the custom-settings
 * flag, then resolves the evaluation by id within the destination's options, then copies plain
 * values. Cylinder pressure and tandem cone values go through
 * WendyToZalmevanTransferHelper.TransferGen as property selector lists, while the SMax overload
 * assigns them directly. The tandem cone and SMax overloads finish by copying their nested
 * run-up/run-down settings through the RunUpDownViewModel overload.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
using CommonDeviceInterfaces.Device;
using Dixon4MonitorModule;
using GalriLio.ProfileDixon.CylinderPressureCombined;
using GalriLio.ProfileDixon.DistStatCombined.TandemCone;
using FenbeRio;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
using CommonProfileModule.Profile.RunUpDown;
using DixonProfileModule.ProfileDixon.SMax;

namespace BobToWendyConverterModule.Converter.Dixon4Transfer
{
    public class DixonToDixon4TransferHelper
    {
        public static void Transfer(CylinderPressureMeasurementViewModel src, Dixon4CylinderPressureMeasurementViewModel dst)
        {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            // FirstOrDefault yields null when the destination offers no evaluation with the
            // source's EvaluationId, and the source evaluation itself must not be null.
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            // Each lambda selects a property by name on the two models and is handed to
            // TransferGen together with src and dst.
            WendyToZalmevanTransferHelper.TransferGen(src, dst,
                x => x.PointId, x => x.RodLoad, x => x.CrossheadWeight,
                x => x.SelectedKeySource, x => x.AmbientPressure, x => x.PistonAngle, x => x.StrokeLength,
                x => x.ConnectionRodLength, x => x.MeasuringRange, x => x.PistonWeight, x => x.PistonDiameter,
                x => x.PistonRodDiameter, x => x.TailRodDiameter,
                x => x.NominalSpeed, x => x.Input1);
        }

        public static void Transfer(TandemConeMeasurementViewModel src, Dixon4TandemConeMeasurementViewModel dst)
        {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
            dst.SelectedEvaluation = dst.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == src.SelectedEvaluation.EvaluationId);
            WendyToZalmevanTransferHelper.TransferGen(src, dst,
                x => x.PointId, x => x.MeasuringBegin, x => x.MeasuringEnd, x => x.MeasuringShift,
                x => x.ShiftAffectsMeasuringRange, x => x.MeasuringInvert, x => x.ManualIntersectionPoint,
                x => x.RampAngle1, x => x.SelectedKeySource,
                x => x.NominalSpeed, x => x.SubSpeed, x => x.OverSpeed, x => x.SpeedTolerance, x => x.LowerCutoffFrequency,
                x => x.UpperCutoffFrequency);
            // Nested run-up/run-down settings are handled after the flat values, so both RunUpDown
            // objects must be non-null.
            Transfer(src.RunUpDown, dst.RunUpDown);
        }


        /// <summary>
        /// Serves any pair of SMax view models, whatever concrete subclasses are passed. Unlike the
        /// Dixon2-to-Dixon4 absolute shaft vibration copy, it uses the upper and lower cutoff
        /// frequencies.
        /// </summary>
        public static void Transfer(AbstractSMaxMeasurementViewModel src, AbstractSMaxMeasurementViewModel dst)
        {
            dst.SetCustomSettings("^Measurement$", src.GetCustomSettings("^Measurement$"));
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
            dst.UpperCutoffFrequency = src.UpperCutoffFrequency;
            dst.LowerCutoffFrequency = src.LowerCutoffFrequency;
            dst.SelectedTimeWindow = src.SelectedTimeWindow;
            Transfer(src.RunUpDownViewModel, dst.RunUpDownViewModel);
        }

        /// <summary>
        /// Copies only the enable flag and the minimum and maximum speed limits, and leaves any
        /// other run-up/run-down state on dst as it was.
        /// </summary>
        public static void Transfer(RunUpDownViewModel scr, RunUpDownViewModel dst)
        {
            dst.Enable = scr.Enable;
            dst.SpeedLimitMin = scr.SpeedLimitMin;
            dst.SpeedLimitMax = scr.SpeedLimitMax;
        }
    }
}
