/*
 * Adds a "<prefix>.GlitchSuppression" flag to each sensor input registered by
 * DixonAbstractSMaxProfileWrapper, for any AbstractDixonSMaxProfile passed in.
 */
using JalteRo.Profile;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;

namespace RemotingModule.ProfileWrappers
{
    public class Dixon5SMaxProfileWrapper : DixonAbstractSMaxProfileWrapper
    {
        public Dixon5SMaxProfileWrapper(AbstractDixonSMaxProfile profile) : base(profile)
        {
        }

        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            // Casting first means an input that is not a Dixon5SensorInputViewModel throws before
            // the base registers anything for it.
            Dixon5SensorInputViewModel d5svm = (Dixon5SensorInputViewModel)svm;
            base.InitSensorInput(svm, prefix);
            AddParam(prefix + ".GlitchSuppression",
                (p) => { return d5svm.GlitchSuppressionEnabled; },
                (p, v) => { d5svm.GlitchSuppressionEnabled = v; });
        }
    }
}
