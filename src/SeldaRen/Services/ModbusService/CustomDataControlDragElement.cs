using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid.DragDrop;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// The element that follows the pointer while a row of the source tree is dragged.
    /// </summary>
    public class CustomDataControlDragElement : IDragElement
    {
        public CustomDataControlDragElement(DragDropManagerBase manager, Point offset, FrameworkElement owner)
        {
            Offset = offset;
        }

        public Point Offset { get; }
    }
}
