/*
 * Detector for ComCard devices: it matches FTDI description A6500-CC, reports the ComCard module
 * type and takes its physical layers from the ComCard FTDI factory in the service locator.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonServiceLocator;

namespace AtgCommonModule.FTDIDetector.ComCard;

public class ComCardFTDIDetector : AbstractComCardFTDIDetector
{
    public const string FTDI_DEVICE_DESCRIPTION = "A6500-CC";

    public override string DeviceDescription => FTDI_DEVICE_DESCRIPTION;
    public override byte ModuleType => moduleTypes.Comcard;

    protected override IFtdiPhysicalLayerFactory GetPhysicalLayerFactory()
    {
        return ServiceLocator.Current.GetInstance<IComCardFtdiPhysicalLayerFactory>();
    }
}
