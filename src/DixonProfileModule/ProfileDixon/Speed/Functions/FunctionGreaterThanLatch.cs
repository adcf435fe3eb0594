
/*
 * Makes the greater-or-equal limit function latching under function id 3 by overriding
 * Latch_Active only, which enables monitor latching and sets the stored Function code to 2.
 */
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionGreaterThanLatch : FunctionGreaterThan
	{
        public FunctionGreaterThanLatch()
            : base(">= Limit (Latch)", "DixonProfileModule", "lblGreaterOrEqualLimitLatch", "lblGreaterOrEqualLimitLatch", 3)
        {
        }

        public override bool Latch_Active
        {
            get { return true; }
        }
    }
}
