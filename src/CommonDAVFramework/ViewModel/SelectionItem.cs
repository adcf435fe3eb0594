/*
 * One selectable entry: the underlying value, a DisplayMember string and a display name. Only
 * SelectionDisplayName raises PropertyChanged, on every set; the other two are plain storage.
 */
using Prism.Mvvm;

namespace CommonDAVFramework.ViewModel
{
    public class SelectionItem : BindableBase
    {
        private object _selectionValue;
        public object SelectionValue { get => _selectionValue; set => _selectionValue = value; }

        private string _displayMember;
        public string DisplayMember { get => _displayMember; set => _displayMember = value; }

        private string _selectionDisplayName;
        public string SelectionDisplayName
        {
            get => _selectionDisplayName;
            set
            {
                _selectionDisplayName = value;
                RaisePropertyChanged(nameof(SelectionDisplayName));
            }
        }
    }
}
