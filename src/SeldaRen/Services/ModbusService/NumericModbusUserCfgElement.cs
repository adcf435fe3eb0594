using System.Runtime.InteropServices;
using GenericUIModule.ViewModels;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Numeric element whose size comes from the unmanaged size of the current value's runtime
    /// type, in 16-bit registers.
    /// </summary>
    public class NumericModbusUserCfgElement : ModbusUserCfgElement<NumericStatusValueElement>
    {
        private int _size;

        public NumericModbusUserCfgElement(NumericStatusValueElement element) : base(element) { }

        /// <summary>
        /// Overridden so Path changes raise PropertyChanged (the delete command of the real and
        /// integer elements follows them); the base auto-property does not.
        /// </summary>
        public override string Path
        {
            get
            {
                return base.Path;
            }
            internal set
            {
                base.Path = value;
                RaisePropertyChanged("Path");
            }
        }

        public override int Size
        {
            get {
                // Example: int is 4 bytes, giving 2 registers; a byte gives 1 / 2 = 0. A null
                // Value throws. The setter's value is overwritten on the next read.
                _size = System.Runtime.InteropServices.Marshal.SizeOf(SourceElement.Value.GetType());
                _size /= 2;

                return _size;
            }
            set
            {
                _size = value; RaisePropertyChanged("Size");
            }
        }
    }
}
