/*
 * Represents one breadcrumb entry: it holds a view, shows its view model's Headline1 as Name, and
 * its command shows that view again in MainRegion.
 */
using CommonUIInterfaces.Regions;
using CommonServiceLocator;
using Prism.Mvvm;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Regions;

namespace NavigationModule
{
    public class NavigationPathItem : BindableBase
    {
        private readonly Prism.Regions.IRegion _main;
        private IMainRegionViewModel model;
        private string _name;
        private ICommand _command;
        private object _view;

        public NavigationPathItem(object view)
        {
            _view = view;

            _main = ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"];
            _command = new DelegateCommand(() => _main.ShowView(View));

            if (_view is FrameworkElement fe)
            {
                // Views that are not FrameworkElements, or whose DataContext is not an
                // IMainRegionViewModel, leave Model null and Name unset.
                Model = fe.DataContext as IMainRegionViewModel;
            }
        }

        public IMainRegionViewModel Model
        {
            get
            {
                return model;
            }
            set
            {
                // The weak handler moves from the old model to the new one and listens only for
                // Headline1; Name is refreshed only when the new model raises notifications,
                // otherwise it keeps its earlier value.
                if (model is INotifyPropertyChanged i)
                {
                    PropertyChangedEventManager.RemoveHandler(i, NavigationPathItem_PropertyChanged, "Headline1");
                }
                model = value;
                if (model is INotifyPropertyChanged k)
                {
                    PropertyChangedEventManager.AddHandler(k, NavigationPathItem_PropertyChanged, "Headline1");
                    NavigationPathItem_PropertyChanged(null, null);
                }
            }
        }

        private void NavigationPathItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a string Headline1 becomes the name; any other value, or none, gives an empty
            // name.
            Name = Model?.Headline1 as string ?? "";
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Raises the notification only on an actual change, so repeated refreshes with the
                // same headline stay quiet.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public ICommand Command => _command;

        public object View => _view;
    }
}
