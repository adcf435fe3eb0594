/*
 * Inserts a rack-mounted device into a device list so the list stays ordered by rack, then by
 * slot.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using System;
using System.Linq;

namespace WendyRackModule.Racks.BaseRack
{
    public static class DeviceListSortExtension
    {
        public static void InsertSorted(this DeviceList collection, IRackMountedDevice element)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                // The key is RackNo*1000+SlotNo, so rack 2 slot 5 gives 2005. The element goes
                // before the first entry with an equal or larger key, and entries that are not
                // rack-mounted are skipped.
                if (collection[i] is IRackMountedDevice roce && element != null && roce != null && roce.RackNo * 1000 + roce.SlotNo >= element.RackNo * 1000 + element.SlotNo)
                {
                    collection.Insert(i, element);
                    return;
                }
            }
            // Reached when no entry has a larger key or when element is null, in which case the
            // element is appended at the end.
            collection.Insert(collection.Count, element);
        }
    }
}
