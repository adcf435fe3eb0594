using CommonUIInterface.MainViewLayout;
using log4net;
using Microsoft.Xaml.Behaviors;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace JalbeVex.View
{
    /// <summary>
    /// Starts a drag after the left button is pressed and the mouse moves more than two pixels, and
    /// accepts drops that the handler says fit the context.
    /// </summary>
    public class DragDropBehavior : Behavior<FrameworkElement>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static readonly DependencyProperty DragDropContextProperty = DependencyProperty.Register(nameof(DragDropContext), typeof(object), typeof(DragDropBehavior), new PropertyMetadata(null));

        public object DragDropContext
        {
            get { return GetValue(DragDropContextProperty); }
            set { SetValue(DragDropContextProperty, value); }
        }

        public static readonly DependencyProperty DragDropHandlerProperty = DependencyProperty.Register(nameof(DragDropHandler), typeof(IDragDropHandler), typeof(DragDropBehavior), new PropertyMetadata(null));

        public IDragDropHandler DragDropHandler
        {
            get { return (IDragDropHandler)GetValue(DragDropHandlerProperty); }
            set { SetValue(DragDropHandlerProperty, value); }
        }

        public static readonly DependencyProperty CanReceiveDropProperty = DependencyProperty.Register(nameof(CanReceiveDrop), typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false));

        public bool CanReceiveDrop
        {
            get { return (bool)GetValue(CanReceiveDropProperty); }
            set { SetValue(CanReceiveDropProperty, value); }
        }

        protected override void OnAttached()
        {
            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;

            AssociatedObject.DragOver += AssociatedObject_DragOver;
            AssociatedObject.DragLeave += AssociatedObject_DragLeave;
            AssociatedObject.DragEnter += AssociatedObject_DragEnter;
            AssociatedObject.Drop += AssociatedObject_Drop;

            // Without AllowDrop the element never receives the drag events subscribed above.
            AssociatedObject.AllowDrop = true;
        }

        private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
        {
            // DragDropHandler must be set before any drag reaches the element, otherwise this
            // throws.
            if (DragDropHandler.FitsDrop(e.Data.GetData(typeof(object)), DragDropContext))
            {
                e.Effects = DragDropEffects.Move;
                CanReceiveDrop = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                CanReceiveDrop = false;
            }
            // Marked handled so parent elements do not override the effect chosen here.
            e.Handled = true;
        }

        private void AssociatedObject_DragLeave(object sender, DragEventArgs e)
        {
            CanReceiveDrop = false;
        }

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
            if (DragDropHandler.FitsDrop(e.Data.GetData(typeof(object)), DragDropContext))
            {
                e.Effects = DragDropEffects.Move;
                CanReceiveDrop = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                CanReceiveDrop = false;
            }
            e.Handled = true;
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            // Drops are passed on without calling FitsDrop again; the handler decides what to
            // accept.
            DragDropHandler.Drop(e.Data.GetData(typeof(object)), DragDropContext);
            CanReceiveDrop = false;
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;

            if (dragStartPoint != null)
            {
                // Drag threshold of two pixels in window coordinates, e.g. a move from (10,10) to
                // (12,12) is about 2.83 and starts the drag.
                if ((dragStartPoint.Value - e.GetPosition(null)).Length > 2)
                {
                    // Cleared before the drag starts so mouse moves during the modal DoDragDrop
                    // cannot start a second drag.
                    dragStartPoint = null;

                    var dragObject = DragDropHandler.Drag(DragDropContext);

                    if (dragObject != null)
                    {
                        DragIndicator.Instance.IsDragging = true;
                        try
                        {
                            // DoDragDrop blocks until the drop finishes, so IsDragging stays true
                            // for the whole operation.
                            DragDrop.DoDragDrop(AssociatedObject, new DataObject(typeof(object), dragObject), DragDropEffects.Move);
                        }
                        catch (Exception ex)
                        {
                            if (Log.IsErrorEnabled)
                                Log.Error("Error during drag n drop", ex);
                        }
                        // Reset after the catch, so the indicator also clears when the drag
                        // throws.
                        DragIndicator.Instance.IsDragging = false;
                    }
                }
            }
        }
        

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragStartPoint = null;
            e.Handled = true;
        }

        /// <summary>
        /// Position of the last left button press; null means no drag can start.
        /// </summary>
        private Point? dragStartPoint;
        

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStartPoint = e.GetPosition(null);
            e.Handled = true;
        }
    }
}
