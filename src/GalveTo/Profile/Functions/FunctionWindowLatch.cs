/*
 * Window monitor like FunctionWindow, with function id 6 and Latch_Active true, so written blocks
 * latch; LimitB_Active returns true, as in FunctionWindow.
 */
using log4net;
using WendyBaseInterface.WendyProfile;

namespace GalveTo.Profile.Functions {
	public class FunctionWindowLatch : FunctionWindow {
		public FunctionWindowLatch()
			: base("Window (Latch)", "GalveTo", "lblWindowLatch", "lblWindowLatch", 6) {
		}

		public override bool Latch_Active {
			get {
				return true;
			}
		}

		public override bool LimitB_Active {
			get {
				return true;
			}
		}
	}
}
