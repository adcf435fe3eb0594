/*
 * Dual monitor profile built from two single-channel part factories, one per input, handed
 * unchanged to the base dual profile.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;

namespace BrinoLia.ProfileDixon
{
    public class Dixon2MonitorDualProfile : DixonMonitorDualProfile
    {
        public Dixon2MonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1,
            AbstractCommonSingleChannelPartFactory inputMeasure2) : base(inputMeasure1, inputMeasure2)
        {
        }
    }
}
