/*
 * Generic register-map entry that wraps a source status value of type TValue and derives its
 * register count from the kind of value it holds. Path and DisplayPath are plain auto-properties
 * that raise no notifications, and the element type is reported as FREE. Subclasses such as
 * NumericModbusUserCfgElement override these members.
 */
using GenericUIModule.ViewModels;
using Prism.Commands;

namespace SeldaRen.Services.ModbusService
{
    public class ModbusUserCfgElement<TValue> : AbstractModbusUserCfgElement
    {
        private TValue _sourceElement;
        private int _size = 1;

        public ModbusUserCfgElement(TValue element)
        {
            _sourceElement = element;
        }

        /// <summary>
        /// The setter raises SourceElement on every assignment, even for the same value.
        /// </summary>
        public TValue SourceElement
        {
            get { return _sourceElement; }
            set
            {
                _sourceElement = value;
                RaisePropertyChanged("SourceElement");
            }
        }

        public override string ElementType {
            get { return (ModbusUserCfgGroupType.FREE.ToString()); }
        }

        public override string Path { get; internal set; }

        public override string DisplayPath { get; internal set; }

        /// <summary>
        /// Recomputed on each read: a bool value takes 1 register, a numeric value 2, a text value
        /// one register per two characters rounded up (for example "Hello", 5 characters, gives 2 +
        /// 1 = 3), and anything else 0. A value stored through the setter is overwritten by the
        /// next read.
        /// </summary>
        public override int Size
        {
            get
            {
                if ((SourceElement as BoolStatusValueElement) != null)
                {
                    _size = 1;
                }
                else if ((SourceElement as NumericStatusValueElement) != null)
                {
                    _size= 2;
                }
                else if ((SourceElement as TextStatusValueElement) != null)
                {
                    TextStatusValueElement tsve = SourceElement as TextStatusValueElement;
                    if (tsve != null)
                    {
                        // Divide the length of the string with 2, as one modbus register holds two characters, and then add another 1, if the string has odd size. 
                        _size = tsve.Value.Length / 2 + (tsve.Value.Length % 2);
                    }
                    else
                    {
                        return (_size = 0);
                    }
                }
                else
                {
                    _size = 0;
                }
                return _size;
            }
            set
            {
                _size = value; RaisePropertyChanged("Size");
            }
            
        }


    }
}
