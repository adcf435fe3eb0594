/*
 * Binds one boolean status value to a single bit of a Modbus register in the user configuration,
 * keeping a bit position (0–15) next to the start register from the base element. A drag-and-drop
 * source is screened by AcceptsDrop and then applied by Drop, which sets Path and SourceElement.
 * DeleteMySource undoes this by swapping in an empty placeholder source. Equality, ToString and
 * the two bit comparison helpers combine StartRegister with BitPos, so elements on the same
 * register are told apart by their bit.
 */
using CommonUIInterface.DragAndDrop;
using GenericUIModule.ViewModels;
using log4net;
using Prism.Commands;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SeldaRen.Services.ModbusService
{
    public class BoolModbusUserCfgElement : ModbusUserCfgElement<BoolStatusValueElement>, IDropable, IBitPositioning
    {
        /// <summary>
        /// Bit index inside the 16-bit register; SetBit keeps it within 0–15, while the BitPos
        /// setter stores whatever it is given.
        /// </summary>
        private byte _BitPos = 0;
        /// <summary>
        /// Width in registers; a boolean starts at one register and only the Size setter changes
        /// it.
        /// </summary>
        private int _size = 1;
        public BoolModbusUserCfgElement(BoolStatusValueElement element) : base(element)
        {
            // Deleting is always allowed, since OnCanDeleteMySource returns true unconditionally.
            DeleteMySource = new DelegateCommand(OnDeleteMySource, OnCanDeleteMySource);
            _BitPos = 0;

        }

        private bool OnCanDeleteMySource()
        {
            return true;
        }

        /// <summary>
        /// Detaches the bound source by replacing it with an empty BoolStatusValueElement and
        /// clearing both paths, then resets ValidityState to Valid and IsValid to true whatever
        /// they were before.
        /// </summary>
        private void OnDeleteMySource()
        {
            SourceElement = new BoolStatusValueElement("", default(ushort?), false);
            ValidityState = MuceState.Valid;
            IsValid = true;
            Path = "";
            DisplayPath = "";
        }

        #region object

        /// <summary>
        /// Compares against any AbstractModbusUserCfgElement, not only booleans: start register,
        /// size, sub-element count, path, bit position and element type must all match, and the
        /// first difference returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Check for null.
            if (obj == null)
            {
                return false;
            }

            // Check for incompatible types.
            if (!(obj is AbstractModbusUserCfgElement))
            {
                return false;
            }

            // See if it has the same content.
            AbstractModbusUserCfgElement other = obj as AbstractModbusUserCfgElement;

            if (StartRegister != other.StartRegister)
            {
                return false;
            }
            if (Size != other.Size)
            {
                return false;
            }
            if (SubElements.Count != other.SubElements.Count)
            {
                return false;
            }
            if (Path != other.Path)
            {
                return false;
            }
            // Bit position is compared only when the other element is also boolean; for other
            // kinds the ElementType check below decides.
            if (other is BoolModbusUserCfgElement)
            {
                if ((other as BoolModbusUserCfgElement).BitPos != BitPos)
                {
                    return false;
                }
            }

            // Sub-elements are compared pairwise by index, so the same items in a different order
            // count as different.
            for(int inCounter = 0; inCounter < SubElements.Count; inCounter ++) {
                if (!SubElements[inCounter].Equals(other.SubElements[inCounter]))
                {
                    return false;
                }
        
            }
            if (ElementType != other.ElementType) { return false; }

            return true; // If all conditions pass
        }

        public override int GetHashCode()
        {
            return new { StartRegister, Size, ElementType, SubElements, BitPos }.GetHashCode();
        }
        #endregion
        #region IBitPositioning
        /// <summary>
        /// Clamps to the register's bit range: 20 becomes 15 and 7 stays 7. Unlike the BitPos
        /// setter it raises no BitPos change notification.
        /// </summary>
        public void SetBit(byte bitVal)
        {
            if (bitVal < 0)
            {
                _BitPos = 0;
            }
            else if (bitVal > 15)
            {
                _BitPos = 15;
            }
            else
            {
                _BitPos = bitVal;
            }
        }
        public byte BitPos
        {
            get => _BitPos;
            set { _BitPos = value; RaisePropertyChanged("BitPos"); }
        }
        #endregion
        public ICommand DeleteMySource { get; private set; }

        public override int Size
        {
            get => _size;
            set { _size = value; RaisePropertyChanged("Size"); }
        }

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
        /// Always reports BOOL, which Equals and ToString use to tell this kind apart.
        /// </summary>
        public override string ElementType { get => ModbusUserCfgGroupType.BOOL.ToString(); }

        #region IDropable
        /// <summary>
        /// Accepts a single tree node, or a container holding exactly one node, only when that node
        /// is a BoolStatusValueElement; any other drop object is refused.
        /// </summary>
        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            if (dropObjPreview is StatusNodeTree)
            {
                if ((dropObjPreview as StatusNodeTree).Node is BoolStatusValueElement)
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
                    if (con[0].Node is BoolStatusValueElement)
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
        /// Copies the path and node from the dropped item without rechecking the node type, relying
        /// on AcceptsDrop having screened it; a container with other than one entry is ignored.
        /// </summary>
        public void Drop(object dropObj)
        {
            if (dropObj is StatusNodeTree)
            {
                StatusNodeTree preview = dropObj as StatusNodeTree;
                Path = preview.Path;
                SourceElement = preview.Node as BoolStatusValueElement;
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
                    SourceElement = con[0].Node as BoolStatusValueElement;
                }
            }
        }
        #endregion


        /// <summary>
        /// When DisplayPath holds "Data.", splits it around that marker and puts register.bit
        /// between the halves: for "A.Data.B" at register 4 bit 3 the text is "A," then a line
        /// break, then "4.3-B | BOOL", since Substring(0, pos-1) also drops the character just
        /// before the marker. Otherwise Path and type are shown.
        /// </summary>
        public override string ToString()
        {
            if (DisplayPath.Contains("Data."))
            {
                int pos = DisplayPath.IndexOf("Data.");
                return $"{DisplayPath.Substring(0,  pos-1)}, \n{StartRegister}.{BitPos}-{DisplayPath.Substring(pos + 5)} | {ElementType}";
            }
            else
                return $"{Path} | {ElementType}";
        }
        /// <summary>
        /// True only when both elements sit on the same register and use the same bit.
        /// </summary>
        public bool BitPosEquals(BoolModbusUserCfgElement other)
        {
            if (this.StartRegister != other.StartRegister)
            {
                return false;
            }
            return this.BitPos == other.BitPos;
        }
        /// <summary>
        /// Tests overlap with an INT8 on the same register, treating an INT8 at BitPos 0 as
        /// covering bits 0–7 and one at BitPos 8 as covering bits 8–15; bool bit 10 against an INT8
        /// at 0 gives false, against one at 8 gives true. Any other INT8 BitPos counts as
        /// overlapping.
        /// </summary>
        public bool BitPosIntersects(INT8ModbusUserCfgElement other)
        {

            if (this.StartRegister != other.StartRegister)
            {
                return false;
            }
            if (other.BitPos == 0 && this.BitPos > 7)
            {
                return false;
            }
            if (other.BitPos == 8 && this.BitPos < 8)
            {
                return false;
            }
            return true;
        }
    }

}
