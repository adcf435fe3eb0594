/*
 * Gates a factory reset behind a randomly generated five-digit code that the user must retype. The
 * reset command becomes executable only when the entered text equals the code, and either command
 * reports its outcome through CloseCallback.
 */
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace DravaRia.Dialogs
{
    public class ConfirmResetToFactoryDefaultViewModel : BindableBase
    {
        string _enteredConfirmTextValue;

        public ConfirmResetToFactoryDefaultViewModel()
        {
            CancelCmd = new DelegateCommand(ExecuteCancel);
            ResetCmd = new DelegateCommand(ExecuteResetToFactoryDefault, CanExecuteResetToFactoryDefault);

            var r = new Random();
            // Next(100000) yields 0-99999 and "D5" pads to five digits. For example, 42 becomes
            // "00042", so the user always types exactly five characters.
            this.ConfirmText = r.Next(100000).ToString("D5");
        }

        public string ConfirmText { get; }
        public string EnteredConfirmTextValue
        {
            get
            {
                return _enteredConfirmTextValue;
            }
            set
            {
                _enteredConfirmTextValue = value;
                // Without this, the reset button would keep its initial disabled state, because
                // DelegateCommand does not re-query CanExecute on its own.
                ResetCmd.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand ResetCmd { get; }

        public DelegateCommand CancelCmd { get; }

        public Action<ResultEnum> CloseCallback { get; set; }
        public ObservableCollection<string> ItemsThatWillBeDeleted { get; set; }
        public ObservableCollection<string> ItemsThatWillNotBeDeleted { get; set; }

        void ExecuteCancel()
        {
            CloseCallback?.Invoke(ResultEnum.CANCEL);
        }

        void ExecuteResetToFactoryDefault()
        {
            CloseCallback?.Invoke(ResultEnum.OK);
        }

        bool CanExecuteResetToFactoryDefault()
        {
            // Ordinal string equality: surrounding spaces or a null entry never match the code.
            return ConfirmText == EnteredConfirmTextValue;
        }
    }
}
