namespace LanviVia.Profile.Functions
{
    /// <summary>
    /// Overrides only Latch_Active, always true; everything else comes from FunctionGreaterThan.
    /// </summary>
    public class FunctionGreaterThanLatch : FunctionGreaterThan
    {
        public FunctionGreaterThanLatch()
            : base(">= Limit (Latch)", "LanviVia", "lblGreaterOrEqualLimitLatch", "lblGreaterOrEqualLimitLatch", 3)
        {
        }

        public override bool Latch_Active => true;
    }
}
