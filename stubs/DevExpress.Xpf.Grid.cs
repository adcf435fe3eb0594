// Stand-in for DevExpress.Xpf.Grid (DevExpress WPF data grid and tree list, not served here) as plain
// WPF classes: GridControl and TreeListControl are ItemsControls whose rows are their items (a row
// handle is the item's index; the plain grid has no group rows, so no handle is negative), a view
// (TableView, TreeListView) belongs to one control, columns declare Validate (the plain grid edits in
// its item templates and raises it for no cell). Also
// the column filter types, the tree list's drag-and-drop manager, ValidationEventArgs of
// DevExpress.Xpf.Editors and BestFitMode / IDragElement of DevExpress.Xpf.Core. The table view's
// grid menu event and the arguments of a custom row sort are declared; the plain grid opens no menu
// and sorts no rows itself, so it raises neither (RowSortArgs stands in DevExpress.Mvvm.Xpf, as in
// the library).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid.DragDrop;
using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.Xpf.Core
{
    public enum BestFitMode
    {
        Default,
        VisibleRows,
    }

    /// <summary>The element that follows the pointer while a row is dragged.</summary>
    public interface IDragElement
    {
    }
}

namespace DevExpress.Xpf.Editors
{
    /// <summary>Arguments of an edit's validation: the handler sets IsValid, ErrorType and ErrorContent.</summary>
    public class ValidationEventArgs : RoutedEventArgs
    {
        public object Value { get; }

        public bool IsValid { get; set; } = true;

        public ErrorType ErrorType { get; set; }

        public object ErrorContent { get; set; }
    }
}

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode
    {
        None,
        Row,
        MultipleRow,
    }

    /// <summary>A grid or tree list: its rows are the items of ItemsSource, a row handle an item's index.</summary>
    public abstract class DataControlBase : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(DataControlBase), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(DataControlBase), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register(nameof(SelectionMode), typeof(MultiSelectMode), typeof(DataControlBase), new PropertyMetadata(MultiSelectMode.None));

        private DataViewBase _view;

        protected DataControlBase()
        {
            SelectedItems = new ObservableCollection<object>();
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>The selected rows; a bound list receives the selection.</summary>
        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public MultiSelectMode SelectionMode
        {
            get => (MultiSelectMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>The view that shows the rows; it belongs to this control once set.</summary>
        public DataViewBase View
        {
            get => _view;
            set
            {
                _view = value;
                if (_view != null)
                {
                    _view.DataControl = this;
                }
            }
        }

        public bool IsValidRowHandle(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < Items.Count;
        }

        /// <summary>Handles of the selected rows: the selected items, else the selected item, as indices.</summary>
        public int[] GetSelectedRowHandles()
        {
            var selected = SelectedItems != null && SelectedItems.Count > 0
                ? SelectedItems.Cast<object>()
                : (SelectedItem != null ? new[] { SelectedItem } : new object[0]);
            return selected.Select(item => Items.IndexOf(item)).Where(handle => handle >= 0).ToArray();
        }

        public void SelectItem(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle))
            {
                return;
            }

            var item = Items[rowHandle];
            if (SelectedItems != null && !SelectedItems.Contains(item))
            {
                SelectedItems.Add(item);
            }

            SelectedItem = item;
        }

        public void UnselectAll()
        {
            SelectedItems?.Clear();
            SelectedItem = null;
        }

        public void RefreshData()
        {
            Items.Refresh();
        }
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);

    public class RowEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; }
    }

    public enum GridMenuType
    {
        Column
    }

    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    public class GridMenuEventArgs : RoutedEventArgs
    {
        public GridMenuType MenuType { get; }
    }

    public class GridControl : DataControlBase
    {
        public GridControl()
        {
            Columns = new GridColumnCollection();
        }

        public GridColumnCollection Columns { get; }

        public bool AllowColumnMRUFilterList { get; set; } = true;

        /// <summary>Raised when a master row shows its details; the plain grid has no detail rows.</summary>
        public event RowEventHandler MasterRowExpanded;

        /// <summary>The detail grid of a master row; the plain grid has none.</summary>
        public DataControlBase GetDetail(int rowHandle, object detailDescriptor)
        {
            return null;
        }

        public bool IsGroupRowHandle(int rowHandle)
        {
            return rowHandle < 0;
        }

        /// <summary>The plain grid does not group its rows, so there is no group row to expand.</summary>
        public bool ExpandGroupRow(int rowHandle)
        {
            return false;
        }

        public void ExpandAllGroups()
        {
        }

        /// <summary>The plain grid filters no column, so a column has no filter to clear.</summary>
        public void ClearColumnFilter(ColumnBase column)
        {
        }
    }

    public class TreeListControl : DataControlBase
    {
    }

    /// <summary>A view of a grid or tree list.</summary>
    public abstract class DataViewBase : Control
    {
        public DataControlBase DataControl { get; internal set; }

        /// <summary>The open cell editor; the plain grid edits in its item templates, so none.</summary>
        public object ActiveEditor => null;

        public int FocusedRowHandle => DataControl == null || DataControl.SelectedItem == null
            ? -1
            : DataControl.Items.IndexOf(DataControl.SelectedItem);
    }

    public abstract class GridViewBase : DataViewBase
    {
        public GridControl Grid => DataControl as GridControl;
    }

    public class TableView : GridViewBase
    {
        public event GridMenuEventHandler ShowGridMenu;

        public BestFitMode BestFitMode { get; set; }

        public int BestFitMaxRowCount { get; set; }

        /// <summary>The plain grid sizes its rows to their content, so there is nothing to fit.</summary>
        public void BestFitColumns()
        {
        }

        public void ScrollIntoView(int rowHandle)
        {
            if (DataControl != null && DataControl.IsValidRowHandle(rowHandle))
            {
                (DataControl.ItemContainerGenerator.ContainerFromIndex(rowHandle) as FrameworkElement)?.BringIntoView();
            }
        }

        protected virtual GridFilterColumn CreateFilterColumn(ColumnBase column, bool useDomainDataSourceRestrictions, bool useWcfSource)
        {
            return new GridFilterColumn(column, useDomainDataSourceRestrictions, useWcfSource);
        }
    }

    public class TreeListView : DataViewBase
    {
    }

    public abstract class ColumnBase : DependencyObject
    {
        public string FieldName { get; set; }
    }

    public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);

    public class GridColumn : ColumnBase
    {
        /// <summary>Raised for an edited cell of this column before the value is taken.</summary>
        public event GridCellValidationEventHandler Validate;
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
    }

    public class GridRowValidationEventArgs : ValidationEventArgs
    {
        public object Row { get; }
    }

    public class GridCellValidationEventArgs : GridRowValidationEventArgs
    {
        public ColumnBase Column { get; }
    }

    /// <summary>The data context of a row: the item and the view that shows it.</summary>
    public class RowData
    {
        public object Row { get; set; }

        public DataViewBase View { get; set; }
    }

    /// <summary>The data context of a cell: its row and view.</summary>
    public class GridCellData
    {
        public RowData RowData { get; set; }

        public DataViewBase View { get; set; }
    }

    /// <summary>A column as the filter editor offers it; IsValidClause tells which comparisons it lists.</summary>
    public class GridFilterColumn
    {
        public GridFilterColumn(ColumnBase column, bool useDomainDataSourceRestrictions, bool useWcfSource)
        {
            FieldName = column?.FieldName;
        }

        public string FieldName { get; }

        public virtual bool IsValidClause(ClauseType clause)
        {
            return true;
        }
    }
}

