/*
 * Backs a dialog for adding a Modbus group. The view model proposes the lowest free register in
 * the layout as the start register, checks it against the allowed register range and the occupied
 * registers, and sets an error message. It passes its error flag, inverted, to the dialog's
 * ResultReady, which raises OnResultReadyChanged for the host. Only the constructor that takes a
 * dialog runs validation at once and links readiness; the other one leaves validation to the first
 * start register change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;
using SyvaTec.Services.ModbusService.Profile;

namespace SyvaTec.Services.ModbusService
{
    /// <summary>
    /// Interaction logic for AddModbusGroupDialog.xaml
    /// </summary>
    public partial class AddModbusGroupDialog : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;
        /// <summary>
        /// The dialog counts as ready until the view model reports an error state.
        /// </summary>
        private bool _resultReady = true;

        public AddModbusGroupDialog()
        {
            InitializeComponent();
        }

        public Action<ResultEnum> CloseCallback
        {
            get { return _closeCallback; }
            set { _closeCallback = value; }
        }

        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
                // The event fires on every set, even when the value does not change.
                if (OnResultReadyChanged != null)
                    OnResultReadyChanged(this, _resultReady);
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

    public class AddModbusGroupVM : Prism.Mvvm.BindableBase
    {
        private List<ModbusRegOccupied> _registerLayout;
        private IMsgResultInterface _dialog;

        readonly Lazy<CommonUIInterfaces.I18n.I18NResourceDictionary> _i18nString = new Lazy<CommonUIInterfaces.I18n.I18NResourceDictionary>(() => new CommonUIInterfaces.I18n.I18NResourceDictionary() { ModuleId = "SyvaTec" });
        protected CommonUIInterfaces.I18n.I18NResourceDictionary I18nString { get { return _i18nString.Value; } }
        protected IModbusRegisterRanges _modbusRegisterRanges;

        public AddModbusGroupVM(List<ModbusRegOccupied> registerLayout, IMsgResultInterface dialog, IModbusRegisterRanges modbusRegisterRanges)
        {
            _dialog = dialog;
            _registerLayout = registerLayout;
            _modbusRegisterRanges = modbusRegisterRanges;
            // The setter validates only when the value differs from the field's current value,
            // which is 0 at this point, so a proposed register of 0 would skip validation.
            startRegister = FindStartRegister();
            // Validation runs again for that case; with the group name still empty, the dialog
            // starts as not ready.
            ValidateStartRegister();
        }

        public AddModbusGroupVM(List<ModbusRegOccupied> registerLayout, IModbusRegisterRanges modbusRegisterRanges)
        {
            _registerLayout = registerLayout;
            _modbusRegisterRanges = modbusRegisterRanges;
            // With no dialog, error changes are tracked but reach no host, and no validation runs
            // until startRegister is assigned a different value.
            startRegister = FindStartRegister();
        }

        private int FindStartRegister()
        {
            // For example, with 100 occupied and 101 and 102 free, the result is 101. An empty
            // layout or a fully occupied one falls back to the range minimum.
            var unoccupied = _registerLayout.Where(o => o.Occupied == false).ToList();
            if (!unoccupied.Any())
            {
                return _modbusRegisterRanges.MinRegister;
            }

            return unoccupied.Min(r => r.RegisterNumber);
        }

        private string _errorMessage = string.Empty;
        public string errorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                // A repeated value raises no notification, so bound error labels refresh only on
                // real changes.
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged("errorMessage");
                }
            }
        }

        private string _groupName = string.Empty;
        public string groupName
        {
            get { return _groupName; }
            set
            {
                if (_groupName != value)
                {
                    _groupName = value;
                    RaisePropertyChanged("groupName");
                    // An empty group name marks the input as erroneous, and a start register error
                    // stays.
                    hasErrors = (_groupName == "") || (_errorMessage != string.Empty);
                }
            }
        }

        private bool _hasErrors = false;
        public bool hasErrors
        {
            get
            {
                return false;
            }
            set
            {
                // ResultReady is updated only when the stored flag flips, so the dialog keeps its
                // previous readiness until then.
                if (_hasErrors != value)
                {
                    _hasErrors = value;
                    RaisePropertyChanged("hasErrors");
                    if (_dialog != null)
                        _dialog.ResultReady = !_hasErrors;
                }
            }
        }

        private int _startRegister;
        public int startRegister
        {
            get
            {
                return _startRegister;
            }
            set
            {
                if (_startRegister != value)
                {
                    _startRegister = value;
                    RaisePropertyChanged("startRegister");
                    ValidateStartRegister();
                }
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. An out-of-range register never
        /// reaches the occupancy lookup.
        /// </summary>
        private void ValidateStartRegister()
        {
            // For example, with a range of 1 to 100, a start of 0 or 101 gives the range message,
            // formatted with both bounds.
            if ((_startRegister < _modbusRegisterRanges.MinRegister) || (_startRegister > _modbusRegisterRanges.MaxRegister))
            {
                errorMessage = string.Format(I18nString[@"lblValidatorStartRegisterOutOfRange"] as string, _modbusRegisterRanges.MinRegister, _modbusRegisterRanges.MaxRegister);
                hasErrors = true;
                return;
            }

            // Finds the layout entry with the same register number. If that entry is occupied, the
            // new group would overlap an existing one.
            if (_registerLayout.SingleOrDefault(rn => rn.RegisterNumber == _startRegister).Occupied == true)
            {
                errorMessage = I18nString[@"lblValidatorGroupStartRegisterIntersection"] as string;
                hasErrors = true;
                return;
            }

            // When both checks pass, the register error is cleared, and readiness then depends
            // only on whether a group name has been entered.
            errorMessage = string.Empty;
            hasErrors = (_groupName == "");
        }
    }
}
