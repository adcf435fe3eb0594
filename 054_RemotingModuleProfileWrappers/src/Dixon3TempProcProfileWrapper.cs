using CommonDeviceInterface.ComponentsDatabase;
using GalveTo.Profile;
using RemotingInterface;
using RemotingInterface.ProfileWrappers;

namespace RemotingModule.ProfileWrappers
{
    public partial class Dixon3TempProcProfileWrapper
        : AbstractProfileWrapper<QuariLix.Profile.Dixon3TempProcProfile,TemperatureSensor>
    {
        /// <summary>
        /// Passes the profile unchanged to the base wrapper, which is typed on TemperatureSensor as
        /// its component type.
        /// </summary>
        public Dixon3TempProcProfileWrapper(QuariLix.Profile.Dixon3TempProcProfile profile) : base(profile)
        {
        }
    }
}
