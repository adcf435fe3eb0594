/*
 * Exposes the settings of one measurement view model as named remote parameters, each a prefixed
 * key with a getter and a setter that read and write the view model directly. InitMeasurement
 * overrides a hook of the base wrapper, and the prefix keeps keys apart when several measurements
 * register the same names. Selection parameters travel as display names and are turned back into
 * objects when written.
 */
using DixonProfileModule.ProfileDixon;
using RemotingModule.ProfileWrappers.Abstracts;
using System.Linq;
using WendyBaseInterface.WendyProfile;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// Profile wrapper for the Dixon monitor dual-channel profile (MonitorDual).
    /// </summary>
    public class DixonDualChannelProfileWrapper : AbstractDixonDualChannelProfileWrapper<DixonMonitorDualProfile>
    {
        public DixonDualChannelProfileWrapper(DixonMonitorDualProfile profile) : base(profile)
        {
        }

        protected override void InitMeasurement(
            DixonProfileModule.ProfileDixon.Dual.DistStat.DistStatMeasurementViewModel mvm,
            string prefix)
        {
            // Reading returns the current evaluation's DisplayName. Writing picks the first
            // available evaluation with exactly that name, so an unknown name makes First throw
            // InvalidOperationException, and duplicate names resolve to the first match. The third
            // lambda supplies the allowed names.
            AddSelectionParam(prefix + ".SelectedEvaluation",
                p => mvm.SelectedEvaluation.DisplayName,
                (p, v) => mvm.SelectedEvaluation = mvm.AvailableEvaluations.First(x => x.DisplayName == v),
                p => mvm.AvailableEvaluations.Select(x => x.DisplayName).ToArray()
            );

            AddSelectionParam(prefix + ".SelectedKeySource",
                p => mvm.SelectedKeySource.DisplayName,
                (p, v) => mvm.SelectedKeySource = mvm.KeySources.First(x => x.DisplayName == v),
                p => mvm.KeySources.Select(x => x.DisplayName).ToArray()
            );

            // Each plain parameter maps one key to one property, but key and property names differ
            // in places. For example, .PistonAngle reads and writes Phaseshiftpistonangle, and
            // .Geometric factor keeps its space.
            AddParam(prefix + ".LowerCutoffFrequency", p => mvm.LowerCutoffFrequency, (p, v) => mvm.LowerCutoffFrequency = v);
            AddParam(prefix + ".Geometric factor", p => mvm.GeometricFactor, (p, v) => mvm.GeometricFactor = v);
            AddParam(prefix + ".NominalSpeed", p => mvm.NominalSpeed, (p, v) => mvm.NominalSpeed = v);
            AddParam(prefix + ".PistonAngle", p => mvm.Phaseshiftpistonangle, (p, v) => mvm.Phaseshiftpistonangle = v);
            AddParam(prefix + ".TriggerAngle", p => mvm.Phaseshifttriggerangle, (p, v) => mvm.Phaseshifttriggerangle = v);
            AddParam(prefix + ".OverSpeed", p => mvm.OverSpeed, (p, v) => mvm.OverSpeed = v);
            AddParam(prefix + ".Shift", p => mvm.Shift, (p, v) => mvm.Shift = v);
            AddParam(prefix + ".ShiftAffectsMeasuringRange", p => mvm.ShiftAffectsMeasuringRange, (p, v) => mvm.ShiftAffectsMeasuringRange = v);
            AddParam(prefix + ".Invert", p => mvm.Invert, (p, v) => mvm.Invert = v);
            AddParam(prefix + ".SpeedTolerance", p => mvm.SpeedTolerance, (p, v) => mvm.SpeedTolerance = v);
            AddParam(prefix + ".SubSpeed", p => mvm.SubSpeed, (p, v) => mvm.SubSpeed = v);
            AddParam(prefix + ".UpperCutoffFrequency", p => mvm.UpperCutoffFrequency, (p, v) => mvm.UpperCutoffFrequency = v);
        }
    }
}
