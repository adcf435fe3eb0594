/*
 * Exports, through MEF, a factory with sort order 20 that builds a SnapshotServiceImpl for the
 * parent system.
 */
using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SeldaRen.Services.SnapshotService
{
    [Export(typeof(IWendyServiceFactory))]
    public class SnapshotServiceFactory :IWendyServiceFactory
    {
        public int Sorting
        {
            get { return 20; }
        }

        public IWendyService CreateService(IWendySystem parent)
        {
            // Only interface versions 1.0 to 1.5 with build and revision 0 qualify; any other
            // parent, or a null parent, gets null.
            if (parent != null && parent.InterfaceVersion != null && parent.InterfaceVersion.Major == 1 && parent.InterfaceVersion.Minor >= 0 && parent.InterfaceVersion.Minor <= 5 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
            {
                return new SnapshotServiceImpl(parent);
            }
            return null;
        }
    }
}
