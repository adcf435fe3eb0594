/*
 * Provides the content control of the add-group dialog and a view model that proposes and checks
 * the start register and name of a new Modbus register group. The control reports readiness
 * through ResultReady and OnResultReadyChanged. When the view model is given the dialog, it sets
 * ResultReady to the inverse of its error state, so a listener of OnResultReadyChanged learns
 * whether the input is acceptable. The group name setter and ValidateStartRegister each recompute
 * the error state, so either a blank name or a bad start register blocks the result.
 */
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SeldaRen.Services.ModbusService.Profile;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Interaction logic for AddModbusGroupDialog.xaml
    /// </summary>
    public partial class AddModbusGroupDialog : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;

        public AddModbusGroupDialog()
        {
            InitializeComponent();
        }

        public Action<ResultEnum> CloseCallback
        {
            get { return _closeCallback; }
            set { _closeCallback = value; }
        }

        /// <summary>
        /// Starts as true, so the dialog counts as ready until a view model reports an error.
        /// </summary>
        private bool _resultReady = true;
        public bool ResultReady
        {
            get
            {
                return _resultReady;
            }
            // Raises OnResultReadyChanged on every assignment, even when the value does not
            // change.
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

    /// <summary>
    /// View model for the group being added; it keeps the register layout it was given and checks
    /// each start register against the configured range and against the registers already occupied
    /// in that layout.
    /// </summary>
    public class AddModbusGroupVM : Prism.Mvvm.BindableBase
    {
        private List<ModbusRegOccupied> _registerLayout;
        private IMsgResultInterface _dialog;
        protected I18NResourceDictionary _i18nString;
        protected IModbusRegisterRanges _modbusRegisterRanges;

        public AddModbusGroupVM(List<ModbusRegOccupied> registerLayout, IMsgResultInterface dialog, IModbusRegisterRanges modbusRegisterRanges)
        {
            _dialog = dialog;
            this._registerLayout = registerLayout;
            _modbusRegisterRanges = modbusRegisterRanges;
            _startRegister = _modbusRegisterRanges.MinRegister;
            _i18nString = new I18NResourceDictionary() { ModuleId = "SeldaRen" };

            // Starts at the lowest free register, or at the minimum register if the layout has no
            // unoccupied entry.
            startRegister = this._registerLayout.Where(o => o.Occupied == false).Select(r => r.RegisterNumber).DefaultIfEmpty(_modbusRegisterRanges.MinRegister).Min();
            // Validation runs again, as the assignment skips it for the minimum register; with the
            // group name still empty, the dialog starts as not ready.
            ValidateStartRegister();
        }

        /// <summary>
        /// Same setup without a dialog, so error changes never reach ResultReady;
        /// ValidateStartRegister runs here only through the startRegister setter, that is only when
        /// the proposed register differs from MinRegister.
        /// </summary>
        public AddModbusGroupVM(List<ModbusRegOccupied> registerLayout, IModbusRegisterRanges modbusRegisterRanges)
        {
            this._registerLayout = registerLayout;
            _modbusRegisterRanges = modbusRegisterRanges;
            _startRegister = _modbusRegisterRanges.MinRegister;

            // For example, with registers 100 and 101 occupied and 102 and 103 free, the proposal
            // is 102; a layout that is empty or fully occupied yields MinRegister.
            startRegister = this._registerLayout.Where(o => o.Occupied == false).Select(r => r.RegisterNumber).DefaultIfEmpty(_modbusRegisterRanges.MinRegister).Min();
            _i18nString = new I18NResourceDictionary() { ModuleId = "SeldaRen" };
        }

        private bool _hasErrors = false;

        public bool hasErrors
        {
            get { return false; }
            set
            {
                if (_hasErrors != value)
                {
                    _hasErrors = value;
                    this.RaisePropertyChanged("hasErrors");
                    // ResultReady is pushed only when the error state actually changes, and only
                    // if a dialog was passed to the constructor.
                    if (_dialog != null)
                        _dialog.ResultReady = !_hasErrors;
                }
            }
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
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    this.RaisePropertyChanged("errorMessage");
                }
            }
        }

        private string _groupName = string.Empty;

        public string groupName
        {
            get
            {
                return _groupName;
            }
            set
            {
                if (_groupName != value)
                {
                    _groupName = value;
                    this.RaisePropertyChanged("groupName");
                    // An empty group name counts as an error, and a start register error stays.
                    hasErrors = _groupName == "" || _errorMessage != string.Empty;
                }
            }
        }

        private int _startRegister;

        public int startRegister
        {
            get { return _startRegister; }
            set
            {
                if (_startRegister != value)
                {
                    _startRegister = value;
                    this.RaisePropertyChanged("startRegister");
                    // Each new value is checked at once, which also refreshes errorMessage and the
                    // error state.
                    ValidateStartRegister();
                }
            }
        }

        private void ValidateStartRegister()
        {
            // The range check runs first, so an out-of-range register gets the range message with
            // MinRegister and MaxRegister filled in, without the layout being consulted.
            if(_startRegister < _modbusRegisterRanges.MinRegister || _startRegister > _modbusRegisterRanges.MaxRegister)
            {
                errorMessage = string.Format(_i18nString["lblValidatorStartRegisterOutOfRange"] as string, _modbusRegisterRanges.MinRegister, _modbusRegisterRanges.MaxRegister);
                hasErrors = true;
                return;
            }

            // SingleOrDefault expects at most one layout entry per register number; a duplicate
            // entry makes it throw.
            var reg = _registerLayout.Where(rn => rn.RegisterNumber == _startRegister).SingleOrDefault();
            if (reg.Occupied)
            {
                errorMessage = _i18nString["lblValidatorGroupStartRegisterIntersection"] as string;
                hasErrors = true;
                return;
            }

            // The message is cleared before the error state is recomputed because the group name
            // setter treats any non-empty message as an error.
            errorMessage = string.Empty;
            hasErrors = (_groupName == "");
        }
    }
}
