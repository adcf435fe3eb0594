/*
 * Upper-limit monitor like FunctionGreaterThan, with function id 3 and Latch_Active true, so
 * written blocks latch and reads expect latching.
 */
using log4net;
using WendyBaseInterface.WendyProfile;

namespace GalveTo.Profile.Functions {
	public class FunctionGreaterThanLatch : FunctionGreaterThan {
		public FunctionGreaterThanLatch()
			: base(">= Limit (Latch)", "GalveTo", "lblGreaterOrEqualLimitLatch", "lblGreaterOrEqualLimitLatch", 3) {
		}

		public override bool Latch_Active {
			get {
				return true;
			}
		}
	}
}
