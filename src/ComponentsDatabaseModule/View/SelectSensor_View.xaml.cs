/*
 * Dialog content for choosing a sensor, backed by a SelectSensorViewModel held in DataContext.
 * Result returns the view model's SelectedItem. CloseCallback is not stored here but forwarded to
 * the view model's CloseAction, so the view model, not the view, calls it to close the dialog.
 * Because of this forwarding, ViewModel must be assigned before the dialog host reads or sets
 * CloseCallback.
 */
using System;
using System.Windows.Controls;

using CommonUIInterfaces.UiMessages;

using ComponentsDatabaseModule.ViewModel;

namespace ComponentsDatabaseModule.View
{
    /// <summary>
    /// Interaction logic for SelectSensor_View.xaml
    /// </summary>
    public partial class SelectSensor_View : UserControl, IMsgResultInterface
    {
        private bool _resultReady = true;

        public SelectSensor_View()
        {
            this.InitializeComponent();
        }

        public SelectSensorViewModel ViewModel
        {
            get { return this.DataContext as SelectSensorViewModel; }
            set { this.DataContext = value; }
        }

        #region IMsgResultInterface
        public object Result
        {
            get
            {
                // Reads straight from the view model, so the result is whatever is selected when
                // the host asks for it.
                return this.ViewModel.SelectedItem;
            }
        }

        public bool ResultReady
        {
            get
            {
                return this._resultReady;
            }
            set
            {
                // ResultReady starts true. Each set fires OnResultReadyChanged, even when the
                // value is unchanged.
                this._resultReady = value;
                if (this.OnResultReadyChanged != null)
                {
                    this.OnResultReadyChanged(this, this._resultReady);
                }
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;

        public void OnCloseDialog(ResultEnum result)
        {

        }

        public Action<ResultEnum> CloseCallback
        {
            get
            {
                return this.ViewModel.CloseAction;
            }
            set
            {
                // Setting this before DataContext holds a SelectSensorViewModel dereferences null.
                this.ViewModel.CloseAction = value;
            }
        }
        #endregion
    }
}
