/*
 * Configures a LogicBlock as an AND gate (Type 0) or an OR gate (Type 1) and verifies that one was
 * configured that way. The Set methods write the type, the input count, the inversion mask and the
 * input addresses. The matching Check methods compare those same fields in that order and throw
 * ProfileConstandException naming the first field that differs. Checking is skipped entirely when
 * ProfileHelper.checkInactive() returns true.
 */
using System;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;

namespace WendyProfileModule.Common
{
    public class LogicBlockHelper
    {
        /// <summary>
        /// Bits 0 to 7 invert inputs 1 to 8 and bit 8 inverts the output. For example, Input1 |
        /// Output is 0x101 (257), and that value is stored as Inversionmask.
        /// </summary>
        [Flags]
        public enum InversionEnum : uint
        {
            None = 0,
            Input1 = 1<< (0),
            Input2 = 1 << (1),
            Input3 = 1 << (2),
            Input4 = 1 << (3),
            Input5 = 1 << (4),
            Input6 = 1 << (5),
            Input7 = 1 << (6),
            Input8 = 1 << (7),
            Output = 1<<8
        }

        public static void SetAnd(LogicBlock blk, InversionEnum invert, params BlockAddress[] addrArr)
        {
            blk.Type = 0;
            // The count comes from the params length. Addresses fill Input positions 0 to n-1, and
            // higher positions keep whatever they held before.
            blk.Nofusedinputs = (UInt16)addrArr.Length;
            blk.Inversionmask = (UInt32)invert;
            for (int i = 0; i < addrArr.Length; i++)
            {
                blk.Input[i] = addrArr[i];
            }
        }
        /// <summary>
        /// Must be called with the same mask and addresses, in the same order, as SetAnd, or a
        /// mismatch is reported.
        /// </summary>
        public static void CheckAnd(LogicBlock blk, InversionEnum invert, params BlockAddress[] addrArr)
        {
            if (ProfileHelper.checkInactive()) return;
            if (blk.Type != 0)
            {
                throw new ProfileConstandException("LogicBlock.Type");
            }
            if (blk.Nofusedinputs != addrArr.Length)
            {
                throw new ProfileConstandException("LogicBlock.Nofusedinputs");
            }
            if (blk.Inversionmask != (UInt32)invert)
            {
                throw new ProfileConstandException("LogicBlock.Inversionmask");
            }
            for (int i = 0; i < addrArr.Length; i++)
            {
                // Only the first Nofusedinputs positions are compared; leftover higher inputs are
                // not checked.
                if (blk.Input[i] != addrArr[i])
                {
                    throw new ProfileConstandException("LogicBlock.Input[" + i + "]");
                }
            }
        }

        public static void SetOr(LogicBlock blk, InversionEnum invert, params BlockAddress[] addrArr)
        {
            blk.Type = 1;
            blk.Nofusedinputs = (UInt16)addrArr.Length;
            blk.Inversionmask = (UInt32)invert;
            for (int i = 0; i < addrArr.Length; i++)
            {
                blk.Input[i] = addrArr[i];
            }
        }
        /// <summary>
        /// Mirrors CheckAnd but expects Type 1, so a block set up with SetAnd fails here on
        /// LogicBlock.Type.
        /// </summary>
        public static void CheckOr(LogicBlock blk, InversionEnum invert, params BlockAddress[] addrArr)
        {
            if (ProfileHelper.checkInactive()) return;
            if (blk.Type != 1)
            {
                throw new ProfileConstandException("LogicBlock.Type");
            }
            if (blk.Nofusedinputs != addrArr.Length)
            {
                throw new ProfileConstandException("LogicBlock.Nofusedinputs");
            }
            if (blk.Inversionmask != (UInt32)invert)
            {
                throw new ProfileConstandException("LogicBlock.Inversionmask");
            }
            for (int i = 0; i < addrArr.Length; i++)
            {
                if (blk.Input[i] != addrArr[i])
                {
                    throw new ProfileConstandException("LogicBlock.Input[" + i + "]");
                }
            }
        }
    }
}
