/*
 * Detector for ComCard Pro devices: it matches FTDI description A6500-CP, reports the Comcardpro
 * module type and takes its physical layers from the ComCard Pro factory in the service locator.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonServiceLocator;

namespace AtgCommonModule.FTDIDetector.ComCardPro;

public class ComCardProFTDIDetector : AbstractComCardFTDIDetector
{
    public const string FTDI_DEVICE_DESCRIPTION = "A6500-CP";

    public override string DeviceDescription => FTDI_DEVICE_DESCRIPTION;
    public override byte ModuleType => moduleTypes.Comcardpro;

    protected override IFtdiPhysicalLayerFactory GetPhysicalLayerFactory()
    {
        return ServiceLocator.Current.GetInstance<IComCardProFtdiPhysicalLayerFactory>();
    }
}
