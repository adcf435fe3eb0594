using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed.Functions
{
    /// <summary>
    /// Same as FunctionGreaterThan, but the monitor latches and is reset by the reset-latch
    /// function for its number.
    /// </summary>
    public class FunctionGreaterThanLatch : FunctionGreaterThan
    {
        public FunctionGreaterThanLatch() : base(">= Limit (Latch)", "CommonProfileModule", "lblGreaterOrEqualLimitLatch", "lblGreaterOrEqualLimitLatch", 3)
        {
        }

        public override bool Latch_Active { get { return true; } }
    }
}
