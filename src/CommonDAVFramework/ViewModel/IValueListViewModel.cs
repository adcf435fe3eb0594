/*
 * A bindable view model that exposes a model's value descriptors, its check results and an overall
 * check level. Model, Groupfilter and InnerActionCommand can be set, while the two collections and
 * CheckLevel are read-only.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using CommonDAVFramework.Helper;


namespace CommonDAVFramework.ViewModel
{
    public interface IValueListViewModel : INotifyPropertyChanged
    {
        ObservableCollection<AbstractValueDescriptorViewModel> Properties { get; }
        ObservableCollection<CheckResult> CheckResults { get; }
        CheckLevel CheckLevel { get; }

        object Model { get; set; }

        string Groupfilter { get; set; }

        ICommand InnerActionCommand { get; set; }
    }
}
