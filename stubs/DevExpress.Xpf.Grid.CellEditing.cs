// Stand-in for the cell-editing part of DevExpress.Xpf.Grid and the spin editor of
// DevExpress.Xpf.Editors (DevExpress WPF, not served here), beside DevExpress.Xpf.Grid.cs: the cell a
// validation is about, the data context of an edited cell and the view's cell moves. The plain grid
// edits in its item templates, so the moves and the commit have no editor to act on.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    /// <summary>A cell: its column and the binding path of its value.</summary>
    public class GridCell
    {
        public GridCell(ColumnBase column)
        {
            Column = column;
        }

        public ColumnBase Column { get; }

        public string Property => "RowData.Row." + Column?.FieldName;
    }

    /// <summary>The data context of a cell in edit: its row object and its view.</summary>
    public class EditGridCellData : GridCellData
    {
        public object Row => RowData?.Row;
    }

    public class LightweightCellEditor : ContentControl
    {
    }

    public static class CellEditingExtensions
    {
        extension(GridCellValidationEventArgs e)
        {
            public GridCell Cell => new GridCell(e.Column);

            public object CellValue => e.Value;
        }

        public static void CommitEditing(this DataViewBase view)
        {
        }

        public static void MoveNextCell(this DataViewBase view)
        {
        }

        public static void MovePrevCell(this DataViewBase view)
        {
        }

        public static void ShowEditor(this DataViewBase view)
        {
        }
    }
}

namespace DevExpress.Xpf.Editors
{
    public class SpinEdit : TextBox
    {
    }
}
