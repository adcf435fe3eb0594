/*
 * Code-behind of a dialog body that the message dialog host drives through IMsgResultInterface.
 * The caller's object is set as DataContext before InitializeComponent, so the markup's bindings
 * see it from the first load. The control reports a null Result, starts out ready, and stores the
 * close callback without calling it itself.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SyvaTec.Services.ModbusService
{
  /// <summary>
  /// Interaktionslogik für EditModbusUserGroupTitle.xaml
  /// </summary>
  public partial class EditModbusUserGroupTitle : UserControl, IMsgResultInterface
  {
    public EditModbusUserGroupTitle(object DataContext)
    {
      this.DataContext = DataContext;

      InitializeComponent();
    }

        public Action<ResultEnum> CloseCallback
        {
            get
            {
                return _closeCallback;
            }

            set
            {
                _closeCallback = value;
            }
        }

        public bool ResultReady
        {
            get
            {
                return _resultReady;
            }

            set
            {
                // Every assignment notifies OnResultReadyChanged, even when the value is
                // unchanged.
                _resultReady = value;
                if(OnResultReadyChanged != null)
                {
                    OnResultReadyChanged(this, _resultReady);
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

        public void OnCloseDialog(ResultEnum result)
        {
        }

        private Action<ResultEnum> _closeCallback = null;
        private bool _resultReady = true;

        public event EventHandler<bool> OnResultReadyChanged;
    }
}
