/*
 * Latched variant of the inside-window function: Latch_Active returns true, which enables latching
 * in the monitor and selects the latched function code.
 */
using System;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionWindowInsideLatch : FunctionWindowInside
    {
        public FunctionWindowInsideLatch()
            : base("Window (Latch)", "DixonProfileModule", "lblWindowinsideLatch", "lblWindowinsideLatch", (ushort)13)
        {
        }

        public override Boolean Latch_Active
        {
            get
            {
                return true;
            }
        }
    }
}
