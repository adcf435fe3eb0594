using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.SMax;
using Dixon5MonitorModule;
using DixonProfileModule.ProfileDixon.SMax;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Zalmevan2ToDixon5.SMax
{
    /// <summary>
    /// This is the shared base for the Zalmevan2 SMax definitions, and it sets the base value the
    /// same for all of them. TTarget must have a parameterless constructor, but it is not used in
    /// this class.
    /// </summary>
    public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget> : AbstractTransferDefinition<
        Dixon5MonitorDevice,
        Tsource
    > where Tsource : AbstractZalmevan2SMaxProfile where TTarget : AbstractDixonSMaxProfile, new()
    {
        public AbstractSmaxTransferDefinition() : base(75)
        {
        }
    }
}
