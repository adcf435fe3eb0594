using CommonUIInterface.Collection;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;
using log4net;
using System.Reflection;
using System.Windows;
using SeldaRen.Services.ModbusService.Profile;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Drag and drop manager for the tree list that only lets leaf rows be dragged and reports to
    /// the view model whether a drop is allowed.
    /// </summary>
    public class MyTreeViewDragDropManager : TreeListDragDropManager, IDragRowVisibilitySupport
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool MappingsLeft
        {
            get
            {
                var viewmodel = View.DataContext as IModbusServiceSettingsViewModel;
                // Without a view model of the expected type, drops are allowed; the setter ignores
                // any value assigned.
                return viewmodel == null ? true : viewmodel.DropAllowed;
            }
            set
            {
            }
        }

        public MyTreeViewDragDropManager()
        {
            StartDrag += MyTreeViewDragDropManager_StartDrag;
        }

        protected override IDragElement CreateDragElement(Point offset, FrameworkElement owner)
        {
            return new CustomDataControlDragElement(this, offset, owner);
        }

        private void MyTreeViewDragDropManager_StartDrag(object sender, TreeListStartDragEventArgs e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(e.CanDrag: {1}, e.Node: {2}, e.HitInfo: {3}, TreeListControl: {4})", MethodBase.GetCurrentMethod().Name, e.CanDrag, e.Node, e.HitInfo, AssociatedObject is TreeListControl);
            }

            // Drags are refused outside a valid row and on any node with visible children, so only
            // leaf rows can be dragged.
            if (!(AssociatedObject as TreeListControl).IsValidRowHandle(e.HitInfo.RowHandle) || e.Node.HasVisibleChildren)
            {
                e.CanDrag = false;
            }
        }

        public override void ShowDropMarker(UIElement element, TableDragIndicatorPosition dragIndicatorPosition)
        {
            if (!IsDropMarkerVisible)
                return;

            if (dragIndicatorPosition != TableDragIndicatorPosition.None)
            {
                base.ShowDropMarker(element, dragIndicatorPosition);

                // The last shown marker position is kept in a static field that the grid manager
                // shares, so it outlives this instance.
                MyGridDragDropManager._lastPos = dragIndicatorPosition;
            }
        }
    }
}
