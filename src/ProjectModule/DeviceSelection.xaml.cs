/*
 * Provides dialog content for picking a device. The control's DataContext serves as its
 * DeviceSelectionViewModel, and the dialog protocol reads the chosen device through Result.
 */
using System;





using System.Windows;

using System.Windows.Controls;








using CommonUIInterfaces.UiMessages;

using System.ComponentModel.Composition;

namespace ProjectModule

{
    /// <summary>

    /// Interaction logic for DeviceSelection.xaml

    /// </summary>

    public partial class DeviceSelection : UserControl, IMsgResultInterface

    {

        public DeviceSelection()

        {

            this.InitializeComponent();

        }



        public DeviceSelectionViewModel ViewModel

        {

            get

            {

                return this.DataContext as DeviceSelectionViewModel;

            }



            set

            {

                this.DataContext = value;

            }

        }



        #region IMsgResultInterface Member



        public object Result

        {

            get

            {

                // Recomputed on each read by searching the view model's tree, so it returns null
                // when no node is selected.
                return this.ViewModel.SelectedDevice;

            }

        }



        public void OnCloseDialog(ResultEnum result)

        {

        }



        private Action<ResultEnum> _closeCallback;

        public Action<ResultEnum> CloseCallback { get { return _closeCallback; } set { _closeCallback = value; } }



        /// <summary>
        /// Starts true. Every assignment raises OnResultReadyChanged with the new value, even when
        /// the value has not changed.
        /// </summary>
        private bool _resultReady = true;

        public bool ResultReady

        {

            get { return _resultReady; }

            set

            {

                _resultReady = value;

                if (OnResultReadyChanged != null)

                {

                    OnResultReadyChanged(this, _resultReady);

                }

            }

        }



        public event EventHandler<bool> OnResultReadyChanged;



        #endregion

    }

}
