/*
 * Lower-limit monitor like FunctionLessThan, with function id 4 and Latch_Active true, so written
 * blocks latch and reads expect latching.
 */
using log4net;
using WendyBaseInterface.WendyProfile;

namespace GalveTo.Profile.Functions {
	public class FunctionLessThanLatch : FunctionLessThan {
		public FunctionLessThanLatch()
			: base("<= Limit (Latch)", "GalveTo", "lblLessOrEqualLimitLatch", "lblLessOrEqualLimitLatch", 4) {
		}

		public override bool Latch_Active {
			get {
				return true;
			}
		}
	}
}
