using System.Windows.Controls;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Developer tab of a service's Modbus metadata, shown by the services' tabs; the code only
    /// names it.
    /// </summary>
    public class GenericModbusBsonView : UserControl
    {
    }
}
