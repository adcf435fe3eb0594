/*
 * Base class for one entry of a user-defined Modbus register map. Each entry has a start register,
 * a size in registers supplied by a subclass, a path to its source status value, a type name and
 * an ordered list of sub elements. Create turns a status tree node into the matching subclass,
 * chosen by the node's value type, and falls back to a placeholder element. Property setters raise
 * change notifications for bound views, while SetStartRegister writes the register silently.
 * Equality and hashing use the register layout rather than validity, and the drag members let a
 * view move the element instance itself.
 */
using CommonUIInterface.Collection;
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using log4net;
using Prism.Mvvm;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;


namespace SyvaTec.Services.ModbusService
{
    public abstract class AbstractModbusUserCfgElement : BindableBase, IDragable
    {
        /// <summary>
        /// Backing field of StartRegister. ToString also reads it directly, and SetStartRegister
        /// writes it without raising a notification.
        /// </summary>
        private int _registerNumber;
        private ComparableObservableCollection<AbstractModbusUserCfgElement> _subElements;
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public AbstractModbusUserCfgElement()
        {
            // Each element creates its own sub element list here, and SubElements has no setter,
            // so the list is never null and callers add to it instead of replacing it.
            _subElements = new ComparableObservableCollection<AbstractModbusUserCfgElement>();
            this._parent = null;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is AbstractModbusUserCfgElement))
            {
                return false;
            }

            AbstractModbusUserCfgElement muce = obj as AbstractModbusUserCfgElement;

            /* MUCE's identity is defined only by its start register, size, path and type and associated sub elements.
               It's indifferent to its validity, if it was validated itself or within the associated dictionary.*/

            if (this.StartRegister != muce.StartRegister)
            {
                return false;
            }

            if (this.Size != muce.Size)
            {
                return false;
            }

            if (this.SubElements.Count != muce.SubElements.Count)
            {
                return false;
            }

            if (this.Path != muce.Path)
            {
                return false;
            }

            // Sub elements are compared pairwise by index with their own Equals, so the comparison
            // recurses into the tree. Order matters: the same children in a different order make
            // the elements unequal.
            for (int i = 0; i < this.SubElements.Count; i++)
            {
                if (!this.SubElements[i].Equals(muce.SubElements[i]))
                {
                    return false;
                }
            }

