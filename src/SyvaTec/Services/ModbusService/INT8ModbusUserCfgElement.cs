/*
 * 8-bit integer element that maps a byte or sbyte status value onto one half of a holding
 * register. BitPos holds only 0 for the low byte or 8 for the high byte, and both its setter and
 * SetBit fold any bit number into one of these two. Like the other integer elements, it checks the
 * value type on construction, re-raises Signed when the source changes, refreshes DeleteMySource
 * when Path changes, and accepts drops of matching numeric status nodes. Intersects and the coil
 * element's BitPosIntersects use the byte half to detect overlap inside one register.
 */
using CommonUIInterface.Collection;
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SyvaTec.Services.ModbusService
{
    public class INT8ModbusUserCfgElement : NumericModbusUserCfgElement, IDropable, IBitPositioning, ICanBeUnsigned
    {
        private byte _bytePos;
        private int _size = 1;

        public INT8ModbusUserCfgElement(NumericStatusValueElement element) : base(element)
        {
            // Throws ArgumentException unless the value type is byte or sbyte, the types Create
            // routes here.
            if (!(element.NumDataType == typeof(sbyte)) && !(element.NumDataType == typeof(byte)))
            {
                throw new ArgumentException("Can't construct INT8ModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to sbyte or byte!", "element");
            }
            // Attached after the base constructor and before DeleteMySource exists, hence the
            // null-conditional refresh in the handler.
            this.PropertyChanged += INT8ModbusUserCfgElement_PropertyChanged;
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
        }

        private bool OnCanDeleteMySource()
        {
            return !String.IsNullOrEmpty(this.Path);
        }

        private void OnDeleteMySource()
        {
            // The empty replacement is sbyte, so Signed reads true after a delete.
            this.SourceElement = new NumericStatusValueElement("", null, 0, typeof(sbyte), 3, 0);
            this.ValidityState = MuceState.Valid;
            this.IsValid = true;
            this.Path = "";
            this.DisplayPath = "";
        }

        public override int GetHashCode()
        {
            // Adds the byte half to the base hash tuple.
            var tuple = new Tuple<int, int, string, ComparableObservableCollection<AbstractModbusUserCfgElement>, byte>(this.StartRegister, this.Size, this.ElementType, this.SubElements, this.BitPos);
            return tuple.GetHashCode();
        }

        private void INT8ModbusUserCfgElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SourceElement"))
            {
                this.RaisePropertyChanged("Signed");
            }
            if (e.PropertyName.Equals("Path"))
            {
               (this.DeleteMySource as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True only for sbyte, so byte sources count as unsigned.
        /// </summary>
        public bool Signed { get { return this.SourceElement.NumDataType == typeof(sbyte); } }


        public ICommand DeleteMySource { get; private set; }
        public override int Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                RaisePropertyChanged("Size");
            }
        }
        public override string ElementType { get { return ModbusUserCfgGroupType.Int8.ToString(); } }

        /// <summary>
        /// Bits 0 to 7 select the low byte and 8 or more the high byte. For example, 5 gives 0 and
        /// 12 gives 8. No notification is raised.
        /// </summary>
        public void SetBit(byte bitPos)
        {
            if (bitPos >= 0 && bitPos < 8)
            {
                this._bytePos = 0;
            }
            if (bitPos >= 8)
            {
                this._bytePos = 8;
            }
        }

        public byte BitPos
        {
            get
            {
                return this._bytePos;
            }
            set
            {
                // Uses the same folding as SetBit, but notifies BitPos on every assignment, even
                // when the half stays the same.
                if (value >= 0 && value < 8)
                {
                    this._bytePos = 0;
                }
                if (value >= 8)
                {
                    this._bytePos = 8;
                }
                this.RaisePropertyChanged("BitPos");
            }
        }

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // A single-node container is unwrapped to that node. Only byte or sbyte numeric status
            // values are accepted.
            StatusNodeTree snt = dropObjPreview as StatusNodeTree;
            StatusNodeContainer snc = dropObjPreview as StatusNodeContainer;
            if (snc != null && snc.Count == 1)
            {
                snt = snc[0];
            }
            NumericStatusValueElement nsve = snt?.Node as NumericStatusValueElement;
            return nsve != null && (nsve.NumDataType == typeof(byte) || nsve.NumDataType == typeof(sbyte));
        }

        public void Drop(object dropObj)
        {
            StatusNodeTree snt = dropObj as StatusNodeTree;
            StatusNodeContainer snc = dropObj as StatusNodeContainer;
            if (snc != null && snc.Count == 1)
            {
                snt = snc[0];
            }
            NumericStatusValueElement nsve = snt?.Node as NumericStatusValueElement;
            if (nsve != null)
            {
                // Repeats the AcceptsDrop type test. Setting SourceElement then triggers the
                // Signed notification through the handler.
                if ((nsve.NumDataType == typeof(byte) || nsve.NumDataType == typeof(sbyte)))
                {
                    this.Path = snt.Path;
                    this.SourceElement = nsve;
                }
            }
        }

        /// <summary>
        /// Compares only the start register and byte position of this and other.
        /// </summary>
        public bool Intersects(INT8ModbusUserCfgElement other)
        {
            // Two byte elements overlap only in the same register and the same half. Example: both
            // at register 4, with one at 0 and one at 8, they share no bits and the result is
            // false.
            if (this.StartRegister != other.StartRegister)
            {
                return false;
            }
            if (this.BitPos != other.BitPos)
            {
                return false;
            }
            return true;
        }
    }
}
