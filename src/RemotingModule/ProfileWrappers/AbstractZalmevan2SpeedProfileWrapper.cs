using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// The speed parameters of the Zalmevan2 speed profiles, with their speed-difference triggers.
    /// </summary>
    public abstract class AbstractZalmevan2SpeedProfileWrapper<P> : AbstractSpeedProfileWrapper<P> where P : AbstractMonitorSpeedProfile
    {
        public AbstractZalmevan2SpeedProfileWrapper(P profile) : base(profile)
        {
        }

        protected void InitDeltaRPM(DeltaRPMViewModel drvm, string prefix)
        {
            AddParam(prefix + ".MaxTriggerRange", p => drvm.MaxTriggerRange, (p, v) => drvm.MaxTriggerRange = v);
            AddParam(prefix + ".MinTriggerRange", p => drvm.MinTriggerRange, (p, v) => drvm.MinTriggerRange = v);
            AddParam(prefix + ".PosDelta", p => drvm.PosDelta, (p, v) => drvm.PosDelta = v);
            AddParam(prefix + ".NegDelta", p => drvm.NegDelta, (p, v) => drvm.NegDelta = v);
        }
    }
}
