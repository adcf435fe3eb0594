/*
 * 32-bit integer element that maps an int or uint status value onto two consecutive holding
 * registers. It follows the same pattern as the 16-bit element. The constructor enforces the value
 * type, its own PropertyChanged handler turns source changes into a Signed notification and Path
 * changes into a CanExecute refresh of DeleteMySource, and drops replace the source only with
 * 32-bit numeric nodes. DeleteMySource resets the source to an empty int value and marks the
 * element Valid.
 */
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SyvaTec.Services.ModbusService
{
    /// <summary>
    /// Represents modbus user config element which takes two words, i.e. two modbus holding registers.
    /// </summary>
    public class INT32ModbusUserCfgElement : NumericModbusUserCfgElement, IDropable, ICanBeUnsigned
    {
        private int _size = 2;

        public INT32ModbusUserCfgElement(NumericStatusValueElement element) : base(element)
        {
            // Throws ArgumentException for any other NumDataType. Create only passes int or uint
            // values here.
            if (element.NumDataType != typeof(int) && element.NumDataType != typeof(uint))
            {
                throw new ArgumentException("Can't construct INT32ModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to int or uint!","element");
            }
            // The handler is attached after the base constructor, and DeleteMySource is created
            // only afterwards, so the handler calls RaiseCanExecuteChanged through a
            // null-conditional.
            this.PropertyChanged += RealModbusUserCfgElement_PropertyChanged;
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
        }

        private bool OnCanDeleteMySource()
        {
            // The command is enabled only while Path is non-empty. After OnDeleteMySource clears
            // Path, the handler disables it.
            return !String.IsNullOrEmpty(this.Path);
        }

        private void OnDeleteMySource()
        {
            // The empty replacement keeps the int type, so Signed stays true after a delete.
            this.SourceElement = new NumericStatusValueElement("", null, 0, typeof(int),3,0);
            this.ValidityState = MuceState.Valid;
            this.IsValid = true;
            this.Path = "";
            this.DisplayPath = "";
        }

        private void RealModbusUserCfgElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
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
        /// True only for int, so uint sources count as unsigned.
        /// </summary>
        public bool Signed { get { return this.SourceElement.NumDataType == typeof(int); } }
        public ICommand DeleteMySource { get; private set; }
        /// <summary>
        /// Two registers is the starting size. The setter stores any value and notifies on every
        /// assignment.
        /// </summary>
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
        public override string ElementType { get { return ModbusUserCfgGroupType.Int32.ToString(); } }

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // A single-node container is unwrapped to that node. Drops are accepted only for int
            // or uint numeric status values.
            StatusNodeTree snt = dropObjPreview as StatusNodeTree;
            StatusNodeContainer snc = dropObjPreview as StatusNodeContainer;
            if (snc != null && snc.Count == 1)
            {
                snt = snc[0];
            }
            NumericStatusValueElement nsve = snt?.Node as NumericStatusValueElement;
            return nsve!=null && (nsve.NumDataType == typeof(int) || nsve.NumDataType == typeof(uint));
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
                // Drop applies the same type test as AcceptsDrop, so only 32-bit values replace
                // the source. Path is set first, then SourceElement, which triggers the Signed
                // notification.
                if ((nsve.NumDataType == typeof(int) || nsve.NumDataType == typeof(uint)))
                {
                    this.Path = snt.Path;
                    this.SourceElement = nsve;
                }
            }
        }
    }
}
