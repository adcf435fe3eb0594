using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Attach to a DevExpress GridControl to size its columns to fit their content on load,
    /// whenever the bound collection changes, and for each detail grid when a master row is
    /// expanded.
    /// </summary>
    public class DevExpressGridBahavior : Behavior<GridControl>
    {
        private TableView table;
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.MasterRowExpanded += AssociatedObject_MasterRowExpanded;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.MasterRowExpanded -= AssociatedObject_MasterRowExpanded;
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
        }
        private void AssociatedObject_MasterRowExpanded(object sender, RowEventArgs e)
        {
            // GetDetail returns the detail grid created for the expanded row, and both casts throw
            // if that detail grid or its view is of another type.
            var detailGrid = (GridControl)((GridControl)sender).GetDetail(e.RowHandle, null);
            ((TableView)detailGrid.View).BestFitMode = DevExpress.Xpf.Core.BestFitMode.VisibleRows;
            ((TableView)detailGrid.View).BestFitColumns();
        }
        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            GridControl grid = this.AssociatedObject;
            var active = grid.View.ActiveEditor;
        }

        private void BestFitMethod()
        {
            // The view is looked up once and cached; a view that is not a TableView leaves the
            // field null, so the lookup is retried on every call and no fitting is done.
            if (table == null)
                table = AssociatedObject.View as TableView;

            if (table != null)
            {
                table.BestFitMode = DevExpress.Xpf.Core.BestFitMode.VisibleRows;
                // A value of -1 takes every visible row into account when measuring, with no cap
                // on the row count.
                table.BestFitMaxRowCount = -1;
                table.BestFitColumns();
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            BestFitMethod();

            // Only a ComparableObservableCollection of AbstractModbusUserCfgElement is watched for
            // changes; any other source is fitted once on load and never again.
            var observableList = AssociatedObject.ItemsSource as CommonUIInterface.Collection.ComparableObservableCollection<AbstractModbusUserCfgElement>;
            if (observableList != null)
                observableList.CollectionChanged += DevExpressGridBahavior_CollectionChanged;
            AssociatedObject.ExpandAllGroups();
        }

        private void DevExpressGridBahavior_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BestFitMethod();
        }
    }
}
