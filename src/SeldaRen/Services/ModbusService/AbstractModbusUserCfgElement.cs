/*
 * Models one entry of a user-defined Modbus register map as a bindable, draggable view-model
 * object. Each entry holds a start register, a register count supplied by subclasses, a path,
 * validity flags, a group id and a nested collection of sub-elements. The static Create factory
 * turns a status tree node into the matching typed subclass, and CreateNew builds a fresh instance
 * of the same subclass around an existing element's source and paths. Property setters raise
 * PropertyChanged so bindings refresh, while SetStartRegister writes its field without raising
 * anything. Equals and hasIntersection let callers compare layouts and find registers claimed
 * twice.
 */
using System;
using System.Linq;
using CommonUIInterface.DragAndDrop;
using Prism.Mvvm;
using CommonUIInterface.Collection;
using GenericUIModule.ViewModels;
using log4net;
using System.Windows;
using System.Reflection;

namespace SeldaRen.Services.ModbusService
{
    public abstract class AbstractModbusUserCfgElement : BindableBase, IDragable
    {
        /// <summary>
        /// Logger named after the declaring type; only the StartRegister setter writes to it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private int _registerNumber;
        private ComparableObservableCollection<AbstractModbusUserCfgElement> _subElements;
        /// <summary>
        /// Starts at -100 and keeps that value until GroupId or SetGroupId assigns another.
        /// </summary>
        protected int _groupId = -100;
        protected bool _isValid;
        private MuceState _validityState;
        /// <summary>
        /// Typed as object, so nothing here restricts what kind of parent can be attached.
        /// </summary>
        private Object _parent;

        public AbstractModbusUserCfgElement()
        {
            _subElements = new ComparableObservableCollection<AbstractModbusUserCfgElement>();
            _parent = null;
        }
        /// <summary>
        /// Checks run in this order: start register, size, sub-element count, Path, each
        /// sub-element recursively by position, then ElementType, so the cheap scalar checks run
        /// before the recursive walk. DisplayPath, GroupId, Parent and the validity flags are not
        /// compared, so elements differing only in those are equal.
        /// </summary>
        public override bool Equals(object obj)
        {

            if (obj == null)
            {
                return (false);
            }
            if (!(obj is AbstractModbusUserCfgElement))
            {
                return (false);
            }
            AbstractModbusUserCfgElement muc = obj as AbstractModbusUserCfgElement;
            if (this.StartRegister != muc.StartRegister)
            {
                return (false);
            }
            if (this.Size != muc.Size)
            {
                return (false);
            }
            if (this.SubElements.Count != muc.SubElements.Count)
            {
                return (false);
            }
            if (this.Path != muc.Path)
            {
                return (false);
            }
            for (int i = 0; i < this.SubElements.Count; i++)
            {
                if (!this.SubElements[i].Equals(muc.SubElements[i]))
                {
                    return (false);
                }
            }
            if (this.ElementType != muc.ElementType)
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Hashes start register, size, element type and the sub-element collection through an
        /// anonymous type; Path is not part of the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return (new
            {
                StartRegister,
                Size,
                ElementType,
                SubElements
            }.GetHashCode());
        }

        /// <summary>
        /// True when the ranges StartRegister..StartRegister+Size-1 of both elements share at least
        /// one register, found by comparing every pair of register numbers. Example: start 5 size 2
        /// covers 5-6 and start 6 size 3 covers 6-8, so they meet at 6 and the result is true. A
        /// Size of 0 or less on either side yields false.
        /// </summary>
        public bool hasIntersection(AbstractModbusUserCfgElement muce)
        {
            bool result = false;
            for (int i = this.StartRegister; i < this.StartRegister + this.Size; ++i)
            {
                for (int j = muce.StartRegister; j < muce.StartRegister + muce.Size; ++j)
                {
                    if (i == j)
                    {
                        result = true;
                    }
                }
            }
            return (result);
        }

        /// <summary>
        /// Writes the register without logging or raising PropertyChanged, so handlers waiting for
        /// StartRegister, such as the EndRegister relay in RealModbusUserCfgElement, are not
        /// notified.
        /// </summary>
        public void SetStartRegister(int sr)
        {
            _registerNumber = sr;
        }

