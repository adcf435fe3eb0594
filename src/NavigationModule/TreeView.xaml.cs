/*
 * Code-behind for a WPF tree control. It binds its items to a TreeViewModel, pushes the clicked
 * item into that model's SelectedItem, and runs drag and drop between items. A left press records
 * the start point and the item under it; moving more than 5 units starts DoDragDrop with that
 * item's view model as the payload. While a drag is over an item, DragOver scrolls near the edges,
 * then waits for a shared tick counter to pass a hover delay before SetEffects picks Link, Copy,
 * Move or None. Drop repeats that choice and hands the object built by the source to the target's
 * Drop.
 */
using System;
using System.Reflection;
using System.Threading;
using NavigationModule.Library;
using NavigationModule.WorkspaceDeviceList;
using CommonUIInterface.DragAndDrop;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using log4net;

using System.Diagnostics.CodeAnalysis;
namespace NavigationModule
{
    /// <summary>
    /// Interaktionslogik für TreeView.xaml
    /// </summary>
    public partial class TreeView : UserControl
    {
        /// <summary>
        /// Distance in device-independent units from the top or bottom edge of TreeScrollViewer1
        /// inside which a drag scrolls the view; ScrollSpeed is how far the offset moves on each
        /// DragOver event.
        /// </summary>
        const double ScrollMargin = 40;
        const double ScrollSpeed = 5.0;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Counts 10 ms timer ticks since the last DragEnter. It is static, so one counter serves
        /// every TreeView instance and every item. DragOver ignores items until it reaches 25,
        /// about 250 ms of hovering.
        /// </summary>
        private static int _hoverTicks;
        /// <summary>
        /// Thread-pool timer that fires at once and then every 10 ms; it only advances _hoverTicks,
        /// and it runs whether or not a drag is in progress.
        /// </summary>
        private Timer _hoverTimer = new Timer(state =>
                                        {
                                            _hoverTicks++;
                                        }, null, 0, 10);

        /// <summary>
        /// Window-relative press position. It is non-null only between a left press and either its
        /// release or the start of a drag, which lets MouseMove tell a drag gesture from plain
        /// movement.
        /// </summary>
        private Point? _dragStart;
        /// <summary>
        /// Item that received the press. The preview event tunnels from the outermost TreeViewItem
        /// inward, so each nested item overwrites this and the innermost one under the cursor wins.
        /// </summary>
        private TreeViewItem _tvi;

        public TreeView()
        {
            InitializeComponent();
            // The control creates its own view model; Model returns null if DataContext is later
            // replaced by something else, and the selection handler checks for that.
            DataContext = new TreeViewModel();
        }

        private TreeViewModel Model { get { return DataContext as TreeViewModel; } }

