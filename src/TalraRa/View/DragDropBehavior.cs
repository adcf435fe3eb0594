/*
 * A WPF behavior that lets the element it is attached to both start and accept drag and drop,
 * while an IDragDropHandler bound through DragDropHandler decides what is dragged and what fits,
 * using DragDropContext. Pressing the left button records a start point. A mouse move more than 2
 * units away asks the handler for an object and runs DoDragDrop with the Move effect, with
 * DragIndicator.Instance.IsDragging set around it. When receiving, DragEnter and DragOver ask
 * FitsDrop and mirror the answer in the bindable CanReceiveDrop, and Drop passes the payload to
 * the handler.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace TalraRa.View
{
	public class DragDropBehavior : Behavior<FrameworkElement>
	{
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public object DragDropContext
		{
			get { return (object)GetValue(DragDropContextProperty); }
			set { SetValue(DragDropContextProperty, value); }
		}

		public IDragDropHandler DragDropHandler
		{
			get { return (IDragDropHandler)GetValue(DragDropHandlerProperty); }
			set { SetValue(DragDropHandlerProperty, value); }
		}

		public bool CanReceiveDrop
		{
			get { return (bool)GetValue(CanReceiveDropProperty); }
			set { SetValue(CanReceiveDropProperty, value); }
		}

		public static readonly DependencyProperty DragDropContextProperty =
				DependencyProperty.Register("DragDropContext", typeof(object), typeof(DragDropBehavior), new PropertyMetadata((PropertyChangedCallback)null));

		public static readonly DependencyProperty DragDropHandlerProperty =
				DependencyProperty.Register("DragDropHandler", typeof(IDragDropHandler), typeof(DragDropBehavior), new PropertyMetadata((PropertyChangedCallback)null));

		public static readonly DependencyProperty CanReceiveDropProperty =
			DependencyProperty.Register("CanReceiveDrop", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false));

		protected override void OnAttached()
		{
            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.DragOver += AssociatedObject_DragOver;
            AssociatedObject.DragLeave += AssociatedObject_DragLeave;
            AssociatedObject.DragEnter += AssociatedObject_DragEnter;
            AssociatedObject.Drop += AssociatedObject_Drop;

			// Without AllowDrop the element would not receive the drag events subscribed above.
			this.AssociatedObject.AllowDrop = true;
		}

		private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
		{
			// The payload is read with the typeof(object) format, which is the format MouseMove
			// uses when it builds the DataObject.
			if (DragDropHandler.FitsDrop(e.Data.GetData(typeof(object)), DragDropContext))
			{
				e.Effects = DragDropEffects.Move;
				this.CanReceiveDrop = true;
			}
			else
			{
				e.Effects = DragDropEffects.None;
				this.CanReceiveDrop = false;
			}

			e.Handled = true;
		}

		/// <summary>
		/// Clears the indicator when the drag leaves without a drop.
		/// </summary>
		private void AssociatedObject_DragLeave(object sender, DragEventArgs e)
		{
			this.CanReceiveDrop = false;
		}

		private void AssociatedObject_DragOver(object sender, DragEventArgs e)
		{
			if (DragDropHandler.FitsDrop(e.Data.GetData(typeof(object)), DragDropContext))
			{
				e.Effects = DragDropEffects.Move;
				this.CanReceiveDrop = true;
			}
			else
			{
				e.Effects = DragDropEffects.None;
				this.CanReceiveDrop = false;
			}

			e.Handled = true;
		}

		private void AssociatedObject_Drop(object sender, DragEventArgs e)
		{
			DragDropHandler.Drop(e.Data.GetData(typeof(object)), DragDropContext);
			this.CanReceiveDrop = false;
		}

		/// <summary>
		/// The press position, or null when no press is pending. It is cleared on button up and
		/// when a drag starts, so one press starts at most one drag.
		/// </summary>
		private Point? p;

		private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
		{
			// Every mouse move is marked handled, whether or not a drag starts.
			e.Handled = true;
			if (this.p.HasValue)
			{
				// For example, a press at (10, 10) and a move to (11, 12) gives a length of about
				// 2.24, which starts a drag, while a move to (11, 11) gives about 1.41 and does
				// not.
				if ((this.p.Value - e.GetPosition(null)).Length > 2)
				{
					this.p = null;

					object draggedObject = DragDropHandler.Drag(DragDropContext);

					if (draggedObject != null)
					{
						DragIndicator.Instance.IsDragging = true;
						try
						{
							// DoDragDrop returns only when the drag ends. Exceptions are logged
							// and not rethrown, so IsDragging is reset afterwards either way.
							DragDrop.DoDragDrop(this.AssociatedObject, new DataObject(typeof(object), draggedObject), DragDropEffects.Move);
						}
						catch (Exception ex)
						{
							if (Log.IsErrorEnabled)
							{								
								Log.Error("Error during drag n drop", ex);								
							}							
						}
						DragIndicator.Instance.IsDragging = false;
					}
				}
			}
		}

		private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.p = null;
			e.Handled = true;
		}

		private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.p = e.GetPosition(null);
			e.Handled = true;
		}
	}
}
