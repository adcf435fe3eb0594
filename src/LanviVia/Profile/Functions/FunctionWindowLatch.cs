namespace LanviVia.Profile.Functions
{
    using WendyProfileModule.Interfaces;

    public class FunctionWindowLatch : FunctionWindow
    {
        public FunctionWindowLatch()
            : base("Window (Latch)", "LanviVia", "lblWindowLatch", "lblWindowLatch", 6)
        {
        }

        public override bool Latch_Active => true;

        /// <summary>
        /// LimitB_Active is forced true here, whatever FunctionWindow returns for it.
        /// </summary>
        public override bool LimitB_Active => true;
    }
}