        /// <summary>
        /// Marking Handled stops Selected from bubbling to ancestor containers, which would
        /// otherwise overwrite SelectedItem with a parent item.
        /// </summary>
        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = sender as TreeViewItem;
            if (tvi != null)
            {
                if (Model != null)
                {
                    // An item whose DataContext is not a TreeViewItemViewModell sets SelectedItem
                    // to null.
                    Model.SelectedItem = tvi.DataContext as TreeViewItemViewModell;
                }
                tvi.BringIntoView();
                e.Handled = true;
            }
        }

        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = e.GetPosition(null);
            _tvi = sender as TreeViewItem;
        }

        private void TreeViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragStart = null;
            _tvi = null;
        }

        private void TreeViewItem_MouseMove(object sender, MouseEventArgs e)
        {
            // Marked handled before anything else so the move does not bubble to enclosing
            // TreeViewItems; only the innermost item runs this check for a given move.
            e.Handled = true;
            if (_dragStart.HasValue)
            {
                // The threshold is straight-line distance. From (100,100) to (103,104) the length
                // is exactly 5, which is not more than 5, so no drag starts; (104,104) gives about
                // 5.66 and starts one.
                if ((_dragStart.Value - e.GetPosition(null)).Length > 5)
                {
                    // Cleared before the drag so one press starts at most one DoDragDrop; later
                    // moves do nothing until the next press sets it again.
                    _dragStart = null;
                    TreeViewItemViewModell tvivm = _tvi?.DataContext as TreeViewItemViewModell;
                    if (tvivm != null)
                    {
                        // Items whose DragSupport is None, the base class default, cannot be
                        // dragged.
                        if (tvivm.DragSupport != DragDropEffects.None)
                        {
                            try
                            {
                                // The view model itself is stored under the format for
                                // typeof(object); DragOver and Drop read it back with the same key
                                // and cast it to IDragable.
                                DragDropEffects rslt = DragDrop.DoDragDrop(_tvi, new DataObject(typeof(object), tvivm), tvivm.DragSupport);
                            }
                            catch (Exception ex)
                            {
                                if (Log.IsErrorEnabled) Log.Error("Error during drag n drop", ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Will auto scroll with the mouse if the mouse is near of the border
        /// </summary>
        /// <param name="e"></param>
        private void AutoScrollWithDraggedItem(DragEventArgs e)
        {
            // Position is relative to the scroll viewer. With an ActualHeight of 300, a Y below 40
            // scrolls up by 5 and a Y above 260 scrolls down by 5 on each DragOver; anywhere
            // between does nothing.
            Point p = e.GetPosition(TreeScrollViewer1);
            if (p.Y < ScrollMargin)
            {
                TreeScrollViewer1.ScrollToVerticalOffset(TreeScrollViewer1.VerticalOffset - ScrollSpeed);
            }
            else if (p.Y > TreeScrollViewer1.ActualHeight - ScrollMargin)
            {
                TreeScrollViewer1.ScrollToVerticalOffset(TreeScrollViewer1.VerticalOffset + ScrollSpeed);
            }
        }

        private void TreeViewItem_DragEnter(object sender, DragEventArgs e)
        {
            // Restarts the hover delay each time the drag enters an item, nested items included.
            _hoverTicks = 0;
        }

        private void TreeViewItem_DragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
            // will auto scroll on autoscroll margin
            AutoScrollWithDraggedItem(e);
            // Scrolling above runs on every event. Until about 250 ms have passed since the last
            // DragEnter, effects are not computed and e.Effects is left as the event supplied it.
            if (_hoverTicks < 25) return;
            TreeViewItem tvi = sender as TreeViewItem;
            if (tvi != null)
            {
                TreeViewItemViewModell tvivm = tvi.DataContext as TreeViewItemViewModell;
                if (tvivm != null)
                {
                    // Null when the payload is not an IDragable; SetEffects then sets None.
                    IDragable dragObj = e.Data.GetData(typeof(object)) as IDragable;
                    SetEffects(e, dragObj, tvivm);
                }
            }
        }

        private void TreeViewItem_Drop(object sender, DragEventArgs e)
        {
            // The wait cursor covers acceptance checks and preview creation; the finally restores
            // the normal cursor on every path, exceptions included.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                TreeViewItem tvi = sender as TreeViewItem;
                if (tvi != null)
                {
                    TreeViewItemViewModell tvivm = tvi.DataContext as TreeViewItemViewModell;
                    if (tvivm != null)
                    {
                        IDragable dragObj = e.Data.GetData(typeof(object)) as IDragable;
                        // Dropping an item onto itself, or a payload that is not an IDragable, is
                        // refused with None.
                        if (dragObj != null && dragObj != tvivm)
                        {
                            // Effects are recomputed here rather than taken from DragOver, because
                            // the hover delay may have skipped SetEffects and the modifier keys
                            // may have changed since.
                            SetEffects(e, dragObj, tvivm);
                            // Acceptance is checked again with the chosen effect; if SetEffects
                            // chose None, the target is asked about None.
                            if (tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(e.Effects), dragObj.DragType, e.Effects))
                            {
                                // The normal cursor is restored before the target's Drop runs, so
                                // the wait cursor is not shown during it.
                                Mouse.OverrideCursor = null;
                                // The target receives what the source builds for the chosen
                                // effect, not the view model itself; for TreeViewItemWrapper both
                                // this call and Drop forward to the wrapped models.
                                tvivm.Drop(dragObj.GetDragObject(e.Effects));
                            }
                            else
                            {
                                e.Effects = DragDropEffects.None;
                            }
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                        }
                    }
                }
                e.Handled = true;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Picks the first effect in a fixed priority that the source allows and the target
        /// accepts, using the preview built for that effect. The order is Link with Alt (not on
        /// workspace or library device lists), Copy with Ctrl, Move with Shift, then, with no key
        /// needed, Copy between two ISystemUpdateableDevice models that are not IRackDevice, Move,
        /// Link (not on those lists) and Copy, else None. Example: no keys, Copy and Move allowed,
        /// target accepts both; two non-rack updateable devices get Copy, any other pair gets Move.
        /// </summary>
        private void SetEffects(DragEventArgs e, IDragable dragObj, TreeViewItemViewModell tvivm)
        {
            if (dragObj != null && dragObj != tvivm)
            {
                if (!(tvivm.Model is WorkspaceDeviceListViewModel) && !(tvivm.Model is LibraryDeviceListViewModel)
                    && ((e.AllowedEffects & DragDropEffects.Link) == DragDropEffects.Link) && ((e.KeyStates & DragDropKeyStates.AltKey) == DragDropKeyStates.AltKey) &&
                        tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(DragDropEffects.Link), dragObj.DragType, DragDropEffects.Link))
                {
                    e.Effects = DragDropEffects.Link;
                }
                else if (((e.AllowedEffects & DragDropEffects.Copy) == DragDropEffects.Copy) && ((e.KeyStates & DragDropKeyStates.ControlKey) == DragDropKeyStates.ControlKey) &&
                    tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(DragDropEffects.Copy), dragObj.DragType, DragDropEffects.Copy))
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else if ((e.AllowedEffects & DragDropEffects.Move) == DragDropEffects.Move
                         && ((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey) && tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(DragDropEffects.Move), dragObj.DragType, DragDropEffects.Move))
                {
                    e.Effects = DragDropEffects.Move;
                }
                else if ((e.AllowedEffects & DragDropEffects.Copy) == DragDropEffects.Copy &&
                         tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(DragDropEffects.Copy), dragObj.DragType, DragDropEffects.Copy) &&
                         (dragObj as TreeViewItemViewModell)?.Model is ISystemUpdateableDevice &&
                         !((dragObj as TreeViewItemViewModell)?.Model is IRackDevice) &&
                         (tvivm.Model) is ISystemUpdateableDevice &&
                         !(tvivm.Model is IRackDevice))
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else if (((e.AllowedEffects & DragDropEffects.Move) == DragDropEffects.Move) &&
                         tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(DragDropEffects.Move), dragObj.DragType, DragDropEffects.Move))
                {
                    e.Effects = DragDropEffects.Move;
                }
                else if (!(tvivm.Model is WorkspaceDeviceListViewModel) && !(tvivm.Model is LibraryDeviceListViewModel)
                    && ((e.AllowedEffects & DragDropEffects.Link) == DragDropEffects.Link) && tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(DragDropEffects.Link), dragObj.DragType, DragDropEffects.Link))
                {
                    e.Effects = DragDropEffects.Link;
                }
                else if (((e.AllowedEffects & DragDropEffects.Copy) == DragDropEffects.Copy) &&
                         tvivm.AcceptsDrop(dragObj.GetDragObjectPreview(DragDropEffects.Copy), dragObj.DragType, DragDropEffects.Copy))
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }
    }
}