        public int StartRegister
        {
            get { return _registerNumber; }
            set {
                // Inside a setter, GetCurrentMethod reports the accessor name, set_StartRegister.
                if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(try to set StartRegister to value: {1})", MethodBase.GetCurrentMethod().Name, value);
                // Assigning the current value logs the attempt but raises no notification.
                if (_registerNumber != value)
                {
                    _registerNumber = value;
                    if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(set StartRegister to value: {1})", MethodBase.GetCurrentMethod().Name, value);
                    RaisePropertyChanged("StartRegister");
                }
                if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(_startRegister: {1})", MethodBase.GetCurrentMethod().Name, _registerNumber);
            }
        }

        public object Parent
        {
            get { return _parent; }
            set
            {
                if (_parent != value)
                {
                    _parent = value;
                    RaisePropertyChanged("Parent");
                }
            }
        }

        public int GroupId
        {
            get { return _groupId; }
            set
            {
                if (value != _groupId)
                {
                    _groupId = value;
                    RaisePropertyChanged("GroupId");
                }
            }
        }

        public void SetGroupId(int gi)
        {
            if (gi != _groupId)
            {
                _groupId = gi;
                RaisePropertyChanged("GroupId");
            }
        }

        /// <summary>
        /// Raises the GroupId notification even when the value has not changed, so bindings re-read
        /// it.
        /// </summary>
        public void ForceGroupIdUpdate()
        {
            RaisePropertyChanged("GroupId");
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    RaisePropertyChanged("IsValid");
                }
            }
        }

        public MuceState ValidityState
        {
            get { return _validityState; }
            set
            {
                if (_validityState != value)
                {
                    _validityState = value;
                    RaisePropertyChanged("ValidityState");
                }
            }
        }

        /// <summary>
        /// Read-only reference to the collection created in the constructor; callers change its
        /// contents in place.
        /// </summary>
        public ComparableObservableCollection<AbstractModbusUserCfgElement> SubElements { get { return _subElements; } }



        /// <summary>
        /// Subclasses decide whether a Path change raises PropertyChanged; only code in this
        /// assembly can set it.
        /// </summary>
        public abstract string Path
        {
            get;
            internal set;
        }

        public abstract string DisplayPath
        {
            get;
            internal set;
        }

        public override string ToString()
        {
            // For a display path containing "Data.", shows the part before it (minus the preceding
            // separator character), then the start register and the part after "Data.". Example:
            // "Dev.Data.Temp" at register 5 gives "Dev, \n5-Temp | type". If "Data." is at index
            // 0, the part before it is empty.
            if (DisplayPath != null && DisplayPath.Contains("Data."))
            {
                int idx = DisplayPath.IndexOf("Data.");
                return String.Format("{3}, \n{2}-{0} | {1}", DisplayPath.Substring(idx + 5), ElementType, _registerNumber, DisplayPath.Substring(0, Math.Max(0, idx - 1)));
            }
            return String.Format("{0} | {1}", Path, ElementType);
        }

        /// <summary>
        /// Number of registers the entry occupies; hasIntersection and Equals both read it.
        /// </summary>
        public abstract int Size { get; set; }

        public abstract string ElementType { get; }

        /// <summary>
        /// For numeric nodes the subclass is chosen by NumDataType: byte or sbyte gives INT8, short
        /// or ushort gives INT16, int or uint gives INT32, and float, double or object give Real.
        /// Bool and Text nodes are checked after that. The node's Path and DisplayPath are copied
        /// onto the new element. Any other node, including a null Node, yields a
        /// DummyModbusUserCfgElement; a null tree yields null.
        /// </summary>
        public static AbstractModbusUserCfgElement Create(StatusNodeTree snt)
        {
            if (snt == null)
            {
                return (null);
            }

            if ((((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(byte)) || ((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(sbyte))))
            {
                return (new INT8ModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath });
            }
            else if (((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(short)) || ((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(ushort)))
            {
                return (new INT16ModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath });
            }
            else if (((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(int)) || ((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(uint)))
            {
                return (new INT32ModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath });
            }
            else if (((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(float)) || ((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(double)))
            {
                return (new RealModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath });
            }
            else if (((snt.Node as NumericStatusValueElement)?.NumDataType == typeof(object)))
            {
                return (new RealModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath });
            }
            else if (snt.Node is BoolStatusValueElement)
            {
                // Bool entries start at bit position 0.
                return (new BoolModbusUserCfgElement(snt.Node as BoolStatusValueElement) { BitPos = 0, Path = snt.Path, DisplayPath = snt.DisplayPath });
            }
            else if (snt.Node is TextStatusValueElement)
            {
                return (new TextModbusUserCfgElement(snt.Node as TextStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath });
            }
            return new DummyModbusUserCfgElement();
        }

        /// <summary>
        /// Writes both fields directly and raises their notifications itself. A ValidityState of
        /// Missing is kept as it is; every other non-Valid state becomes Valid.
        /// </summary>
        public void SetValid()
        {
            if (!_isValid)
            {
                _isValid = true;
                RaisePropertyChanged("IsValid");
            }
            if ((ValidityState != MuceState.Valid) && (ValidityState != MuceState.Missing))
            {
                _validityState = MuceState.Valid;
                RaisePropertyChanged("ValidityState");
            }
        }

        /// <summary>
        /// Wraps the same source element in a new instance of the same subclass and copies only
        /// Path and DisplayPath, so start register, group id, size, validity and sub-elements start
        /// at their defaults. Types are tested in the order Bool, INT8, INT16, INT32, Real, Text,
        /// and anything else, a dummy included, yields a new DummyModbusUserCfgElement.
        /// </summary>
        public AbstractModbusUserCfgElement CreateNew()
        {
            if (this is BoolModbusUserCfgElement)
            {
                return (new BoolModbusUserCfgElement((this as BoolModbusUserCfgElement).SourceElement) { Path = this.Path, DisplayPath = this.DisplayPath });
            }
            if (this is INT8ModbusUserCfgElement)
            {
                return (new INT8ModbusUserCfgElement((this as INT8ModbusUserCfgElement).SourceElement) { Path = this.Path, DisplayPath = this.DisplayPath });
            }
            if (this is INT16ModbusUserCfgElement)
            {
                return (new INT16ModbusUserCfgElement((this as INT16ModbusUserCfgElement).SourceElement) { Path = this.Path, DisplayPath = this.DisplayPath });
            }
            if (this is INT32ModbusUserCfgElement)
            {
                return (new INT32ModbusUserCfgElement((this as INT32ModbusUserCfgElement).SourceElement) { Path = this.Path, DisplayPath = this.DisplayPath });
            }
            if (this is RealModbusUserCfgElement)
            {
                return (new RealModbusUserCfgElement((this as RealModbusUserCfgElement).SourceElement) { Path = this.Path, DisplayPath = this.DisplayPath });
            }
            if (this is TextModbusUserCfgElement)
            {
                return (new TextModbusUserCfgElement((this as TextModbusUserCfgElement).SourceElement) { Path = this.Path, DisplayPath = this.DisplayPath });
            }
            return (new DummyModbusUserCfgElement());
        }
        #region IDraggable 

        /// <summary>
        /// Move is the only effect offered for dragging.
        /// </summary>
        public System.Windows.DragDropEffects DragSupport
        {
            get { return (System.Windows.DragDropEffects.Move); }
        }

        public System.Type DragType
        {
            get { return (typeof(AbstractModbusUserCfgElement)); }
        }


        public object GetDragObjectPreview(System.Windows.DragDropEffects effects)
        {
            return (this);
        }

        /// <summary>
        /// Returns the element itself only when effects is exactly Move; a combined value such as
        /// Move|Copy yields null.
        /// </summary>
        public object GetDragObject(DragDropEffects effects)
        {
            if (effects == System.Windows.DragDropEffects.Move)
            {
                return (this);
            }
            else
            {
                return (null);
            }
        }

        #endregion IDraggable

    }
}
