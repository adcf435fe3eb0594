/*
 * Gives each real parent system an SD card service through an exported MEF factory, and returns
 * null for a null or virtual parent, an unsupported interface version, or when the NoSD flag is
 * set.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Parameter;
using WendyBaseInterface.WendySystem;

namespace SeldaRen.Services.SDCardService
{
    [Export(typeof(IWendySystemExtensionFactory))]
    public class SDCardServiceFactory : IWendySystemExtensionFactory
    {
        public int UiOrder
        {
            get { return 20; }
        }

        public IWendySystemExtension CreateService(IWendySystem parent)
        {
            // Virtual devices get no card service.
            if (parent == null || parent.Key.IsVirtual) return null;
            if (parent.InterfaceVersion == null || parent.InterfaceVersion.Major != 1 || parent.InterfaceVersion.Minor < 0 || parent.InterfaceVersion.Minor > 5 || parent.InterfaceVersion.Build != 0 || parent.InterfaceVersion.Revision != 0) return null;
            // The "NoSD" startup flag turns the feature off.
            if (ParameterParser.FlagEnabled("NoSD")) return null;
            return new SDCardServiceImpl(parent);
        }
    }
}
