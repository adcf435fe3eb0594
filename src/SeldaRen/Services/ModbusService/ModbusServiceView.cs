using System.Windows.Controls;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// View of the Modbus service; the code only names it.
    /// </summary>
    public class ModbusServiceView : UserControl
    {
    }
}
