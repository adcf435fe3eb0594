using System.Windows.Controls;

namespace SeldaRen.Services.ModbusService.Profile.Common
{
    /// <summary>
    /// View of the holding register settings; the code only names it.
    /// </summary>
    public class ModbusHoldingRegisterView : UserControl
    {
    }
}
