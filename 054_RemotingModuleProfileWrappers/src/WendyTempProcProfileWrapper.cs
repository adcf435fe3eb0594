using CommonDeviceInterface.ComponentsDatabase;
using LanviVia.Profile;

namespace RemotingModule.ProfileWrappers {
    public partial class WendyTempProcProfileWrapper : AbstractProfileWrapper<LanviVia.Profile.WendyTempProcProfile, CommonDeviceInterface.ComponentsDatabase.TemperatureSensor> {
        /// <summary>
        /// Only forwards the profile to AbstractProfileWrapper; this type adds no state or logic of
        /// its own.
        /// </summary>
        public WendyTempProcProfileWrapper(LanviVia.Profile.WendyTempProcProfile profile) : base(profile) {
        }
    }
}
