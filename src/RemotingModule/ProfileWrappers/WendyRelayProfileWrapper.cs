/*
 * Wraps a relay card profile and exposes only its basic settings, which it passes to the base
 * class's InitBasic.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using RemotingModule.ProfileWrappers.Abstracts;
using JalbeVex.Profile;

namespace RemotingModule.ProfileWrappers
{
    public class WendyRelayProfileWrapper : AbstractWendyProfileWrapper<WendyRelayCardProfile, BaseComponent>
    {
        public WendyRelayProfileWrapper(WendyRelayCardProfile profile) : base(profile)
        {
        }

        /// <summary>
        /// This method is virtual so a subclass can extend the basic set, while InitParameter still
        /// calls it.
        /// </summary>
        protected virtual void InitBasicParameters()
        {
            base.InitBasic(base.wrappedProfile.BasicSetting);
        }

        protected override void InitParameter()
        {
            InitBasicParameters();
        }
    }
}
