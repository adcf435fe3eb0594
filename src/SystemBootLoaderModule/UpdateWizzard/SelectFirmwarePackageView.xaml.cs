/*
 * Code-behind of the firmware package selection view: it picks up its SelectFirmwareStep from
 * DataContext and re-fits the table columns whenever the step's ForceUpdate property changes or
 * the CompatibilityInfo rows change. Handlers move from the old step to the new one on each
 * DataContext change.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SystemBootLoaderModule.UpdateWizzard
{
    public partial class SelectFirmwarePackageView : UserControl
    {
        private SelectFirmwareStep _viewModel = null;

        public SelectFirmwarePackageView()
        {
            this.InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(SelectFirmwarePackageView_DataContextChanged);
        }

        public SelectFirmwareStep ViewModel
        {
            get
            {
                return this._viewModel;
            }
            set
            {
                // unregister
                if (this._viewModel != null)
                {
                    // unregister to avoid memory leaks
                    PropertyChangedEventManager.RemoveHandler(this._viewModel, this._viewModel_PropertyChanged, "ForceUpdate");
                    // Detach from the old collection so a replaced step no longer resizes this
                    // table.
                    this._viewModel.CompatibilityInfo.CollectionChanged -= CompatibilityInfo_CollectionChanged;
                }
                this._viewModel = value;

                // register
                if (this._viewModel != null)
                {
                    // register for ForceUpdate change
                    PropertyChangedEventManager.AddHandler(this._viewModel, this._viewModel_PropertyChanged, "ForceUpdate");
                    // The step's getter creates the collection on first access, so it is not null
                    // here.
                    this._viewModel.CompatibilityInfo.CollectionChanged += CompatibilityInfo_CollectionChanged;
                }
            }
        }

        private void CompatibilityInfo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.MyTableView.BestFitColumns();
        }

        private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.MyTableView.BestFitColumns();
        }

        private void SelectFirmwarePackageView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext of any other type yields null, which only detaches the handlers from
            // the previous step.
            this.ViewModel = this.DataContext as SelectFirmwareStep;
        }
    }
}