namespace DevExpress.Xpf.Grid.FilterCriteriaControl
{
    /// <summary>One comparison the filter editor lists.</summary>
    public class FilterItem
    {
        public ClauseType ClauseType { get; set; }

        public string Name { get; set; }
    }
}

namespace DevExpress.Xpf.Grid.DragDrop
{
    public enum TableDragIndicatorPosition
    {
        None,
    }

    public class TreeListNode
    {
        public ObservableCollection<TreeListNode> Nodes { get; } = new ObservableCollection<TreeListNode>();

        public bool HasVisibleChildren => Nodes.Count > 0;
    }

    public class TreeListViewHitInfo
    {
        public int RowHandle { get; }
    }

    public delegate void TreeListStartDragEventHandler(object sender, TreeListStartDragEventArgs e);

    public class TreeListStartDragEventArgs : EventArgs
    {
        public bool CanDrag { get; set; } = true;

        public TreeListNode Node { get; }

        public TreeListViewHitInfo HitInfo { get; }
    }

    /// <summary>Drag and drop of rows between data controls, attached to the control it serves.</summary>
    public abstract class DragDropManagerBase : Microsoft.Xaml.Behaviors.Behavior<DataControlBase>
    {
        public DataViewBase View => AssociatedObject?.View;

        public bool IsDropMarkerVisible { get; set; } = true;

        /// <summary>The plain grid draws no drop marker.</summary>
        public virtual void ShowDropMarker(UIElement element, TableDragIndicatorPosition dragIndicatorPosition)
        {
        }

        protected virtual IDragElement CreateDragElement(Point offset, FrameworkElement owner)
        {
            return null;
        }
    }

    /// <summary>Drag and drop of the rows of a grid.</summary>
    public class GridDragDropManager : DragDropManagerBase
    {
    }

    public class TreeListDragDropManager : DragDropManagerBase
    {
        /// <summary>Declared; the plain tree list starts no drag, so it raises none.</summary>
        public event TreeListStartDragEventHandler StartDrag;
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    public enum ClauseType
    {
        Equals,
        DoesNotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Contains,
        DoesNotContain,
        BeginsWith,
        EndsWith,
        Like,
        NotLike,
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType
    {
        None,
        Critical,
    }
}

namespace DevExpress.Mvvm.Xpf
{
    /// <summary>Two rows to compare for a custom sort; the handler sets Result (below 0, 0, above 0).</summary>
    public class RowSortArgs
    {
        public RowSortArgs(string fieldName, object firstItem, object secondItem)
        {
            FieldName = fieldName;
            FirstItem = firstItem;
            SecondItem = secondItem;
        }

        public string FieldName { get; }

        public object FirstItem { get; }

        public object SecondItem { get; }

        public int Result { get; set; }
    }
}
