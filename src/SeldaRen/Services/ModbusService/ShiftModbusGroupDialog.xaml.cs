using System;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Asks for the new start register of a Modbus group; its view model tells whether the group
    /// fits there.
    /// </summary>
    public partial class ShiftModbusGroupDialog : UserControl, IMsgResultInterface
    {
        private bool _resultReady = true;

        public ShiftModbusGroupDialog()
        {
            InitializeComponent();
        }

        public Action<ResultEnum> CloseCallback { get; set; }

        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        public object Result => (DataContext as ShiftModbusGroupVM)?.startRegister;

        public event EventHandler<bool> OnResultReadyChanged;

        public void OnCloseDialog(ResultEnum result)
        {
        }
    }
}
