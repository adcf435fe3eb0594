/*
 * Binds the dual-channel monitor profile to the shared dual-channel wrapper base and only forwards
 * the profile to its constructor.
 */
using CommonProfileModule.Profile;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers
{
    public class WendyDualChannelProfileWrapper
     : AbstractDualChannelProfileWrapper<WendyMonitorDualProfile>
    {
        public WendyDualChannelProfileWrapper(WendyMonitorDualProfile profile) : base(profile)
        {
        }
    }
}
