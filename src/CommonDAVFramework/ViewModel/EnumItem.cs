/*
 * One choice of an enumeration for display: the raw value, a display-name function, the display
 * name and a sort order. Only EnumDisplayName and Order raise PropertyChanged, and they do so on
 * every set, even when the value is unchanged. The value and the function are plain storage, and
 * nothing here calls the function to fill the name.
 */
using Prism.Mvvm;
using System;

namespace CommonDAVFramework.ViewModel
{
    public class EnumItem : BindableBase
    {
        private object _enumValue;
        public object EnumValue { get => _enumValue; set => _enumValue = value; }

        private Func<object, string> _getEnumDisplayName;
        public Func<object, string> GetEnumDisplayName { get => _getEnumDisplayName; set => _getEnumDisplayName = value; }

        private string _enumDisplayName;
        public string EnumDisplayName
        {
            get => _enumDisplayName;
            set
            {
                _enumDisplayName = value;
                RaisePropertyChanged(nameof(EnumDisplayName));
            }
        }

        private int _order;
        public int Order
        {
            get => _order;
            set
            {
                _order = value;
                RaisePropertyChanged(nameof(Order));
            }
        }
    }
}
