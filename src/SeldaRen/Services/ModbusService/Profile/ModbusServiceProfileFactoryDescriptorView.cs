using System.Windows.Controls;

namespace SeldaRen.Services.ModbusService.Profile
{
    /// <summary>
    /// Description of a Modbus profile in the new-profile dialog; the code only names it.
    /// </summary>
    public class ModbusServiceProfileFactoryDescriptorView : UserControl
    {
    }
}
