/*
 * Checks and extends the data-source list of the VirtualOut block held in an AtgContainer. Used
 * entries must sit contiguously from index 0, with Nofdatasources giving their count, and a
 * default BlockAddress marks a free slot.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using System;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.Common
{
    public class VirtualOutHelper
    {
        public static void CheckDataSources(AtgContainer container)
        {
            if (ProfileHelper.checkInactive()) { return; }

            var virtualOutBlock = container.GetBlock<VirtualOut>(94, 1);
            var defaultAddress = new BlockAddress();
            var fstEmptyIndex = Array.FindIndex(virtualOutBlock.Datasource, x => x.Equals(defaultAddress));
            // lstEmptyIndex holds the last slot that is in use; it lies after fstEmptyIndex only
            // when a used slot follows a free one.
            var lstEmptyIndex = Array.FindLastIndex(virtualOutBlock.Datasource, x => !x.Equals(defaultAddress));

            var allEmpty = fstEmptyIndex == -1 && virtualOutBlock.Nofdatasources == virtualOutBlock.Datasource.Length;
            // Example with four slots [A, B, free, free]: fst = 2 and lst = 1, so Nofdatasources 2
            // passes and 3 throws. [A, free, B, free] throws because 2 > 1.
            var corrupt = (fstEmptyIndex != virtualOutBlock.Nofdatasources) || (lstEmptyIndex > fstEmptyIndex);

            if (!allEmpty && corrupt)
            {
                throw new ProfileConstandException("VirtualOut.Nofdatasources");
            }
        }

        public static void AddBlockAddress(AtgContainer container, BlockAddress toAdd)
        {
            var virtualOutBlock = container.GetBlock<VirtualOut>(94, 1);
            var defaultAddress = new BlockAddress();
            var freeIndex = Array.FindIndex(virtualOutBlock.Datasource, x => x.Equals(defaultAddress));
            if (freeIndex == -1)
            {
                throw new Exception($"Cannot add another block address to virtual out! A maximum of ${virtualOutBlock.Datasource.Length} block addresses is supported!");
            }
            virtualOutBlock.Datasource[freeIndex] = toAdd;
            // The count becomes freeIndex + 1, which matches the contiguous layout that
            // CheckDataSources expects.
            virtualOutBlock.Nofdatasources = (ushort)(freeIndex + 1);
        }
    }
}
