/*
 * Lets an element's attached CenterOn value decide which of its points sits at its layout
 * position. Setting the value builds a MultiBinding over the element's own ActualWidth and
 * ActualHeight, and CenterConverter turns the two sizes into a negative left and top margin. The
 * margin follows every later size change because it stays bound.
 */
using System;
using System.Windows;
using System.Windows.Data;
using GenericUIModule.ViewModels;
using GenericUIModule.Views.Widgets;

namespace GenericUIModule.Views.Converter
{
	public class CenterConverter : IMultiValueConverter
	{
		private PositionEnum _centerOn;

		public PositionEnum CenterOn
		{
			get { return _centerOn; }
			set { _centerOn = value; }
		}

		/// <summary>
		/// values[0] is the width and values[1] the height; both must be boxed doubles.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
				return DependencyProperty.UnsetValue;

			double width = (double) values[0];
			double height = (double) values[1];

			switch (CenterOn)
			{
				case PositionEnum.TopLeft:
					return new Thickness(0, 0, 0, 0);
				case PositionEnum.TopCenter:
					return new Thickness(-width / 2, 0, 0, 0);
				case PositionEnum.TopRight:
					return new Thickness(-width, 0, 0, 0);
				case PositionEnum.CenterLeft:
					return new Thickness(0, -height / 2, 0, 0);
				case PositionEnum.CenterCenter:
					// A 80 by 40 element centred on both axes gets a margin of (-40, -20, 0, 0),
					// so its middle lands where its top-left corner would be.
					return new Thickness(-width / 2, -height / 2, 0, 0);
				case PositionEnum.CenterRight:
					return new Thickness(-width, -height / 2, 0, 0);
				case PositionEnum.BottomLeft:
					return new Thickness(0, -height, 0, 0);
				case PositionEnum.BottomCenter:
					return new Thickness(-width / 2, -height, 0, 0);
				case PositionEnum.BottomRight:
					return new Thickness(-width, -height, 0, 0);
				default:
					return DependencyProperty.UnsetValue;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// CenterOn is an attached property; its default TopLeft creates no binding, and WPF calls the
	/// callback only when the value actually changes.
	/// </summary>
	public class Mover : DependencyObject
	{
		public static readonly DependencyProperty CenterOnProperty =
				DependencyProperty.RegisterAttached(
				"CenterOn", 
				typeof(PositionEnum), 
				typeof(Mover), 
				new PropertyMetadata(
					PositionEnum.TopLeft, 
					PropertyChangedCallback));

		public static void SetCenterOn(UIElement element, PositionEnum value)
		{
			element.SetValue(CenterOnProperty, value);
		}

		public static PositionEnum GetCenterOn(UIElement element)
		{
			return (PositionEnum) element.GetValue(CenterOnProperty);
		}

		/// <summary>
		/// Only FrameworkElements are handled; the SetCenterOn accessor accepts any UIElement, but
		/// others are ignored here.
		/// </summary>
		private static void PropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var element = sender as FrameworkElement;
			if (element == null) return ;
			// A new converter captures the new position, because CenterConverter reads CenterOn as
			// a plain property rather than from the element.
			var mBinding = new MultiBinding();
			mBinding.Converter = new CenterConverter()
			{
				CenterOn = (PositionEnum) e.NewValue
			};

			mBinding.Bindings.Add(new Binding("ActualWidth") {Source = element});
			mBinding.Bindings.Add(new Binding("ActualHeight") { Source = element });

			// Replaces whatever Margin the element had, including a local value or an earlier
			// binding from this callback.
			element.SetBinding(FrameworkElement.MarginProperty, mBinding);
		}
	}
	
}
