/*
 * Wraps status-tree value elements as entries of a Modbus user configuration that a UI can bind
 * to, sizing each entry in 16-bit registers. The generic base keeps the source element and raises
 * change notifications. The numeric subclass derives its size from the value's runtime type, while
 * the real and text subclasses use fixed sizes. Real and text entries accept a dragged status
 * node, set Path and then SourceElement, and offer DeleteMySource to reset themselves to an empty
 * placeholder. Their PropertyChanged handlers re-announce EndRegister whenever StartRegister
 * changes.
 */
using BsonParser;
using CommonUIInterface;
using CommonUIInterface.Commands;
using CommonUIInterface.DragAndDrop;
using DevExpress.Mvvm.Native;
using GenericUIModule.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using WendyBaseInterface;

namespace SyvaTec.Services.ModbusService {
    /// <summary>
    /// Base for entries backed by one source element of type TValue; setting SourceElement raises
    /// its change notification.
    /// </summary>
    public abstract class ModbusUserCfgElement<TValue> : AbstractModbusUserCfgElement {
        private TValue _sourceElement;
        private int _size = 1;

        public ModbusUserCfgElement( TValue element ) {
            _sourceElement = element;
        }

        public TValue SourceElement {
            get => _sourceElement;
            set {
                _sourceElement = value;
                RaisePropertyChanged( nameof( SourceElement ) );
            }
        }

        public override string ElementType => ModbusUserCfgGroupType.Single.ToString();

        public override string Path { get; set; }

        public override string DisplayPath { get; set; }

        /// <summary>
        /// The getter recomputes the size from the current source on every read, so a value stored
        /// by the setter is replaced on the next get. Bool takes 1 register and numeric 2. Text
        /// takes one register per two characters, rounded up, so 5 characters give 2 + 1 = 3. Any
        /// other type takes 0.
        /// </summary>
        public override int Size {
            get {
                if( SourceElement is BoolStatusValueElement ) 
                    _size = 1;
                else if( SourceElement is NumericStatusValueElement)
                    _size = 2;
                else if( SourceElement is TextStatusValueElement testSourceElement)
                    _size = testSourceElement.Value.Length / 2 + testSourceElement.Value.Length % 2;
                else
                    _size = 0;
                return _size;
            }
            set {
                _size = value;
                RaisePropertyChanged( nameof( Size ) );
            }
        }
    }

    /// <summary>
    /// Overrides Path only to raise its change notification, which subclasses listen for.
    /// </summary>
    public class NumericModbusUserCfgElement : ModbusUserCfgElement<NumericStatusValueElement> {
        private int _size;

        public NumericModbusUserCfgElement( NumericStatusValueElement element ) : base( element ) {}
        public override string Path {
            get => base.Path;
            set {
                base.Path = value;
                RaisePropertyChanged( nameof( Path ) );
            }
        }

        public override int Size {
            get {
                // Size is the marshalled byte size of the value's runtime type divided by two
                // bytes per register; a double value, for example, gives 8 / 2 = 4.
                _size = Marshal.SizeOf( SourceElement.Value.GetType() );
                _size /= 2;
                return _size;
            }
            set {
                _size = value;
                RaisePropertyChanged( nameof( Size ) );
            }
        }
    }

    /// <summary>
    /// Entry for a float or double status value with a fixed size of two registers.
    /// </summary>
    public class RealModbusUserCfgElement : NumericModbusUserCfgElement, IDropable {
        private int _size = 2;

        public RealModbusUserCfgElement( NumericStatusValueElement element ) : base( element ) {
            // Rejects any numeric source whose NumDataType is neither float nor double, so an
            // instance never wraps another type.
            if( element.NumDataType != typeof( float ) && element.NumDataType != typeof( double ) )
                throw new ArgumentException( "Can't construct RealModbusUserCfgElement from NumericStatusValueElement with NumDataType unequal to float or double!", nameof( element ) );
            // The handler is attached before DeleteMySource is created; it uses a null-conditional
            // call, so it tolerates the command not existing yet.
            PropertyChanged += RealModbusUserCfgElement_PropertyChanged;
            DeleteMySource = new DelegateCommand( OnDeleteMySource, OnCanDeleteMySource );
        }

        /// <summary>
        /// Deleting is only offered while a source path is set.
        /// </summary>
        private bool OnCanDeleteMySource() => !string.IsNullOrEmpty( Path );

        private void OnDeleteMySource() {
            // Replaces the source with an empty float placeholder and marks the entry valid.
            // Clearing Path then refreshes the command's CanExecute through the PropertyChanged
            // handler.
            SourceElement = new NumericStatusValueElement( "", null, 0d, typeof( float ), 3u, 0u );
            ValidityState = MuceState.Valid;
            IsValid = true;
            Path = "";
            DisplayPath = "";
        }

        /// <summary>
        /// Relays StartRegister changes to the derived EndRegister and re-evaluates DeleteMySource
        /// whenever Path changes.
        /// </summary>
        private void RealModbusUserCfgElement_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e ) {
            if( e.PropertyName.Equals( nameof( StartRegister ) ) )
                RaisePropertyChanged( nameof( EndRegister ) );
            if( e.PropertyName.Equals( nameof( Path ) ) )
                ( DeleteMySource as DelegateCommand )?.RaiseCanExecuteChanged();
        }

        public ICommand DeleteMySource { get; private set; }

