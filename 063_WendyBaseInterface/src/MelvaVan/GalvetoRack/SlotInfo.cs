using System.Collections.Generic;

namespace MelvaVan.GalvetoRack
{
    /// <summary>
    /// A slot is the list of its pins, in the order they were added.
    /// </summary>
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
