namespace LanviVia.Profile.Functions
{
    /// <summary>
    /// Overrides only Latch_Active, always true; everything else comes from FunctionLessThan.
    /// </summary>
    public class FunctionLessThanLatch : FunctionLessThan
    {
        public FunctionLessThanLatch()
            : base("<= Limit (Latch)", "LanviVia", "lblLessOrEqualLimitLatch", "lblLessOrEqualLimitLatch", 4)
        {
        }

        public override bool Latch_Active => true;
    }
}