        /// <summary>
        /// Fixed at two registers regardless of the source; only the setter changes it.
        /// </summary>
        public override int Size {
            get {
                return _size;
            }
            set {
                _size = value;
                RaisePropertyChanged( nameof( Size ) );
            }
        }
        /// <summary>
        /// Inclusive last register: starting at 10 with size 2 ends at 11.
        /// </summary>
        public int EndRegister => StartRegister + Size - 1;

        public override string ElementType => ModbusUserCfgGroupType.Real.ToString();


        /// <summary>
        /// Accepts a single status node tree, or a container holding exactly one, whose node is a
        /// float or double numeric value.
        /// </summary>
        public bool AcceptsDrop( object dropObjPreview, Type dropType, DragDropEffects effects ) {
            StatusNodeTree stn = dropObjPreview as StatusNodeTree;
            var ssn = dropObjPreview as StatusNodeContainer;
            if( ssn != null && ssn.Count == 1 )
                stn = ssn[ 0 ];
            var sn = stn?.Node as NumericStatusValueElement;
            return sn != null && ( sn.NumDataType == typeof( float ) || sn.NumDataType == typeof( double ) );
        }

        /// <summary>
        /// Re-checks the same conditions as AcceptsDrop before taking over the dropped node's path
        /// and element.
        /// </summary>
        public void Drop( object dropObj ) {
            StatusNodeTree stn = dropObj as StatusNodeTree;
            var ssn = dropObj as StatusNodeContainer;
            if( ssn != null && ssn.Count == 1 )
                stn = ssn[ 0 ];
            var sn = stn?.Node as NumericStatusValueElement;
            if( sn != null ) {
                if( sn.NumDataType == typeof( float ) || sn.NumDataType == typeof( double ) ) {
                    Path = stn.Path;
                    SourceElement = sn;
                }
            }
        }
    }

    /// <summary>
    /// Entry for a text status value occupying a fixed block of registers, two characters per
    /// register.
    /// </summary>
    public class TextModbusUserCfgElement : ModbusUserCfgElement<TextStatusValueElement>, IDropable {
        private int _size;
        private int _configStringSize;

        public TextModbusUserCfgElement( TextStatusValueElement element ) : base( element ) {
            // Starts with 15 registers, which hold 30 characters.
            _size = 15;
            _configStringSize = _size * 2;
            DeleteMySource = new DelegateCommand( OnDeleteMySource, OnCanDeleteMySource );
            PropertyChanged += TextModbusUserCfgElement_PropertyChanged;
        }

        /// <summary>
        /// Only EndRegister is relayed here; the delete command needs no refresh because it can
        /// always run.
        /// </summary>
        private void TextModbusUserCfgElement_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e ) {
            if( e.PropertyName == nameof( StartRegister ) )
                RaisePropertyChanged( nameof( EndRegister ) );
        }
        /// <summary>
        /// Deleting is always allowed, even when no source is set.
        /// </summary>
        private bool OnCanDeleteMySource() => true;

        private void OnDeleteMySource() {
            SourceElement = new TextStatusValueElement("", null, string.Empty);
            ValidityState = MuceState.Valid;
            IsValid = true;
            Path = "";
            DisplayPath = "";
        }

        /// <summary>
        /// Shows the character capacity, for example "Text[30]" for 15 registers, so the Size
        /// setter also announces a change of ElementType.
        /// </summary>
        public override string ElementType => $"{ModbusUserCfgGroupType.Text}[{_size * 2}]";
        public int EndRegister => StartRegister + Size - 1;
        public ICommand DeleteMySource { get; private set; }
        /// <summary>
        /// Setting Size does not update ConfigStringSize; the two are kept separately.
        /// </summary>
        public override int Size {
            get => _size;
            set {
                _size = value;
                RaisePropertyChanged( nameof( Size ) );
                RaisePropertyChanged( nameof( ElementType ) );
            }
        }

        public int ConfigStringSize {
            get => _configStringSize;
            set {
                _configStringSize = value;
                RaisePropertyChanged( nameof( ConfigStringSize ) );
            }
        }

        /// <summary>
        /// Accepts a single status node tree, or a container holding exactly one, whose node holds
        /// text.
        /// </summary>
        public bool AcceptsDrop( object dropObjPreview, Type dropType, DragDropEffects effects ) {
            StatusNodeTree stn = dropObjPreview as StatusNodeTree;
            var ssn = dropObjPreview as StatusNodeContainer;
            if( ssn != null && ssn.Count == 1 )
                stn = ssn[ 0 ];
            return stn?.Node is TextStatusValueElement;
        }

        /// <summary>
        /// Sets Path before SourceElement, and ignores a drop whose node is not text.
        /// </summary>
        public void Drop( object dropObj ) {
            StatusNodeTree stn = dropObj as StatusNodeTree;
            var ssn = dropObj as StatusNodeContainer;
            if( ssn != null && ssn.Count == 1 )
                stn = ssn[ 0 ];
            var sn = stn?.Node as TextStatusValueElement;
            if( sn != null) {
                Path = stn.Path;
                SourceElement = sn;
            }
        }

        /// <summary>
        /// Overrides Path only to raise its change notification.
        /// </summary>
        public override string Path {
            get => base.Path;
            set {
                base.Path = value;
                RaisePropertyChanged( nameof( Path ) );
            }
        }
    }
}