            if (this.ElementType != muce.ElementType)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The hash combines start register, size, type name and the sub element collection in
            // a Tuple. Path takes part in Equals but not in the hash.
            var tuple = new Tuple<int, int, string, ComparableObservableCollection<AbstractModbusUserCfgElement>>(this.StartRegister, this.Size, this.ElementType, this.SubElements);
            return tuple.GetHashCode();
        }

        /// <summary>
        /// Checks whether the half-open ranges [StartRegister, StartRegister + Size) share any
        /// register by testing every pair, so the cost grows with the product of both sizes.
        /// Example: this at 10 with size 2 covers 10 and 11, and the other at 11 with size 1 covers
        /// 11, so the result is true. A size of 0 on either side gives false.
        /// </summary>
        public bool hasIntersection(AbstractModbusUserCfgElement muce)
        {
            bool intersect = false;
            for (int i = this.StartRegister; i < this.StartRegister + this.Size; i++)
            {
                for (int j = muce.StartRegister; j < muce.StartRegister + muce.Size; j++)
                {
                    if (i == j) { intersect = true; }
                }
            }
            return intersect;
        }

        /// <summary>
        /// Sets this.StartRegister to "sr",
        /// neither the property PropertyChanged event
        /// nor calling of SetValid method.
        /// </summary>
        public void SetStartRegister(int sr)
        {
                        _registerNumber = sr;
        }

        public int StartRegister
        {
            get
            {
                return _registerNumber;
            }
            set
            {
                // The IsDebugEnabled guards keep the format call and the reflection lookup of the
                // method name from running unless debug logging is on.
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat(">{0}(try to set StartRegister to value: {1})", MethodBase.GetCurrentMethod().Name, value);
                }
                // A notification is raised only on a real change, so assigning the same register
                // again raises nothing.
                if (_registerNumber != value)
                {
                    _registerNumber = value;
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat(">{0}(set StartRegister to value: {1})", MethodBase.GetCurrentMethod().Name, value);
                    }
                    RaisePropertyChanged("StartRegister");  
                }
                if(Log.IsDebugEnabled)
                {
                    Log.DebugFormat("<{0}(_startRegister: {1})", MethodBase.GetCurrentMethod().Name, _registerNumber);
                }
            }
        }

        /// <summary>
        /// Size counts registers. Subclasses fix its starting value, for example 1 for 16-bit and 2
        /// for 32-bit elements.
        /// </summary>
        public abstract string Path { get; set; }
        public abstract int Size { get; set; }
        public abstract string DisplayPath { get; set; }
        public abstract string ElementType { get; }

        private object _parent;
        /// <summary>
        /// Untyped owner reference that is null until an owner assigns it. It notifies only when
        /// the reference changes.
        /// </summary>
        public object Parent
        { get { return _parent; } set { if (_parent != value) { _parent = value; RaisePropertyChanged("Parent"); } } }

        protected int _groupId = -100;
        public int GroupId
        {
            get
            {
                return this._groupId;
            }
            set
            {
                if (value != this._groupId)
                {
                    this._groupId = value;
                    RaisePropertyChanged("GroupId");
                }
            }
        }

        /// <summary>
        /// Sets GroupId and raises PropertyChanged event if it changed. Needs to
        /// be called by Owner of this object!
        /// </summary>
        public void SetGroupId(int gi)
        {
            if (gi != this._groupId)
            {
                _groupId = gi;
                RaisePropertyChanged("GroupId");
            }
        }

        /// <summary>
        /// Needed to update PropertyChanged subscribers if hash code of
        /// object changed for example.
        /// </summary>
        public void ForceGroupIdUpdate()
        {
            RaisePropertyChanged("GroupId");
        }

        protected bool _isValid;

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    RaisePropertyChanged("IsValid");
                }
            }
        }

        private MuceState _validityState;

        public MuceState ValidityState
        {
            get
            {
                return _validityState;
            }
            set
            {
                if (_validityState != value)
                {
                    _validityState = value;
                    RaisePropertyChanged("ValidityState");
                }
            }
        }

        public ComparableObservableCollection<AbstractModbusUserCfgElement> SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// For "prefix.Data.name", shows "prefix, \nregister-name | type"; if "Data." is at index 0,
        /// the prefix is empty.
        /// </summary>
        public override string ToString()
        {
            // Example: DisplayPath "Drive.Data.speed" at register 12 with type Int16 gives
            // dataIndex 6. The name "speed" starts at index 11, past the five characters of
            // "Data.", and the prefix "Drive" ends before the dot, so the result is "Drive,
            // \n12-speed | Int16".
            if (DisplayPath != null && DisplayPath.Contains("Data."))
            {
                int dataIndex = DisplayPath.IndexOf("Data.");
                return String.Format("{3}, \n{2}-{0} | {1}", DisplayPath.Substring(dataIndex + 5), ElementType, _registerNumber, DisplayPath.Substring(0, Math.Max(0, dataIndex - 1)));
            }
            else
            {
                return String.Format("{0} | {1}", Path, ElementType);
            }
        }

        /// <summary>
        /// Returns null for a null tree. Numeric nodes pick the subclass by NumDataType: 8, 16 and
        /// 32-bit integers of either sign map to the INT8, INT16 and INT32 elements, and float,
        /// double and object map to the real element. Each choice matches that constructor's type
        /// check, so none of them throws here. Bool and text nodes are tested next, and anything
        /// else, including a null Node, yields a new placeholder element.
        /// </summary>
        public static AbstractModbusUserCfgElement Create(StatusNodeTree snt)
        {
            if (snt == null)
            {
                return null;
            }
            NumericStatusValueElement nsve = snt.Node as NumericStatusValueElement;
            if (nsve?.NumDataType == typeof(byte) || nsve?.NumDataType == typeof(sbyte))
            {
                return new INT8ModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath };
            }
            if (nsve?.NumDataType == typeof(short) || nsve?.NumDataType == typeof(ushort))
            {
                return new INT16ModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath };
            }
            if (nsve?.NumDataType == typeof(int) || nsve?.NumDataType == typeof(uint))
            {
                return new INT32ModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath };
            }
            if (nsve?.NumDataType == typeof(float) || nsve?.NumDataType == typeof(double))
            {
                return new RealModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath };
            }
            if (nsve?.NumDataType == typeof(object))
            {
                return new RealModbusUserCfgElement(snt.Node as NumericStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath };
            }
            if (snt.Node as BoolStatusValueElement != null)
            {
                // A new coil always starts at bit 0 of its register.
                return new BoolModbusUserCfgElement(snt.Node as BoolStatusValueElement) { BitPos = 0, Path = snt.Path, DisplayPath = snt.DisplayPath };
            }
            if (snt.Node as TextStatusValueElement != null)
            {
                return new TextModbusUserCfgElement(snt.Node as TextStatusValueElement) { Path = snt.Path, DisplayPath = snt.DisplayPath };
            }
            else
            {
                return new DummyModbusUserCfgElement();
            }
        }

        /// <summary>
        /// Sets IsValid to true and, unless this element is unvalidated or missing,
        /// its ValidityState to valid, raising the PropertyChanged events.
        /// </summary>
        public void SetValid()
        {
            // The fields are written directly and the events are raised here by hand.
            // ValidityState is notified even when it already was Valid.
            if (!this._isValid)
            {
                this._isValid = true;
                RaisePropertyChanged("IsValid");
            }

            if(this._validityState != MuceState.Unvalidated && this._validityState != MuceState.Missing)
            {
                this._validityState = MuceState.Valid;
                RaisePropertyChanged("ValidityState");
            }
        }

        #region Drag support
        public DragDropEffects DragSupport
        {
            get
            {
                return DragDropEffects.Move; // this makes us able to just take over pointers to us in colleagues lists
            }
        }

        public Type DragType
        {
            get
            {
                return typeof(AbstractModbusUserCfgElement);
            }
        }
        public object GetDragObjectPreview(DragDropEffects effects)
        {
            return this;
        }

        public object GetDragObject(DragDropEffects effects)
        {
            // Only a move hands out the element itself. Any other effect yields null, so nothing
            // is dragged.
            if(effects == DragDropEffects.Move)
            {
                return this;
            }
            return null;
        }
        #endregion Drag support
    }
}
