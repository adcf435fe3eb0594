/*
 * Shows a WPF user control whose result-interface members all forward to the EnterLicenseViewmodel
 * found in its DataContext, so the event, close callback, result and ready flag all live on that
 * view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;

namespace SyvaTec.License
{
    public partial class EnterLicenseDialog : UserControl, IMsgResultInterface
    {
        public EnterLicenseDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The `as` cast yields null when the DataContext is unset or of another type, and each
        /// forwarding member below would then throw NullReferenceException.
        /// </summary>
        public EnterLicenseViewmodel Viewmodel => DataContext as EnterLicenseViewmodel;
        public event EventHandler<bool> OnResultReadyChanged
        {
            add { Viewmodel.OnResultReadyChanged += value; }
            remove { Viewmodel.OnResultReadyChanged -= value; }
        }
        public Action<ResultEnum> CloseCallback
        {
            get => Viewmodel.CloseCallback;
            set => Viewmodel.CloseCallback = value;
        }

        public object Result => Viewmodel.Result;

        public bool ResultReady
        {
            get => Viewmodel.ResultReady;
            set => Viewmodel.ResultReady = value;
        }

        public void OnCloseDialog(ResultEnum result)
        {
            Viewmodel.OnCloseDialog(result);
        }
    }
}
