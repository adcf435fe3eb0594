/*
 * Exports a factory through MEF that creates the no-function channel part, which it offers only on
 * the two Dixon monitor card device types. It also recognizes a stored channel as this mode when
 * the BasisInfo block holds a valid part version and one of two accepted names. Create needs only
 * the channel number.
 */
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Dual.NoFunction
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class NoFunctionSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        public NoFunctionSingleChannelPartFactory() : base
                ("TorvoZo",
                 "lblNoFunction",
                 NoFunctionSingleChannelPart.PROFILE_PART_NAME,
                 NoFunctionSingleChannelPart.PROFILE_PART_VERSION)
        {
        }

        /// <summary>
        /// Both feeder arguments are ignored, because the no-function part is built from the
        /// channel number alone.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new NoFunctionSingleChannelPart(channelNo);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            if (new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }
            if (new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }
            return false;
        }

        public override bool FitsToConfig(byte channelNo, DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // If block (10, 1) is missing, basicInfo is null and the method returns false.
            DravaRia.AtgCommunication.BasisInfo basicInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
            // Checks the version first and then accepts either stored name; this uses the same key
            // paths as the part.
            if (basicInfo != null && NoFunctionSingleChannelPart.IsValidProfileVersion(basicInfo.GetValue<string>("ProfilePart" + channelNo + "Version")))
            {
                // Keys embed the channel number, so channel 2 reads "ProfilePart2Name".
                string profilePartName = basicInfo.GetValue<string>("ProfilePart" + channelNo + "Name");
                // A null or any other name gives false.
                if (profilePartName == "NoFunctionSingleChannelPart" || profilePartName == "VelneriaNoFunction")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
