using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;

namespace GenericUIModule.Views.Converter
{
	/// <summary>
	/// ColorConverter for Databinding. Converts a single Value of type string in a specific Color.
	/// </summary>
	public class ColorDefine
	{
		private string _value;

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		private Brush _color;

		public Brush Color
		{
			get { return _color; }
			set { _color = value; }
		}
	}

	/// <summary>
	/// A converter will convert a single defined string value to a color.
	/// </summary>
	[ContentProperty("ColorDefines")]
	public class ColorConverter : IValueConverter
	{
		/// <summary>
		/// Define a list of custom converted strings.
		/// </summary>
		public List<ColorDefine> ColorDefines { get { return _colorDefines; } set { _colorDefines = value; } }

		private List<ColorDefine> _colorDefines = new List<ColorDefine>();

		/// <summary>
		/// Defines a fallback color in case the converter find no color define in the list.
		/// </summary>
		public Brush FallbackColor
		{
			get { return _fallbackColor; }
			set { _fallbackColor = value; }
		}

		private Brush _fallbackColor;

		/// <summary>
		/// The first define whose Value equals the string wins. A non-string value compares as null
		/// and so matches a define whose Value is unset. Otherwise FallbackColor is returned, which
		/// is null unless set.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			foreach (var colorDef in ColorDefines)
			{
				if (colorDef.Value == value as string)
				{
					return colorDef.Color;
				}
			}

			return FallbackColor;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
