using System.Windows.Media;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Marks a device as being able to be mounted onto a device rack.
    /// </summary>
    public interface IRackMounted
    {
        /// <summary>
        /// Reference to its parent rack.
        /// </summary>
        IRackDevice Parent { get; set; }

        /// <summary>
        /// The mounting width
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Slot position within the rack, valid together with PositionQuality.
        /// </summary>
        byte SlotNo { get; set; }


        // Besides other positions also for migration if device is added to rack from an old config 
        byte RackNo { get; set; }


        /// <summary>
        /// Way of position detection
        /// </summary>
        PositionQualityEnum PositionQuality { get; set; }

        /// <summary>
        /// The front panel image of the device
        /// </summary>
        Brush FrontPanelView { get; }
    }
}
