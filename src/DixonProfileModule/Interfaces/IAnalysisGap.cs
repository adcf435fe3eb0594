/*
 * Analysis contract extending IMeasurement with change notification, GUI and data metadata paths,
 * and the measured channel.
 */
using CommonDeviceInterface.Profile;
using System.ComponentModel;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.Interfaces
{
    public interface IAnalysisGap : IMeasurement, INotifyPropertyChanged
    {
        string MetaDataGuiPathAnalysisGap { get; }
        string MetaDataDataPathAnalysisGap { get; }
        ChannelEnum MeasureChannelAnalysisGap { get; }
    }
}
