/*
 * Register-map entry for an 8-bit integer status value; it accepts only byte or sbyte sources,
 * both at construction and when a status node is dropped onto it. It listens to its own
 * PropertyChanged: a new SourceElement triggers a Signed notification, and a Path change
 * re-evaluates DeleteMySource, which stays enabled while Path is non-empty. BitPos places the
 * value at position 0 or 8, and Intersects treats two entries as clashing when start register and
 * BitPos both match.
 */
using System;
using System.Linq;
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System.Windows.Input;
using System.ComponentModel;

namespace SeldaRen.Services.ModbusService
{
    public class INT8ModbusUserCfgElement : NumericModbusUserCfgElement, IDropable, IBitPositioning, ICanBeUnsigned
    {
        private byte _bytePos;
        private int _size = 1;

        /// <summary>
        /// Throws ArgumentException for any source whose NumDataType is not byte or sbyte.
        /// </summary>
        public INT8ModbusUserCfgElement(NumericStatusValueElement element) : base(element)
        {
            if (element.NumDataType != typeof(sbyte) && element.NumDataType != typeof(byte))
            {
                throw new ArgumentException("Can't construct INT8ModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to sbyte or byte!", nameof(element));
            }
            PropertyChanged += INT8ModbusUserCfgElement_PropertyChanged;
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
        }
        private bool OnCanDeleteMySource()
        {
            return (!String.IsNullOrEmpty(Path));
        }

        /// <summary>
        /// Swaps in an empty numeric element of type short, so Signed then reads false, marks the
        /// entry valid and clears Path and DisplayPath. Clearing Path raises PropertyChanged
        /// through NumericModbusUserCfgElement, which re-queries OnCanDeleteMySource and disables
        /// the command.
        /// </summary>
        private void OnDeleteMySource()
        {
            this.SourceElement = new NumericStatusValueElement("", null, 0.0, typeof(short), 3, 0); ;
            this.ValidityState = MuceState.Valid;
            this.IsValid = true;
            this.Path = "";
            this.DisplayPath = "";
        }


        /// <summary>
        /// Adds BitPos to the base hash fields, so entries on the same register with different
        /// BitPos values hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            return (new
            {
                StartRegister,
                Size,
                ElementType,
                SubElements,
                BitPos
            }.GetHashCode());
        }

        /// <summary>
        /// Relays dependent notifications: Signed is derived from SourceElement, and the delete
        /// command's availability is derived from Path.
        /// </summary>
        private void INT8ModbusUserCfgElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(SourceElement)))
            {
                RaisePropertyChanged(nameof(Signed));
            }

            if (e.PropertyName.Equals(nameof(Path)))
            {
                (DeleteMySource as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True only for an sbyte source; byte and any other type give false.
        /// </summary>
        public bool Signed
        {
            get { return (this.SourceElement.NumDataType == typeof(sbyte) ? true : false); }
        }

        public ICommand DeleteMySource { get; private set; }

        /// <summary>
        /// The setter stores and raises on every call; the default of 1 is not derived from the
        /// source.
        /// </summary>
        public override int Size {
            get
            {
                return _size;
            }
            set
            {
                _size = value; RaisePropertyChanged("Size");
            }
        }

        public override string ElementType
        {
            get
            {
                return (ModbusUserCfgGroupType.INT8.ToString());
            }
        }

        /// <summary>
        /// Uses the same rounding as the BitPos setter but raises no PropertyChanged: 0 to 7
        /// becomes 0, and 8 or above becomes 8, so 11 gives 8.
        /// </summary>
        public void SetBit(byte bitVal)
        {
            if (bitVal>=0 && bitVal<8)
            {
                _bytePos = 0;
            }
            if (bitVal>=8)
            {
                _bytePos = 8;
            }
        }

        /// <summary>
        /// The setter rounds the same way as SetBit and raises BitPos on every assignment.
        /// </summary>
        public byte BitPos
        {
            get { return (_bytePos); }
            set
            {
                if (value>=0 && value<8)
                {
                    _bytePos = 0;
                }
                if (value>=8)
                {
                    _bytePos = 8;
                }
                RaisePropertyChanged("BitPos");
            }
        }

        /// <summary>
        /// Accepts either a single status tree node or a container holding exactly one node, and in
        /// both cases the node must be numeric with byte or sbyte type; dropType and effects are
        /// not consulted.
        /// </summary>
        bool IDropable.AcceptsDrop(object dropObjPreview, Type dropType, System.Windows.DragDropEffects effects)
        {
            if (dropObjPreview is StatusNodeTree)
            {
                StatusNodeTree snt = dropObjPreview as StatusNodeTree;

                if (snt.Node is NumericStatusValueElement)
                {
                    NumericStatusValueElement nsve = snt.Node as NumericStatusValueElement;
                    if (nsve.NumDataType == typeof(sbyte) || nsve.NumDataType == typeof(byte))
                    {
                        return (true);
                    }
                    else
                    {
                        return (false);
                    }
                }
                return (false);
            }
            else if (dropObjPreview is StatusNodeContainer)
            {
                StatusNodeContainer sncon = dropObjPreview as StatusNodeContainer;
                if (sncon.Count != 1)
                {
                    return (false);
                }

                if (sncon[0].Node is NumericStatusValueElement)
                {
                    NumericStatusValueElement nsve = sncon[0].Node as NumericStatusValueElement;
                    if (nsve.NumDataType == typeof(sbyte) || nsve.NumDataType == typeof(byte))
                    {
                        return (true);
                    }
                    else
                    {
                        return (false);
                    }
                }
                return (false);
            }
            return (false);
        }

        /// <summary>
        /// Repeats the AcceptsDrop checks and silently ignores anything that fails them. Path is
        /// set before SourceElement, so the delete command is refreshed and then Signed is
        /// renotified; DisplayPath is left unchanged.
        /// </summary>
        void IDropable.Drop(object dropObj)
        {
            if (dropObj is StatusNodeTree)
            {
                StatusNodeTree snt = dropObj as StatusNodeTree;
                if (!(snt.Node is NumericStatusValueElement))
                {
                    return;
                }
                NumericStatusValueElement nsve = snt.Node as NumericStatusValueElement;
                if (nsve.NumDataType != typeof(sbyte) && nsve.NumDataType != typeof(byte))
                {
                    return;
                }
                Path = snt.Path;
                SourceElement = nsve;
            }
            else if (dropObj is StatusNodeContainer)
            {
                StatusNodeContainer sncon = dropObj as StatusNodeContainer;
                if (sncon.Count != 1)
                {
                    return;
                }
                StatusNodeTree snt = sncon[0];
                if (!(snt.Node is NumericStatusValueElement))
                {
                    return;
                }
                NumericStatusValueElement nsve = snt.Node as NumericStatusValueElement;
                if (nsve.NumDataType != typeof(sbyte) && nsve.NumDataType != typeof(byte))
                {
                    return;
                }
                Path = snt.Path;
                SourceElement = nsve;
            }
        }

        /// <summary>
        /// Size is not considered; only an equal StartRegister together with an equal BitPos
        /// counts. Example: register 10 at BitPos 0 against register 10 at BitPos 8 gives false.
        /// </summary>
        public bool Intersects(INT8ModbusUserCfgElement other)
        {
            if (this.StartRegister != other.StartRegister) { return (false); }
            if (this.BitPos != other.BitPos) { return (false); }
            return (true);
        }
    }
}
