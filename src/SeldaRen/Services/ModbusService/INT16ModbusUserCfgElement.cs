/*
 * Wraps a 16-bit numeric status value, signed or unsigned, as one register in the user Modbus
 * layout. The constructor checks the source type and subscribes a handler that keeps Signed and
 * the delete command's enabled state in step with SourceElement and Path changes. Drag and drop
 * runs in two steps: AcceptsDrop for the preview and Drop for the commit, and both apply the same
 * short or ushort rule to a single node or to a container with one entry. The delete command swaps
 * in an empty short source and blanks both paths, and the blank path then disables that same
 * command.
 */
using System;
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System.Windows.Input;
using System.ComponentModel;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Element for short or ushort sources, sized at one register, with a command that detaches the
    /// source.
    /// </summary>
    public class INT16ModbusUserCfgElement : NumericModbusUserCfgElement, IDropable, ICanBeUnsigned
    {
        public INT16ModbusUserCfgElement(NumericStatusValueElement element) : base(element) {
            // This check runs after the base constructors have stored the element, so a wrong type
            // is rejected only then. Example: an int source throws here.
            if (element.NumDataType != typeof(short) && element.NumDataType != typeof(ushort))
            {
                throw new ArgumentException("Can't construct INT16ModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to short or ushort!", nameof(element));
            }
            // The handler's name says Real, but it serves this class and refreshes Signed and the
            // delete command.
            PropertyChanged += RealModbusUserCfgElement_PropertyChanged;
            // The handler is already attached at this point, and it casts this command and calls
            // it, so a Path notification raised before this line would hit a null command.
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
        }

        private bool OnCanDeleteMySource()
        {
            // The command is enabled only while a source path is set. A null or empty Path, as
            // left by OnDeleteMySource, disables it.
            return (!String.IsNullOrEmpty(Path));
        }

        private void OnDeleteMySource()
        {
            // Detaching keeps a short-typed empty source, so Signed then reads true.
            this.SourceElement = new NumericStatusValueElement("", null, 0.0, typeof(short), 3, 0);
            this.ValidityState = MuceState.Valid;
            this.IsValid = true;
            // Clearing Path raises the Path notification through the base override, so the handler
            // re-queries OnCanDeleteMySource and the command disables itself.
            this.Path = "";
            this.DisplayPath = "";
        }


        private void RealModbusUserCfgElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler sees notifications raised by this class and by its bases, since it
            // listens on the element's own PropertyChanged event.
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
        /// True only for short; ushort reads as unsigned.
        /// </summary>
        public bool Signed
        {
            // NumDataType decides the result, not the runtime type of Value. A null SourceElement
            // throws here.
            get { return (this.SourceElement.NumDataType == typeof(short) ? true : false); }
        }

        public ICommand DeleteMySource { get; private set; }

        /// <summary>
        /// One 16-bit register, ignoring the computed numeric size unless set explicitly.
        /// </summary>
        private int _size = 1;

        public override int Size
        {
            get
            {
                return _size;
            }
            // Unlike DummyModbusUserCfgElement, this setter raises Size even when the value does
            // not change.
            set { _size = value; RaisePropertyChanged("Size"); }
        }

        public override string ElementType {
            get {
                return (ModbusUserCfgGroupType.INT16.ToString());
            }
        }


        /// <summary>
        /// Accepts a single status node, directly or as the only entry of a container, whose
        /// numeric type is short or ushort.
        /// </summary>
        bool IDropable.AcceptsDrop(object dropObjPreview, Type dropType, System.Windows.DragDropEffects effects)
        {
            // A null preview fails both type tests and falls through to false.
            if (dropObjPreview is StatusNodeTree)
            {
                StatusNodeTree snt = dropObjPreview as StatusNodeTree;

                if (snt.Node is NumericStatusValueElement)
                {
                    NumericStatusValueElement nsve = snt.Node as NumericStatusValueElement;
                    if (nsve.NumDataType == typeof(short) || nsve.NumDataType == typeof(ushort))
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
                // Example: a container holding two short nodes is refused, even though each node
                // would be accepted on its own.
                if (sncon.Count != 1)
                {
                    return (false);
                }

                if (sncon[0].Node is NumericStatusValueElement)
                {
                    NumericStatusValueElement nsve = sncon[0].Node as NumericStatusValueElement;
                    if (nsve.NumDataType == typeof(short) || nsve.NumDataType == typeof(ushort))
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
        /// Same checks as AcceptsDrop; anything else is ignored. Path is set before SourceElement,
        /// and DisplayPath is left unchanged.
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
                if (nsve.NumDataType != typeof(short) && nsve.NumDataType != typeof(ushort))
                {
                    return;
                }
                // Path comes first, so its notification updates the delete command before the
                // SourceElement notification refreshes Signed.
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
                // This takes the only entry, which the Count check above guarantees.
                StatusNodeTree snt = sncon[0];
                if (!(snt.Node is NumericStatusValueElement))
                {
                    return;
                }
                NumericStatusValueElement nsve = snt.Node as NumericStatusValueElement;
                if (nsve.NumDataType != typeof(short) && nsve.NumDataType != typeof(ushort))
                {
                    return;
                }
                Path = snt.Path;
                SourceElement = nsve;
            }
        }
    }
}
