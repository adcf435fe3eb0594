using RemotingModule.ProfileWrappers;

using CommonDeviceInterface.ComponentsDatabase;

using GalveTo.Profile;

namespace RemotingModule.ProfileWrappers
{
    public partial class DixonTempProcProfileWrapper : AbstractProfileWrapper<DixonTempProcProfile, TemperatureSensor>
    {
        /// <summary>
        /// Only binds the profile and its TemperatureSensor component type; all remote access
        /// behavior lives in AbstractProfileWrapper.
        /// </summary>
        public DixonTempProcProfileWrapper(DixonTempProcProfile profile) : base(profile) { }
    }
}
