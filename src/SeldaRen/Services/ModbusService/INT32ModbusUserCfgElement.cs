/*
 * Binds a 32-bit integer status value, signed or unsigned, to a two-register slot in the Modbus
 * user configuration. The constructor and both drop paths accept only sources whose NumDataType is
 * int or uint, and Signed is derived from that type. The element listens to its own property
 * changes, so a new SourceElement refreshes Signed and a Path change re-evaluates whether
 * DeleteMySource can run. Deleting swaps in an empty int source and clears the paths.
 */
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SeldaRen.Services.ModbusService
{
    public class INT32ModbusUserCfgElement : NumericModbusUserCfgElement, IDropable, ICanBeUnsigned
    {
        /// <summary>
        /// Two 16-bit Modbus registers hold the 32 bits.
        /// </summary>
        private int _size = 2;

        public INT32ModbusUserCfgElement(NumericStatusValueElement element) : base(element)
        {
            // Rejects any other numeric type at construction; a source typed short, for example,
            // throws ArgumentException.
            if (element.NumDataType != typeof(int) && element.NumDataType != typeof(uint))
            {
                throw new ArgumentException($"Can't construct INT32ModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to int or uint!",
                    nameof(element));
            }
            // Subscribing to its own PropertyChanged keeps Signed and the delete command's enabled
            // state in step with SourceElement and Path.
            PropertyChanged += RealModbusUserCfgElement_PropertyChanged;
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
        }
        /// <summary>
        /// Deleting is offered only while a path is bound.
        /// </summary>
        private bool OnCanDeleteMySource()
        {
            return !string.IsNullOrEmpty(Path);
        }

        private void OnDeleteMySource()
        {
            // The placeholder is typed int, so Signed reads true after deleting.
            SourceElement = new NumericStatusValueElement("", default(ushort?), 0, typeof(int), 3, 0);
            ValidityState = MuceState.Valid;
            IsValid = true;
            Path = "";
            DisplayPath = "";
        }

        private void RealModbusUserCfgElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SourceElement"))
            {
                RaisePropertyChanged("Signed");
            }
            // Path drives OnCanDeleteMySource, so the command's CanExecute must be re-queried
            // whenever it changes.
            if (e.PropertyName.Equals("Path"))
            {
                (DeleteMySource as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True for int sources and false for uint, the only other type this element accepts.
        /// </summary>
        public bool Signed
        {
            get { return SourceElement.NumDataType == typeof(int) ? true : false; }
        }
        public ICommand DeleteMySource { get; private set; }

        public override int Size
        {
            get => _size;
            set { _size = value; RaisePropertyChanged("Size"); }
        }

        /// <summary>
        /// Reports INT32 as its group type, for the 32-bit integer it holds.
        /// </summary>
        public override string ElementType { get => ModbusUserCfgGroupType.INT32.ToString(); }

        #region IDropable

        /// <summary>
        /// Accepts a single tree node, or a container with exactly one node, only when the node is
        /// numeric with NumDataType int or uint.
        /// </summary>
        bool IDropable.AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            if (dropObjPreview is StatusNodeTree)
            {
                StatusNodeTree preview = dropObjPreview as StatusNodeTree;
                if (preview.Node is NumericStatusValueElement)
                {
                    NumericStatusValueElement numEe = preview.Node as NumericStatusValueElement;
                    if (numEe.NumDataType == typeof(int) || numEe.NumDataType == typeof(uint))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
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
                    if (con[0].Node is NumericStatusValueElement)
                    {
                        NumericStatusValueElement numEe = con[0].Node as NumericStatusValueElement;
                        if (numEe.NumDataType == typeof(int) || numEe.NumDataType == typeof(uint))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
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
        /// Repeats the type checks of AcceptsDrop, so an unsuitable drop returns without touching
        /// Path or SourceElement.
        /// </summary>
        void IDropable.Drop(object dropObj)
        {
            if (dropObj is StatusNodeTree)
            {
                StatusNodeTree preview = dropObj as StatusNodeTree;
                if (!(preview.Node is NumericStatusValueElement))
                {
                    return;
                }
                NumericStatusValueElement numEe = preview.Node as NumericStatusValueElement;
                if (numEe.NumDataType != typeof(int) && numEe.NumDataType != typeof(uint))
                {
                    return;
                }
                Path = preview.Path;
                SourceElement = numEe;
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
                    if (!(con[0].Node is NumericStatusValueElement))
                    {
                        return;
                    }
                    NumericStatusValueElement numEe = con[0].Node as NumericStatusValueElement;
                    if (numEe.NumDataType != typeof(int) && numEe.NumDataType != typeof(uint))
                    {
                        return;
                    }
                    Path = con[0].Path;
                    SourceElement = numEe;
                }
            }
        }
        #endregion


    }
}
