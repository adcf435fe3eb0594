/*
 * Extends Dixon4AbsoluteShaftVibrationProfileWrapper so each sensor input it registers also gets a
 * "<prefix>.GlitchSuppression" flag.
 */
using DravaRia.Profile;
using JalteRo.Profile;
using JalteRo.Profile.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon;

namespace RemotingModule.ProfileWrappers
{
    public class Dixon5AbsoluteShaftVibrationProfileWrapper : Dixon4AbsoluteShaftVibrationProfileWrapper
    {
        public Dixon5AbsoluteShaftVibrationProfileWrapper(Dixon5AbsoluteShaftVibrationProfile profile) : base(profile)
        {

        }
        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            // The cast runs before the base call, so an input that is not a
            // Dixon5SensorInputViewModel throws InvalidCastException before any of its keys exist;
            // the lambdas use this captured d5svm, not p.
            Dixon5SensorInputViewModel d5svm = (Dixon5SensorInputViewModel)svm;
            base.InitSensorInput(svm, prefix);
            AddParam(prefix + ".GlitchSuppression",
                (p) => { return d5svm.GlitchSuppressionEnabled; },
                (p, v) => { d5svm.GlitchSuppressionEnabled = v; });
        }
    }
}
