/*
 * 16-bit integer element that maps a short or ushort status value onto one holding register. The
 * constructor rejects any other value type. The element also listens to its own change
 * notifications: a new SourceElement re-raises Signed, and a new Path refreshes whether
 * DeleteMySource can run. Drag and drop accept only 16-bit numeric status nodes, and
 * DeleteMySource resets the source to an empty short value.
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
    public class INT16ModbusUserCfgElement : NumericModbusUserCfgElement, IDropable, ICanBeUnsigned
    {
        private int _size = 1;

        public INT16ModbusUserCfgElement(NumericStatusValueElement element) : base(element)
        {
            // Throws ArgumentException for any other NumDataType. Create only passes short or
            // ushort values here.
            if (!(element.NumDataType == typeof(short)) && !(element.NumDataType == typeof(ushort)))
            {
                throw new ArgumentException("Can't construct INT16ModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to short or ushort!", "element");
            }
            // The handler is attached after the base constructor has run, so changes made during
            // base construction don't reach it. DeleteMySource is assigned afterwards, and the
            // handler's null-conditional call covers a Path change before then.
            this.PropertyChanged += RealModbusUserCfgElement_PropertyChanged;
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
        }

        private bool OnCanDeleteMySource()
        {
            // Deletion is offered only while a source path is set. The handler above refreshes
            // this whenever Path changes.
            return !String.IsNullOrEmpty(this.Path);

        }

        private void OnDeleteMySource()
        {
            this.SourceElement = new NumericStatusValueElement("", null, 0, typeof(short), 3, 0);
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
        /// True only for short, so ushort sources count as unsigned.
        /// </summary>
        public bool Signed { get { return this.SourceElement.NumDataType == typeof(short); } }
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
        public override string ElementType { get { return ModbusUserCfgGroupType.Int16.ToString(); } }

        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // A container with exactly one node stands for that node. Any other object, or a node
            // of another width, is refused.
            StatusNodeTree snt = dropObjPreview as StatusNodeTree;
            StatusNodeContainer snc = dropObjPreview as StatusNodeContainer;
            if (snc != null && snc.Count == 1)
            {
                snt = snc[0];
            }
            NumericStatusValueElement nsve = snt?.Node as NumericStatusValueElement;

            return nsve != null && (nsve.NumDataType == typeof(short) || nsve.NumDataType == typeof(ushort));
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
                // The type test is repeated here, so a drop that skipped AcceptsDrop still can't
                // attach a value of another width.
                if ((nsve.NumDataType == typeof(short) || nsve.NumDataType == typeof(ushort)))
                {
                    this.Path = snt.Path;
                    this.SourceElement = nsve;
                }
            }
        }
    }
}
