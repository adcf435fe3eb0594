/*
 * Turns enum values into display text for WPF bindings. PropertyHelper gives each enum item a
 * display key, which is looked up in an I18N resource dictionary. If the dictionary has no entry
 * for the key, the key itself is returned. Values that are not enums pass through unchanged, and
 * converting back is not supported.
 */
using CommonDAVFramework.Helper;
using CommonDAVFramework.View;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DAVFrameworkImplModule
{
    [Export(typeof(IEnumItemDisplayNameConverter))]
    public class EnumItemDisplayNameConverterImpl : IEnumItemDisplayNameConverter, IValueConverter
    {
		#region Methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is Enum e)
			{
				var stringKey = PropertyHelper.GetEnumItemDisplayName(e);

				// The lookup runs only when DeepContains reports the key, so an untranslated enum
				// item is shown by its raw key instead of failing.
				if (strings.DeepContains(stringKey))
				{
					return strings[stringKey];
				}
				else
				{
					return stringKey;
				}
			}
			else
			{
				// Non-enum input, including null, comes back as it was.
				return value;
			}
		}

		private I18NResourceDictionary strings = new I18NResourceDictionary
		{
			ModuleId = "SharedDictionaries_Gobal"
		};

		private readonly Dictionary<Type, Dictionary<object, Brush>> cache = new Dictionary<Type, Dictionary<object, Brush>>();

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion Methods

		#region Properties

		/// <summary>
		/// Setting this changes the strings dictionary's module, so later Convert calls read
		/// another module's translations.
		/// </summary>
		public string ModuleId
		{
			get => strings.ModuleId;
			set => strings.ModuleId = value;
		}

		#endregion Properties
	}
}
