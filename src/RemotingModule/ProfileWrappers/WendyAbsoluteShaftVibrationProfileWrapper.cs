/*
 * Exposes measurement settings of an absolute shaft vibration profile as named "Measurement.*"
 * parameters. Most of them are direct getter and setter pairs on the profile's Measurement object.
 * The key source is a selection parameter whose value is a display name, matched against the
 * profile's list of key sources.
 */
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using System.Linq;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;

namespace RemotingModule.ProfileWrappers
{
    public class
        WendyAbsoluteShaftVibrationProfileWrapper : AbstractAbsoluteShaftVibrationProfileWrapper<AbsoluteShaftVibrationProfile>
    {
        public WendyAbsoluteShaftVibrationProfileWrapper(AbsoluteShaftVibrationProfile profile) : base(profile)
        {

        }

        private void InitMeasurementParameters()
        {
            // The getter returns the selected source's display name, and the third lambda lists
            // every source's display name in KeySources order as the allowed choices. The setter
            // picks the first source whose name equals v. With sources named A and B, writing B
            // selects the second source. A duplicated name resolves to its first match, and an
            // unknown name makes First throw.
            AddSelectionParam("Measurement.SelectedKeySource", p => p.Measurement.SelectedKeySource.DisplayName,
                (p, v) => p.Measurement.SelectedKeySource = p.Measurement.KeySources.First(x => x.DisplayName == v),
                p => p.Measurement.KeySources.Select(x => x.DisplayName).ToArray());
            AddParam("Measurement.PointId", p => p.Measurement.PointId,
                (p, v) => p.Measurement.PointId = v);
            AddParam("Measurement.MeasuringRange", p => p.Measurement.MeasuringRange,
                (p, v) => p.Measurement.MeasuringRange = v);
            AddParam("Measurement.NominalSpeed", p => p.Measurement.NominalSpeed,
                (p, v) => p.Measurement.NominalSpeed = v);
            // The parameter name is SubSpeed while the property is Subspeed, and clients see the
            // name string.
            AddParam("Measurement.SubSpeed", p => p.Measurement.Subspeed,
                (p, v) => p.Measurement.Subspeed = v);
            AddParam("Measurement.OverSpeed", p => p.Measurement.OverSpeed,
                (p, v) => p.Measurement.OverSpeed = v);
            AddParam("Measurement.SpeedTolerance", p => p.Measurement.SpeedTolerance,
                (p, v) => p.Measurement.SpeedTolerance = v);
            AddParam("Measurement.RotationsPerCycleStationary", p => p.Measurement.RotationsPerCycleStationary,
                (p, v) => p.Measurement.RotationsPerCycleStationary = v);
            AddParam("Measurement.RotationsPerCycleInstationary", p => p.Measurement.RotationsPerCycleInstationary,
                (p, v) => p.Measurement.RotationsPerCycleInstationary = v);
            AddParam("Measurement.Sensor1Damping", p => p.Measurement.Sensor1Damping,
                (p, v) => p.Measurement.Sensor1Damping = v);
            AddParam("Measurement.Sensor1CutoffFrequency", p => p.Measurement.Sensor1CutoffFrequency,
                (p, v) => p.Measurement.Sensor1CutoffFrequency = v);
            
        }
    }
}
