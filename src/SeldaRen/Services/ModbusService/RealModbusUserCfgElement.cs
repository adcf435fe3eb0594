/*
 * Register-map entry for a floating-point status value; it accepts only float or double sources,
 * both at construction and on drop. It is two registers wide by default and exposes EndRegister as
 * the last register it occupies. It listens to its own PropertyChanged, renotifying EndRegister
 * after StartRegister changes and re-evaluating DeleteMySource after Path changes. DeleteMySource,
 * enabled while Path is non-empty, detaches the source and clears both paths.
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
    public class RealModbusUserCfgElement : NumericModbusUserCfgElement, IDropable
    {
        /// <summary>
        /// Kept separate from the base field: Size here returns this value and never reads the
        /// source value's type, so a double source still reports 2 unless Size is set.
        /// </summary>
        private int _size = 2;

        /// <summary>
        /// Throws ArgumentException for any source whose NumDataType is not float or double.
        /// </summary>
        public RealModbusUserCfgElement(NumericStatusValueElement element) : base(element)
        {
            if (element.NumDataType != typeof(float) && element.NumDataType != typeof(double))
            {
                throw new ArgumentException("Can't construct RealModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to float or double!", nameof(element));
            }
            PropertyChanged += RealModbusUserCfgElement_PropertyChanged;
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
        }

        private bool OnCanDeleteMySource()
        {
            return (!String.IsNullOrEmpty(Path));
        }

        /// <summary>
        /// Swaps in an empty float element, marks the entry valid and clears both paths. Clearing
        /// Path raises PropertyChanged through NumericModbusUserCfgElement, which re-queries
        /// OnCanDeleteMySource and disables the command.
        /// </summary>
        private void OnDeleteMySource()
        {
            this.SourceElement = new NumericStatusValueElement("", null, 0.0, typeof(float), 3, 0);
            this.ValidityState = MuceState.Valid;
            this.IsValid = true;
            this.Path = "";
            this.DisplayPath = "";
        }

        /// <summary>
        /// EndRegister has no field of its own, so its change is announced here; a change made with
        /// SetStartRegister or a change of Size raises nothing for it.
        /// </summary>
        private void RealModbusUserCfgElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals(nameof(StartRegister)))
            {
                RaisePropertyChanged(nameof(EndRegister));
            }

            if(e.PropertyName.Equals(nameof(Path)))
            {
                (DeleteMySource as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        public ICommand DeleteMySource { get; private set; }

        public override int Size
        {
            get
            {
                return _size;
            }
            set { _size = value; RaisePropertyChanged("Size"); }
        }

        /// <summary>
        /// Inclusive last register: start 100 with Size 2 gives 101, and Size 0 gives 99.
        /// </summary>
        public int EndRegister
        {
            get { return this.StartRegister + this.Size - 1; }
        }

        public override string ElementType
        {
            get
            {
                return (ModbusUserCfgGroupType.FLOAT32.ToString());
            }
        }

        /// <summary>
        /// Accepts either a single status tree node or a container holding exactly one node, and in
        /// both cases the node must be numeric with float or double type; dropType and effects are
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
                    if (nsve.NumDataType == typeof(float) || nsve.NumDataType == typeof(double))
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
                    if (nsve.NumDataType == typeof(float) || nsve.NumDataType == typeof(double))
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
        /// Repeats the AcceptsDrop checks and silently ignores failures. Path is set before
        /// SourceElement, and DisplayPath is left unchanged.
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
                if (nsve.NumDataType != typeof(float) && nsve.NumDataType != typeof(double))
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
                if (nsve.NumDataType != typeof(float) && nsve.NumDataType != typeof(double))
                {
                    return;
                }
                Path = snt.Path;
                SourceElement = nsve;
            }
        }
    }
}
