using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.Breadcrumb;
using VelneriaProfileModule.ProfileVelneria;
using VelneriaProfileModule.ProfileVelneria.Dual;

namespace BrinoLia.ProfileVelneria
{
    /// <summary>
    /// Passes both single-channel part factories to the base; the order of the two inputs is kept
    /// as given.
    /// </summary>
    public class Velneria2MonitorDualProfile : VelneriaMonitorDualProfile
    {
        public Velneria2MonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1,
            AbstractCommonSingleChannelPartFactory inputMeasure2) : base(inputMeasure1, inputMeasure2)
        {
        }
    }
}
