/*
 * Same lower-limit alarm as FunctionLessThan but under function id 4, with latching enabled, so
 * metadata reports function code 4.
 */
namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionLessThanLatch : FunctionLessThan
    {
        public FunctionLessThanLatch()
            : base("<= Limit (Latch)", "DixonProfileModule", "lblLessOrEqualLimitLatch", "lblLessOrEqualLimitLatch", (ushort)4)
        {
        }

        public override bool Latch_Active
        {
            get
            {
                return true;
            }
        }

    }
}
