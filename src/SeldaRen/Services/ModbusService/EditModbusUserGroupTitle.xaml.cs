/*
 * Hosts the content of the group title edit dialog. The constructor sets the supplied object as
 * data context before the XAML is built, so bindings resolve against it from the start.
 * ResultReady starts as true and raises OnResultReadyChanged on every assignment. Result is always
 * null.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Interaction logic for EditModbusUserGroupTitle.xaml
    /// </summary>
    public partial class EditModbusUserGroupTitle : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;

        public EditModbusUserGroupTitle(object DataContext)
        {
            this.DataContext = DataContext;

            
            InitializeComponent();
        }

        public Action<ResultEnum> CloseCallback
        {
            get { return _closeCallback; }
            set { _closeCallback = value; }
        }

        private bool _resultReady = true;
        public bool ResultReady
        {
            get
            {
                return _resultReady;
            }
            set
            {
                _resultReady = value;

                if (OnResultReadyChanged != null)
                {
                    OnResultReadyChanged(this, _resultReady);
                }
            }
        }

        public object Result
        {
            get { return null; }
        }

        public event EventHandler<bool> OnResultReadyChanged;

        public void OnCloseDialog(ResultEnum result)
        {
        }
    }
}
