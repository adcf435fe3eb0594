/*
 * Latched outside-window variant: Latch_Active returns true, so the inherited write enables
 * latching and stores the latched outside function code.
 */
using System;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionWindowOutsideLatch : FunctionWindowOutside
    {
        public FunctionWindowOutsideLatch()
            : base("Window (Latch)", "DixonProfileModule", "lblWindowoutsideLatch", "lblWindowoutsideLatch", (ushort)15)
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
