/*
 * Ties the Wendy com card profile to the shared com card wrapper, using the WendyComCardDevice
 * service name.
 */
using IxveRa.Profile;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers.Wendy
{
    public class WendyComProfileWrapper : AbstractComProfileWrapper<WendyComCardProfile>
    {
        public WendyComProfileWrapper(WendyComCardProfile profile) : base(profile, IxveRa.WendyComCardDevice.ServiceName)
        {

        }
    }
}
