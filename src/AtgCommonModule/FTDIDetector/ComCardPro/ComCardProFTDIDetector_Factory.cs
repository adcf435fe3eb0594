/*
 * MEF-exported factory that creates a new ComCard Pro detector on each call and accepts only the
 * exact, case-sensitive A6500-CP description.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;

namespace AtgCommonModule.FTDIDetector.ComCardPro;

[Export(typeof(IFTDIDetectorFactory))]
public class ComCardProFTDIDetector_Factory : IFTDIDetectorFactory
{
    public IFTDIDetector CreateFTDIDetector()
    {
        return new ComCardProFTDIDetector();
    }

    public bool IsSupportedDeviceDescription(string description)
    {
        return ComCardProFTDIDetector.FTDI_DEVICE_DESCRIPTION.Equals(description);
    }
}
