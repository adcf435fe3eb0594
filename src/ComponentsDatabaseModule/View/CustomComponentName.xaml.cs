/*
 * Dialog content control that meets IMsgResultInterface without producing a value. Result is
 * always null, OnCloseDialog does nothing, and CloseCallback is only stored. ResultReady starts
 * true, so the dialog can be confirmed at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CommonUIInterfaces.UiMessages;

namespace ComponentsDatabaseModule.View
{
    /// <summary>
    /// Interaction logic for CustomComponentName.xaml
    /// </summary>
    public partial class CustomComponentName : UserControl, IMsgResultInterface
    {
        private bool _resultReady = true;

        public CustomComponentName()
        {
            this.InitializeComponent();
        }

        public Action<ResultEnum> CloseCallback { get; set; }

        public bool ResultReady
        {
            get { return this._resultReady; }
            set
            {
                // Raises OnResultReadyChanged on every assignment, even when the value does not
                // change.
                this._resultReady = value;
                if (this.OnResultReadyChanged != null)
                {
                    this.OnResultReadyChanged(this, this._resultReady);
                }
            }
        }

        public object Result
        {
            get
            {
                return null;
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;

        public void OnCloseDialog(ResultEnum result)
        {

        }
    }
}
