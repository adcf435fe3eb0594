using DevExpress.Xpf.Grid.DragDrop;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Drag and drop manager of the mapping grid; it shares the position of the drop marker last
    /// shown with the tree's manager.
    /// </summary>
    public class MyGridDragDropManager : GridDragDropManager
    {
        internal static TableDragIndicatorPosition _lastPos;
    }
}
