/*
 * Coil element that maps one status boolean onto a single bit, 0 to 15, of one holding register.
 * It adds the bit position to equality, hashing and display text, so two coils in the same
 * register differ by bit. It also offers overlap checks against other coils and against byte
 * elements that occupy half a register. AcceptsDrop and Drop let a boolean status node be dragged
 * onto the coil to replace its source, and DeleteMySource resets the source to an empty boolean
 * element.
 */
using CommonUIInterface.Collection;
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Input;

namespace SyvaTec.Services.ModbusService
{
    /// <summary>
    /// Represents modbus user config element which takes one bit (bit 0..15) of a modbus holding register.
    /// </summary>
    public class BoolModbusUserCfgElement : ModbusUserCfgElement<BoolStatusValueElement>, IDropable, IBitPositioning
    {
        private byte _BitPos;
        private int _size = 1;

        public BoolModbusUserCfgElement(BoolStatusValueElement element) : base(element)
        {
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
            _BitPos = 0;
        }

        private bool OnCanDeleteMySource()
        {
            return true;
        }

        private void OnDeleteMySource()
        {
            // The source is replaced with an empty boolean element rather than null. The element
            // is marked Valid, and both paths are cleared.
            this.SourceElement = new BoolStatusValueElement("", null, false);
            this.ValidityState = MuceState.Valid;
            this.IsValid = true;
            this.Path = "";
            this.DisplayPath = "";
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is AbstractModbusUserCfgElement))
            {
                return false;
            }

            AbstractModbusUserCfgElement muce = obj as AbstractModbusUserCfgElement;

            /* MUCE's identity is defined only by its start register, size, path and type and associated sub elements.
               It's indifferent to its validity, if it was validated itself or within the associated dictionary.*/

            if (this.StartRegister != muce.StartRegister)
            {
                return false;
            }

            if (this.Size != muce.Size)
            {
                return false;
            }

            if (this.SubElements.Count != muce.SubElements.Count)
            {
                return false;
            }

            if (this.Path != muce.Path)
            {
                return false;
            }

            // Bit position is compared only when the other element is also a coil. Against any
            // other type, the later ElementType check decides.
            BoolModbusUserCfgElement bmuce = muce as BoolModbusUserCfgElement;
            if (bmuce != null)
            {
                if (bmuce.BitPos != this.BitPos)
                {
                    return false;
                }
            }

            for (int i = 0; i < this.SubElements.Count; i++)
            {
                if (!this.SubElements[i].Equals(muce.SubElements[i]))
                {
                    return false;
                }
            }

            if (this.ElementType != muce.ElementType)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Adds BitPos to the base hash tuple, so coils differing only by bit usually hash
            // apart.
            var tuple = new Tuple<int, int, string, ComparableObservableCollection<AbstractModbusUserCfgElement>, byte>(this.StartRegister, this.Size, this.ElementType, this.SubElements, this.BitPos);
            return tuple.GetHashCode();
        }


        /// <summary>
        /// Clamps the bit to at most 15 (for example, 20 becomes 15) and raises no notification.
        /// The BitPos setter, by contrast, stores any value unclamped and always notifies.
        /// </summary>
        public void SetBit(byte bitPos)
        {
            if(bitPos < 0)
            {
                this._BitPos = 0;
                return;
            }
            if(bitPos > 15)
            {
                this._BitPos = 15;
                return;
            }
            this._BitPos = bitPos;
        }

        public byte BitPos
        {
            get
            {
                return this._BitPos;
            }
            set
            {
                this._BitPos = value;
                this.RaisePropertyChanged("BitPos");
            }
        }

        public ICommand DeleteMySource { get; private set; }

        public override int Size
        {
            get
            {
                return _size;
            }
            set
            {
                // Notifies on every assignment, even when the size is unchanged.
                _size = value;
                RaisePropertyChanged("Size");
            }
        }

        public override string Path
        {
            get
            {
                return base.Path;
            }
            set
            {
                base.Path = value;
                RaisePropertyChanged("Path");
            }
        }

        public override string ElementType { get { return ModbusUserCfgGroupType.Coil.ToString(); } }

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // A container counts only when it holds exactly one node, which then takes the place
            // of the direct tree cast. The resolved node must be a boolean status value.
            StatusNodeTree snt = dropObjPreview as StatusNodeTree;
            StatusNodeContainer snc = dropObjPreview as StatusNodeContainer;
            if (snc != null && snc.Count == 1)
            {
                snt = snc[0];
            }
            return snt?.Node is BoolStatusValueElement;
        }

        public void Drop(object dropObj)
        {
            StatusNodeTree snt = dropObj as StatusNodeTree;
            StatusNodeContainer snc = dropObj as StatusNodeContainer;
            if (snc != null && snc.Count == 1)
            {
                snt = snc[0];
            }
            // Resolves the drop the same way as AcceptsDrop and ignores non-boolean nodes. Path is
            // set before SourceElement, and DisplayPath is left unchanged.
            BoolStatusValueElement tsve = snt?.Node as BoolStatusValueElement;
            if (tsve != null)
            {
                this.Path = snt.Path;
                this.SourceElement = tsve;
            }
        }

        public override string ToString()
        {
            if (DisplayPath.Contains("Data."))
            {
                int dataIndex = DisplayPath.IndexOf("Data.");
                // Example: DisplayPath "Pump.Data.run" at register 4 with bit 3 gives dataIndex 5,
                // name "run" and prefix "Pump", so the result is "Pump, \n4.3-run | Coil".
                return String.Format("{3}, \n{2}.{4}-{0} | {1}", DisplayPath.Substring(dataIndex + 5), ElementType, StartRegister, DisplayPath.Substring(0, dataIndex - 1), this.BitPos);
            }
            else
            {
                return String.Format("{0} | {1}", Path, ElementType);
            }
        }

        /// <summary>
        /// Compares only the start register and bit position of this and other.
        /// </summary>
        public bool BitPosEquals(BoolModbusUserCfgElement other)
        {
            if(this.StartRegister != other.StartRegister)
            {
                return false;
            }
            return this.BitPos == other.BitPos;
        }
        /// <summary>
        /// Returns whether or not this bool element's bit positions intersects the given other byte element.
        /// bool value already intersects if it is located in the lower Byte of the other.
        /// </summary>
        /// <param name="other">Byte element to check against.</param>
        public bool BitPosIntersects(INT8ModbusUserCfgElement other)
        {
            // A byte element's BitPos is 0 for the low byte (bits 0 to 7) or 8 for the high byte
            // (bits 8 to 15). Example: both at register 4, with the byte at 8, a coil at bit 3
            // gives false and a coil at bit 9 gives true.
            if (this.StartRegister != other.StartRegister)
            {
                return false;
            }
            if (other.BitPos == 0 && this.BitPos > 7)
            {
                return false;
            }
            if (other.BitPos == 8 && this.BitPos < 8)
            {
                return false;
            }
            return true;
        }
    }
}
