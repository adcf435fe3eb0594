/*
 * MEF-exported factory that creates a new ComCard detector on each call and accepts only the
 * exact, case-sensitive description of that detector.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;

namespace AtgCommonModule.FTDIDetector.ComCard;

[Export(typeof(IFTDIDetectorFactory))]
public class ComCardFTDIDetector_Factory : IFTDIDetectorFactory
{
    public IFTDIDetector CreateFTDIDetector()
    {
        return new ComCardFTDIDetector();
    }

    public bool IsSupportedDeviceDescription(string description)
    {
        return ComCardFTDIDetector.FTDI_DEVICE_DESCRIPTION.Equals(description);
    }
}
