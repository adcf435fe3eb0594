/*
 * Base view model for a named ribbon group holding a range-capable observable list of ribbon items
 * plus its own visibility; only subclasses set the name.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonUIInterface.Collection;
using Prism.Mvvm;

namespace CommonUIInterface.Ribbon
{
    public abstract class RibbonGroup : BindableBase
    {
        private ObservableRangeCollection<RibbonItem> _ribbonItems = new ObservableRangeCollection<RibbonItem>();
        private string _name;
        private Visibility _visibility;

        public string Name
        {
            get { return _name; }
            protected set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<RibbonItem> RibbonItems
        {
            get { return _ribbonItems; }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Small image erst definiert wenn LargeImage von einem RibbonItem vorhanden ist (oder bei fehlendem LargeImae die Small-Image)
        /// </summary>
        public virtual ImageSource SmallImage
        {
            // Uses only the first item: its large image, or its small image if that is null; an
            // empty group yields null. The getter raises no PropertyChanged when items change.
            get { return _ribbonItems.Select(x => x.LargeImage ?? x.SmallImage).FirstOrDefault(); }
        }
    }
}
