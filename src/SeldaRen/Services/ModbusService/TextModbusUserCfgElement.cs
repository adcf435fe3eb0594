/*
 * Binds a text status value to a run of Modbus registers in the user configuration, 15 by default.
 * Size drives both the STRING[n] type label, where n is twice the register count, and EndRegister.
 * For that reason the Size setter and a StartRegister change raise the dependent notifications.
 * Drag-and-drop accepts one text node and sets Path and SourceElement, while DeleteMySource resets
 * them to an empty source.
 */
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SeldaRen.Services.ModbusService
{
    public class TextModbusUserCfgElement : ModbusUserCfgElement<TextStatusValueElement>, IDropable
    {
        private int _size;
        private int _configStringSize;
        public TextModbusUserCfgElement(TextStatusValueElement element) : base(element)
        {
            // Default length is 15 registers, which gives STRING[30] and a ConfigStringSize of 30.
            _size = 15;
            _configStringSize = _size * 2;
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
            PropertyChanged += TextModbusUserCfgElement_PropertyChanged;

        }

        /// <summary>
        /// EndRegister is computed from StartRegister and has no setter to raise its own
        /// notification, so this handler relays it.
        /// </summary>
        void TextModbusUserCfgElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "StartRegister")
            {
                RaisePropertyChanged("EndRegister");
            }
        }

        /// <summary>
        /// Deleting is always enabled for text elements.
        /// </summary>
        private bool OnCanDeleteMySource()
        {
            return true;
        }

        private void OnDeleteMySource()
        {
            SourceElement = new TextStatusValueElement("", default(ushort?), string.Empty);
            ValidityState = MuceState.Valid;
            IsValid = true;
            Path = "";
            DisplayPath = "";
        }

        /// <summary>
        /// Computed from the current size: 15 registers give "STRING[30]".
        /// </summary>
        public override string ElementType { get => $"{ModbusUserCfgGroupType.STRING}[{_size * 2}]"; }
        /// <summary>
        /// Last register covered, inclusive: start 100 with Size 15 ends at 114.
        /// </summary>
        public int EndRegister { get =>  StartRegister +Size - 1; }


        /// <summary>
        /// Starts at twice the initial size and changes only through this setter; Size changes do
        /// not update it.
        /// </summary>
        public int ConfigStringSize { get => _configStringSize;
        set { _configStringSize = value; RaisePropertyChanged("ConfigStringSize"); }            
        }

        public ICommand DeleteMySource { get; private set; }

        public override int Size
        {
            get => _size;
            // ElementType and EndRegister depend on Size, so all three notifications are raised.
            set { _size = value; RaisePropertyChanged("Size"); RaisePropertyChanged("ElementType"); RaisePropertyChanged("EndRegister"); }
        }
        #region IDropable

        /// <summary>
        /// Accepts a single tree node, or a container with exactly one node, only when that node is
        /// a TextStatusValueElement.
        /// </summary>
        bool IDropable.AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            if (dropObjPreview is StatusNodeTree)
            {
                if ((dropObjPreview as StatusNodeTree).Node is TextStatusValueElement)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (dropObjPreview is StatusNodeContainer)
            {
                StatusNodeContainer con = dropObjPreview as StatusNodeContainer;
                if (con.Count != 1)
                {
                    return false;
                }
                else
                {
                    if (con[0].Node is TextStatusValueElement)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// Overrides only to raise a Path notification after the base setter stores the value.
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

        /// <summary>
        /// Does not repeat the type check of AcceptsDrop; a container with other than one entry is
        /// ignored.
        /// </summary>
        void IDropable.Drop(object dropObj)
        {
            if (dropObj is StatusNodeTree)
            {
                StatusNodeTree preview = dropObj as StatusNodeTree;
                Path = preview.Path;
                SourceElement = preview.Node as TextStatusValueElement;

            }
            else if (dropObj is StatusNodeContainer)
            {
                StatusNodeContainer con = dropObj as StatusNodeContainer;
                if (con.Count != 1)
                {
                    return;
                }
                else
                {
                    Path = con[0].Path;
                    SourceElement = con[0].Node as TextStatusValueElement;
                }
            }
        }
        #endregion


    }

}
