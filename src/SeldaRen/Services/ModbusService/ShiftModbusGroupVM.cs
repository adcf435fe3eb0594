using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using SeldaRen.Services.ModbusService.Profile;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Moves a group of Modbus elements: the new start register is taken only when the group's
    /// Length registers from it lie in the register range and none of them is occupied; the dialog
    /// can be confirmed only then.
    /// </summary>
    public class ShiftModbusGroupVM : BindableBase
    {
        private readonly IEnumerable<ModbusRegOccupied> _registerLayout;
        private readonly ShiftModbusGroupDialog _dialog;
        private readonly IModbusRegisterRanges _ranges;
        private int _startRegister;
        private int _length;

        public ShiftModbusGroupVM(IEnumerable<ModbusRegOccupied> registerLayout, ShiftModbusGroupDialog dialog, IModbusRegisterRanges ranges)
        {
            _registerLayout = registerLayout;
            _dialog = dialog;
            _ranges = ranges;
        }

        public int startRegister
        {
            get { return _startRegister; }
            set
            {
                _startRegister = value;
                RaisePropertyChanged(nameof(startRegister));
                UpdateResultReady();
            }
        }

        public int Length
        {
            get { return _length; }
            set
            {
                _length = value;
                RaisePropertyChanged(nameof(Length));
                UpdateResultReady();
            }
        }

        /// <summary>
        /// True when the group fits at the start register.
        /// </summary>
        public bool IsFree
        {
            get
            {
                int end = startRegister + Length - 1;
                return startRegister >= _ranges.MinRegister && end <= _ranges.MaxRegister
                    && !_registerLayout.Any(x => x.Occupied && x.RegisterNumber >= startRegister && x.RegisterNumber <= end);
            }
        }

        private void UpdateResultReady()
        {
            RaisePropertyChanged(nameof(IsFree));
            _dialog.ResultReady = IsFree;
        }
    }
}
