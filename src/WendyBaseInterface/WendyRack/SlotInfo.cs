/*
 * A slot's list of pins, with a flag marking whether it is the primary CC slot.
 */
using System.Collections.Generic;

namespace WendyBaseInterface.WendyRack
{
    public class SlotInfo : List<IPinInfo>, ISlotInfo
    {
        #region properties
        public bool IsPrimaryCCSlot
        {
            get;
            set;
        }
        #endregion
    }
}
